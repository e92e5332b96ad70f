/*
 * Hands out log4net loggers, each in its own repository named after the logger. On first request
 * the repository is set up with a daily rolling file under the site directory. Later calls for the
 * same name reuse that repository, so the path given on the first call fixes the file for the life
 * of the process.
 */
using System;
using System.IO;
using System.Linq;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using log4net.Repository;

namespace Garletix.Common
{
    /// <summary>
    /// 按名称取log4net日志，每个名称一个按日滚动的文件
    /// </summary>
    public static class LogMaster
    {
        /// <summary>
        /// Serializes lookup and creation so that two threads cannot both create or configure the
        /// same repository.
        /// </summary>
        private static readonly object locker = new object();

        /// <summary>
        /// 取日志记录器，文件为 站点目录/{path}/{loggerName}.log
        /// </summary>
        /// <param name="path">日志目录，相对站点目录，如 /log</param>
        /// <param name="loggerName">日志名称</param>
        public static ILog GetLogger(string path, string loggerName)
        {
            lock (locker)
            {
                ILoggerRepository repository = LogManager.GetAllRepositories().FirstOrDefault(r => r.Name == loggerName)
                    ?? LogManager.CreateRepository(loggerName);
                // Configuration runs only once per name, so a later call with a different path
                // does not move the file.
                if (!repository.Configured)
                {
                    var layout = new PatternLayout("%date [%thread] %-5level %logger - %message%newline%exception");
                    layout.ActivateOptions();
                    // Slashes are trimmed from path so Path.Combine keeps the base directory:
                    // "/log" with "order" gives BaseDirectory\log\order.log. The file rolls daily
                    // by the yyyyMMdd pattern, and MinimalLock opens it only for each write.
                    var appender = new RollingFileAppender
                    {
                        File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Trim('/', '\\'), loggerName + ".log"),
                        AppendToFile = true,
                        RollingStyle = RollingFileAppender.RollingMode.Date,
                        DatePattern = "yyyyMMdd",
                        LockingModel = new FileAppender.MinimalLock(),
                        Layout = layout
                    };
                    // Options must be activated before the appender is attached, or the file and
                    // layout settings are not applied.
                    appender.ActivateOptions();
                    BasicConfigurator.Configure(repository, appender);
                }
                // The repository name and the logger name are the same string.
                return LogManager.GetLogger(loggerName, loggerName);
            }
        }
    }
}
