/*
 * Reads and writes VideoRecord rows through the ServiceBase helpers and DbHelper.CurrentDb,
 * passing values as positional @0, @1… parameters. The two dictionary-driven queries add one
 * clause per condition and keep a running index, so each placeholder number matches the position
 * of its value in the parameter list. In both, the caller's orderby text is appended after the
 * filters. AddGongfu checks the applicant and their VIP settings, then uses GetModelByUserId to
 * refuse a second record for the same business id and type before inserting. GetTotalAmountAsSo
 * reads the WorkClothesOrder table rather than VideoRecord.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;
using ThoughtWorks.QRCode.Codec;
using static Garletix.Common.DTEnum;
using System.Linq.Expressions;
using log4net;
using WxPayAPI;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 视频领取记录表服务
    /// </summary>
    public class VideoRecordService : ServiceBase<VideoRecord>
    {
        #region 客户端老的代码

        /// <summary>
        /// 同城视频显示类型
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<VideoRecord> GetCityPhotoTypeList(string city)
        {
            // Keeps only open rows whose areas text contains the city or the fixed second pattern,
            // sorted by sortid ascending. For example, city "X" matches areas "A,X,B".
            var wheresql = @" where isopen=1 and (areas like '%'+@0+'%' or areas like '%全国%') order by sortid asc ";
            IEnumerable<VideoRecord> list = Query<VideoRecord>(wheresql, city);
            return list.ToList();
        }

        public Page<VideoRecord> GetVideoList(string userId, int page, int pageSize)
        {
            // Returns one page of a single business id's records, newest first. Paging and the
            // total count come from DbHelper.CurrentDb.Page.
            var wheresql = @" where businessId=@0  order by createTime desc";
            return DbHelper.CurrentDb.Page<VideoRecord>(page, pageSize, wheresql, userId);
        }


        /// <summary>
        /// 根据查询条件取出当前类的实体集(导出excel使用)
        /// </summary>
        /// <param name="conditions">查询条件</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public List<VideoRecord> GetAllRecordList(Dictionary<string, string> conditions, string orderby)
        {
            // The "1=1" lets every added clause begin with AND. With no conditions, only the
            // orderby text follows it.
            var wheresql = @" WHERE 1=1 ";
            var parmsList = new List<object>();
            if (conditions.Count > 0)
            {
                // index always equals the number of values already in parmsList. Each appended @n
                // must be followed by exactly one Add, or later placeholders point at the wrong
                // values.
                var index = 0;
                foreach (var condition in conditions)
                {
                    //常规条件
                    switch (condition.Key.ToLower())
                    {
                        // The start bound is inclusive and is passed on as the raw string.
                        case "star":
                            var star = condition.Value;
                            wheresql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parmsList.Add(star);
                            break;
                        case "end":
                            var end = condition.Value;
                            wheresql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            // The end date is moved forward one day so the whole end day matches.
                            // An end of day D becomes D+1 at midnight, so a record at 18:00 on D
                            // still passes. Text that DateTime.Parse cannot read throws
                            // FormatException.
                            parmsList.Add(DateTime.Parse(end).AddDays(1));
                            break;
                        default:
                            // Any other key becomes an equality test on a column of that name.
                            // Keys with an empty value add nothing and use no index.
                            if (!String.IsNullOrEmpty(condition.Value))
                            {
                                wheresql += string.Format(" AND {0}=@{1} ", condition.Key, index);
                                index++;
                                parmsList.Add(condition.Value);
                            }
                            break;
                    }

                }
            }
            // orderby is appended as given, so it must begin with a space and ORDER BY, or be
            // empty.
            wheresql += orderby;
            return Query<VideoRecord>(wheresql, parmsList.ToArray()).ToList();
        }


        /// <summary>
        /// 申请工服
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="userType"></param>
        /// <param name="receiveName"></param>
        /// <param name="detailAddr"></param>
        /// <param name="receiveTel"></param>
        /// <param name="orderNo"></param>
        /// <param name="dressSize"></param>
        /// <param name="remark"></param>
        public void AddGongfu(string userId, UserType userType, string receiveName, string detailAddr, string receiveTel, string orderNo, string dressSize, string remark)
        {
            // A blank address is rejected before any database lookup.
            if (string.IsNullOrWhiteSpace(detailAddr))
                throw new BybExecptionExt("地址不能为空");
            
            var tel = receiveTel;
            // The default of 2 stays when userType is neither Client nor Driver. In that case no
            // user or VIP check runs.
            var businessType = 2;//1下单用户 2会员 3司机 4代理
            var receiver = receiveName;
            var num = 0;
            if (userType == UserType.Client)
            {
                var user = new UserBusinessService().GetById(userId);
                if (user == null)
                    throw new BybExecptionExt("用户不存在");
    
                businessType = (int)UserType.Client;
                // num holds the client's VIP setting count. An empty list throws before any record
                // is written.
                var vipList = new UserVIPSettingCorrelationService().GetVIPSettingByUserId(userId);
                num = vipList.Count;
                if (!vipList.Any())
                    throw new BybExecptionExt("请购买会员后提交");
            }
            else if (userType == UserType.Driver)
            {
                var driver = new UserWorkerService().GetById(userId);
                if (driver == null)
                    throw new BybExecptionExt("工人不存在");
                businessType = (int)UserType.Driver;
        
                // The same membership rule applies to workers, using the worker VIP settings.
                var driverVipList = new WorkerVIPSettingCorrelationService().GetVIPSettingByUserId(userId);
                num = driverVipList.Count;
                //获取申请者会员会员费
                if (!driverVipList.Any())
                    throw new BybExecptionExt("请购买会员后提交");
            }
            
            //验证处理申请领取会员费申请记录
            var vrModel = new VideoRecordService().GetModelByUserId(userId, businessType);
            // An existing record with this business id and type blocks a new one, so each id and
            // type pair gets one application through this path.
            if (vrModel != null)
                throw new BybExecptionExt("您已经申请过工服");
            
            //添加申请记录
            var videoRecord = new VideoRecord();

            videoRecord.UserType = businessType;
            // Guid.Parse throws FormatException when userId is not a GUID. For clients and workers
            // the lookups above have already run by then.
            videoRecord.BusinessId = Guid.Parse(userId);
            videoRecord.CreateTime = DateTime.Now;
   
            videoRecord.Remark = remark;
        

            Insert(videoRecord);

        }
        #endregion

        /// <summary>
        /// 根据Id获取实体
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public VideoRecord GetModel(Guid id)
        {
            var model = FirstOrDefault("where id=@0", id);
            return model;
        }

        /// <summary>
        /// 根据单号获取实体
        /// </summary>
        /// <param name="orderno">单号</param>
        /// <returns></returns>
        public VideoRecord GetModelByOrderno(string orderno)
        {
            var model = FirstOrDefault("where orderno=@0", orderno);
            return model;
        }

        /// <summary>
        /// 根据userid获取实体
        /// </summary>
        /// <param name="userid">userid</param>
        /// <returns></returns>
        public VideoRecord GetModelByUserId(string userid,int usertype)
        {
            // Both businessId and usertype must match. Returns the first matching row, or null.
            var model = FirstOrDefault("where businessId=@0 and usertype=@1", userid,usertype);
            return model;
        }
        /// <summary>
        /// 根据userid获取数量
        /// </summary>
        /// <param name="userid">userid</param>
        /// <returns></returns>
        public int GetCountByUserId(string userid,int usertype)
        {
            const string sqlText = @"select count(*) from [VideoRecord] where businessId=@0 and usertype=@1 ";
            // Counts the records for a business id and type pair, using the same filter as
            // GetModelByUserId.
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sqlText, userid,usertype);
            return count;
        }
        /// <summary>
        /// 获取查询条件下的会员总支出
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        public decimal GetTotalAmountAsSo(Dictionary<string, string> query)
        {
            // The range query runs only when both star and end are present. If only star is given,
            // for example, the unfiltered Status=1 total is returned.
            if (query.Count > 0)
            {
                var star = query.ContainsKey("star") ? query["star"] : null;
                var end = query.ContainsKey("end") ? query["end"] : null;
                if (star != null && end != null)
                {
                    // Both bounds are exclusive here, unlike the inclusive createTime bounds used
                    // by the two filter methods.
                    const string sqlText = @"select sum(amount) from WorkClothesOrder where Status=1 and createtime>@0 and createtime<@1";
                    return ExecuteScalar<decimal>(sqlText, star, end);
                }
                else
                {
                    const string sqlText = @"select sum(amount) from WorkClothesOrder where Status=1";
                    return ExecuteScalar<decimal>(sqlText);
                }
            }
            else
            {
                const string sqlText = @"select sum(amount) from WorkClothesOrder where Status=1";
                return ExecuteScalar<decimal>(sqlText);
            }
        }

        /// <summary>
        /// 判断单号是否重复
        /// </summary>
        /// <param name="orderno">单号</param>
        /// <returns></returns>
        public bool IsRepeat(string orderno)
        {
            const string sqlText = @"select count(*) from [VideoRecord] where orderno=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sqlText, orderno);
            // True when at least one record already carries this order number.
            return count > 0;
        }

        /// <summary>
        /// 数据检索（分页）
        /// </summary>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="conditions">查询条件</param>
        /// <returns></returns>
        public Page<VideoRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {

            // Uses the same placeholder-index scheme as GetAllRecordList. The default case
            // differs: it does a substring match instead of an equality test.
            var wheresql = @" WHERE 1=1 ";
            var parmsList = new List<object>();
            if (conditions.Count > 0)
            {
                var index = 0;
                foreach (var condition in conditions)
                {
                    //常规条件
                    switch (condition.Key.ToLower())
                    {
                        case "keywords":
                            if (!String.IsNullOrEmpty(condition.Value))
                            {
                                // One placeholder is used three times, so only one value is added
                                // and index rises by one. For example, "138" matches the name,
                                // address or phone text.
                                wheresql += string.Format(" AND (receivename like '%'+@{0}+'%' OR detailaddr like '%'+@{0}+'%' OR receivetel like '%'+@{0}+'%')",
                                    index);
                                index++;
                                parmsList.Add(condition.Value);
                            }
                            break;
                        case "star":
                            var star = condition.Value;
                            wheresql += string.Format(" AND createTime>=@{0}", index);
                            index++;
                            parmsList.Add(star);
                            break;
                            case "gettype":
                                   // Unlike keywords and the default case, gettype adds its clause
                                   // and a parameter even when the value is empty.
                                   wheresql += string.Format(" AND gettype=@{0}", index);
                                index++;
                                parmsList.Add(condition.Value);
                               break;
                        case "end":
                            var end = condition.Value;
                            wheresql += string.Format(" AND createTime<=@{0}", index);
                            index++;
                            // The end value is used as given, without the one-day shift that
                            // GetAllRecordList applies.
                            parmsList.Add(end);
                            break;
                        default:
                            if (!String.IsNullOrEmpty(condition.Value))
                            {
                                // Unknown keys become column names in a LIKE '%value%' match.
                                wheresql += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, index);
                                index++;
                                parmsList.Add(condition.Value);
                            }
                            break;
                    }

                }
            }
            wheresql += orderby;
            return DbHelper.CurrentDb.Page<VideoRecord>(pageIndex, pageSize, wheresql, parmsList.ToArray());
        }

    }
}
