/*
 * Queries the Amap web service for driving and truck distance, driving time and the city at a
 * coordinate. Each public method formats its points with Point and sends the request through Get,
 * which appends the key, logs the URL with the key masked and parses the reply as JSON. The method
 * then reads one field out of the response tree. The three driving calls share DrivingPath and
 * differ only in the strategy they pass and the field they read from the first path. Results are
 * returned as strings taken straight from the JSON.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Garletix.Common.Gaode
{
    /// <summary>
    /// 高德地图Web服务：路径规划距离、预计时间、逆地理编码
    /// </summary>
    public class GaodePointHelper
    {
        /// <summary>
        /// Appended to every request as the key parameter, and replaced by *** before the URL is
        /// logged.
        /// </summary>
        public const string gaode_key = "YOUR_GAODE_KEY";

        private const string apiHost = "https://restapi.amap.com";

        private JObject Get(string path, string query)
        {
            string url = apiHost + path + "?" + query + "&key=" + gaode_key;
            WxPayAPI.Log.Info("", url.Replace(gaode_key, "***"), "");
            // A reply that is not JSON makes JObject.Parse throw, and nothing here catches it.
            return JObject.Parse(new HttpHelper().HttpGet(url));
        }

        private static string Point(decimal lng, decimal lat)
        {
            // Longitude comes before latitude, so 116.397 and 39.909 give "116.397,39.909".
            return lng.ToString() + "," + lat.ToString();
        }

        /// <summary>
        /// 驾车路径规划的第一条路线
        /// </summary>
        private JToken DrivingPath(decimal lngF, decimal latF, decimal lngT, decimal latT, int strategy)
        {
            var jo = Get("/v3/direction/driving", "origin=" + Point(lngF, latF) + "&destination=" + Point(lngT, latT) + "&strategy=" + strategy);
            // A reply with no route or with an empty paths array makes this indexing throw rather
            // than return an empty result.
            return jo["route"]["paths"][0];
        }

        /// <summary>
        /// 驾车距离（距离优先），返回米
        /// </summary>
        public string GetDriverDistanceByGaoDe(decimal lngF, decimal latF, decimal lngT, decimal latT)
        {
            return DrivingPath(lngF, latF, lngT, latT, 2)["distance"].ToString();
        }

        /// <summary>
        /// 驾车距离（速度优先），返回米
        /// </summary>
        public string GetDistanceByGaoDe(decimal lngF, decimal latF, decimal lngT, decimal latT)
        {
            return DrivingPath(lngF, latF, lngT, latT, 0)["distance"].ToString();
        }

        /// <summary>
        /// 货车距离，返回米
        /// </summary>
        public string GetTruckDistanceByGaoDe(decimal lngF, decimal latF, decimal lngT, decimal latT)
        {
            var jo = Get("/v4/direction/truck", "origin=" + Point(lngF, latF) + "&destination=" + Point(lngT, latT) + "&size=2");
            return jo["data"]["route"]["paths"][0]["distance"].ToString();
        }

        /// <summary>
        /// 驾车预计时间，返回分钟数（不足一分钟按一分钟）
        /// </summary>
        public string GetDistanceEstimateMinByGaoDe(decimal lngF, decimal latF, decimal lngT, decimal latT)
        {
            int seconds = (int)DrivingPath(lngF, latF, lngT, latT, 0)["duration"];
            // Rounds seconds up to whole minutes: 61 s gives 120 / 60 = 2, 60 s gives 1 and 0 s
            // gives 0.
            return ((seconds + 59) / 60).ToString();
        }

        /// <summary>
        /// 根据坐标取所在城市名，直辖市取省名，如“北京市”
        /// </summary>
        public string GetRegeoByGaoDe(decimal lngF, decimal latF)
        {
            var component = Get("/v3/geocode/regeo", "location=" + Point(lngF, latF))["regeocode"]["addressComponent"];
            var city = component["city"];
            // If city is not a plain value (for example an array) or is an empty string, the
            // province name is returned instead.
            return city is JValue && city.ToString() != "" ? city.ToString() : component["province"].ToString();
        }
    }
}
