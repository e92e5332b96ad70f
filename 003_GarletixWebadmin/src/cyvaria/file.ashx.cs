/*
 * Accepts an uploaded image, stores it in Aliyun OSS under a generated name and replies with JSON.
 * ProcessRequest takes the first posted file, and SaveHttpPostedFile checks and uploads it, then
 * returns its object path. The handler prefixes that path with the OssBucketUrl setting, and any
 * exception becomes a code 500 reply carrying its message.
 */
using Garletix.Common;
using Garletix.Common.Aliyun.OSS;
using Garletix.Content.Service;
using System;
using System.IO;
using System.Web;

namespace Garletix.Web.admin.cyvaria
{
    /// <summary>
    /// file 的摘要说明
    /// </summary>
    public class file : IHttpHandler
    {
        /// <summary>
        /// dataCount is never set here, so it serializes as 0.
        /// </summary>
        class ImgResult
        {
            public int code { get; set; }

            public int dataCount { get; set; }

            public string[] data { get; set; }

            public string msg { get; set; }
        }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            var uploadPath = "/upload/sys/";

            // Only the first file is used; with none, null is passed on and SaveHttpPostedFile
            // rejects it.
            HttpPostedFile upfile = context.Request.Files.Count > 0 ? context.Request.Files[0] : null;
            try
            {
                string imgPath = SaveHttpPostedFile(upfile, uploadPath);
                imgPath = System.Configuration.ConfigurationManager.AppSettings["OssBucketUrl"] + imgPath;
                context.Response.Write(new ImgResult { data = new string[] { imgPath }, msg = "ok", code = 200 }.ToJson());
            }
            catch (Exception ex)
            {
                context.Response.Write(new ImgResult { msg = ex.Message, code = 500 }.ToJson());
            }
        }

        /// <summary>
        /// Throws on a missing file, an extension not in superexts, or a failed put; the catch in
        /// ProcessRequest returns each message to the client.
        /// </summary>
        public string SaveHttpPostedFile(HttpPostedFile upfile, string uploadPath, string superexts = ".jpg|.jpeg|.bng|.bnp|.gif|.png")
        {
            if (upfile == null)
            {
                throw new ObreliaExecptionExt("请选择文件");
            }

            string fileExt = Path.GetExtension(upfile.FileName).ToLower();//取得文件格式
            if (!superexts.Contains(fileExt))//检查文件扩展名是否合法 
            {
                throw new ObreliaExecptionExt("上传格式不支持");
            }

            //自动生成上传的文件名
            var fileName = Guid.NewGuid().ToString() + fileExt;
            //拼接服务器的虚拟目录
            var serverpath = uploadPath + fileName;

            var OSSHelper = new AliyunOSSHelper(ConfigService.IsDev);
            var result = OSSHelper.PutObject(upfile.InputStream, serverpath);
            if (!result)
            {
                throw new ObreliaExecptionExt("上传失败");
            }
            // Returns the path without the bucket URL, e.g. "/upload/sys/" plus a GUID and ".png".
            return serverpath;
        }

        public bool IsReusable
        {
            get
            {
                // False, so instances are not kept for reuse across requests.
                return false;
            }
        }





    }
}
