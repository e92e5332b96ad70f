/*
 * Reads and writes rows of the UsedWorker table through helpers inherited from ServiceBase
 * (Insert, Update, Query, FirstOrDefault, Page, Execute, ExecuteScalar, Save), with a few calls
 * going straight to DbHelper.CurrentDb. Most lookups bind values as @0/@1 parameters. Several
 * methods instead splice caller text (a set clause, where clause, order by, column name or a
 * condition starting with where) directly into the statement, so that text must be complete SQL.
 * The methods share no instance state: each builds one statement and returns a row, list, page,
 * count or sum. RegFromApp chains a lookup, an optional insert and token creation.
 */
using Garletix.Common;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 职人-给用户查询的服务
    /// </summary>
    public class UsedWorkerService : ServiceBase<Model.UsedWorker>
    {
        #region 添加数据
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(Model.UsedWorker model)
        {
            // Hands the model to the inherited Insert unchanged.
            Insert(model);
        }
        #endregion
        #region 修改数据
        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model"></param>
        public void Modify(Model.UsedWorker model)
        {
            // Hands the model to the inherited Update unchanged.
            Update(model);
        }
        #endregion
        /// <summary>
        /// 根据指定的update语句更新部件内容
        /// </summary>
        /// <param name="strWhere"></param>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The argument is placed verbatim after set, so it must be a full assignment list such
            // as "name='x' where id='...'".
            string strSql = string.Format("update [UsedWorker] set {0}", strWhere);
            int i = Execute(strSql);
            // Returns true only when at least one row was affected.
            if (i > 0)
            {
                return true;
            }
            return false;
        }

        #region 删除对象
        /// <summary>
        /// 删除对象
        /// </summary>
        /// <param name="id"></param>
        public bool Remove(string id)
        {
            try
            {
                // The base Delete receives a where fragment with the id bound as @0; any exception
                // it raises is caught and reported as false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;

            }

        }

        #endregion

        #region 自定义方法

        /// <summary>
        /// 获取前多少名的Model集合
        /// </summary>
        /// <param name="count">几条记录</param>
        /// <param name="where">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public List<Model.UsedWorker> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Blank filters fall back to " 1=1 ", which matches every row, and blank ordering
            // falls back to newest id first.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            #region Select
            // For example, count=5 with defaults gives "select top 5 * from [UsedWorker] where 1=1
            // order by id desc".
            string sql = string.Format(@"select top {0} * from [UsedWorker] where {1} order by {2}", count, where, orderBy);
            #endregion
            return Query<Model.UsedWorker>(sql).ToList();
        }

        public int GetPlatformUserVipCount()
        {
            // Counts rows where type is 2 and isVIPUser is 1.
            string sql = "SELECT COUNT(1) FROM [UsedWorker] WHERE type=2 AND isVIPUser=1 ";
            return ExecuteScalar<int>(sql);
        }
        /// <summary>
        /// 删除记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public bool Delete(string ids)
        {
            try
            {
                // Commas separate ids and empty pieces are dropped, so "a,,b," deletes a and b; a
                // null ids string throws here and yields false.
                string[] _ids = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in _ids)
                {
                    // The bool from Remove is not inspected, so once the loop completes the method
                    // returns true even if some ids failed.
                    Remove(item);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 我的推广下级
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Model.UsedWorker> GetMyPartnerList(string userId, int page, int pageSize)
        {
            // The query starts with a where fragment, leaving the select to the helper, and lists
            // direct children (firstParent) newest first.
            string strWhere = " where firstParent=@0 " + "" + " order by createTime desc";
            // Paging goes through DbHelper.CurrentDb.Page, which takes a 1-based page number and
            // pageSize.
            return DbHelper.CurrentDb.Page<Model.UsedWorker>(page, pageSize, strWhere, userId);
        }
        /// <summary>
        /// 他的职人下级
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<Model.UsedWorker> GetHisChildList(string userId)
        {
            string strWhere = " where firstParent=@0 " + "" + " order by createTime desc";
            // Uses the same filter as GetMyPartnerList but returns every matching row without
            // paging.
            return Query<Model.UsedWorker>(strWhere, userId).ToList();
        }
        /// <summary>
        /// 我的推广
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Model.UsedWorker> GetUsedWorker(string id)
        {
            // Matches on shipperid, not on the row id.
            string strWhere = "select * from UsedWorker  where shipperid=@0";
            return Query<Model.UsedWorker>(strWhere, id).ToList();
        }
        /// <summary>
        /// 获取头像的id
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public string GetImgId(string content)
        {
            // Extracts the "/upload..." path from a URL; null means no usable path, and an empty
            // string is returned.
            string imgPath = FormatContent(content);
            // The null-conditional operator yields null when no picture has that path, and the
            // coalesce below turns that into "".
            string imgID = imgPath == null ? "" : new PictureService().GetPictureByPath(imgPath)?.id.ToString();
            return imgID ?? "";
        }

        private string FormatContent(string content)
        {
            try
            {
                // Example: for "a/upload/b.png?v=2", startIndex is 1 and the last '?' is at 14, so
                // the result is "/upload/b.png".
                int startIndex = content.IndexOf("/upload");
                int endIndex = content.LastIndexOf("?");
                // If there is no query string, the path runs to the end of the content.
                if (endIndex < 0) endIndex = content.Length;
                // A missing "/upload" (index -1), a '?' before it, or null content makes Substring
                // or IndexOf throw; the catch turns any of these into null.
                var result = content.Substring(startIndex, endIndex - startIndex);
                return result;
            }
            catch { }

            return null;
        }
        public Model.UsedWorker GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE id=@0", id);
        }
        public Model.UsedWorker GetById2(Guid id)
        {
            // with(nolock) reads without waiting on row locks, so it can return data from
            // uncommitted transactions.
            return FirstOrDefault("SELECT * FROM [UsedWorker]  with(nolock) WHERE id=@0", id);
        }
        public Model.UsedWorker GetNextId(string id)
        {
            // Chooses one random row, other than the given id, with positive lng and ordercount;
            // returns null if none qualifies.
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE id!=@0 and lng>0 and ordercount>0   order by newid()", id);
        }
        public Model.UsedWorker GetBySourceId(string id)
        {
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE sourceid=@0", id);
        }
        public List<Model.UsedWorker> GetByIds(List<Guid> userIds)
        {
            // An empty or null id list returns an empty list without querying.
            if (userIds == null || userIds.Count == 0)
            {
                return new List<Model.UsedWorker>();
            }

            // Each Guid is quoted and comma-joined, for example two ids become 'g1','g2' inside
            // in(...).
            var ids = "'" + string.Join("','", userIds) + "'";
            var sql = "SELECT * FROM [UsedWorker] WHERE id in(" + ids + ")";

            return Query<Model.UsedWorker>(sql).ToList();
        }
        public List<Model.UsedWorker> GetByShareId(string userId)
        {
            // Returns at most 1000 rows whose shareid matches.
            string strWhere = "SELECT top 1000 * FROM [UsedWorker] WHERE shareid=@0";
            return Query<Model.UsedWorker>(strWhere, userId).ToList();
        }

        /// <summary>
        /// 根据用户id和直接上级id获取信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="shareid"></param>
        /// <returns></returns>
        public Model.UsedWorker GetByUidAndShareId(string userid, string shareid)
        {
            // Returns the row only if its direct parent shareid matches as well; top 10 has no
            // effect because only the first row is taken.
            return FirstOrDefault("SELECT top 10 * FROM [UsedWorker] WHERE id=@0 and shareid=@1", userid, shareid);
        }
        /// <summary>
        /// 赋值心跳时间
        /// </summary>
        /// <param name="userId"></param>
        public void SetHearttime(string userId, decimal lng, decimal lat)
        {
            // The timestamp comes from the database server clock (getdate()), and the coordinates
            // are stored with it.
            DbHelper.CurrentDb.Execute(@"update [UsedWorker] set HeartWorkTime=getdate(),lng=@0,lat=@1 where id=@2", lng, lat, userId);
        }

        /// <summary>
        /// 根据名字模糊查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Model.UsedWorker> GetByLikeName(string id)
        {
            // Despite the parameter name, the value is name text matched as a substring anywhere
            // in name; at most 10 rows.
            string strWhere = "SELECT top 10 * FROM [UsedWorker] WHERE name  like '%' +@0 + '%' ";
            return Query<Model.UsedWorker>(strWhere, id).ToList();
        }
        /// <summary>
        /// 根据城市查询
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<Model.UsedWorker> GetByCity(string id)
        {
            // Exact match on city, capped at 10 rows.
            string strWhere = "SELECT top 10 * FROM [UsedWorker] WHERE city=@0";
            return Query<Model.UsedWorker>(strWhere, id).ToList();
        }
        /// <summary>
        /// 根据ID更改技能为空
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int clearSkills(string id)
        {
            string sql = $"update UsedWorker set usedskills='' where id=@0";
            // Returns the affected row count, 0 when no row has the id.
            return DbHelper.CurrentDb.Execute(sql, id);
        }
        /// <summary>
        /// 根据姓名获取工人信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Model.UsedWorker GetByUser(string name)
        {
            // There is no order by, so when several rows share the name, which one comes first is
            // not fixed.
            return FirstOrDefault("SELECT top 100 * FROM [UsedWorker] WHERE name=@0", name);
        }

        public Model.UsedWorker GetByUserAndType(string name, int type)
        {
            // Same as GetByUser with an extra filter on type.
            return FirstOrDefault("SELECT top 100 * FROM [UsedWorker] WHERE name=@0 and type=@1", name, type);
        }
        /// <summary>
        /// 根据电话获取信息
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public Model.UsedWorker GetByTel(string tel)
        {
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE tel=@0 ", tel);
        }
        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="tel"></param>
        /// <param name="shipperId"></param>
        /// <returns></returns>
        public Model.UsedWorker GetByTelAndShipper(string tel, string shipperId)
        {
            // Requires both the phone and the shipperId to match the same row.
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE tel=@0 and shipperId=@1", tel, shipperId);
        }
        /// <summary>
        /// 从app端，注册或者登录
        /// </summary>
        /// <param name="tel"></param>
        /// <returns></returns>
        public Model.LoginToken RegFromApp(string tel)
        {
            // Both lookups query the same table by phone; the row is inserted only when both come
            // back empty.
            var shipper = GetByTel(tel);

            var worker = new UsedWorkerService().GetByTel(tel);
            if (shipper == null)
            {
                if (worker != null)
                {
                }
                else
                {
                    // The new row carries only tel and createTime; other columns take their
                    // database defaults.
                    Insert(new Model.UsedWorker { tel = tel, createTime = DateTime.Now });
                }

                // Re-reads the row so that shipper.id reflects the stored value before the token
                // is created.
                shipper = GetByTel(tel);
            }

            //生成token
            var loginToken = AppService.LoginTokenService.AddToken(shipper.id.ToString(), 1);

            // The token is created from the row id with the fixed second argument 1.
            return loginToken;
        }

        /// <summary>
        /// 根据某个条件确认信息
        /// </summary>
        /// <param name="field"></param>
        /// <param name="content"></param>
        /// <param name="id"></param>
        public bool GetByWhere(string field, string content, Guid id)
        {
            // field is inserted as a column name, so it must be a real column; the query looks for
            // another row (different id) holding the same value.
            string strWhere = $"SELECT * FROM [UsedWorker] WHERE {field} =@0  and id !=@1";
            if (FirstOrDefault(strWhere, content, id) == null)
            {
                // True means no other row has the value, which makes this usable as a uniqueness
                // check before saving.
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// 根据某个条件确认信息
        /// </summary>
        /// <param name="field"></param>
        /// <param name="content"></param>
        /// <param name="id"></param>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            // Unlike GetByWhere, this checks the row with the given id itself; true means that row
            // does not hold the value.
            string strWhere = $"SELECT * FROM [UsedWorker] WHERE {field} =@0  and id =@1";
            if (FirstOrDefault(strWhere, content, id) == null)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        #endregion

        private static object lockPayOrderObject = new object();

        private static object lockBuyDiscountObject = new object();


        /// <summary>
        /// 分页数据
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="page">页码</param>
        /// <param name="_strWhere">查询条件</param>
        /// <param name="_orderby">排序条件</param>
        /// <returns></returns>
        public Page<Model.UsedWorker> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            // Blank filter and ordering default to all rows and newest id first, as in GetTopList.
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            Page<Model.UsedWorker> orderList = Page(page, pageSize, string.Format(@"select * from UsedWorker where {0} order by {1}", _strWhere, _orderby));
            // TotalItems counts every matching row, not just the current page.
            totalCount = orderList.TotalItems;
            return orderList;
        }

        public int GetUserCountByDay(int days, string con)
        {
            // con must begin with a where clause because " and ..." is appended; days=0 selects
            // rows created today and 1 selects yesterday, counted in calendar-day boundaries.
            string sql = "select count(1) from UsedWorker " + con + " and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<int>(sql);
        }

        public decimal GetUserAmountByDay(int days, string con)
        {
            // The inner select limits users by con; createTime and the day filter apply to the
            // WorkerVIPSettingCorrelation rows, summing their amount.
            string sql = "select sum(amount) from WorkerVIPSettingCorrelation where userid in( select id from UsedWorker " + con + ") and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<decimal>(sql);
        }
        public int GetUserCountByDate(int days, string con)
        {
            // Counts rows matching con with no date filter; days does not enter the SQL.
            string sql = "select count(1) from UsedWorker " + con + " ";
            return ExecuteScalar<int>(sql);
        }

        public decimal GetUserAmountByDate(int days, string con)
        {
            // Sums amount over all correlation rows of the users selected by con, across all
            // dates.
            string sql = "select sum(amount) from WorkerVIPSettingCorrelation where userid in( select id from UsedWorker " + con + ") ";
            return ExecuteScalar<decimal>(sql);
        }

        public int GetVipCountByDays(int days, string con)
        {
            // Same as GetUserCountByDay but only rows with isvipuser=1.
            string sql = "select count(1) from UsedWorker " + con + " and isvipuser=1 and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<int>(sql);
        }

        public List<Model.ShortDateCount> GetEveryDayVipCount(string con)
        {
            // Style 120 cut to varchar(10) leaves yyyy-mm-dd, so rows are grouped per calendar day
            // in ascending order; only users with a WorkerVIPSettingCorrelation row are counted.
            string sql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt   from UsedWorker " + con + " and  id in(select userid from WorkerVIPSettingCorrelation)  group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";
            return Query<Model.ShortDateCount>(sql).ToList();
        }

        public List<Model.ShortDateCount> GetEveryDayUserCount(string con)
        {
            // Per-day counts of all rows matching con, with con required to start with a where
            // clause.
            string sql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt   from UsedWorker " + con + "   group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";
            return Query<Model.ShortDateCount>(sql).ToList();
        }

        public List<Model.ShortDateCount> GetEveryStatusCount(string con)
        {
            // Labels baseInfoStatus 1, 2 and 3 and gives one shared label to every other value;
            // grouping is by the raw status, so 0 and NULL appear as separate rows with the same
            // label. The table alias b lets con refer to b columns.
            string sql = "select  (case when baseInfoStatus=1 then '已认证' when baseInfoStatus=2 then '未通过' when baseInfoStatus=3 then '审核中' ELSE '未提交认证' end) as curDate,COUNT(1) cnt from UsedWorker b " + con + " group by baseInfoStatus order by cnt desc";
            return Query<Model.ShortDateCount>(sql).ToList();
        }

        public List<Model.ShortDateCount> GetEveryDayWorkerCount(string con)
        {
            // Per-day counts of rows with baseinfostatus=1.
            string sql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt   from UsedWorker " + con + " and baseinfostatus=1  group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";
            return Query<Model.ShortDateCount>(sql).ToList();
        }

        /// <summary>
        /// 获取用户数量
        /// </summary>
        /// <param name="condition">
        /// 查询条件
        /// </param>
        /// <returns></returns>
        public int GetUserCount(string condition)
        {
            // condition goes straight after the table name, so it must include where, or be empty
            // to count all rows.
            string sql = "select count(1) from UsedWorker " + condition;
            return ExecuteScalar<int>(sql);
        }

        /// <summary>
        /// 获取商家的邀请合伙人数量
        /// </summary>
        /// <param name="shipperid"></param>
        /// <returns></returns>

        public int GetDayIniviteCountByShipperID(string shipperid)
        {
            // Counts every row with this shipperid, with no date filter.
            string sql = "select count(1) from UsedWorker where shipperid=@0 ";
            return ExecuteScalar<int>(sql, shipperid);
        }

        /// <summary>
        /// 修改注册手机号
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tel"></param>
        public void ChangeTel(string userId, string tel)
        {
            //修改手机号
            Model.UsedWorker userModel = GetById(userId);
            // The phone must be unused by every row, including the user's own, otherwise an
            // exception is thrown before anything is saved.
            Model.UsedWorker checkModel = GetByTel(tel);
            if (checkModel != null)
            {
                throw new Exception("手机号已注册");
            }

            userModel.tel = tel;
            // Persists the whole model through the inherited Save.
            Save(userModel);
        }

        /// <summary>
        /// Holds a date string paired with an amount.
        /// </summary>
        public class PartnerSingleMapOutput
        {
            public string dateStr { get; set; }
            public decimal dateAmount { get; set; }
        }

        /// <summary>
        /// Holds a single mobile number.
        /// </summary>
        public class GetMobileResultDTO
        {
            public string Mobile { get; set; }
        }

        /// <summary>
        /// 根据第三方ID查询用户
        /// </summary>
        /// <param name="thirdPartyId"></param>
        /// <returns></returns>
        public Model.UsedWorker GetByThirdPartyId(string thirdPartyId, int loginType)
        {
            string strWhere = "SELECT * FROM [UsedWorker] WHERE openid_wx=@0";
            // loginType 2 matches openid_zfb and 3 matches openid_apple; any other value,
            // including 1, matches openid_wx.
            if (loginType == 2)
            {
                strWhere = "SELECT * FROM [UsedWorker] WHERE openid_zfb=@0";
            }
            else if (loginType == 3)
            {
                strWhere = "SELECT * FROM [UsedWorker] WHERE openid_apple=@0";
            }

            return FirstOrDefault(strWhere, thirdPartyId);
        }

        /// <summary>
        /// 获取用户
        /// </summary>
        /// <param name="workerId"></param>
        /// <returns></returns>
        public List<Model.UsedWorker> GetWorkerList(string workerId)
        {
            // The where fragment leaves the select to the helper and returns the rows whose id
            // matches, as a list.
            string strWhere = " where id=@0";
            List<Model.UsedWorker> list = Query<Model.UsedWorker>(strWhere, workerId).ToList();
            return list;
        }
        public void ReadSchoolMsg(string userId)
        {
            // Records when the school messages were last read, using the database server time.
            DbHelper.CurrentDb.Execute(@"update [UsedWorker] set schoolTime=getdate() where id=@0",userId);
        }

        public int GetCityWorkerCount(string cityname,int carType )
        {
            string strWhere = " select count(1) from [UsedWorker] where city=@0 and workerType=@1 ";
            // carType is compared against the workerType column.
            return ExecuteScalar<int>(strWhere,cityname,carType);
        }
        /// <summary>
        /// 根据用户名不考虑type获取信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Model.UsedWorker GetByUserAndType(string name)
        {
            // An overload that drops the type filter; the first matching row by name is returned.
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE name=@0 ", name);
        }
        public Model.UsedWorker GetByUniqCode(string uniqCode)
        {
            // Returns the row with this uniqCode, or null.
            return FirstOrDefault("SELECT * FROM [UsedWorker] WHERE uniqCode=@0", uniqCode);
        }
    }
}
