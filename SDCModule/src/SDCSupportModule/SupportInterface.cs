/*
 * Declares callback contracts for logging, method dialogs and device communication. Each interface
 * exposes only settable delegate properties, so a host can plug in one handler per event. Most
 * text and buffers cross as IntPtr to raw memory, not managed strings or arrays. Outputs such as
 * sizes, counts and flags come back through ref parameters.
 */
using System;

namespace SDCModule.SDCSupportModule
{
    /************************************** Log ***************************/
    public delegate int GeneralLogEventHandler(int channel, IntPtr generalString, IntPtr specialString);

    /// <summary>
    /// The settable GeneralLogEvent takes raw string pointers, while GeneralLog takes a managed
    /// string.
    /// </summary>
    public interface ISDCLogSupport
    {
        GeneralLogEventHandler GeneralLogEvent { get; set; }
        void LogSetup();
        void LogExit();
        void GeneralLog(int channel, string logString);
    }

    /******************************* Method ***********************************/
    public delegate void CloseMethodDialogSyncEventHandler(IntPtr hCmethodCallPtr);
    public delegate void VariableChangeWarningSyncEventHandler();
    public delegate RETURNCODE ConstructMethodDialogSyncEventHandler(IntPtr currentMethodCall);
    public delegate RETURNCODE ConstructMethodMenuSyncEventHandler(IntPtr currentMethodCall, IntPtr showData, IntPtr userInputData);
    public delegate void ShowMethodsDataSyncEventHandler(IntPtr curretMethodCall, IntPtr showData, IntPtr userInputData);
    /// <summary>
    /// Image width and height come back in xCols and yRows, and success comes back in the ref
    /// result flag rather than a return value.
    /// </summary>
    public delegate void GetUIImageSizeSyncEventHandler(int imgIndex, ref UInt32 xCols, ref UInt32 yRows, bool isInline, ref bool result);
    /// <summary>
    /// Works like the image-size callback, but also takes a height limit and a dialog flag for
    /// measuring a string given by pointer.
    /// </summary>
    public delegate void GetUIStringSizeSyncEventHandler(IntPtr stringDataPtr, ref UInt32 xCols, ref UInt32 yRows, int heightLimit, bool isDialog, ref bool result);
    public delegate void NotifyMethodExecutingEventHandler(bool isShowNotifyForm);

    /// <summary>
    /// The three IntPtr arguments line up with the CurrentMethodCall, ShowData and UserInputData
    /// fields of the MethodInfo struct.
    /// </summary>
    public interface ISDCMethodSupport
    {
        CloseMethodDialogSyncEventHandler CloseMethodDialogSyncEvent { get; set; }
        VariableChangeWarningSyncEventHandler VariableChangeWarningSyncEvent { get; set; }
        ConstructMethodDialogSyncEventHandler ConstructMethodDialogSyncEvent { get; set; }
        ConstructMethodMenuSyncEventHandler ConstructMethodMenuSyncEvent { get; set; }
        ShowMethodsDataSyncEventHandler ShowMethodsDataSyncEvent { get; set; }
        GetUIImageSizeSyncEventHandler GetUIImageSizeSyncEvent { get; set; }
        GetUIStringSizeSyncEventHandler GetUIStringSizeSyncEvent { get; set; }
        NotifyMethodExecutingEventHandler NotifyMethodExecutingEvent { get; set; }
    }

    /******************************* Communication ***********************************/
    public delegate int SendCommandSyncEventHandler(
               byte commandNo,
               IntPtr sendData,
               byte sendDataCount,
               IntPtr receivedData,
               ref byte receivedDataCount,
               IntPtr commStatus);

    public delegate void NotifyErrorResponseCodeSyncEventHandler(IntPtr descriptString);
    public delegate void NotifyCommErrorResponseCodeSyncEventHandler(IntPtr descriptString);
    /// <summary>
    /// The handler can set isIgnoreDeviceStatus and ignoreCount by ref to tell the caller how to
    /// treat the abnormal status.
    /// </summary>
    public delegate void NotifyUIAbnormalDeviceStatusSyncEventHandler(IntPtr descriptString, ref bool isIgnoreDeviceStatus, ref UInt32 ignoreCount);
    public delegate void NotifyHostNoResponseSyncEventHandler(int statusCode);
    public delegate int HandleCommRetrySyncEventHandler(byte commStatus);
    public interface ISDCCommunicationSupport
    {
        /// <summary>
        /// Send and receive lengths are bytes, so each payload is 0 to 255 bytes; receivedDataCount
        /// is ref so the handler can report how many bytes it placed in receivedData.
        /// </summary>
        SendCommandSyncEventHandler SendCommandSyncEvent { get; set; }
        NotifyErrorResponseCodeSyncEventHandler NotifyErrorResponseCodeSyncEvent { get; set; }
        NotifyCommErrorResponseCodeSyncEventHandler NotifyCommErrorResponseCodeSyncEvent { get; set; }
        NotifyUIAbnormalDeviceStatusSyncEventHandler NotifyUIAbnormalDeviceStatusSyncEvent { get; set; }
        NotifyHostNoResponseSyncEventHandler NotifyHostNoResponseSyncEvent { get; set; }
        HandleCommRetrySyncEventHandler HandleCommRetrySyncEvent { get; set; }
    }
}
