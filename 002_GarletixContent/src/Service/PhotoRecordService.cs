/*
 * Reads PhotoRecord rows: an open, city-filtered list sorted by sortid, lookup by id or by
 * orderno, and a duplicate check on orderno.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class PhotoRecordService : ServiceBase<PhotoRecord>
    {
        /// <summary>
        /// 获取城市的技师拍照类型列表
        /// </summary>
        /// <returns></returns>
        public List<PhotoRecord> GetCityPhotoTypeList(string city)
        {

            // A row matches when isopen is 1 and its areas text contains the city or contains the
            // literal 全国 marker, so such rows appear for every city.
            var sql = " where isopen=1 and (areas like '%'+@0+'%' or areas like '%全国%') order by sortid asc ";

            var r = Query<PhotoRecord>(sql, city);
            return r.ToList();
        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public PhotoRecord GetModel(Guid id) {

            var model = FirstOrDefault("where id=@0", id);

            return model;

        }

        /// <summary>
        /// 获取
        /// </summary>
        /// <returns></returns>
        public PhotoRecord GetModelByOrderno(string orderno)
        {

            // When several rows share an orderno, the newest by createtime is returned.
            var model = FirstOrDefault("where orderno=@0  order by createtime desc", orderno);

            return model;

        }


        public bool IsRepeat(string orderno) {

            // The count covers every row with this orderno, so any existing record makes IsRepeat
            // return true.
            var sql = "select count(*) from [PhotoRecord] where orderno=@0";

            var result = DbHelper.CurrentDb.ExecuteScalar<int>(sql, orderno);

            return result > 0;
        }
    }
}
