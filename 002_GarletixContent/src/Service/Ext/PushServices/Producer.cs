/*
 * Runs a producer loop that fills a shared order queue for a consumer thread. Until the exit event
 * in SyncEvents is set, each pass locks the queue and asks the OrderService from the parameters
 * for waiting orders for the pushOrderFrom value. It enqueues those still awaiting confirmation
 * and not cancelled, then signals the new-item event. The queue and events are shared with the
 * reading thread, which has to lock the same SyncRoot for the lock to protect the queue.
 */
using Garletix.Common;
using Garletix.Content.Model;
using Garletix.Repository.Ext.Caching;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Garletix.Content.Service.Ext.PushServices
{
    //创建一个Producer类.
    public class Producer
    {
        public Producer(Queue<Order> q, SyncEvents e, object[] param = null)
        {
            _queue = q;
            _syncEvents = e; // Save the SyncEvents object
            _parameters = param;
        }
        public void ThreadRun()
        {
            try
            {
                int count = 0;
                // WaitOne(0) only polls the exit event without blocking, so passes repeat until
                // ExitThreadEvent is set.
                while (!_syncEvents.ExitThreadEvent.WaitOne(0, false))
                {
                    lock (((ICollection)_queue).SyncRoot)
                    {
                        if (_queue != null && _parameters != null)
                        {
                            // _parameters must hold a value convertible to int at index 0 and an
                            // OrderService at index 1; both are read again on every pass, and a
                            // bad entry throws and ends the loop through the catch.
                            pushOrderFrom = Convert.ToInt32(_parameters[0]);
                            orderService = (OrderService)_parameters[1];

                            List<Order> orderList = orderService.GetWaitSnapList(pushOrderFrom);
                            foreach (var order in orderList)
                            {
                                if (order.status == (int)Common.Framework.OrderStatusUtil.OrderStatusEnum.WaitConfirm
                                    && order.cancelStatus == (int)Common.Framework.OrderStatusUtil.OrderCancelEnum.未取消)
                                {
                                    // Contains uses Order's equality, so an order that is already
                                    // waiting in the queue is not added a second time.
                                    if (!_queue.Contains(order))
                                    {
                                        _queue.Enqueue(order); //入队
                                        log.InfoFormat("新的订单加入:\r\n orderNo:{0},用户id:{1}", order.orderNo, order.shipperId);
                                        count++;
                                    }
                                }
                            }

                            // Set after every pass even when nothing was added, so the consumer
                            // wakes each time.
                            _syncEvents.NewItemEvent.Set();
                        }
                    }
                }
                // count totals the orders enqueued across all passes and is printed once, when the
                // loop exits normally.
                Console.WriteLine("Producer thread: produced {0} items", count);
            }
            catch (Exception ex)
            {
                // Any exception ends the loop; it is logged and the method returns.
                log.Error($"Producer thread error", ex);
            }
            
        }

        private Queue<Order> _queue = null;
        private SyncEvents _syncEvents = null;
        private OrderService orderService;
        object[] _parameters;
        const string arg = "/log";
        const string loggerName = "ProducerOrderLoger";
        private int pushOrderFrom = 1;
        private ILog log = LogMaster.GetLogger(arg, loggerName);
    }
}
