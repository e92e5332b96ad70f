/*
 * Stores and reads Picture rows, which record an uploaded file's path, content hash (fileMd5),
 * owner, creation time and a videostatus field. Besides the shared insert, update, raw update,
 * delete, paged LIKE search and TOP-N helpers, it finds pictures by id and by path, and by hash
 * when uploaded within the last seven days. It also pages a user's rows newest first. Two
 * AddPicture overloads create rows stamped with the current local time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Repository;
using Garletix.Content.Model;

namespace Garletix.Content.Service
{
    public class PictureService : ServiceBase<Picture>
    {
        /// <summary>
        /// 增加一条数据
        /// </summary>
        public void Add(Picture model)
        {
            Insert(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public void Modify(Picture model)
        {
            Update(model);
        }
        /// <summary>
        /// 更新一条数据
        /// </summary>
        public bool UpdateFiled(string strWhere)
        {
            strWhere = string.IsNullOrEmpty(strWhere) ? " 1=1 " : strWhere;
            // The text follows SET, so its own WHERE part decides which rows change.
            string strSql = string.Format(@"update [Picture] set {0}", strWhere);
            int rows = Execute(strSql);
            return rows > 0;
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        public bool Remove(string id)
        {
            try
            {
                // Any exception becomes false.
                Delete("where id=@0", id);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 分页
        /// </summary>
        public Page<Picture> Page(int pageIndex, int pageSize, Dictionary<string, string> conditions, string orderby)
        {
            string where = " WHERE 1=1 ";

            List<object> param = new List<object>();
            if (conditions.Count > 0)
            {
                int i = 0;
                foreach (var condition in conditions)
                {
                    string key = condition.Key.ToLower();
                    switch (key)
                    {
                        default:
                            // Empty values are skipped without using a parameter index, so @n
                            // stays aligned with param.
                            if (!string.IsNullOrEmpty(condition.Value))
                            {
                                where += string.Format(" AND {0} like '%'+@{1}+'%' ", condition.Key, i);
                                i++;
                                param.Add(condition.Value);
                            }
                            break;
                    }

                }
            }
            where += orderby;
            // orderby is appended raw and must include ORDER BY.
            return DbHelper.CurrentDb.Page<Picture>(pageIndex, pageSize, where, param.ToArray());
        }
        /// <summary>
        /// 按条件获取前N项数据(不便于程序移植：top)
        /// </summary>
        public List<Picture> GetTopList(int count, string where, string orderBy)
        {
            where = string.IsNullOrEmpty(where) ? " 1=1 " : where;
            orderBy = string.IsNullOrEmpty(orderBy) ? " id desc " : orderBy;
            // count goes straight into TOP; empty arguments give all rows with the newest id
            // first.
            var sql = string.Format("select top {0} * from [Picture] where {1} order by {2}", count, where, orderBy);
            return Query<Picture>(sql).ToList();
        }
        /// <summary>
        /// 根据id获取图片对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Picture GetPicturebyid(string id)
        {
            var sql = "select  * from [Picture] where id=@0";
            // Null when no row has this id.
            return Query<Picture>(sql, id).FirstOrDefault();
        }

        /// <summary>
        /// 获取视频列表
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="page"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public Page<Picture> GetVideoList(string userId,int page,int pageSize)
        {
            string sql = " where userid=@0  order by createTime desc";
            // Pages all of the user's Picture rows, newest createTime first; no other filter is
            // applied.
            return DbHelper.CurrentDb.Page<Picture>(page,pageSize,sql,userId);
        }

        public Picture GetPicture(string id)
        {
            Picture model = this.FirstOrDefault("where id=@0", id);
            return model;
        }

        public Picture GetPictureByPath(string path)
        {
            Picture model = this.FirstOrDefault("where path =@0", path);
            return model;
        }

        /// <summary>
        /// 根据文件MD5获取七天内上传的图片
        /// </summary>
        /// <param name="filemd5"></param>
        /// <returns></returns>
        public Picture GetPictureByFileMd5(string filemd5)
        {
            // Only uploads from the last seven days count, measured on the server's local clock,
            // so a matching file stored eight days ago returns null.
            Picture model = this.FirstOrDefault("where fileMd5 =@0 and createTime>=@1", filemd5, DateTime.Now.AddDays(-7));
            return model;
        }

        public Picture AddPicture(string path, string filemd5)
        {
            Picture model = new Picture();
            model.path = path;
            model.fileMd5 = filemd5;
            model.createTime = DateTime.Now;
            // The value returned by Insert is converted to text and then to a Guid, which is
            // assigned back as the model's id.
            string id = Insert(model).ToString();
            model.id = id.ToGuid();
            return model;
        }

        /// <summary>
        /// Returns the new key as a string instead of the model; userid stays unset when empty, and
        /// videostatus starts at 0.
        /// </summary>
        public string AddPicture(string path, string userid, string imgtype)
        {
            Picture model = new Picture();
            model.path = path;
            model.createTime = DateTime.Now;
            if (!string.IsNullOrEmpty(userid))
            {
                model.userid = userid;
            }
            model.videostatus = 0;
            return Insert(model).ToString();
        }
    }
}
