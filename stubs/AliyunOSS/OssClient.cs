// Stands in for the Aliyun OSS client (namespaces Aliyun.OSS, Aliyun.OSS.Common): objects are kept as
// files in a local folder (appSettings OssFolder, default App_Data/oss), one sub-folder per bucket, and
// read back from there. A "signed" URL is the appSettings OssUrl base + bucket/key when that setting is
// given (for a site that serves the folder), else the file path of the stored object as a file: URI.
using System;
using System.IO;
using System.Configuration;
using Garletix.Stubs;

namespace Aliyun.OSS
{
    public enum SignHttpMethod { Get }

    public class OssClient
    {
        private static string Root { get { return Outbox.Folder("OssFolder", Path.Combine("App_Data", "oss")); } }

        /// <summary>Endpoint and keys name the outside service; the local store needs none of them.</summary>
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret) { }

        private static string ObjectPath(string bucketName, string key)
        {
            return Path.Combine(Root, bucketName, key.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>A bucket is a sub-folder of the store; it is made on first use.</summary>
        public bool DoesBucketExist(string bucketName)
        {
            return Directory.CreateDirectory(Path.Combine(Root, bucketName)).Exists;
        }

        public void PutObject(string bucketName, string key, Stream content)
        {
            string path = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                content.CopyTo(file);
            }
        }

        /// <summary>Stores the local file fileToUpload as the object that signedUrl (made by GeneratePresignedUri) names.</summary>
        public void PutObject(Uri signedUrl, string fileToUpload)
        {
            string path;
            string baseUrl = ConfigurationManager.AppSettings["OssUrl"];
            if (signedUrl.IsFile)
            {
                path = signedUrl.LocalPath;
            }
            else if (!string.IsNullOrEmpty(baseUrl) && signedUrl.AbsoluteUri.StartsWith(baseUrl.TrimEnd('/') + "/"))
            {
                path = Path.Combine(Root, Uri.UnescapeDataString(signedUrl.AbsolutePath.Substring(new Uri(baseUrl.TrimEnd('/') + "/").AbsolutePath.Length)).Replace('/', Path.DirectorySeparatorChar));
            }
            else
            {
                throw new Common.OssException("不是本存储给出的地址：" + signedUrl);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(fileToUpload, path, true);
        }

        public OssObject GetObject(string bucketName, string key)
        {
            string path = ObjectPath(bucketName, key);
            if (!File.Exists(path))
            {
                throw new Common.OssException("对象不存在：" + bucketName + "/" + key);
            }
            return new OssObject { Content = File.OpenRead(path) };
        }

        /// <summary>
        /// Address of the stored object. The local store neither expires links nor runs Process
        /// (e.g. a video snapshot): the link gives the object as stored.
        /// </summary>
        public Uri GeneratePresignedUri(GeneratePresignedUriRequest request)
        {
            string baseUrl = ConfigurationManager.AppSettings["OssUrl"];
            if (string.IsNullOrEmpty(baseUrl))
            {
                return new Uri(ObjectPath(request.BucketName, request.Key));
            }
            return new Uri(baseUrl.TrimEnd('/') + "/" + Uri.EscapeDataString(request.BucketName) + "/" + string.Join("/", Array.ConvertAll(request.Key.Split('/'), Uri.EscapeDataString)));
        }
    }

    public class GeneratePresignedUriRequest
    {
        public GeneratePresignedUriRequest(string bucketName, string key, SignHttpMethod method)
        {
            BucketName = bucketName;
            Key = key;
            Method = method;
        }

        public string BucketName { get; private set; }
        public string Key { get; private set; }
        public SignHttpMethod Method { get; private set; }
        public DateTime Expiration { get; set; }
        public string Process { get; set; }
    }

    public class OssObject
    {
        public Stream Content { get; set; }
    }
}

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public OssException(string message) : base(message) { }
    }
}
