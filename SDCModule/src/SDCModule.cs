/*
 * Wraps a native SDC library behind one shared instance. Startup queues
 * StartSDCModuleAcquireThread, which waits on a native event and then runs StartSDCModule.
 * StartSDCModule registers managed callbacks in a fixed order, holds each with a GC handle, hands
 * it to the library as a function pointer, and then calls StartSDCDLL. CloseSDCModule closes the
 * library, deregisters the support modules and frees the handles. Device calls go to
 * SDCDataExchange only while CurrentSDCDLL holds a non-zero device. The native event,
 * SDCModuleState and the communication-disable stack are shared by the start, close and callback
 * paths, so support objects and SDCModuleOperatingInfo must be assigned before a start.
 */
using System.Xml.Serialization;
using System;

namespace SDCModule
{
    /// <summary>
    /// Singleton with a private constructor, reached through SDCInstance. Start and close run on
    /// other threads, so callers learn the result from SDCModuleState, the Is*Support flags, or the
    /// SDCModuleOperatingInfo callback, not from a return value.
    /// </summary>
    public class SDCModule : IDisposable
    {
        #region Properties
        /// <summary>
        /// Lock object for the double-checked creation in SDCInstance; in this class it guards only
        /// that creation, not the other members or Dispose.
        /// </summary>
        private static object syncObject = new object();
        /// <summary>
        /// Shared instance, volatile so the unlocked first null check in SDCInstance reads the
        /// field as published by the locked write. Dispose sets it back to null, after which the
        /// next SDCInstance read builds a fresh object with default settings.
        /// </summary>
        private static volatile SDCModule sdcInstance = null;
        /// <summary>
        /// Set to true only when a first-time registration in StartSDCModule ends with no error
        /// bits. CloseSDCModule clears it. While it is true, a restart skips the full registration
        /// and only re-registers the once delegates.
        /// </summary>
        protected bool moduleRegistered;
        protected string language;
        protected string libraryPath;

        /// <summary>
        /// Native event handle that orders start and close. StartSDCModuleAcquireThread waits on
        /// it, and both StartSDCModule and CloseSDCModule set it when they finish, so the next
        /// waiting start can go ahead. Dispose closes it only when it did not launch a close
        /// thread, because that thread still sets it.
        /// </summary>
        protected IntPtr SDCModuleOperatingEvent;
        /// <summary>
        /// While true, IsAppCommunicationEnabled reports false even for an online device. Publish
        /// then returns FAILURE, and IsAutoCommunicationEnable reads false.
        /// </summary>
        protected bool isDisableAutoRefresh;
        /// <summary>
        /// Holds one saved value of isDisableAutoRefresh for each DisableAppCommunicationRequest
        /// not yet matched by an enable. Nested disable and enable pairs therefore restore the
        /// setting that was in force before each disable.
        /// </summary>
        protected System.Collections.Generic.Stack<bool> commStack;
        /// <summary>
        /// Guard for Dispose(bool). Once it is set, later Dispose calls return at once.
        /// </summary>
        protected bool isDisposed;
        /// <summary>
        /// Handles for delegates registered during a full registration. They keep the delegates
        /// reachable while the native library holds their function pointers, and only
        /// ReleaseDelegateList frees them, which CloseSDCModule calls.
        /// </summary>
        protected System.Collections.Generic.List<System.Runtime.InteropServices.GCHandle> delegateGCHandleList;
        /// <summary>
        /// Handles for the send-command and operating-info delegates, which are registered again on
        /// every start. ReleaseOnceDelegateList frees them before each re-registration and again at
        /// close.
        /// </summary>
        protected System.Collections.Generic.List<System.Runtime.InteropServices.GCHandle> delegateOnceGCHandleList;


        #region SDCModule public variables
        /// <summary>
        /// Hat the status of SDCModule
        /// </summary>
        public SDCModuleOperatingState SDCModuleState
        {
            // Moves from Closed to StartingUp when a start begins, then to Online on success or
            // Started when any error bit is set. CloseSDCModule moves it through Closing back to
            // Closed. Dispose launches a close thread only in the Online or Started states.
            get;
            set;
        }

        /// <summary>
        /// The structure of SDCDLL
        /// </summary>
        public SDCDLL CurrentSDCDLL
        {
            // The CurrentDevice of this value is the native device handle that every device call
            // passes on. IntPtr.Zero means no device, and those calls then return their default
            // result without a native call. StartSDCModule replaces it with what StartSDCDLL fills
            // in; CloseSDCModule resets it to a new SDCDLL.
            get;
            set;
        }

        /// <summary>
        /// StartSDCModule registers its callbacks only when this is non-null at the time of a
        /// first-time registration. When it is null, IsSDCModuleReadyToClose skips the
        /// communication check and CloseSDCModule skips the disable step.
        /// </summary>
        public SDCSupportModule.ISDCCommunicationSupport CommunicationSupport
        {
            get;
            set;
        }

        /// <summary>
        /// When non-null at start, each of its delegates that has exactly one target is registered.
        /// IsSDCModuleReadyToClose then also requires the native method engine to report ready to
        /// close.
        /// </summary>
        public SDCSupportModule.ISDCMethodSupport MethodSupport
        {
            get;
            set;
        }

        /// <summary>
        /// StartSDCModule sets IsThreadSupport to false when this is null at registration time.
        /// </summary>
        public SDCSupportModule.ISDCThreadSupport ThreadSupport
        {
            get;
            set;
        }

        /// <summary>
        /// After its log delegate registers, StartSDCModule calls LogSetup. CloseSDCModule calls
        /// LogExit only while IsLogSupport is true.
        /// </summary>
        public SDCSupportModule.ISDCLogSupport LogSupport
        {
            get;
            set;
        }

        public SDCSupportModule.ISDCFileSupport FileSupport
        {
            get;
            set;
        }

        /// <summary>
        /// Set from RegisterModuleSupport on each first-time registration. When it is false,
        /// communication registration is skipped on that attempt and the module-support error bit
        /// is set.
        /// </summary>
        public bool IsModuleSupport
        {
            get;
            protected set;
        }

        /// <summary>
        /// True only when both RegisterCommunicationSupport and RegisterOnceFunction succeed.
        /// Thread, method, log and file registration run only while it is true.
        /// </summary>
        public bool IsCommunicationSupport
        {
            get;
            protected set;
        }

        public bool IsThreadSupport
        {
            get;
            protected set;
        }

        public bool IsMethodSupport
        {
            get;
            protected set;
        }

        public bool IsLogSupport
        {
            get;
            protected set;
        }

        public bool IsFileSupport
        {
            get;
            protected set;
        }

        /// <summary>
        /// Passed to StartSDCDLL as the language code. In this class it is read only at start, so a
        /// change takes effect on the next start.
        /// </summary>
        public string SDCLanguage
        {
            get
            {
                return language;
            }
            set
            {
                language = value;
            }
        }

        public string SDCDDLibraryPath
        {
            get
            {
                return libraryPath;
            }
            set
            {
                // An empty value falls back to the same default path the constructor sets. A null
                // value throws NullReferenceException from the Length check.
                if (value.Length == 0)
                {
                    libraryPath = @"\Storage_Card\hcf\ddl\library";
                }
                else
                {
                    libraryPath = value;
                }
            }
        }

        /// <summary>
        ///  	When startup JALRONIA SDC module need to wait JALRONIA SDC Thread correctly operating
        ///     eg: when jalronia sdc thread run normally, the module should referense the variables
        ///     (UpdatePeriod, mJalroNiaDD,TagName,...), they can evalute from jalronia sdc thread, so this
        ///     option let programmer define how long time to wait. If timeout, all function will give up.
        /// </summary>
        public uint WaitSDCModuleStartTimeInMS
        {
            // Timeout that StartSDCModuleAcquireThread gives WaitForSingleObject. The constructor
            // default is 10000 ms.
            get;
            set;
        }

