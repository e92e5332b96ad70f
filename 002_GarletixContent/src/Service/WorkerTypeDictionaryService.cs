/*
 * Reads and maintains the worker-type dictionary. It looks up types by id, code, name or area
 * link, lists and pages them, and deletes by id. Some lookups go to the database each time;
 * GetModelById tries GlobalService first, and the code lookup filters a cached full-table list
 * stored under "cache_WorkerTypeDictionary". The two helpers at the end turn comma-separated id or
 * name lists into joined strings.
 */
using Garletix.Repository;
using Garletix.Content.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ThoughtWorks.QRCode.Codec;
using ThoughtWorks.QRCode.Codec.Util;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Data.Common;
using System.Data.OleDb;
using System.Data;
using Garletix.Common;
using Garletix.Repository.Config;
using System.Text.RegularExpressions;
namespace Garletix.Content.Service
{
	public class WorkerTypeDictionaryService : ServiceBase<WorkerTypeDictionary>
	{
		/// <summary>
		/// 返回工种字典model
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public WorkerTypeDictionary GetModel(Guid id)
        {
			// No status filter is applied here, unlike GetModelById and GetWorkerIdByName.
			string szSql = @" where Id=@0";
			WorkerTypeDictionary result = FirstOrDefault($"{szSql}", id);
			return result;
		}

        /// <summary>
        /// 根据id获取工种模型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public WorkerTypeDictionary GetModelById(Guid id)
        {
            // GlobalService is consulted first. Only on a miss is the database queried, and that
            // query also requires status=1.
            var model = GlobalService.GetWorkeType(id);
            if (model != null)
            {
                return model;
            }
            else
            {
                string szSql = @" where Id=@0 AND status=1";
                WorkerTypeDictionary result = FirstOrDefault($"{szSql}", id);
                return result;
            }
        }

        /// <summary>
        /// 返回工种字典model缓存读取
        /// </summary>
        /// <returns></returns>
        public List<WorkerTypeDictionary> GetModelByCache()
        {
            // This cache key is shared with GetModelCache, so both read the same cached full-table
            // list.
            List<WorkerTypeDictionary> result = QueryByCache("cache_WorkerTypeDictionary", "SELECT  * FROM WorkerTypeDictionary ").ToList();
            return result;
        }
        /// <summary>
        /// 获取工种最后插入数据表
        /// </summary>
        /// <returns></returns>
        public WorkerTypeDictionary GetModelId()
        {
            string szSql = @" SELECT TOP 1 * FROM WorkerTypeDictionary ORDER BY insertTime DESC";
            return FirstOrDefault($"{szSql}");
        }

        /// <summary>
        /// 根据code获取实体类方法
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public WorkerTypeDictionary GetModelByWorkerCode(string code)
		{
			string szSql = @" where code=@0";
			WorkerTypeDictionary result = FirstOrDefault($"{szSql}", code);
			return result;
		}
        /// <summary>
        /// 根据code获取实体类方法
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public WorkerTypeDictionary GetModelCache(string code)
        {
			string szSql = @"select * from [WorkerTypeDictionary] ";
			List<WorkerTypeDictionary> list = QueryByCache("cache_WorkerTypeDictionary", szSql).ToList();
			if (list == null)
			{
				return null;
			}
			// code is converted to a string for comparison, and the first match wins. An unknown
			// code returns null.
			list = list.FindAll(item => item.code.ToString() == code);
			return (list.Count == 0) ? null : list[0];
		}

        /// <summary>
        /// 根据工种名称和所属区域Id返回工种字典model
        /// </summary>
        /// <param name="id">区域Id</param>
        /// <param name="name">工种名称</param>
        public WorkerTypeDictionary GetModelByAreaIdAndName(Guid id, string name)
        {
            // @1 binds id and is compared with CA.WorkerTypeId. So the result is the type with
            // that id and name, provided it has at least one WorkerAreaSetting row.
            string szSql = @"  SELECT CD.* FROM [WorkerTypeDictionary] AS CD,dbo.WorkerAreaSetting AS CA WHERE CD.id = CA.WorkerTypeId AND CD.NAME = @0 AND CA.WorkerTypeId = @1";
            WorkerTypeDictionary result = FirstOrDefault($"{szSql}", name, id);
            return result;
        }

        /// <summary>
        /// 判断是否存在同名工种
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            // Counts rows of any status, so a disabled type with the same name also counts as a
            // repeat.
            string szSql = @"select count(*) from [WorkerTypeDictionary] where name=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(szSql, title);
            return count > 0;
        }
        /// <summary>
        /// 根据工种名获取获取工种Id
        /// </summary>
        public WorkerTypeDictionary GetWorkerIdByName(string name)
        {
			// Only active types match. When names repeat, FirstOrDefault keeps one row.
			string szSql = @"select * from [WorkerTypeDictionary] where name=@0 AND status=1";
			WorkerTypeDictionary WorkerId = FirstOrDefault($"{szSql}", name);
			return WorkerId;
		}

