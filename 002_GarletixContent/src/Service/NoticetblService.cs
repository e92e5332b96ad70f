/*
 * Reads and writes notice rows in the Noticetbl table through ServiceBase's insert, update, delete
 * and query helpers, and adds raw-SQL helpers for paging and top-N lists. Notices are split by
 * userType (2 for drivers, 3 for workers) and by type. AddDriverNotice and AddNotice write those
 * userType values, and the two cached list methods read them back, newest first for each type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class NoticetblService : ServiceBase<Noticetbl>
    {
        public void Add(Noticetbl model)
        {
            this.Insert(model);
        }

        public void Modify(Noticetbl model)
        {
            this.Update(model);
        }

        /// <summary>
        /// 更新表中指定字段值
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            // The argument is used verbatim as the SET clause and no WHERE is added, so any row
            // filter must be inside it; true means at least one row changed.
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            var sqlUpdate = string.Format("update [Noticetbl] set {0}", strWhere);
            var result = this.Execute(sqlUpdate);
            return result > 0;
        }

        public bool Remove(string id)
        {
            // Any exception from Delete is swallowed and returned as false; true only means the
            // call did not throw.
            try
            {
                this.Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取分页数据
        /// </summary>        
        public Page<Noticetbl> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            // conditions must be non-null; starting with 1=1 lets every filter be appended as "
            // AND ...".
            var condition = " WHERE 1=1 ";
            var conditionList = new List<object>();

            if (conditions.Count > 0)
            {
                // index advances only for non-empty values, so @n always matches position n in
                // conditionList. For example, {title:"", location:"2", name:"a"} gives " AND
                // location in(3,@0)" and " AND name like '%'+@1+'%' " with arguments ["2","a"].
                var index = 0;
                foreach (var item in conditions)
                {
                    var key = item.Key.ToLower();
                    switch (key)
                    {
                        case "location":
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                // Matching uses the lowercased key, but the original key text is
                                // written as the column name; rows match when their location is 3
                                // or the given value.
                                condition += string.Format(" AND {0} in(3,@{1})", item.Key, index);
                                index++;
                                conditionList.Add(item.Value);
                            }

                            break;
                        default:
                            if (!string.IsNullOrEmpty(item.Value))
                            {
                                condition += string.Format(" AND {0} like '%'+@{1}+'%' ", item.Key, index);
                                index++;
                                conditionList.Add(item.Value);
                            }
                            break;
                    }
                }
            }

            // orderby is appended raw, so it must start with a space and carry its own ORDER BY,
            // or be empty.
            condition += orderby;
            return DbHelper.CurrentDb.Page<Noticetbl>(pageIndex, pageSize, condition, conditionList.ToArray());
        }


        /// <summary>
        /// 获取前几条数据
        /// </summary>
        /// <param name="count"></param>
        /// <param name="where"></param>
        /// <param name="orderBy"></param>
        /// <returns></returns>
        public List<Noticetbl> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            // With count 5 and both strings empty this builds "select top 5 * from [Noticetbl]
            // where  1=1  order by  id desc ".
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            string sql = string.Format("select top {0} * from [Noticetbl] where {1} order by {2}", count, where, orderBy);
            return Query(sql).ToList();
        }

        #region app接口使用
        public List<Noticetbl> GetAppNotice(int location, int type)
        {
            // The location argument is bound to userType, so it selects driver (2) or worker (3)
            // notices and returns at most the 10 newest of the given type.
            var sql = "select top 10 * from Noticetbl where   userType=@0 and type=@1  order by createtime desc ";
            var result = Query(sql, location,type);

            return result.ToList();
        }
        #endregion

        #region 通知列表加载 带缓存
        public List<Noticetbl> GetDriverNoticeListByCache()
        {
            // Each inner TOP 10 takes the newest 10 rows of one type for userType 2, and UNION ALL
            // stacks types 1, 2 and 3, so up to 30 rows come back; the outer TOP 10 never trims
            // further.
            var sql = "  select top 10 * from  (select top 10 * from Noticetbl where   userType=2 and type=1  order by createtime desc ) a union all "
              + "  select top 10 * from (select top 10 * from Noticetbl where   userType=2 and type=2  order by createtime desc) b union all "
              + "  select top 10 * from (select top 10 * from Noticetbl where   userType=2 and type=3  order by createtime desc) c ";
            var result = QueryByCache("cache_NoticeList", sql).ToList();
            return result;
        }

        public List<Noticetbl> GetWorkerNoticeListByCache()
        {
            // Types 1 and 2 give up to 10 newest rows each, while type 3 is split into 7 rows
            // whose intro contains the first phrase and 3 whose intro contains the second, up to
            // 30 in all; a type 3 row containing both phrases can appear twice.
            var sql = "  select top 10 * from  (select top 10 * from Noticetbl where   userType=3 and type=1  order by createtime desc ) a union all "
       + "  select top 10 * from (select top 10 * from Noticetbl where   userType=3 and type=2  order by createtime desc) b union all "
       + "  select top 10 * from (select top 7 * from Noticetbl where   userType=3 and type=3 and intro like '%元大单%'  order by createtime desc) c union all "
       + "  select top 10 * from (select top 3 * from Noticetbl where   userType=3 and type=3 and intro like '%五星好评%'  order by createtime desc) d ";
            var result = QueryByCache("cache_NoticeList2", sql).ToList();
            return result;
        }
        #endregion

        /// <summary>
        /// 获取单个实体
        /// </summary>
        public Noticetbl GetModel(Guid id)
        {

            var model = FirstOrDefault("where id=@0", id);
            return model;
        }

        /// <summary>
        /// app后台消息添加
        /// </summary>
        public void AddNotice(string name, string intro, int type)
        {
            var new_model = new Noticetbl();
            // userType 3 is the value GetWorkerNoticeListByCache filters on; AddDriverNotice below
            // differs only in writing 2, which GetDriverNoticeListByCache reads.
            new_model.title = name + "师傅";
            new_model.intro = intro;
            new_model.type = type;
            new_model.createTime = DateTime.Now;
            new_model.userType = 3;//app师傅类型
            new_model.sortId = 0;
            new NoticetblService().Insert(new_model);
        }

        public void AddDriverNotice(string name, string intro, int type)
        {
            var new_model = new Noticetbl();
            new_model.title = name + "师傅";
            new_model.intro = intro;
            new_model.type = type;
            new_model.createTime = DateTime.Now;
            new_model.userType = 2;//货运端司机类型
            new_model.sortId = 0;
            new NoticetblService().Insert(new_model);
        }


        /// <summary>
        /// 是否标题重复
        /// </summary>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            // Counts exact title matches across every type and userType.
            var selectSql = "select count(*) from [Noticetbl] where title=@0";
            var count = DbHelper.CurrentDb.ExecuteScalar<int>(selectSql, title);
            return count > 0;
        }
    }
}
