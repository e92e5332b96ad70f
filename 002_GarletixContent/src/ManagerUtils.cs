/*
 * Tracks the logged-in back-office manager across requests and guards sensitive actions with a
 * one-time code. SetCurrentUser puts the manager in session and issues an id$signature cookie. The
 * signature is an MD5 of IP, user name, id and the current day, protected with MachineKey.
 * GetCurrentUser reads the session first and falls back to rebuilding it from that cookie, while
 * logout records the old cookie value in a process-wide list so it is refused later. The code
 * senders store a five-character code and reset an error counter in session, CheckDingTalkCode
 * consumes it, and SetSafeOper/IsSafeOper mark and test a verified operation for the same user and
 * IP.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using Garletix.Common;
using Garletix.Content.Model;
using static Garletix.Content.Service.AppService;

namespace Garletix.Content
{
    /// <summary>
    /// 管理员操作工具类
    /// </summary>
    public class ManagerUtils
    {
        /// <summary>
        /// 获取当前登录管理员基本信息
        /// </summary>
        /// <returns></returns>
        public static Manager GetCurrentUser()
        {
            Manager managerModel = null;
            // Session can be null in handlers that do not enable it, so the cookie path below also
            // works without it.
            if (HttpContext.Current.Session != null)
            {
                managerModel = HttpContext.Current.Session["dt_session_admin_info"] as Manager;
            }
            if (managerModel == null)
            {
                var currentUser = HttpContext.Current.Request.Cookies["bybmgr_token"];
                if (currentUser == null)
                {
                    return null;
                }
                //用户保持已登录状态
                var token = currentUser.Value;
                // A value recorded at logout is refused even if its signature would still verify.
                if (LoginOutTokens.Contains(token))
                {
                    return null;
                }
                // The token has the id$signature form built in SetCurrentUser, for example 12$
                // followed by the encoded signature. The id part is parsed to load the manager.
                var formData = token.Split('$')[0];
                var signature = token.Split('$')[1];

                var user = ManagerService.GetModel(int.Parse(formData));
                // Only unlocked managers (is_lock 0) are restored. The hash includes the client IP
                // and today's date as yyyyMMdd, so a cookie verifies only from the same IP and on
                // the day it was issued. Any mismatch leaves managerModel null.
                if (user.is_lock == 0)
                {
                    if (MD5Encrypt.MD5(DTRequest.GetIP() + "#" + user.user_name + "#" + user.id + "#" + DateTime.Now.ToString("yyyyMMdd"))
                        == UnprotectSignature(signature))
                    {
                        managerModel = user;
                        if (HttpContext.Current.Session != null)
                        {
                            // Caches the user together with a separate IP#user_name hash, so the
                            // session path below can check the IP without rebuilding the cookie
                            // hash.
                            HttpContext.Current.Session["dt_session_admin_info_sig"] = MD5Encrypt.MD5(DTRequest.GetIP() + "#" + managerModel.user_name);
                            HttpContext.Current.Session["dt_session_admin_info"] = managerModel;
                        }
                    }
                }
            }
            else
            {
                // A session user is accepted only while the stored hash still matches the current
                // IP and user name, so a change of IP ends the session login.
                if (HttpContext.Current.Session["dt_session_admin_info_sig"] == null
                    || managerModel == null
                    || HttpContext.Current.Session["dt_session_admin_info_sig"].ToString() != MD5Encrypt.MD5(DTRequest.GetIP() + "#" + managerModel.user_name))
                {
                    return null;
                }
            }
            // Also published in the request's Items for other code in the same request. When the
            // manager is locked or the cookie hash mismatches, null is stored here.
            HttpContext.Current.Items["CurrentUser"] = managerModel;
            return managerModel;

        }


        /// <summary>
        /// 设置登录信息
        /// </summary>
        public static string SetCurrentUser(Manager model)
        {
            string token = "";
            // A null model means logout: the current cookie value is remembered as logged out, the
            // session entries are cleared, and the returned token stays empty.
            if (model == null)
            {
                var currentUser = HttpContext.Current.Request.Cookies["bybmgr_token"];
                if (currentUser != null)
                {
                    LoginOutTokens.Add(currentUser.Value);
                }
                HttpContext.Current.Session["dt_session_admin_info_sig"] = model;
                HttpContext.Current.Session["dt_session_admin_info"] = model;
                HttpContext.Current.Session["dt_session_admin_info"] = null;
            }
            else
            {
                // Uses the same hash that GetCurrentUser checks, then MachineKey.Protect with the
                // purpose bybmgr_token, which UnprotectSignature repeats. UrlTokenEncode then
                // makes the result cookie-safe.
                token = model.id + "$" + HttpServerUtility.UrlTokenEncode(MachineKey.Protect(Encoding.UTF8.GetBytes(MD5Encrypt.MD5(DTRequest.GetIP() + "#" + model.user_name + "#" + model.id + "#" + DateTime.Now.ToString("yyyyMMdd"))), "bybmgr_token"));
                // Removes this value from the logged-out list in case it is present there.
                LoginOutTokens.Remove(token);
                HttpContext.Current.Response.Cookies.Add(new HttpCookie("bybmgr_token", token));
                HttpContext.Current.Session["dt_session_admin_info_sig"] = MD5Encrypt.MD5(DTRequest.GetIP() + "#" + model.user_name);
                HttpContext.Current.Session["dt_session_admin_info"] = model;
            }
            return token;
        }

        /// <summary>
        /// 判断操作是否安全（短信验证）
        /// </summary>
        /// <returns></returns>
        public static bool IsSafeOper()
        {
            // Returns true only for a logged-in manager whose session carries the user_name#IP
            // mark set by SetSafeOper. A different IP fails the match.
            var user = GetCurrentUser();
            if (user == null)
            {
                return false;
            }

            if (HttpContext.Current.Session["dt_session_sms_info"] != null
                && HttpContext.Current.Session["dt_session_sms_info"].ToString() == user.user_name + "#" + DTRequest.GetIP())
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// 设置操作安全通过
        /// </summary>
        public static void SetSafeOper()
        {
            var user = GetCurrentUser();
            // Expects a logged-in manager. The mark ties the verified state to both the user name
            // and the current IP.
            HttpContext.Current.Session["dt_session_sms_info"] = user.user_name + "#" + DTRequest.GetIP();
        }
        /// <summary>
        /// 发送钉钉通知验证码
        /// </summary>
        /// <returns></returns>
        public static bool SendDingTalkSafeOperCode(string userName)
        {

            // Both code senders reset the counter and write the same session key. The most
            // recently sent code, of either kind, is therefore the one CheckDingTalkCode accepts.
            HttpContext.Current.Session["dt_session_sms_info_Login_ErrorCount"] = 0;
            //设置验证码
            var checkCode = Garletix.Common.Utils.GetCheckCode(5);
            HttpContext.Current.Session["dt_session_sms_info_Login_Code"] = checkCode;
            var content = $"验证码：{checkCode}\n操作用户：{userName}\n终端IP：{DTRequest.GetIP()}\n操作时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}";
            // When IsDev is 1 in appSettings, a test-environment line is prefixed to the message.
            if (IsDev == "1")
            {
                content = "----测试环境----\n" + content;
            }
            Garletix.Common.DingTalk.OapiRobot.OapiRobotText(
                "YOUR_SAFEOPER_ROBOT_ACCESS_TOKEN",
                "YOUR_SAFEOPER_ROBOT_SECRET",
                content, null, false);
            return true;
        }
        /// <summary>
        /// 发送钉钉通知验证码
        /// </summary>
        /// <returns></returns>
        public static bool SendDingTalkLoginCode(string userName)
        {
            HttpContext.Current.Session["dt_session_sms_info_Login_ErrorCount"] = 0;
            //设置验证码
            var checkCode = Garletix.Common.Utils.GetCheckCode(5);
            HttpContext.Current.Session["dt_session_sms_info_Login_Code"] = checkCode;
            var content = $"验证码：{checkCode}\n操作用户：{userName}\n终端IP：{DTRequest.GetIP()}\n操作时间：{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}";
            if (IsDev == "1")
            {
                content = "----测试环境----\n" + content;
            }
            Garletix.Common.DingTalk.OapiRobot.OapiRobotText(
                "YOUR_LOGIN_ROBOT_ACCESS_TOKEN",
                "YOUR_LOGIN_ROBOT_SECRET",
                content, null, false);
            return true;
        }

        /// <summary>
        /// 发送钉钉大单通知
        /// </summary>
        /// <returns></returns>
        public static bool SendDingTalkLargeOrderMsg(string usertel, string address, DateTime serviceTime, string content, string typename)
        {
           
            // Builds a multi-line notice of phone, address, service type, remark and service time
            // and posts it the same way as the code messages. The result is always true.
            var content2 = $"手机号：{usertel}\n地址 ：{address}\n服务类型 ：{typename}\n备注：{content}\n服务时间：{serviceTime.ToString("yyyy-MM-dd HH:mm:ss")}";
            if (IsDev == "1")
            {
                content2 = "----测试环境----\n" + content2;
            }
            Garletix.Common.DingTalk.OapiRobot.OapiRobotText(
                "YOUR_LOGIN_ROBOT_ACCESS_TOKEN",
                "YOUR_LOGIN_ROBOT_SECRET",
                content2, null, false);
            return true;
        }


        /// <summary>
        /// 判断验证码是否正确
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool CheckDingTalkCode(string code, out string msg)
        {
            msg = "";
            try
            {
                //无发送记录，验证码已过期
                if (HttpContext.Current.Session["dt_session_sms_info_Login_ErrorCount"] == null)
                {
                    msg = "验证码已过期！";
                }

                int errorCount = HttpContext.Current.Session["dt_session_sms_info_Login_ErrorCount"] == null ? 0 : int.Parse(HttpContext.Current.Session["dt_session_sms_info_Login_ErrorCount"].ToString());
                var spaceCode = HttpContext.Current.Session["dt_session_sms_info_Login_Code"] as string;

                //验证码过期
                if (spaceCode == null)
                {
                    msg = "验证码已过期！";
                    return false;
                }
                //否则验证验证码是否正确
                if (spaceCode.ToLower().Trim() != code.ToLower().Trim())
                {
                    errorCount++;
                    HttpContext.Current.Session["dt_session_sms_info_Login_ErrorCount"] = errorCount;
                    if (errorCount > 5)
                    {
                        msg = "连续5次输入错误，验证码已失效！";
                        HttpContext.Current.Session["dt_session_sms_info_Login_Code"] = null;
                        return false;
                    }
                    msg = "验证码错误！";
                    return false;
                }
            }
            catch (Exception)
            {
                msg = "验证码已过期！";
                return false;
            }

            // Clearing the code on success makes each code single-use.
            HttpContext.Current.Session["dt_session_sms_info_Login_Code"] = null;

            return true;
        }

        /// <summary>
        /// Reverses the encoding done in SetCurrentUser. Malformed input or a failed MachineKey
        /// check yields null, which never equals the hash it is compared with.
        /// </summary>
        private static string UnprotectSignature(string signature)
        {
            try
            {
                var data = HttpServerUtility.UrlTokenDecode(signature);
                if (data == null)
                {
                    return null;
                }
                var bytes = MachineKey.Unprotect(data, "bybmgr_token");
                return bytes == null ? null : Encoding.UTF8.GetString(bytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Read once, when the type initializes.
        /// </summary>
        private static readonly string IsDev = ConfigurationManager.AppSettings["IsDev"];
        /// <summary>
        /// Static, so it is shared by every request in the process and held only in memory. It is
        /// emptied when the application restarts.
        /// </summary>
        private static readonly List<string> LoginOutTokens = new List<string>();
    }
}
