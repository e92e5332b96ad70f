/*
 * Reads and writes DownloadRecord rows through the ServiceBase query, insert and first-match
 * helpers, plus direct DbHelper.CurrentDb calls for counting and paging. Single-row lookups return
 * the first match or null. AddDownload builds and inserts a new row stamped with the local time.
 * Page turns a dictionary of filters into a parameterized WHERE clause, followed by the caller's
 * ordering text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class DownloadRecordService : ServiceBase<DownloadRecord>
    {
        /// <summary>
        /// 根据城市获取照片类型，如果该类型包含了该区域则返回
        /// </summary>
        public List<DownloadRecord> GetCityPhotoTypeList(string city)
        {
            // A row matches only when isopen=1 and its areas either contain the city text anywhere
            // or contain the fixed text '全国', so such rows match every city; results are ordered
            // by sortid ascending.
            string query = " where isopen=1 and (areas like '%'+@0+'%' or areas like '%全国%') order by sortid asc ";
            var list = Query(query, city);
            return list.ToList();
        }

        public void AddDownload(string appid, string idfa, string sources, string keywords,int usertype,int client,int actionType)
        {
            DownloadRecord download = new DownloadRecord();
            download.AppId = appid;
            download.Idfa = idfa;
            download.Source = sources;
            download.Keywords = keywords;
            download.Usertype = usertype;
            download.Client = client;
            // The action type has no column of its own: it is stored as text in Remark, so 3
            // becomes "3".
            download.Remark = actionType + "";
            download.CreateTime = DateTime.Now;
            Insert(download);

        }

        public DownloadRecord GetModel(Guid id)
        {
            DownloadRecord model = FirstOrDefault("where id=@0", id);
            return model;
        }
        public DownloadRecord GetModelByAppIdfa(string appid,string idfa)
        {
            DownloadRecord model = FirstOrDefault("where appid=@0 and idfa=@1", appid,idfa);
            return model;
        }
        /// <summary>
        /// Same lookup as GetModelByAppIdfa, but only rows with usertype=1 qualify; null when none
        /// does.
        /// </summary>
        public DownloadRecord GetModelByAppIdfa2(string appid, string idfa)
        {
            DownloadRecord model = FirstOrDefault("where appid=@0 and idfa=@1 and usertype=1", appid, idfa);
            return model;
        }
        public DownloadRecord GetModelByUserId(string userid,int usertype)
        {
            DownloadRecord model = FirstOrDefault("where businessId=@0 and usertype=@1", userid, usertype);
            return model;
        }
       

        /// <summary>
        /// True when at least one row carries this orderno; a count of zero gives false.
        /// </summary>
        public bool IsRepeat(string orderno)
        {
            string sql = "select count(*) from [DownloadRecord] where orderno=@0";
            int num = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);
            return num > 0;
        }
        public Page<DownloadRecord> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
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
                                // The three LIKE tests reuse the same placeholder number, so one
                                // parameter serves all of them.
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
            // orderby is appended verbatim, so the caller supplies the whole ORDER BY text, or an
            // empty string for the default order.
            sql += orderby;
            return DbHelper.CurrentDb.Page<DownloadRecord>(pageIndex, pageSize, sql, parms.ToArray());
        }
    }
}
