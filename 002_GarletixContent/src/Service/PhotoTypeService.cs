/*
 * Reads PhotoType rows: an open, city-filtered list, lookup by id, and a duplicate check on
 * typename.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class PhotoTypeService : ServiceBase<PhotoType>
    {
        /// <summary>
        /// 获取城市的技师拍照类型列表
        /// </summary>
        /// <returns></returns>
        public List<PhotoType> GetCityPhotoTypeList(string city)
        {

            // isopen must be 1, and areas must contain the city or the literal 全国 marker; results
            // are sorted by sortid in ascending order.
            var sql = " where isopen=1 and (areas like '%'+@0+'%' or areas like '%全国%') order by sortid asc ";

            var r = Query<PhotoType>(sql, city);
            return r.ToList();
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public PhotoType GetModel(Guid id)
        {

            var model = FirstOrDefault("where id=@0", id);

            return model;

        }

        /// <summary>
        /// 标题是否重复
        /// </summary>
        /// <param name="title"></param>
        /// <returns></returns>
        public bool IsRepeatTitle(string title)
        {

            // The title argument is compared with the typename column by exact equality, and any
            // count above zero counts as a repeat.
            var sql = "select count(*) from [PhotoType] where typename=@0";

            var result = DbHelper.CurrentDb.ExecuteScalar<int>(sql, title);

            return result > 0;
        }
    }
}
