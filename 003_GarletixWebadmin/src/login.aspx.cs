/*
 * Code-behind of the admin login page, which needs a user name, a password and a DingTalk
 * verification code. btnSendCode_Click looks up the manager by user name and asks ManagerUtils to
 * send a code. btnSubmit_Click checks the code, then counts failed passwords per user name and
 * client IP in the static loginRole dictionary, which all requests share. On success it stores the
 * manager through ManagerUtils.SetCurrentUser, logs the login and redirects. LoginRole holds one
 * entry's failure count and last failure time.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Garletix.Common;
using System.Web.Security;
using System.Web.Configuration;
using System.Web.Caching;
using Garletix.Content;
using Garletix.Content.Service;
using FastReflectionLib;
using System.ComponentModel.DataAnnotations;

namespace Garletix.Web.admin
{
    public partial class login : System.Web.UI.Page
    {
        //登录错误信息
        static Dictionary<string, LoginRole> loginRole = new Dictionary<string, LoginRole>();
    
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
 
            }
        }

        protected void btnSendCode_Click(object sender, EventArgs e)
        {
            string uname = txtUserName.Text.Trim();
            if (uname.Equals( ""))
            {
                msgtip.InnerHtml = "请输入用户名";
                return;
            }
            // The lookup trims the text box again. When no manager matches, no code is sent, yet
            // the message below is the same.
            var model = Garletix.Content.Service.AppService.ManagerService.GetModel(txtUserName.Text.Trim());
            if(model!=null)
            {
                ManagerUtils.SendDingTalkLoginCode(model.real_name);
            }
            msgtip.InnerHtml = "已发送验证码";

        }
        
        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            string rlt = Request.QueryString["redirect"]?.ToString();
            string uname=txtUserName.Text.Trim();
            string pwd=txtPassword.Text.Trim();
            string code=txtCode.Text.Trim();

            // Checks run in order, code first, then user name and password, so only the first
            // missing field is reported.
            if (code.Trim().Equals(""))
            {
                msgtip.InnerHtml = "请输入验证码";
            }else if (uname .Equals( "")||pwd.Equals( ""))
            {
                msgtip.InnerHtml = "请输入用户名或密码";
            }
            else
            {
                //检查叮叮验证码是否有效
                string result = "";
                
                // A failed code check stops here with its message, unless ConfigService.IsDev is
                // true, in which case the code result is ignored.
                if ( !ManagerUtils.CheckDingTalkCode(code, out result )&& !ConfigService.IsDev)
                {
                    msgtip.InnerHtml = result;
                }
                else
                {
                    // The key is the user name, an underscore and the client IP, so each
                    // name-and-IP pair keeps its own count.
                    string id = uname + "_" + DTRequest.GetIP();
                    // The dictionary is static and shared by concurrent requests, so every read
                    // and write happens under its lock.
                    lock (loginRole)
                    {
                    if (loginRole.ContainsKey(id))
                    {
                        // An entry whose last failure is over ten minutes old is dropped, which
                        // resets the count. Otherwise errorCount > 5 blocks: after six failures
                        // inside the window, the seventh attempt is refused before the password is
                        // checked.
                        if (loginRole[id].lastErrorTime < DateTime.Now.AddMinutes(-10))
                        {
                            loginRole.Remove(id);
                        }
                        else if (loginRole[id].errorCount > 5)
                        {
                            msgtip.InnerHtml = "错误超过5次，请10分钟后再试！";
                            return;
                        }
                    }
                    }
                    
                    var model = Garletix.Content.Service.AppService.ManagerService.GetModel( uname,pwd,  true);
                    if (model == null)
                    {
                        lock (loginRole)
                        {
                        // The first failure adds an entry with count 1; each later failure
                        // increments it and moves lastErrorTime forward, which restarts the
                        // ten-minute window.
                        if (loginRole.ContainsKey(id))
                        {
                            loginRole[id].errorCount++;
                            loginRole[id].lastErrorTime = DateTime.Now;
                        }
                        else
                        {
                            loginRole.Add(id, new LoginRole() { errorCount = 1, lastErrorTime = DateTime.Now });
                        }
                        }
                        msgtip.InnerHtml = "用户名或密码有误，请重试！";
                    }
                    else
                    {
                        var externalUrl= ManagerUtils.SetCurrentUser(model);
                      

                        // Session.Timeout is in minutes, so an idle session expires after 45.
                        Session.Timeout = 45;
                        //log
                        AppService.ManagerLogService.Add(model.id, model.user_name, DTEnums.ActionEnum.Login.ToString(), "用户登录", null);

                        Uri target = null;
                        // The redirect value is resolved against the current URL and accepted only
                        // when the resulting host equals this request's host, so relative paths
                        // such as "index.aspx" pass. externalUrl is appended to the raw rlt
                        // string; when rlt is absent or rejected, index.aspx is used.
                        if (!string.IsNullOrWhiteSpace(rlt) && Uri.TryCreate(Request.Url, rlt, out target) && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase))
                        {
                            Response.Redirect( rlt+ externalUrl  , true);
                            return;
                        }
                        Response.Redirect("index.aspx");
                    }
                }
            }

        }
    }
   
    /// <summary>
    /// A mutable record kept in loginRole; both properties are updated in place under the
    /// dictionary lock.
    /// </summary>
    public class LoginRole
    {
        /// <summary>
        /// 失败次数
        /// </summary>
        public int errorCount { get; set; }
        /// <summary>
        /// 最近失败时间
        /// </summary>
        public DateTime lastErrorTime { get; set; }
    }
}
