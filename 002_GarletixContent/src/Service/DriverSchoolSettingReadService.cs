/*
 * Stores and queries DriverSchoolSettingRead rows, each tying a user to a StudyId with a
 * StudyCount and creation time. Reads go through Query and FirstOrDefault with either a WHERE tail
 * or a full SELECT; writes use Insert and Execute. Page builds its filter from a dictionary and
 * appends the caller's order clause only when it passes a strict pattern.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Text.RegularExpressions;
using Garletix.Repository;
using Garletix.Content.Model;
using Garletix.Common;
using System.Web;
using ThoughtWorks.QRCode.Codec;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using System.Data.SqlTypes;

namespace Garletix.Content.Service
{
    public class DriverSchoolSettingReadService : ServiceBase<DriverSchoolSettingRead>
    {
        /// <summary>
        /// 分页列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="conditions"></param>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public Page<DriverSchoolSettingRead> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            var where = " WHERE 1=1 ";
            var args = new List<object>();

            if (conditions.Count > 0)
            {
                // index moves only when an argument is added, keeping @n aligned with args[n].
                int index = 0;
                foreach (var item in conditions)
                {
                    switch (item.Key.ToLower())
                    {
                        
                        default:
                            // Every key goes through this branch; keys that are not
                            // identifier-shaped are ignored, as are empty values.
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
            // The sort text must be "order by" followed by comma-separated column names,
            // optionally bracketed, each with optional asc/desc; " order by createtime desc"
            // passes, anything with other characters is dropped and the page is returned unsorted.
            if (!String.IsNullOrEmpty(orderby) && Regex.IsMatch(orderby, @"^\s*order\s+by\s+\[?[A-Za-z_][A-Za-z0-9_\.]*\]?(\s+(asc|desc))?(\s*,\s*\[?[A-Za-z_][A-Za-z0-9_\.]*\]?(\s+(asc|desc))?)*\s*$", RegexOptions.IgnoreCase))
                where += orderby;
            return DbHelper.CurrentDb.Page<DriverSchoolSettingRead>(pageIndex, pageSize, where, args.ToArray());
        }
        /// <summary>
        /// 根据id得到model
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public DriverSchoolSettingRead GetModel(Guid id)
        {
            var model = FirstOrDefault("where id=@0", id);
            return model;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {
            // Exact match on title; true when one or more rows already use it.
            var sql = "select count(1) from DriverSchoolSettingRead where title=@0";
            int count = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);
            return count > 0;
        }

        /// <summary>
        /// 获取所有代驾学院培训
        /// </summary>
        /// <returns></returns>
        public List<DriverSchoolSettingRead> GetListAll()
        {
            // All rows, newest createtime first.
            var model_sql = " SELECT * FROM DriverSchoolSettingRead order by createtime desc";

            return Query<DriverSchoolSettingRead>(model_sql).ToList();
        }

        /// <summary>
        /// 获取所有代驾学院培训
        /// </summary>
        /// <returns></returns>
        public List<DriverSchoolSettingRead> GetListAllByType(string uuid)
        {
            // uuid is compared with the userid column; newest first.
            var model_sql = " SELECT * FROM DriverSchoolSettingRead where userid=@0  order by createtime desc";

            return Query<DriverSchoolSettingRead>(model_sql,uuid).ToList();
        }
        public void ReadMessage(Guid userId, Guid studyId,int count)
        {

            // Each call inserts a new row, so repeated reads produce several rows for the same
            // user and StudyId. Id is not assigned here.
            DriverSchoolSettingRead new_model = new DriverSchoolSettingRead();
            new_model.StudyId = studyId;
            new_model.userId = userId;
            new_model.StudyCount = count;
            new_model.createTime = DateTime.Now;
            DbHelper.CurrentDb.Insert(new_model);
        }

        public DriverSchoolSettingRead GetFirstModelByType(int type,int location)
        {
            // location binds @0 and type binds @1, the reverse of the parameter order; top 1 by
            // newest createtime.
            var model_sql = " SELECT top 1 * FROM DriverSchoolSettingRead  where location=@0 and type=@1  order by createtime desc";

            return FirstOrDefault(model_sql, location,type);
        }
        public DriverSchoolSettingRead GetFirstModelByUserAndId(string userid, string id)
        {
            // id is compared with StudyId and userid with userid; there is no ORDER BY, so with
            // several matches the returned row is not fixed.
            var model_sql = " SELECT top 1 * FROM DriverSchoolSettingRead  where StudyId=@0 and userid=@1  ";

            return FirstOrDefault(model_sql, id, userid);
        }

        public DriverSchoolSettingRead GetFirstModel()
        {
            // The single newest row across the whole table.
            var model_sql = " SELECT top 1 * FROM DriverSchoolSettingRead order by createtime desc";

            return FirstOrDefault(model_sql);
        }


        public int DeleteById(Guid id)
        {
            var sql = "delete from DriverSchoolSettingRead where id=@0";
            // Returns the value Execute reports; a missing id is not treated as an error.
            return Execute(sql, id);
        }

        public void Add(DriverSchoolSettingRead model)
        {
                // Thin wrapper over the base Insert with no checks.
                Insert(model);
        }
    }
}
