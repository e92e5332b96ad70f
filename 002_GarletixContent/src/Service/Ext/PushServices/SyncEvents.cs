/*
 * Holds the wait handles shared by producer and consumer: an auto-reset new-item event that
 * releases one waiter per Set, and a manual-reset exit event that stays signaled once set.
 */
using System.Threading;

namespace Garletix.Content.Service.Ext.PushServices
{
    public class SyncEvents
    {
        public SyncEvents()
        {
            _newItemEvent = new AutoResetEvent(false);
            _exitThreadEvent = new ManualResetEvent(false);
            // WaitAny on this array returns 0 for a new item and 1 for exit.
            _eventArray = new WaitHandle[2];
            _eventArray[0] = _newItemEvent;
            _eventArray[1] = _exitThreadEvent;
        }

        public EventWaitHandle ExitThreadEvent { get { return _exitThreadEvent; } }
        public EventWaitHandle NewItemEvent { get { return _newItemEvent; } }
        public WaitHandle[] EventArray { get { return _eventArray; } }

        private EventWaitHandle _newItemEvent;
        private EventWaitHandle _exitThreadEvent;
        private WaitHandle[] _eventArray;
    }
}
