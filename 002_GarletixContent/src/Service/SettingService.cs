/*
 * Stores key/value settings in the Setting table and serves them through a process-wide dictionary
 * cache. GetValues rebuilds the static dictionary from all rows with lowercased keys and reuses it
 * while IsNewConfig reports that the cache was built after the stored update-time row. Add(key,
 * value, remark) and SaveValues call UpdateConfig, which rewrites update-time to now and drops the
 * cache, so the next GetValues reloads. Modify, UpdateFiled and Remove write without touching
 * update-time.
 */
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service
{
	/// <summary>
	/// SettingService
	/// </summary>
	public class SettingService : ServiceBase<Setting>
	{
        /// <summary>
        ///增加接口
        /// </summary> 
        public void Add(Setting model)
		{
            Insert(model);
		}
		/// <summary>
		///更新接口
		/// </summary>
        public void Modify(Setting model)
		{
            Update(model);
		}
        /// <summary>
        ///更新接口 strWhere要更新的列，如username='new name'
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // strWhere is the SET clause, inserted verbatim; the statement has no WHERE, so it
            // applies to every row of Setting.
            string strSql = string.Format("update [Setting] set {0}", strWhere);
            var result=Execute(strSql);
            return result > 0;
        }
        /// <summary>
        ///移除接口
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception from the delete is swallowed and reported as false; true means
                // only that nothing was thrown, not that a row matched.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 得到分页数据
        /// </summary>
        public Page<Setting> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // Starting from 1=1 lets each condition be appended the same way with AND.
            string where = " WHERE 1=1 ";
            var param = new List<object>();
            if (conditions.Count > 0)
            {
                int index = 0;
                foreach (var item in conditions)
                {
                    string field = item.Key.ToLower();
                    // Only the default branch exists, so every non-empty condition becomes a
                    // substring LIKE on the column named by its key.
                    switch (field)
                    {
                        default: //模糊匹配
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                // index advances only when a parameter is added, keeping @N
                                // aligned with param; {title:"", key:"site"} yields AND key like
                                // '%'+@0+'%' with param ["site"].
                                index++;
                                param.Add(item.Value);
                            }
                            break;
                    }
                }
            }
            where += orderby;
            // orderby is appended directly after the filters, so it has to carry its own ORDER BY
            // keyword.
            return DbHelper.CurrentDb.Page<Setting>(pageIndex, pageSize, where, param.ToArray());
        }

        /// <summary>
        /// 根据条件得到即期
        /// </summary>
        /// <param name="count">条数</param>
        /// <param name="where">查询条件</param>
        /// <param name="orderBy">排序</param>
        /// <returns></returns>
        public List<Setting> GetTopList(int count, string @where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count is formatted into TOP, and where and orderBy go into the SQL verbatim after
            // their defaults.
            string sql = string.Format("select top {0} * from [Setting] where {1} order by {2}", count, @where, orderBy);
            return this.Query(sql).ToList();
        }

        /// <summary>
        /// Static, so one cache is shared by every SettingService instance in the process; null
        /// means GetValues must rebuild it.
        /// </summary>
        private static Dictionary<string, string> _dic;
        /// <summary>
        /// When the cache was last built; IsNewConfig compares it with the stored update-time
        /// value.
        /// </summary>
        private static DateTime _update;

        /// <summary>
        /// 得到Setting选项
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetValues()
        {

            // IsNewConfig runs a query on every call, so even a cache hit costs one database
            // lookup.
            if (IsNewConfig() && _dic != null)
            {
                return _dic;
            }

            _dic = new Dictionary<string, string>();
            var settings = GetList();
            // Keys are lowercased before storing; if two rows differ only in case, the later one
            // in GetList's order wins, and the update-time row is included like any other.
            foreach (var item in settings)
            {
                //转换成小写存储
                _dic[item.key.ToLower()] = item.value;
            }
            // Recorded after loading, so the cache stays current until update-time is rewritten to
            // a later moment.
            _update = DateTime.Now;

            return _dic;

        }

        public void Add(string key, string value, string remark)
        {
            // Upserts by lowercased key: an existing row is reused and saved over, otherwise a new
            // Setting is created.
            var setModel = this.FirstOrDefault(" where [key]=@0 ", key.ToLower());
            setModel = setModel == null ? new Setting() : setModel;
            setModel.key = key.ToLower();
            setModel.value = value;
            setModel.remark = remark;
            this.Save(setModel);
            // Bumping update-time and clearing _dic makes the next GetValues reload from the
            // table.
            UpdateConfig();
        }


        /// <summary>
        /// 保存所有参数
        /// </summary>
        /// <param name="dic">key/value</param>
        public void SaveValues(Dictionary<string, string> dic)
        {

            foreach (var item in dic.Keys)
            {
                try
                {
                    // Each key is updated on its own and failures are ignored, so one bad key does
                    // not stop the rest; keys with no existing row are not created.
                    this.ExecuteScalar("update setting set [value]=@0 where [key]=@1", dic[item], item.ToLower());
                }
                catch { }
            }
            UpdateConfig();
        }

        public void UpdateConfig()
        {
            // update-time is itself a Setting row, holding DateTime.Now as text in the current
            // culture's format.
            var s = this.FirstOrDefault("where [key]=@0", "update-time");
            if (s == null)
            {
                s = new Garletix.Content.Model.Setting();
            }

            s.key = "update-time";
            s.value = DateTime.Now.ToString();
            s.remark = "最后更新时间";
            this.Save(s);
            // Clearing the cache forces a reload in this process even when the timestamps compare
            // equal.
            _dic = null;
        }

        public bool IsNewConfig()
        {
            var s = this.FirstOrDefault(" where [key]=@0", "update-time");
            if (s == null)
            {
                // With no update-time row yet, one is created and false is returned, so GetValues
                // reloads.
                UpdateConfig();    
                return false;
            }
           
            // Parsed with the current culture, as UpdateConfig wrote it; the cache counts as
            // current only when built strictly later, e.g. built 10:00:05 against 10:00:00 gives
            // true, and a rewrite at 10:01:00 gives false.
            var time = Convert.ToDateTime(s.value);
           return _update>time;
        }
    }
}
