/*
 * Defines two unmapped result classes, each pairing an id and a name with a compared value and an
 * integer rank. The first ranks by service score and the second by monthly order count.
 */
using System;
using Garletix.Repository;

namespace Garletix.Content.Model
{
    /// <summary>
    /// 服务分对比结果
    /// </summary>
    public class ServiceScoreRanking
    {
        public Guid id { get; set; }
        public string name { get; set; }
        public decimal serviceScore { get; set; }
        public int ranking { get; set; }
    }
    
    /// <summary>
    /// 月度接单量对比结果
    /// </summary>
    public class MonthOrderRanking
    {
        public Guid id { get; set; }
        public string name { get; set; }
        public int MonthOrderCount { get; set; }
        public int ranking { get; set; }
    }
}
