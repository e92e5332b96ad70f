/*
 * Exchanges a WeChat OAuth authorization code for an access token and openid, then fetches that
 * user's profile from the sns/userinfo endpoint and returns selected fields in a sorted
 * dictionary. State passes through instance fields: GetAccess_token (or GetOpenId) writes the
 * token, the fetch time and the openid, and the public methods read the token and openid right
 * afterwards within the same call. Because these fields belong to the instance, a later exchange
 * on the same object replaces the earlier token and openid. GetUserInfoByOpenid falls back to
 * whichever openid was stored last.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WxPayAPI;
using LitJson;
using Newtonsoft.Json;
using System.IO;

namespace Garletix.Common.wechat.app
{
    public class WxAppLoginApi
    {
        /// <summary>
        /// These fields start empty and are filled only by a code exchange, so a
        /// GetUserInfoByOpenid call with no openid, made before any exchange, sends an empty
        /// openid.
        /// </summary>
        string tempaccess_token = "";         //access_token临时变量
        DateTime getaccess_tokenTime = DateTime.Now.AddDays(-1);  //上次获取access_token时间
        string open_id = "";

        /// <summary>
        /// Builds the query with WxPayData.ToUrl, calls the OAuth access_token endpoint and stores
        /// the token, the time and the openid before returning the openid.
        /// </summary>
        private string GetOpenId(string appid, string appsecret, string code)
        {
            try
            {
                appsecret = "YOUR_APP_SECRET_2";
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("secret", appsecret);
                data.SetValue("code", code);
                data.SetValue("grant_type", "authorization_code");
                string url = "https://api.weixin.qq.com/sns/oauth2/access_token?" + data.ToUrl();

                string result = HttpService.Get(url);
                // LitJson parses the reply, and the casts below expect access_token and openid to
                // be string values in it.
                JsonData jd = LitJson.JsonMapper.ToObject(result);

                tempaccess_token = (string)jd["access_token"];
                getaccess_tokenTime = DateTime.Now;
                open_id = (string)jd["openid"];
                return open_id;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取access_token
        /// </summary>
        /// <returns></returns>
        private void GetAccess_token(string appid, string appsecret, string code)
        {
            // Performs the same exchange as GetOpenId but returns nothing, so callers must run it
            // first and then read tempaccess_token and open_id.
            try
            {
                // The raw code is written to the debug log before any request is made.
                Log.Debug(this.GetType().ToString(), "GetOpenidAndAccessTokenFromCode response : " + code);

                //构造获取get query字符串
                WxPayData data = new WxPayData();
                data.SetValue("appid", appid);
                data.SetValue("secret", appsecret);
                data.SetValue("code", code);
                data.SetValue("grant_type", "authorization_code");

                Log.Debug(this.GetType().ToString(), "GetOpenidAndAccessTokenFromCode request appid : " + appid);
                //获取openid
                string url = "https://api.weixin.qq.com/sns/oauth2/access_token?" + data.ToUrl();

                string result = HttpService.Get(url);
                Log.Debug(this.GetType().ToString(), "GetOpenidAndAccessTokenFromCode response received");

                JsonData jd = LitJson.JsonMapper.ToObject(result);

                tempaccess_token = (string)jd["access_token"];
                getaccess_tokenTime = DateTime.Now;
                open_id = (string)jd["openid"];
            }
            catch (Exception)
            {
                throw;
            }
        }

        private SortedDictionary<string, string> GetUserInfo(string openid, string access_token)
        {
            SortedDictionary<string, string> output = new SortedDictionary<string, string>();
            try
            {
                var data = HttpService.Get(string.Format("https://api.weixin.qq.com/sns/userinfo?access_token={0}&openid={1}", access_token, openid));
                JsonTextReader reader = new JsonTextReader(new StringReader(data));
                // Walks the JSON token by token. For a property-name token, Value equals the field
                // name, so it is skipped. The value token that follows has the same Path and a
                // different Value, so that is the one added. Example: for {"openid":"o1","sex":1},
                // the name token (Value openid, Path openid) is skipped, o1 is added, and sex is
                // stored as "1" through ToString. Only top-level paths match, and keys missing
                // from the reply are absent from the dictionary.
                while (reader.Read())
                {
                    if (reader.Value != null && !reader.Value.Equals("openid") && reader.Path.Equals("openid"))
                    {
                        output.Add("openid", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("nickname") && reader.Path.Equals("nickname"))
                    {
                        output.Add("nickname", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("sex") && reader.Path.Equals("sex"))
                    {
                        output.Add("sex", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("province") && reader.Path.Equals("province"))
                    {
                        output.Add("province", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("city") && reader.Path.Equals("city"))
                    {
                        output.Add("city", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("country") && reader.Path.Equals("country"))
                    {
                        output.Add("country", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("headimgurl") && reader.Path.Equals("headimgurl"))
                    {
                        output.Add("headimgurl", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("privilege") && reader.Path.Equals("privilege"))
                    {
                        output.Add("privilege", reader.Value.ToString());
                    }
                    if (reader.Value != null && !reader.Value.Equals("unionid") && reader.Path.Equals("unionid"))
                    {
                        output.Add("unionid", reader.Value.ToString());
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return output;
        }

        /// <summary>
        /// Runs the code exchange and then the profile fetch using the token and openid that the
        /// exchange just stored. GetUserInfo2 and GetDriverInfo follow the same two steps and
        /// differ only in the secret constant assigned before the exchange.
        /// </summary>
        public SortedDictionary<string, string> GetUserInfo(string appid, string appsecret, string code)
        {
            SortedDictionary<string, string> output = new SortedDictionary<string, string>();
            try
            {
                appsecret = "YOUR_APP_SECRET_1";
                GetAccess_token(appid, appsecret, code);
                output = GetUserInfo(open_id, tempaccess_token);
            }
            catch (Exception)
            {
                throw;
            }
            return output;
        }

        /// <summary>
        /// Same two steps as GetUserInfo above; only the assigned secret constant differs.
        /// </summary>
        public SortedDictionary<string, string> GetUserInfo2(string appid, string appsecret, string code)
        {
            SortedDictionary<string, string> output = new SortedDictionary<string, string>();
            try
            {
                appsecret = "YOUR_APP_SECRET_2";
                GetAccess_token(appid, appsecret, code);
                output = GetUserInfo(open_id, tempaccess_token);
            }
            catch (Exception)
            {
                throw;
            }
            return output;
        }


        /// <summary>
        /// Same two steps as GetUserInfo; the returned fields are the same user-profile fields.
        /// </summary>
        public SortedDictionary<string, string> GetDriverInfo(string appid, string appsecret, string code)
        {
            SortedDictionary<string, string> output = new SortedDictionary<string, string>();
            try
            {
                appsecret = "YOUR_APP_SECRET_3";
                GetAccess_token(appid, appsecret, code);
                output = GetUserInfo(open_id, tempaccess_token);
            }
            catch (Exception)
            {
                throw;
            }
            return output;
        }

        /// <summary>
        /// Skips the code exchange. A null or empty openid falls back to the open_id left by the
        /// last exchange on this instance, while the token is always the caller's accesstoken.
        /// </summary>
        public SortedDictionary<string, string> GetUserInfoByOpenid(string openid, string accesstoken)
        {
            SortedDictionary<string, string> output = new SortedDictionary<string, string>();
            try
            {
                output = GetUserInfo(string.IsNullOrEmpty(openid) ? open_id : openid, accesstoken);
            }
            catch (Exception)
            {
                throw;
            }
            return output;
        }



    }
}
