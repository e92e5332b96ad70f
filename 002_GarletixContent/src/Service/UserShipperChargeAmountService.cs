/*
 * Provides data access for UserShipperChargeAmount rows, which the queries below filter by
 * getType, the no column, the enabled flag, an areas text and isGroup. Besides the usual insert,
 * update, delete, paged and top-N methods, it offers two pages split at getType 8 and lookups by
 * id or describe. City-based lookups fall back to a second query with a fixed area literal when
 * the city matches nothing. That retry happens only when the first query returns an empty,
 * non-null result.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class UserShipperChargeAmountService : ServiceBase<UserShipperChargeAmount>
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(UserShipperChargeAmount model)
        {
            this.Insert(model);
        }
        public void Modify(UserShipperChargeAmount model)
        {
            this.Update(model);
        }
        /// <summary>
        /// 批量修改字段
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            // The text goes right after SET and must supply the assignments and any WHERE; without
            // one, every row in the table is changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string sql = $"update [UserShipperChargeAmount] set {strWhere}";
            var count = this.Execute(sql);
            // True only when at least one row was affected.
            return count > 0;
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // Exceptions become false; true is returned even if no row had that id, because
                // the delete's outcome is not inspected.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserShipperChargeAmount> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // This page is limited to rows with gettype below 8 and no equal to '2'. PageWelfare
            // covers gettype 8 and above and has no filter on no.
            string where = " WHERE 1=1 and gettype<8 and no='2' ";
            List<object> sqlPara = new List<object>();
            // A null dictionary throws here; an empty one leaves only the fixed filters.
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    string key = item.Key.ToLower();
                    switch (key)
                    {
                        default:
                            {
                                // Empty values are skipped without advancing index, so @n keeps
                                // matching sqlPara. For example, {describe:"", areas:"X"} adds AND
                                // areas like '%'+@0+'%' with parameters ["X"].
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    where += $" AND {item.Key} like '%'+@{index}+'%' ";
                                    index++;
                                    sqlPara.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<UserShipperChargeAmount>(pageIndex, pageSize, where, sqlPara.ToArray());
        }

        /// <summary>
        /// 分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<UserShipperChargeAmount> PageWelfare(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // The complement of Page's getType range; rows with any no value are included.
            string where = " WHERE 1=1 and gettype>=8 ";
            List<object> sqlPara = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    string key = item.Key.ToLower();
                    switch (key)
                    {
                        default:
                            {
                                // The same numbering rule as Page: placeholders advance only for
                                // non-empty values.
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    where += $" AND {item.Key} like '%'+@{index}+'%' ";
                                    index++;
                                    sqlPara.Add(item.Value);
                                }
                            }
                            break;
                    }
                }
            }
            where += orderby;
            return DbHelper.CurrentDb.Page<UserShipperChargeAmount>(pageIndex, pageSize, where, sqlPara.ToArray());
        }

        /// <summary>
        /// 获取顶部列表
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<UserShipperChargeAmount> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With count 10 and both fragments empty: select top 10 * from
            // [UserShipperChargeAmount] where 1=1 order by id desc.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql =
                $"select top {count} * from [UserShipperChargeAmount] where {where} order by {orderBy}";
            return this.Query(sql).ToList();
        }
        /// <summary>
        /// 根据id获取实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public UserShipperChargeAmount GetModel(string id)
        {
            // The id string is converted with ToGuid before matching, and the first matching row
            // is returned.
            UserShipperChargeAmount model = this.FirstOrDefault("where id=@0", id.ToGuid());
            return model;
        }
        /// <summary>
        /// 根据名称获取实体
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public UserShipperChargeAmount GetModelByName(string name)
        {
            // Matches the describe column exactly; with duplicate describe values, only the first
            // row returned is used.
            UserShipperChargeAmount model = this.FirstOrDefault("where describe=@0", name);
            return model;
        }

        /// <summary>
        /// 获取广告金额
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<UserShipperChargeAmount> GetAdUserShipperChargeAmount(string city)
        {
            // A row qualifies when getType is 1, it is enabled, isGroup is 0, its areas text
            // contains city as a substring, and fewer than timeOutDay day boundaries have passed
            // since createTime. For example, a row created three days ago qualifies while its
            // timeOutDay is 4 or more.
            var list = this.Query<UserShipperChargeAmount>("where getType=1 and enabled=1 and DATEDIFF(DAY,createTime,GETDATE())<timeOutDay and areas like '%'+@0+'%' and isGroup=0",city);
            // Only an empty, non-null result triggers the retry, which repeats the same filters
            // with the fixed area literal in place of city.
            if (list != null && list.Count() <= 0)
            {
                list = this.Query<UserShipperChargeAmount>("where getType=1 and enabled=1 and DATEDIFF(DAY,createTime,GETDATE())<timeOutDay and areas like '%'+@0+'%' and isGroup=0", "全国");
            }
            return list.ToList();
        }

        /// <summary>
        /// 根据城市取分享金额
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<UserShipperChargeAmount> GetShareUserShipperChargeAmount(string city)
        {
            // Share amounts are enabled rows with no equal to '1' whose areas contains city; there
            // is no getType, isGroup or age filter.
            string strSql = @"where  enabled=1 and areas like '%'+@0+'%' and no='1' ";
            var list = this.Query<UserShipperChargeAmount>(strSql, city);
            if (list != null && list.Count() <= 0)
            {
                // The fallback applies the same filters with the fixed area literal, and runs only
                // when the city query returned no rows.
                list = this.Query<UserShipperChargeAmount>("where  enabled=1 and no='1' and areas like '%'+@0+'%' ", "全国");
            }
            return list.ToList();
        }

        /// <summary>
        /// 根据城市取企业分享金额
        /// </summary>
        /// <param name="city"></param>
        /// <returns></returns>
        public List<UserShipperChargeAmount> GetShareCompanyChargeAmount(string city)
        {
            // Company share amounts use no equal to '2' and come back smallest amount first, in
            // both the city query and the fallback.
            string strSql = @"where  enabled=1 and  no='2' and areas like '%'+@0+'%' order by amount asc ";
            var list = this.Query<UserShipperChargeAmount>(strSql, city);
            if (list != null && list.Count() <= 0)
            {
                list = this.Query<UserShipperChargeAmount>("where  enabled=1 and no='2' and areas like '%'+@0+'%'  order by amount asc", "全国");
            }
            return list.ToList();
        }
        /// <summary>
        /// 获取代金券活动序号
        /// </summary>
        /// <returns></returns>
        public int GetMaxId()
        {
            string strSql = @"select Max(no) from UserShipperChargeAmount ";
            // Returns the largest no value in the table, read back as an int.
            var data = DbHelper.CurrentDb.ExecuteScalar<int>(strSql);
            return data;
        }
        /// <summary>
        /// 获取启用的优惠券活动
        /// </summary>
        /// <returns></returns>
        public List<UserShipperChargeAmount> GetModelByEnabled()
        {
            // Returns every enabled row, regardless of getType, area or isGroup.
            string strSql = @" WHERE enabled=1";
            return this.Query(strSql).ToList();

        }

        /// <summary>
        /// 获取推送优惠券活动
        /// </summary>
        /// <returns></returns>
        public List<UserShipperChargeAmount> GetSendUserShipperChargeAmountList()
        {
            // Push activities are enabled rows with getType 3 and isGroup 0; there is no area
            // filter.
            string strSql = @"where getType=3 and enabled=1 and isGroup=0";
            return this.Query(strSql).ToList();
        }
    }
}
