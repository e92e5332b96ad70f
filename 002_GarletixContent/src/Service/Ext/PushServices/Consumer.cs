/*
 * Runs a loop on its own thread that drains a shared queue of orders and, for each open order,
 * asks an OrderService to push the order message within a distance. The producer shares both the
 * queue and a SyncEvents object with this class. Each wake-up from any handle in EventArray other
 * than index 1 takes at most one order off the queue, and index 1 ends the loop. The push distance
 * and the OrderService come in through the constructor's parameter array and are read again for
 * every order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Garletix.Content.Model;

namespace Garletix.Content.Service.Ext.PushServices
{
    public class Consumer //使用队列的消费者
    {
        private const string arg = "/log";
        private const string loggerName = "ConsumerOrderLoger";
        private log4net.ILog log = Garletix.Common.LogMaster.GetLogger(arg, loggerName);

        //声明一个队列
        private Queue<Order> _queue;

        //声明同步事件
        private SyncEvents _syncEvents;

        //声明OrderService和推送距离
        private OrderService orderService;
        /// <summary>
        /// Holds -1 until the first open order arrives, then is overwritten from _parameters[0] for
        /// each order.
        /// </summary>
        private int pushDistance = -1;
        /// <summary>
        /// Expected layout: [0] a value convertible to int giving the push distance, [1] the
        /// OrderService; when the array is null, dequeued orders are dropped without a push.
        /// </summary>
        private object[] _parameters; //参数

        //这里要传入一个队列参数
        public Consumer(Queue<Order> q, SyncEvents e, object[] param=null)
        {
            _queue = q;
            _syncEvents = e;
            _parameters = param;
        }

        public void ThreadRun()
        {
            try
            {
                int count = 0;
                // WaitAny returns the index of the signaled handle; any index other than 1 runs
                // one pass, and index 1 ends the thread.
                while (1 != WaitHandle.WaitAny(_syncEvents.EventArray))
                {
                    // A producer must lock this same SyncRoot when enqueueing; the push below also
                    // runs while the lock is held.
                    lock (((System.Collections.ICollection)_queue).SyncRoot)
                    {
                        if (_queue.Count() > 0)
                        {
                            Order order = _queue.Dequeue();
                            if (order != null && _parameters != null)
                            {
                                //消费订单，推送订单消息
                                if (order.status == 0 && order.cancelStatus == 0)
                                {
                                    pushDistance = Convert.ToInt32(_parameters[0]);
                                    orderService = (OrderService)_parameters[1];

                                    if (orderService != null)
                                    {
                                        try
                                        {
                                            // A push failure is logged and the loop keeps running;
                                            // count grows only after a successful push.
                                            orderService.PushOrderMsgByDistance(order.shipperId,order.orderNo, pushDistance);
                                            log.InfoFormat("推送订单消息:\r\n orderNo:{0},用户id:{1}", order.orderNo,order.shipperId);

                                            count++;
                                        }
                                        catch (Exception pushExp)
                                        {
                                            log.Error("Consumer Thread Push Error:", pushExp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Prints the running total since the thread started, not the number for this
                    // pass.
                    Console.WriteLine("Consumer Thread: consumed {0} items", count);
                }
            }
            catch (Exception exp)
            {                
                // Reached for errors outside the push, such as a parameter array with fewer than
                // two items or an item that fails the cast, and the thread stops after logging.
                log.Error("Consumer Thread Error:", exp);
            }            

        }
    }
}
