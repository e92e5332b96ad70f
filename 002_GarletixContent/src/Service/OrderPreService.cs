/*
 * Builds and runs SQL for the OrderPre table, and also for the Order table when summing totals,
 * listing top rows or setting review flags, on top of inherited ServiceBase helpers. Page, Page2,
 * getTotalAmount and getTotalPayAmount each walk a dictionary of filter keys in order and append a
 * WHERE fragment for each entry that applies. Each bound value is pushed into a list whose
 * positions line up with the numbered @n placeholders in the text. A counter advances only when a
 * value is added, which keeps fragment numbers and list positions in step. The text and list then
 * go together to DbHelper.CurrentDb. The remaining methods wrap single inserts, updates, deletes
 * and lookups, and RecordNoOpenOrderLog writes a NoOpenOrder row through its own service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using Garletix.Content.Dto;

namespace Garletix.Content.Service
{
    /// <summary>
    /// Service for OrderPre rows; the Insert, Update, Delete, Execute, Query and FirstOrDefault
    /// calls used below are not defined here and come through the ServiceBase&lt;OrderPre&gt; base
    /// type.
    /// </summary>
    public class OrderPreService : ServiceBase<OrderPre>
    {
        /// <summary>
        /// 添加内容
        /// </summary>
        public void Add(OrderPre model)
        {
            // Passes the model straight to the inherited Insert with no validation or defaulting,
            // so the caller must set every required field first.
            Insert(model);
        }

        /// <summary>
        /// 更新内容
        /// </summary>
        public void Modify(OrderPre model)
        {
            // Passes the whole model to the inherited Update; nothing is merged with the stored
            // row here, so the caller should supply a fully populated record.
            Update(model);
        }

        /// <summary>
        /// 根据条件更新字段内容
        /// </summary>
        /// <param name="strWhere"></param>
        /// <returns></returns>
        public Boolean UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            string strSql = string.Format("update [OrderPre] set {0}", strWhere);
            int result = this.Execute(strSql);
            // The result counts as success only when Execute reports more than zero; zero gives
            // false.
            return result > 0;
        }

        /// <summary>
        /// 删除内容
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Remove(string id)
        {
            try
            {
                // The id is bound to @0 rather than written into the text. Only an exception turns
                // into false, so an id that matches no row still returns true.
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                // Every exception from Delete is caught here and reported only as false, so the
                // cause is not passed on to the caller.
                return false;
            }
        }

        /// <summary>
        /// 查询分页
        /// </summary>
        /// <returns></returns>
        public Page<OrderPre> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starts with 1=1 so every later fragment can begin with AND, no matter which keys are
            // present or skipped.
            string sqlWhere = " WHERE 1=1 ";
            // values[n] is bound to placeholder @n, so each value must be added in the same order
            // its fragment is appended.
            List<object> values = new List<object>();
            // conditions must be non-null. An empty dictionary leaves only the 1=1 clause followed
            // by orderby.
            if (conditions.Count > 0)
            {
                // i is the next free placeholder number and advances only when a value is added,
                // so skipped keys leave no gaps. Example: {shipperTel:"138%", city:"Wu"} gives @0
                // for the phone search and @1 for the city, with values ["138%","Wu"].
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // Keys match case-insensitively. Because numbering follows dictionary
                    // enumeration, placeholder numbers depend on the order in which entries were
                    // added.
                    switch (item.Key.ToLower())
                    {
                        case "shippertel":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // One parameter is reused in four OR-ed LIKE tests, so a single
                                // search value matches phone, follow user, business phone or order
                                // number. The value is used as the pattern exactly as given with
                                // no % added, so partial matches need the caller's own wildcards.
                                sqlWhere += string.Format(" AND ((shipperTel like @{0}) OR (followUser like @{0}) OR (businessTel like @{0}) OR (orderNo like @{0})) ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "amount":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Lower bound only: keeps rows whose totalamount is at least the
                                // given value. No upper bound is applied by this key.
                                sqlWhere += string.Format(" AND totalamount>=@{0} ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "orderno":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // The key text as supplied becomes the column name. The value is
                                // wrapped in % on the SQL side, so it matches anywhere inside the
                                // order number; "123" finds "A1234".
                                sqlWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Contains match on areaName. The key is "city" but the column is
                                // areaName.
                                sqlWhere += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "channel":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Same contains pattern as city, applied to the channel column.
                                var channel = item.Value;
                                sqlWhere += string.Format(" AND channel like '%'+@{0}+'%'  ", i);
                                i++;
                                values.Add(channel);
                            }
                            break;
                        case "ordertypes":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // "0" means no filter for this key and the next three flags
                                // (movehometype, ismatchorder, followorder), so it adds neither a
                                // fragment nor a placeholder.
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND ordertypes=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "movehometype":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND MoveHomeType=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;

                        case "ismatchorder":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND IsMatchOrder=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "followorder":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND FollowOrder=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "star":
                            
                                // Expects "column,value": the text before the first comma becomes
                                // the column and the text after it is bound as an inclusive lower
                                // bound. Example with i at 2: "createTime,X" adds " AND
                                // createTime>=@2" and binds "X". This case has no empty check, but
                                // an empty string splits into one element and is skipped by the
                                // length test.
                                string[] b = item.Value.Split(',');
                                if (b.Length > 1)
                                {
                                    sqlWhere += string.Format(" AND {0}>=@{1}", b[0], i);
                                    i++;
                                    values.Add(b[1]);
                                }
                                break;
                        case "end":
                            string[] c = item.Value.Split(',');
                            if (c.Length > 1)
                            {
                                // Upper-bound counterpart of star with the same "column,value"
                                // shape. Used with star on the same column, it gives an inclusive
                                // range.
                                sqlWhere += string.Format(" AND {0}<=@{1}", c[0], i);
                                i++;
                                values.Add(c[1]);
                            }
                            break;
                        case "survivalstate":
                            // Maps a numeric code to a fixed clause with no parameters, so i and
                            // values are untouched. Codes other than 0 to 3 add nothing.
                            var state = item.Value.ToInt();
                            if (state == 2)
                            {
                                // Code 2: cancelled with cancelStatus 1, 2 or 3 and survivalState
                                // never set.
                                sqlWhere += "  AND  cancelStatus in(1,2,3) and survivalState is null  ";
                            }
                            else if (state == 1)
                            {
                                sqlWhere += " AND survivalState=1 ";
                            }
                            else if (state == 0)
                            {
                                // Code 0: created more than five minutes ago (SQL Server DATEDIFF
                                // counts minute boundaries), still at status 0, not cancelled and
                                // with no survivalState.
                                sqlWhere += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and survivalState is null and status=0 and cancelStatus=0";
                            }
                            else if (state == 3)
                            {
                                // Code 3 widens code 0: survivalState may be null or 0, and the
                                // row may either still be at status 0 or be cancelled with 1, 2 or
                                // 3.
                                sqlWhere += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and (survivalState is null or survivalState=0) and (status=0 or  cancelStatus in(1,2,3))";
                            }
                            break;
                        case "status":
                            // Codes are translated into fixed clauses rather than bound. 9, 10 and
                            // 11 pick a single cancelStatus and 12 picks any of them. 18 picks
                            // uncancelled rows with a businessId, a positive status and ispay not
                            // 1. Codes 1 to 3 pick pairs of stored status values and also require
                            // cancelStatus 0.
                            var status = item.Value.ToInt();
                            if (status == 9)
                            {
                                sqlWhere += "  AND cancelStatus=3 ";
                            }
                            else if (status == 10)
                            {
                                sqlWhere += " AND cancelStatus=2 ";
                            }
                            else if (status == 11)
                            {
                                sqlWhere += " AND cancelStatus=1 ";
                            }
                            else if (status == 12)
                            {
                                sqlWhere += "  AND  cancelStatus in(1,2,3) ";
                            }
                            else if (status == 18)
                            {
                                sqlWhere += "  AND  cancelStatus=0 AND businessId is not null and status>0 and ispay!=1 ";
                            }
                            else if(status == 1)
                            {
                                sqlWhere += " AND (status=11000 or status=11200 ) AND cancelStatus =0";
                            }
                            else if(status == 2)
                            {
                                sqlWhere += " AND (status=20700 or status=20800 ) AND cancelStatus =0";
                            }
                            else if(status == 3)
                            {
                                sqlWhere += "AND (status=30700 or status=30800 ) AND cancelStatus =0";
                            }
                            else
                            {
                                // Any other code is taken as the stored status itself and also
                                // requires cancelStatus 0. Example: 4 gives " AND status=4 AND
                                // cancelStatus =0". It is an int from ToInt, so it is written into
                                // the text instead of bound.
                                sqlWhere += " AND status=" + status + " AND cancelStatus =0";
                            }
                            break;
                        case "cancelorder":
                            sqlWhere += string.Format(" AND {0} ", item.Value);
                            break;
                        case "cancelremorks":
                            // This text filter has no empty check, so an empty value still adds a
                            // fragment and a placeholder. '%'+''+'%' then matches any non-null
                            // CancelRemarks.
                            sqlWhere += string.Format(" AND CancelRemarks like '%'+@{0}+'%' ", i);
                            i++;
                            values.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Fallback for any other key: the key itself is the column name
                                // and the value is matched for equality. Example: {isPay:"1"} with
                                // i at 3 adds " AND isPay=@3".
                                sqlWhere += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // orderby is appended verbatim after the last filter, so it must carry its own leading
            // space and ORDER BY keyword, or be empty.
            sqlWhere += orderby;
            // Runs the paged query over OrderPre. The list is turned into an array whose positions
            // match @0..@n; pageIndex and pageSize are passed through unchanged.
            var page = DbHelper.CurrentDb.Page<OrderPre>(pageIndex, pageSize, sqlWhere, values.ToArray());
            return page;
        }
        /// <summary>
        /// Same filter mapping as Page. The result is further limited to rows with a non-empty
        /// orderFeatureDic and the ordertypes passed as a separate argument.
        /// </summary>
        public Page<OrderPre> Page2(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby, string ordertypes)
        {
            // The ordertypes argument is bound first as @0, before any dictionary entry is read.
            string sqlWhere = " WHERE 1=1 and orderFeatureDic is not null and orderFeatureDic!='' and ordertypes=@0";
            List<object> values = new List<object>();
            values.Add(ordertypes);
            if (conditions.Count > 0)
            {
                // Starts at 1 because @0 is already taken. Starting at 0 would give the first
                // filter value the same number as the ordertypes slot while its value sat at index
                // 1, shifting every binding.
                int i = 1;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "shippertel":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Same four-column search as in Page, with the placeholder number
                                // offset by one.
                                sqlWhere += string.Format(" AND ((shipperTel like @{0}) OR (followUser like @{0}) OR (businessTel like @{0}) OR (orderNo like @{0})) ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "amount":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlWhere += string.Format(" AND totalamount>=@{0} ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "orderno":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlWhere += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlWhere += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "channel":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                var channel = item.Value;
                                sqlWhere += string.Format(" AND channel like '%'+@{0}+'%'  ", i);
                                i++;
                                values.Add(channel);
                            }
                            break;
                        case "ordertypes":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    // An ordertypes key here adds a second condition on the same
                                    // column as @0. If the two values differ, no row can match.
                                    sqlWhere += string.Format(" AND ordertypes=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "movehometype":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND MoveHomeType=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;

                        case "ismatchorder":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND IsMatchOrder=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "followorder":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sqlWhere += string.Format(" AND FollowOrder=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "star":

                            // Same "column,value" convention as in Page, with numbering continuing
                            // from 1.
                            string[] b = item.Value.Split(',');
                            if (b.Length > 1)
                            {
                                sqlWhere += string.Format(" AND {0}>=@{1}", b[0], i);
                                i++;
                                values.Add(b[1]);
                            }
                            break;
                        case "end":
                            string[] c = item.Value.Split(',');
                            if (c.Length > 1)
                            {
                                sqlWhere += string.Format(" AND {0}<=@{1}", c[0], i);
                                i++;
                                values.Add(c[1]);
                            }
                            break;
                        case "survivalstate":
                            // Same survival codes as Page; these add no parameters, so numbering
                            // is unaffected.
                            var state = item.Value.ToInt();
                            if (state == 2)
                            {
                                sqlWhere += "  AND  cancelStatus in(1,2,3) and survivalState is null  ";
                            }
                            else if (state == 1)
                            {
                                sqlWhere += " AND survivalState=1 ";
                            }
                            else if (state == 0)
                            {
                                sqlWhere += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and survivalState is null and status=0 and cancelStatus=0";
                            }
                            else if (state == 3)
                            {
                                sqlWhere += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and (survivalState is null or survivalState=0) and (status=0 or  cancelStatus in(1,2,3))";
                            }
                            break;
                        case "status":
                            // Same status translation as Page, including the cancel codes and the
                            // fallback that writes the number directly.
                            var status = item.Value.ToInt();
                            if (status == 9)
                            {
                                sqlWhere += "  AND cancelStatus=3 ";
                            }
                            else if (status == 10)
                            {
                                sqlWhere += " AND cancelStatus=2 ";
                            }
                            else if (status == 11)
                            {
                                sqlWhere += " AND cancelStatus=1 ";
                            }
                            else if (status == 12)
                            {
                                sqlWhere += "  AND  cancelStatus in(1,2,3) ";
                            }
                            else if (status == 18)
                            {
                                sqlWhere += "  AND  cancelStatus=0 AND businessId is not null and status>0 and ispay!=1 ";
                            }
                            else if(status == 1)
                            {
                                sqlWhere += " AND (status=11000 or status=11200 ) AND cancelStatus =0";
                            }
                            else if(status == 2)
                            {
                                sqlWhere += " AND (status=20700 or status=20800 ) AND cancelStatus =0";
                            }
                            else if(status == 3)
                            {
                                sqlWhere += "AND (status=30700 or status=30800 ) AND cancelStatus =0";
                            }
                            else
                            {
                                sqlWhere += " AND status=" + status + " AND cancelStatus =0";
                            }
                            break;
                        case "cancelorder":
                            sqlWhere += string.Format(" AND {0} ", item.Value);
                            break;
                        case "cancelremorks":
                            sqlWhere += string.Format(" AND CancelRemarks like '%'+@{0}+'%' ", i);
                            i++;
                            values.Add(item.Value);
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sqlWhere += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // Appended verbatim, exactly as in Page.
            sqlWhere += orderby;
            // Values fill @0..@n, where @0 is the ordertypes argument and dictionary values follow
            // from @1.
            var page = DbHelper.CurrentDb.Page<OrderPre>(pageIndex, pageSize, sqlWhere, values.ToArray());
            return page;
        }

        /// <summary>
        /// Sums totalAmount over rows of the Order table, not OrderPre, using most of Page's filter
        /// keys with a few differences noted below.
        /// </summary>
        public decimal getTotalAmount(Dictionary<string, string> conditions)
        {
            // isPay=1 is fixed in the base clause, so only paid orders count and every filter only
            // narrows that set further.
            string sql = "select sum(totalAmount) from [Order] WHERE isPay=1 ";
            List<object> values = new List<object>();
            if (conditions.Count > 0)
            {
                // Numbering starts at 0 here because the base clause binds nothing.
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "shippertel":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Here shippertel searches only phone and order number, not follow
                                // user or business phone as in Page.
                                sql += string.Format(" AND ((shipperTel like @{0})OR (orderNo like @{0})) ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "amount":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND totalamount>=@{0} ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "orderno":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;

                        case "city":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "ordertypes":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sql += string.Format(" AND ordertypes=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "star":
                            // Same "column,value" lower-bound convention as in Page.
                            string[] b = item.Value.Split(',');
                            if (b.Length > 1)
                            {
                                sql += string.Format(" AND {0}>=@{1}", b[0], i);
                                i++;
                                values.Add(b[1]);
                            }
                            break;
                        case "end":
                            string[] c = item.Value.Split(',');
                            if (c.Length > 1)
                            {
                                sql += string.Format(" AND {0}<=@{1}", c[0], i);
                                i++;
                                values.Add(c[1]);
                            }
                            break;
                        case "survivalstate":
                            // Same parameterless survival codes as Page; codes other than 0 to 3
                            // add nothing.
                            var state = item.Value.ToInt();
                            if (state == 2)
                            {
                                sql += "  AND  cancelStatus in(1,2,3) and survivalState is null  ";
                            }
                            else if (state == 1)
                            {
                                sql += " AND survivalState=1 ";
                            }
                            else if (state == 0)
                            {
                                sql += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and survivalState is null and status=0 and cancelStatus=0";
                            }
                            else if (state == 3)
                            {
                                sql += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and (survivalState is null or survivalState=0) and (status=0 or  cancelStatus in(1,2,3))";
                            }
                            break;
                        case "cancelorder":
                            sql += string.Format(" AND {0} ", item.Value);
                            break;
                        case "cancelremorks":
                            sql += string.Format(" AND CancelRemarks like '%'+@{0}+'%' ", i);
                            i++;
                            values.Add(item.Value);
                            break;
                        case "status":
                            // Only codes 1, 2 and 3 add a clause here. The cancel codes 9 to 12,
                            // 18 and any other number are ignored instead of being matched on
                            // status, so the sum then covers every status.
                            var status = item.Value.ToInt();
                            if (status == 1)
                            {
                                sql += " AND (status=11000 or status=11200 ) AND cancelStatus =0";
                            }
                            else if (status == 2)
                            {
                                sql += " AND (status=20700 or status=20800 ) AND cancelStatus =0";
                            }
                            else if (status == 3)
                            {
                                sql += "AND (status=30700 or status=30800 ) AND cancelStatus =0";
                            }
                            break;
                        case "movehometype":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    // "0" again means no move-home-type filter and binds nothing.
                                    sql += string.Format(" AND MoveHomeType=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Any unlisted key, including channel, ismatchorder and
                                // followorder, falls back to a plain equality test on a column
                                // named by the key.
                                sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // Runs the sum and reads the single scalar as decimal, with values bound to @0..@n in
            // the order they were added.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, values.ToArray());

        }

        /// <summary>
        /// Same paid-only base and filters as getTotalAmount but sums payAmount, so both totals are
        /// computed over the same rows for a given dictionary.
        /// </summary>
        public decimal getTotalPayAmount(Dictionary<string, string> conditions)
        {
            // The base clause again restricts to isPay=1 in the Order table.
            string sql = "select sum(payAmount) from [Order] WHERE isPay=1 ";
            List<object> values = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "shippertel":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Same two-column search as getTotalAmount: phone or order number
                                // only.
                                sql += string.Format(" AND ((shipperTel like @{0})OR (orderNo like @{0})) ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "orderno":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "amount":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND totalamount>=@{0} ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "city":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND areaName like '%'+@{0}+'%' ", i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                        case "ordertypes":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sql += string.Format(" AND ordertypes=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        case "star":
                            string[] b = item.Value.Split(',');
                            if (b.Length > 1)
                            {
                                sql += string.Format(" AND {0}>=@{1}", b[0], i);
                                i++;
                                values.Add(b[1]);
                            }
                            break;
                        case "end":
                            string[] c = item.Value.Split(',');
                            if (c.Length > 1)
                            {
                                sql += string.Format(" AND {0}<=@{1}", c[0], i);
                                i++;
                                values.Add(c[1]);
                            }
                            break;
                        case "survivalstate":
                            var state = item.Value.ToInt();
                            if (state == 2)
                            {
                                sql += "  AND  cancelStatus in(1,2,3) and survivalState is null  ";
                            }
                            else if (state == 1)
                            {
                                sql += " AND survivalState=1 ";
                            }
                            else if (state == 0)
                            {
                                sql += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and survivalState is null and status=0 and cancelStatus=0";
                            }
                            else if (state == 3)
                            {
                                sql += " AND  DATEDIFF(mi,createTime,GETDATE())>5 and (survivalState is null or survivalState=0) and (status=0 or  cancelStatus in(1,2,3))";
                            }
                            break;
                        case "cancelorder":
                            sql += string.Format(" AND {0} ", item.Value);
                            break;
                        case "cancelremorks":
                            sql += string.Format(" AND CancelRemarks like '%'+@{0}+'%' ", i);
                            i++;
                            values.Add(item.Value);
                            break;
                        case "status":
                            // As in getTotalAmount, only codes 1 to 3 narrow by status; any other
                            // code adds nothing.
                            var status = item.Value.ToInt();
                            if (status == 1)
                            {
                                sql += " AND (status=11000 or status=11200 ) AND cancelStatus =0";
                            }
                            else if(status == 2)
                            {
                                sql += " AND (status=20700 or status=20800 ) AND cancelStatus =0";
                            }
                        else if(status == 3)
                            {
                                sql += "AND (status=30700 or status=30800 ) AND cancelStatus =0";
                            }
                            break;
                        case "movehometype":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                if (item.Value != "0")
                                {
                                    sql += string.Format(" AND MoveHomeType=@{0} ", i);
                                    i++;
                                    values.Add(item.Value);
                                }
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // The fallback equality filter on a column named by the key, as in
                                // the other builders.
                                sql += string.Format(" AND {0}=@{1} ", item.Key, i);
                                i++;
                                values.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // Scalar sum of payAmount over the filtered paid rows.
            return DbHelper.CurrentDb.ExecuteScalar<decimal>(sql, values.ToArray());

        }

        /// <summary>
        /// Returns up to count rows from the Order table. where and orderBy are placed into the
        /// text as given, without parameters.
        /// </summary>
        public List<Order> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // Empty values fall back to " 1=1 " and " id desc ", so the statement is always
            // complete even with no filter or ordering.
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // Example: count 10 with empty where and orderBy gives "select top 10 * from [Order]
            // where  1=1  order by  id desc ".
            string sql = string.Format("select top {0} * from [Order] where {1} order by {2}", count, where, orderBy);

            return Query<Order>(sql).ToList();
        }

        public List<OrderPre> GetListByDate(string start, string end)
        {
            // Both bounds are inclusive. They are passed as strings, so they must be in a form the
            // database can compare with createTime.
            string sql = "select  * from [OrderPre] where createTime>=@0 and createTime<= @1";

            // start is bound to @0 and end to @1; all matching rows are returned with no paging.
            return Query<OrderPre>(sql, start, end).ToList();
        }

        public OrderPre GetOrderByOrderNo(string orderNo)
        {
            // Returns the first OrderPre with that orderNo, or null when none matches.
            return this.FirstOrDefault("where orderNo=@0", orderNo);
        }

        /// <summary>
        /// 记录下未开启下单订单
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="input"></param>
        public void RecordNoOpenOrderLog(string userId, AddOrderInput input)
        {
            // The user id must belong to an existing shipper; otherwise BybExecptionExt is thrown
            // and nothing is written.
            var shipper = AppService.UserShipperService.GetById(userId);
            if (shipper == null) { throw new BybExecptionExt("用户不存在"); }

            // Addresses must contain a START and an END entry. FirstOrDefault yields null if
            // either is missing, and the Name/Title reads below then throw.
            var start = input.Addresses.FirstOrDefault(m => m.Type == DTEnum.OrderAddressType.START);
            var end = input.Addresses.FirstOrDefault(m => m.Type == DTEnum.OrderAddressType.END);

            // Builds a new record with a freshly generated order number. bookTime falls back to
            // the current time when absent and remark to an empty string, status starts at 0, and
            // lat/lng come from the start address only.
            NoOpenOrder model = new NoOpenOrder()
            {
                orderNo = Utils.GetOrderNumber(),
                areaName=input.City,
                bookTime = input.BookTime == null ? DateTime.Now : input.BookTime.Value,
                bookType = (int)input.BookType,
                carType = (int)input.CarType,
                needManual = input.NeedManual,
                status = 0,
                remark = string.IsNullOrEmpty(input.Remarks) ? "" : input.Remarks,
                TerminalType = input.TerminalType,
                shipperId = shipper.id,
                shipperTel = shipper.tel,
                shipperName = shipper.name,
                starAddress = start.Name + " " + start.Title,
                endAddress = end.Name + " " + end.Title,
                lat = start.Lat,
                lng = start.Lng,
                createTime = DateTime.Now,
                allowOtherCar=input.allowOtherCar,
                allowPhoto=input.allowPhoto,
                ordertypes=input.OrderTypes,
                isNeedDriver=input.isNeedDriver,
            };

            // The record is written through NoOpenOrderService's Insert, not this service's,
            // because it is a NoOpenOrder rather than an OrderPre.
            NoOpenOrderService service = new NoOpenOrderService();
            service.Insert(model);
        }

        /// <summary>
        ///  修改处理状态
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="reviewStatus"></param>
        /// <param name="reviewStatusMsg"></param>
        public void UpdateReviewStatus(List<string> ids,int reviewStatus,string reviewStatusMsg)
        {
            // Every exception raised in this block, including one from the update statement, is
            // caught and discarded, so callers get no sign of success or failure.
            try
            {
                //过滤为空的数据
                ids.RemoveAll(item => item == null || item.Trim() == "");
                // RemoveAll has already edited the caller's list in place. @0 and @1 hold status
                // and message, so the ids are numbered from 2: ["a","b"] gives "@2,@3" and args
                // [reviewStatus, reviewStatusMsg, "a", "b"].
                var strIds = string.Join(",", ids.Select((item, index) => "@" + (index + 2)));
                // reviewStatus!=@0 leaves rows that already have the target status untouched, so a
                // repeated call changes nothing. If every id was blank, the list is empty and the
                // text contains "in()", which the database rejects and the catch absorbs.
                string sql = "update [Order] set reviewStatus=@0,reviewStatusMsg=@1 where id in(" + strIds + ") and reviewStatus!=@0";
                var args = new List<object> { reviewStatus, reviewStatusMsg };
                // The ids are appended after the two leading arguments so each one lines up with
                // its @2, @3 and following placeholder.
                args.AddRange(ids);
                DbHelper.CurrentDb.Execute(sql, args.ToArray());
            }
            catch(Exception)
            {

            }
        }
    }
}
