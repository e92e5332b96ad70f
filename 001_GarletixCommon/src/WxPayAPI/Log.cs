/*
 * Appends timestamped lines to a daily log file in the logs folder under the application base
 * directory. Debug, Info and Error differ only in the level label they pass to WriteLog. Error
 * always writes to the daily file with no suffix.
 */
using System;

namespace WxPayAPI
{
	public class Log
	{
		/// <summary>
		/// WriteLog overwrites this on every call before using it, so setting it from outside does
		/// not change where lines go.
		/// </summary>
		public static string path;

		public static void Debug(string className, string content, string filePre = "")
		{
			WriteLog("DEBUG", className, content, filePre);
		}

		/// <summary>
		/// 打印日志
		/// </summary>
		/// <param name="className">类名</param>
		/// <param name="content">日志内容</param>
		/// <param name="filePre">日志文件名后缀，文件名为系统日期加后缀，格式：2016-09-01{filePre}.log</param>
		public static void Info(string className, string content, string filePre = "")
		{
			WriteLog("INFO", className, content, filePre);
		}

		public static void Error(string className, string content)
		{
			WriteLog("ERROR", className, content);
		}

		protected static void WriteLog(string type, string className, string content, string filePre = "")
		{
			// All file work sits inside the try, and any failure is swallowed, so logging never
			// throws to the caller.
			try
			{
				path = AppDomain.CurrentDomain.BaseDirectory + "/logs";
				if (System.Web.HttpContext.Current == null)
				{
					path = AppDomain.CurrentDomain.BaseDirectory + "/logs";
				}
				if (!System.IO.Directory.Exists(path))
				{
					System.IO.Directory.CreateDirectory(path);
				}
				string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");//时间
				// The name is the date as yyyy-MM-dd followed by filePre; a filePre of "_pay"
				// gives a name ending in "_pay.log".
				string fileName = path + "/" + DateTime.Now.ToString("yyyy-MM-dd") + filePre + ".log";//文件名称
				System.IO.StreamWriter sw = System.IO.File.AppendText(fileName);
				string writeContent = time + " " + type + " " + className + ": " + content + "\r\n";
				// WriteLine adds a newline after the text's own "\r\n", so each entry is followed
				// by a blank line.
				sw.WriteLine(writeContent);
				sw.Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
