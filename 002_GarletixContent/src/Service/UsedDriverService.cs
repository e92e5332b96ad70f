/*
 * Reads, writes and aggregates rows of the UsedDriver table for the driver/user accounts, on top
 * of the generic ServiceBase<UsedDriver> data access. Most methods build one SQL statement and run
 * it through the base helpers (Query, FirstOrDefault, ExecuteScalar, Execute, Page) or
 * DbHelper.CurrentDb; several splice caller-supplied where, order-by or condition text into the
 * SQL verbatim. Lookups by tel, name, id or third-party id feed registration (RegFromApp, which
 * issues a login token) and phone changes (ChangeTel). The statistics methods return counts, sums
 * and ShortDateCount series for charts.
 */
using Aliyun.Acs.Dyplsapi.Model.V20170525;
using AlipaySDKNet.Business;
using AlipaySDKNet.Enum;
using AlipaySDKNet.Model;
using log4net;
using Newtonsoft.Json;
using ThoughtWorks.QRCode.Codec;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using static Garletix.Content.Service.CarService;
using static Garletix.Content.Service.UsedDriverService;

namespace Garletix.Content.Service
{
    public class UsedDriverService : ServiceBase<UsedDriver>
    {
        /// <summary>
        /// Static, so one lock object is shared by every instance of the service in the process.
        /// </summary>
        static object lockPayOrderObject = new object();


        /// <summary>
        /// Also static and shared by all instances, separate from lockPayOrderObject, so work
        /// locked on one does not block work locked on the other.
        /// </summary>
        static object lockBuyDiscountObject = new object();






        public void Add(UsedDriver model)
        {
            base.Insert(model);
        }

        public void Modify(UsedDriver model)
        {
            base.Update(model);
        }

        /// <summary>
        /// The text goes right after "set", so callers pass the column assignments plus any where
        /// clause. Returns true only when at least one row was affected.
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sql = @"update [UsedDriver] set {0}";
            var count = Execute(string.Format(sql, strWhere));
            return count > 0;
        }

