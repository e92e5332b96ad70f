/*
 * Issues, looks up, extends and deletes login tokens kept in the LoginToken table, with Redis as a
 * short-lived cache. A token stays valid in the database for timeOutDay days, while cached copies
 * expire after timeOutMinute minutes. Lookups by token throw an exception carrying code "1001"
 * when the token is unknown or past its timeOut; otherwise they push timeOut forward and save.
 * Cache keys differ by method: "token_logintoken:" with or without a "_userType" suffix, and
 * "token_uuid:". The key written by the one-argument GetModel and the "token_userid:" key removed
 * by AddToken are not read anywhere in this class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using WxPayAPI;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 用于登录操作的token,用于APP里调用接口获取UUID
    /// </summary>
    public class LoginTokenService : ServiceBase<LoginToken>
    {
        #region 超时时间
        /// <summary>
        /// Lifetime in days given to a token each time it is issued or renewed in the database.
        /// </summary>
        private const int timeOutDay = 60;
        /// <summary>
        /// Lifetime in minutes of each Redis cache entry.
        /// </summary>
        private const int timeOutMinute = 30;
        #endregion

        /// <summary>
        /// 添加模型
        /// </summary>
        /// <param name="model">模型</param>
        public void Add(LoginToken model)
        {
            this.Insert(model);
        }
        /// <summary>
        /// 修改模型
        /// </summary>
        /// <param name="model">模型</param>
        public void Modify(LoginToken model)
        {
            this.Update(model);
        }
        /// <summary>
        /// 更新部分字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // An empty argument becomes " 1=1 ". The argument must carry the column assignments
            // because it follows "set" directly.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = string.Format("update [LoginToken] set {0}", strWhere);
            int result = this.Execute(sql);
            return result > 0;
        }
        /// <summary>
        /// 删除
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 删除指定的UID
        /// </summary>
        public bool ClearZxToken(string uid)
        {
            try
            {
                // Deletes every row for that uuid. Any exception is turned into false.
                this.Delete("where uuid=@0", uid);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 分页获取数据
        /// </summary>
        public Page<LoginToken> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sqlWhere = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var c in conditions)
                {
                    // Every non-empty condition becomes a contains match on the column named by
                    // its key. i counts only the values added, so @i stays aligned with parms.
                    if (!string.IsNullOrEmpty(c.Value))
                    {
                        sqlWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", c.Key, i);
                        i++;
                        parms.Add(c.Value);
                    }
                }

            }
            // orderby must supply its own ORDER BY keyword.
            sqlWhere += orderby;

            return DbHelper.CurrentDb.Page<LoginToken>(pageIndex, pageSize, sqlWhere, parms.ToArray());
        }

        /// <summary>
        /// 获取top排名的数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<LoginToken> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With no arguments this returns the highest ids first.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format("select top {0} * from [LoginToken] where {1} order by {2}", count, where, orderBy);
            return this.Query<LoginToken>(sql).ToList();
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        public int UpdateLoginToken(string userId)
        {
            // Logout sets timeOut to one day before the database's current time for every row of
            // the uuid. The database lookups below then treat those tokens as expired. The return
            // value is the number of rows changed.
            var sql = " update LoginToken set timeOut=getdate()-1 where uuid=@0";

            return Execute(sql, userId);
        }
        /// <summary>
        /// 获取一个实体模型并且更新token时间
        /// </summary>
        /// <param name="token">token信息</param>
        /// <returns></returns>
        public LoginToken GetModel(string token)
        {
            // A blank token yields null instead of the "1001" exception.
            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }
            LoginToken model = null;
            // The token is lower-cased before comparison. Tokens issued by AddToken are GUID
            // strings in lower-case form with a lower-case suffix.
            model = FirstOrDefault(" where token=@0 ", token.ToLower());
            if (model == null)
            {
                throw new ObreliaExecptionExt("尚未登录请登录！", "1001");
            }

            if(model.timeOut<DateTime.Now)
            {
                throw new ObreliaExecptionExt("登录已过期", "1001");
            }

            // For userType 3, the worker is loaded by uuid and the blacklist is checked by the
            // worker's tel. Any id above 0 means the mobile is listed and the lookup is refused.
            if (model.userType ==3)
            {
                UserWorkerService service = new UserWorkerService();
                var user = service.GetById(model.uuid);
                
                //检查师傅是否账号是否已被拉黑
                var Numbers = DbHelper.CurrentDb.ExecuteScalar<int>("select id from SystemBlackList where Mobile=@Mobile", new { Mobile = user.tel });
                if (Numbers > 0)
                    throw new ObreliaExecptionExt("您已被拉黑", "1001");
            }

            // The token is renewed only when less than 30 days remain. For example, 20 days left
            // resets timeOut to now plus 60 days, while 45 days left leaves it unchanged and skips
            // the save.
            if (model.timeOut < DateTime.Now.AddDays(30))
            {
                model.timeOut = DateTime.Now.AddDays(timeOutDay);
                Save(model);
            }
            // The model is cached under the bare token for 30 minutes on every successful lookup,
            // whether or not it was renewed.
            Common.Redis.RedisHelper.Set<LoginToken>("token_logintoken:" + token, model, TimeSpan.FromMinutes(timeOutMinute));
            return model;
        }
        /// <summary>
        /// 获取一个实体模型
        /// </summary>
        /// <param name="token"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        public LoginToken GetModel(string token, int userType)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return null;
            }
            // A cache hit is returned at once, skipping the expiry check and renewal. The key
            // includes userType, so the same token cached for another type is not reused.
            LoginToken model = Common.Redis.RedisHelper.Get<LoginToken>(string.Format("token_logintoken:{0}_{1}", token, userType));
            if (model != null)
            {
                return model;
            }
            model = FirstOrDefault(" where token=@0 and userType=@1", token.ToLower(), userType);
            if (model == null)
            {
                throw new ObreliaExecptionExt("尚未登录请登录！", "1001");
            }
            //校验token是否过期
            if (model.timeOut < DateTime.Now)
            {
                throw new ObreliaExecptionExt("登录已过期", "1001");
            }

            // Unlike the one-argument overload, every lookup that reaches the database extends
            // timeOut by 60 days and saves.
            model.timeOut = DateTime.Now.AddDays(timeOutDay);
            Save(model);
            Common.Redis.RedisHelper.Set<LoginToken>(string.Format("token_logintoken:{0}_{1}", token, userType), model, TimeSpan.FromMinutes(timeOutMinute));

            return model;
        }
        /// <summary>
        /// 获取UUID
        /// </summary>
        /// <param name="token">token信息</param>
        /// <returns></returns>
        public string GetUUID(string token)
        {
            // A blank token makes GetModel return null, so reading uuid then throws a
            // NullReferenceException. Otherwise the uuid is returned lower-cased.
            return this.GetModel(token).uuid.ToLower();
        }
        /// <summary>
        /// 获取UUID
        /// </summary>
        /// <param name="token">token信息</param>
        /// <param name="userType">用户类型</param>
        /// <returns></returns>
        public string GetUUID(string token, int userType)
        {
            return this.GetModel(token, userType).uuid.ToLower();
        }
        /// <summary>
        /// 添加token
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public LoginToken AddToken(string uuid,int usertype)
        {
            // An existing row for the uuid and usertype is reused. A new row starts already
            // expired so that the check below gives it a token.
            LoginToken model = FirstOrDefault("where uuid=@0 and userType=@1", uuid, usertype);
            if (model == null)
            {
                model = new LoginToken();
                model.createTime = DateTime.Now;
                model.timeOut = DateTime.Now.AddDays(-1);
            }
            Log.Debug("testlogin", uuid, "testlogin");
            if (!string.IsNullOrWhiteSpace(model.token))
            {
                // The cache entry keyed by the old token is removed before the token may be
                // replaced.
                Common.Redis.RedisHelper.Remove("token_userid:" + model.token);
            }
            
            // For usertype 2 to 5 the token is always replaced with a type suffix. Any other
            // usertype gets a fresh "shipper" token only when expired; for example, usertype 1
            // with ten days left keeps its token, and timeOut is still extended.
            if (model.timeOut < DateTime.Now)
            {
                model.token = Guid.NewGuid().ToString()+"shipper";
            }
            if (usertype == 2)//承运商
            {
                model.token = Guid.NewGuid().ToString() + "driver";

            }
            else if (usertype == 3)//师傅token
            {
                model.token = Guid.NewGuid().ToString()  + "worker";
            }
            else if (usertype == 4)//承运商师傅
            {
                model.token = Guid.NewGuid().ToString() + "partner";


            }
            else if(usertype == 5)
            {
                model.token = Guid.NewGuid().ToString() + "jober";
            }
            model.uuid = uuid;
            // The lifetime is reset to 60 days and the row saved whether or not the token changed.
            model.timeOut = DateTime.Now.AddDays(timeOutDay);
            model.userType = usertype;
            Save(model);
            return model;
        }

        public LoginToken UpdateUUID(string uuid, int usertype,string thirdToken,string thirdTokenId)
        {
            LoginToken model = FirstOrDefault("where uuid=@0 and userType=@1", uuid, usertype);
            if (model == null)
            {
                model = new LoginToken();
                model.createTime = DateTime.Now;
                
            }          
            // The row whose id equals thirdTokenId is deleted first. The supplied thirdToken is
            // then stored as-is, with no suffix or lower-casing.
            Remove(thirdTokenId);
            model.uuid = uuid;
            model.token = thirdToken;
            model.timeOut = DateTime.Now.AddDays(timeOutDay);
            model.userType = usertype;
            Save(model);
            return model;
        }
        /// <summary>
        /// 用于登注册再登录方法
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        public string AddToken(string uuid)
        {
            // This matches on uuid alone, whatever the userType. It always issues a new
            // suffix-free token and leaves userType as found, or at its default for a new row.
            LoginToken model = FirstOrDefault("where uuid=@0", uuid);
            if (model == null)
            {
                model = new LoginToken();
                model.createTime = DateTime.Now;
            }
            model.uuid = uuid;
            model.token =Guid.NewGuid().ToString();
            model.timeOut = DateTime.Now.AddDays(timeOutDay);      
            Save(model);
            return model.token;
        }
        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="uuid">UUID</param>
        /// <param name="userType">用户类型</param>
        /// <returns></returns>
        public LoginToken GetToken(string uuid,int userType)
        {
            if (string.IsNullOrWhiteSpace(uuid))
            {
                return null;
            }
            // When no row exists, a fresh unsaved model is cached and returned, so callers get
            // null only for a blank uuid.
            var model = Common.Redis.RedisHelper.Get<LoginToken>(string.Format("token_uuid:{0}_{1}", uuid, userType));
            if (model != null)
            {
                return model;
            }
            else
            {
                model = FirstOrDefault("where uuid=@0 and userType=@1", uuid, userType);
                if (model == null)
                {
                    model = new LoginToken();
                    model.createTime = DateTime.Now;
                }
                Common.Redis.RedisHelper.Set<LoginToken>(string.Format("token_uuid:{0}_{1}", uuid, userType), model, TimeSpan.FromMinutes(timeOutMinute));
                return model;
            }
        }
        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="uuid">UUID</param> 
        /// <returns></returns>
        public LoginToken GetToken(string uuid)
        {
            // This matches on uuid alone; with several user types, the first row the query yields
            // is returned.
            return FirstOrDefault("where uuid=@0", uuid);
        }

        /// <summary>
        /// 获取token
        /// </summary>
        /// <param name="uuid">UUID</param>
        /// <param name="userType">用户类型</param>
        /// <returns></returns>
        public LoginToken GetTokenOnTime(string uuid, int userType)
        {
            if (string.IsNullOrWhiteSpace(uuid))
            {
                return null;
            }
            // The same lookup as GetToken, read straight from the database with no cache.
            var model = FirstOrDefault("where uuid=@0 and userType=@1", uuid, userType);
            if (model == null)
            {
                model = new LoginToken();
                model.createTime = DateTime.Now;
            }

            return model;
        }
        /// <summary>
        /// 删除token
        /// </summary>
        /// <param name="uuid"></param>
        public void RemoveToken(string uuid)
        {
            // Unlike ClearZxToken, exceptions from Delete propagate to the caller.
            Delete("where uuid=@0", uuid);
        }
    }
}
