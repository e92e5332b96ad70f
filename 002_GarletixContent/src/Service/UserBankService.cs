/*
 * Stores and looks up a user's payout accounts in UserBank. Entries are told apart by Type (1 in
 * the bank-card and Wx lists, 2 for Alipay) and by userType. The BondAliPayAccount overloads
 * refuse a user who already has a Type 2 entry and otherwise return an Alipay user-info response
 * to the caller; they save nothing themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aop.Api.Response;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class UserBankService : ServiceBase<UserBank>
    {
        public UserBankService()
        { }

        public void AddBank(UserBank model)
        {
            // The add time is stamped from the server clock, overwriting any value the caller set.
            model.addTime = DateTime.Now;
            Insert(model);
        }

        public void RemoveBank(string userId, Guid Id)
        {
            try
            {
                // The row has to match both id and userId, so a user can remove only their own
                // entry. Every failure, including not found, is rethrown as the same generic
                // delete-failed message.
                var model = FirstOrDefault("where id=@0 and userId=@1", Id, userId);
                if (model == null)
                {
                    throw new BybExecptionExt("银行卡不存在");
                }
                Delete<UserBank>(Id);
            }
            catch (Exception ex)
            {
                throw new BybExecptionExt("删除失败");
            }
        }

        public List<UserBank> GetBankList(string userId, int usertype)
        {
            var respuse = Query("where userId=@0 and Type=1 and userType=@1", userId, usertype);
            return respuse.ToList();
        }

        /// <summary>
        /// Returns the first entry of any Type for this user and userType, or null.
        /// </summary>
        public UserBank GetBank(string userId, int usertype)
        {
            UserBank result = FirstOrDefault("where userId=@0 and userType=@1", userId, usertype);
            return result;
        }

        public List<UserBank> GetAliPayList(string userId, int usertype)
        {
            var respuse = Query("where userId=@0 and Type=2 and userType=@1", userId, usertype);
            return respuse.ToList();
        }

        public List<UserBank> GetWxList(string userId, int usertype)
        {
            // Runs the same Type=1 filter as GetBankList.
            var respuse = Query("where userId=@0 and Type=1 and userType=@1", userId, usertype);
            return respuse.ToList();
        }

        public UserBank GetBank(Guid id)
        {
            UserBank result = FirstOrDefault("where id=@0", id);
            return result;
        }

        /// <summary>
        /// 绑定支付宝账号
        /// </summary>
        /// <param name="userid">用戶id</param>
        /// <param name="aliPayUserId">支付宝用戶id</param>
        /// <param name="authcode">授权码</param>
        /// <returns></returns>
        public AlipayUserUserinfoShareResponse BondAliPayAccount(string userid, string aliPayUserId, string authcode, int usertype)
        {
            // Any existing Type 2 entry for this user and userType blocks a second binding. After
            // that, usertype 3 goes to the worker info-share call and every other value to the
            // user call.
            List<UserBank> userBank = new UserBankService().GetAliPayList(userid, usertype);
            if (userBank != null)
            {
                if (userBank.Any())
                {
                    throw new BybExecptionExt("您已经绑定了支付宝帐号");
                }
            }
            return usertype == 3 ? Garletix.Common.AliPay.app.AliAppApiPlay.AlipayWorkerInfoShare(aliPayUserId, authcode) : Garletix.Common.AliPay.app.AliAppApiPlay.AlipayUserInfoShare(aliPayUserId, authcode);
        }

        /// <summary>
        /// 绑定支付宝账号(H5)
        /// </summary>
        /// <param name="userid">用戶id</param>
        /// <param name="auth_code">授权码</param>
        /// <returns></returns>
        public AlipayUserUserinfoShareResponse BondAliPayAccount(string userid, string auth_code)
        {
            // Same duplicate check with userType fixed to AliPayUserType.User, followed by the H5
            // info-share call, which takes only the auth code.
            List<UserBank> userBank = new UserBankService().GetAliPayList(userid, (int)AliPayUserType.User);
            if (userBank != null)
            {
                if (userBank.Any())
                {
                    throw new BybExecptionExt("您已经绑定了支付宝帐号");
                }
            }
            return Garletix.Common.AliPay.h5.AliH5ApiPlay.AlipayUserInfoShare(auth_code);
        }
    }
}
