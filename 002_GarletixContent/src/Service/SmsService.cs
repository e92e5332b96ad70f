/*
 * Sends and verifies SMS verification codes and records send attempts as rows in the Sms table,
 * which also feed its rate limits and IP blacklist. SendCode first answers blacklisted IPs, listed
 * user agents, a particular referer and multi-address IPs with a success message without sending.
 * Otherwise it applies per-10-minute and per-24-hour limits and tries three senders in turn.
 * CheckCode and CheckCode2 accept a matching successful row younger than two minutes and mark it
 * used. SendCodeIn and CheckCodeIn form a separate path with their own limits, type codes 20 and
 * 21 and a 30-minute window.
 */
using Garletix.Common;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Garletix.Content.Service
{
    /// <summary>
    /// SmsService
    /// </summary>
    public class SmsService : ServiceBase<Sms>
    {

        /// <summary>
        /// Shared by all instances; GetBlackIP fills it and IsInIpBlack reads it, so GetBlackIP has
        /// to run first or IsInIpBlack iterates a null list.
        /// </summary>
        private static List<string> IP_Black_List_Cache = null;
        /// <summary>
        /// When the blacklist was last built; anything older than one day triggers a rebuild.
        /// </summary>
        private static DateTime? IP_Black_List_Cache_Time = null;


        /// <summary>
        /// Read once when the type initialises, from the UserAgent_Black_List app setting split on
        /// ASCII or full-width semicolons; blank entries are skipped by IsInUserAgentBlack.
        /// </summary>
        private static readonly List<string> UserAgent_Black_List =
            new List<string>(Common.Configs.AppSettingsValue("UserAgent_Black_List", "").Split(new[] { ';', '；' }));
        /// <summary>
        ///增加接口
        /// </summary> 
        public void Add(Sms model)
        {
            Insert(model);
        }

        /// <summary>
        /// Both limits count only rows with success set, within the IP-or-phone match used in
        /// SendCode.
        /// </summary>
        private const int MAX_SEND_COUNT_BY24HOUR = 10; //发送总次数限制
        private const int MAX_SEND_COUNT_BY10MINUTE = 3; //10分钟发送次数限制

        /// <summary>
        ///更新接口
        /// </summary>
        public void Modify(Sms model)
        {
            Update(model);
        }
        /// <summary>
        ///更新接口 strWhere要更新的列，如username='new name'
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // strWhere is the SET clause, inserted verbatim; without a WHERE the update applies to
            // every Sms row.
            string strSql = "update [Sms] set {0}";
            var result = Execute(string.Format(strSql, strWhere));
            return result > 0;
        }
        /// <summary>
        ///移除接口
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception is swallowed and reported as false; true does not mean a row
                // matched.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 得到分页数据
        /// </summary>
        public Page<Sms> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    string field = item.Key.ToLower();
                    switch (field)
                    {
                        // The star key keeps rows whose createTime is strictly after its value;
                        // every other non-empty key becomes a substring LIKE on the named column.
                        case "star":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND createTime  >@{0}", index);
                                // index advances with each added parameter so @N keeps pointing at
                                // the matching param entry.
                                index++;
                                param.Add(item.Value);
                            }
                            break;
                        default: //模糊匹配
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // orderby is appended verbatim and must bring its own ORDER BY.
            return DbHelper.CurrentDb.Page<Sms>(pageIndex, pageSize, where, param.ToArray());
        }

        /// <summary>
        /// 根据条件得到即期
        /// </summary>
        /// <param name="count">条数</param>
        /// <param name="where">查询条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public List<Sms> GetTopList(int count, string @where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count is formatted into TOP; where and orderBy go into the SQL verbatim after their
            // defaults.
            string sql = string.Format("select top {0} * from [Sms] where {1} order by {2}", count, @where, orderBy);
            return this.Query(sql).ToList();
        }

        /// <summary>
        /// 屏蔽发送的短信
        /// </summary>
        /// <param name="tel"></param>
        public bool SetSmsStatus(string tel)
        {
            // Applies to every row for the number, setting success to 0 and replacing content, so
            // none of those codes pass CheckCode's success=1 filter afterwards.
            return DbHelper.CurrentDb.Execute("update [sms] set success=0,content='######' where tel=@0", tel) > 0 ? true : false;
        }


        /// <summary>
        /// IP黑名单地址
        /// </summary>
        /// <returns></returns>
        private List<string> GetBlackIP()
        {

            try
            {
                // Rebuilds when no list is cached, no time is recorded, or the cached list is more
                // than a day old.
                if (IP_Black_List_Cache == null || IP_Black_List_Cache_Time==null|| IP_Black_List_Cache_Time.Value < DateTime.Now.AddDays(-1))
                {
                    // An IP is listed once it appears on more than 40 Sms rows created in the last
                    // 30 days, successful or not; the cutoff date is formatted into the SQL text.
                    string sql =
                        "select count(*) as ct ,ip from [sms] where  createTime>'" +
                        DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd") + "'  group by ip having count(*)>40 order by count(*) desc";

                    DataTable dt = DbHelper.CurrentDb.Query(sql).Tables[0];

                    var name = new List<string>();

                    foreach (DataRow dr in dt.Rows)
                    {
                        name.Add(dr["ip"].ToString());
                    }

                    dt = null;

                    IP_Black_List_Cache = name;
                    IP_Black_List_Cache_Time = DateTime.Now;
                }

             
            }
            catch (Exception)
            {
                // On failure the list becomes empty but the time is not updated, so the next call
                // tries the query again.
                IP_Black_List_Cache = new List<string>();


            }
            return IP_Black_List_Cache;



        }

        /// <summary>
        /// IP是否在黑名单里
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        private bool IsInIpBlack(string ip)
        {
            // Substring test: an entry matches wherever it occurs inside ip; ip must be non-null.
            foreach (var black in IP_Black_List_Cache)
            {
                if (ip.Contains(black))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// UserAgent是否在黑名单里
        /// </summary>
        /// <param name="userAgent"></param>
        /// <returns></returns>
        private bool IsInUserAgentBlack(string userAgent)
        {
            if (UserAgent_Black_List == null || UserAgent_Black_List.Count == 0)
            {
                return false;
            }

            if (userAgent == null || userAgent == "")
            {
                return false;
            }

            foreach (var black in UserAgent_Black_List)
            {
                // Blank entries are skipped because an empty string would match every agent.
                if (black.Trim() == "")
                {
                    continue;
                }

                // Case-insensitive substring match against each trimmed entry.
                if (userAgent.IndexOf(black.Trim(), StringComparison.InvariantCultureIgnoreCase) != -1)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// 获取次数
        /// </summary>
        /// <param name="tel">手机</param>
        /// <param name="type">发送类型</param>
        /// <returns></returns>

        public int GetSendCount(string tel, SendType type)
        {
            // Counts every row for the number and type, failed and throttled attempts included,
            // with no time window.
            string sql = @"SELECT COUNT(*) FROM Sms WHERE  tel=@0 and type=@1";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql, tel, (int)type);

        }

        /// <summary>
        /// 发送验证驶
        /// </summary>
        /// <param name="tel">手机</param>
        /// <param name="type">类型</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool SendCode(string tel, SendType type, int client, out string msg)
        {

            // Refreshes the static IP blacklist when it is stale; IsInIpBlack below depends on
            // this call having filled it.
            GetBlackIP(); //从数据库重新读取IP黑名单，从缓存读取
            var ip = DTRequest.GetIP();
            string userAgent = DTRequest.GetUserAgent();
            string referer = DTRequest.GetReferer();
            string headers = DTRequest.GetHeaders();

            // This and the next two checks return true with the normal success message, sending
            // nothing and writing no row, so such callers cannot tell they were filtered.
            if (IsInIpBlack(ip))
            {

                msg = "发送成功";
                return true;
            }

            //用户的UserAgent在黑名单里，
            if (IsInUserAgentBlack(userAgent) || referer.Contains("/Common/SendCodeByClientType"))
            {
                msg = "发送成功";
                return true;
            }

            // After removing quotes, an IP value holding more than one address is answered the
            // same way, so the loop below only ever sees a single address.
            if (ip.Replace("'", "").Split(new[] { ',', ';' }).Length > 1)
            {
                msg = "发送成功";
                return true;
            }

            //各种判断
            //发送频率限制

            foreach (var str in ip.Replace("'", "").Split(new[] { ',', ';' }))
            {
                if (str.Trim() == "")
                {
                    continue;
                }

                // Counts successful sends in the last 10 minutes from this IP by substring or to
                // this phone; with 3 such rows a fourth attempt is refused.
                string sql = " select count(1) from [Sms] where success=1 and (ip like '%'+@1+'%' or tel=@0) and createTime>'" +
                          DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                var count = this.ExecuteScalar<int>(sql, tel, str.Trim());
                // The refused attempt is logged with success false, so it adds nothing to these
                // limits but does count toward the 40-row IP blacklist.
                if (count >= MAX_SEND_COUNT_BY10MINUTE)
                {
                    //记录恶意发送的日志
                    Insert(new Sms()
                    {
                        tel = tel,
                        ip = ip,
                        referer = referer,
                        headers = headers,
                        useragent = userAgent,
                        type = (int)type,
                        createTime = DateTime.Now,
                        content = "######",
                        success = false,
                        remark = "发送过于频繁(10分钟不能超过" + MAX_SEND_COUNT_BY10MINUTE.ToString() + "条)"
                    });


                    if (ip.Replace("'", "").Split(new[] { ',', ';' }).Length > 1)
                    {
                        msg = "发送成功";
                        return true;
                    }
                    msg = "发送过于频繁，请稍后再试！";
                    return false;
                }

                // Same check over 24 hours: 10 successful rows block further sends.
                sql = " select count(1) from [Sms] where success=1  and (ip like '%'+@1+'%' or tel=@0) and createTime>'" +
                           DateTime.Now.AddHours(-24).ToString("yyyy-MM-dd HH:mm:ss") + "'";
                count = this.ExecuteScalar<int>(sql, tel, str.Trim());
                if (count >= MAX_SEND_COUNT_BY24HOUR)
                {
                    //记录恶意发送的日志  
                    Insert(new Sms()
                    {
                        tel = tel,
                        ip = ip,
                        referer = referer,
                        headers = headers,
                        useragent = userAgent,
                        type = (int)type,
                        createTime = DateTime.Now,
                        content = "######",
                        success = false,
                        remark = "发送过于频繁(24小时不能超过" + MAX_SEND_COUNT_BY24HOUR + "条)"
                    });

                    msg = "发送过于频繁，请稍后再试！";
                    return false;
                }
            }

            // The code is generated before sending and kept in content, the field CheckCode later
            // matches.
            Sms model = new Sms();
            model.tel = tel;
            model.type = (int)type;
            model.createTime = DateTime.Now;
            model.content = Utils.GetSmsCode();
            msg = "发送成功";


            bool isSend = false;
            try
            {
                // For client 2 registering, a phone already known to UserBusinessService is
                // refused with BybExecptionExt, which the catch below rethrows, so no row is
                // written.
                if (client == 2 && type == SendType.Regitser)
                {
                    var userBusiness = new UserBusinessService().GetByTel(tel);
                    if (userBusiness != null)
                    {
                        throw new BybExecptionExt("该手机号已经注册，无须重复注册");

                    }

                }

                // Senders are tried in order, each only after the previous one reported failure;
                // Aliyu and MWSmsSendInfo overwrite msg, so the final msg comes from the last
                // sender tried and becomes the remark.
                model.success = Common.Cyvaria.DH3THelper.SendCode(model.tel, model.content);
                if (!model.success)
                {
                    model.success = Garletix.Common.Sms.Aliyu.SendCode(model.tel, model.content, out msg);
                }

                if (!model.success)
                {
                    model.success = Garletix.Common.Sms.MWSms.Send.MWSmsSendInfo.SendCode(model.tel, model.content, out msg);
                }

                model.remark = msg;

                isSend = model.success;
            }
            catch (BybExecptionExt)
            {
                // Business exceptions reach the caller without any row being inserted.
                throw;
            }
            catch (Exception ex)
            {
                // Other exceptions are logged, stored in remark and reported to the caller as a
                // generic busy message; the row is still inserted below.
                model.success = false;
                model.remark = ex.Message;
                msg = ex.Message;
                isSend = false;
                msg = "系统繁忙";
                WxPayAPI.Log.Error("短信发送异常", model.tel + "   " + ex.Message + "\r\n" + ex.StackTrace);
            }

            model.ip = ip;
            model.useragent = userAgent;
            model.referer = referer;
            model.headers = headers;

            // Every attempt reaching this point is recorded; only rows with success true count
            // toward the limits and can be verified.
            Insert(model);

            return isSend;
        }
        /// <summary>
        /// 验证验证码
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="code"></param>
        /// <param name="type"></param>
        public void CheckCode(string tel, string code, SendType type)
        {

            // In dev mode certain fixed codes and phone numbers skip verification entirely.
            if (ConfigService.IsDev && code == "00000")
            {
                return;
            }

            if (ConfigService.IsDev && (tel == "13800000001"|| tel == "13800000002"))
            {
                return;
            }

            if (ConfigService.IsDev && tel == "13800000003")
                return;


            if (ConfigService.IsDev && tel == "13800000004" && code== "81818")
            {
                return;
            }
            // The row must match phone, code, type and a successful send; if none does, the code
            // is treated as wrong.
            string where = " where tel=@0 and content=@1 and Type=@2 and success=1 ";
            Sms model = DbHelper.CurrentDb.FirstOrDefault<Sms>(where, tel, code, type);
            if (model == null)
            {
                throw new BybExecptionExt("验证码错误");
            }
            // Used codes carry this remark; checking it before age means a reused code reports as
            // invalidated even when it has also expired.
            if (model.remark == "已失效")
            {
                throw new BybExecptionExt("验证码已失效");
            }
            // Codes are valid for two minutes: one sent at 10:00:00 is accepted until 10:02:00.
            if (model.createTime.AddMinutes(2) < DateTime.Now)
            {
                throw new BybExecptionExt("验证码已过期");
            }
            // Marking the row makes the code single-use; a second check on it throws the
            // invalidated error.
            model.remark = "已失效";
            Save(model);
        }


        /// <summary>
        /// Works like CheckCode but does not filter on type, so a code sent for any type is
        /// accepted; it has one dev-mode phone bypass fewer.
        /// </summary>
        public void CheckCode2(string tel, string code, SendType type)
        {
            if (ConfigService.IsDev && code == "00000")
            {
                return;
            }

            if (ConfigService.IsDev && (tel == "13800000001" || tel == "13800000002"))
            {
                return;
            }


            if (ConfigService.IsDev && tel == "13800000004" && code == "81818")
            {
                return;
            }


            string where = " where tel=@0 and content=@1 and success=1 ";
            Sms model = DbHelper.CurrentDb.FirstOrDefault<Sms>(where, tel, code);
            if (model == null)
            {
                throw new BybExecptionExt("验证码错误");
            }
            if (model.remark == "已失效")
            {
                throw new BybExecptionExt("验证码已失效");
            }
            if (model.createTime.AddMinutes(2) < DateTime.Now)
            {
                throw new BybExecptionExt("验证码已过期");
            }
            model.remark = "已失效";
            Save(model);
        }


        /// <summary>
        /// 发送验证驶
        /// </summary>
        /// <param name="tel">手机</param>
        /// <param name="type">类型</param>
        /// <param name="msg">消息</param>
        /// <returns></returns>
        public bool SendCodeIn(string tel, SendType type, int client, out string msg)
        {
            //避免恶意发送
            string ip = DTRequest.GetIP();
            // Counts rows, successful or not, from exactly this IP or to this phone in the last 10
            // minutes; 3 rows block the send.
            string sql = " select count(1) from [Sms] where (ip=@0 or tel=@1) and createTime>'" +
                         DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            int count = this.ExecuteScalar<int>(sql, ip, tel);
            if (count >= 3)
            {
                msg = "发送过于频繁，请稍后再试！";
                return false;
            }

            //避免恶意发送
            sql = " select count(1) from [Sms] where (ip=@0 or tel=@1) and createTime>'" +
                  DateTime.Now.AddMinutes(-10).ToString("yyyy-MM-dd") + "'";
            // This cutoff is formatted as a date only, so it counts from midnight of the day ten
            // minutes ago: at 00:05 it starts at the previous midnight; 15 rows block.
            count = this.ExecuteScalar<int>(sql, ip, tel);
            if (count >= 15)
            {
                msg = "发送过于频繁，请稍后再试！";
                return false;
            }


            Sms model = new Sms();
            model.tel = tel;
            // WaiterRegitser is stored as type 20 and every other type as 21; CheckCodeIn uses the
            // same mapping.
            model.type = type == SendType.WaiterRegitser ? 20 : 21;
            model.createTime = DateTime.Now;
            model.content = Utils.GetSmsCode();
            client = client > 0 ? client : 1;
            msg = "发送成功";
            bool isSend = false;

            if (type == SendType.ShopRegitser)
            {
              // ShopRegitser fails when EndorserService already knows the phone; the login types
              // fail when it does not, throwing BybExecptionExt with the same text as a successful
              // send; both happen before any row is written.
              var business=  new EndorserService().GetByTel(tel);
                if (business != null)
                {
                    throw new BybExecptionExt("该手机号已注册");
                 
                }
             

            }
            else if (type == SendType.WaiterLogin || type == SendType.ShopLogin)
            {
                var business = new EndorserService().GetByTel(tel);
                if (business == null)
                {
                    throw new BybExecptionExt("发送成功");
                }
            }

            try
            {
                // Only the Aliyu sender is used on this path, and its msg becomes the remark.
                model.success = Garletix.Common.Sms.Aliyu.SendCode(model.tel, model.content, out msg);
                model.remark = msg;

                model.ip = DTRequest.GetIP();
                isSend = model.success;
            }
            catch (Exception ex)
            {
                model.success = false;
                model.remark = ex.Message;
                model.ip = DTRequest.GetIP();
                msg = ex.Message;
                isSend = false;
                msg = "系统繁忙";
            }

            // Failed sends are inserted as well, and they count toward the limits above.
            Insert(model);

            return isSend;
        }
        /// <summary>
        /// 验证验证码
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="code"></param>
        /// <param name="type"></param>
        public void CheckCodeIn(string tel, string code, SendType type)
        {

            if (ConfigService.IsDev && code == "00000")
            {
                return;
            }

            string where = " where tel=@0 and content=@1 and Type=@2 ";
            // Matches phone, code and the 20/21 type code with no success filter and does not mark
            // the row used, so a code can pass repeatedly within its window.
            Sms model = DbHelper.CurrentDb.FirstOrDefault<Sms>(where, tel, code, type == SendType.WaiterRegitser ? 20 : 21);
            if (model == null)
            {
                throw new BybExecptionExt("验证码错误");
            }
            // Codes on this path stay valid for 30 minutes after creation.
            if (model.createTime.AddMinutes(30) < DateTime.Now)
            {
                throw new BybExecptionExt("验证码已过期");
            }
        }
    }
}
