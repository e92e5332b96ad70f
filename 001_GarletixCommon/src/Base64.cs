using System;

namespace Garletix.Common
{
	/// <summary>
	/// Base64加密解密类
	/// 1、Base64编码可用于在HTTP环境下传递较长的标识信息。例如，在Java Persistence系统Hibernate中，就采用了Base64来将一个较长的唯一标识符（一般为128-bit的UUID）编码为一个字符串，用作HTTP表单和HTTP GET URL中的参数。在其他应用程序中，也常常需要把二进制数据编码为适合放在URL（包括隐藏表单域）中的形式。此时，采用Base64编码不仅比较简短，同时也具有不可读性，即所编码的数据不会被人用肉眼所直接看到。
	/// 2、Base64是一种非常精妙的字元转换方法，它將截至目前為止所有的電腦常用檔做了統一的先期整合、字碼歸一的動作後，再以標準的加密和轉換方式轉成內碼字集，以利後面的字碼解析作業，使閱覽者對各國各種語系檔均能正常無誤的閱讀。
	/// 　　Base64編碼是網絡上最常見的用于傳輸8Bit字節碼的編碼方式之一。按照RFC2045的定義所以Base64常用在電子郵件中。
	/// 　　尤其在HTTP下電子郵件傳輸的機制中，由於採用的RFC-822內容格式是以文字為本，而不支援2進制檔的傳送。因此在MIME協定中特別加入Base64的明文編碼機制，使得在網際網路上寄送2進制檔。
	/// 　　其唯一的缺點是将数据量增加1/3，即传输效率降低了1/3。
	/// </summary>
	public sealed class Base64
	{
		/// <summary>
		///  Base64编码
		/// </summary><param name="code_type">编码类型</param><param name="code">编码内容</param><returns></returns>
		public static string EncodeBase64(string code_type, string code)
		{
			string encode = "";
			// Convert text to and from Base64 through a text encoding named by the caller, such as
			// "utf-8", which is looked up with Encoding.GetEncoding.
			byte[] bytes = System.Text.Encoding.GetEncoding(code_type).GetBytes(code);
			try
			{
				encode = Convert.ToBase64String(bytes);
			}
			catch
			{
				encode = code;
			}
			return encode;
		}

		/// <summary>
		/// Base64解码
		/// </summary><param name="code_type">解码类型</param><param name="code">解码内容</param><returns></returns>
		public static string DecodeBase64(string code_type, string code)
		{
			string decode = "";
			// Malformed Base64 throws FormatException from this line. Inside the try, an unknown
			// encoding name or a failed decode returns the input string unchanged.
			var bytes = Convert.FromBase64String(code);
			try
			{
				decode = System.Text.Encoding.GetEncoding(code_type).GetString(bytes);
			}
			catch
			{
				decode = code;
			}
			return decode;
		}
	}
}
