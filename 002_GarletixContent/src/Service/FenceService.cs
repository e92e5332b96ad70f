/*
 * Answers price questions for geographic fences: it asks a remote fence service which fence
 * contains a point, reads a fence price from the Super_Fence_PriceConfig table, and fetches a
 * price-config model from a remote endpoint. The dev flag from ConfigService picks test or
 * production hosts, and it also picks the service ID set in the constructor. Both remote calls
 * swallow every exception and report failure only through their return value.
 */
using Garletix.Content.Model;
using Garletix.Repository;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 围栏服务
    /// </summary>
    public class FenceService : ServiceBase<Super_Fence_PriceConfig>
    {
        private const string WebApiKey = "YOUR_WEB_API_KEY";

        /// <summary>
        /// 服务ID值,文档上的ID值
        /// </summary>
        private string FalconServiceId = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public FenceService()
        {
            // The service ID depends only on the environment flag and is read once, at
            // construction.
            if (ConfigService.IsDev)
            {
                FalconServiceId = "1052502";
            }
            else
            {
                FalconServiceId = "1053197";
            }
        }

        /// <summary>
        /// 查询是否在围栏中
        /// </summary>
        /// <param name="fGuid"></param>
        /// <param name="lng"></param>
        /// <param name="lat"></param>
        /// <returns></returns>
        public bool QueryIsInFence(string fGuid, string lng, string lat)
        {
            string baseUr = "http://console.super.service.example";
            if (ConfigService.IsDev)
            {
                baseUr = "http://console.super-test.service.example";
            }
            string curGuid = "";
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    // The reply is read as a flat string-to-string map, and its "data" entry is
                    // taken as the ID of the fence that holds the point.
                    string jsonStr = webClient.DownloadString(baseUr + "/api/Fence/QueryIsInFence"+ $"?lng={lng}&lat={lat}");
                    var resultObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonStr);
                    if (resultObj.ContainsKey("data"))
                    {
                        curGuid = resultObj["data"];
                    }
                }
            
            }
            catch (Exception ex)
            {

            }
            // True only when that ID equals fGuid exactly, with an ordinal, case-sensitive
            // comparison; a failed call leaves curGuid at its initial value.
            return curGuid == fGuid;
        }

        /// <summary>
        /// 获取价格
        /// </summary>
        /// <returns></returns>
        public decimal GetPrice(int cId, string fGuid)
        {
            // Returns the price from the first enabled, non-deleted config row that matches both
            // the ID and the fence GUID; both values are passed as query parameters.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>("select top 1 Price from Super_Fence_PriceConfig where Id=@Id and FGuid=@FGuid and IsDelete=0 and IsEnable=1", new { Id = cId, FGuid = fGuid });
        }
        public FencePriceConfigOutModel FencePriceConfigOutModel(int cId)
        {
            var baseUri = $"http://super-test.service.example/api/Fence/FencePriceConfigOutInfo?cid={cId}";

            if (!ConfigService.IsDev)
            {
                baseUri = $"https://super.service.example/api/Fence/FencePriceConfigOutInfo?cid={cId}";
            }

            try
            {
                using (WebClient webClient = new WebClient())
                {
                    byte[] pageDate = webClient.DownloadData(baseUri);
                    string content = System.Text.Encoding.UTF8.GetString(pageDate);
                    var resultObj = JsonConvert.DeserializeObject<Dictionary<string, object>>(content);
                    // The "data" value is turned back into JSON text and deserialized a second
                    // time, into the output model.
                    return JsonConvert.DeserializeObject<FencePriceConfigOutModel>(resultObj["data"].ToString());
                }

            }
            catch (Exception ex)
            {

                // A missing or null "data" entry, a network error or unparseable JSON all end here
                // with null.
                return null;
            }
        }
    }
}
