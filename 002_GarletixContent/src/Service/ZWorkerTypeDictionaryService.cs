/*
 * Looks up and maintains ZWorkerTypeDictionary rows through ServiceBase. Some lookups only see
 * rows with status=1. GetModelByCache and GetModelCache read through the same cache key,
 * cache_ZWorkerTypeDictionary. Paging builds LIKE filters only from keys shaped like identifiers.
 * Two helpers convert between comma-joined id and name strings, looking up each piece with
 * GetModelById or GetWorkerIdByName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class ZWorkerTypeDictionaryService : ServiceBase<ZWorkerTypeDictionary>
    {
        /// <summary>
        /// 根据Id获取实体
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public ZWorkerTypeDictionary GetModel(Guid id)
        {
            // No status filter, so inactive rows are returned as well. GetModelById below returns
            // null for them.
            var wheresql = @" where Id=@0";
            return FirstOrDefault(wheresql, id);
        }

        public ZWorkerTypeDictionary GetModelById(Guid id)
        {
            var wheresql = @" where Id=@0 AND status=1";
            return FirstOrDefault(wheresql, id);
        }
        public List<ZWorkerTypeDictionary> GetModelByCache()
        {
            // Shares its cache key with GetModelCache, so both read the list stored under that
            // key.
            List<ZWorkerTypeDictionary> model = QueryByCache("cache_ZWorkerTypeDictionary", "SELECT  * FROM ZWorkerTypeDictionary ").ToList();
            return model;
        }

        public ZWorkerTypeDictionary GetModelId()
        {
            // Passes a full SELECT with TOP 1 instead of a where clause. It yields the most
            // recently inserted row, or null for an empty table.
            var wheresql = @" SELECT TOP 1 * FROM ZWorkerTypeDictionary ORDER BY insertTime DESC";
            return FirstOrDefault(wheresql);
        }

        /// <summary>
        /// 根据Code获取实体
        /// </summary>
        /// <param name="code">code</param>
        /// <returns></returns>
        public ZWorkerTypeDictionary GetModelByWorkerCode(string code)
        {
            var wheresql = @" where code=@0";
            return FirstOrDefault(wheresql, code);
        }

        /// <summary>
        /// The parameter named code is compared against the name column.
        /// </summary>
        public ZWorkerTypeDictionary GetModelByWorkerName(string code)
        {
            var wheresql = @" where name=@0";
            return FirstOrDefault(wheresql, code);
        }


        public ZWorkerTypeDictionary GetModelCache(string code)
        {
            var sql = @"select * from [ZWorkerTypeDictionary] ";
            var list = QueryByCache("cache_ZWorkerTypeDictionary", sql).ToList();
            if (list == null)
            {
                return null;
            }
            // Compares each entry's code.ToString() with the argument. Returns the first match, or
            // null.
            return list.Find(item => item.code.ToString() == code);
        }

        /// <summary>
        /// 根据工种Id和名称获取实体
        /// </summary>
        /// <param name="id">工种Id</param>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public ZWorkerTypeDictionary GetModelByAreaIdAndName(Guid id, string name)
        {
            // The id filters CA.WorkerTypeId. A row comes back only when its name matches and at
            // least one WorkerAreaSetting row references it.
            const string sqlText = @"  SELECT CD.* FROM [ZWorkerTypeDictionary] AS CD,dbo.WorkerAreaSetting AS CA WHERE CD.id = CA.WorkerTypeId AND CD.NAME = @0 AND CA.WorkerTypeId = @1";
            var model = FirstOrDefault(sqlText, name, id);
            return model;
        }

        /// <summary>
        /// 根据名称判断是否重复
        /// </summary>
        /// <param name="title">名称</param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            const string sqlText = @"select count(*) from [ZWorkerTypeDictionary] where name=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sqlText, title);
            // Counts rows of any status, so an inactive row with the same name still counts as a
            // repeat.
            return count > 0;
        }

        public ZWorkerTypeDictionary GetWorkerIdByName(string name)
        {
            // Only active rows match. GetWorkerTypeIdByName relies on this for every name it
            // resolves.
            string sql = @"select * from [ZWorkerTypeDictionary] where name=@0 AND status=1";
            ZWorkerTypeDictionary model = FirstOrDefault(sql, name);
            return model;
        }

        /// <summary>
        /// 数据检索（分页）
        /// </summary>
        /// <param name="pageIndex">当前页数</param>
        /// <param name="pageSize">页大小</param>
        /// <param name="conditions">查询条件</param>
        /// <returns></returns>
        public Page<ZWorkerTypeDictionary> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var wheresql = @" WHERE 1=1 ";
            var parmsList = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (KeyValuePair<string, string> item in conditions)
                {
                    // A key must start with a letter or underscore and contain only letters,
                    // digits, underscores or dots. For example, "t.name" passes but "name desc"
                    // does not. Skipped keys and empty values use no index.
                    if (!string.IsNullOrEmpty(item.Value) && Regex.IsMatch(item.Key, @"^[A-Za-z_][A-Za-z0-9_\.]*$"))
                    {
                        wheresql += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                        index++;
                        parmsList.Add(item.Value);
                    }
                }
            }
            // orderby is appended unchecked, so callers must pass either an empty string or a
            // leading-space ORDER BY clause.
            wheresql += orderby;
            return DbHelper.CurrentDb.Page<ZWorkerTypeDictionary>(pageIndex, pageSize, wheresql, parmsList.ToArray());
        }

        /// <summary>
        /// 根据id删除数据
        /// </summary>
        /// <param name="id">id</param>
        public bool RemoveById(string id)
        {
            try
            {
                // Any exception from Delete becomes false. True does not show that a matching row
                // existed.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据Id获取工种信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ZWorkerTypeDictionary GetWorkerListById(Guid id)
        {
            string sql = @"SELECT * FROM ZWorkerTypeDictionary WHERE id=@0";
            return FirstOrDefault(sql, id);
        }

        /// <summary>
        /// 获取正常工种信息
        /// </summary>
        public List<ZWorkerTypeDictionary> GetWorkerListByStatus()
        {
            // Only a where clause is passed; the select part comes from Query.
            string sql = @"WHERE status=1";
            return Query<ZWorkerTypeDictionary>(sql).ToList();
        }
        /// <summary>
        /// 根据id获取名称等信息
        /// </summary>
        /// <param name="list"></param>
        /// <param name="WorkerTypeId"></param>
        /// <param name="WorkerTypeName"></param>
        public void GetWorkerTypeNameById(List<CurrentClass> list, out string WorkerTypeId, out string WorkerTypeName)
        {
            string WWorkerTypeName = string.Empty;

            string WWorkerTypeId = string.Empty;

            // Keeps the first item for each WorkerTypeId. This reassigns only the local parameter,
            // so the caller's list is unchanged.
            list = list.GroupBy(s => s.WorkerTypeId).Select(r => r.First()).ToList();
            foreach (var item in list)
            {
                if (item.WorkerTypeId.ToString().Contains(',') || item.WorkerTypeId != null)//如果有逗号
                {
                    // Splitting covers both single ids and comma-joined ones; a value with no
                    // comma yields one part.
                    string[] arr = item.WorkerTypeId.ToString().Split(',');//拆分逗号加的字符串
                    foreach (var items in arr)
                    {
                        // Each part goes through ToGuid and GetModelById, so unknown or inactive
                        // ids give null and are dropped.
                        string data = GetModelById(items.ToString().ToGuid())?.name;//拆分后获取每组id获取名字
                        if (data != null)
                        {
                            // Both outputs keep a trailing comma. For ids "A,B" with B inactive,
                            // the results are "A," and A's name followed by a comma.
                            WWorkerTypeId = WWorkerTypeId + items + ",";
                            WWorkerTypeName = WWorkerTypeName + data + ",";
                        }
                    }
                }

            }
            WorkerTypeId = WWorkerTypeId;
            WorkerTypeName = WWorkerTypeName;
        }
        /// <summary>
        /// 根据名字获取id
        /// </summary>
        /// <param name="WorkerName"></param>
        /// <param name="WorkerTypeId"></param>
        public void GetWorkerTypeIdByName(string WorkerName, out string WorkerTypeId)
        {
            string WWorkerTypeId = string.Empty;
            // Empty input gives an empty id string. Null input reaches TrimEnd and throws
            // NullReferenceException.
            if (WorkerName != "")
            {
                // A trailing comma is removed first, so "x,y," yields two names.
                string[] arr = WorkerName.TrimEnd(',').Split(',');//拆分逗号加的字符串
                foreach (var items in arr)
                {
                    // An unmatched name adds only a comma. For "x,z" with z unmatched, the text
                    // becomes "idx,,", which the trim below reduces to "idx". An unmatched name in
                    // the middle leaves an empty segment, for example "idx,,idy".
                    WWorkerTypeId = WWorkerTypeId + new ZWorkerTypeDictionaryService().GetWorkerIdByName(items)?.id + ",";//拆分后获取每组名字获取id
                }
                WWorkerTypeId = WWorkerTypeId.TrimEnd(',');//前面追加了一个，所以要移掉末尾的，
            }

            WorkerTypeId = WWorkerTypeId;
        }


    }
}
