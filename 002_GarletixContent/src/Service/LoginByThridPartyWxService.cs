/*
 * Links a WeChat account to a user record. Add exchanges the auth code for a profile map through
 * WxAppLoginApi, using the configured app id and secret. It copies the known keys onto a new
 * record, then looks for a stored record with the same openid. A match means its id and creation
 * time are kept; otherwise a new creation time is stamped before saving. The other methods look
 * records up by id, user id or openid, or delete by id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;
using Garletix.Common;
using Garletix.Common.wechat.app;
using Garletix.Content.Model;
using Garletix.Repository;
using static Garletix.Content.Service.ConfigService;

namespace Garletix.Content.Service
{
    public class LoginByThridPartyWxService : ServiceBase<LoginByThridPartyWx>
    {
        #region 微信登录操作
        public LoginByThridPartyWx GetModel(Guid id)
        {
            var sql = " where Id=@0";
            return FirstOrDefault(sql, id);
        }


        public LoginByThridPartyWx GetModelByUserId(Guid id)
        {
            var sql = " where userid=@0";
            return FirstOrDefault(sql, id);
        }

        public LoginByThridPartyWx GetModelByOpenid(string id)
        {
            var sql = " where openid=@0";
            return FirstOrDefault(sql, id);
        }

        public bool RemoveById(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public LoginByThridPartyWx Add(string userid, string authCode)
        {
            SortedDictionary<string, string> t = new WxAppLoginApi().GetUserInfo(ConfigService.ShipperWxPay_APPID, ConfigService.ShipperWxPay_AppSecret, authCode);
            LoginByThridPartyWx model = new LoginByThridPartyWx();

            // An empty userid leaves the field unset here. For an existing openid, the stored
            // userid is used later instead.
            if (!string.IsNullOrEmpty(userid))
            {
                model.userid = userid.ToGuid();
            }

            foreach (var item in t)
            {
                // Keys not listed are ignored. A SortedDictionary enumerates in key order, so a
                // later key that maps to the same field overwrites the earlier value.
                switch (item.Key)
                {
                    case "openid":
                        model.openid = item.Value;
                        break;
                    case "nickname":
                        model.nickname = item.Value;
                        break;
                    case "sex":
                        // Convert.ToInt32 throws on a non-numeric sex value, which stops the whole
                        // Add.
                        model.sex = Convert.ToInt32(item.Value);
                        break;
                    case "province":
                        model.privilege = item.Value;
                        break;
                    case "city":
                        model.city = item.Value;
                        break;
                    case "country":
                        model.country = item.Value;
                        break;
                    case "headimgurl":
                        model.headimgurl = item.Value;
                        break;
                    case "privilege":
                        model.privilege = item.Value;
                        break;
                    case "unionid":
                        model.unionid = item.Value;
                        break;
                  
                }
            }
            // Matching is by openid. A hit reuses that record's id and createTime and sets
            // updateTime.
            LoginByThridPartyWx model2 = GetModelByOpenid(model.openid);

            if (model2 != null)
            {
                model.id= model2.id;// 修改哪行
                model.userid = (string.IsNullOrEmpty(userid) ? model2.userid : userid.ToGuid());
                model.createTime = model2.createTime;
                model.updateTime = DateTime.Now;
            }
            else
            {
                model.createTime = DateTime.Now;
            }
            // The remark is set for both new and existing records just before saving.
            model.remorks = "微信登录";
            this.Save(model);
            return model;

        }
       
        #endregion
    }
}
