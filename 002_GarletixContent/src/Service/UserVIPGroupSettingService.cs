/*
 * Manages UserVIPGroupSetting rows, the membership group settings that
 * UserVIPGroupSettingCorrelation rows link to car types and areas. Page builds a filtered, ordered
 * page: area and car type filters go through a subquery on the correlation table, and other keys
 * become substring matches. GetModelByCarAndCity resolves an area name and a car code the same way
 * as the correlation service, then joins the two tables. The remaining methods are single-table
 * lookups, a delete and an insert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class UserVIPGroupSettingService : ServiceBase<UserVIPGroupSetting>
    {
        /// <summary>
        /// 会员设置列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserVIPGroupSetting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // WHERE 1=1 lets each filter be appended as an AND clause.
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            //条件内容处理
            if (conditions.Count > 0)
            {
                // i advances only when a clause is added, which keeps @n aligned with parms.
                int i = 0;
                foreach (KeyValuePair<string, string> keywordPair in conditions)
                {
                    switch (keywordPair.Key.ToLower())
                    {
                        case "areaid":
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                // A setting matches when any of its correlation rows has this area
                                // id.
                                sql = sql + " AND id in (select userVIPGroupSettingId from userVIPGroupSettingCorrelation where areaid=@" + i + ")";
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                        case "cartypeid":
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                sql = sql + " AND id in (select userVIPGroupSettingId from userVIPGroupSettingCorrelation where carTypeId=@" + i + ")";
                                i++;
                                parms.Add(keywordPair.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(keywordPair.Value))
                            {
                                // Other keys are used unchanged as column names, and their trimmed
                                // value is matched as a substring.
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", keywordPair.Key, i);
                                i++;
                                parms.Add(keywordPair.Value.Trim());
                            }
                            break;
                    }
                }
            }
            // orderby is appended verbatim, so it must bring its own leading space and ORDER BY.
            sql += orderby;
            return DbHelper.CurrentDb.Page<UserVIPGroupSetting>(pageIndex, pageSize, sql, parms.ToArray());
        }
        /// <summary>
        /// 查询list
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public List<UserVIPGroupSetting> GetListByUniqCode(object id)
        {
            string sql = " WHERE uniqCodeId=@0";
            return Query(sql, id).ToList();
        }
        /// <summary>
        /// 根据车型和城市查询信息
        /// </summary>
        /// <param name="cartypeid"></param>
        /// <param name="areaname"></param>
        /// <returns></returns>
        public UserVIPGroupSetting GetModelByCarAndCity(string cartypeid, string areaname)
        {
            // The area name is resolved to a cityId and the car code to a dictionary id. Either
            // one becomes null when not found, and then the equality tests match no row.
            var areaModel = new AreaService().GetAreaByName(areaname);
            var areaId = areaModel?.cityId.ToString();
            cartypeid = new CarTypeDictionaryService().GetModelByCarCode(cartypeid)?.id.ToString();
            // Unlike the correlation service's LIKE lookup, carTypeId must equal the id exactly,
            // and only settings whose name contains the fixed text in the query qualify.
            string sql = @"select * from UserVIPGroupSetting a join  UserVIPGroupSettingCorrelation b on a.id=b.userVIPGroupSettingId where  a.name like '%百天%' and b.carTypeId=@0 and b.areaId=@1 ";
            return FirstOrDefault(sql, cartypeid, areaId);
        }

        /// <summary>
        /// 根据id查询实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserVIPGroupSetting GetModelById(Guid id)
        {
            string sql = " WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        /// <summary>
        /// 根据id删除记录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int DeleteById(Guid id)
        {
            string sql = "DELETE UserVIPGroupSetting WHERE id=@0";
            return Execute(sql, id);
        }

        /// <summary>
        /// 添加会员设置
        /// </summary>
        /// <param name="model"></param>
        public void Add(UserVIPGroupSetting model)
        {
            base.Insert(model);
        }
    }
}
