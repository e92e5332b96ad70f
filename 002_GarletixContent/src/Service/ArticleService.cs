/*
 * Looks up an article by city.
 */
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 文章服务类
    /// </summary>
    public class ArticleService : ServiceBase<Article>
    {
        /// <summary>
        /// 根据城市获取文章([KEY]列存城市Id)
        /// </summary>
        /// <param name="cityId">城市Id</param>
        /// <returns></returns>
        public Article GetModelByCity(long cityId)
        {
            // The [KEY] column holds the city Id as text, so cityId is passed as a string, e.g.
            // 310100 becomes "310100"; the first match is returned.
            return FirstOrDefault("select * from [Article] where [KEY]=@0", cityId.ToString());
        }
    }
}
