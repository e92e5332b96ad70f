/*
 * Manages the rows that link a user to an endorser, building on the insert, update, delete and
 * query helpers of ServiceBase. Most methods build SQL text or where fragments and pass them
 * either to the base class or to DbHelper.CurrentDb. SetUserInfoIntoEndorser is the main flow: it
 * checks the user, the unique code and the endorser found by phone, then inserts a link only when
 * the user has none yet and IsOldUser judges the user to be new. Paged lists come from two places:
 * Page turns a condition dictionary into parameterized filters, and a stored procedure returns a
 * table that FillModel maps by reflection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Garletix.Common;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// EndorserCorrelation
    /// </summary>
    public class EndorserCorrelationService : ServiceBase<EndorserCorrelation>
    {
        /// <summary>
        /// 添加一条记录
        /// </summary>
        public void Add(EndorserCorrelation model)
        {
            Insert(model);
        }

        /// <summary>
        /// 修改记录
        /// </summary>
        public void Modify(EndorserCorrelation model)
        {
            Update(model);
        }

        /// <summary>
        /// 更新表的单个字段
        /// </summary>
        /// <param name="strWhere">条件,如 id=xxx </param>
        /// <returns></returns>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The argument is placed verbatim right after set, so it carries the column
            // assignments and any where clause; the result is true when at least one row changed.
            string sql = string.Format(@"update [EndorserCorrelation] set {0}", strWhere);
            int count = Execute(sql);
            return count > 0;
        }

        /// <summary>
        /// 根据ID删除一条记录
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception from Delete is swallowed and reported as false, so callers cannot
                // tell a failure from its cause.
                Delete("where id=@0", id);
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
        /// <param name="pageIndex">页码</param>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="conditions">条件 key 列名,与实体的属性名一致 value 条件值,都是string类型,需要转换,多条件用 , 分割</param>
        /// <param name="orderby">排序</param>
        /// <returns></returns>
        public Page<EndorserCorrelation> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> paras = new List<object>();
            if (conditions.Count > 0)
            {
                // i numbers the placeholders to match the order of paras and advances only when a
                // value is added, so with {name:"", title:"a"} title is bound to @0.
                int i = 0;
                foreach (var dic in conditions)
                {
                    // The key is lowercased only to pick the case; the original key is what gets
                    // quoted as the column name.
                    var t = dic.Key.ToLower();
                    switch (t)
                    {
                        case "location":
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // Keeps rows whose location column is 3 or equals the given value.
                                sql += string.Format(" AND {0} in(3,@{1})", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(dic.Value))
                            {
                                // Substring match, so the value "ab" matches "xaby".
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", QuoteIdentifier(dic.Key), i);
                                i++;
                                paras.Add(dic.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended as is, so a non-empty value must bring its own ORDER BY keyword.
            sql += orderby;
            return DbHelper.CurrentDb.Page<EndorserCorrelation>(pageIndex, pageSize, sql, paras.ToArray());
        }

        /// <summary>
        /// 获取前几行数据
        /// </summary>
        /// <param name="count">几行</param>
        /// <param name="where">条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns>List</returns>
        public List<EndorserCorrelation> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Defaults make an empty filter select all rows and an empty sort return the newest
            // ids first.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format(@"select top {0} * from [EndorserCorrelation] where {1} order by {2}", count, where, orderBy);
            return Query<EndorserCorrelation>(sql).ToList();
        }

        public List<EndorserCorrelation> GetUserByEndorserId(string endorserId)
        {

            // Returns every link row that belongs to the given endorser.
            string where = " where endorserId =@0 ";
            var list = Query<EndorserCorrelation>(where, endorserId);
            return list.ToList();
        }

        /// <summary>
        /// 取对象
        /// </summary>
        public EndorserCorrelation GetModel(Guid id)
        {
            EndorserCorrelation data = FirstOrDefault("where id=@0", id);
            return data;
        }

        public void SetUserInfoIntoEndorser(string userid, string uniqcode, string endorsertel, string orderNo = null)
        {
            UserShipper user = new UserShipperService().GetById(userid);
            if (user == null)
            {
                throw new BybExecptionExt("用户不存在");
            }
            // When the code is not found, the method returns without doing anything.
            if (new EndorserService().IsExistCode(uniqcode))
            {
                Endorser endorser = new EndorserService().GetByTel(endorsertel);
                if (endorser == null)
                {
                    throw new BybExecptionExt("代言用户不存在");
                }
                // A user who already has a link keeps it, so each user is tied to at most one
                // endorser through this path.
                var correlation = GetByUserId(user.id.ToString());
                if (correlation == null)
                {
                    // A link is inserted only when IsOldUser returns false.
                    var flag = IsOldUser(user, endorser);
                    if (!flag)
                    {
                        EndorserCorrelation entity = new EndorserCorrelation()
                        {
                            endorserId = endorser.id,
                            userId = user.id
                        };
                        Insert(entity);
                    }
                }

            }
        }

        /// <summary>
        /// Returns false only when the user was created after the endorser, the shipper login token
        /// was created within the last 60 seconds, and ShipperHasFinishedOrder is false. For
        /// example, a user created after the endorser, with a 30-second-old token and no finished
        /// order, gets false and is linked; a token older than 60 seconds gives true.
        /// </summary>
        private bool IsOldUser(UserShipper user, Endorser endorser)
        {
            if (user.createTime > endorser.createTime)
            {
                LoginToken userLoginToken = AppService.LoginTokenService.GetToken(user.id.ToString(), (int)UserType.Shipper);
                if (userLoginToken.createTime >= DateTime.Now.AddSeconds(-60))
                {
                    return new OrderService().ShipperHasFinishedOrder(user.id.ToString());
                }

            }
            return true;
        }

        public EndorserCorrelation GetByUserId(string userid)
        {
            return FirstOrDefault("SELECT * FROM [EndorserCorrelation] WHERE userid=@0", userid);
        }

        /// <summary>
        /// 通过执行proc
        /// </summary>
        /// <param name="endorserId"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="totalCount"></param>
        /// <returns></returns>
        public List<UserCorrelationByEndrserId> getUserListByEndorserInProc(Guid endorserId,int pageSize, int pageIndex,out int totalCount)
        {
            // The four parameters are passed in the order of the @0 to @3 placeholders; only
            // @totalCount is an output, read back after the call.
            System.Data.SqlClient.SqlParameter pEndorserId = new System.Data.SqlClient.SqlParameter("@inparam", System.Data.SqlDbType.UniqueIdentifier);
            System.Data.SqlClient.SqlParameter pPageSize = new System.Data.SqlClient.SqlParameter("@PageSize", System.Data.SqlDbType.Int);
            System.Data.SqlClient.SqlParameter pPageIndex = new System.Data.SqlClient.SqlParameter("@PageIndex", System.Data.SqlDbType.Int);
            System.Data.SqlClient.SqlParameter pTotalCount = new System.Data.SqlClient.SqlParameter("@totalCount", System.Data.SqlDbType.Int);
            pEndorserId.Direction = ParameterDirection.Input;
            pPageSize.Direction = ParameterDirection.Input;
            pPageIndex.Direction = ParameterDirection.Input;
            pTotalCount.Direction = ParameterDirection.Output;
            pEndorserId.Value = endorserId;
            pPageSize.Value = pageSize;
            pPageIndex.Value = pageIndex;
            string sql = "EXEC [dbo].[getUserListByEndorser] @0,@1,@2,@3 OUTPUT";
            var result = DbHelper.CurrentDb.Query(sql, pEndorserId, pPageSize, pPageIndex, pTotalCount);
            int count = 0;
            // A missing or non-numeric total leaves count at 0.
            int.TryParse(pTotalCount.Value?.ToString(), out count);
            totalCount = count;
            // Only the first result table is mapped, and the result is null when that table has no
            // rows.
            return FillModel(result.Tables[0]);

        }


        private List<UserCorrelationByEndrserId> FillModel(DataTable dt)
        {

            // Returns null rather than an empty list, so callers must check for null.
            if (dt == null || dt.Rows.Count == 0)

            {

                return null;
            }
            List<UserCorrelationByEndrserId> modelist = new List<UserCorrelationByEndrserId>();
            foreach (DataRow dr in dt.Rows)
            {
                UserCorrelationByEndrserId model = new UserCorrelationByEndrserId();
                for (int i = 0; i < dr.Table.Columns.Count; i++)
                {
                    // Columns are matched to properties by exact name; columns with no matching
                    // property and DBNull cells are skipped. SetValue does not convert, so a
                    // column's type must match its property type or it throws.
                    var type = model.GetType().GetProperty(dr.Table.Columns[i].ColumnName);
                    if (type != null && dr[i] != DBNull.Value)
                        type.SetValue(model, dr[i], null);

                }
                modelist.Add(model);
            }
            return modelist;
        }

        public int GetTotalCount(Guid endorserId)
        {
            // Counts each user once, and only users that also have a row in UserShipper.
            string sql = @"SELECT COUNT(DISTINCT(EC.userId)) FROM [EndorserCorrelation] AS EC,[UserShipper] AS E WHERE EC.userId=E.id AND EC.endorserId=@0";
            return ExecuteScalar<int>(sql,endorserId);
        }

        private static string QuoteIdentifier(string name)
        {
            // Wraps the name in brackets and doubles any closing bracket, so a]b becomes [a]]b].
            return "[" + name.Replace("]", "]]") + "]";
        }
    }
}
