/*
 * Works out distances between two coordinates. It can use a local flat approximation, a Baidu
 * driving route matrix request, or the Gaode helper, chosen by route strategy. It also formats a
 * metre distance for display, and passes travel time estimates and reverse geocoding straight
 * through to the Gaode helper. The only state is TryCount, which the Baidu call resets before its
 * request.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using Garletix.Common;
using Garletix.Common.Gaode;

namespace Garletix.Common
{
    public class PointHelper
    {

        /// <summary>
        /// Appended to the Baidu request URL, and masked with *** when that URL is logged.
        /// </summary>
        public const string baidu_key = "YOUR_BAIDU_AK";

        private int TryCount = 0;

        /// <summary>
        /// 根据经纬度粗略计算出距离
        /// </summary>
        /// <param name="lat1"></param>
        /// <param name="lng1"></param>
        /// <param name="lat2"></param>
        /// <param name="lng2"></param>
        /// <returns></returns>
        public double GetDistance(decimal lat1, decimal lng1, decimal lat2, decimal lng2)
        {
            //每度经度、纬度对应的米数
            double lngMeters = 102834.74258026089;
            // The flat metres-per-degree factors treat the area as a plane, so results drift
            // further off over long spans.
            double latMeters = 111712.69150641056;
            double dx = Math.Abs((double)(lng1 - lng2) * lngMeters);
            double dy = Math.Abs((double)(lat1 - lat2) * latMeters);
            // Straight-line Euclidean distance in metres, rounded to 2 places; e.g. a latitude gap
            // of 0.01 with equal longitudes gives 1117.13.
            return Math.Round(Math.Sqrt(dy * dy + dx * dx), 2);
        }

        /// <summary>
        /// 计算距离
        /// </summary>
        /// <param name="distance"></param>
        /// <returns></returns>
        public string GetDistanceName(Double distance)
        {
            // Exactly 1000 is not above the threshold and stays in metres as "1000米".
            if (distance > 1000)
            {
                // For example 1500 becomes 1.5 and is shown as "1.5公里".
                return (Math.Round(distance / 1000, 2)).ToString() + "公里";
            }
            return (Math.Round(distance, 2)).ToString() + "米";
        }

        /// <summary>
        /// 根据百度地图坐标计算出距离
        /// </summary>
        /// <param name="lngF">开始点经度</param>
        /// <param name="latF">开始点纬度</param>
        /// <param name="lngT">结束点经度</param>
        /// <param name="latT">结束点纬度</param>
        /// <returns>返回米</returns>
        public string GetDistanceByBaidu(decimal lngF, decimal latF, decimal lngT, decimal latT)
        {
            TryCount = 0;
            string url = "http://api.map.baidu.com/routematrix/v2/driving?output=json&origins={0},{1}&destinations={2},{3}&ak=" + baidu_key;

            // The placeholders take latitude before longitude, so the arguments are passed as
            // latF, lngF, latT, lngT, the reverse of the parameter order.
            url = string.Format(url, latF, lngF, latT, lngT);
            // Logs the request with the key replaced by ***.
            WxPayAPI.Log.Info("", url.Replace(baidu_key, "***"), "");


            HttpHelper httpHelper = new HttpHelper();

            string webResult = httpHelper.HttpGet(url, TryCount);

            Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Parse(webResult);

            // Reads the first result's route distance in metres; a response without this path
            // throws instead of returning.
            return jo["result"][0]["distance"]["value"].ToString();
        }


        /// <summary>
        /// 根据高德地图坐标计算出距离
        /// </summary>
        /// <param name="lngF">开始点经度</param>
        /// <param name="latF">开始点纬度</param>
        /// <param name="lngT">结束点经度</param>
        /// <param name="latT">结束点纬度</param>
        /// <param name="orderDistanceStrategy">预估距离时规划的路线策略。默认值为1</param>
        /// <returns>返回米</returns>
        public string GetDistanceByGaoDe(decimal lngF, decimal latF, decimal lngT, decimal latT, DTEnum.orderDistanceStrategy orderDistanceStrategy=DTEnum.orderDistanceStrategy.DistanceFirst)
        {
            string distance = "";
            // DistanceFirst uses the driving call, TimeFirst the general distance call and
            // TruckFirst the truck call; any other enum value returns an empty string.
            switch (orderDistanceStrategy)
            {
                case DTEnum.orderDistanceStrategy.DistanceFirst:
                    distance = new GaodePointHelper().GetDriverDistanceByGaoDe(lngF, latF, lngT, latT);
                    break;
                case DTEnum.orderDistanceStrategy.TimeFirst:
                    distance = new GaodePointHelper().GetDistanceByGaoDe(lngF, latF, lngT, latT);
                    break;
                case DTEnum.orderDistanceStrategy.TruckFirst:
                    distance = new GaodePointHelper().GetTruckDistanceByGaoDe(lngF, latF, lngT, latT);
                    break;
            }

            return distance;
        }

        /// <summary>
        /// 根据高德地图坐标计算出预计时间
        /// </summary>
        /// <param name="lngF">开始点经度</param>
        /// <param name="latF">开始点纬度</param>
        /// <param name="lngT">结束点经度</param>
        /// <param name="latT">结束点纬度</param>
        /// <returns>返回分钟数</returns>
        public string GetDistanceEstimateMinByGaoDe(decimal lngF, decimal latF, decimal lngT, decimal latT)
        {
            return new GaodePointHelper().GetDistanceEstimateMinByGaoDe(lngF, latF, lngT, latT);

        }


        /// <summary>
        /// 根据坐标获取地址
        /// </summary>
        /// <param name="lngF"></param>
        /// <param name="latF"></param>
        /// <returns></returns>
        public string GetRegeoByGaoDe(decimal lngF, decimal latF)
        {
            return new GaodePointHelper().GetRegeoByGaoDe(lngF, latF);

        }



    }
}
