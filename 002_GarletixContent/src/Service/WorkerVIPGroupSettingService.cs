/*
 * Reads and maintains WorkerVIPGroupSetting rows, the group settings that
 * WorkerVIPGroupSettingCorrelation rows point to through userVIPGroupSettingId. Page lists
 * settings with a validated sort clause. GetModelByCarAndCity resolves an area name and a worker
 * code to ids before joining the correlation table. The remaining methods fetch, insert or delete
 * by key; DeleteById here removes only the setting row, and the correlation service has its own
 * DeleteById keyed by setting id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class WorkerVIPGroupSettingService : ServiceBase<WorkerVIPGroupSetting>
    {
        /// <summary>
        /// 获取车主VIP分润分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<WorkerVIPGroupSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> query, string orderby)
        {
            // Only the always-true condition and the sort clause go into the fragment, so every
            // setting is listed, one page at a time.
            var sql = " WHERE 1=1 ";
            var args = new List<object>();
            sql += OrderByClause(orderby);
            return DbHelper.CurrentDb.Page<WorkerVIPGroupSetting>(pageIndex, pageSize, sql, args.ToArray());
        }

        /// <summary>
        /// Null or blank passes through unchanged. Anything other than "order by" over plain,
        /// optionally bracketed and qualified columns with optional asc or desc throws
        /// ArgumentException.
        /// </summary>
        private static string OrderByClause(string orderby)
        {
            if (string.IsNullOrWhiteSpace(orderby))
            {
                return orderby;
            }
            if (!Regex.IsMatch(orderby, @"^\s*order\s+by\s+(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?(\s*,\s*(\[?\w+\]?\.)?\[?\w+\]?(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
            {
                throw new ArgumentException("invalid order by clause", nameof(orderby));
            }
            return orderby;
        }

        /// <summary>
        /// 获取车主类型列表
        /// </summary>       
        /// <returns></returns>
        public List<WorkerVIPGroupSetting> GetListByUniqCode(Object id)
        {
            // Returns all settings that share the given uniqCodeId.
            string sql = " WHERE uniqCodeId=@0";
            return Query<WorkerVIPGroupSetting>(sql, id).ToList();
        }

        /// <summary>
        /// 根据车主类型和区域获取配置
        /// </summary>
        /// <param name="workertypeid"></param>
        /// <param name="areaname"></param>
        /// <returns></returns>
        public WorkerVIPGroupSetting GetModelByCarAndCity(string workertypeid, string areaname)
        {
            // An unknown area name or worker code becomes a null id, and then no row matches.
            var areaId = new AreaService().GetAreaByName(areaname)?.cityId.ToString();
            workertypeid = new WorkerTypeDictionaryService().GetModelByWorkerCode(workertypeid)?.id.ToString();
            // Only settings whose name contains "百天" qualify, joined to a correlation row with
            // that exact worker type id and area id. workertypeid binds @0 and areaId binds @1,
            // and the first match is returned.
            string sql = "select * from WorkerVIPGroupSetting a join  WorkerVIPGroupSettingCorrelation b on a.id=b.userVIPGroupSettingId where  a.name like '%百天%' and b.workerTypeId=@0 and b.areaId=@1 ";
            return FirstOrDefault(sql, workertypeid, areaId);
        }
        /// <summary>
        /// 根据Id获取车主VIP分润对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkerVIPGroupSetting GetModelById(Guid id)
        {
            string sql = " WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        /// <summary>
        /// 根据ID删除模型
        /// </summary>
        /// <param name="id"></param>
        public int DeleteById(Guid id)
        {
            // Deletes only the setting row itself; rows in WorkerVIPGroupSettingCorrelation are
            // left in place.
            string sql = "DELETE WorkerVIPGroupSetting WHERE id=@0";
            return Execute(sql, id);
        }
        /// <summary>
        /// 添加一个车主VIP分润组
        /// </summary>
        /// <param name="model"></param>
        public void Add(WorkerVIPGroupSetting model)
        {
            Insert(model);
        }
    }
}
