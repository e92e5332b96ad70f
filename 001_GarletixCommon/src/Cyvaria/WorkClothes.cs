/*
 * Measures how much of a photo shows a configured work-clothes colour. CheckWorkClothes loads the
 * image from a URL or file, and Check reads every pixel into rows. It then drops near-white and
 * near-black pixels and reports the percentage of the remaining pixels whose RGB lies inside the
 * OCRConfig ranges, passing when that percentage reaches passRate. When a save path is given,
 * SaveCheckRes writes a result image from the same pixel rows before the bitmap is disposed. The
 * instance fields _Bitmap, _PixelList and _Config are shared per call, so these steps must run in
 * this order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;

namespace Garletix.Common.Cyvaria
{
    public class WorkClothes
    {
        private Bitmap _Bitmap;
        /// <summary>
        /// 像素信息容器
        /// </summary>
        private List<Pixel[]> _PixelList = new List<Pixel[]>();

        /// <summary>
        /// 识别配置
        /// </summary>
        private OCRConfig _Config;

        /// <summary>
        /// 单个像素点信息
        /// </summary>
        private class Pixel
        {
            /// <summary>
            /// Holds the pixel's own coordinates because rows lose elements after filtering, and
            /// drawing uses x and y rather than the array index.
            /// </summary>
            public Pixel(int x, int y, Color color, int attr)
            {
                this.x = x;
                this.y = y;
                this.color = color;
                this.attr = attr;
            }
            public int x { get; set; }
            public int y { get; set; }
            public Color color { get; set; }

            /// <summary>
            /// Region label given by GetPixelList from colour similarity to the left and upper
            /// neighbours.
            /// </summary>
            public int attr { get; set; }
        }

        public void Test()
        {
            // Files are ordered by their name without the extension, parsed as an integer, so a
            // name such as "a.jpg" makes int.Parse throw.
            var files = Directory.GetFiles("f:/test/img").OrderBy(t=>int.Parse(new FileInfo(t).Name.Substring(0,new FileInfo(t).Name.LastIndexOf("."))) ).ToArray(); 
            var config = new OCRConfig() { passRate = 35, rMin = 130, rMax = 255, gMin = 150, gMax = 255, bMin = 0,bMax = 130 }; 
            for (int i = 0; i < files.Length; i++)
            { 
                System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                sw.Start();
                var name = new System.IO.FileInfo(files[i]).Name;
                var res = CheckWorkClothes(files[i], config, @"f:/test/res/" + name); 
                sw.Stop();
                Console.WriteLine($"识别：{name}，结果：{res.passRate}%，结论：{(res.isPass ? "通过" : "不通过")}，耗时：{sw.ElapsedMilliseconds}毫秒");
            }
            Console.WriteLine($"全部识别完成，共：{files.Length}张图片");
        }

        /// <summary>
        /// 检测工作服颜色
        /// </summary>
        /// <param name="imgUrlOrPath">远程图片地址或本地图片路径</param>
        /// <param name="config">配置中心参数</param>
        /// <param name="saveImgPath">识别后图片的保存地址，为空则不生成图片</param>
        /// <returns></returns>
        public CheckResult CheckWorkClothes(string imgUrlOrPath, OCRConfig config, string saveImgPath = "",bool saveOther = false)
        {
            if (config == null)
            {
                config = new OCRConfig() { passRate = 20, rMin = 130, rMax = 255, gMin = 150, gMax = 255, bMin = 0, bMax = 130 };
            }
            _Config = config;


            // Any path starting with "http" (https included) is downloaded; otherwise an existing
            // local file is required, else ArgumentException.
            if (imgUrlOrPath.StartsWith("http"))
            {
                using (System.Net.WebClient client = new System.Net.WebClient())
                {
                    _Bitmap = new Bitmap(client.OpenRead(imgUrlOrPath));
                }
            }
            else if (File.Exists(imgUrlOrPath))
            {
                _Bitmap = new Bitmap(imgUrlOrPath);
            }
            else
            {
                throw new ArgumentException("未能识别到有效的图片！");
            }
            // Clearing the cache forces GetPixelList to read this image instead of returning the
            // previous image's rows.
            _PixelList.Clear();
            var res = Check(_Bitmap);
            if (!string.IsNullOrWhiteSpace(saveImgPath))
            {
                SaveCheckRes(saveImgPath, saveOther);
            }

            // The result image is written before this point because SaveCheckRes reads _Bitmap's
            // size.
            _Bitmap.Dispose();
            return res;
        }

        public class OCRConfig
        {
            public int passRate { get; set; }
            public int rMin { get; set; }
            public int rMax { get; set; }
            public int gMin { get; set; }
            public int gMax { get; set; }
            public int bMin { get; set; }
            public int bMax { get; set; }
        }

        public class CheckResult
        {
            public bool isPass { get; set; }
            public double passRate { get; set; }
        }
        private CheckResult Check(Bitmap bmp)
        {
           var list = GetPixelList(bmp);
            ClearnPixel();
            var data = _PixelList.SelectMany(t => t.Select(p => Verify(p.color))).ToList();

            // Percentage of kept pixels that match, rounded to two places: 350 matches out of 1000
            // gives 35.0, which passes with passRate 35. If every pixel was removed as white or
            // black, 0f/0 yields NaN, and NaN >= passRate is false.
            var rate = Math.Round((data.Where(t => t).Count())*100f / data.Count(), 2);
              
            return new CheckResult() { isPass = rate >= _Config.passRate, passRate = rate }; 
        }
        private List<Pixel[]> GetPixelList(Bitmap bmp)
        {
            // Returns the cached rows when present; CheckWorkClothes empties the cache before each
            // check.
            if (_PixelList.Count > 0)
            {
                return _PixelList;
            }
            else
            {
                var pixList = new List<Pixel[]> { };
                // Running label carried across the scan from pixel to pixel and from row to row,
                // not reset per row.
                int attr = 0;
                for (int y = 0; y < bmp.Height; y++)
                {
                    Pixel[] row = new Pixel[bmp.Width];
                    for (int x = 0; x < bmp.Width; x++)
                    {
                        Color color = bmp.GetPixel(x, y);
                        if ((x == y) && (y == 0))
                        {
                            row[x] = new Pixel(x, y, color, attr);
                        }
                        else if (y == 0 && x > 0)
                        {
                            Pixel left = row[x - 1];

                            // On the top row the label rises by one each time a pixel is within
                            // the colour threshold of its left neighbour, and stays the same
                            // otherwise.
                            attr = AreColorsApproximateRgb(color, left.color) ? attr + 1 : attr;
                        }
                        else if (x == 0 && y > 0)
                        {
                            Pixel top = pixList[y - 1][x];

                            // In the first column a pixel adopts the label of the pixel above when
                            // their colours are close; otherwise it keeps the running label.
                            if (AreColorsApproximateRgb(color, top.color))
                            {
                                attr = top.attr;
                            }
                        }
                        else if (x > 0 && y > 0)
                        {
                            Pixel left = row[x - 1];
                            if (AreColorsApproximateRgb(color, left.color))
                            {
                                attr = left.attr;
                            }

                            // The upper neighbour is checked after the left one, so when both are
                            // close the upper label wins.
                            Pixel top = pixList[y - 1][x];
                            if (AreColorsApproximateRgb(color, top.color))
                            {
                                attr = top.attr;
                            }
                        }
                        else { attr++; }

                        row[x] = new Pixel(x, y, color, attr);
                    }
                    pixList.Add(row);
                }
                _PixelList = pixList;
                return _PixelList;
            }
        }

        /// <summary>
        /// 校验颜色是否符合配置中心中的rgb参数
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        private bool Verify(Color color)
        {
            // All bounds are inclusive: with the default config (150,200,50) matches, while
            // (120,200,50) fails on red.
            if ( 
               (color.R >= _Config.rMin && color.R <= _Config.rMax) &&  //红
               (color.G >= _Config.gMin && color.G <= _Config.gMax) && //绿 
               (color.B >= _Config.bMin && color.B <= _Config.bMax) //蓝 
            )
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 保存检测结果图片
        /// </summary>
        /// <param name="checkImgPath">保存图片的路径地址</param>
        private void SaveCheckRes(string checkImgPath,bool saveOther)
        {
            // A new bitmap starts fully transparent, so positions not drawn below stay
            // transparent; pixels removed by ClearnPixel are no longer in _PixelList and are not
            // drawn.
            var img = new Bitmap(_Bitmap.Width, _Bitmap.Height);
            using (var g2 = Graphics.FromImage(img))
            {
                g2.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g2.SmoothingMode = SmoothingMode.HighQuality;
                _PixelList.ForEach(row =>
                {
                    for (int x = 0; x < row.Length; x++)
                    {
                        var pix = row[x];
                        if (Verify(pix.color))
                        {
                            // Matching pixels are painted solid green.
                            pix.color = Color.FromArgb(0, 184, 92);
                        }else if (VerifyWhiteOrBlack(pix))
                        {
                            pix.color = Color.FromArgb(255, 0, 0);
                        }
                        else
                        {
                            // With saveOther set, non-matching pixels keep their original colour;
                            // otherwise they are left transparent.
                            pix.color = saveOther? pix.color : Color.Transparent;
                        }
                        // Each pixel is painted as a 1×1 rectangle at its stored coordinates.
                        g2.FillRectangle(new SolidBrush(pix.color), new Rectangle(pix.x, pix.y, 1, 1));
                    }
                });
                img.Save(checkImgPath);
            }
        }


        private void ClearImg(Bitmap bmp)
        {
            using (var g2 = Graphics.FromImage(bmp))
            {
                g2.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g2.SmoothingMode = SmoothingMode.HighQuality;
                g2.DrawImage(bmp, 0, 0);

                var colorWhite = Color.FromArgb(255, 255, 255, 255);
                // Square side comes from the width alone: a 400×300 image gets a 100-pixel white
                // square in each corner.
                var size = bmp.Width / 4;
                g2.FillRectangle(new SolidBrush(colorWhite), new Rectangle(0, 0, size, size));
                g2.FillRectangle(new SolidBrush(colorWhite), new Rectangle(bmp.Width - size, 0, size, size));
                g2.FillRectangle(new SolidBrush(colorWhite), new Rectangle(0, bmp.Height - size, size, size));
                g2.FillRectangle(new SolidBrush(colorWhite), new Rectangle(bmp.Width - size, bmp.Height - size, size, size));
            }
        }

        private bool AreColorsApproximateRgb(Color color1, Color color2)
        {
            int threshold = 3;  // 允许的颜色差异范围

            int rDiff = Math.Abs(color1.R - color2.R);
            int gDiff = Math.Abs(color1.G - color2.G);
            int bDiff = Math.Abs(color1.B - color2.B);

            // Closeness is the sum of channel differences: (10,10,10) against (11,12,10) totals 3
            // and matches, while (12,12,10) totals 4 and does not.
            var total = (rDiff + gDiff + bDiff);
            return total <= threshold;
        }

        private Color GetAverageColor(Color[] colors)
        {
            int r = 0, g = 0, b = 0;
            foreach (var color in colors)
            {
                r += color.R;
                g += color.G;
                b += color.B;
            }
            // Integer division truncates each channel average, and an empty array throws
            // DivideByZeroException.
            int total = colors.Length;
            // 求出rgb平均值
            return Color.FromArgb(r / total, g / total, b / total);
        }
        private Color GetMaxColor(Color[] colors)
        {
            var allR = colors.Select(t => t.R).ToList();//所有红的值
            var allG = colors.Select(t => t.G).ToList();//所有绿色的值
            var allB = colors.Select(t => t.B).ToList();//所有蓝色的值
            // Each channel's most frequent value is found separately, so the combined colour may
            // not occur in the input; on a tie the value met first wins, because OrderByDescending
            // keeps the original order.
            var topR = allR.GroupBy(t => t).Select(t => new { Key = t.Key, Count = t.Count() }).OrderByDescending(t => t.Count).ToList();//红色分组统计最多的值
            var topG = allG.GroupBy(t => t).Select(t => new { Key = t.Key, Count = t.Count() }).OrderByDescending(t => t.Count).ToList();//绿色分组统计最多的值
            var topB = allB.GroupBy(t => t).Select(t => new { Key = t.Key, Count = t.Count() }).OrderByDescending(t => t.Count).ToList();//蓝色分组统计最多的值

            // An empty array leaves FirstOrDefault null, and reading Key then throws.
            return Color.FromArgb(topR.FirstOrDefault().Key, topG.FirstOrDefault().Key, topB.FirstOrDefault().Key);
        }


        private List<Pixel[]> ClearnPixel()
        {
            for (int i = 0; i < _PixelList.Count; i++)
            {
                var row = _PixelList[i].ToList();
                for (int j = 0; j < row.Count; j++)
                {
                    var item = row[j];
                    if (VerifyWhiteOrBlack(item))
                    {
                        // Pixel compares by reference, so Remove deletes this exact object;
                        // stepping j back rechecks the element that shifted into its slot.
                        row.Remove(item);
                        j--;
                    }
                }
                // Rows are written back shorter, which is why later code uses the stored x and y.
                _PixelList[i] = row.ToArray();
            }
            return _PixelList;
        }
        private bool VerifyWhiteOrBlack(Pixel col)
        {
            int thresholdWhiteMax = 255; //白色区域上限
            int thresholdWhiteMin = 140; //白色区域下限

            int thresholdBlackMax = 80; //黑色区域上限
            int thresholdBlackMin = 0; //黑色区域下限

            // White means every channel is from 140 to 255, for example (200,210,190).
            if ((col.color.R >= thresholdWhiteMin && col.color.R <= thresholdWhiteMax) &&  //红
                (col.color.G >= thresholdWhiteMin && col.color.G <= thresholdWhiteMax) && //绿 
                (col.color.B >= thresholdWhiteMin && col.color.B <= thresholdWhiteMax))  //蓝
            {
                return true;
            }
            else if ((col.color.R >= thresholdBlackMin && col.color.R <= thresholdBlackMax) &&  //红
                (col.color.G >= thresholdBlackMin && col.color.G <= thresholdBlackMax) && //绿 
                (col.color.B >= thresholdBlackMin && col.color.B <= thresholdBlackMax))  //蓝
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
