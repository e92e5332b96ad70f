/*
 * Stores and reads OrderNeverPushRecord rows keyed by order number and user id. A row is added
 * only when that order and user pair is not yet present.
 */
using System.Collections.Generic;
using System.Linq;
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository;

namespace Garletix.Content.Service
{
    public class OrderNeverPushRecordService : ServiceBase<OrderNeverPushRecord>
    {
        #region TMS

        public OrderNeverPushRecord GetById(string id)
        {
            return FirstOrDefault("SELECT * FROM [OrderNeverPushRecord] WHERE id=@0", id);
        }
        public OrderNeverPushRecord GetByUserid(string userid)
        {
            // Returns the user's most recently updated record.
            return FirstOrDefault("SELECT TOP 1 * FROM [OrderNeverPushRecord] WHERE userid=@0 order by updatetime DESC", userid);
        }
        public OrderNeverPushRecord GetByOrderNoAndUserId(string orderNo, string userId)
        {
            return FirstOrDefault("SELECT TOP 1 * FROM [OrderNeverPushRecord] WHERE orderNo=@0 and userId=@1", orderNo, userId);
        }

        public List<OrderNeverPushRecord> GetListByOrderNo(string orderNo)
        {
            // Returns every record for the order. When rows come only through Add, there is at
            // most one per user.
            return Query<OrderNeverPushRecord>("SELECT * FROM [OrderNeverPushRecord] WHERE orderNo=@0", orderNo).ToList();
        }
        
        public void Add(OrderNeverPushRecord model)
        {
            // Checks first, then inserts, so a second call for the same order and user does
            // nothing. userId is passed to the lookup as text.
            if (GetByOrderNoAndUserId(model?.orderNo, model?.userId.ToString()) == null)
            {
                this.Insert(model);
            }
        }
        
        
        #endregion
	}
}
