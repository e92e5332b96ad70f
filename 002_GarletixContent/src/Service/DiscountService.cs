/*
 * Stores, changes, deletes and looks up Discount rows, using the inherited Insert, Update, Delete,
 * Execute, Query and FirstOrDefault helpers, plus direct calls on DbHelper.CurrentDb for paging
 * and scalars. Removing a discount also clears the UserDiscount rows that point at it. Page and
 * PageWelfare divide the table by gettype, below 8 versus 8 and above, and both build their
 * filters the same way. The city lookups match a substring of the areas column. UpdateIsGroup sets
 * isGroup=1, which takes a row out of every list here that filters on isGroup=0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Web;
using Garletix.Common;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Service具体化类
    /// </summary>
    public class DiscountService : ServiceBase<Garletix.Content.Model.Discount>
    {
        #region 基本操作  

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="model">实体类</param>
        public void Add(Garletix.Content.Model.Discount model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model">实体类</param>
        public void Modify(Garletix.Content.Model.Discount model)
        {
            Update(model);
        }

        /// <summary>
        /// 修改某一个字段
        /// </summary>
        /// <param name="strWhere">条件</param>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is spliced verbatim after SET, so it must hold the assignments and any
            // WHERE of its own; null or empty becomes " 1=1 ". Returns true when at least one row
            // was affected.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format("update [Discount] set {0}", strWhere);
            var result = Execute(strSql);
            return result > 0;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="model">实体类</param>
        public bool Remove(string id)
        {
            try
            {
                // The discount row is deleted first, then every UserDiscount row holding its id;
                // an exception from either statement is swallowed and reported as false.
                Delete("where id=@0", id);
                DbHelper.CurrentDb.Execute("DELETE dbo.UserDiscount WHERE discountId =@0", id);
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
        /// <param name="strwhere"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<Discount> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Rows with gettype 8 or more belong to PageWelfare; a NULL gettype fails both
            // comparisons and appears in neither.
            var strSql = " WHERE 1=1 and gettype<8 ";

            List<Object> param = new List<object>();
            var index = 0;
            if (conditions.Count > 0)
            {
                foreach (var cd in conditions)
                {
                    // Only the default branch exists. Each non-empty value adds "AND key like
                    // '%'+@n+'%'", and n advances only when a clause is added, so placeholders
                    // line up with param. For {describe:"5", no:""} the text becomes " AND
                    // describe like '%'+@0+'%' " with param ["5"]. A null dictionary throws at
                    // Count above.
                    switch (cd.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(cd.Value))
                            {
                                strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", cd.Key, index++);
                                param.Add(cd.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended as given, so callers pass the full "order by ..." text or an
            // empty string.
            strSql += orderby;

            return DbHelper.CurrentDb.Page<Discount>(pageIndex, pageSize, strSql, param.ToArray());

        }

        public Page<Discount> PageWelfare(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Same filter building as Page, limited to gettype 8 and above.
            var strSql = " WHERE 1=1 and gettype>=8 ";

            List<Object> param = new List<object>();
            var index = 0;
            if (conditions.Count > 0)
            {
                foreach (var cd in conditions)
                {
                    switch (cd.Key.ToLower())
                    {
                        default:
                            if (!string.IsNullOrEmpty(cd.Value))
                            {
                                strSql += string.Format(" AND {0} like '%'+@{1}+'%' ", cd.Key, index++);
                                param.Add(cd.Value);
                            }
                            break;
                    }
                }
            }
            strSql += orderby;

            return DbHelper.CurrentDb.Page<Discount>(pageIndex, pageSize, strSql, param.ToArray());

        }

        /// <summary>
        /// 查询大于num的几条记录
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Discount> GetTopList(int count, string @where, string orderBy)
        {
            // With count 5 and empty where and orderBy, the text is "select top 5 * from
            // [Discount] where 1=1 order by id desc"; all three values are spliced into the SQL
            // unchanged.
            @where = string.IsNullOrEmpty(@where) ? " 1=1 " : @where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var sql = string.Format("select top {0} * from [Discount] where {1} order by {2}", count, @where, orderBy);
            return Query<Discount>(sql).ToList();
        }

        #endregion

        #region 附加
        public Discount GetModel(string id)
        {
            var model = FirstOrDefault("where id=@0", id.ToGuid());
            return model;
        }

        public Discount GetModelByName(string name)
        {
            var model = FirstOrDefault("where describe=@0", name);
            return model;
        }

        public Discount GetModelRandom()
        {

            var sql = "select top 1 * from Discount where createTime>'2020-9-25' and amount<20 order by NEWID()";
            Random rnd = new Random();
            // Next(1, 100) yields 1 to 99, so the values 95 to 99 (5 of 99, about 5%) drop the
            // amount<20 limit; NEWID() ordering picks one matching row at random either way.
            if (rnd.Next(1, 100) >= 95)
            {
                sql = "select top 1 * from Discount where createTime>'2020-9-25' order by NEWID()";
            }

            var model = FirstOrDefault(sql);
            return model;
        }

        public List<Discount> GetAdDiscount(string city)
        {
            // DATEDIFF counts whole days since createTime, so a row created 3 days ago with
            // timeOutDay 7 passes (3 < 7), while one with timeOutDay 3 does not.
            var result = Query<Discount>("where getType=1 and enabled=1 and DATEDIFF(DAY,createTime,GETDATE())<timeOutDay and areas like '%'+@0+'%' and isGroup=0", city);
            // When the city match returns nothing, the same query is rerun with the fixed area
            // value in place of the city.
            if (result != null && result.ToList().Count() <= 0)
                result = Query<Discount>("where getType=1 and enabled=1 and DATEDIFF(DAY,createTime,GETDATE())<timeOutDay and areas like '%'+@0+'%' and isGroup=0", "全国");
            return result.ToList();
        }

        public List<Discount> GetBuyDiscount(string city)
        {
            // Unlike GetAdDiscount there is no age check here; the cheapest amount comes first,
            // and the same empty-result fallback to the fixed area value follows.
            var result = Query<Discount>("where getType=8 and enabled=1  and areas like '%'+@0+'%' and isGroup=0 order by amount asc", city);
            if (result != null && result.ToList().Count() <= 0)
                result = Query<Discount>("where getType=8 and enabled=1  and areas like '%'+@0+'%' and isGroup=0 order by amount asc", "全国");
            return result.ToList();
        }

        public List<Discount> GetHelpDiscount(string city)
        {
            var result = Query<Discount>("where amount=10 and minamount=100 order by amount asc", city);
            return result.ToList();
        }

        public List<Discount> GetShareDiscount(string city)
        {
            // There is no fallback area, so an unmatched city gives an empty list.
            var sql = "where getType=2 and enabled=1 and areas like '%'+@0+'%' and isGroup=0";
            var result = Query<Discount>(sql, city);
            return result.ToList();
        }

        public int GetMaxId()
        {
            string sql = "select Max(no) from Discount ";
            return DbHelper.CurrentDb.ExecuteScalar<int>(sql);
        }

        public List<Discount> GetModelByEnabled()
        {
            var strSql = " WHERE enabled=1";
            return Query<Discount>(strSql).ToList();
        }

        public int UpdateIsGroup(Guid id)
        {
            // Returns the affected row count, which is 0 when no row has that id.
            var strSql = "UPDATE Discount SET isGroup=1 WHERE id=@0";
            return Execute(strSql, id);
        }

        public List<Discount> GetSendDiscountList()
        {
            var strSql = "where getType=3 and enabled=1 and isGroup=0";
            return Query<Discount>(strSql).ToList();
        }
        #endregion

    }
}
