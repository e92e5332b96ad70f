// Stands in for ThoughtWorks.QRCode (namespaces ThoughtWorks.QRCode.Codec, .Codec.Data, .Codec.Util): the
// encoder hands on to the QRCoder package to draw the code. .Data and .Util are imported by callers that
// name no type from them; each only holds an internal marker that lets the imports resolve.
using System.Drawing;
using System.Text;
using QRCoder;

namespace ThoughtWorks.QRCode.Codec
{
    public class QRCodeEncoder
    {
        public enum ENCODE_MODE { BYTE }

        public enum ERROR_CORRECTION { L, M, Q, H }

        public ENCODE_MODE QRCodeEncodeMode { get; set; }
        /// <summary>Pixels per module.</summary>
        public int QRCodeScale { get; set; }
        /// <summary>Symbol version 1-40; 0 lets the encoder choose the smallest that fits.</summary>
        public int QRCodeVersion { get; set; }
        public ERROR_CORRECTION QRCodeErrorCorrect { get; set; }

        /// <summary>Draws content (as bytes of encoding) black on white, without a quiet zone.</summary>
        public Bitmap Encode(string content, Encoding encoding)
        {
            var level = (QRCodeGenerator.ECCLevel)System.Enum.Parse(typeof(QRCodeGenerator.ECCLevel), QRCodeErrorCorrect.ToString());
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(content, level, encoding is UTF8Encoding, false, QRCodeGenerator.EciMode.Default, QRCodeVersion > 0 ? QRCodeVersion : -1))
            using (var code = new QRCoder.QRCode(data))
            {
                return code.GetGraphic(QRCodeScale, Color.Black, Color.White, false);
            }
        }
    }
}

namespace ThoughtWorks.QRCode.Codec.Data { internal static class NamespaceMarker { } }
namespace ThoughtWorks.QRCode.Codec.Util { internal static class NamespaceMarker { } }
