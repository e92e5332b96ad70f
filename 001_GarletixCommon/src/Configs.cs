using System.Configuration;

namespace Garletix.Common
{
    /// <summary>
    /// 配置读取
    /// </summary>
    public static class Configs
    {
        /// <summary>
        /// appSettings 中 key 的值，没有时为 defaultValue
        /// </summary>
        public static string AppSettingsValue(string key, string defaultValue)
        {
            return ConfigurationManager.AppSettings[key] ?? defaultValue;
        }
    }
}