        /// <summary>
        ///  To close JALRONIA SDC module need to wait JALRONIA SDC close, this is the time limit
        /// </summary>
        public uint WaitSDCModuleCloseTimeInMS
        {
            get;
            set;
        }

        /// <summary>
        ///  Recommend value: 2000
        ///     When close jalronia stack, need wait JALRONIA SDC module ready to close then call close JALRONIA SDC module 
        ///     (eg: dd is reading or writing, wait). So this option let programmer define time limit to wait jalronia sdc ready to close. 
        /// Need wait how long
        /// </summary>
        public uint WaitSDCModuleReadyToCloseTimeInMS
        {
            // If the module is not ready, CloseSDCModule sleeps this long once and then closes
            // anyway, without checking again. The constructor default is 2000 ms.
            get;
            set;
        }

        public bool IsAutoCommunicationEnable 
        { 
            get 
            { 
                // Evaluated on every read through IsAppCommunicationEnabled, so each read queries
                // the native device status. Without a device the result is false.
                bool isAutoCommunicationEnabled;
                IsAppCommunicationEnabled(out isAutoCommunicationEnabled);
                return isAutoCommunicationEnabled;
            } 
        }

        public DeviceIdentity DeviceIdentity
        {
            // Passed by value to StartSDCDLL on the next start.
            get;
            set;
        }

        public int UpdatePeriod
        {
            // Setting this property does not reach the native library. SetUpdatePeriod stores the
            // value here and also calls SetUpdatePeriodStatic. The constructor default is 500.
            get;
            set;
        }

        public System.Collections.Generic.List<ResponseCode> ExtendDeviceStatus
        {
            // Written only when GetExtendDeviceStatus succeeds inside
            // NotifyUIDeviceStatusUpdateExtendTabAsync. Otherwise it keeps the previous list,
            // which is null until the first success.
            get;
            protected set;
        }

        public int ExtendDeviceStatusBitCount
        {
            get;
            protected set;
        }

        public byte StandardDeviceStatus
        {
            // Written by the native device-status callback through UpdateUIDeviceStatusAsync, or
            // by SetCommAndStatus when a device exists.
            get;
            protected set;
        }

        public byte StandardCommStatus
        {
            // Written by the native comm-status callback through UpdateUICommStatusAsync, or by
            // SetCommAndStatus when a device exists.
            get;
            protected set;
        }
        #endregion

        #region Delegate ----------------Callback function for ODM used, eg: message info display at UI
        /// <summary>
        /// Signatures the native library calls back with. Instances of them are kept in fields and
        /// held by GC handles so the function pointers stay valid while registered.
        /// </summary>
        public delegate void UpdateUICommStatusAsyncEventHandler(byte commStatus);
        public delegate void UpdateUIDeviceStatusAsyncEventHandler(byte deviceStatus);
        public delegate void NotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler();

        /// <summary>
        /// Start and close outcome callback. StartSDCModule, StartSDCModuleAcquireThread and
        /// CloseSDCModule invoke it directly. RegisterOnceFunction also gives it to the native
        /// library when it has exactly one target. The ref flag passed to it is never read back in
        /// this class.
        /// </summary>
        public SDCModuleOperatingInfoEventHandler SDCModuleOperatingInfo;

        /// <summary>
        /// Required for module registration: RegisterModuleSupport returns false unless this has
        /// exactly one target.
        /// </summary>
        public NotifyUIUpdateAsyncEventHandler NotifyUIUpdateAsyncEvent;

        /// <summary>
        /// Bound in the constructor to this class's own status methods and registered by
        /// RegisterModuleSupport, so the library can push comm and device status into the
        /// properties.
        /// </summary>
        protected UpdateUICommStatusAsyncEventHandler UpdateUICommStatusAsyncEvent;
        protected UpdateUIDeviceStatusAsyncEventHandler UpdateUIDeviceStatusAsyncEvent;
        protected NotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler NotifyUIDeviceStatusUpdateExtendTabAsyncEvent;

        //for typical DLL project
        protected delegate void DisableAppCommunicationRequestSyncEventHandler();
        protected delegate void EnableAppCommunicationRequestSyncEventHandler();
        protected delegate void IsAppCommunicationEnabledSyncEventHandler(out bool isAppCommEnabled);

        /// <summary>
        /// Private, so only the constructor sets them, to this class's own methods. Registering
        /// them lets the native library query and change the communication-disable state.
        /// </summary>
        private IsAppCommunicationEnabledSyncEventHandler IsAppCommunicationEnabledSyncEvent { get; set; }
        private DisableAppCommunicationRequestSyncEventHandler DisableAppCommunicationRequestSyncEvent { get; set; }
        private EnableAppCommunicationRequestSyncEventHandler EnableAppCommunicationRequestSyncEvent { get; set; }

        public SystemSleepEventHandler SystemSleepEvent
        {
            // Must hold exactly one target before start; otherwise RegisterModuleSupport fails and
            // nothing in its first group is registered.
            get;
            set;
        }

        #endregion

        #endregion

        #region Methods
        #region Public Functions
        /// <summary>
        /// To construct SDCModule instance
        /// Singleton pattern
        /// </summary>
        public static SDCModule SDCInstance
        {
            get
            {
                // Double-checked locking. The outer check skips the lock once the instance exists.
                // The inner check stops two threads that both saw null from each creating an
                // instance.
                if (sdcInstance == null)
                {
                    lock (syncObject)
                    {
                        if (sdcInstance == null)
                        {
                            sdcInstance = new SDCModule();
                        }
                    }
                }
                return sdcInstance;
            }
        }

        static SDCModule()
        {
            // Explicit static constructor; the field is already null by default, so this only
            // restates the start state.
            sdcInstance = null;
        }

        private SDCModule()
        {
            delegateGCHandleList = new System.Collections.Generic.List<System.Runtime.InteropServices.GCHandle>();
            delegateOnceGCHandleList = new System.Collections.Generic.List<System.Runtime.InteropServices.GCHandle>();
            // Arguments follow the Win32 CreateEvent order: no security attributes, auto-reset,
            // initially signalled. The following SetEvent leaves it signalled, so the first
            // StartSDCModuleAcquireThread passes its wait at once.
            SDCModuleOperatingEvent = SelreFen.OS.Native.CreateEvent(IntPtr.Zero, false, true, string.Empty);
            SelreFen.OS.Native.SetEvent(SDCModuleOperatingEvent);
            // Default language code handed to StartSDCDLL unless a caller sets SDCLanguage before
            // starting.
            SDCLanguage = "|en zz|";
            SDCDDLibraryPath = @"\Storage_Card\hcf\ddl\library";
            // Default wait limits in milliseconds; callers may change them before starting or
            // closing.
            WaitSDCModuleStartTimeInMS = 10000;
            WaitSDCModuleReadyToCloseTimeInMS = 2000;
            WaitSDCModuleCloseTimeInMS = 2000;
            // A new object starts Closed, so Dispose on it launches no close thread.
            SDCModuleState = SDCModuleOperatingState.Closed;
            CurrentSDCDLL = new SDCDLL();
            // The support flags stay false until StartSDCModule sets them. IsModuleSupport keeps
            // its default false until then.
            IsCommunicationSupport = IsFileSupport = IsMethodSupport = IsThreadSupport = IsLogSupport = false;
            // Empty stack with auto refresh enabled: communication counts as enabled as soon as a
            // device is online.
            commStack = new System.Collections.Generic.Stack<bool>();
            isDisableAutoRefresh = false;
            isDisposed = false;

            // The delegates are kept in fields so handles can hold them and their pointers be handed to
            // the native library. A delegate created inline at the call would have nothing keeping
            // it alive.
            NotifyUIDeviceStatusUpdateExtendTabAsyncEvent = NotifyUIDeviceStatusUpdateExtendTabAsync;
            // Each of these fields holds one method, so the invocation-list checks in
            // RegisterModuleSupport pass for them.
            UpdateUICommStatusAsyncEvent = UpdateUICommStatusAsync;
            UpdateUIDeviceStatusAsyncEvent = UpdateUIDeviceStatusAsync;
            DisableAppCommunicationRequestSyncEvent = DisableAppCommunicationRequest;
            EnableAppCommunicationRequestSyncEvent = EnableAppCommunicationRequest;
            IsAppCommunicationEnabledSyncEvent = IsAppCommunicationEnabled;
            // Stored only; the native library receives an update period when SetUpdatePeriod is
            // called.
            UpdatePeriod = 500;
        }

