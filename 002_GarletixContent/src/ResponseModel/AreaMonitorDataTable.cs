/*
 * Response model pairing a YearAndMonth label with an ItemModel that carries a Count and its
 * ComparePrevMonth text.
 */
namespace Garletix.Content.ResponseModel
{
    public class AreaMonitorDataTable
    {
        public class ItemModel
        {
            public int Count { get; set; }
            public string ComparePrevMonth { get; set; }
        }

        public string YearAndMonth { get; set; }

        public ItemModel Item { get; set; }

        /// <summary>
        /// OrderMonthItem holds an order month string together with that month's order count and
        /// amount.
        /// </summary>
        public class OrderMonthItem
        {
            public string orderMonth { get; set; }
            public int OrderCount { get; set; }
            public decimal OrderAmount { get; set; }
        }
    }
}
