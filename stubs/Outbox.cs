// Shared by the stand-ins in stubs/: where local folders lie and how a message or request that would
// have gone to an outside service is written down (appended to a file in the outbox folder).
using System;
using System.Configuration;
using System.IO;
using System.Text;

namespace Garletix.Stubs
{
    public static class Outbox
    {
        private static readonly object locker = new object();

        /// <summary>
        /// Folder named by appSettings[setting]; a relative value, or the default when the setting is
        /// missing, is taken under the application's base folder.
        /// </summary>
        public static string Folder(string setting, string defaultFolder)
        {
            string folder = ConfigurationManager.AppSettings[setting];
            if (string.IsNullOrWhiteSpace(folder)) folder = defaultFolder;
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder));
        }

        /// <summary>
        /// Appends one line "time&lt;TAB&gt;text" to outbox/&lt;name&gt;.log (appSettings OutboxFolder,
        /// default App_Data/outbox). Line breaks inside text are written as spaces.
        /// </summary>
        public static void Append(string name, string text)
        {
            string folder = Folder("OutboxFolder", Path.Combine("App_Data", "outbox"));
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + (text ?? "").Replace("\r", " ").Replace("\n", " ") + Environment.NewLine;
            lock (locker)
            {
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, name + ".log"), line, new UTF8Encoding(false));
            }
        }
    }
}
