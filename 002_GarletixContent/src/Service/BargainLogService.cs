using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    /// <summary>
    /// 交易记录服务类
    /// </summary>
    public class BargainLogService : ServiceBase<BargainLog>
    {
        /// <summary>
        /// 根据用户、交易号和交易类型获取交易记录
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="bargainNo">交易号</param>
        /// <param name="bargainType">交易类型</param>
        /// <returns></returns>
        public BargainLog GetBargainLog(string userId, string bargainNo, int bargainType)
        {
            return FirstOrDefault("where userId=@0 and bargainNo=@1 and bargainType=@2", userId, bargainNo, bargainType);
        }
    }
}
