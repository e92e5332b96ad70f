/*
 * Holds the bucket names, the read and write access key pairs and the endpoints that
 * AliyunOSSHelper reads each time it builds an OSS client.
 */
namespace Garletix.Common.Aliyun.OSS
{
    public class AliyunOSSConfig
    {
        /// <summary>
        /// Both bucket names hold the same value, so the isDev switch in AliyunOSSHelper reaches
        /// the same bucket either way.
        /// </summary>
        public const string normalBucketName = "example-app-bucket";
        public const string testBucketName = "example-app-bucket";

        /// <summary>
        /// 获取权限的accesskeyid
        /// </summary>
        public static string ReadAccessKeyId = "YOUR_READ_ACCESS_KEY_ID";
        /// <summary>
        /// 获取权限的accesskeysecret
        /// </summary>
        public static string ReadAccessKeySecret = "YOUR_READ_ACCESS_KEY_SECRET";
        /// <summary>
        /// 上传权限的accesskeyid
        /// </summary>
        public static string WriteAccessKeyId = "YOUR_WRITE_ACCESS_KEY_ID";
        /// <summary>
        /// 上传权限的accesskeysecret
        /// </summary>
        public static string WriteAccessKeySecret = "YOUR_WRITE_ACCESS_KEY_SECRET";

        /// <summary>
        /// 获取权限的节点
        /// </summary>
        public static string ReadEndpoint = "oss-cn-qingdao.aliyuncs.com";
        /// <summary>
        /// 上传权限的节点
        /// </summary>
        public static string Endpoint = "oss-cn-qingdao.aliyuncs.com";
    }
}
