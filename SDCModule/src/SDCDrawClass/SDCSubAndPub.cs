using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// The native publisher of a scope's subscription. The engine hands each published block of
    /// values to the transfer callback, which passes them on as a list to PublishSyncEvent.
    /// </summary>
    public class SDCSubAndPub
    {
        // Kept in a field so the delegate lives as long as the native object may call it.
        private PublishTransferSyncEventHandler publishTransferSyncEvent;

        public IntPtr hCPubSubPtr { get; protected set; }
        public int SubAndPubHandle { get; set; }
        public PublishSyncEventHandler PublishSyncEvent { get; set; }

        public SDCSubAndPub()
        {
            publishTransferSyncEvent = PublishTransfer;
            hCPubSubPtr = SDCSubAndPubInterface.SDCSubAndPubConstruct(publishTransferSyncEvent);
            SubAndPubHandle = 0;
        }

        ~SDCSubAndPub()
        {
            if (hCPubSubPtr != IntPtr.Zero)
            {
                SDCSubAndPubInterface.SDCSubAndPubDestruct(hCPubSubPtr);
                hCPubSubPtr = IntPtr.Zero;
            }
        }

        private RETURNCODE PublishTransfer(IntPtr dataArrayPtr, int dataArraySize)
        {
            PublishSyncEventHandler handler = PublishSyncEvent;
            if (handler == null || dataArrayPtr == IntPtr.Zero || dataArraySize <= 0)
            {
                return RETURNCODE.FAILURE;
            }
            double[] data = new double[dataArraySize];
            Marshal.Copy(dataArrayPtr, data, 0, dataArraySize);
            return handler(new List<double>(data));
        }
    }
}
