/*
 * Wraps Aliyun OSS calls for one bucket chosen at construction: uploading a stream or through a
 * signed URL, downloading an object into a byte array, and producing signed GET links for plain
 * access or a video snapshot. Each public method trims the key with formatKey and then builds a
 * fresh OssClient from the static settings in AliyunOSSConfig, so no client state is shared
 * between calls. The upload and download methods first check that the bucket exists and the key is
 * not empty, and report failure as false or null instead of throwing. GetTempUrl returns an empty
 * string on failure, while GetVideoPic rethrows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WxPayAPI;

namespace Garletix.Common.Aliyun.OSS
{
    public class AliyunOSSHelper
    {
        /// <summary>
        /// Set once by the constructor; every call made through this instance targets this bucket.
        /// </summary>
        private readonly string bucketName;
        public AliyunOSSHelper(bool isDev)
        {
            bucketName = isDev ? AliyunOSSConfig.testBucketName : AliyunOSSConfig.normalBucketName;
        }

        /// <summary>
        /// 处理Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string formatKey(string key)
        {
            // Only one leading slash is stripped: "/a/b.jpg" becomes "a/b.jpg", but "//a.jpg"
            // becomes "/a.jpg".
            if (key.StartsWith("/"))
            {
                key = key.Remove(0, 1);
            }
            return key;
        }


        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="content">内容</param>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool PutObject(Stream content, string key)
        {
            try
            {
                // Trimming runs before the empty check, so a key of just "/" becomes "" and the
                // upload is refused with false.
                key = formatKey(key);
                global::Aliyun.OSS.OssClient client = new global::Aliyun.OSS.OssClient(AliyunOSSConfig.Endpoint, AliyunOSSConfig.WriteAccessKeyId, AliyunOSSConfig.WriteAccessKeySecret);
                // DoesBucketExist is an extra request to the service before each upload; a missing
                // bucket or an empty key gives false and nothing is sent.
                if (client.DoesBucketExist(bucketName) && !string.IsNullOrEmpty(key))
                {
                    client.PutObject(bucketName, key, content);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // Errors are logged with message and stack trace, then reported to the caller as
                // false.
                Log.Error("阿里云", ex.Message + "\r\n" + ex.StackTrace);
                return false;
            }
        }
        /// <summary>
        /// 通过签名URL上传
        /// </summary>
        /// <param name="signedUrl">签名URL</param>
        /// <param name="filetoUpload">要上传的文件</param>
        /// <returns></returns>
        public bool PutObject(Uri signedUrl, string filetoUpload)
        {
            try
            {
                // The same leading-slash trimming used for keys is applied to this file path
                // before the SDK receives it.
                filetoUpload = formatKey(filetoUpload);
                global::Aliyun.OSS.OssClient client = new global::Aliyun.OSS.OssClient(AliyunOSSConfig.Endpoint, AliyunOSSConfig.WriteAccessKeyId, AliyunOSSConfig.WriteAccessKeySecret);
                if (client.DoesBucketExist(bucketName) && !string.IsNullOrEmpty(filetoUpload))
                {
                    // The bucket check uses bucketName, but the object written is determined by
                    // signedUrl itself.
                    client.PutObject(signedUrl, filetoUpload);
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                // Failures here are swallowed without logging, unlike the stream overload.
                return false;
            }
        }

        /// <summary>
        /// 获取视频的预览图
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetVideoPic(string key)
        {
            global::Aliyun.OSS.OssClient client = new global::Aliyun.OSS.OssClient(AliyunOSSConfig.Endpoint, AliyunOSSConfig.WriteAccessKeyId, AliyunOSSConfig.WriteAccessKeySecret);
            try
            {
                // t_0 takes the frame at the start of the video and f_jpg returns it as a JPEG.
                string process = "video/snapshot,t_0,f_jpg";//视频某时间点截帧处理，更多说明请查看https://help.aliyun.com/document_detail/66070.html?spm=a2c4g.11186623.6.1360.692a5916fnVS5L
                global::Aliyun.OSS.GeneratePresignedUriRequest req = new global::Aliyun.OSS.GeneratePresignedUriRequest(bucketName, formatKey(key), global::Aliyun.OSS.SignHttpMethod.Get)
                {
                    // The link stays valid for one hour from local time.
                    Expiration = System.DateTime.Now.AddHours(1),
                    Process = process
                };
                // The scheme is forced to https and every "-internal" is removed, so a host signed
                // as oss-cn-qingdao-internal comes out as oss-cn-qingdao.
                return client.GeneratePresignedUri(req).AbsoluteUri.Replace("http://", "https://").Replace("-internal", "");
            }
            catch (global::Aliyun.OSS.Common.OssException ex)
            {
                // Both catch blocks rethrow only the message as a plain Exception, so callers lose
                // the original type and stack.
                throw new Exception(ex.Message);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// 提供一个链接用来在未授权情况下请求文件，1天后失效
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetTempUrl(string key)
        {
            try
            {
                // Signs against ReadEndpoint but with the write key pair, and makes no bucket
                // check.
                global::Aliyun.OSS.OssClient client = new global::Aliyun.OSS.OssClient(AliyunOSSConfig.ReadEndpoint, AliyunOSSConfig.WriteAccessKeyId, AliyunOSSConfig.WriteAccessKeySecret);
                // The link stays valid for one day from local time.
                global::Aliyun.OSS.GeneratePresignedUriRequest req = new global::Aliyun.OSS.GeneratePresignedUriRequest(bucketName, formatKey(key), global::Aliyun.OSS.SignHttpMethod.Get) { Expiration = System.DateTime.Now.AddDays(1) };
                return client.GeneratePresignedUri(req).AbsoluteUri.Replace("http://", "https://");
            }
            catch (Exception)
            {
                // Any failure yields an empty string rather than null.
                return "";

            }
        }
        /// <summary>
        /// 获取阿里云图片
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public byte[] GetObject(string key)
        {
            try
            {
                key = formatKey(key);
                // Only this method uses the read key pair.
                global::Aliyun.OSS.OssClient client = new global::Aliyun.OSS.OssClient(AliyunOSSConfig.Endpoint, AliyunOSSConfig.ReadAccessKeyId, AliyunOSSConfig.ReadAccessKeySecret);
                if (client.DoesBucketExist(bucketName) && !string.IsNullOrEmpty(key))
                {
                    global::Aliyun.OSS.OssObject obj = client.GetObject(bucketName, key);
                    // The whole object is copied into memory before returning; the using blocks
                    // dispose both streams even on the early return.
                    using (MemoryStream file = new MemoryStream())
                    {
                        using (Stream objStream = obj.Content)
                        {
                            objStream.CopyTo(file);
                            return file.ToArray();
                        }
                    }
                }
                // null covers a missing bucket, an empty key and every error alike, so callers
                // cannot tell them apart.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

    }
}
