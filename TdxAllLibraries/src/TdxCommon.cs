using System;
using System.Runtime.InteropServices;

namespace TdxAllLibraries
{  
    #region tdxCommon.dll
    class TdxCommon
    {
        public enum ParamStorageType
        {
            /// <summary>
            /// This value must be 0 when passed to TdxParamStoreSave.
            /// </summary>
            StoreToRegistry = 0,        ///< Store parameters to registry, this value should be 0 for TdxParamStoreSave function;
            StoreVolatile = 1,          ///< Store parameters in RAM, this value should be 1 for TdxParamStoreSave function.
            NVRAM = 2,                  ///< Store parameters in the board's non-volatile memory.
        };

        /// <summary>
        /// Sequential layout keeps the three 32-bit fields in native order for interop.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tVersion 
        {
            public UInt32  Major;                   ///< Major version
            public UInt32  Minor;                   ///< Minor version
            public UInt32  Build;                   ///< Build number
        };
    }
    #endregion
}
