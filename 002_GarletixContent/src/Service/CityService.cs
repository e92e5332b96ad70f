using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 省市区服务类
    /// </summary>
    public class CityService : ServiceBase<City>
    {
        /// <summary>
        /// 根据编号获取省、市或区
        /// </summary>
        /// <param name="id">编号</param>
        /// <returns></returns>
        public City GetModel(long id)
        {
            return FirstOrDefault("where id=@0", id);
        }
    }
}
