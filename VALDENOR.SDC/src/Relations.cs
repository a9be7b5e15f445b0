/*
 * Connects a native SDC module to the Windows Forms UI. SDCLogSupport sends each log message to
 * debug output, a message box or the status bar according to its channel bits, and switches native
 * logging on or off through PermitLog. SDCManager is a lazily created singleton that hands
 * communication, method and log support to the SDC module, brings the module online behind a modal
 * connecting dialog, and then shows the main form modally, pausing the module's threads before and
 * after. The expected order is to configure DeviceID and the other settings, call
 * StartUpSDCModule, then RunSDCMainForm, and finish with CloseSDCModule or Dispose. Module
 * callbacks share the sdcMainForm and sdcModule fields and the static events, and they check the
 * main form's running and disposed state before touching the UI.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Forms;
using SDCModule;
using SDCModule.SDCSupportModule;
using VALDENOR.SDCControls.Forms;
using SelreFen.OS;
using VALDENOR.SDCControls;
using VALDENOR.SDCControls.BaseComponent;
using SelreFen.IO.Log;

namespace VALDENOR.SDC {
    /// <summary>
    /// Raised with the log text on the status bar's UI thread when a message carries the STAT_LOG
    /// bit.
    /// </summary>
    public delegate void ChangeStatusEventHandler(string statusMessage);

    /// <summary>
    /// log Handling class of SDCModule.NET
    /// </summary>
    public class SDCLogSupport : ISDCLogSupport {
        /// <summary>
        /// Only raised through SDCStatus.Invoke, so it never fires when no status bar was supplied.
        /// </summary>
        public ChangeStatusEventHandler ChangeStatusEvent;

        /// <summary>
        /// Control whose UI thread runs ChangeStatusEvent; when it is null, status messages are
        /// dropped.
        /// </summary>
        private StatusBar SDCStatus;

        /// <summary>
        /// Takes a set of log flag bits; LogSetup passes LOGP_SDCDLL and LogExit passes 0.
        /// </summary>
        [DllImport("SDCDll.dll")]
        private static extern void PermitLog(uint logFlag);

        #region ISDCLogSupport Members

        /// <summary>
        /// The constructor places the pointer-based GeneralLog overload in this delegate.
        /// </summary>
        public GeneralLogEventHandler GeneralLogEvent { get; set; }

        public void LogSetup() {
            PermitLog(SDCMacro.LOGP_SDCDLL);
        }

        public void LogExit() {
            PermitLog(0u);
        }
        #endregion

        /// <summary>
        /// GeneralLogEvent starts as null, and Delegate.Combine(null, handler) returns the handler
        /// itself, so the delegate ends up holding this one handler.
        /// </summary>
        public SDCLogSupport(StatusBar statusBar) {
            GeneralLogEventHandler generalLogHandler =
                new GeneralLogEventHandler(GeneralLog);

            GeneralLogEvent = (GeneralLogEventHandler)Delegate.Combine(GeneralLogEvent,
                                                                       generalLogHandler);

            SDCStatus = statusBar;
        }

        /// <summary>
        /// Converts the native UTF-16 string and passes it on only when it is non-empty, so empty
        /// messages never reach the debug, message box or status outputs; the return value is 0 in
        /// every case.
        /// </summary>
        public int GeneralLog(int channel, IntPtr generalStringPtr,
                              IntPtr specialStringPtr) {
            string generalString = Marshal.PtrToStringUni(generalStringPtr);
            if (generalString.Length > 0) {
                GeneralLog(channel, generalString);
            }
            return 0;
        }

        /// <summary>
        /// The channel is a bit mask, and each output is tested independently, so one message can
        /// go to several outputs. For example, a channel with both the CONST_LOG_INFO and STAT_LOG
        /// bits set writes to debug output and also updates the status bar. The status branch does
        /// not check the length, so an empty string still reaches the status bar.
        /// </summary>
        public void GeneralLog(int channel, string logString) {
            if (logString.Length > 0 &&
                 (channel & SDCMacro.CONST_LOG_INFO) != 0) {
                System.Diagnostics.Debug.WriteLine(logString);
            }

            if (logString.Length > 0 &&
                 (channel & SDCMacro.USRACK_LOG) != 0) {
                // MessageBox.Show blocks the calling thread until the user dismisses the box.
                MessageBox.Show(logString, "SDCModule ERROR");
            }

            if ((channel & SDCMacro.STAT_LOG) != 0) {
                if (ChangeStatusEvent != null) {
                    if (SDCStatus != null) {
                        // Control.Invoke runs the handler synchronously on the status bar's UI
                        // thread, so a worker-thread caller waits until the status text has been
                        // handled; the object array supplies logString as the single argument.
                        SDCStatus.Invoke(ChangeStatusEvent, new object[]{logString});
                    }
                }
            }
        }
    }

    /// <summary>
    /// Delegate will be convoked when SDCManager.NET z-order has crange.
    /// </summary>
    public delegate void OnZOrderChangedEventHandler();

    /// <summary>
    /// Delegate is used to try to register a callback for SDCMainForm's ShowDialog().
    /// SDCMainForm.IsShowing DD is true when this Delegate's parameter is true, otherwise false.
    /// </summary>
    /// <param name="isRegister"></param>
    public delegate void OnRegisterSDCMainformShowDialogEventHandler(bool isRegister);

    /// <summary>
    /// Delegate is the callback of OnSynchronizeXmlHartParamsEventHandler's event handler.
    /// </summary>
    /// <param name="isSynchronizing"></param>
    public delegate void OnSynchronizeXmlHartParamsEventHandler(bool isSynchronizing);

    /// <summary>
    /// In this project, we only support displayiing one DD at one time.
    /// </summary>
    public class SDCManager : IDisposable {
        /// <summary>
        /// Event will be convoked when SDCManager.NET z-order has crange.
        /// </summary>
        public static event OnZOrderChangedEventHandler OnZOrderChangedEvent = null;

        /// <summary>
        /// Event is to trigger an event to try to register a callback for SDCMainForm's ShowDialog()
        /// </summary>
        public static OnRegisterSDCMainformShowDialogEventHandler OnRegisterSDCMainformShowDialog = null;

        /// <summary>
        /// RunSDCMainForm raises this with true after the main form closes, and
        /// TriggerOnSynchronizeXmlHartParamsEvent raises it with any value.
        /// </summary>
        public static event OnSynchronizeXmlHartParamsEventHandler OnSynchronizeXmlHartParams = null;

        /// <summary>
        /// Lock object that serialises the first creation of the singleton.
        /// </summary>
        private static object syncObject = new object();

        /// <summary>
        /// Declared volatile so that a thread passing the unlocked null check sees a fully
        /// constructed manager. Dispose resets it to null, and the next Entity access then builds a
        /// new manager.
        /// </summary>
        private static volatile SDCManager entity = null;

        /// <summary>
        /// Uses double-checked locking: the outer check avoids taking the lock once the instance
        /// exists, and the inner check stops two threads that both saw null from each constructing
        /// a manager.
        /// </summary>
        public static SDCManager Entity {
            get {
                if (entity == null) {
                    lock (syncObject) {
                        if (entity == null) {
                            entity = new SDCManager();
                        }
                    }
                }
                return entity;
            }
        }

        private IChannel _HARTChannel;
        public IChannel HARTChannel {
            get {
                return _HARTChannel;
            }
            // Copies the channel into SDCRefForm.HartChannel and ucSDCRefCopyGrid.HartChannel as
            // well as the backing field, so all three refer to the same channel.
            set {
                    SDCRefForm.HartChannel = value;
                    _HARTChannel = value;
                    ucSDCRefCopyGrid.HartChannel = _HARTChannel;
            }
        }

        /// <summary>
        /// Created in the constructor with its callbacks attached; StartUpSDCModule refuses to
        /// start if it is null.
        /// </summary>
        private ISDCCommunicationSupport commModule;

        public ISDCCommunicationSupport CommModule {
            get { return commModule; }
            protected set { commModule = value; }
        }

        private SDCMethodSupport methModule;

        public SDCMethodSupport MethModule {
            get { return methModule; }
            protected set { methModule = value; }
        }

        /// <summary>
        /// Optional. When it is null, StartUpSDCModule leaves the module's LogSupport unset and
        /// writes no progress messages.
        /// </summary>
        private ISDCLogSupport logModule;

        public ISDCLogSupport LogModule {
            get { return logModule; }
            set { logModule = value; }
        }

        private DeviceIdentity deviceID;

        public DeviceIdentity DeviceID {
            get { return deviceID; }
            set { deviceID = value; }
        }

        /// <summary>
        /// An empty value makes StartUpSDCModule keep the module's own language.
        /// </summary>
        private string deviceLanguage;
        public string DeviceLanguage {
            get { return deviceLanguage; }
            set { deviceLanguage = value; }
        }

        /// <summary>
        /// The constructor sets a default path; an empty value makes StartUpSDCModule keep the
        /// module's own library path.
        /// </summary>
        private string deviceLibPath;
        public string DeviceLibPath {
            get {
                return deviceLibPath;
            }
            set {
                deviceLibPath = value;
            }
        }

        /// <summary>
        /// For this timeout and the two that follow, a value of 0 makes StartUpSDCModule keep the
        /// module's own value. The ready-to-close timeout is not set in the constructor, so it
        /// starts at 0.
        /// </summary>
        private uint waitSDCModuleStartTimeInMS;
        public uint WaitSDCModuleStartTimeInMS {
            get { return waitSDCModuleStartTimeInMS; }
            set { waitSDCModuleStartTimeInMS = value; }
        }

        private uint waitSDCModuleCloseTimeInMS;
        public uint WaitSDCModuleCloseTimeInMS {
            get { return waitSDCModuleCloseTimeInMS; }
            set { waitSDCModuleCloseTimeInMS = value; }
        }

        private uint waitSDCModuleReadyToCloseTimeInMS;
        public uint WaitSDCModuleReadyToCloseTimeInMS {
            get { return waitSDCModuleReadyToCloseTimeInMS; }
            set { waitSDCModuleReadyToCloseTimeInMS = value; }
        }

        /// <summary>
        /// Created in RunSDCMainForm and set back to null once its dialog closes, or by
        /// CloseSDCModule and Dispose.
        /// </summary>
        protected SDCMainForm sdcMainForm = null;
        /// <summary>
        /// Taken from SDCModule.SDCInstance in StartUpSDCModule and cleared by CloseSDCModule and
        /// Dispose.
        /// </summary>
        protected SDCModule.SDCModule sdcModule = null;
        /// <summary>
        /// Passed to the module through SetUpdatePeriod and copied to the main form before it is
        /// shown.
        /// </summary>
        protected int updatePeriod = 500;
        /// <summary>
        /// Time the last response-code popup was shown. It starts at construction time, so response
        /// codes arriving within the ignore window right after the manager is created are not
        /// shown.
        /// </summary>
        protected DateTime lastResponseCodeDisplayTime = DateTime.Now;
        protected uint responseCodeErrorSkipSecond = SDCControlResourceManager.DefaultIgnoreResponseCodeErrorSecond;

        /// <summary>
        /// Don't call SDCManager constructor from outside.
        /// It is hidden. Please get SDCManager instance through SDCManager.Entity
        /// </summary>
        protected SDCManager() {
            // Clears the identity, so StartUpSDCModule will not run until a caller supplies a
            // non-empty DeviceID.
            this.DeviceID.clear();
            this.DeviceLanguage = string.Empty;
            this.DeviceLibPath = "\\SD Card\\hcf\\ddl\\library";
            this.WaitSDCModuleCloseTimeInMS = 0;
            this.WaitSDCModuleStartTimeInMS = 0;

            CommModule = new SDCCommSupport();
            CommModule.HandleCommRetrySyncEvent = new HandleCommRetrySyncEventHandler(HandleCommRetry);
            // Both the communication-error and plain error response-code events go to
            // NotifyErrorResponseCode, so they share one display throttle.
            CommModule.NotifyCommErrorResponseCodeSyncEvent = new NotifyCommErrorResponseCodeSyncEventHandler(NotifyErrorResponseCode);
            CommModule.NotifyErrorResponseCodeSyncEvent = new NotifyErrorResponseCodeSyncEventHandler(NotifyErrorResponseCode);
            CommModule.NotifyHostNoResponseSyncEvent = new NotifyHostNoResponseSyncEventHandler(NotifyHostNoResponse);
            CommModule.NotifyUIAbnormalDeviceStatusSyncEvent = new NotifyUIAbnormalDeviceStatusSyncEventHandler(NotifyUIAbnormalDeviceStatus);
            MethModule = new SDCMethodSupport();
        }

        /// <summary>
        /// Notify UI Update asynchronously, called by HandleNotifyUIUpdate, as SDCModule's callback
        /// </summary>
        /// <param name="messageID">
        /// Refernece #NotifyUIUpdateMessageID
        /// </param>
        /// <param name="changedItem"></param>
        protected void NotifyUIUpdateAsyncHelper(uint messageID, uint changedItem) {
            // Called on the module's thread. BeginInvoke queues the update on the main form's UI
            // thread without waiting for it. Once the form is disposed, the handler unsubscribes
            // itself so no further notifications arrive. Removal with a new delegate works because
            // delegates compare equal when their target and method match.
            if (sdcMainForm != null && sdcMainForm.IsRunning) {
                if (!sdcMainForm.IsDisposed) {
                    sdcMainForm.BeginInvoke(new UIThreadDelegate(
                        delegate {
                            sdcMainForm.NotifyUIUpdate(messageID, changedItem);
                        }
                    ));
                }
                else {
                    sdcModule.NotifyUIUpdateAsyncEvent -= new NotifyUIUpdateAsyncEventHandler(NotifyUIUpdateAsyncHelper);
                }
            }
        }

        /// <summary>
        /// Switch Host menu tree to SDC menu tree.
        /// </summary>
        protected void SwitchToReference() {
            // Raises the static event synchronously on the calling thread and does nothing when no
            // handler is attached.
            if (OnZOrderChangedEvent != null) {
                OnZOrderChangedEvent();
            }
        }

        /// <summary>
        /// Notify UI an error response code returned from commModule
        /// </summary>
        /// <param name="descriptionString"></param>
        protected void NotifyErrorResponseCode(IntPtr descriptionString) {
            string title = SDCControlResourceManager.GetString("SDC_Error_Response_Code_Title");
            string message = Marshal.PtrToStringUni(descriptionString);

            // Throttles popups: a code is shown only when more than
            // DefaultIgnoreResponseCodeErrorSecond seconds have passed since the last shown one.
            // If that setting were 5, a code 3 seconds after a shown popup is dropped and one 6
            // seconds after it is shown. The timestamp is updated only when a popup actually
            // appears.
            if (!string.IsNullOrEmpty(message) && (DateTime.Now - lastResponseCodeDisplayTime).TotalSeconds > SDCControlResourceManager.DefaultIgnoreResponseCodeErrorSecond) {
                if (sdcMainForm != null && sdcMainForm.IsRunning && !sdcMainForm.IsDisposed) {
                    Sound.Error();
                    GlobalPopupManager.ShowExceptionPopup(message, title);
                    lastResponseCodeDisplayTime = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Notify UI an abnormal device status from commModule, as 
        /// an SDCState property that failed the SDCPropertyConditional test.
        /// </summary>
        /// <param name="descriptString"></param>
        /// <param name="isIgnoreDeviceStatus">If true, will ignore abnormal devicd status for ignoreCount cycles</param>
        /// <param name="ignoreCount">If isIgnoreDeviceStatus is true, please set ignore cycles counter here</param>
        protected void NotifyUIAbnormalDeviceStatus(IntPtr descriptString, ref bool isIgnoreDeviceStatus, ref uint ignoreCount) {
            // Both ref values are set before the form checks, so the module suppresses further
            // abnormal-status reports for DefaultIgnoreAbnormalDeviceStatusCount cycles even when
            // no popup can be shown.
            isIgnoreDeviceStatus = true;
            ignoreCount = SDCControlResourceManager.DefaultIgnoreAbnormalDeviceStatusCount;
            if (sdcMainForm != null && sdcMainForm.IsRunning && !sdcMainForm.IsDisposed) {
                string title = SDCControlResourceManager.GetString("SDC_Error_Device_Status_Title");
                string message = Marshal.PtrToStringUni(descriptString);
                if (!string.IsNullOrEmpty(message)) {
                    Sound.Error();
                    GlobalPopupManager.ShowExceptionPopup(message, title);
                }
            }
        }

        /// <summary>
        /// Handle the retry request from SDCModule.NET to commModule.
        /// </summary>
        /// <param name="commandDelimiter"></param>
        /// <returns></returns>
        protected int HandleCommRetry(byte commandDelimiter) {
            // Returns 0 for every command delimiter.
            return 0;
        }

        /// <summary>
        /// Notify UI host device no response from commModule.
        /// </summary>
        /// <param name="statusCode"></param>
        protected void NotifyHostNoResponse(int statusCode) {
            string title = SDCControlResourceManager.GetString("SDC_Host_No_Response_Title");
            string message = SDCControlResourceManager.GetString("SDC_Host_No_Response_Message");

            // CloseAll is set, communication requests are disabled and IsRunning is cleared before
            // the popup, so later callbacks that check IsRunning skip their UI work. Invoke blocks
            // the calling thread until the popup and form closing finish on the UI thread. The
            // disposed check is repeated inside because the form can close while the popup is
            // open.
            if (sdcMainForm != null && sdcMainForm.IsRunning && !sdcMainForm.IsDisposed) {
                SDCBaseForm.CloseAll = true;
                sdcModule.DisableAppCommunicationRequest();
                sdcMainForm.IsRunning = false;
                sdcMainForm.Invoke(new VALDENOR.SDCControls.Forms.MethodInvoker(delegate {
                                                         Sound.Error();
                                                         GlobalPopupManager.ShowMessagePopup(message, title, MessageBoxButtons.OK,
                                                                                             MessageBoxIcon.Information, 5000);
                                                         if (!sdcMainForm.IsDisposed) {
                                                             GlobalPopupManager.ShowSplashingPopup(SDCBaseForm.CloseAllFormSplashingID, SDCControlResourceManager.GetString("SDC_Exiting"), SDCControlResourceManager.GetString("SDC_Host_No_Response_Title"));
                                                             sdcMainForm.CloseAllForms();
                                                         }
                                                     }));
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose the instance, release resources.
        /// </summary>
        /// <param name="isDisposing">True, Currently called from IDisposable.Dispose(), false from deconstructor</param>
        protected void Dispose(bool isDisposing) {
            // Closes and disposes the main form and the module, then clears the singleton so
            // Entity creates a new manager on next use.
            LogHelper.WriteInfo(this.GetType(), "SDCManager dispose");
            if (sdcMainForm != null) {
                LogHelper.WriteInfo(this.GetType(), "SDCManager trigger SDCMainForm dispose");
                sdcMainForm.Close();
                sdcMainForm.Dispose();
                sdcMainForm = null;
            }
            if (sdcModule != null) {
                LogHelper.WriteInfo(this.GetType(), "SDCManager trigger SDCModule dispose");	
                sdcModule.Dispose();
                sdcModule = null;
            }
            entity = null;
        }

        /// <summary>
        /// Release all resources used by this instance.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion


        /// <summary>
        /// Returns false without changing anything when the module instance, communication support
        /// or method support is missing or DeviceID is empty. Removing the handler before adding it
        /// keeps repeated start-ups from subscribing twice, and removing a handler that is not
        /// attached has no effect. Optional settings overwrite the module's values only when they
        /// are non-empty or non-zero.
        /// </summary>
        public bool StartUpSDCModule() {
            bool startSuccess = false;
            if (sdcModule == null) {
                sdcModule = SDCModule.SDCModule.SDCInstance;
            }

            if (sdcModule != null) {
                if (commModule != null && methModule != null && !deviceID.isEmpty()) {
                    sdcModule.NotifyUIUpdateAsyncEvent -= new NotifyUIUpdateAsyncEventHandler(NotifyUIUpdateAsyncHelper);
                    sdcModule.NotifyUIUpdateAsyncEvent += new NotifyUIUpdateAsyncEventHandler(NotifyUIUpdateAsyncHelper);
                    sdcModule.CommunicationSupport = commModule;
                    sdcModule.MethodSupport = methModule;
                    sdcModule.DeviceIdentity = DeviceID;
                    sdcModule.SystemSleepEvent = new SystemSleepEventHandler(SystemSleep);

                    if (logModule != null) {
                        sdcModule.LogSupport = logModule;
                    }

                    #region
                    if (DeviceLanguage != string.Empty) {
                        sdcModule.SDCLanguage = DeviceLanguage;
                    }
                    if (DeviceLibPath != string.Empty) {
                        sdcModule.SDCDDLibraryPath = DeviceLibPath;
                    }
                    if (this.WaitSDCModuleStartTimeInMS != 0) { 
                        sdcModule.WaitSDCModuleStartTimeInMS = WaitSDCModuleStartTimeInMS;
                    }
                    if (this.WaitSDCModuleCloseTimeInMS != 0) {
                        sdcModule.WaitSDCModuleCloseTimeInMS = WaitSDCModuleCloseTimeInMS;
                    }
                    if (this.WaitSDCModuleReadyToCloseTimeInMS != 0)
                    {
                        sdcModule.WaitSDCModuleReadyToCloseTimeInMS = WaitSDCModuleReadyToCloseTimeInMS;
                    }
                    #endregion

                    sdcModule.SetUpdatePeriod(updatePeriod);
                    if (logModule != null) {
                        logModule.GeneralLog(16, "Parsing DD device...");
                    }

                    // ShowDialog blocks until the connecting dialog closes. After that the
                    // module's main threads are paused until RunSDCMainForm resumes them, and
                    // success means only that the state was Online at that moment.
                    using (SDCConnectingForm connectingForm = new SDCConnectingForm(sdcModule)) {
                        connectingForm.ShowDialog();

                        sdcModule.SDCModuleOperatingInfo = null;
                        sdcModule.PauseSDCModuleMainThreads();
                        if (sdcModule.SDCModuleState == SDCModuleOperatingState.Online) {
                            startSuccess = true;
                        }

                        // The result was read before this close, so true can still be returned
                        // after the module has been released here.
                        if (connectingForm.IsTerminateThread) {
                            //notify form has been terminated its thread, need call close SDCModule
                            LogHelper.WriteInfo(this.GetType(), "ConnectingForm terminated thread, sdcmanager close SDCModule");
                            CloseSDCModule();
                        }
                    }
                }
            }

            return startSuccess;
        }

        /// <summary>
        /// release SDCModule's resource
        /// </summary>
        public void CloseSDCModule() {
            // Like Dispose, this releases the form and the module, but it also unsubscribes the
            // UI-update handler and keeps the singleton, so a later StartUpSDCModule fetches
            // SDCInstance again.
            LogHelper.WriteInfo(this.GetType(), "In sdcmanager CloseSDCModule");
            if (sdcMainForm != null) {
                LogHelper.WriteInfo(this.GetType(), "In sdcmanager CloseSDCModule, trigger SDCMainForm close & dispose");
                sdcMainForm.Close();
                sdcMainForm.Dispose();
                sdcMainForm = null;
            }
            if (sdcModule != null) {
                LogHelper.WriteInfo(this.GetType(), "In sdcmanager CloseSDCModule,trigger SDCModule dispose");
                sdcModule.NotifyUIUpdateAsyncEvent -= new NotifyUIUpdateAsyncEventHandler(NotifyUIUpdateAsyncHelper);	
                sdcModule.Dispose();	
                sdcModule = null;
            }
        }

        /// <summary>
        /// Run SDCMainForm.
        /// Don't have to run this method in UI thread.
        /// </summary>
        public void RunSDCMainForm() {
            // Runs only when the module is Online, which normally means StartUpSDCModule
            // succeeded. It resumes the threads paused at start-up and re-enables communication
            // requests, which NotifyHostNoResponse may have disabled.
            if (sdcModule != null && sdcModule.SDCModuleState == SDCModuleOperatingState.Online) {
                sdcModule.ContinueSDCModuleMainThreads();
                sdcModule.EnableAppCommunicationRequest();
                if (logModule != null) {
                    logModule.GeneralLog(16, "Creating DD root menus...");
                }

                //make sure SDCMainForm instance only
                if (sdcMainForm == null) {
                    sdcMainForm = SDCMainForm.SDCMainFormInstance;
                }
                if (sdcMainForm != null) {
                    sdcMainForm.updatePeriod = updatePeriod;
                    if(OnRegisterSDCMainformShowDialog != null)
                    {
                        OnRegisterSDCMainformShowDialog(true);
                    }
                    // Reset before showing the form because NotifyHostNoResponse sets it to true
                    // during shutdown.
                    SDCBaseForm.CloseAll = false;
                    // Blocks until the main form closes. The splash popup that the no-response
                    // path may have opened is then closed, and the synchronize event is raised
                    // before the register callback is told false.
                    sdcMainForm.ShowDialog();
                    GlobalPopupManager.CloseSplashingPopup(SDCBaseForm.CloseAllFormSplashingID);
                    SDCMainForm.IsShowingSDC = false;

                    if (OnSynchronizeXmlHartParams != null) {
                        OnSynchronizeXmlHartParams(true);
                    }

                    if(OnRegisterSDCMainformShowDialog != null)
                    {
                        OnRegisterSDCMainformShowDialog(false);
                    }
                    sdcMainForm.Dispose();
                    sdcMainForm = null;
                    // Pausing the threads again leaves the module idle but online until the next
                    // RunSDCMainForm call.
                    sdcModule.PauseSDCModuleMainThreads();
                }
            }
        }

        /// <summary>
        /// Callback method used in SDCModule.NET
        /// </summary>
        /// <param name="sleepTimeInMS">Sleep time in millisecond.</param>
        public void SystemSleep(int sleepTimeInMS) {
            // Passed to the module as its sleep callback, so it blocks whichever module thread
            // calls it.
            SelreFen.Protocols.OSThread.Sleep(sleepTimeInMS);
        }

        /// <summary>
        /// Lets other code raise the static synchronize event with a chosen flag; nothing happens
        /// when no handler is attached.
        /// </summary>
        public void TriggerOnSynchronizeXmlHartParamsEvent(bool isSynchronizing) {
            if (OnSynchronizeXmlHartParams != null) {
                OnSynchronizeXmlHartParams(isSynchronizing);
            }
        }
    }
}
