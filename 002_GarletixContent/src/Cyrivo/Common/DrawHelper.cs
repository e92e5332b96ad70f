/*
 * Draws text and pictures onto a loaded base image and exports the result as PNG, for poster-style
 * output. DrawHelper.Create opens a Paint over a file or stream. Callers then chain setters for
 * position, font, color and style, make WriteText and WriteImage calls that each draw at the
 * current x and y, and finish with Save or Copy before disposing. GetQRCodeBmp renders a string as
 * a QR bitmap and returns a GDI handle that the IntPtr overload of WriteImage can draw. An x of -1
 * tells the next write to center itself horizontally.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using ThoughtWorks.QRCode.Codec;

namespace Cyrivo.Common
{
    /// <summary>
    /// 绘图助手类
    /// </summary>
    public static class DrawHelper
    {
        /// <summary>
        /// 新建绘图
        /// </summary>
        /// <param name="imgFilePath"></param>
        /// <returns></returns>
        public static Paint Create(string imgFilePath)
        {
            var paint = new Paint(imgFilePath);
            return paint;
        }

        /// <summary>
        /// 新建绘图
        /// </summary>
        /// <param name="imageStream"></param>
        /// <returns></returns>
        public static Paint Create(Stream imageStream)
        {
            var paint = new Paint(imageStream);
            return paint;
        }

        /// <summary>
        /// Encodes the text as UTF-8 in byte mode at scale 3 with medium error correction. It
        /// returns a GDI bitmap handle from GetHbitmap rather than the Bitmap itself, which is the
        /// form Paint.WriteImage(IntPtr, ...) accepts.
        /// </summary>
        public static IntPtr GetQRCodeBmp(string link)
        {
            var encoder = new QRCodeEncoder();
            encoder.QRCodeEncodeMode = QRCodeEncoder.ENCODE_MODE.BYTE; //编码模式 支持数字、字母、字节（byte)、汉字矩阵
            encoder.QRCodeScale = 3;  //大小
            encoder.QRCodeVersion = 0;//版本
            encoder.QRCodeErrorCorrect = QRCodeEncoder.ERROR_CORRECTION.M;//容错级别 L 可恢复7%的数据 M 可恢复15%的数据 Q 可恢复25%的数据 H 可恢复30%的数据
            var bitmap = encoder.Encode(link, System.Text.Encoding.UTF8);//提供需要生成二维码文字
            return bitmap.GetHbitmap();
        }
        #region Paint

        /// <summary>
        /// 海报绘图类
        /// </summary>
        public class Paint : IDisposable
        {
            /// <summary>
            /// Drawing state read by each WriteText call. It persists across calls, so a setter
            /// applied once affects every later write until it is changed again.
            /// </summary>
            public int fontSize { get; set; } = 20;
            public string familyName { get; set; } = "微软雅黑";
            public FontStyle fontStyle { get; set; } = FontStyle.Regular;
            public Color color { get; set; } = Color.Black;
            public float x { get; set; }
            public float y { get; set; }

            /// <summary>
            /// The Graphics is created over image, so everything drawn through it lands in image,
            /// which Save and Copy then encode.
            /// </summary>
            public Graphics graphics;
            public Image image;

            public Paint(string imgFilePath)
            {
                image = Image.FromFile(imgFilePath);
                graphics = Graphics.FromImage(image);
            }

            public Paint(Stream imageStream)
            {
                image = Image.FromStream(imageStream);
                graphics = Graphics.FromImage(image);
            }

            /// <summary>
            /// Passing -1 as x makes the next write center horizontally. That write replaces x with
            /// the computed value, so later writes reuse it unless SetLocation is called again.
            /// </summary>
            public Paint SetLocation(float x, float y)
            {
                this.x = x;
                this.y = y;
                return this;
            }

            public Paint SetFont(int fontSize, string familyName = "微软雅黑")
            {
                this.fontSize = fontSize;
                this.familyName = familyName;
                return this;
            }

            public Paint SetColor(Color color)
            {
                this.color = color;
                return this;
            }


            public Paint SetColor(KnownColor color = KnownColor.Black)
            {
                this.color = Color.FromKnownColor(color);
                return this;
            }

            public Paint SetStyle(FontStyle style = FontStyle.Regular)
            {
                fontStyle = style;
                return this;
            }

            /// <summary>
            /// For centered text on a 750-pixel-wide image with text measured at 210 pixels, x
            /// becomes (750 - 210) / 2 = 270. The width is measured with the current family and
            /// size but the default style.
            /// </summary>
            public Paint WriteText(string text)
            {
                var font = new Font(familyName, fontSize, fontStyle);
                var brush = new SolidBrush(color);

                if (x == -1)
                {
                    x = (image.Width - GetTextWidth(text, familyName, fontSize)) / 2f;
                }

                var point = new PointF(x, y);
                graphics.DrawString(text, font, brush, point);
                return this;
            }

            /// <summary>
            /// A string starting with http is downloaded into memory and drawn through the Stream
            /// overload. Anything else is read as a local file path.
            /// </summary>
            public Paint WriteImage(string imageFilePath, int width, int height)
            {
                if (imageFilePath.StartsWith("http"))
                {
                    using (var client = new WebClient())
                    {
                        using (var stream = new MemoryStream(client.DownloadData(imageFilePath)))
                        {
                            return WriteImage(stream, width, height);
                        }
                    }
                }

                // This uses integer division: a 750-pixel image and a width of 301 give x = 449 /
                // 2 = 224.
                if (x == -1)
                {
                    x = (image.Width - width) / 2;
                }
                Image drawBitmap = Image.FromFile(imageFilePath);

                graphics.DrawImage(drawBitmap, x, y, width, height);
                return this;
            }

            public Paint WriteImage(IntPtr image, int width, int height)
            {
                if (x == -1)
                {
                    x = (this.image.Width - width) / 2;
                }
                // Builds an Image from a GDI bitmap handle, such as the one GetQRCodeBmp returns.
                Image drawBitmap = Image.FromHbitmap(image);

                graphics.DrawImage(drawBitmap, x, y, width, height);
                return this;
            }

            public Paint WriteImage(Stream image, int width, int height)
            {
                if (x == -1)
                {
                    x = (this.image.Width - width) / 2;
                }
                Image drawBitmap = Image.FromStream(image);

                graphics.DrawImage(drawBitmap, x, y, width, height);
                return this;
            }

            private float GetTextWidth(string text, string familyName, int fontSize)
            {
                var font = new Font(familyName, fontSize);
                var size = graphics.MeasureString(text, font);
                return size.Width;
            }

            /// <summary>
            /// Always encodes as PNG, whatever extension the target path has.
            /// </summary>
            public void Save(string filePath)
            {
                image.Save(filePath, ImageFormat.Png);
            }

            /// <summary>
            /// Returns the current image as PNG bytes. The memory stream is disposed only after
            /// ToArray has copied out its contents.
            /// </summary>
            public byte[] Copy()
            {
                using (var ms = new MemoryStream())
                {
                    this.image.Save(ms, ImageFormat.Png);
                    return ms.ToArray();
                }
            }

            public void Dispose()
            {
                image?.Dispose();
                graphics?.Dispose();
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    }

}
