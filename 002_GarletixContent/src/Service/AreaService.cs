using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 开通城市服务类
    /// </summary>
    public class AreaService : ServiceBase<Area>
    {
        /// <summary>
        /// 根据城市名称获取开通城市
        /// </summary>
        /// <param name="name">城市名称</param>
        /// <returns></returns>
        public Area GetAreaByName(string name)
        {
            return FirstOrDefault("select * from [Area] where name=@0", name);
        }

        /// <summary>
        /// 根据城市名称模糊查询开通城市
        /// </summary>
        /// <param name="name">城市名称</param>
        /// <returns></returns>
        public Area GetIdByName(string name)
        {
            return FirstOrDefault("select * from [Area] where name like '%'+@0+'%' ", name);
        }

        /// <summary>
        /// 根据城市Id获取开通城市
        /// </summary>
        /// <param name="id">城市Id</param>
        /// <returns></returns>
        public Area getModelByCityId(int id)
        {
            return FirstOrDefault("where cityId=@0", id);
        }
    }
}
