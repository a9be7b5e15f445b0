/*
 * Wraps the native SDC library's device functions through P/Invoke and adds managed helpers that
 * check the device handle, convert between List<IntPtr> and native pointer arrays, and unpack
 * native result blocks into managed values. GetExtendDeviceStatus and GetDeviceName copy what they
 * need out of memory handed back by a native call, then pass it to the matching release call.
 * ReadVariables and ServiceReads first ask whether command dispatch is ready. Callers therefore
 * get FAILURE or false both for a zero device handle and for a device that is not ready.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Holds only static members, so no device state lives here; each managed helper takes the
    /// device handle as a parameter.
    /// </summary>
    public class SDCDeviceInterface
    {
        /// <summary>
        /// Releases the block from SDChCddbDeviceGetExtendDeviceStatus and takes the allocateSize
        /// that call reported, not the bit count.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceDeleteDeviceStatusArray")]
        public static extern RETURNCODE SDChCddbDeviceDeleteDeviceStatusArray(IntPtr deviceStatusArrayPtr, int allocateSize);

        /// <summary>
        /// Hands back a native block laid out as five 32-bit ints per status bit, along with the
        /// bit count and the size needed to release it.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceGetExtendDeviceStatus")]
        public static extern bool SDChCddbDeviceGetExtendDeviceStatus(IntPtr currentDevice, out IntPtr deviceStatusArray, out int deviceStatusBitCount, out int allocateSize);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceGetItemBySymbolNumber")]
        public static extern RETURNCODE SDChCddbDeviceGetItemBySymbolNumber(IntPtr currentDevice, UInt32 symbolID, ref IntPtr returnedItemPointer);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceGetStandardCommStatus")]
        public static extern int SDChCddbDeviceGetStandardCommStatus(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceGetStandardDeviceStatus")]
        public static extern int SDChCddbDeviceGetStandardDeviceStatus(IntPtr currentDevice);

        /// <summary>
        /// Returns the name pointer plus a separate holder pointer; GetDeviceName releases only the
        /// holder, through SDCDeleteWStringPtr.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceGetDeviceName")]
        protected static extern RETURNCODE SDChCddbDeviceGetDeviceName(IntPtr currentDevice, out IntPtr nameDataPtr, out IntPtr holdWstringPtr);
       
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceGetDeviceStatus")]
        public static extern DeviceStatus SDChCddbDeviceGetDeviceStatus(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceCommitUIChanges")]
        public static extern void SDChCddbDeviceCommitUIChanges(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceCommitUIOneChange")]
        public static extern void SDChCddbDeviceCommitUIOneChange(IntPtr currentDevice, IntPtr hCVarPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceAbortUIChanges")]
        public static extern void SDChCddbDeviceAbortUIChanges(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceDoIdle")]
        public static extern void SDChCddbDeviceDoIdle(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceIsCmdDispatchReady")]
        public static extern bool SDChCddbDeviceIsCmdDispatchReady(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceIsVariablesChanged")]
        public static extern bool SDChCddbDeviceIsVariablesChanged(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceIsMethodReadyToClose")]
        public static extern bool SDChCddbDeviceIsMethodReadyToClose(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceIsMethodExecuting")]
        public static extern bool SDChCddbDeviceIsMethodExecuting(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceNewPsuedoMenu")]
        public static extern IntPtr SDChCddbDeviceNewPsuedoMenu(IntPtr currentDevice, IntPtr hCmenuItemPtr);

        /// <summary>
        /// Protected; outside callers reach it through ReadVariables, which checks the handle and
        /// dispatch readiness and drops zero pointers first.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceRead")]
        protected static extern RETURNCODE SDChCddbDeviceRead(IntPtr currentDevice, IntPtr[] variablesArray, int arraySize);

        /// <summary>
        /// Protected; outside callers reach it through ServiceReads, which checks dispatch
        /// readiness first.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceServiceReads")]
        protected static extern bool SDChCddbDeviceServiceReads(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceSubscribe")]
        public static extern RETURNCODE SDChCddbDeviceSubscribe(IntPtr currentDevice, ref int returnHandle, IntPtr subscribeList, IntPtr sdcSubAndPubPtr, UInt32 cycleTime, int cyclesPerPublish);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceUnsubscribe")]
        public static extern RETURNCODE SDChCddbDeviceUnsubscribe(IntPtr currentDevice, int handle);
        
        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceStaleCmd48Status")]
        public static extern RETURNCODE SDChCddbDeviceStaleCmd48Status(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceStaleActiveVariables")]
        public static extern RETURNCODE SDChCddbDeviceStaleActiveVariables(IntPtr currentDevice);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDeviceRefreshActiveVariableList")]
        public static extern RETURNCODE SDChCddbDeviceRefreshActiveVariableList(IntPtr currentDevice, IntPtr[] variableArray, int variableArraySize);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCddbDevicePublish")]
        public static extern RETURNCODE SDChCddbDevicePublish(IntPtr currentDevice, UInt32 updatePeriod);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCdeviceSrvcNewPsuedoMenu")]
        public static extern IntPtr SDChCdeviceSrvcNewPsuedoMenu(IntPtr deviceService, IntPtr hCmenuItemPtr);
        /// <summary>
        /// Turns the native extended status block into ResponseCode values. It returns true only
        /// when the native call succeeds and reports at least one bit; otherwise it returns false
        /// and deviceStatusList stays null. A zero handle returns false at once, with a count of 0.
        /// </summary>
        public static bool GetExtendDeviceStatus(IntPtr currentDevice, out List<ResponseCode> deviceStatusList, out int deviceStatusBitCount)
        {
            // The out parameters are set first, so every early return leaves them defined.
            deviceStatusBitCount = 0;
            deviceStatusList = null;
            if (currentDevice == IntPtr.Zero)
            {
                return false;
            }
            IntPtr deviceStatusArray = IntPtr.Zero;
            ResponseCode responseStatus;
            int allocateSize = 0;
            bool returnValue = SDCDeviceInterface.SDChCddbDeviceGetExtendDeviceStatus(currentDevice, out deviceStatusArray, out deviceStatusBitCount, out allocateSize);
            if (returnValue && deviceStatusBitCount > 0)
            {
                // Each bit takes five ints. For 3 bits, 15 ints are copied, and bit 2 reads index
                // 10 (value), 11 (bit label pointer) and 13 (status label pointer); indexes 12 and
                // 14 are not read.
                int[] deviceStatusIntArray = new int[deviceStatusBitCount * 5];
                Marshal.Copy(deviceStatusArray, deviceStatusIntArray, 0, deviceStatusBitCount * 5);
                deviceStatusList = new List<ResponseCode>(deviceStatusBitCount);
                for (int i = 0; i < deviceStatusBitCount; ++i)
                {
                    // Any nonzero int makes BitValue true.
                    responseStatus.BitValue = Convert.ToBoolean(deviceStatusIntArray[i * 5]);
                    // A zero string pointer becomes an empty string rather than going to
                    // PtrToStringUni, so the labels are never null.
                    if (deviceStatusIntArray[i * 5 + 1] != 0)
                    {
                        responseStatus.BitLabel = Marshal.PtrToStringUni((IntPtr)deviceStatusIntArray[i * 5 + 1]);
                    }
                    else
                    {
                        responseStatus.BitLabel = string.Empty;
                    }
                    if (deviceStatusIntArray[i * 5 + 3] != 0)
                    {
                        responseStatus.StatusLabel = Marshal.PtrToStringUni((IntPtr)deviceStatusIntArray[i * 5 + 3]);
                    }
                    else
                    {
                        responseStatus.StatusLabel = string.Empty;
                    }
                    // ResponseCode must be a struct, because its fields are assigned on an
                    // unassigned local. Add therefore stores a copy, and reusing responseStatus on
                    // the next pass leaves earlier entries unchanged.
                    deviceStatusList.Add(responseStatus);
                }
                returnValue = true;
                // Released only after every label has been copied into a managed string, since the
                // labels are read through pointers held in this block.
                SDCDeviceInterface.SDChCddbDeviceDeleteDeviceStatusArray(deviceStatusArray, allocateSize);
            }
            else
            {
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// Reads all variables for the device in the list.
        /// </summary>
        /// <returns>
        /// RETURNCODE – ReturnCode of success or failure.
        /// </returns>
        /// <param name="variablesToRead">
        /// List of variable pointers, all variable in this list are read from device.
        /// </param>
        public static RETURNCODE ReadVariables(IntPtr currentDevice, List<IntPtr> variablesToRead)
        {
            // FAILURE is also returned without calling the device when the handle is zero, the
            // list is null or empty, or command dispatch is not ready.
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            if (currentDevice != IntPtr.Zero && variablesToRead != null && variablesToRead.Count > 0 
                && SDCDeviceInterface.SDChCddbDeviceIsCmdDispatchReady(currentDevice))
            {
                // Sized for the whole list, but zero pointers are skipped and i counts only the
                // ones kept. For example, [p1, 0, p2] fills slots 0 and 1, passes size 2 and
                // leaves the last slot unused.
                IntPtr[] variableArray = new IntPtr[variablesToRead.Count];
                int i = 0;
                foreach (IntPtr variable in variablesToRead)
                {
                    if (variable != IntPtr.Zero)
                    {
                        variableArray[i++] = variable;
                    }
                }
                returnValue = SDCDeviceInterface.SDChCddbDeviceRead(currentDevice, variableArray, i);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns false without calling the device when the handle is zero or dispatch is not
        /// ready; otherwise it returns the native result.
        /// </summary>
        public static bool ServiceReads(IntPtr currentDevice)
        {
            bool returnValue = false;
            if (currentDevice != IntPtr.Zero && SDCDeviceInterface.SDChCddbDeviceIsCmdDispatchReady(currentDevice))
            {
                returnValue = SDCDeviceInterface.SDChCddbDeviceServiceReads(currentDevice);
            }
            return returnValue;
        }

        /// <summary>
        /// Unlike ReadVariables, this does not check dispatch readiness. An empty list is still
        /// sent, as a null array with size 0.
        /// </summary>
        public static RETURNCODE RefreshActiveVariableList(IntPtr currentDevice, List<IntPtr> variableList)
        {
            RETURNCODE returnValue = RETURNCODE.FAILURE;
            if (currentDevice != IntPtr.Zero)
            {
                int i = 0;
                IntPtr[] variableArray = null;
                if (variableList.Count > 0)
                {
                    variableArray = new IntPtr[variableList.Count];
                    foreach (IntPtr variable in variableList)
                    {
                        if (variable != IntPtr.Zero)
                        {
                            variableArray[i++] = variable;
                        }
                    }
                }
                // i counts only nonzero pointers, so zero entries reduce the size that is passed.
                returnValue = SDCDeviceInterface.SDChCddbDeviceRefreshActiveVariableList(currentDevice, variableArray, i);
            }

            return returnValue;
        }


        /// <summary>
        /// Falls back to the text "Device" when the native call does not return SUCCESS.
        /// </summary>
        public static string GetDeviceName(IntPtr currentDevice)
        {
            string name = "Device";
            RETURNCODE rc = RETURNCODE.SUCCESS;
            IntPtr holdWstringPtr = IntPtr.Zero;
            IntPtr nameDataPtr = IntPtr.Zero;
            rc = SDChCddbDeviceGetDeviceName(currentDevice, out nameDataPtr, out holdWstringPtr);
            if (rc == RETURNCODE.SUCCESS)
            {
                name = Marshal.PtrToStringUni(nameDataPtr);
            }

            // The holder is released whenever one was handed back, even if the name call failed.
            // By this point the name has already been copied into a managed string.
            if (holdWstringPtr != IntPtr.Zero)
            {
                rc = SDCGeneralInterface.SDCDeleteWStringPtr(holdWstringPtr);
            }
            return name;
        }
    }
}
