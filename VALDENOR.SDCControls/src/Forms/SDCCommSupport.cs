/*
 * Holds six delegate slots that together satisfy ISDCCommunicationSupport, one for each handler
 * type the interface names. Each property reads and writes its own private field with no checks or
 * extra logic, and nothing in the class invokes the delegates. It is a plain container: one party
 * assigns handlers and whoever consumes the interface calls them.
 */
namespace VALDENOR.SDCControls.Forms
{
    using VALDENOR.Module.Common;
    using Log = SelreFen.IO.Log;
    using Channel = VALDENOR.Module.Base;
    using VALDENOR.SDCControls.Forms;

    public class SDCCommSupport : SDCModule.SDCSupportModule.ISDCCommunicationSupport
    {
        /// <summary>
        /// Each backing field stays null until a handler is assigned, so code that invokes the
        /// matching property must check for null first.
        /// </summary>
        private SDCModule.SDCSupportModule.SendCommandSyncEventHandler mEventSendCommandSyncEvent;
        private SDCModule.SDCSupportModule.HandleCommRetrySyncEventHandler mEventHandleCommRetrySyncEvent;
        private SDCModule.SDCSupportModule.NotifyCommErrorResponseCodeSyncEventHandler mEventNotifyCommErrorResponseCodeSyncEvent;
        private SDCModule.SDCSupportModule.NotifyErrorResponseCodeSyncEventHandler mEventNotifyErrorResponseCodeSyncEvent;
        private SDCModule.SDCSupportModule.NotifyHostNoResponseSyncEventHandler mEventNotifyHostNoResponseSyncEvent;
        private SDCModule.SDCSupportModule.NotifyUIAbnormalDeviceStatusSyncEventHandler mEventNotifyUIAbnormalDeviceStatusSyncEvent;

        /// <summary>
        /// These are plain properties, not events. Assigning with = replaces whatever handler was
        /// stored. Using += on a property reads the delegate, combines it with the new one and
        /// writes the result back, so several handlers can still be chained; -= works the same way.
        /// </summary>
        public SDCModule.SDCSupportModule.SendCommandSyncEventHandler SendCommandSyncEvent
        {
            get { return mEventSendCommandSyncEvent; }
            set { mEventSendCommandSyncEvent = value; }
        }

        public SDCModule.SDCSupportModule.HandleCommRetrySyncEventHandler HandleCommRetrySyncEvent
        {
            get { return mEventHandleCommRetrySyncEvent; }
            set { mEventHandleCommRetrySyncEvent = value; }
        }

        public SDCModule.SDCSupportModule.NotifyCommErrorResponseCodeSyncEventHandler NotifyCommErrorResponseCodeSyncEvent
        {
            get { return mEventNotifyCommErrorResponseCodeSyncEvent; }
            set { mEventNotifyCommErrorResponseCodeSyncEvent = value; }
        }

        public SDCModule.SDCSupportModule.NotifyErrorResponseCodeSyncEventHandler NotifyErrorResponseCodeSyncEvent
        {
            get { return mEventNotifyErrorResponseCodeSyncEvent; }
            set { mEventNotifyErrorResponseCodeSyncEvent = value; }
        }

        public SDCModule.SDCSupportModule.NotifyHostNoResponseSyncEventHandler NotifyHostNoResponseSyncEvent
        {
            get { return mEventNotifyHostNoResponseSyncEvent; }
            set { mEventNotifyHostNoResponseSyncEvent = value; }
        }

        public SDCModule.SDCSupportModule.NotifyUIAbnormalDeviceStatusSyncEventHandler NotifyUIAbnormalDeviceStatusSyncEvent
        {
            get { return mEventNotifyUIAbnormalDeviceStatusSyncEvent; }
            set { mEventNotifyUIAbnormalDeviceStatusSyncEvent = value; }
        }
    }
}
