/*
 * Manages Invoicetbl rows: thin wrappers over ServiceBase, filtered paging and amount totals, and
 * creating or updating invoice headers from an InvoiceHeadAddInput. Page and GetTotalAmount turn
 * the same condition dictionary into identical WHERE clauses with positional @n parameters, so one
 * filter set selects the same rows for listing and for summing. AddInvoicetbl and UpdateInvoicetbl
 * choose the type from whether a tax code is given, then write inside a transaction on
 * DbHelper.CurrentDb; if that fails, they abort the transaction and raise a BybExecptionExt with a
 * fixed message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Garletix.Common;
using Garletix.Content.Dto;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class InvoicetblService : ServiceBase<Invoicetbl>
    {
        public void Add(Invoicetbl model)
        {
            base.Insert(model);
        }

        public void Modify(Invoicetbl model)
        {
            base.Update(model);
        }

        /// <summary>
        /// The argument is placed verbatim after SET, so it must be the assignment list; the result
        /// is true when at least one row changed.
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var strSql = string.Format(@"update [Invoicetbl] set {0}", strWhere);

            var ri = base.Execute(strSql);
            return ri > 0;

        }

        /// <summary>
        /// Any exception is swallowed and reported as false; true does not prove a row was deleted.
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                base.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public Page<Invoicetbl> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string strWhere = " WHERE 1=1 ";
            List<object> list = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var de in conditions)
                {
                    string lower = de.Key.ToLower();
                    string key = lower;
                    switch (key)
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                // The same placeholder appears three times but consumes one
                                // parameter, so count advances only once.
                                strWhere += string.Format(" AND (title like '%'+@{0}+'%' OR userTel like '%'+@{0}+'%' OR operatorUser like '%'+@{0}+'%')", count);
                                count++;
                                list.Add(de.Value);
                            }
                            break;
                        // Unlike the other cases, star and end add their clause and parameter even
                        // when the value is empty.
                        case "star":
                            var a = de.Value;
                            strWhere += string.Format(" AND createTime>=@{0}", count);
                            count++;
                            list.Add(a);
                            break;
                        case "end":
                            var b = de.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", count);
                            count++;
                            list.Add(b);
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                strWhere += string.Format(" AND title like '%'+@{0}+'%'", count);
                                count++;
                                // The city filter matches against title after every 市 character is
                                // removed from the value.
                                list.Add(de.Value.Replace("市", ""));
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                // Unrecognized keys become column names exactly as given, which
                                // keeps their original casing.
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", de.Key, count);
                                count++;
                                list.Add(de.Value);
                            }
                            break;
                    }
                }
            }
            // orderby is appended raw, so it must start with a space and include ORDER BY, or be
            // empty.
            strWhere += orderby;
            return DbHelper.CurrentDb.Page<Model.Invoicetbl>(pageIndex, pageSize, strWhere, list.ToArray());
        }

        public Model.Invoicetbl GetModel(string id)
        {
            return base.FirstOrDefault("where id=@0", id);
        }

        public Model.Invoicetbl GetModelByGroupTile(string id)
        {
            return base.FirstOrDefault("where title=@0", id);
        }

        /// <summary>
        /// Builds its filter with the same key mapping as Page, but has no ordering because it
        /// returns the single SUM(amount) over the matching rows.
        /// </summary>
        public decimal GetTotalAmount(Dictionary<string, string> conditions)
        {
            string strWhere = "SELECT SUM(amount) FROM [Invoicetbl] where 1=1 ";
            List<object> list = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var de in conditions)
                {
                    string lower = de.Key.ToLower();
                    string key = lower;
                    switch (key)
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                strWhere += string.Format(" AND (title like '%'+@{0}+'%' OR userTel like '%'+@{0}+'%' OR operatorUser like '%'+@{0}+'%')", count);
                                count++;
                                list.Add(de.Value);
                            }
                            break;
                        case "star":
                            var a = de.Value;
                            strWhere += string.Format(" AND createTime>=@{0}", count);
                            count++;
                            list.Add(a);
                            break;
                        case "end":
                            var b = de.Value;
                            strWhere += string.Format(" AND createTime<=@{0}", count);
                            count++;
                            list.Add(b);
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                strWhere += string.Format(" AND title like '%'+@{0}+'%'", count);
                                count++;
                                list.Add(de.Value.Replace("市", ""));
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(de.Value))
                            {
                                strWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", de.Key, count);
                                count++;
                                list.Add(de.Value);
                            }
                            break;
                    }
                }
            }
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(strWhere, list.ToArray());
        }

        /// <summary>
        /// Empty arguments default to all rows ordered by id descending; count, where and orderBy
        /// are formatted straight into the statement.
        /// </summary>
        public List<Model.Invoicetbl> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            var end = string.Format(@"select top {0} * from [Invoicetbl] where {1} order by {2}", count, where, orderBy);
            return base.Query<Invoicetbl>(end).ToList();
        }

        public Page<Invoicetbl> GetInvoicetblList(string userId, int page, int pageSize)
        {

            var PageList = base.Page(page, pageSize, "where userId=@0 ORDER BY createtime DESC", userId);
            return PageList;
        }

        /// <summary>
        /// Grouping by title returns each title once for the given user id.
        /// </summary>
        public List<string> GetInvoicetblGroupList(string driverId)
        {
            var task = new StringBuilder();
            task.Append(" select title from Invoicetbl where userid = @0   group by title");
            var entityList = DbHelper.CurrentDb.Query<string>(task.ToString(), driverId);
            return entityList.ToList();
        }

        /// <summary>
        /// Returns every invoice for the user, without paging.
        /// </summary>
        public List<Invoicetbl> GetInvoicMySetList(string driverId)
        {
            var task = new StringBuilder();
            task.Append(" select * from invoicetbl where userid=@0");
            var entityList = DbHelper.CurrentDb.Query<Invoicetbl>(task.ToString(), driverId);
            return entityList.ToList();
        }
        
        /// <summary>
        /// input.invoiceId must name an existing row, because the loaded model is used without a
        /// null check. Fields not assigned here, such as amount, status, createTime and userId,
        /// keep their stored values.
        /// </summary>
        public void UpdateInvoicetbl(string userId, InvoiceHeadAddInput input)
        {
            
            var model = GetModel(input.invoiceId);
            model.type = 1;//代表后台录入的发票
            if (string.IsNullOrEmpty(input.taxCode))
            {
                model.type = 2;//代表微信开的发票
            }
            model.category = 1;//增值费开票
            model.taxCode = input.taxCode;
            // The remark is taken from the input's remorks property.
            model.remark = input.remorks;
            model.title = input.title;
            model.userName = input.userName;
            model.userTel = input.userTel;
            model.userAddress = input.userAddress;
            model.email = input.email;
            model.companyAddress = input.companyAddress;
            model.companyBank = input.companyBank;
            model.companyTel = input.companyTel;
            model.companyUser = input.companyUser;
            // On failure the transaction is aborted first, then the caller receives only the fixed
            // message and not the original exception.
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Save(model);
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("修改失败");
            }
        }
        /// <summary>
        /// A new header starts with amount 0, status 1 and the current time. The owner comes from
        /// userId converted by ToGuid, and type and category follow the same rules as
        /// UpdateInvoicetbl.
        /// </summary>
        public void AddInvoicetbl(string userId, InvoiceHeadAddInput input)
        {
            decimal totalamount = 0;
            var model = new Invoicetbl();
            model.amount = totalamount;
            model.userId = userId.ToGuid();
            model.type = 1;//代表后台录入的发票
            if (string.IsNullOrEmpty(input.taxCode)) 
            {
                model.type = 2;//代表微信开的发票
            }
            model.category = 1;//增值费开票
            model.taxCode = input.taxCode;
            model.remark = input.remorks;
            model.title = input.title;
            model.userName = input.userName;
            model.userTel = input.userTel;
            model.userAddress = input.userAddress;
            model.status = 1;
            model.createTime = DateTime.Now;
            model.email = input.email;
            model.companyAddress = input.companyAddress;
            model.companyBank = input.companyBank;
            model.companyTel = input.companyTel;
            model.companyUser = input.companyUser;
            // The insert runs inside its own transaction; on failure the transaction is aborted
            // and a fixed-message BybExecptionExt is thrown.
            try
            {
                DbHelper.CurrentDb.BeginTransaction();
                DbHelper.CurrentDb.Insert(model);                
                DbHelper.CurrentDb.CompleteTransaction();
            }
            catch (Exception ex)
            {
                DbHelper.CurrentDb.AbortTransaction();
                throw new BybExecptionExt("开票失败");
            }
        }
    }
}
