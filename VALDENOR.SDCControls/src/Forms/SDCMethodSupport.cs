/*
 * Connects the device method engine to the UI by filling the callback delegates of
 * ISDCMethodSupport and doing each UI step on the main form's thread through Invoke, which blocks
 * the calling thread until that step returns. A method dialog is created in two steps:
 * ConstructMethodDialog registers an AutoResetEvent under the method-call pointer and queues
 * ConstructMethodDialogThread, which shows the dialog modally and adds it to MethodDialogMaps
 * under the same pointer. ShowMethodsData and CloseMethodDialog then look the dialog up by that
 * pointer, so they work only while it is open. One shared popup ID lets every method close the
 * "method executing" splash when a dialog or menu appears and show it again afterwards.
 */
using VALDENOR.Resources;
using VALDENOR.SDCControls.DrawBaseListItem;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SDCModule;
using SDCModule.SDCDrawClass;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using SDCSupportModule = SDCModule.SDCSupportModule;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// Provides the UI for device methods: method dialogs, method menus and progress popups.
    /// </summary>
    public class SDCMethodSupport : SDCSupportModule.ISDCMethodSupport
    {
        #region private members
        /// <summary>
        /// One ID per instance, so the same executing splash popup can be shown and closed from
        /// several methods here.
        /// </summary>
        private System.Guid _MethodSplashingPopupID = System.Guid.NewGuid();
        #endregion

        /// <summary>
        /// Gets or sets the close method dialog synchronize event.
        /// </summary>
        /// <value>
        /// The close method dialog synchronize event.
        /// </value>
        public SDCSupportModule.CloseMethodDialogSyncEventHandler CloseMethodDialogSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the variable change warning synchronize event.
        /// </summary>
        /// <value>
        /// The variable change warning synchronize event.
        /// </value>
        public SDCSupportModule.VariableChangeWarningSyncEventHandler VariableChangeWarningSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the construct method dialog synchronize event.
        /// </summary>
        /// <value>
        /// The construct method dialog synchronize event.
        /// </value>
        public SDCSupportModule.ConstructMethodDialogSyncEventHandler ConstructMethodDialogSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the construct method menu synchronize event.
        /// </summary>
        /// <value>
        /// The construct method menu synchronize event.
        /// </value>
        public SDCSupportModule.ConstructMethodMenuSyncEventHandler ConstructMethodMenuSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the show methods data synchronize event.
        /// </summary>
        /// <value>
        /// The show methods data synchronize event.
        /// </value>
        public SDCSupportModule.ShowMethodsDataSyncEventHandler ShowMethodsDataSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the get UI image size synchronize event.
        /// </summary>
        /// <value>
        /// The get UI image size synchronize event.
        /// </value>
        public SDCSupportModule.GetUIImageSizeSyncEventHandler GetUIImageSizeSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the get UI string size synchronize event.
        /// </summary>
        /// <value>
        /// The get UI string size synchronize event.
        /// </value>
        public SDCSupportModule.GetUIStringSizeSyncEventHandler GetUIStringSizeSyncEvent { get; set; }

        /// <summary>
        /// Gets or sets the method notify synchronize event.
        /// </summary>
        /// <value>
        /// The notify method executing event.
        /// </value>
        public SDCSupportModule.NotifyMethodExecutingEventHandler NotifyMethodExecutingEvent { get; set; }

        /// <summary>
        /// Gets or sets the SDC dialog maps.
        /// </summary>
        /// <value>
        /// The SDC dialog maps.
        /// </value>
        public Dictionary<IntPtr, SDCMethodDialog> MethodDialogMaps { get; set; }

        /// <summary>
        /// Gets or sets the SDC dialog events.
        /// </summary>
        /// <value>
        /// The SDC dialog events.
        /// </value>
        public Dictionary<IntPtr, AutoResetEvent> MethodDialogEvents { get; set; }

        #region Constructor



        /// <summary>
        /// Initializes a new instance of the <see cref="SDCMethodSupport"/> class.
        /// </summary>
        public SDCMethodSupport()
        {
            // Hooks the interface's delegate properties to this class's own methods;
            // GetUIImageSizeSyncEvent and GetUIStringSizeSyncEvent are not set here and stay null.
            MethodDialogMaps = new Dictionary<IntPtr, SDCMethodDialog>();
            ConstructMethodDialogSyncEvent = ConstructMethodDialog;
            ConstructMethodMenuSyncEvent = ConstructMethodMenu;
            ShowMethodsDataSyncEvent = ShowMethodsData;
            CloseMethodDialogSyncEvent = CloseMethodDialog;
            VariableChangeWarningSyncEvent = VariableChangeWarning;
            MethodDialogEvents = new Dictionary<IntPtr, AutoResetEvent>();
            NotifyMethodExecutingEvent = NotifyMethodExecuting;

        }


        #endregion

        /// <summary>
        /// Variables the change warning.
        /// </summary>
        protected void VariableChangeWarning()
        {
            // When no runtime main form exists, nothing is shown. Otherwise the popup is built on
            // the UI thread, and the caller waits until that delegate returns.
            SDCMainForm sdcMainForm = SDCMainForm.SDCMainFormInstanceRunTime;
            if(sdcMainForm!=null)
                sdcMainForm.Invoke(new MethodInvoker(() =>
                    {
                        VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("SDC_Method_Variable_Change_Message"), StringsManager.GetString("SDC_Method_Variable_Change_Title"),
                            System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
                    }));
        }
        #region Implements of methods


        /// <summary>
        /// Constructs the method UI.
        /// </summary>
        /// <param name="currentMethodCall">The current method call.</param>
        /// <returns></returns>
        public RETURNCODE ConstructMethodDialog(IntPtr currentMethodCall)
        {
            // The result stays FAILURE unless the wait ends in time and a dialog is registered for
            // this call.
            RETURNCODE result = RETURNCODE.FAILURE;
            IntPtr ptr = IntPtr.Zero;
            AutoResetEvent constructDialogEvent = null;
            try
            {
                if (!IntPtr.Zero.Equals(currentMethodCall))
                {
                    constructDialogEvent = new AutoResetEvent(false);
                    if(constructDialogEvent==null)
                    {
                        SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), "In ConstructMethodDialog constructDialogEvent failed");
                        throw new Exception("ConstructDialogEvent failed");
                    }
                    // The event must be registered before the work item is queued, because
                    // ConstructMethodDialogThread looks it up by the same pointer and throws if it
                    // is missing. Registering a pointer that is already present makes Add throw
                    // ArgumentException, which the catch below logs, and the result stays FAILURE.
                    MethodDialogEvents.Add(currentMethodCall, constructDialogEvent);
                    // The pointer is passed as the work item's state. A false return means nothing
                    // was queued, so the code skips the wait and takes the timeout branch.
                    bool retValue = ThreadPool.QueueUserWorkItem(new WaitCallback(ConstructMethodDialogThread), currentMethodCall);
                    bool bWaitResult = false;
                    if (retValue == true)
                    {
                        // Waits at most 30000 ms, so 30 seconds. The event goes to the dialog's
                        // constructor, and the worker's error path also sets it; false means
                        // neither happened in time.
                        bWaitResult = constructDialogEvent.WaitOne(30000, false);
                    }
                    else
                    {
                        SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("!!!!!!ConstructMethodDialogThread failed with errorCode {0}!!!!!", SelreFen.OS.Native.GetLastError()));
                    }
                    if (bWaitResult)
                    {
                        // If no entry exists for this pointer, the indexer throws
                        // KeyNotFoundException. The catch logs it and the result stays FAILURE.
                        SDCMethodDialog tempDialogUI = MethodDialogMaps[currentMethodCall];
                        if (tempDialogUI != null)
                        {
                            result = RETURNCODE.SUCCESS;
                        }
                    }
                    else
                    {
                        // This branch runs both on a timeout and when queuing failed. Any map
                        // entry for the call is removed, so later lookups by ShowMethodsData or
                        // CloseMethodDialog will not find it.
                        SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), "Wait for SDCMethodDialog Constructing Timeout,Try Terminate Thread");
                        if (MethodDialogMaps.ContainsKey(currentMethodCall))
                        {
                            MethodDialogMaps.Remove(currentMethodCall);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("ConstructMethodDialog got exception {0}", exp.ToString()));
            }
            finally
            {
                // This runs on every path, including success. The event is unregistered and
                // closed, so a later lookup for this pointer in ConstructMethodDialogThread fails.
                if (!IntPtr.Zero.Equals(currentMethodCall) && MethodDialogEvents.ContainsKey(currentMethodCall))
                {
                    MethodDialogEvents.Remove(currentMethodCall);
                }
                if (constructDialogEvent != null)
                {
                    constructDialogEvent.Close();
                    constructDialogEvent = null; ;
                }
                if (!IntPtr.Zero.Equals(ptr))
                {
                    bool retValue = SelreFen.OS.Native.CloseHandle(ptr);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates and shows the method dialog on the UI thread.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void ConstructMethodDialogThread(Object parameter)
        {
            SDCMethodDialog currentDialogUI = null;
            AutoResetEvent currentEvent = null;
            IntPtr currentMethodCall = IntPtr.Zero;
            try
            {
                // Unboxing state that is not an IntPtr throws InvalidCastException, which the
                // catch below logs.
                currentMethodCall = (IntPtr)parameter;
                if (!IntPtr.Zero.Equals(currentMethodCall))
                {
                    // The event is expected to have been registered by ConstructMethodDialog
                    // before the work item ran. If it is missing, the exception goes to the catch,
                    // which has no event to set.
                    if (MethodDialogEvents.ContainsKey(currentMethodCall))
                    {
                        currentEvent = MethodDialogEvents[currentMethodCall];
                        if (currentEvent == null)
                        {
                            SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), "currentEvent got Null(position: ConstructMethodDialogThread)");
                            throw new Exception("currentEvent got null(position: ConstructMethodDialogThread)");
                        }
                    }
                    else
                    {
                        SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), "Failed to get currentEvent in MethodDialogEvents(position: ConstructMethodDialogThread)");
                        throw new Exception("currentEvent not exist in MethodDialogEvents(position: ConstructMethodDialogThread)");
                    }
                    // When no runtime main form exists, no dialog is shown and the event is never
                    // set. In that case ConstructMethodDialog returns FAILURE after its 30-second
                    // timeout.
                    SDCMainForm sdcMainform = SDCMainForm.SDCMainFormInstanceRunTime;
                    if (sdcMainform != null)
                        sdcMainform.Invoke(new MethodInvoker(() =>
                            {
                                // The executing splash is closed first, so it does not sit over
                                // the new dialog.
                                VALDENOR.UI.Components.PopupForms.GlobalPopupManager.CloseSplashingPopup(_MethodSplashingPopupID);
                                currentDialogUI = new SDCMethodDialog(currentMethodCall, currentEvent);
                                using (currentDialogUI)
                                {
                                    if (currentDialogUI != null)
                                    {
                                        // The dialog is registered before ShowDialog.
                                        // ShowMethodsData and CloseMethodDialog run on other
                                        // threads while the modal dialog is open, and they find it
                                        // through this map. A duplicate pointer makes Add throw.
                                        MethodDialogMaps.Add(currentMethodCall, currentDialogUI);
                                        // ShowDialog blocks inside Invoke. The pool thread
                                        // therefore stays blocked until the dialog closes, and the
                                        // steps after it run only after the dialog has closed.
                                        currentDialogUI.ShowDialog();
                                        // After the dialog closes, its entry is removed and
                                        // ClosedEvent is set. Setting ClosedEvent releases the
                                        // wait in CloseMethodDialog.
                                        if (!IntPtr.Zero.Equals(currentMethodCall) && MethodDialogMaps.ContainsKey(currentMethodCall))
                                        {
                                            MethodDialogMaps.Remove(currentMethodCall);
                                        }
                                        if (currentDialogUI.ClosedEvent != null)
                                            currentDialogUI.ClosedEvent.Set();
                                    }
                                    else
                                    {
                                        SelreFen.IO.Log.LogHelper.WriteError(GetType(), "new SDCMethodDialog failed");
                                        currentEvent.Set();
                                    }
                                }
                            }));
                    // This line is reached only after Invoke returns, when the using block has
                    // already disposed the dialog.
                    currentDialogUI = null;
                }
            }
            catch (System.Exception exp)
            {
                // Control.Invoke rethrows exceptions raised inside the delegate on this thread, so
                // failures in creating or showing the dialog arrive here too. The cleanup removes
                // the map entry and sets the event, so ConstructMethodDialog stops waiting instead
                // of running into its timeout.
                SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("In ConstructMethodDialogThread, got exception {0}", exp.ToString()));
                try
                {
                    if (!IntPtr.Zero.Equals(currentMethodCall) && MethodDialogMaps.ContainsKey(currentMethodCall))
                    {
                        MethodDialogMaps.Remove(currentMethodCall);
                    }
                    if (currentDialogUI != null)
                    {
                        currentDialogUI.Close();
                        currentDialogUI.Dispose();
                        currentDialogUI = null;
                    }
                    if (currentEvent != null)
                    {
                        currentEvent.Set();
                    }
                }
                catch
                {
                    SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("In ConstructMethodDialogThread Catch, got another exception {0}", exp.ToString()));
                }
            }

        }


        /// <summary>
        /// Closes the method dialog.
        /// </summary>
        /// <param name="currentMethodCall">The current method call.</param>
        public void CloseMethodDialog(IntPtr currentMethodCall)
        {
            try
            {
                if (!IntPtr.Zero.Equals(currentMethodCall))
                {
                    // A pointer that is not in the map makes the indexer throw
                    // KeyNotFoundException; the catch below logs it and returns.
                    SDCMethodDialog tempUI = MethodDialogMaps[currentMethodCall];
                    if (tempUI != null)
                    {
                        if (tempUI.CloseMethodDialogEvent != null)
                        {
                            // The dialog's close delegate runs on its UI thread with the call
                            // pointer, and this thread waits until that delegate returns. The
                            // splash is then shown while the method keeps running.
                            tempUI.Invoke(tempUI.CloseMethodDialogEvent, new object[] { currentMethodCall });
                            VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowSplashingPopup(
                                _MethodSplashingPopupID, 
                                SDCControlResourceManager.GetString("SDC_MethodExecuting_Message"), 
                                SDCControlResourceManager.GetString("SDC_MethodExecuting_Title"));
                            // Waits at most 120000 ms, which is 2 minutes, for
                            // ConstructMethodDialogThread to set ClosedEvent after the modal
                            // dialog returns. After that, the dialog has been removed from the
                            // map.
                            if (tempUI.ClosedEvent!=null)
                                tempUI.ClosedEvent.WaitOne(120000, false);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SelreFen.IO.Log.LogHelper.WriteFatal(GetType(), string.Format("In CloseMethodDialog, got exception {0}", exp.ToString()));
            }
        }

        /// <summary>
        /// Shows the methods data.
        /// </summary>
        /// <param name="curretMethodCall">The curret method call.</param>
        /// <param name="showData">The show data.</param>
        /// <param name="userInputData">The user input data.</param>
        public void ShowMethodsData(IntPtr curretMethodCall, IntPtr showData, IntPtr userInputData)
        {
            if (!IntPtr.Zero.Equals(curretMethodCall))
            {
                // This method has no catch, so an unknown pointer makes the indexer throw
                // KeyNotFoundException to the caller.
                SDCMethodDialog tempUI = MethodDialogMaps[curretMethodCall];
                if (tempUI != null)
                {
                    if (tempUI.ShowMethodsDataSyncEvent != null)
                    {
                       // Invoke is synchronous, so the method engine's thread waits until the
                       // dialog has handled the show and input data.
                       tempUI.Invoke( tempUI.ShowMethodsDataSyncEvent, new object[] { curretMethodCall, showData, userInputData });
                    }
                }
            }
        }

        /// <summary>
        /// Constructs the method menu.
        /// </summary>
        /// <param name="currentMethodCall">The current method call.</param>
        /// <param name="showData">The show data.</param>
        /// <param name="userInputData">The user input data.</param>
        /// <returns></returns>
        public RETURNCODE ConstructMethodMenu(IntPtr currentMethodCall, IntPtr showData, IntPtr userInputData)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            // All three pointers must be non-zero. If any of them is zero, no UI is shown and the
            // method returns FAILURE.
            if (!IntPtr.Zero.Equals(currentMethodCall) && !IntPtr.Zero.Equals(showData) && !IntPtr.Zero.Equals(userInputData))
            {
                {
                    // The menu data wraps the call pointer. It is disposed in the finally block,
                    // which runs only after Invoke returns, when the modal menu has already
                    // closed.
                    SDCMethodMenuData menuData = new SDCMethodMenuData(currentMethodCall, null);
                    try
                    {
                        if (menuData != null)
                        {
                            SDCMainForm sdcMainform = SDCMainForm.SDCMainFormInstanceRunTime;
                            // When no runtime main form exists, nothing is shown and the result
                            // stays FAILURE.
                            if (sdcMainform != null)
                                sdcMainform.Invoke(new MethodInvoker(() =>
                                    {
                                        VALDENOR.UI.Components.PopupForms.GlobalPopupManager.CloseSplashingPopup(_MethodSplashingPopupID);
                                        using (var methodMenu = new SDCMethodMenu(menuData, showData, userInputData))
                                        {
                                            // If InitialForm returns false, the menu is not shown,
                                            // the result stays FAILURE, and the splash closed
                                            // above stays closed.
                                            if (methodMenu != null && methodMenu.InitialForm())
                                            {
                                                methodMenu.ShowDialog();
                                                // The result is set inside the delegate on the UI
                                                // thread. The captured variable is read only after
                                                // Invoke returns, so the return statement below sees
                                                // this value.
                                                result = RETURNCODE.SUCCESS;
                                                // The splash is shown again after the menu closes,
                                                // because the method keeps executing.
                                                VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowSplashingPopup(
                                                    _MethodSplashingPopupID,
                                                    SDCControlResourceManager.GetString("SDC_MethodExecuting_Message"),
                                                    SDCControlResourceManager.GetString("SDC_MethodExecuting_Title"));
                                            }
                                        }
                                    }));
                        }
                    }
                    finally
                    {
                        if (menuData != null)
                            menuData.Dispose();
                    }
                }
            }
            // result is OK only after the menu has been shown; otherwise this method returns FAIL.
            return result;
        }

        /// <summary>
        /// Notifies that a method starts or stops executing.
        /// </summary>
        /// <param name="isShowNotifyForm">if set to <c>true</c> the layout is suspended and the executing popup is shown; otherwise the popup is closed and the layout resumed.</param>
        public void NotifyMethodExecuting(bool isShowNotifyForm)
        {
            // The true and false calls are meant to come in pairs. A true call suspends the layout
            // of the form returned by GetLastForm and shows the splash, and a false call later
            // closes the splash and resumes the layout of the form returned by GetLastForm at that
            // time.
            if(isShowNotifyForm)
            {
                SDCMainForm sdcMainform = SDCMainForm.SDCMainFormInstanceRunTime;
                if (sdcMainform != null)
                    sdcMainform.Invoke(new MethodInvoker(() =>
                    {
                        // Both the form lookup and the SuspendLayout call run on the UI thread. If
                        // there is no last form, only the splash is shown.
                        VALDENOR.Windows.Forms.ucForm lastForm = sdcMainform.GetLastForm();
                        if (lastForm != null)
                            lastForm.SuspendLayout();
                        VALDENOR.UI.Components.PopupForms.GlobalPopupManager.ShowSplashingPopup(
                            _MethodSplashingPopupID,
                            SDCControlResourceManager.GetString("SDC_MethodExecuting_Message"),
                            SDCControlResourceManager.GetString("SDC_MethodExecuting_Title"));
                    }));

            }
            else
            {
                // The splash is closed on the calling thread, not through Invoke. Only the layout
                // resume is marshalled to the UI thread.
                VALDENOR.UI.Components.PopupForms.GlobalPopupManager.CloseSplashingPopup(_MethodSplashingPopupID);
                SDCMainForm sdcMainform = SDCMainForm.SDCMainFormInstanceRunTime;
                if (sdcMainform != null)
                    sdcMainform.Invoke(new MethodInvoker(() =>
                    {
                        VALDENOR.Windows.Forms.ucForm lastForm = sdcMainform.GetLastForm();
                        if (lastForm != null)
                            lastForm.ResumeLayout();
                    }));
            }
        }
        #endregion Implements of methods

    }
}
