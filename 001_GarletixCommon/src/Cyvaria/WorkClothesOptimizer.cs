/*
 * Measures what share of an image's non-white, non-black pixels falls inside a configured RGB box,
 * and reports pass or fail against a percentage threshold. CheckWorkClothes stores the config in
 * _config and loads a bitmap from an http(s) URL or a local file. Check then reads every pixel
 * into per-row PixelInfo arrays cached in _pixelList, strips near-white and near-black pixels from
 * those rows in place, and counts the matches. When a save path is given, SaveCheckResult repaints
 * the remaining pixels from that same cached list, so it must run after Check and before the
 * finally block disposes the bitmap and clears the cache. BatchCheckWorkClothes repeats this for
 * each path and turns each failure into a failed result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Linq;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 工作服识别优化器 - 检查图片是否有足够比例的指定颜色
    /// </summary>
    public class WorkClothesOptimizer : IDisposable
    {
        #region 常量配置
        /// <summary>
        /// PassRate is a percentage compared against the rounded share of counted pixels, so 20
        /// means at least 20.00% of the non-white, non-black pixels must fall in the RGB box below.
        /// </summary>
        private const int DefaultPassRate = 20;
        private const int DefaultRMin = 130;
        private const int DefaultRMax = 255;
        private const int DefaultGMin = 150;
        private const int DefaultGMax = 255;
        private const int DefaultBMin = 0;
        /// <summary>
        /// With these defaults a matching pixel has R at least 130 and B at most 130, so it can
        /// never also meet the white test (all channels at least 140) or the black test (all
        /// channels at most 80).
        /// </summary>
        private const int DefaultBMax = 130;
        
        // 颜色相似度阈值（用于判断两个颜色是否相近）
        private const int ColorSimilarityThreshold = 3;
        
        // 白色和黑色的阈值
        private const int WhiteColorMin = 140;
        /// <summary>
        /// Bounds are inclusive and must hold on all three channels at once; alpha is never
        /// checked, so a fully transparent pixel is judged by its RGB alone.
        /// </summary>
        private const int WhiteColorMax = 255;
        private const int BlackColorMin = 0;
        private const int BlackColorMax = 80;
        #endregion

        #region 字段
        /// <summary>
        /// Cache of per-row pixel arrays shared by Check and SaveCheckResult; GetPixelListOptimized
        /// returns it unchanged while it is non-empty, and DisposeBitmap clears it after each call
        /// so the next image is read afresh.
        /// </summary>
        private List<PixelInfo[]> _pixelList = new List<PixelInfo[]>();
        private Bitmap _bitmap;
        /// <summary>
        /// Set on every CheckWorkClothes call and read by VerifyColor, so the ranges in effect are
        /// always those of the most recent call.
        /// </summary>
        private OCRConfig _config;
        private bool _disposed = false;
        #endregion

        #region 配置类
        /// <summary>
        /// 检测配置
        /// </summary>
        public class OCRConfig
        {
            /// <summary>
            /// 及格率百分比（默认20%）
            /// </summary>
            public int PassRate { get; set; }
            
            /// <summary>
            /// 红色最小值（默认130）
            /// </summary>
            public int RMin { get; set; }
            
            /// <summary>
            /// 红色最大值（默认255）
            /// </summary>
            public int RMax { get; set; }
            
            /// <summary>
            /// 绿色最小值（默认150）
            /// </summary>
            public int GMin { get; set; }
            
            /// <summary>
            /// 绿色最大值（默认255）
            /// </summary>
            public int GMax { get; set; }
            
            /// <summary>
            /// 蓝色最小值（默认0）
            /// </summary>
            public int BMin { get; set; }
            
            /// <summary>
            /// 蓝色最大值（默认130）
            /// </summary>
            public int BMax { get; set; }
        }
        #endregion

        #region 结果类
        /// <summary>
        /// 检测结果
        /// </summary>
        public class CheckResult
        {
            /// <summary>
            /// 是否通过检测
            /// </summary>
            public bool isPass { get; set; }
            
            /// <summary>
            /// 及格率百分比（精确到小数点后两位）
            /// </summary>
            public double PassRate { get; set; }
        }
        #endregion

        #region 像素信息类
        /// <summary>
        /// 像素信息
        /// </summary>
        private class PixelInfo
        {
            public int X { get; set; }
            public int Y { get; set; }
            public Color Color { get; set; }
            /// <summary>
            /// Written during the pixel scan and copied between neighbouring pixels there; Check
            /// and SaveCheckResult do not read it.
            /// </summary>
            public int Attr { get; set; }
            
            public PixelInfo(int x, int y, Color color, int attr)
            {
                X = x;
                Y = y;
                Color = color;
                Attr = attr;
            }
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 检查工作服图片是否符合标准
        /// </summary>
        /// <param name="imgUrlOrPath">图片URL地址 或 本地服务器图片绝对路径</param>
        /// <param name="config">工作服OCR识别检测配置（null则使用默认配置）</param>
        /// <param name="saveImgPath">保存原图中识别的部分并保存到saveImgPath的值（不传或传null则不用绘图）</param>
        /// <param name="saveOther">保存原图其余部分（不包括识别的部分、白色和黑色）</param>
        /// <returns>检测结果</returns>
        public CheckResult CheckWorkClothes(string imgUrlOrPath, OCRConfig config = null, string saveImgPath = "", bool saveOther = false)
        {
            if (string.IsNullOrWhiteSpace(imgUrlOrPath))
                throw new ArgumentException("图片路径不能为空", nameof(imgUrlOrPath));

            if (config == null)
                config = CreateDefaultConfig();

            // Kept in a field rather than passed down because VerifyColor reads the ranges from
            // _config both while counting and while drawing.
            _config = config;

            try
            {
                // 加载图片
                LoadImage(imgUrlOrPath);

                // 执行工作服检测
                var result = Check(_bitmap);

                // 保存检测结果图片（如果需要）
                if (!string.IsNullOrWhiteSpace(saveImgPath))
                    SaveCheckResult(saveImgPath, saveOther);

                return result;
            }
            finally
            {
                // Runs even when loading, checking or saving throws, so a partly loaded bitmap is
                // released and the cached pixel list is emptied before the next image.
                DisposeBitmap();
            }
        }

        /// <summary>
        /// 批量检查工作服图片
        /// </summary>
        /// <param name="imagePaths">图片路径列表</param>
        /// <param name="config">识别配置（null则使用默认配置）</param>
        /// <param name="saveResults">是否保存结果图片</param>
        /// <returns>检测结果列表</returns>
        public List<CheckResult> BatchCheckWorkClothes(List<string> imagePaths, OCRConfig config = null, bool saveResults = false)
        {
            if (imagePaths == null || imagePaths.Count == 0)
                throw new ArgumentException("图片路径列表不能为空", nameof(imagePaths));

            var results = new List<CheckResult>();
            
            foreach (var path in imagePaths)
            {
                try
                {
                    // Result images are written only for local paths, next to the source as
                    // result_ plus its file name, e.g. D:\img\a.jpg becomes D:\img\result_a.jpg;
                    // for URLs the empty string turns saving off.
                    var result = CheckWorkClothes(path, config, 
                        saveResults && !path.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? Path.GetDirectoryName(path) + "\\result_" + Path.GetFileName(path) : "");
                    results.Add(result);
                }
                catch (Exception ex)
                {
                    // Any exception inside the try, including load failures and a null path, is
                    // logged and replaced by a failed result with rate 0, so the returned list has
                    // one entry per input path in the same order.
                    Console.WriteLine($"处理图片失败: {path}, 错误: {ex.Message}");
                    results.Add(new CheckResult { isPass = false, PassRate = 0 });
                }
            }
            
            return results;
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 创建默认配置
        /// </summary>
        private OCRConfig CreateDefaultConfig()
        {
            return new OCRConfig
            {
                PassRate = DefaultPassRate,
                RMin = DefaultRMin,
                RMax = DefaultRMax,
                GMin = DefaultGMin,
                GMax = DefaultGMax,
                BMin = DefaultBMin,
                BMax = DefaultBMax
            };
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        private void LoadImage(string imgUrlOrPath)
        {
            // The prefix test ignores case and also matches https, so any string starting with
            // these four letters takes the download path.
            if (imgUrlOrPath.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                LoadImageFromUrl(imgUrlOrPath);
            }
            else if (File.Exists(imgUrlOrPath))
            {
                _bitmap = new Bitmap(imgUrlOrPath);
            }
            else
            {
                throw new FileNotFoundException("未能找到有效的图片文件", imgUrlOrPath);
            }
        }

        /// <summary>
        /// 从URL加载图片
        /// </summary>
        private void LoadImageFromUrl(string url)
        {
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    using (var stream = client.OpenRead(url))
                    {
                        if (stream == null)
                            throw new InvalidOperationException("无法从URL下载图片");
                        
                        _bitmap = new Bitmap(stream);
                    }
                }
            }
            catch (System.Net.WebException ex)
            {
                // Only WebException is wrapped here; errors from decoding the stream as an image
                // propagate unchanged.
                throw new InvalidOperationException($"从URL加载图片失败: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// 执行工作服检测 - 核心方法
        /// </summary>
        private CheckResult Check(Bitmap bmp)
        {
            // 1. 获取像素信息列表（优化版本）
            var pixelList = GetPixelListOptimized(bmp);
            
            // 2. 清除白色和黑色像素
            CleanPixels(pixelList);
            
            // 3. 计算通过率
            int totalPixels = 0;
            int passedPixels = 0;
            
            foreach (var row in pixelList)
            {
                foreach (var pixel in row)
                {
                    // totalPixels counts only the pixels left after CleanPixels, so white and
                    // black areas do not dilute the rate.
                    totalPixels++;
                    if (VerifyColor(pixel.Color))
                    {
                        passedPixels++;
                    }
                }
            }
            
            // The percentage is rounded to two decimals before the threshold comparison, e.g. 37
            // matches out of 150 counted pixels gives 24.67, which passes the default 20; if
            // cleaning removes every pixel the rate is 0, which fails unless PassRate is 0 or
            // less.
            double passRate = totalPixels > 0 ? Math.Round(passedPixels * 100.0 / totalPixels, 2) : 0;
            
            // 4. 生成结果
            return new CheckResult
            {
                isPass = passRate >= _config.PassRate,
                PassRate = passRate
            };
        }

        /// <summary>
        /// 获取像素信息列表 - 优化版本
        /// </summary>
        /// <param name="bmp">要分析的位图图像</param>
        /// <returns>处理后的像素信息列表</returns>
        private List<PixelInfo[]> GetPixelListOptimized(Bitmap bmp)
        {
            // 如果已经存在，则直接返回
            if (_pixelList.Count > 0)
            {
                // Returned without looking at bmp, so the cache must be empty whenever a different
                // image is scanned; CheckWorkClothes ensures this through DisposeBitmap.
                return _pixelList;
            }

            int width = bmp.Width;
            int height = bmp.Height;
            var pixelList = new List<PixelInfo[]>(height);

            // 锁定位图数据以进行快速访问
            var rect = new Rectangle(0, 0, width, height);
            // Requesting Format32bppArgb makes GDI+ hand back four bytes per pixel whatever the
            // source format, which the index arithmetic below depends on.
            var bitmapData = bmp.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);

            try
            {
                // Copies the whole locked buffer into managed memory once, including any row
                // padding that Stride carries beyond width*4 bytes.
                int bytes = Math.Abs(bitmapData.Stride) * height;
                byte[] rgbValues = new byte[bytes];
                Marshal.Copy(bitmapData.Scan0, rgbValues, 0, bytes);

                // Declared outside both loops, so a pixel with no approximate neighbour keeps the
                // value of the pixel visited just before it; at the start of a row that is the
                // last pixel of the previous row.
                int attr = 0; // attr初始化为0

                // 处理每一行像素
                for (int y = 0; y < height; y++)
                {
                    var row = new PixelInfo[width];
                    
                    for (int x = 0; x < width; x++)
                    {
                        // 获取当前像素颜色
                        int idx = y * Math.Abs(bitmapData.Stride) + x * 4;
                        // A 32bpp ARGB pixel is stored in memory as blue, green, red, alpha, which
                        // is why the reads run in reverse order.
                        byte b = rgbValues[idx];
                        byte g = rgbValues[idx + 1];
                        byte r = rgbValues[idx + 2];
                        byte a = rgbValues[idx + 3];

                        var pixelColor = Color.FromArgb(a, r, g, b);

                        // 处理attr的值
                        if (x == 0 && y == 0)
                        {
                            // 第一个点，attr = 0
                            attr = 0;
                        }
                        else if (y == 0 && x > 0)
                        {
                            // 第一行的其余点，参照相邻左侧点的属性值
                            var leftPixel = row[x - 1];
                            // On the first row the value grows by one each time a pixel is
                            // approximate to its left neighbour, and otherwise stays as it was.
                            attr = AreColorsApproximate(pixelColor, leftPixel.Color) ? attr + 1 : attr;
                        }
                        else if (x == 0 && y > 0)
                        {
                            // 第一列的其余点，参照相邻上方点的属性值
                            var upPixel = pixelList[y - 1][x];
                            if (AreColorsApproximate(pixelColor, upPixel.Color))
                            {
                                attr = upPixel.Attr;
                            }
                        }
                        else if (x > 0 && y > 0)
                        {
                            // 其余点，参照相邻上方点和左侧点的属性值
                            var leftPixel = row[x - 1];
                            if (AreColorsApproximate(pixelColor, leftPixel.Color))
                            {
                                attr = leftPixel.Attr;
                            }

                            // The upper neighbour is checked after the left one, so when both are
                            // approximate the value from above wins.
                            var upPixel = pixelList[y - 1][x];
                            if (AreColorsApproximate(pixelColor, upPixel.Color))
                            {
                                attr = upPixel.Attr;
                            }
                        }

                        // 创建像素信息对象
                        row[x] = new PixelInfo(x, y, pixelColor, attr);
                    }
                    
                    pixelList.Add(row);
                }
            }
            finally
            {
                // Unlocking in finally releases the lock on the bitmap even if reading the pixels
                // throws.
                bmp.UnlockBits(bitmapData);
            }

            // 保存到成员变量
            _pixelList = pixelList;
            return _pixelList;
        }

        /// <summary>
        /// 清除白色和黑色像素
        /// </summary>
        private void CleanPixels(List<PixelInfo[]> pixelList)
        {
            for (int i = 0; i < pixelList.Count; i++)
            {
                // 移除白色和黑色的点
                var filteredRow = pixelList[i].Where(pixel => !IsWhiteOrBlack(pixel.Color)).ToArray();
                // Replaces each row on the same list object that is _pixelList, so the removal is
                // also seen by SaveCheckResult; a row can end up empty and array positions no
                // longer match x, which is why PixelInfo carries its own coordinates.
                pixelList[i] = filteredRow;
            }
        }

        /// <summary>
        /// 验证颜色是否在配置范围内
        /// </summary>
        private bool VerifyColor(Color color)
        {
            // All bounds are inclusive; under the defaults (200, 220, 50) matches, while (200,
            // 140, 50) fails on green.
            return color.R >= _config.RMin && color.R <= _config.RMax &&
                   color.G >= _config.GMin && color.G <= _config.GMax &&
                   color.B >= _config.BMin && color.B <= _config.BMax;
        }

        /// <summary>
        /// 判断是否为白色或黑色
        /// </summary>
        private bool IsWhiteOrBlack(Color color)
        {
            // 白色范围（浅灰、白色）
            if (color.R >= WhiteColorMin && color.R <= WhiteColorMax &&
                color.G >= WhiteColorMin && color.G <= WhiteColorMax &&
                color.B >= WhiteColorMin && color.B <= WhiteColorMax)
                return true;
            
            // 黑色范围（深灰、黑色）
            if (color.R >= BlackColorMin && color.R <= BlackColorMax &&
                color.G >= BlackColorMin && color.G <= BlackColorMax &&
                color.B >= BlackColorMin && color.B <= BlackColorMax)
                return true;
                
            // Grey between the two bands, e.g. (120, 120, 120), is neither white nor black and
            // stays counted, as does (150, 150, 60), whose blue falls outside the white band.
            return false;
        }

        /// <summary>
        /// 判断两个颜色是否近似（用于颜色连通性分析）
        /// </summary>
        private bool AreColorsApproximate(Color color1, Color color2)
        {
            int diffR = Math.Abs(color1.R - color2.R);
            int diffG = Math.Abs(color1.G - color2.G);
            int diffB = Math.Abs(color1.B - color2.B);
            
            // Sum of absolute channel differences with alpha ignored: (100,100,100) and
            // (101,99,101) differ by 3 and count as approximate, while (100,100,104) differs by 4
            // and does not.
            return diffR + diffG + diffB <= ColorSimilarityThreshold;
        }

        /// <summary>
        /// 保存检测结果图片
        /// </summary>
        private void SaveCheckResult(string checkImgPath, bool saveOther)
        {
            // Must be called after Check and before DisposeBitmap, because both the bitmap and the
            // cached pixel list are gone once CheckWorkClothes returns.
            if (_bitmap == null || _pixelList.Count == 0)
                throw new InvalidOperationException("没有可保存的检测数据");

            // 创建新的位图用于绘制检测结果
            using (var resultBitmap = new Bitmap(_bitmap.Width, _bitmap.Height))
            {
                using (var graphics = Graphics.FromImage(resultBitmap))
                {
                    graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                    using (var greenBrush = new SolidBrush(Color.FromArgb(0, 184, 92)))      // 符合要求的颜色（绿色）
                    using (var redBrush = new SolidBrush(Color.FromArgb(255, 0, 0)))         // 白色和黑色区域（红色）

                    {
                        // 遍历像素信息并绘制
                        foreach (var row in _pixelList)
                        {
                            foreach (var pixel in row)
                            {
                                // Each remaining pixel is drawn as a 1x1 rectangle at its stored
                                // coordinates; pixels that are not drawn keep the initial contents
                                // of the new bitmap.
                                var rect = new Rectangle(pixel.X, pixel.Y, 1, 1);
                                
                                // Matches are tested first, so a pixel that is both in range and
                                // in a white or black band would be drawn green.
                                if (VerifyColor(pixel.Color))
                                {
                                    graphics.FillRectangle(greenBrush, rect);
                                }
                                else if (IsWhiteOrBlack(pixel.Color))
                                {
                                    graphics.FillRectangle(redBrush, rect);
                                }
                                else if (saveOther)
                                {
                                    // 保存原图其余部分
                                    using (var originalBrush = new SolidBrush(pixel.Color))
                                    {
                                        // A brush is created and disposed for each pixel because
                                        // each one carries that pixel's own colour.
                                        graphics.FillRectangle(originalBrush, rect);
                                    }
                                }
                            }
                        }
                    }
                }

                // 确保目录存在
                var directory = Path.GetDirectoryName(checkImgPath);
                // Creates only missing directories; a bare file name has no directory part and is
                // saved relative to the working directory.
                if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // 保存图片
                resultBitmap.Save(checkImgPath);
            }
        }

        /// <summary>
        /// 释放位图资源
        /// </summary>
        private void DisposeBitmap()
        {
            if (_bitmap != null)
            {
                _bitmap.Dispose();
                _bitmap = null;
            }
            
            // Clearing the cache here is what makes GetPixelListOptimized rescan the next image.
            _pixelList.Clear();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing after the first.
            if (!_disposed)
            {
                if (disposing)
                {
                    // The bitmap is released only on explicit disposal, because during
                    // finalization (disposing false) other managed objects may already have been
                    // finalized.
                    DisposeBitmap();
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~WorkClothesOptimizer()
        {
            // Runs only if Dispose was never called, since Dispose suppresses finalization.
            Dispose(false);
        }
        #endregion
    }
}
