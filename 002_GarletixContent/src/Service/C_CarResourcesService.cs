/*
 * Stores and reads resource path records through the base repository: one method inserts a path
 * stamped with the current time, and the other fetches a record by its id.
 */
using System;
using System.Linq;
using Garletix.Content.Model.Ext.CarManageMent;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class C_CarResourcesService : ServiceBase<C_CarResources>
    {
        /// <summary>
        /// 根据id查询资源路径
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public C_CarResources GetPictureOrFile(string id)
        {
            var model = this.FirstOrDefault("where id=@0", id);
            return model;
        }
        /// <summary>
        /// 保存资源
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string AddPictureOrFile(string path)
        {
            C_CarResources model = new C_CarResources();
            model.path = path;
            model.createTime = DateTime.Now;
            // Returns whatever Insert yields for the new row, converted to text.
            return this.Insert(model).ToString();
        }
    }
}
