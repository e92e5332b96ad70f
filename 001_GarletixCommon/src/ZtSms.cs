using System;
using System.Configuration;
using System.IO;

namespace Garletix.Common
{
    /// <summary>
    /// 短信群发。短信通道在此不可达，要发出的短信按行追加到 appSettings OutboxFolder
    /// (默认 App_Data/outbox，相对程序目录)下的 sms.txt。
    /// </summary>
    public static class ZtSms
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 发送短信
        /// </summary>
        /// <param name="content">短信内容</param>
        /// <param name="tels">手机号，逗号分隔</param>
        public static void sendSms(string content, string tels)
        {
            var folder = ConfigurationManager.AppSettings["OutboxFolder"];
            folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.IsNullOrEmpty(folder) ? "App_Data/outbox" : folder);
            lock (locker)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, "sms.txt"), string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\t{2}{3}", DateTime.Now, tels, content, Environment.NewLine));
            }
        }
    }
}
