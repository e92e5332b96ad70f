/*
 * Looks up CityCarPrice rows through the ServiceBase helpers and DbHelper.CurrentDb, matching by
 * id, sku and code, or by area text with car name or car code. The area/code lookup falls back to
 * a nationwide row when no area matches. Page assembles an admin filter from a dictionary with
 * positional parameters kept aligned to the argument list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using System.Data.SqlTypes;

namespace Garletix.Content.Service
{
    public class CityCarPriceService : ServiceBase<CityCarPrice>
    {
        /// <summary>
        /// 不分页
        /// </summary>
        /// <returns></returns>
        public List<CityCarPrice> GetFloorList()
        {
            // Returns every row, ordered by floornum ascending.
            var sql = " where 1=1  order by floornum asc ";
            var cityCarPrice = Query<CityCarPrice>(sql);
            var FloorList = cityCarPrice.ToList();
            return FloorList;
        }

        public CityCarPrice GetModel(Guid id)
        {
            var cityCarPrice = FirstOrDefault("where id=@0", id);
            return cityCarPrice;
        }

        public CityCarPrice GetModelBySkuAndCode(int code,string sku)
        {
            // sku binds @0 and code binds @1, reversed from the parameter order.
            var CityCarPrice = FirstOrDefault("where sku=@0  and carCode=@1", sku, code);
            return CityCarPrice;
        }

        public CityCarPrice GetModelByAreaAndCarName(string carname,string area)
        {

            // area binds @0 and carname @1; both are substring matches, so "京" would match any
            // area containing it.
            var CityCarPrice = FirstOrDefault("where  areas like '%'+@0+'%'  and cartype like '%'+@1+'%'",  area,carname);
            return CityCarPrice;
        }

        public CityCarPrice GetModelByAreaAndCarCode(string carname, string area)
        {

            // The carname argument binds @1 and is compared with the carcode column.
            var CityCarPrice = FirstOrDefault("where areas like '%'+@0+'%'   and carcode=@1",  area, carname);
            if (CityCarPrice == null)
            {
                // Both arguments are still passed so carname stays at @1; @0 is simply not
                // referenced by this nationwide (全国) query.
                CityCarPrice = FirstOrDefault("where areas like '%全国%'  and carcode=@1", area, carname);

            }
            return CityCarPrice;
        }

        public CityCarPrice GetModelByAppIdfa2(string appid, string idfa)
        {
            var CarTypePricetbl = FirstOrDefault("where appid=@0 and idfa=@1 and usertype=1", appid, idfa);
            return CarTypePricetbl;
        }

        public CityCarPrice GetModelByUserId(string userid, int usertype)
        {
            var CarTypePricetbl = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            return CarTypePricetbl;
        }
        public bool IsRepeat(string orderno)
        {

            var sql = "select count(*) from [CityCarPrice] where orderno=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return count > 0;
        }
        /// <summary>
        /// 后台管理分页
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<CityCarPrice> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // "1=1" lets each condition start with AND.
            var where = " WHERE 1=1 ";
            var args = new List<object>();

            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if (!String.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND (receivename like '%'+@{0}+'%' OR detailaddr like '%'+@{0}+'%' OR receivetel like '%'+@{0}+'%')", index);
                                index++;
                                args.Add(item.Value);
                            }
                            break;
                        default:
                            // Only identifier-shaped keys (letters, digits, underscore, dot) are
                            // spliced in as column names; others are skipped along with their
                            // value.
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
            // The clause, with orderby appended, and the collected arguments go to the paged
            // query.
            return DbHelper.CurrentDb.Page<CityCarPrice>(pageIndex, pageSize, where, args.ToArray());
        }
    }
}
