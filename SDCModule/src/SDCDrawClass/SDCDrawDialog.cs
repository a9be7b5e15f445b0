using System;
using System.Collections.Generic;
using System.Linq;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// This class represents all type menu items.
    /// </summary>
    public class SDCDrawDialog : SDCDrawLayout
    {
        #region Public fields used to store the variabes related to the object.

        public string ButtonText;

        public int ExternButtonCount;

        public bool IsReady;

        public bool IsAbortButtonClicked;
        public bool IsNextButtonClicked;

        public bool IsButtonOneClicked;
        public bool IsButtonTwoClicked;
        public bool IsButtonThreeCliced;

        public bool IsSingleMenuItem;
        #endregion

        public SDCDrawDialog(SDCDrawBase parentDrawBase) : base(menuItemDrawingStyles.mds_dialog, parentDrawBase)
        {
            ButtonText = string.Empty;
            ExternButtonCount = 0;
            IsReady = false;
            IsAbortButtonClicked = IsNextButtonClicked = false;
            IsButtonOneClicked = IsButtonTwoClicked = IsButtonThreeCliced = false;
            IsSingleMenuItem = false;
        }

        /// <summary>
        /// Resets the drawing size of the dialog box to a single cell.
        /// </summary>
        public override void FillSize()
        {
            LeafData tempLeafData = ObjectLocation;
            // A dialog is drawn as a single 1 by 1 cell; its content opens on its own and does not
            // take layout space.
            tempLeafData.DrawSize.xPoint = tempLeafData.DrawSize.yPoint = 1;
            ObjectLocation = tempLeafData;
        }

        /// <summary>
        /// Dialogs are not rebuilt this way.
        /// </summary>
        /// <param name="symbolID">The symbol ID to rebuild.</param>
        /// <returns>Always false.</returns>
        public override Boolean Rebuild(int symbolID)
        {
            return false;
        }

        /// <summary>
        /// Callback for the dialog box preceeding the Execute method of
        /// SDCDrawMethod.
        /// </summary>
        public void SDCDrawDialog_BeforeExecute(ushort extraButtonCount)
        {
            // The dialog is cleared and then built again from its ID each time the method runs, so
            // items from an earlier run are not kept.
            ExternButtonCount = extraButtonCount;
            Destroy(SymbolID);

            menuHist dialogHistory = new menuHist(menuItemDrawingStyles.mds_do_not_use)
            { dlgInPath = true, grpDepthHit = false, inPopMenu = false, 
                inReview = false, parentStyle = menuItemDrawingStyles.mds_do_not_use };

            // Extra buttons mean the dialog sits inside a method dialog, which changes how nested
            // dialogs are styled in FillSelf.
            if (extraButtonCount != 0)
            { // Cancel button was present before
                dialogHistory.inMethDlg = true;
            }
            else
            {
                dialogHistory.inMethDlg = false;
            }

            if (IsSingleMenuItem)
            {
                dialogHistory.expTblDlg = true;
            }
            else
            {
                dialogHistory.expTblDlg = false;
            }

            // IntPtr.Zero makes FillSelf build a fresh tree instead of updating one.
            FillSelf(SymbolID, dialogHistory, IntPtr.Zero);
        }

        /// <summary>
        /// Callback for the dialog box following the Execute mehtod
        /// of SDCDrawMethod.
        /// </summary>
        public void SDCDrawDialog_AfterExecute()
        {
            Destroy(SymbolID);
        }
    }

    /// <summary>
    /// A data holder class that allows the C++ components to communicate
    /// with the C# components.  Each component should be accessable via a
    /// handle.
    /// </summary>
    public class SDCMethodMenuData : SDCDrawDialog, IDisposable
    {
        #region "Dll Import"

        /// <summary>
        /// Creates an instance of the C++ SDCMethodMenuData class.
        /// </summary>
        /// <param name="currentMethodCall">
        /// Handle to the SDCMethodCallData instance.
        /// </param>
        /// <returns>True if successful.</returns>
        [System.Runtime.InteropServices.DllImport("SDCDll.dll")]
        protected static extern Boolean SDCMethodMenuDataConstruct(IntPtr currentMethodCall);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll")]
        protected static extern Boolean SDCMethodMenuDataDestruct(IntPtr currentMethodCall);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll")]
        protected static extern RETURNCODE SDCMethodMenuDataGetButtonsName(IntPtr showData, out IntPtr stringArrayPtr,
           out Int32 stringArraySize, out IntPtr holdTempStringArray);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll")]
        protected static extern void SDCMethodMenuDataSetClickedButton(IntPtr inputData, Int32 clickedButton);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll")]
        protected static extern Boolean SDCMethodMenuDataTriggerEvent(IntPtr currentMethodCall);

        [System.Runtime.InteropServices.DllImport("SDCDll.dll")]
        protected static extern Int32 SDCMethodMenuDataGetSymbolID(IntPtr showData);
        #endregion

        #region "Members"

        /// <summary>
        /// Gets or Sets the C++ pointer to this class instance.
        /// </summary>
        public IntPtr CurrentMethodCall { get; set; }

        /// <summary>
        /// Gets or Sets the handle to the ShowData component.
        /// </summary>
        public IntPtr ShowData { get; set; }

        /// <summary>
        /// Gets or Sets the handle to the UserInputData component
        /// </summary>
        public IntPtr UserInputData { get; set; }

        /// <summary>
        /// Flag to designate the menu needs to be rebuilt.
        /// </summary>
        public Boolean IsMenuDialogReady { get; set; }

        /// <summary>
        /// Gets or sets the flag verifying if this class
        /// has been disposed.
        /// </summary>
        public Boolean IsDisposed { get; set; }

        #endregion

        #region "Constructor"
        public SDCMethodMenuData(IntPtr currentMethodCall, SDCDrawBase drawBaseData) : base(drawBaseData)
        {
            IsMenuDialogReady = false;

            // Create a C++ instance of this class.
            if (SDCMethodMenuDataConstruct(currentMethodCall) == true)
            {
                CurrentMethodCall = currentMethodCall;
            }
            else
            {
                CurrentMethodCall = IntPtr.Zero;
            }
        }
        #endregion

        #region "Public Overrides"
        #region "IDisposable Implementation"
        // Standard way to implement Dispose using a protected method
        // as outlined in the IDisposable implementation requirements.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


        #endregion

        #region "Public Methods"

        /// <summary>
        /// Releases all allocated memory.
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(Boolean disposing)
        {
            // Repeat calls return at once, so the native instance is freed only once.
            if (IsDisposed == true)
            {
                return;
            }

            // Release the C++ component too
            if (CurrentMethodCall != IntPtr.Zero)
            {
                SDCMethodMenuDataDestruct(CurrentMethodCall);
            }

            IsDisposed = true;
        }

        /// <summary>
        /// Sets the symbol ID.
        /// </summary>
        public void SetSymbolID()
        {
            if (ShowData != IntPtr.Zero)
            { // Retrieve the symbol ID from the C++ class instance
                SymbolID = (uint)SDCMethodMenuDataGetSymbolID(ShowData);
            }
        }

        public RETURNCODE GetComboList(out List<string> stringList)
        {
            stringList = null;
            RETURNCODE returnCode = RETURNCODE.SUCCESS;

            // Get the button text from the C++ calling object
            IntPtr stringArrayPtr = IntPtr.Zero;
            Int32 stringArraySize = 0;

            List<IntPtr> buttonTextPtrList = null;

            IntPtr holdTempStringArray = IntPtr.Zero;

            returnCode = SDCMethodMenuDataGetButtonsName(ShowData, out stringArrayPtr, out stringArraySize, out holdTempStringArray);

            // On a failed call or an empty list, stringList stays null, yet the native arrays are
            // still freed below.
            if (returnCode == RETURNCODE.SUCCESS && stringArraySize > 0)
            {
                returnCode = SDCGeneralInterface.CopyPtrArrayToPtrList(out buttonTextPtrList, stringArrayPtr, stringArraySize);

                if (returnCode == RETURNCODE.SUCCESS)
                {
                    stringList = new List<string>();

                    foreach (IntPtr buttonCaption in buttonTextPtrList)
                    {
                        if (buttonCaption != IntPtr.Zero)
                        {
                            // A zero entry is kept as an empty string so that list positions still
                            // line up with button indexes.
                            stringList.Add(System.Runtime.InteropServices.Marshal.PtrToStringUni(buttonCaption).Trim());
                        }
                        else
                        {
                            stringList.Add(string.Empty);
                        }
                    }
                }
            }

            // Both native arrays are freed on every path, including failure, after the strings
            // have been copied into managed memory.
            SDCGeneralInterface.SDCDeleteTempPtrArray(stringArrayPtr);
            SDCGeneralInterface.SDCDeleteTstringArrayPtr(holdTempStringArray);

            return returnCode;
        }

        /// <summary>
        /// Sets the clicked options
        /// </summary>
        /// <param name="clickedButton">Pass it as zero based index</param>
        public void SetClickedButton(Int32 clickedButton)
        {
            // Populate the information
            if (UserInputData != IntPtr.Zero)
            {
                SDCMethodMenuDataSetClickedButton(UserInputData, clickedButton);
            }

            return;
        }

        public Boolean SetExchangeData(IntPtr showData, IntPtr userIntputData)
        {
            // Both handles must be non-zero; if either is missing, both are cleared so they are
            // never left half set.
            if (showData != IntPtr.Zero && userIntputData != IntPtr.Zero)
            {
                ShowData = showData;
                UserInputData = userIntputData;

                return true;
            }
            else
            {
                ShowData = IntPtr.Zero;
                UserInputData = IntPtr.Zero;

                return false;
            }
        }

        public Boolean TriggerWaitingEvent()
        {
            Boolean returnValue = false;

            // The native side stays waiting until this event is triggered; without a native
            // instance nothing is sent and false is returned.
            if (CurrentMethodCall != IntPtr.Zero)
            {
                // Set the event to wake up the C++ library
                returnValue = SDCMethodMenuDataTriggerEvent(CurrentMethodCall);
            }

            return returnValue;
        }
        #endregion
    }
}
