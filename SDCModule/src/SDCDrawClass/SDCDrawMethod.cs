using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// A device method in a menu. Running it hands the method to the engine, which drives its
    /// dialogs through the registered method support callbacks.
    /// </summary>
    public class SDCDrawMethod : SDCDrawBase
    {
        public SDCDrawMethod(SDCDrawBase parentDrawBase)
            : base(menuItemDrawingStyles.mds_method, parentDrawBase)
        {
        }

        public override Int32 FillSelf(UInt32 selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            if (selfSymbolID != 0)
            {
                SymbolID = selfSymbolID;
            }
            return 1;
        }

        public override PopupMenu LoadContextMenu()
        {
            return PopupMenu.POPUP_METHOD;
        }

        /// <summary>
        /// A method has no value that could go stale.
        /// </summary>
        public override void StaleDynamics()
        {
        }

        /// <summary>
        /// Runs the method on the current device; FAILURE without a device or method item.
        /// </summary>
        public RETURNCODE ExecuteMethod()
        {
            SDCModule module = SDCModule.SDCInstance;
            IntPtr hItem = GetItem();

            if (module.CurrentSDCDLL.CurrentDevice == IntPtr.Zero || hItem == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            return SDChCddbDeviceExecuteMethod(module.CurrentSDCDLL.CurrentDevice, SymbolID);
        }

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceExecuteMethod")]
        private static extern RETURNCODE SDChCddbDeviceExecuteMethod(IntPtr currentDevice, UInt32 methodSymbolID);
    }
}
