/*
 * Native entry points that create and destroy the publish/subscribe object in SDCDll.dll:
 * construction takes a PublishTransferSyncEventHandler delegate marshalled as a function pointer
 * and returns the pointer that SDCSubAndPubDestruct takes.
 */
using System.Runtime.InteropServices;
using System;
using SDCModule.SDCDrawClass;

namespace SDCModule.SDCDataExchange
{
    public class SDCSubAndPubInterface
    {
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern System.IntPtr SDCSubAndPubConstruct([MarshalAs(UnmanagedType.FunctionPtr)]PublishTransferSyncEventHandler publishTransferSyncEvent);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCSubAndPubDestruct(System.IntPtr SDCSubAndPubPtr);
    }
}
