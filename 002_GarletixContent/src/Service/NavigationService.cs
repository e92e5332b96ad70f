/*
 * Builds the navigation menu tree for one nav_type as a flat DataTable in depth-first order, and
 * offers single-row lookups, inserts, deletes and raw column updates on the navigation table.
 * GetList loads every row of the type in one query, sorted by sort_id then id descending, and
 * GetChilds recursively walks that in-memory list from the requested parent. Each node is added
 * followed by all its descendants, with a class_layer computed from its depth rather than read
 * from the row.
 */
using Garletix.Common;
using static Garletix.Common.DTEnum;
using Garletix.Content.Model;
using Garletix.Repository;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlTypes;

namespace Garletix.Content.Service
{
    /// <summary>
    /// NavigationService
    /// </summary>
    public class NavigationService : ServiceBase<Navigation>
    {

        /// <summary>
        /// 得到菜单导航数据集
        /// </summary>
        public DataTable GetList(int parent_id, string nav_type)
        {
            // The tree is assembled in memory from this single read, so this sort order becomes
            // the sibling order in the output.
            string strSql = "select * from navigation where nav_type=@0 order by sort_id asc,id desc";
            var oldData = this.Query(strSql, nav_type).ToList();
            // The columns mirror the Navigation fields plus class_layer, which the walk fills from
            // the recursion depth.
            DataTable newData = new DataTable();
            newData.Columns.Add("id", typeof(int));
            newData.Columns.Add("parent_id", typeof(int));
            newData.Columns.Add("channel_id", typeof(int));
            newData.Columns.Add("class_layer", typeof(int));
            newData.Columns.Add("nav_type", typeof(string));
            newData.Columns.Add("name", typeof(string));
            newData.Columns.Add("title", typeof(string));
            newData.Columns.Add("sub_title", typeof(string));
            newData.Columns.Add("icon_url", typeof(string));
            newData.Columns.Add("link_url", typeof(string));
            newData.Columns.Add("sort_id", typeof(int));
            newData.Columns.Add("is_lock", typeof(int));
            newData.Columns.Add("remark", typeof(string));
            newData.Columns.Add("action_type", typeof(string));
            newData.Columns.Add("is_sys", typeof(int));


            // Passing layer 0 works because GetChilds increments it on entry, so direct children
            // of parent_id get class_layer 1.
            GetChilds(oldData, newData, parent_id, 0);
            return newData;
        }

        /// <summary>
        /// 得到子类
        /// </summary>
        private void GetChilds(List<Navigation> oldData, DataTable newData, int parent_id, int class_layer)
        {
            // Example: GetList(0, type) gives top-level items layer 1, their children layer 2,
            // their grandchildren layer 3.
            class_layer++;
            // Filtering the full list on each call keeps the SQL sort among siblings; rows whose
            // chain of parents never reaches the starting parent_id are not emitted.
            var ms = oldData.Where(m => m.parent_id == parent_id);
            foreach (var item in ms)
            {
                DataRow dr = newData.NewRow();
                dr["id"] = item.id;
                dr["parent_id"] = item.parent_id;
                dr["channel_id"] = item.channel_id;
                dr["class_layer"] = class_layer;
                dr["nav_type"] = item.nav_type;
                dr["name"] = item.name;
                dr["title"] = item.title;
                dr["sub_title"] = item.sub_title;
                dr["icon_url"] = item.icon_url;
                dr["link_url"] = item.link_url;
                dr["sort_id"] = item.sort_id;
                dr["is_lock"] = item.is_lock;
                dr["remark"] = item.remark;
                dr["action_type"] = item.action_type;
                dr["is_sys"] = item.is_sys;
                newData.Rows.Add(dr);

                // Recursing right after adding the row puts each node's whole subtree directly
                // beneath it; the walk relies on parent_id links forming a tree, since a cycle
                // would keep recursing.
                GetChilds(oldData, newData, item.id, class_layer);
            }
        }

        /// <summary>
        /// 更新一个列
        /// </summary>
        public void UpdateField(int id, string strWhere)
        {
            // strWhere is really the SET clause, for example is_lock=1, and goes into the SQL
            // verbatim together with the formatted id.
            string strSql = string.Format("update navigation set {0} where id={1}", strWhere, id);
            this.Execute(strSql);
        }

        /// <summary>
        /// 得到一个对象实体
        /// </summary>
        public Navigation GetModel(int id)
        {
            var model = this.FirstOrDefault(@"select * from navigation where id=@0", id);
            return model;
        }


        /// <summary>
        /// 得到一个对象实体 通过链接地址
        /// </summary>
        public Navigation GetModelByLinkUrl(string urlStr)
        {
            var model = this.FirstOrDefault(@"select * from navigation where link_url=@0", urlStr);
            return model;
        }
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public int Add(Navigation model)
        {
            var result = this.Insert(model);
            // Casts whatever Insert returns to int, so that value must be a boxed int.
            return (int)result;
        }

        /// <summary>
        /// 删除一条数据
        /// </summary>
        public int Delete(int id)
        {

            var result = this.Delete<Navigation>(id);
            return result;
        }

        public bool Exists(string navname)
        {
            // Matches on name alone, across every nav_type.
            var model = DbHelper.CurrentDb.FirstOrDefault<Navigation>(" where name=@0", navname);
            return model != null;
        }
    }
}