		/// <summary>
		/// 获取工种字典分页数据
		/// </summary>
		/// <param name="pageIndex"></param>
		/// <param name="pageSize"></param>
		/// <param name="conditions"></param>
		/// <param name="orderby"></param>
		/// <returns></returns>
		public Page<WorkerTypeDictionary> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
			string szSql = " WHERE 1=1 ";
			List<object> szParams = new List<object>();
			// orderby is appended only if it is one or more comma-separated columns, optionally
			// bracketed or table-prefixed, each with ASC or DESC. "ORDER BY t.[name] DESC, code"
			// passes; "ORDER BY name -- x" fails and the page comes back unordered.
			if (!string.IsNullOrEmpty(orderby) && !Regex.IsMatch(orderby, @"^\s*ORDER\s+BY\s+(\[?\w+\]?\.)?\[?\w+\]?(\s+(ASC|DESC))?(\s*,\s*(\[?\w+\]?\.)?\[?\w+\]?(\s+(ASC|DESC))?)*\s*$", RegexOptions.IgnoreCase))
			{
				orderby = string.Empty;
			}
			szSql = szSql + orderby;
			return DbHelper.CurrentDb.Page<WorkerTypeDictionary>(pageIndex, pageSize, szSql, szParams.ToArray());
        }

		/// <summary>
		/// 根据工种Id删除方法 
		/// </summary>
		/// <param name="id">工种Id</param>
		/// <returns></returns>
		public bool RemoveById(string id)
		{
			try
			{
				// Any exception from the delete is caught and turned into false.
				Delete($@"where id=@0", id);
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// 根据工种Id获取工种信息
		/// </summary>
		/// <param name="id">工种id</param>
		/// <returns></returns>
		public WorkerTypeDictionary GetWorkerListById(Guid id)
        {
			string szSql = @"SELECT * FROM WorkerTypeDictionary WHERE id=@0";
			WorkerTypeDictionary result = FirstOrDefault($"{szSql}", id);
			return result;
		}

        /// <summary>
        /// 获取司机工作类型
        /// </summary>
        /// <returns></returns>
        public List<WorkerTypeDictionary> GetWorkerListByStatus()
        {
            string szSql = "WHERE status=1";
            return Query<WorkerTypeDictionary>($"{szSql}").ToList();
        }


        /// <summary>
        /// 根据工种Id集合拿到工种名称集合
        /// </summary>
        /// <param name="list"></param> 
        /// <returns></returns>
        public void GetWorkerTypeNameById(List<CurrentClass> list, out string WorkerTypeId, out string WorkerTypeName)
        {
            string workerTypeName = string.Empty;
            string id = string.Empty;

            // Entries with the same WorkerTypeId string are collapsed to the first, so duplicates
            // are dropped only when the whole string is identical.
            list = list.GroupBy(s => s.WorkerTypeId).Select(r => r.First()).ToList();
            foreach (var item in list)
            {
                if (item.WorkerTypeId != null)
                {
                    foreach (var item1 in item.WorkerTypeId.ToString().Split(','))
                    {
                        // Each id goes through GetModelById, which tries the cache and then active
                        // rows. Ids that resolve to no name are left out of both outputs.
                        string Name = GetModelById(StringExt.ToGuid(item1.ToString()))?.name;
                        if (Name != null)
                        {
                            // Both outputs keep a trailing comma. For "a,b" where only a resolves
                            // to X, the outputs are "a," and "X,".
                            id = id + item1.ToString() + ",";
                            workerTypeName = workerTypeName + Name + ",";
                        }

                    }
                }
            }

            WorkerTypeId = id;
            WorkerTypeName = workerTypeName;
        }
        /// <summary>
        /// 根据工种名拿到旧工种Id
        /// </summary>
        /// <param name="WorkerName"></param> 
        /// <param name="WorkerTypeId"></param> 
        /// <returns></returns>
        public void GetWorkerTypeIdByName(string WorkerName, out string WorkerTypeId)
        {
            string Id = string.Empty;
            if (!string.IsNullOrEmpty(WorkerName))
            {
                foreach (var item in WorkerName.TrimEnd(',').Split(','))
                {
                    // An unknown or inactive name adds an empty slot, so for "X,Y," with X unknown
                    // the list is built as ",idY," and trimmed to ",idY".
                    Id = Id + new WorkerTypeDictionaryService().GetWorkerIdByName(item)?.id + ",";
                }
                Id = Id.TrimEnd(',');
            }
            WorkerTypeId = Id;
        }
    }
}
