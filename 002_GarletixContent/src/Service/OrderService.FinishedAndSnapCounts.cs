/*
 * Exposes per-person order counts for workers and drivers as thin public wrappers. Each of the
 * four methods passes its id straight to a count query declared elsewhere in the partial
 * OrderService class and returns that integer unchanged.
 */
namespace Garletix.Content.Service
{
    public partial class OrderService
    {
        /// <summary>
        /// 工人完成订单数量
        /// </summary>
        public int WorkerFinishedOrder(string workerId)
        {
            return GetWorkerFinishOrderCount(workerId);
        }

        /// <summary>
        /// 司机完成订单数量
        /// </summary>
        public int DriverFinishedOrder(string driverId)
        {
            return GetDriverOrderCount(driverId);
        }

        /// <summary>
        /// 工人抢单数量
        /// </summary>
        public int WorkerSnapOrder(string workerId)
        {
            return GetDriverSnapOrderCount(workerId);
        }

        /// <summary>
        /// 司机抢单数量
        /// </summary>
        public int DriverSnapOrder(string driverId)
        {
            return GetDriverSnapOrderCount(driverId);
        }
    }
}