        ~SDCModule()
        {
            // Runs only when Dispose was never called, because Dispose suppresses finalization.
            Dispose(false);
        }

        /// <summary>
        /// Run a thread for waiting acquire right to operate jalronia sdc module
        /// </summary>
        /// <returns></returns>
        public bool RunStartSDCModuleThread()
        {
            // Queues the start on the thread pool and returns at once. The result only says
            // whether the work item was queued, not whether the module started; the outcome
            // arrives through SDCModuleState and SDCModuleOperatingInfo.
            return System.Threading.ThreadPool.QueueUserWorkItem(StartSDCModuleAcquireThread);
        }

        /// <summary>
        /// Run an independent thread for close JALRONIA SDC module
        /// </summary>
        /// <returns>The close SDCmodule thread</returns>
        public System.Threading.Thread RunCloseSDCModuleThread()
        {
            System.Threading.Thread closeSDCModuleThread = null;
            try
            {
                closeSDCModuleThread = new System.Threading.Thread(CloseSDCModule);
                // A background thread does not keep the process alive, so a close still running
                // when the process exits is stopped with it.
                closeSDCModuleThread.IsBackground = true;
                closeSDCModuleThread.Start();
            }
            catch (Exception e)
            {
                // On failure the exception is logged and null is returned. Dispose relies on that
                // null to close the native event itself.
                SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RunCloseSDCModuleThread get exception {0}", e.ToString()));
            }
            return closeSDCModuleThread;
        }

        /// <summary>
        /// Release the resource of SDCDLL class
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after the explicit dispose so the finalizer does not run
            // Dispose(false) later.
            GC.SuppressFinalize(this);
        }
        #endregion




        #region Update Process Public Functions
        public void PauseSDCModuleMainThreads()
        {
            // Passes straight to the native library without checking SDCModuleState or the current
            // device.
            PauseSDCMainThreads();
        }

        public void ContinueSDCModuleMainThreads()
        {
            ContinueSDCMainThreads();
        }

