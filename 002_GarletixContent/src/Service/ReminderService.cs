using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 预约单提醒表服务
    /// </summary>
    public class ReminderService : ServiceBase<Model.Reminder>
    {
        #region 常用方法
        /// <summary>
        /// 查找列表(Page)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<Model.Reminder> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // conditions is ignored, so every row is paged.
            var queryStr = " WHERE 1=1 ";
            List<object> args = new List<object>();
            // orderby is appended verbatim.
            queryStr += orderby;
            return DbHelper.CurrentDb.Page<Model.Reminder>(pageIndex, pageSize, queryStr
                , args.ToArray());
        }

        /// <summary>
        ///  按id查找一条数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Model.Reminder GetModel(Guid id)
        {
            var queryStr = " where Id=@0";
            return FirstOrDefault(queryStr, id);
        }

        /// <summary>
        /// 按城市查找
        /// </summary>
        /// <param name="city"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public List<Model.Reminder> GetCityReminder(string city, string type)
        {
            // Matches reminders for this city by substring or set for all areas with area='1';
            // reciveType is also a substring match, so a type that appears inside another type
            // matches it too.
            var sql = " where (area like '%'+@0+'%' or area='1') and reciveType like '%'+@1+'%' ";
            return Query<Model.Reminder>(sql, city, type).ToList(); ;
        }
        /// <summary>
        /// 指定城市查找
        /// </summary>
        /// <param name="city"></param>
        /// <param name="type"></param>
        /// <param name="ordertypes"></param>
        /// <returns></returns>
        public List<Model.Reminder> GetCityReminderByOrderTypes(string city, string type,int ordertypes)
        {
            // Same city and type rules, limited to one OrderTypes value.
            var sql = " where (area like '%'+@0+'%' or area='1') and reciveType like '%'+@1+'%' and OrderTypes=@2";
            return Query<Model.Reminder>(sql, city, type, ordertypes).ToList(); ;
        }

        /// <summary>
        /// 按内容查找数据
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public List<Model.Reminder> GetListByContent(string title)
        {
            var sql = $"SELECT * FROM Reminder WHERE content=@0 ";
            return Query<Model.Reminder>(sql, title).ToList();
        }

        /// <summary>
        ///  按条件查找一条数据
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public Model.Reminder GetModel(string title)
        {
            // Returns only the first reminder whose content equals title; rows are not unique by
            // content.
            var sql = " where content=@0";
            return FirstOrDefault(sql, title);
        }

        /// <summary>
        /// 按条件删除一条数据
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public int DeleteByContent(string title)
        {
            // Deletes every reminder whose content matches, which may be more than one.
            var sql = " delete from Reminder where content=@0";
            return Execute(sql, title);
        }


        /// <summary>
        /// 添加类别
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public void Add(Model.Reminder model)
        {
            Insert(model);
        }

        #endregion
    }
}
