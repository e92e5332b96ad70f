/*
 * Builds slider-puzzle captcha images from a picture loaded from a URL or a file. Generate picks a
 * random position and traces a jigsaw-shaped outline there with GetSliderPath, using the sizes in
 * Config. It outlines and lightens that area on the background and copies the same shape into a
 * separate transparent strip. Both images come back as Base64 data URIs, together with the x
 * offset the piece was cut from. Generate disposes the bitmap it receives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Drawing.Drawing2D;

namespace Garletix.Common.Cyvaria
{
    /// <summary>
    /// 滑块验证
    /// </summary>
    public static class SlideVerify
    {
        /// <summary>
        /// 生成滑块
        /// </summary>
        public static CaptchaModel Create(string imgUrlOrPath)
        {
            Bitmap image;
            // Any string starting with "http", https included, is downloaded; anything else must
            // name an existing file, or an ArgumentException is thrown.
            if (imgUrlOrPath.StartsWith("http"))
            {
                using (WebClient wc = new WebClient())
                {
                    image = new Bitmap(wc.OpenRead(imgUrlOrPath));
                }
            }
            else if (File.Exists(imgUrlOrPath))
            {
                image = new Bitmap(imgUrlOrPath);
            }
            else
            {
                throw new ArgumentException("未能识别到有效的图片地址！");
            }
            return Generate(image);
        }

        public static void Check()
        {
            int a = 175, b = 172;
            int offset = Math.Abs(a - b);
            // With a = 175 and b = 172 the distance is 3, within the limit of blod + 10 = 12, so
            // "ok" is printed; the lower bound, 0 - blod = -2, is met by any absolute value.
            if (offset >= 0 - Config.blod && offset <= Config.blod + 10)
            {
                Console.WriteLine("ok");
            }
            else
            {
                Console.WriteLine("fail");
            }
        }

        /// <summary>
        /// 生成滑块
        /// </summary>
        public static CaptchaModel Generate(Bitmap image)
        {
            // x falls from a third of the width up to, but not including, width minus 70 (d 18 + l
            // 42 + 10). A 300-pixel image gives 100 to 229; below about 105 pixels the minimum
            // passes the maximum and NextSecure throws.
            var x = NextSecure(image.Width / 3, image.Width - Config.d - Config.l - 10);
            // y runs from 28 up to height minus 52, leaving room above for the top knob, which
            // rises d = 18 pixels over y.
            var y = NextSecure(10 + Config.d, image.Height - Config.l - 10);//滑块位于随机选择高度

            var path = GetSliderPath(x, y);
            var g = GetGraphics(image);

            var pen = new Pen(Color.FromArgb(200, 255, 255, 255), 2);
            // The border is drawn before the piece is captured, so the piece carries the same
            // white outline.
            g.DrawPath(pen, path);

            // Captured before FillPath below, so the piece keeps the original pixels without the
            // whitening.
            var slideImage = CaptureSlider(image, path, x, image.Width, image.Height);//使用路径从底部图片截取滑块图

            var brush = new SolidBrush(Color.FromArgb(100, 255, 255, 255));
            g.FillPath(brush, path);//底部图片路径显示白色半透明

            g.Save();
            g.Dispose();

            var imageArgs = new CaptchaModel
            {
                X = x,
                Background = ImageToBase64(image, ImageFormat.Jpeg),
                Slide = ImageToBase64(slideImage, ImageFormat.Png)
            };

            // Disposes the caller's image as well as the piece.
            image.Dispose();
            slideImage.Dispose();
            return imageArgs;
        }

        /// <summary>
        /// Returns a value in [minValue, maxValue) from four cryptographic random bytes reduced
        /// modulo the range; equal bounds return minValue. Example: bounds 100 and 230 with raw
        /// value 1000 give 100 + 1000 % 130 = 190.
        /// </summary>
        private static int NextSecure(int minValue, int maxValue)
        {
            if (minValue > maxValue) throw new ArgumentOutOfRangeException(nameof(minValue));
            if (minValue == maxValue) return minValue;
            var bytes = new byte[4];
            using (var rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(bytes);
            }
            // The range is computed as a long, so maxValue - minValue cannot overflow an int.
            long range = (long)maxValue - minValue;
            return (int)(minValue + BitConverter.ToUInt32(bytes, 0) % range);
        }

        private static Graphics GetGraphics(Image image)
        {
            var g = Graphics.FromImage(image);//指定在原图片上绘制
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = InterpolationMode.High;
            return g;
        }

        /// <summary>
        /// 滑块
        /// </summary>
        /// <returns></returns>
        private static GraphicsPath GetSliderPath(int x, int y)
        {
            // The outline runs from the top-left corner along the top edge, adds a knob arc above,
            // goes down the right edge with a second knob, runs back along the bottom, and cuts an
            // inward notch into the left edge (negative sweep) before closing. With Config's
            // values (l 42, r 9, d 18, b 5, c 3), the top knob's box starts at (x+12, y-18) and is
            // 18 pixels wide.
            var width = Config.l;//滑块宽度
            var height = Config.l;//滑块高度
            var r1 = Config.r;//滑块半径
            var b = Config.b;
            var c = Config.c;
            var d = Config.d;
            var blod = Config.blod;

            var path = new GraphicsPath(FillMode.Winding);
            var p1 = new Point(x, y);//起点
            var p2 = new Point(x + width / 2 - b, y - c + blod);

            var end = new Point(x + width, y);
            var p3 = new Point(end.X + c - blod, y + width / 2 - b);

            var endb = new Point(x + width, y + height);
            var p4 = new Point(x, y + height);
            var p5 = new Point(x + c - blod, p3.Y);

            path.AddLine(p1, p2);
            // Angles are in degrees, measured clockwise; starting at 130 and sweeping 280 passes
            // over the top of the circle, so the knob sticks up above y.
            path.AddArc(x + width / 2 - r1, y - d, d, d, 130, 280);
            path.AddLines(new[] { end, p3 });
            path.AddArc(x + width, y + width / 2 - r1, d, d, 220, 280);
            path.AddLines(new[] { endb, p4 });
            // The box lies inside the square, and the sweep runs counterclockwise, so the left arc
            // cuts a hole into the piece instead of adding a knob.
            path.AddArc(x, y + width / 2 - r1, d, d, 140, -280);
            path.AddLine(p5, p1);

            return path;
        }

        /// <summary>
        /// Paints the image through the path onto a transparent canvas the size of the source, so
        /// only the piece is opaque, then crops the strip that starts at x.
        /// </summary>
        private static Image CaptureSlider(Image image, GraphicsPath path, int x, int width, int height)
        {
            Bitmap result = new Bitmap(image.Width, image.Height);//生成一个画布
            var g = GetGraphics(result);//在画布上绘制
            // The texture lines up with the canvas origin, so every pixel inside the path takes
            // the color from the same position in the source.
            TextureBrush fill = new TextureBrush(image);//滑块图片填充

            g.Clear(Color.Transparent);
            g.FillPath(fill, path);
            g.Dispose();//释放资源

            return CaptureImage(result, x, height);
        }

        private static Image CaptureImage(Image fromImage, int offsetX, int height)
        {
            // Strip width l + d + blod = 42 + 18 + 2 = 62 covers the square and the right knob,
            // which reaches x + 60, plus a margin; full height keeps the piece at its y.
            int dwidth = Config.l + Config.d + Config.blod;
            Bitmap slider = new Bitmap(dwidth, height);//生成一个根据x,y偏移量截取后的正方形画布
            var g = GetGraphics(slider);
            // Copies the source rectangle (offsetX, 0, 62, height) to the strip's origin, so the
            // piece's left edge sits at 0 and X alone gives the horizontal answer.
            g.DrawImage(fromImage, 0, 0, new Rectangle(offsetX, 0, dwidth, height), GraphicsUnit.Pixel);
            g.Dispose();
            return slider;
        }

        /// <summary>
        /// 图片转换为Base64
        /// </summary>
        /// <param name="image"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string ImageToBase64(Image image, ImageFormat format)
        {
            // A null image gives an empty string, not a data URI.
            if (image == null)
                return string.Empty;

            string strbaser64 = "";
            try
            {
                string imgformat = "";
                // The name comes from the GUID table; an unknown format gives an empty name and
                // the prefix "data:image/;base64,".
                string fm = ImgFormat.NameFromGuid(format);
                imgformat = "data:image/" + fm.ToLower() + ";base64,";//图片的base64
                MemoryStream ms = new MemoryStream();
                image.Save(ms, format);

                byte[] arr = new byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();
                strbaser64 = imgformat + Convert.ToBase64String(arr);
            }
            catch (Exception)
            {
                // Any failure while saving or encoding comes out as this one general exception.
                throw new Exception("Something wrong during convert!");
            }
            return strbaser64;
        }

        public class CaptchaModel
        {
            /// <summary>
            ///水平方向移动多少
            /// </summary>
            public int X { get; set; }

            /// <summary>
            /// 背景图片
            /// </summary>
            public string Background { get; set; }

            /// <summary>
            /// 滑块图片
            /// </summary>
            public string Slide { get; set; }
        }

        /// <summary>
        /// Static, mutable sizes shared by every call. Static initializers run in declaration
        /// order, so d, a, b and c are computed once from r = 9 (giving 18, 6, 5 and 3); later
        /// changes to r do not update them.
        /// </summary>
        public class Config
        {
            /// <summary>
            /// 滑块边长
            /// </summary>
            public static int l = 42;
            /// <summary>
            /// 滑块半径
            /// </summary>
            public static int r = 9;
            /// <summary>
            /// 滑块在小方块上占的距离
            /// </summary>
            public static int d = r * 2;
            /// <summary>
            /// 用于计算滑块的突出半圆
            /// </summary>
            public static int a = (int)(r * Math.Sin(50 * Math.PI / 180));
            /// <summary>
            /// 用于计算滑块的突出半圆
            /// </summary>
            public static int b = (int)(r * Math.Cos(50 * Math.PI / 180));
            /// <summary>
            /// 用于计算滑块的突出半圆
            /// </summary>
            public static int c = r - a;
            /// <summary>
            /// 阴影偏移度
            /// </summary>
            public static int blod = 2;
        }

        /// <summary>
        /// ImageFormat辅助类
        /// </summary>
        public class ImgFormat
        {
            /// <summary>
            /// Keys are GUIDs in the lowercase hyphenated form that Guid.ToString produces, mapped
            /// to the name used in the data URI.
            /// </summary>
            private static Dictionary<string, string> Formats = new Dictionary<string, string>
            {
                { "b96b3caa-0728-11d3-9d7b-0000f81ef32e", "MemoryBmp" },
                { "b96b3cab-0728-11d3-9d7b-0000f81ef32e", "Bmp" },
                { "b96b3cac-0728-11d3-9d7b-0000f81ef32e", "Emf" },
                { "b96b3cad-0728-11d3-9d7b-0000f81ef32e", "Wmf" },
                { "b96b3cae-0728-11d3-9d7b-0000f81ef32e", "Jpeg" },
                { "b96b3caf-0728-11d3-9d7b-0000f81ef32e", "Png" },
                { "b96b3cb0-0728-11d3-9d7b-0000f81ef32e", "Gif" },
                { "b96b3cb1-0728-11d3-9d7b-0000f81ef32e", "Tiff" },
                { "b96b3cb2-0728-11d3-9d7b-0000f81ef32e", "Exif" },
                { "b96b3cb5-0728-11d3-9d7b-0000f81ef32e", "Icon" }
            };

            public static string NameFromGuid(ImageFormat format)
            {
                return NameFromGuid(format.Guid);
            }

            public static string NameFromGuid(Guid guid)
            {
                return NameFromGuid(guid.ToString());
            }

            public static string NameFromGuid(string guid)
            {
                // The lookup is case-sensitive, so a GUID string in uppercase returns an empty
                // name.
                if (Formats.ContainsKey(guid))
                {
                    return Formats[guid];
                }
                return String.Empty;
            }
        }
    }
}