        public void DoIdle()
        {
            // This and the three calls below do nothing when there is no current device, so they
            // are harmless before start or after close.
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceDoIdle(CurrentSDCDLL.CurrentDevice);
            }
        }

        public void AbortChanges()
        {
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceAbortUIChanges(CurrentSDCDLL.CurrentDevice);
            }
        }

        public void CommitChanges()
        {
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceCommitUIChanges(CurrentSDCDLL.CurrentDevice);
            }
        }

        public void CommitChange(IntPtr hCVarPtr)
        {
            // Both the device and the variable pointer must be non-zero; otherwise the call is
            // skipped without a result.
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero && hCVarPtr != IntPtr.Zero)
            {
                SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceCommitUIOneChange(CurrentSDCDLL.CurrentDevice, hCVarPtr);
            }
        }
        #endregion

        #region Device Public Functions
        public bool GetExtendDeviceStatus(out System.Collections.Generic.List<ResponseCode> deviceStatusList, out int deviceStatusBitCount)
        {
            // The out values are reset first, so without a device the caller gets a null list, 0
            // bits and false.
            deviceStatusBitCount = 0;
            deviceStatusList = null;
            bool status = false;
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                status = SDCDataExchange.SDCDeviceInterface.GetExtendDeviceStatus(CurrentSDCDLL.CurrentDevice, out deviceStatusList, out deviceStatusBitCount);
            }
            return status;
        }

        public int GetStandardCommStatus()
        {
            // Returns -1 when there is no device, otherwise the native value. SetCommAndStatus
            // treats any negative value as no data.
            int result = -1;
            IntPtr currentDevice = CurrentSDCDLL.CurrentDevice;
            if (currentDevice != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceGetStandardCommStatus(currentDevice);
            }
            return result;
        }

        public string GetDeviceName()
        {
            // An empty string means there is no device.
            string deviceName = string.Empty;
            IntPtr currentDevice = CurrentSDCDLL.CurrentDevice;
            if (currentDevice != IntPtr.Zero)
            {
                deviceName = SDCDataExchange.SDCDeviceInterface.GetDeviceName(currentDevice);
            }
            return deviceName;
        }

        public int GetStandardDeviceStatus()
        {
            // Returns -1 when there is no device, otherwise the native value.
            int result = -1;
            IntPtr currentDevice = CurrentSDCDLL.CurrentDevice;
            if (currentDevice != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceGetStandardDeviceStatus(currentDevice);
            }
            return result;
        }

        public bool IsVariablesChanged()
        {
            // False when there is no device.
            bool result = false;
            IntPtr currentDevice = CurrentSDCDLL.CurrentDevice;
            if (currentDevice != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceIsVariablesChanged(currentDevice);
            }
            return result;
        }

        public bool IsSpecificVariablesChanged(System.Collections.Generic.List<IntPtr> variableList)
        {
            bool result = false;
            // A null or empty list, or no device, gives false. The loop stops at the first changed
            // variable. For example, with three variables where the second has changed, the third
            // is never checked.
            if (variableList != null && variableList.Count > 0)
            {
                IntPtr currentDevice = CurrentSDCDLL.CurrentDevice;
                if (currentDevice != IntPtr.Zero)
                {
                    foreach (IntPtr currentVariable in variableList)
                    {
                        if (SDCDataExchange.SDChCVarInterface.SDChCVarIsChanged(currentVariable))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        public RETURNCODE ReadVariables(System.Collections.Generic.List<IntPtr> variablesToRead)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr intPtr = CurrentSDCDLL.CurrentDevice;
            // A missing device, a null list or an empty list returns FAILURE without a native
            // call.
            if (intPtr != IntPtr.Zero && variablesToRead != null && variablesToRead.Count > 0)
            {
                result = SDCDataExchange.SDCDeviceInterface.ReadVariables(intPtr, variablesToRead);
            }
            return result;
        }

        public bool ServiceReads()
        {
            // False when there is no device.
            bool result = false;
            IntPtr intPtr = CurrentSDCDLL.CurrentDevice;
            if (intPtr != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.ServiceReads(intPtr);
            }
            return result;
        }

        public RETURNCODE StaleCmd48Status()
        {
            // FAILURE when there is no device; otherwise the native return code is passed through.
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr intPtr = CurrentSDCDLL.CurrentDevice;
            if (intPtr != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceStaleCmd48Status(intPtr);
            }
            return result;
        }

        public RETURNCODE StaleActiveVariables()
        {
            // FAILURE when there is no device.
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr intPtr = CurrentSDCDLL.CurrentDevice;
            if (intPtr != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceStaleActiveVariables(intPtr);
            }
            return result;
        }

        public RETURNCODE RefreshActiveVariableList(System.Collections.Generic.List<IntPtr> variableList)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr intPtr = CurrentSDCDLL.CurrentDevice;
            // Only a null list is rejected here; an empty list is still passed to the native call.
            if (intPtr != IntPtr.Zero && variableList != null)
            {
                result = SDCDataExchange.SDCDeviceInterface.RefreshActiveVariableList(intPtr, variableList);
            }
            return result;
        }

        public RETURNCODE Publish(uint updatePeriod)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr intPtr = CurrentSDCDLL.CurrentDevice;
            bool isAppCommEnabled = false;
            // Publishes only when IsAppCommunicationEnabled reports true, which already requires
            // an online device and no active disable. In every other case the result stays
            // FAILURE.
            IsAppCommunicationEnabled(out isAppCommEnabled);
            if (intPtr != IntPtr.Zero)
            {
                if (isAppCommEnabled)
                {
                    result = SDCDataExchange.SDCDeviceInterface.SDChCddbDevicePublish(intPtr, updatePeriod);
                }
            }
            return result;
        }

        public void DisableAppCommunicationRequest()
        {
            // Saves the current flag before disabling, so each call must be matched by one
            // EnableAppCommunicationRequest. Example: starting enabled, two disables push false
            // and then true; one enable pops true and communication stays disabled, the second
            // pops false and enables it.
            commStack.Push(isDisableAutoRefresh);
            isDisableAutoRefresh = true;
        }

        public void EnableAppCommunicationRequest()
        {
            bool currentSetting = false;
            // With an empty stack the flag becomes false, so an unmatched enable leaves
            // communication enabled instead of throwing.
            if (commStack.Count > 0)
            {
                currentSetting = commStack.Pop();
            }
            isDisableAutoRefresh = currentSetting;
        }

        protected void IsAppCommunicationEnabled(out bool isAppCommEnabled)
        {
            // True only when a device exists, its native status is ds_OnLine, and no disable is
            // active. The device is checked first, so no status query is made without a device.
            isAppCommEnabled = false;
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero
                && SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceGetDeviceStatus(CurrentSDCDLL.CurrentDevice) == DeviceStatus.ds_OnLine)
            {
                isAppCommEnabled = !isDisableAutoRefresh;
            }
        }

        public void ResetCommunicationStatus()
        {
            // Drops all pending disables and enables communication. StartSDCModule calls this
            // because CloseSDCModule leaves one disable pushed.
            commStack.Clear();
            isDisableAutoRefresh = false;
        }

        public void SetUpdatePeriod(int updatePeriod)
        {
            UpdatePeriod = updatePeriod;
            // The value is stored first and then sent to the native library, so the property and
            // the library agree after the call.
            SetUpdatePeriodStatic(UpdatePeriod);
        }

        #endregion





        #region Protected Functions
        /// <summary>
        /// Virtual release function
        /// </summary>
        /// <param name="disposing">flag for release</param>
        protected void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            System.Threading.Thread closeSDCModuleThread = null;
            // Works on the shared instance field rather than on this object. When the module is
            // Online or Started, it closes on a background thread. In both branches the field is
            // cleared, so SDCInstance will build a new object next time.
            if (sdcInstance != null)
            {
                // check the status of SDCModule
                if (sdcInstance.SDCModuleState == SDCModuleOperatingState.Online
                    || sdcInstance.SDCModuleState == SDCModuleOperatingState.Started)
                {
                    //If not closed, starts a thread to close sdcmodule
                    closeSDCModuleThread = sdcInstance.RunCloseSDCModuleThread();

                    sdcInstance = null;

                }
                else
                {
                    sdcInstance = null;
                }
            }

            //release event used for sync; a running close thread still sets it, so it stays open then
            if (SDCModuleOperatingEvent != IntPtr.Zero && closeSDCModuleThread == null)
            {
                SelreFen.OS.Native.CloseHandle(SDCModuleOperatingEvent);
            }

            // Marked only after the event handling above, so a second call does nothing even if
            // the close thread is still running.
            isDisposed = true;
        }

        protected void StartSDCModuleAcquireThread(object notused)
        {
            try
            {
                // Waits up to WaitSDCModuleStartTimeInMS for the start and close event. After a
                // successful wait, StartSDCModule sets the event again when it finishes. On a
                // timeout or a failed wait the event is not set here, and the module state is left
                // as it was.
                uint waitResult = SelreFen.OS.Native.WaitForSingleObject(SDCModuleOperatingEvent, WaitSDCModuleStartTimeInMS);
                switch (waitResult)
                {
                    case SelreFen.OS.Native.WAIT_OBJECT_0:
                        {
                            StartSDCModule();
                            break;
                        }
                    case SelreFen.OS.Native.WAIT_TIMEOUT:
                        {
                            SelreFen.IO.Log.LogHelper.WriteError(GetType(), "StartSDCModuleAcquireThread get thread right timeout");
                            if (SDCModuleOperatingInfo != null)
                            {
                                bool isModuleCanBeClosed = false;
                                SDCModuleOperatingInfo(SDCMacro.SDCMODULE_NOT_GET_THREADEVENT, 0, 0, ref isModuleCanBeClosed, SDCModuleState);
                            }
                            break;
                        }
                    // The all-ones result is the wait failure value, as the logged message says;
                    // it is reported as an invalid event.
                    case 0xFFFFFFFF:
                        {
                            SelreFen.IO.Log.LogHelper.WriteError(GetType(), "StartSDCModuleAcquireThread get thread right event failed");
                            if (SDCModuleOperatingInfo != null)
                            {
                                bool isModuleCanBeClosed = false;
                                SDCModuleOperatingInfo(SDCMacro.SDCMODULE_THREADEVENT_INVALID, 0, 0, ref isModuleCanBeClosed, SDCModuleState);
                            }
                            break;
                        }
                    default:
                        // Any other wait result is ignored without a callback.
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions, including any thrown from StartSDCModule, are logged and do not
                // leave the pool thread.
                SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("In StartSDCModuleAcquireThread got exception {0}", e.ToString()));
            }
        }

        /// <summary>
        /// Start JALRONIA SDC Module, register support module, construct DDs object
        /// </summary>
        public void StartSDCModule()
        {
            // The state becomes StartingUp before anything else, so readers can see that a start
            // is in progress.
            SDCModuleState = SDCModuleOperatingState.StartingUp;
            // Collects error bits from each failing step with OR. Zero at the end means every step
            // that ran succeeded.
            uint retValue = 0;
            bool isCommunicationSupportRegistSucc = false;
            // These start true, so a support module that is null adds no error bit below. Only a
            // registration that runs and fails clears its flag.
            bool isMethodSupportRegisterSucc = true;
            bool isLogSupportRegisterSucc = true;
            bool isFileSupportRegisterSucc = true;
            bool isModuleSupportRegisterSucc = true;
            bool isThreadSupportRegisterSucc = true;
            bool isOnceRegisterSucc = true;
            uint startSDCDLLRetValue = 0;

            //Register support module first
            if (!moduleRegistered)
            {
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), "StartSDCModule module no registerd,going to register");
                try
                {
                    isModuleSupportRegisterSucc = RegisterModuleSupport();
                }
                catch (Exception ex)
                {
                    SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterModuleSupport got exception {0}", ex.ToString()));
                    isModuleSupportRegisterSucc = false;
                }
                IsModuleSupport = isModuleSupportRegisterSucc;
                if (!isModuleSupportRegisterSucc)
                {
                    retValue |= SDCMacro.SDCMODULE_REGISTER_SDCMODULE_SUPPORT_ERROR;
                }

                // Communication needs module support and a CommunicationSupport object. Its flag
                // needs both the communication callbacks and the once delegates to register.
                if (IsModuleSupport && CommunicationSupport != null)
                {
                    try
                    {
                        isCommunicationSupportRegistSucc = RegisterCommunicationSupport();
                    }
                    catch (Exception ex)
                    {
                        SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterCommSupport got exception {0}", ex.ToString()));
                        isCommunicationSupportRegistSucc = false;
                    }
                    try
                    {
                        isOnceRegisterSucc = RegisterOnceFunction();
                    }
                    catch (Exception ex)
                    {
                        SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterOnceFunction got exception {0}", ex.ToString()));
                        isOnceRegisterSucc = false;
                    }
                    IsCommunicationSupport = isCommunicationSupportRegistSucc && isOnceRegisterSucc;
                }

                // Thread, method, log and file support are registered only while communication is
                // supported. A null support object sets its flag false without an error bit.
                if (IsCommunicationSupport)
                {
                    if (ThreadSupport != null)
                    {
                        try
                        {
                            isThreadSupportRegisterSucc = RegisterThreadSupport();
                        }
                        catch (Exception ex)
                        {
                            SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterThreadSupport got exception {0}", ex.ToString()));
                            isThreadSupportRegisterSucc = false;
                        }
                        IsThreadSupport = isThreadSupportRegisterSucc;
                    }
                    else
                    {
                        IsThreadSupport = false;
                    }


                    if (MethodSupport != null)
                    {
                        try
                        {
                            isMethodSupportRegisterSucc = RegisterMethodSupport();
                        }
                        catch (Exception ex)
                        {
                            SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterMethodSupport got exception {0}", ex.ToString()));
                            isMethodSupportRegisterSucc = false;
                        }
                        IsMethodSupport = isMethodSupportRegisterSucc;
                    }
                    else
                    {
                        IsMethodSupport = false;
                    }


                    if (LogSupport != null)
                    {
                        try
                        {
                            isLogSupportRegisterSucc = RegisterLogSupport();
                        }
                        catch (Exception ex)
                        {
                            SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterLogSupport got exception {0}", ex.ToString()));
                            isLogSupportRegisterSucc = false;
                        }
                        IsLogSupport = isLogSupportRegisterSucc;
                        // LogSetup runs only after the log callback has registered, so the library
                        // can already deliver log calls.
                        if (IsLogSupport)
                        {
                            LogSupport.LogSetup();
                        }

                    }
                    else
                    {
                        IsLogSupport = false;
                    }


                    if (FileSupport != null)
                    {
                        try
                        {
                            isFileSupportRegisterSucc = RegisterFileSupport();
                        }
                        catch (Exception ex)
                        {
                            SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("RegisterFileSupport got exception {0}", ex.ToString()));
                            isFileSupportRegisterSucc = false;
                        }
                        IsFileSupport = isFileSupportRegisterSucc;
                    }
                    else
                    {
                        IsFileSupport = false;
                    }

                    // The flags are turned into error bits only inside this branch. If
                    // communication support is missing, these bits are not added.
                    if (!isThreadSupportRegisterSucc)
                    {
                        retValue |= SDCMacro.SDCMODULE_REGISTER_THREAD_SUPPORT_ERROR;
                    }

                    if (!isCommunicationSupportRegistSucc)
                    {
                        retValue |= SDCMacro.SDCMODULE_REGISTER_COMMUNICATION_SUPPORT_ERROR;
                    }

                    if (!isLogSupportRegisterSucc)
                    {
                        retValue |= SDCMacro.SDCMODULE_REGISTER_LOG_SUPPORT_ERROR;
                    }

                    if (!isMethodSupportRegisterSucc)
                    {
                        retValue |= SDCMacro.SDCMODULE_REGISTER_METHOD_SUPPORT_ERROR;
                    }

                    if (!isFileSupportRegisterSucc)
                    {
                        retValue |= SDCMacro.SDCMODULE_REGISTER_FILE_SUPPORT_ERROR;
                    }

                    // Set only when no error bit has been recorded. A partial registration leaves
                    // it false, which also skips StartSDCDLL below on this attempt.
                    if (retValue == 0)
                    {
                        moduleRegistered = true;
                    }
                }
            }
            else
            {
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), "StartSDCModule module registed");
                try
                {
                    //re-register once function
                    ReleaseOnceDelegateList();
                    if (!RegisterOnceFunction())
                    {
                        SelreFen.IO.Log.LogHelper.WriteError(GetType(), "ReRegisterOnceFunction failed");
                        retValue |= SDCMacro.SDCMODULE_REGISTER_COMMUNICATION_SUPPORT_ERROR;
                    }
                }
                catch (Exception ex)
                {
                    // An exception here is logged but adds no error bit, so the start goes on to
                    // StartSDCDLL.
                    SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("ReRegist got exception {0}", ex.ToString()));
                }
            }

            if (moduleRegistered)
            {
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), "all module registe succeed");
                // Support is enabled and the disable stack is cleared before StartSDCDLL, so the
                // library starts with support on and without the disable left by an earlier close.
                EnableSupportModules(true);
                ResetCommunicationStatus();

                // StartSDCDLL fills a fresh SDCDLL by ref. CurrentSDCDLL is replaced after the
                // call whether the call returned or threw, so it never keeps the device from
                // before the start.
                SDCDLL tempSDCDLL = new SDCDLL();
                try
                {
                    SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), "StartSDCDLL");
                    startSDCDLLRetValue = StartSDCDLL(ref tempSDCDLL, SDCLanguage, SDCDDLibraryPath, this.DeviceIdentity);
                }
                catch (Exception ex)
                {
                    SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("StartSDCDLL got exception {0}", ex.ToString()));
                    // An exception from StartSDCDLL is recorded as UNKNOWN_ERROR together with any
                    // bits already set.
                    startSDCDLLRetValue |= SDCMacro.UNKNOWN_ERROR;
                }
                CurrentSDCDLL = tempSDCDLL;
            }

            // The StartSDCDLL bits join the registration bits. If the library was never started,
            // this adds 0.
            retValue |= startSDCDLLRetValue;

            if (retValue != 0)
            {
                SelreFen.IO.Log.LogHelper.WriteError(GetType(), "StartSDCDLL");
                // Any error bit gives the state Started, not Online, and the combined bits go to
                // SDCModuleOperatingInfo as its first argument. Dispose still treats Started as
                // needing a close.
                SDCModuleState = SDCModuleOperatingState.Started;

                if (SDCModuleOperatingInfo != null)
                {
                    bool isModuleCanBeClosed = false;
                    SDCModuleOperatingInfo(retValue, 0, 0, ref isModuleCanBeClosed, SDCModuleState);
                }
                // The event is set on both the failure and success paths, so a later start or
                // close wait can proceed.
                SelreFen.OS.Native.SetEvent(SDCModuleOperatingEvent);
                return;
            }
            else
            {
                SelreFen.IO.Log.LogHelper.WriteInfo(GetType(), "StartSDCModule succeed");

                SDCModuleState = SDCModuleOperatingState.Online;
                // On success the extended device status is read once right away, before the
                // callback reports completion with 100 as its third argument.
                NotifyUIDeviceStatusUpdateExtendTabAsync();
                if (SDCModuleOperatingInfo != null)
                {
                    bool isModuleCanBeClosed = false;
                    SDCModuleOperatingInfo(0, 0, 100, ref isModuleCanBeClosed, SDCModuleState);
                }
                SelreFen.OS.Native.SetEvent(SDCModuleOperatingEvent);
            }
        }

        /// <summary>
        /// Close JALRONIA SDC module
        /// </summary>
        public void CloseSDCModule()
        {
            try
            {
                // The state becomes Closing first. The disable is pushed only when a
                // CommunicationSupport object exists; the next start clears it with
                // ResetCommunicationStatus.
                SDCModuleState = SDCModuleOperatingState.Closing;

                if (CommunicationSupport != null)
                {
                    DisableAppCommunicationRequest();
                }
                // If the module is not ready, this waits a fixed time once and then closes
                // regardless. Without a device IsMethodReadyToClose returns false, so with
                // MethodSupport set and no device the sleep always happens.
                if (!IsSDCModuleReadyToClose())
                {
                    SelreFen.IO.Log.LogHelper.WriteWarn(GetType(), "In CloseSDCModule, not ready to close");
                    System.Threading.Thread.Sleep((int)WaitSDCModuleReadyToCloseTimeInMS);
                }
                SelreFen.IO.Log.LogHelper.WriteWarn(GetType(), "In CloseSDCModule, will close SDCDLL");
                // The native library is closed and the support modules disabled before any
                // deregistration. The GC handles are freed only after every deregistration call,
                // so delegates stay reachable while the library may still hold their pointers.
                CloseSDCDLL();
                CurrentSDCDLL = new SDCDLL();
                // Clearing this makes the next StartSDCModule do a full registration, which
                // allocates fresh handles.
                moduleRegistered = false;
                if (IsLogSupport)
                {
                    // LogExit runs before the log callback is deregistered.
                    LogSupport.LogExit();
                }
                EnableSupportModules(false);
                System.Threading.Thread.Sleep(100);
                DeregisterLogSupport();
                DeregisterCommSupport();
                DeregisterMethodSupport();
                DeregisterThreadSupport();
                DeregisterFileSupport();
                DeregisterModuleSupport();
                ReleaseDelegateList();
                ReleaseOnceDelegateList();
            }
            catch (Exception ex)
            {
                // An exception skips the remaining close steps but is only logged. The callback
                // and the event below still run, so waiters are not left blocked.
                SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("In CloseSDCModule, got exception {0}", ex.ToString()));
            }

            // The callback receives Closed before SDCModuleState itself changes to Closed.
            if (SDCModuleOperatingInfo != null)
            {
                bool isModuleCanBeClosed = false;
                SDCModuleOperatingInfo(0, 0, 0, ref isModuleCanBeClosed, SDCModuleOperatingState.Closed);
            }
            // Setting the event lets a queued StartSDCModuleAcquireThread begin a new start.
            SelreFen.OS.Native.SetEvent(SDCModuleOperatingEvent);
            SDCModuleState = SDCModuleOperatingState.Closed;
        }

        protected bool IsSDCModuleReadyToClose()
        {
            // Ready means communication is off (when CommunicationSupport exists) and the method
            // engine is ready (when MethodSupport exists). With neither object it is true.
            // CloseSDCModule calls this after its disable, so the communication check then already
            // passes.
            bool readyToReturn = true;
            bool isCommEnabled = false;
            bool isMethodReadyToClose = false;
            if (CommunicationSupport != null)
            {
                IsAppCommunicationEnabled(out isCommEnabled);
                readyToReturn = readyToReturn && !isCommEnabled;
            }
            if (MethodSupport != null)
            {
                isMethodReadyToClose = IsMethodReadyToClose();
                readyToReturn = readyToReturn && isMethodReadyToClose;
            }
            return readyToReturn;
        }

        public bool IsMethodReadyToClose()
        {
            // False when there is no device, which counts as not ready in IsSDCModuleReadyToClose.
            bool result = false;
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceIsMethodReadyToClose(CurrentSDCDLL.CurrentDevice);
            }
            return result;
        }

        public bool IsMethodExcuting()
        {
            // False when there is no device; otherwise the native executing flag is returned.
            bool result = false;
            if (CurrentSDCDLL.CurrentDevice != IntPtr.Zero)
            {
                result = SDCDataExchange.SDCDeviceInterface.SDChCddbDeviceIsMethodExecuting(CurrentSDCDLL.CurrentDevice);
            }
            return result;
        }

        protected void NotifyUIDeviceStatusUpdateExtendTabAsync()
        {
            // Also registered as a native callback. The status list and bit count are copied only
            // when the read succeeds, so a failure or a missing device keeps the last values.
            System.Collections.Generic.List<ResponseCode> blockDitList;
            int extendedDeviceStatusBitCount;
            bool getDDExtendStatusSucc = GetExtendDeviceStatus(out blockDitList, out extendedDeviceStatusBitCount);
            if (getDDExtendStatusSucc)
            {
                ExtendDeviceStatus = blockDitList;
                this.ExtendDeviceStatusBitCount = extendedDeviceStatusBitCount;
            }
        }

        protected void UpdateUICommStatusAsync(byte commStatus)
        {
            // Called by the native library through the registered delegate, and by
            // SetCommAndStatus; it only stores the byte.
            StandardCommStatus = commStatus;
        }

        protected void UpdateUIDeviceStatusAsync(byte deviceStatus)
        {

            // Same pattern as the comm status: the native value is stored for readers of
            // StandardDeviceStatus.
            StandardDeviceStatus = deviceStatus;
        }

        /// <summary>
        /// Reads the standard comm and device status of the current device again, after the
        /// engine has solved variables. Without a device both keep their last value.
        /// </summary>
        public void SetCommAndStatus()
        {
            int commStatus = GetStandardCommStatus();
            int deviceStatus = GetStandardDeviceStatus();
            // -1 means no device. Only non-negative values are stored, cast to byte; otherwise
            // both properties keep their last values.
            if (commStatus >= 0)
            {
                UpdateUICommStatusAsync((byte)commStatus);
            }
            if (deviceStatus >= 0)
            {
                UpdateUIDeviceStatusAsync((byte)deviceStatus);
            }
        }

        protected bool RegisterOnceFunction()
        {
            bool result = true;
            // SendCommandSyncEvent is required. Without exactly one target the result is false and
            // no handle is added for it.
            if (CommunicationSupport != null
                && CommunicationSupport.SendCommandSyncEvent != null
                && CommunicationSupport.SendCommandSyncEvent.GetInvocationList().Length == 1)
            {
                // The handle keeps the delegate from being collected while the native
                // library holds its function pointer. It goes in the once list because this
                // delegate is registered again on every start, not only on first registration.
                delegateOnceGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(CommunicationSupport.SendCommandSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result &= RegisterSendCommandSyncEventHandler(CommunicationSupport.SendCommandSyncEvent);
            }
            else
            {
                result = false;
            }
            // SDCModuleOperatingInfo is optional and is registered only with exactly one target,
            // but a native registration failure for it still clears the result.
            if (SDCModuleOperatingInfo != null && SDCModuleOperatingInfo.GetInvocationList().Length == 1)
            {
                delegateOnceGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(SDCModuleOperatingInfo, System.Runtime.InteropServices.GCHandleType.Normal));
                result &= RegisterSDCModuleOperatingInfoEventHandler(SDCModuleOperatingInfo);
            }
            return result;
        }

        protected bool RegisterModuleSupport()
        {
            bool result = true;
            // The four communication-control and sleep delegates are all or nothing: if any is
            // null or has more than one target, nothing is registered and the result is false. The
            // non-short-circuit & means every registration call runs even after an earlier one
            // fails.
            if (DisableAppCommunicationRequestSyncEvent != null
                && DisableAppCommunicationRequestSyncEvent.GetInvocationList().Length == 1
                && EnableAppCommunicationRequestSyncEvent != null
                && EnableAppCommunicationRequestSyncEvent.GetInvocationList().Length == 1
                && IsAppCommunicationEnabledSyncEvent != null
                && IsAppCommunicationEnabledSyncEvent.GetInvocationList().Length == 1
                && SystemSleepEvent != null
                && SystemSleepEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(IsAppCommunicationEnabledSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterIsAppCommunicationEnabledSyncEventHandler(IsAppCommunicationEnabledSyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(DisableAppCommunicationRequestSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterDisableAppCommunicationRequestSyncEventHandler(DisableAppCommunicationRequestSyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(EnableAppCommunicationRequestSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterEnableAppCommunicationRequestSyncEventHandler(EnableAppCommunicationRequestSyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(SystemSleepEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterSystemSleepEventHandler(SystemSleepEvent);
            }
            else
            {
                result = false;
            }
            if (result == true)
            {
                // Reached only when the first group succeeded. NotifyUIUpdateAsyncEvent is
                // required and a missing one returns false at once, before the three internal
                // callbacks. Those three are optional here, but the constructor always assigns
                // them.
                if (NotifyUIUpdateAsyncEvent != null && NotifyUIUpdateAsyncEvent.GetInvocationList().Length == 1)
                {
                    delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(NotifyUIUpdateAsyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                    result = result & RegisterNotifyUIUpdateAsyncEventHandler(NotifyUIUpdateAsyncEvent);
                }
                else
                {
                    result = false;
                    return result;
                }
                if (NotifyUIDeviceStatusUpdateExtendTabAsyncEvent != null && NotifyUIDeviceStatusUpdateExtendTabAsyncEvent.GetInvocationList().Length == 1)
                {
                    delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(NotifyUIDeviceStatusUpdateExtendTabAsyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                    result = result & RegisterNotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler(NotifyUIDeviceStatusUpdateExtendTabAsyncEvent);
                }
                if (UpdateUICommStatusAsyncEvent != null && UpdateUICommStatusAsyncEvent.GetInvocationList().Length == 1)
                {
                    delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(UpdateUICommStatusAsyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                    result = result & RegisterUpdateUICommStatusAsyncEventHandler(UpdateUICommStatusAsyncEvent);
                }
                if (UpdateUIDeviceStatusAsyncEvent != null && UpdateUIDeviceStatusAsyncEvent.GetInvocationList().Length == 1)
                {
                    delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(UpdateUIDeviceStatusAsyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                    result = result & RegisterUpdateUIDeviceStatusAsyncEventHandler(UpdateUIDeviceStatusAsyncEvent);
                }
            }

            return result;
        }

        protected bool RegisterCommunicationSupport()
        {
            bool result = true;
            // All five communication callbacks must be non-null with exactly one target, or
            // nothing is registered. Each one is held by a handle before its pointer is passed to
            // the library.
            if (CommunicationSupport != null
                && CommunicationSupport.HandleCommRetrySyncEvent != null
                && CommunicationSupport.HandleCommRetrySyncEvent.GetInvocationList().Length == 1
                && CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent != null
                && CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent.GetInvocationList().Length == 1
                && CommunicationSupport.NotifyErrorResponseCodeSyncEvent != null
                && CommunicationSupport.NotifyErrorResponseCodeSyncEvent.GetInvocationList().Length == 1
                && CommunicationSupport.NotifyHostNoResponseSyncEvent != null
                && CommunicationSupport.NotifyHostNoResponseSyncEvent.GetInvocationList().Length == 1
                && CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent != null
                && CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(CommunicationSupport.HandleCommRetrySyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterHandleCommRetrySyncEventHandler(CommunicationSupport.HandleCommRetrySyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterNotifyCommErrorResponseCodeSyncEventHandler(CommunicationSupport.NotifyCommErrorResponseCodeSyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(CommunicationSupport.NotifyErrorResponseCodeSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterNotifyErrorResponseCodeSyncEventHandler(CommunicationSupport.NotifyErrorResponseCodeSyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(CommunicationSupport.NotifyHostNoResponseSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterNotifyHostNoResponseSyncEventHandler(CommunicationSupport.NotifyHostNoResponseSyncEvent);

                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterNotifyUIAbnormalDeviceStatusSyncEventHandler(CommunicationSupport.NotifyUIAbnormalDeviceStatusSyncEvent);
            }
            else
            {
                result = false;
            }
            return result;
        }

        protected bool RegisterMethodSupport()
        {
            bool result = true;

            // Each method callback is optional and is registered only with exactly one target. A
            // skipped callback leaves the result unchanged; only a native registration failure
            // clears it. MethodSupport must be non-null, which StartSDCModule checks before
            // calling.
            if (MethodSupport.CloseMethodDialogSyncEvent != null && MethodSupport.CloseMethodDialogSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.CloseMethodDialogSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterCloseMethodDialogSyncEventHandler(MethodSupport.CloseMethodDialogSyncEvent);
            }

            if (MethodSupport.ConstructMethodMenuSyncEvent != null && MethodSupport.ConstructMethodMenuSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.ConstructMethodMenuSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterConstructMethodMenuSyncEventHandler(MethodSupport.ConstructMethodMenuSyncEvent);
            }

            if (MethodSupport.ConstructMethodDialogSyncEvent != null && MethodSupport.ConstructMethodDialogSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.ConstructMethodDialogSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterConstructMethodDialogSyncEventHandler(MethodSupport.ConstructMethodDialogSyncEvent);
            }

            if (MethodSupport.GetUIImageSizeSyncEvent != null && MethodSupport.GetUIImageSizeSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.GetUIImageSizeSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterGetUIImageSizeSyncEventHandler(MethodSupport.GetUIImageSizeSyncEvent);
            }

            if (MethodSupport.GetUIStringSizeSyncEvent != null && MethodSupport.GetUIStringSizeSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.GetUIStringSizeSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterGetUIStringSizeSyncEventHandler(MethodSupport.GetUIStringSizeSyncEvent);
            }

            if (MethodSupport.ShowMethodsDataSyncEvent != null && MethodSupport.ShowMethodsDataSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.ShowMethodsDataSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterShowMethodsDataSyncEventHandler(MethodSupport.ShowMethodsDataSyncEvent);
            }

            if (MethodSupport.VariableChangeWarningSyncEvent != null && MethodSupport.VariableChangeWarningSyncEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.VariableChangeWarningSyncEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterVariableChangeWarningSyncEventHandler(MethodSupport.VariableChangeWarningSyncEvent);
            }

            if (MethodSupport.NotifyMethodExecutingEvent != null && MethodSupport.NotifyMethodExecutingEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(MethodSupport.NotifyMethodExecutingEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result = result & RegisterNotifyMethodExecutingEventHandler(MethodSupport.NotifyMethodExecutingEvent);
            }
            return result;
        }

        protected bool RegisterThreadSupport()
        {
            bool result = true;
            result &= true;
            return result;
        }

        protected bool RegisterLogSupport()
        {
            bool result = true;
            // Returns false when LogSupport is null or its log delegate has more than one target;
            // otherwise the result comes from the native registration.
            if (LogSupport != null && LogSupport.GeneralLogEvent.GetInvocationList().Length == 1)
            {
                delegateGCHandleList.Add(System.Runtime.InteropServices.GCHandle.Alloc(LogSupport.GeneralLogEvent, System.Runtime.InteropServices.GCHandleType.Normal));
                result &= RegisterGeneralLogEventHandler(LogSupport.GeneralLogEvent);
            }
            else
            {
                result = false;
            }
            return result;
        }

        protected bool RegisterFileSupport()
        {
            bool result = false;
            return result;
        }

        protected void ReleaseDelegateList()
        {
            // Frees every handle and clears the list, so the delegates can be collected and a
            // later call does not free the same handles again. Call this only after the library
            // can no longer invoke these delegates, as CloseSDCModule does after deregistration.
            foreach (System.Runtime.InteropServices.GCHandle currentItem in delegateGCHandleList)
            {
                currentItem.Free();
            }
            delegateGCHandleList.Clear();
        }

        protected void ReleaseOnceDelegateList()
        {
            // Same pattern for the once list. StartSDCModule calls it before re-registering, and
            // CloseSDCModule calls it at the end.
            foreach (System.Runtime.InteropServices.GCHandle currentItem in delegateOnceGCHandleList)
            {
                currentItem.Free();
            }
            delegateOnceGCHandleList.Clear();
        }

        /// <summary>
        /// StdCall import from SDCDll.dll with exact entry-point names. The MarshalAs attributes
        /// send both strings as wide strings despite CharSet.Ansi. The SDCDLL structure is filled
        /// by ref, and the device identity is passed by value.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "StartSDCDLL", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern uint StartSDCDLL (ref SDCDLL currentSDCDLL, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string DDlanguageCode, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string DDLibraryPath, DeviceIdentity deviceID);

        /// <summary>
        /// Its result is not checked by CloseSDCModule, which continues with deregistration either
        /// way.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "CloseSDCDLL", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool CloseSDCDLL();


        /// <summary>
        /// Called with true before StartSDCDLL and with false during close.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "EnableSupportModules", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern void EnableSupportModules(bool isEnableSupportModules);

        /// <summary>
        /// Receives the period stored by SetUpdatePeriod.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "SetUpdatePeriodStatic", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern void SetUpdatePeriodStatic(int updatePeriod);

        /// <summary>
        /// Pause and continue are plain pass-throughs; this class keeps no pause state of its own.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "PauseSDCMainThreads", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern void PauseSDCMainThreads();

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "ContinueSDCMainThreads", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern void ContinueSDCMainThreads();

        /// <summary>
        /// The deregistration results are ignored by CloseSDCModule. Each one runs before the
        /// handle lists are freed.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "DeregisterModuleSupport", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool DeregisterModuleSupport();

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "DeregisterCommSupport", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool DeregisterCommSupport();

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "DeregisterThreadSupport", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool DeregisterThreadSupport();

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "DeregisterMethodSupport", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool DeregisterMethodSupport();

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "DeregisterLogSupport", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool DeregisterLogSupport();

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "DeregisterFileSupport", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool DeregisterFileSupport();

        /// <summary>
        /// Registration imports take delegates marshalled as function pointers. The library may
        /// keep the pointer, so the delegate must stay reachable until deregistration, which the GC
        /// handle lists provide.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterIsAppCommunicationEnabledSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterIsAppCommunicationEnabledSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]IsAppCommunicationEnabledSyncEventHandler isAppCommunicationEnabledEvent);

        /// <summary>
        /// Registered by RegisterOnceFunction on every start, so it always uses the once handle
        /// list.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterSendCommandSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterSendCommandSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.SendCommandSyncEventHandler sendCommandEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterNotifyUIUpdateAsyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyUIUpdateAsyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]NotifyUIUpdateAsyncEventHandler notifyUIUpdateEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterDisableAppCommunicationRequestSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterDisableAppCommunicationRequestSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]DisableAppCommunicationRequestSyncEventHandler disableAppCommunicationRequestEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterEnableAppCommunicationRequestSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterEnableAppCommunicationRequestSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]EnableAppCommunicationRequestSyncEventHandler enableAppCommunicationRequestEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterHandleCommRetrySyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterHandleCommRetrySyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.HandleCommRetrySyncEventHandler handleCommRetrySyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterNotifyCommErrorResponseCodeSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyCommErrorResponseCodeSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.NotifyCommErrorResponseCodeSyncEventHandler notifyCommErrorResponseCodeSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterNotifyErrorResponseCodeSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyErrorResponseCodeSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.NotifyErrorResponseCodeSyncEventHandler notifyErrorResponseCodeSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterNotifyHostNoResponseSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyHostNoResponseSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.NotifyHostNoResponseSyncEventHandler notifyHostNoResponseSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterNotifyUIAbnormalDeviceStatusSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyUIAbnormalDeviceStatusSyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.NotifyUIAbnormalDeviceStatusSyncEventHandler notifyUIAbnormalDeviceStatusSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterNotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]NotifyUIDeviceStatusUpdateExtendTabAsyncEventHandler NotifyUIDeviceStatusUpdateExtendTabAsyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterUpdateUICommStatusAsyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterUpdateUICommStatusAsyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]UpdateUICommStatusAsyncEventHandler UpdateUICommStatusAsyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterUpdateUIDeviceStatusAsyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterUpdateUIDeviceStatusAsyncEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]UpdateUIDeviceStatusAsyncEventHandler UpdateUIDeviceStatusAsyncEvent);

        /// <summary>
        /// The public operating-info callback goes through this import when it has exactly one
        /// target.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterSDCModuleOperatingInfoEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterSDCModuleOperatingInfoEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCModuleOperatingInfoEventHandler sdcModuleOperatingInfoEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterSystemSleepEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterSystemSleepEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SystemSleepEventHandler systemSleepEvent);

        /// <summary>
        /// There is no MarshalAs here, but platform invoke marshals delegate parameters as function
        /// pointers by default, so the effect matches the imports above.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterCloseMethodDialogSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterCloseMethodDialogSyncEventHandler(SDCSupportModule.CloseMethodDialogSyncEventHandler closeMethodDialogSyncEvent);


        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterVariableChangeWarningSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterVariableChangeWarningSyncEventHandler(SDCSupportModule.VariableChangeWarningSyncEventHandler variableChangeWarningSyncEvent);


        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterConstructMethodDialogSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterConstructMethodDialogSyncEventHandler(SDCSupportModule.ConstructMethodDialogSyncEventHandler constructMethodDialogSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterConstructMethodMenuSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterConstructMethodMenuSyncEventHandler(SDCSupportModule.ConstructMethodMenuSyncEventHandler constructMenuDialogSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterShowMethodsDataSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterShowMethodsDataSyncEventHandler(SDCSupportModule.ShowMethodsDataSyncEventHandler showMethodsDataSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterGetUIImageSizeSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterGetUIImageSizeSyncEventHandler(SDCSupportModule.GetUIImageSizeSyncEventHandler getUIImageSizeSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterGetUIStringSizeSyncEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterGetUIStringSizeSyncEventHandler(SDCSupportModule.GetUIStringSizeSyncEventHandler getUIStringSizeSyncEvent);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll", EntryPoint = "RegisterNotifyMethodExecutingEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterNotifyMethodExecutingEventHandler(SDCSupportModule.NotifyMethodExecutingEventHandler notifyMethodExecutingEvent);

        /// <summary>
        /// Used by RegisterLogSupport; the delegate is held in the long-lived handle list until
        /// close.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi, EntryPoint = "RegisterGeneralLogEventHandler", SetLastError = false, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, ExactSpelling = true)]
        protected static extern bool RegisterGeneralLogEventHandler([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]SDCSupportModule.GeneralLogEventHandler generalLogEvent);

        #endregion
        #endregion
    }
}
