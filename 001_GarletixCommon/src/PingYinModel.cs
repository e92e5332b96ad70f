using System.Collections.Generic;

namespace Garletix.Common
{
	/// <summary>
	/// 拼音集合
	/// </summary>
	public class PingYinModel
	{
		/// <summary>
		/// 字符串拼音
		/// </summary>
		public List<string> TotalPingYin { get; set; }

		/// <summary>
		/// 字符串首字母
		/// </summary>
		public List<string> FirstPingYin { get; set; }
	}
}
