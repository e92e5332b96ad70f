/*
 * Reads and writes Floortbl rows through the ServiceBase helpers and DbHelper.CurrentDb. Lookups
 * by id or floor number return the first match or null. GetFloorList returns every row sorted by
 * floornum. Page builds its WHERE clause from a filter dictionary, numbering placeholders in step
 * with the parameter list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class FloortblService : ServiceBase<Floortbl>
    {
        public List<Floortbl> GetFloorList()
        {
            // The 1=1 test matches every row, so only the ordering by floornum ascending shapes
            // the result.
            string query = " where 1=1  order by floornum asc ";
            var list = Query(query);
            return list.ToList();
        }

        /// <summary>
        /// actionType is stored as text in Remark (2 becomes "2"), and CreateTime takes the local
        /// time before Insert.
        /// </summary>
        public void AddDownload(string appid, string idfa, string sources, string keywords, int usertype, int client, int actionType)
        {
            Floortbl download = new Floortbl();
            download.Remark = actionType + "";
            download.CreateTime = DateTime.Now;
            Insert(download);

        }

        public Floortbl GetModel(Guid id)
        {
            Floortbl model = FirstOrDefault("where id=@0", id);
            return model;
        }
        public Floortbl GetModelByFloorNum(int FloorNum)
        {
            // Returns the first row with this floor number, or null when there is none.
            Floortbl model = FirstOrDefault("where FloorNum=@0 ", FloorNum);
            return model;
        }
        public Floortbl GetModelByAppIdfa2(string appid, string idfa)
        {
            Floortbl model = FirstOrDefault("where appid=@0 and idfa=@1 and usertype=1", appid, idfa);
            return model;
        }
        public Floortbl GetModelByUserId(string userid, int usertype)
        {
            Floortbl model = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            return model;
        }
       

        /// <summary>
        /// True when any Floortbl row has this orderno; zero rows gives false.
        /// </summary>
        public bool IsRepeat(string orderno)
        {
            string sql = "select count(*) from [Floortbl] where orderno=@0";
            int num = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return num > 0;
        }
        public Page<Floortbl> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string sql = " WHERE 1=1 ";
            List<object> parms = new List<object>();
            if (conditions.Count > 0)
            {
                int count = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        case "keywords":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND (receivename like '%'+@{0}+'%' OR detailaddr like '%'+@{0}+'%' OR receivetel like '%'+@{0}+'%')", count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                sql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, count);
                                count++;
                                parms.Add(item.Value);
                            }
                            break;
                    }
                }

            }
            // The ordering text is concatenated as given, so it must start with ORDER BY or be
            // empty.
            sql += orderby;
            return DbHelper.CurrentDb.Page<Floortbl>(pageIndex, pageSize, sql, parms.ToArray());
        }
    }
}
