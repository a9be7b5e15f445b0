/*
 * Looks up a WAO item on the current device by symbol number when constructed, and lists that
 * item's variables on request.
 */
using System;
using System.Collections.Generic;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCWAO
    {
        #region Public Properties
        public UInt32 SymbolID { get; protected set; }
        public IntPtr hCwaoPtr { get; protected set; }
        #endregion

        #region Constructor
        public SDCWAO(uint symbolID)
        {
            this.SymbolID = symbolID;
            IntPtr hDevice = SDCModule.SDCInstance.CurrentSDCDLL.CurrentDevice;
            IntPtr hCbaseItemptr = IntPtr.Zero;
            // If the lookup fails, hCwaoPtr stays zero, and GetWAODisplayList then returns FAILURE
            // with a null list instead of calling the DLL.
            if (SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(hDevice, symbolID, ref hCbaseItemptr) == RETURNCODE.SUCCESS)
            {
                this.hCwaoPtr = hCbaseItemptr;
            }
        }
        #endregion

        #region Public Methods
        public RETURNCODE GetWAODisplayList(out List<IntPtr> waoList)
        {
            RETURNCODE result = RETURNCODE.FAILURE;
            waoList = null;
            if (this.hCwaoPtr != IntPtr.Zero)
            {
                result = SDCWAOInterface.GetWAOVariableList(hCwaoPtr, out waoList);
            }
            return result;
        }
        #endregion
    }
}
