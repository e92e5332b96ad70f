/*
 * Cleans a device-id array and splits it into batches of at most 1000 for pushing.
 */
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Common
{
    /// <summary>
    /// 推送设备ID分批
    /// </summary>
    public class JpushFilter
    {
        /// <summary>
        /// 每次推送的最大设备数
        /// </summary>
        private const int BatchSize = 1000;

        /// <summary>
        /// 去掉空值和重复，按每批最多1000个分组
        /// </summary>
        public List<string[]> GetPushItemList(string[] registrationIds)
        {
            // Drops null ids, empty ids and duplicates while keeping first-seen order; a null
            // array throws inside Where.
            var ids = registrationIds.Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
            var list = new List<string[]>();
            for (int i = 0; i < ids.Count; i += BatchSize)
            {
                // 2500 unique ids give batches of 1000, 1000 and 500, and an empty input gives an
                // empty list.
                list.Add(ids.Skip(i).Take(BatchSize).ToArray());
            }
            return list;
        }
    }
}