        /// <summary>
        /// Any exception from the delete is swallowed and reported as false.
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                Delete("where id=@0", id);
                return true;
            }
            catch
            { return false; }
           
        }

        /// <summary>
        /// An empty where becomes " 1=1 " (all rows) and an empty orderBy becomes " id desc ". Both
        /// are inserted into the SQL as given.
        /// </summary>
        public List<UsedDriver> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format("select top {0} * from [UsedDriver] where {1} order by {2}", count, where, orderBy);
            return Query<UsedDriver>(sql).ToList();
        }

        /// <summary>
        /// Counts rows that have both type=2 and isVIPUser=1.
        /// </summary>
        public int GetPlatformUserVipCount()
        {
            var sql = $"SELECT COUNT(1) FROM [UsedDriver] WHERE type=2 AND isVIPUser=1 ";
            return ExecuteScalar<int>(sql);
        }

        /// <summary>
        /// Splits on commas and drops empty entries, so "a,,b" deletes "a" then "b". Remove catches
        /// its own errors, so one bad id does not stop the rest. A null ids throws in Split and
        /// returns false.
        /// </summary>
        public bool Delete(string ids)
        {
            try
            {
                var strs = ids.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var str in strs)
                {
                    Remove(str);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Pairs a date label with an amount.
        /// </summary>
        public class PartnerSingleMapOutput
        {
            public string dateStr { get; set; }
            public decimal dateAmount { get; set; }
        }
        /// <summary>
        /// The fragment carries its own order by, so pages come out newest first among rows whose
        /// firstParent equals userId.
        /// </summary>
        public Page<UsedDriver> GetMyPartnerList(string userId, int page, int pageSize)
        {
            string where = " where firstParent=@0  order by createTime desc";

            return DbHelper.CurrentDb.Page<UsedDriver>(page, pageSize, where, new object[] { userId });
        }

        /// <summary>
        /// Same firstParent filter and ordering as GetMyPartnerList, but returns every match
        /// unpaged.
        /// </summary>
        public List<UsedDriver> GetHisChildList(string userId)
        {
            
            string where = " where firstParent=@0  order by createTime desc";

            return Query<UsedDriver>(where, userId).ToList();
        }
        public List<UsedDriver> GetUsedDriver(string id)
        {
           
            string where = "select * from UsedDriver  where shipperid=@0";

            return Query<UsedDriver>(where, id).ToList();
        }
        /// <summary>
        /// Returns the picture id as text, or "" when no path can be cut out of content or no
        /// picture has that path.
        /// </summary>
        public string GetImgId(string content)
        {
            var pth = FormatContent(content);
            if (pth == null)
            {
                return "";
            }
            return new PictureService().GetPictureByPath(pth)?.id.ToString() ?? "";
        }
        string FormatContent(string content)
        {
            try
            { 
        int pos1 = content.IndexOf("/upload");
        int pos2 = content.LastIndexOf("?");
        if (pos2 < 0) pos2 = content.Length;
        return content.Substring(pos1, pos2 - pos1);
            }
            catch
            {
                return null;
            }
        }
        public UsedDriver GetById(string id)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE id=@0";
            return FirstOrDefault(sql, id);
        }


        /// <summary>
        /// Same lookup as GetById, but with the SQL Server nolock hint, which reads without taking
        /// shared locks and can see uncommitted data.
        /// </summary>
        public UsedDriver GetById2(Guid id)
        {
            var sql = $"SELECT * FROM [UsedDriver]  with(nolock) WHERE id=@0";
            return FirstOrDefault(sql, id);
        }
        /// <summary>
        /// order by newid() shuffles the rows, so this returns a random other row that has positive
        /// lng and ordercount.
        /// </summary>
        public UsedDriver GetNextId(string id)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE id!=@0 and lng>0 and ordercount>0   order by newid()";
            return FirstOrDefault(sql, id);
        }
        public UsedDriver GetBySourceId(string id)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE sourceid=@0";
            return FirstOrDefault(sql, id);
        }
        /// <summary>
        /// Returns an empty list without querying when there are no ids. Otherwise the Guids are
        /// quoted into an in-list, for example two ids become 'g1','g2'.
        /// </summary>
        public List<UsedDriver> GetByIds(List<Guid> userIds)
        {
            if (userIds == null || userIds.Count == 0)
            {
                return new List<UsedDriver>();
            }
            var ids = "'" + string.Join("','", userIds) + "'";
            var sql = $"SELECT * FROM [UsedDriver] WHERE id in(" + ids + ")";
            return Query<UsedDriver>(sql).ToList();
        }
        /// <summary>
        /// Returns at most 1000 rows.
        /// </summary>
        public List<UsedDriver> GetByShareId(string userId)
        {
            var sql = $"SELECT top 1000 * FROM [UsedDriver] WHERE shareid=@0";
            return Query<UsedDriver>(sql, userId).ToList();
        }
        /// <summary>
        /// top 10 only limits the query. FirstOrDefault still returns one row or null.
        /// </summary>
        public UsedDriver GetByUidAndShareId(string userid, string shareid)
        {
            var sql = $"SELECT top 10 * FROM [UsedDriver] WHERE id=@0 and shareid=@1";
            return FirstOrDefault(sql, userid, shareid);
        }


        /// <summary>
        /// Stamps HeartWorkTime with the database server's clock rather than the application's.
        /// </summary>
        public void SetHearttime(string userId, decimal lng, decimal lat)
        {
            DbHelper.CurrentDb.Execute("update [UsedDriver] set HeartWorkTime=getdate(),lng=@0,lat=@1 where id=@2", lng, lat, userId);
        }
        /// <summary>
        /// The parameter is the search text. It matches anywhere inside name, and at most 10 rows
        /// come back.
        /// </summary>
        public List<UsedDriver> GetByLikeName(string id)
        {
            var sql = $"SELECT top 10 * FROM [UsedDriver] WHERE name  like '%' +@0 + '%' ";
            return Query<UsedDriver>(sql, id).ToList();
        }

        public List<UsedDriver> GetByCity(string id)
        {
            var sql = $"SELECT top 10 * FROM [UsedDriver] WHERE city=@0";
            return Query<UsedDriver>(sql, id).ToList();
        }

        /// <summary>
        /// Returns the number of rows updated, 0 when no row has that id.
        /// </summary>
        public int clearSkills(string id)
        {
            var sql = $"update UsedDriver set usedskills='' where id=@0";
            return DbHelper.CurrentDb.Execute(sql, id); ;
        }
        public UsedDriver GetByUser(string name)
        {
            var sql = $"SELECT top 100 * FROM [UsedDriver] WHERE name=@0";
            return FirstOrDefault(sql, name);
        }

        public UsedDriver GetByUserAndType(string name, int type)
        {
            var sql = $"SELECT top 100 * FROM [UsedDriver] WHERE name=@0 and type=@1";
            return FirstOrDefault(sql, name, type);
        }

        public UsedDriver GetByTel(string tel)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE tel=@0 ";
            return FirstOrDefault(sql, tel);
        }

        public UsedDriver GetByTelAndShipper(string tel, string shipperId)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE tel=@0 and shipperId=@1";
            return FirstOrDefault(sql, tel, shipperId);
        }

        /// <summary>
        /// APP 用户注册
        /// </summary>
        /// <param name="tel">手机号</param>
        /// <returns></returns>
        public LoginToken RegFromApp(string tel)
        {
            var model = GetByTel(tel);

            UsedDriver oldUser = new UsedDriverService().GetByTel(tel);


            if (model == null)
            {
                if (oldUser != null)
                {

                }
                else
                {
                    Insert(new UsedDriver { tel = tel, createTime = DateTime.Now });
                }
                model = GetByTel(tel);
            }
            //生成登录Token
            var result = AppService.LoginTokenService.AddToken(model.id.ToString(), (int)ApplyType.WorkerUser);
            return result;

        }


        /// <summary>
        /// 验证用户名是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool GetByWhere(string field, string content, Guid id)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE {field} =@0  and id !=@1";
            return FirstOrDefault(sql, content, id) != null ? false : true;
        }


        /// <summary>
        /// 验证用户名是否存在
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool GetByWhereBondStatus(string field, string content, Guid id)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE {field} =@0  and id =@1";
            return FirstOrDefault(sql, content, id) != null ? false : true;
        }
        /// <summary>
        /// 获取用户列表
        /// </summary>
        /// <param name="_pagePara">分页类</param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public Page<UsedDriver> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            var p = base.Page(page, pageSize, string.Format("select * from UsedDriver where {0} order by {1}", _strWhere, _orderby));
            totalCount = p.TotalItems;
            return p;
        }
        /// <summary>
        /// 根据天数获取用户数量
        /// </summary>
        /// <returns></returns>
        public int GetUserCountByDay(int days, string con)
        {
            var sql = "select count(1) from UsedDriver " + con + " and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<int>(sql);
        }
        /// <summary>
        /// Sums amount over the correlation rows of users matching con. The DATEDIFF sits outside
        /// the subquery, so the day filter applies to the correlation rows' createTime.
        /// </summary>
        public decimal GetUserAmountByDay(int days, string con)
        {
            var sql = "select sum(amount) from WorkerVIPSettingCorrelation where userid in( select id from UsedDriver " + con + ") and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<decimal>(sql);
        }


        /// <summary>
        /// Filtering comes entirely from con; the statement uses no date logic.
        /// </summary>
        public int GetUserCountByDate(int days, string con)
        {
            var sql = "select count(1) from UsedDriver " + con + " ";
            return ExecuteScalar<int>(sql);
        }
        /// <summary>
        /// Sums correlation amounts for users matching con, with no date filter in the SQL.
        /// </summary>
        public decimal GetUserAmountByDate(int days, string con)
        {
            var sql = "select sum(amount) from WorkerVIPSettingCorrelation where userid in( select id from UsedDriver " + con + ") ";
            return ExecuteScalar<decimal>(sql);
        }
        /// <summary>
        /// Like GetUserCountByDay, but counts only rows with isvipuser=1.
        /// </summary>
        public int GetVipCountByDays(int days, string con)
        {
            var sql = "select count(1) from UsedDriver " + con + " and isvipuser=1 and DATEDIFF(DAY,createTime,GETDATE())=" + days;
            return ExecuteScalar<int>(sql);
        }
        /// <summary>
        /// 折线图
        /// </summary>
        /// <returns></returns>
        public List<ShortDateCount> GetEveryDayVipCount(string con)
        {
            var sql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt " +
                "  from UsedDriver " + con + " and  id in(select userid from WorkerVIPSettingCorrelation)" +
                             "  group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";
            return Query<ShortDateCount>(sql).ToList();
        }
        /// <summary>
        /// Same daily grouping as GetEveryDayVipCount, but over all users matching con.
        /// </summary>
        public List<ShortDateCount> GetEveryDayUserCount(string con)
        {
            var sql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt " +
                "  from UsedDriver " + con + "   group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";
            return Query<ShortDateCount>(sql).ToList();
        }
       

        /// <summary>
        /// Maps baseInfoStatus 1, 2 and 3 to labels and everything else to a fourth label, returned
        /// in curDate. Grouping is by the raw status, so different unmapped values produce separate
        /// rows with the same label. con can reference the alias b.
        /// </summary>
        public List<ShortDateCount> GetEveryStatusCount(string con)
        {
            var sql = "select  (case when baseInfoStatus=1 then '已认证' when baseInfoStatus=2 then '未通过' when baseInfoStatus=3 then '审核中' ELSE '未提交认证' end) as curDate,COUNT(1) cnt from UsedDriver b "+ 
                con + " group by baseInfoStatus order by cnt desc";
            return Query<ShortDateCount>(sql).ToList();
        }
        /// <summary>
        /// Daily series limited to rows with baseinfostatus=1.
        /// </summary>
        public List<ShortDateCount> GetEveryDayWorkerCount(string con)
        {
            var sql = "select CONVERT(varchar(10),createTime,120) AS curDate,count(id) cnt " +
                "  from UsedDriver " + con + " and baseinfostatus=1  group by CONVERT(varchar(10),createTime,120)  order by curDate asc ";
            return Query<ShortDateCount>(sql).ToList();
        }

        /// <summary>
        /// condition follows the table name directly, so it must include "where" to filter.
        /// </summary>
        public int GetUserCount(string condition)
        {
            var sex = "select count(1) from UsedDriver " + condition;
            return ExecuteScalar<int>(sex);
        }
        //获取司机邀请人数
        public int GetDayIniviteCountByShipperID(string shipperid)
        {
            var sql = "select count(1) from UsedDriver where shipperid=@0 ";
            return ExecuteScalar<int>(sql, shipperid);
        }
        /// <summary>
        /// 修改手机号
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="tel"></param>
        public void ChangeTel(string userId, string tel)
        {
            var tuser = GetById(userId);
            var exUser = GetByTel(tel);
            if (exUser != null)
            {
                throw new Exception("手机号已注册");
            }
            tuser.tel = tel;
            Save(tuser);
        }
        /// <summary>
        /// 通过第三方登录数据查询是否有对应账号
        /// </summary>
        /// <param name="thirdPartyId"></param>
        /// <param name="loginType"></param>
        /// <returns></returns>
        public UsedDriver GetByThirdPartyId(string thirdPartyId, int loginType)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE openid_wx=@0";
            if (loginType == (int)LoginType.Alipay)//支付宝
            {
                sql = $"SELECT * FROM [UsedDriver] WHERE openid_zfb=@0";
            }
            else if (loginType == (int)LoginType.Apple)
            {
                sql = $"SELECT * FROM [UsedDriver] WHERE openid_apple=@0";
            }
            return FirstOrDefault(sql, thirdPartyId);
        }
        /// <summary>
        /// 获取司机信息
        /// </summary>
        /// <param name="keyword"></param>
        /// <returns></returns>
        public List<UsedDriver> GetWorkerList(string workerId)
        {
            var sql = $" where id=@0";
            List<UsedDriver> list = Query<UsedDriver>(sql, workerId).ToList();
            return list;
        }

        /// <summary>
        /// Stamps schoolTime with the database server's time.
        /// </summary>
        public void ReadSchoolMsg(string userId)
        {
            DbHelper.CurrentDb.Execute($"update [UsedDriver] set schoolTime=getdate() where id=@0", userId);
        }


        //获取城市司机数量
        public int GetCityWorkerCount(string cityname, int carType)
        {
            var sql = $" select count(1) from [UsedDriver] where city=@0 and workerType=@1 ";
            return ExecuteScalar<int>(sql, cityname, carType);
        }

        /// <summary>
        /// Overload of GetByUserAndType that ignores type and returns the first row with this name.
        /// </summary>
        public UsedDriver GetByUserAndType(string name)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE name=@0 ";
            return FirstOrDefault(sql, name);
        }

        public UsedDriver GetByUniqCode(string uniqCode)
        {
            var sql = $"SELECT * FROM [UsedDriver] WHERE uniqCode=@0";
            return FirstOrDefault(sql, uniqCode);
        }

        /// <summary>
        /// Carries a single Mobile value.
        /// </summary>
        public class GetMobileResultDTO
        {
            /// <summary>
            /// 隐私号码
            /// </summary>
            public string Mobile { get; set; }
        }
    }


}
