/*
 * Links an Alipay account to a user record. Add fetches the shared profile from Alipay with the
 * auth code and builds a record from it. When a record for that Alipay user id already exists, Add
 * reuses its id and creation time before saving. The other methods look records up by id, user id
 * or Alipay user id, or delete by id.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.SessionState;
using Garletix.Common;
using Garletix.Common.wechat.app;
using Garletix.Content.Model;
using Garletix.Repository;
using static Garletix.Content.Service.ConfigService;
using Garletix.Common.AliPay.app;
using Aop.Api.Response;
using Newtonsoft.Json;

namespace Garletix.Content.Service
{
    public class LoginByThridPartyAliPayService : ServiceBase<LoginByThridPartyAliPay>
    {
        public LoginByThridPartyAliPay GetModel(Guid id)
        {

            var sql = " where Id=@0";
            return FirstOrDefault(sql, id);
        }

        public LoginByThridPartyAliPay GetModelByUserId(Guid id)
        {

            var sql = " where userid=@0";
            return FirstOrDefault(sql, id);
        }
        public LoginByThridPartyAliPay GetModelByAlipayUserid(string alipayuserid)
        {

            var sql = " where alipayuser_id=@0";
            return FirstOrDefault(sql, alipayuserid);
        }

        public bool RemoveById(string id)
        {
            try
            {
                // Any exception from the delete is caught and turned into false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public LoginByThridPartyAliPay Add(string userid, string alipayUserid, string authCode)
        {
            LoginByThridPartyAliPay model = new LoginByThridPartyAliPay();
            AlipayUserUserinfoShareResponse response = AliAppApiPlay.AlipayUserInfoShare(alipayUserid, authCode, 1);
            // An empty Alipay user id in the response ends Add here with a blank record that is
            // not saved.
            if (string.IsNullOrEmpty(response.AlipayUserId))
            {
                return new LoginByThridPartyAliPay();
            }
            LoginByThridPartyAliPay model2 = GetModelByAlipayUserid(response?.AlipayUserId);
            model = new LoginByThridPartyAliPay()
            {
                userid = userid.ToGuid(),
                alipayuser_id = response.AlipayUserId,
                avatar = response.Avatar,
                city = response.City,
                gender = response.Gender,
                is_certified = response.IsCertified,
                is_student_certified = response.IsStudentCertified,
                nick_name = response.NickName,
                province = response.Province,
                user_type = response.UserTypeValue,
                user_status = response.UserStatus,
                remorks = "支付宝登录"
            };

            

            // For a known Alipay user, the stored id and createTime are kept and updateTime is
            // set. The passed userid is used unless it is empty, in which case the stored one
            // stays.
            if (model2 != null)
            {
                model.id = model2.id;// 修改哪行
                model.userid = (string.IsNullOrEmpty(userid) ? model2.userid : userid.ToGuid());
                model.createTime = model2.createTime;
                model.updateTime = DateTime.Now;
            }
            else
            {
                // A new link gets only a createTime.
                model.createTime = DateTime.Now;
            }
            
            this.Save(model);
            return model;
        }
    }
}
