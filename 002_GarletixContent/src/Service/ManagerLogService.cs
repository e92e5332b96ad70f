/*
 * Records administrator actions in ManagerLog and reads them back. Add stamps each entry with the
 * current time and the client IP. The read methods page a caller-filtered list or the category-1
 * Edit entries for one content key, or fetch the latest such entry, and Delete(int) purges entries
 * older than a given number of days.
 */
using System;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 管理员操作日志列表
    /// </summary>
    public class ManagerLogService : ServiceBase<ManagerLog>
    {


        /// <summary>
        /// 添加管理员日志
        /// </summary>
        public int Add(int id, string user_name, string action_type, string remark, string content_key = null, int contnet_category = 0)
        {
            ManagerLog model = new ManagerLog();
            model.user_name = user_name;
            model.action_type = action_type;
            model.remark = remark;
            model.add_time = DateTime.Now;
            model.user_id = id;
            // The IP comes from the current request through the common request helper.
            model.user_ip = Common.DTRequest.GetIP();
            model.content_key = content_key;
            model.contnet_category = contnet_category;
            this.Insert(model);

            // The result is always 1 once Insert returns; it is not a count read from the
            // database.
            return 1;
        }

        /// <summary>
        /// 获取日志列表
        /// </summary>
        public Page<ManagerLog> GetList(int pageSize, int page, string _strWhere, string _orderby, out int totalCount)
        {
            // An empty filter means every row, and an empty order means the highest ids first.
            _strWhere = string.IsNullOrEmpty(_strWhere) ? " 1=1 " : _strWhere;
            _orderby = string.IsNullOrEmpty(_orderby) ? " id desc " : _orderby;
            var result = this.Page(page, pageSize, string.Format("select * from ManagerLog where {0} order by {1}", _strWhere, _orderby));
            // totalCount mirrors the page's TotalItems so that callers can read it without the
            // Page object.
            totalCount = result.TotalItems;
            return result;
        }


        /// <summary>
        /// 分页获取数据
        /// </summary>
        public Page<ManagerLog> GetListById(int pageSize, int page, string type, string orderby)
        {
            // The filter is fixed to Edit actions in content category 1 for the given content_key.
            // orderby is appended directly, so it needs its own ORDER BY.
            string sqlWhere = " WHERE 1=1 AND action_type='Edit' AND contnet_category=1 AND content_key=@0";
            sqlWhere += orderby;

            return DbHelper.CurrentDb.Page<ManagerLog>(page, pageSize, sqlWhere, type);
        }

        /// <summary>
        /// 获取最后编辑一条记录
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public ManagerLog GetLastModel(string type)
        {
            // TOP 1 with add_time descending returns the most recent Edit entry for the key.
            string sql = " SELECT TOP 1 * FROM ManagerLog WHERE 1=1 AND action_type='Edit' AND contnet_category=1 AND content_key=@0 order by add_time desc";
            return FirstOrDefault(sql, type);
        }

        /// <summary>
        /// 清除过时的日志记录
        /// </summary>
        /// <returns></returns>
        public int Delete(int day)
        {
            string sql = "delete ManagerLog where add_time<@0";
            // The cutoff is measured from now; for example, day = 30 deletes entries added more
            // than 30 days ago. The return value is the number of rows removed.
            int iResult = this.Execute(sql, DateTime.Now.AddDays(-day));

            return iResult;
        }
    }
}
