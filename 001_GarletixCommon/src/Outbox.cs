using System;
using System.Configuration;
using System.IO;

namespace Garletix.Common
{
    /// <summary>
    /// 发件箱：短信、推送等外部通道在此不可达，要发出的消息追加到发件箱文件夹
    /// （appSettings的OutboxFolder，默认 App_Data/outbox，相对站点目录）下按通道命名的文件，供人查看
    /// </summary>
    internal static class Outbox
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 追加一条消息到 {通道}.txt
        /// </summary>
        public static void Append(string channel, string to, string content)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["OutboxFolder"] ?? "App_Data/outbox");
            lock (locker)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, channel + ".txt"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + to + "\r\n" + content + "\r\n\r\n");
            }
        }
    }
}
