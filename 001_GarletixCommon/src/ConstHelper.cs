/*
 * Defines the push-platform names XIAOMI and HUAWEI as compile-time string constants.
 */
namespace Garletix.Common
{
    /// <summary>
    /// 推送平台常量字符串
    /// </summary>
    public static class ConstHelper
    {
        public const string XIAOMI = "XIAOMI";
        public const string HUAWEI = "HUAWEI";
    }
}
