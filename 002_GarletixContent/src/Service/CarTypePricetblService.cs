/*
 * Reads and writes CarTypePricetbl rows through the ServiceBase helpers (Query, FirstOrDefault,
 * Insert) and DbHelper.CurrentDb. The lookups each pass a SQL WHERE fragment with positional @n
 * parameters and return a single row or a list. Page builds an admin filter from a key/value
 * dictionary, keeping placeholder numbers in step with the argument list before handing both to
 * DbHelper.CurrentDb.Page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
namespace Garletix.Content.Service
{
    public class CarTypePricetblService : ServiceBase<CarTypePricetbl>
    {
        /// <summary>
        /// 不分页
        /// </summary>
        /// <returns></returns>
        public List<CarTypePricetbl> GetAllCarPriceList()
        {
            // The fragment is only a WHERE/ORDER BY tail; it keeps rows with startmileage above
            // zero, oldest createtime first.
            var sql = " where startmileage>0  order by createtime asc ";
            var carTypePricetbl = Query<CarTypePricetbl>(sql);
            var CarPriceList = carTypePricetbl.ToList();
            return CarPriceList;
        }


        /// <summary>
        /// 添加下载统计信息
        /// </summary>
        /// <param name="idfa"></param>
        public void AddDownload(string appid, string idfa, string sources, string keywords, int usertype, int client, int actionType)
        {
            CarTypePricetbl new_model = new CarTypePricetbl();

            // The stored record carries only actionType, as its Remark text, and the current local
            // time.
            new_model.Remark = actionType.ToString();
            new_model.CreateTime = DateTime.Now;
            Insert(new_model);
        }


        public CarTypePricetbl GetModel(Guid id)
        {
            // When no row matches, the caller gets whatever FirstOrDefault yields for an empty
            // result.
            var CarTypePricetbl = FirstOrDefault("where id=@0", id);
            return CarTypePricetbl;
        }
        
        public CarTypePricetbl GetModelBySkuAndCode(int code, string sku)
        {
            // sku binds @0 and code binds @1, the reverse of the method's parameter order.
            var CarTypePricetbl = FirstOrDefault("where sku=@0  and carCode=@1", sku, code);
            return CarTypePricetbl;
        }

        public CarTypePricetbl GetModelByCityAndCode(int code, string city)
        {
            // A row matches when its city contains the given text or contains the nationwide
            // marker 全国. With no ORDER BY, which of several matching rows comes back is not fixed.
            var CarTypePricetbl = FirstOrDefault("where (city like '%'+@0+'%' or city like '%全国%')  and carCode=@1", city, code);
            return CarTypePricetbl;
        }

        public CarTypePricetbl GetModelByAppIdfa2(string appid, string idfa)
        {
            // usertype is fixed at 1 here rather than taken from a parameter.
            var CarTypePricetbl = FirstOrDefault("where appid=@0 and idfa=@1 and usertype=1", appid, idfa);
            return CarTypePricetbl;
        }
        public CarTypePricetbl GetModelByUserId(string userid, int usertype)
        {
            var CarTypePricetbl = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            return CarTypePricetbl;
        }
        public bool IsRepeat(string orderno)
        {

            // True as soon as one row has this orderno.
            var sql = "select count(*) from [CarTypePricetbl] where orderno=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return count > 0;
        }
        /// <summary>
        /// 后台管理分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<CarTypePricetbl> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // "1=1" lets every later condition be appended with a leading AND.
            var where = " WHERE 1=1 ";
            var args = new List<object>();

            if (conditions.Count > 0)
            {
                // index advances only when an argument is added, so @n always matches args[n].
                // Example: keywords="abc", carcode="5" gives " AND sku like '%'+@0+'%'  AND
                // carcode=@1 " with args ["abc","5"].
                int index = 0;
                foreach (var item in conditions)
                {
                    // Keys are compared in lower case, so "CarCode" takes the carcode branch.
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                where += String.Format(" AND sku like '%'+@{0}+'%' ", index);
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                        case "carcode":
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                where += String.Format(" AND carcode=@{0} ", index);
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                        default:
                            // Other keys become column names only if they look like identifiers
                            // (letters, digits, underscore, dot); a key such as "t.name" is used,
                            // one containing a space or quote is skipped.
                            if (!String.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, "^[A-Za-z_][A-Za-z0-9_\\.]*$"))
                            {
                                where += String.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // The assembled clause, with the appended orderby text, and the arguments go to the
            // paged query.
            return DbHelper.CurrentDb.Page<CarTypePricetbl>(pageIndex, pageSize, where, args.ToArray());
        }
    }
}
