using System.ComponentModel.DataAnnotations;
using static Garletix.Common.DTEnum;

namespace Garletix.Content.Dto
{
    /// <summary>
    /// Job-seeking profile with location and several pay rates. Any rate left out binds as 0.
    /// </summary>
    public class WorkerEmployInfoInput
    {
        /// <summary>
        /// 工人接单经度
        /// </summary>
        public decimal lng { get; set; }
        /// <summary>
        /// 工人接单纬度
        /// </summary>
        public decimal lat { get; set; }
        /// <summary>
        /// 迁走信息-月薪
        /// </summary>
        public decimal monthSalary { get; set; }
        /// <summary>
        /// 迁走信息-小时薪
        /// </summary>
        public decimal hourSalary { get; set; }
        /// <summary>
        /// 迁走信息-天薪
        /// </summary>
        public decimal daySalary { get; set; }
        /// <summary>
        /// 迁走信息-钟点工
        /// </summary>
        public decimal shortTimeSalary { get; set; }

        /// <summary>
        /// 工作类型-全职-1,兼职-2，临时-3
        /// </summary>
        public string jobType { get; set; }
        /// <summary>
        /// 工种-保洁，育婴师...
        /// </summary>
        public string workerType { get; set; }

        public string City { get; set; }

        public string ServiceContent { get; set; }

        public string avatar { get; set; }
    }

    public class HeadPicInput
    {
        public string avatar { get; set; }
    }

    /// <summary>
    /// 就业岗位抢单
    /// </summary>
    public class EmployOrderInput
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        public string OrderNo { get; set; }

        /// <summary>
        /// 工人接单经度
        /// </summary>
        public decimal Lng { get; set; }
        /// <summary>
        /// 工人接单纬度
        /// </summary>
        public decimal Lat { get; set; }
    }
}
