/*
 * Exposes the native chart and chart-source functions, plus two helpers that turn native arrays
 * into managed lists. GethCsourceList gives a chart's source handles as a List<IntPtr>.
 * GethCsourceVariableMemberList unpacks a source's members into SDCSourceMember objects and, when
 * given a subscribe list, adds each valid member variable to it. Once the handle checks pass, both
 * helpers release the native array on every path, and any strings are copied into managed memory
 * before that release.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    /// <summary>
    /// Has no access modifier, so the class is internal to its assembly; it holds only static
    /// members and keeps no state.
    /// </summary>
    class SDChCchartIntereface
    {
        /// <summary>
        /// Releases a member array from SDChCsourceGetMemberListInVariableList and takes the member
        /// count that call reported.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDCDeleteSourceMemberArray")]
        public static extern RETURNCODE SDCDeleteSourceMemberArray(IntPtr memberArrayPtr, int memberArraySize);

        /// <summary>
        /// Outputs a temporary pointer array, which GethCsourceList releases with
        /// SDCDeleteTempPtrArray after copying it.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCchartGetSourceList")]
        protected static extern RETURNCODE SDChCchartGetSourceList(IntPtr currentDevice, IntPtr hCchartPtr, out IntPtr hCsourcePtrArray, out int hCsourceArraySize);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCchartGetChartType")]
        public static extern ChartType SDChCchartGetChartType(IntPtr hCchartPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCchartGetCycleTime")]
        public static extern RETURNCODE SDChCchartGetCycleTime(IntPtr hCchartPtr, out UInt32 cycleTime);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCchartGetLength")]
        public static extern RETURNCODE SDChCchartGetLength(IntPtr hCchartPtr, out int lengthInMilliseconds);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCchartGetHeight")]
        public static extern RETURNCODE SDChCchartGetHeight(IntPtr hCchartPtr, out UInt32 height);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCchartGetWidth")]
        public static extern RETURNCODE SDChCchartGetWidth(IntPtr hCchartPtr, out UInt32 width);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceDoInitialActions")]
        public static extern RETURNCODE SDChCsourceDoInitialActions(IntPtr hCsourcePtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceDoRefreshActions")]
        public static extern RETURNCODE SDChCsourceDoRefreshActions(IntPtr hCsourcePtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceDoExitActions")]
        public static extern RETURNCODE SDChCsourceDoExitActions(IntPtr hCsourcePtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceGetLineColor")]
        public static extern RETURNCODE SDChCsourceGetLineColor(IntPtr hCsourcePtr, out UInt32 sourceColor);

        /// <summary>
        /// Outputs six 32-bit ints per member; GethCsourceVariableMemberList reads four of them.
        /// </summary>
        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceGetMemberListInVariableList")]
        protected static extern RETURNCODE SDChCsourceGetMemberListInVariableList(IntPtr currentDevice, IntPtr hCsourcePtr, out IntPtr memberArrayPtr, out int memberArraySize);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceGetLineType")]
        public static extern LineType SDChCsourceGetLineType(IntPtr hCsourcePtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceGetMemberListInGroupItemList")]
        public static extern RETURNCODE SDChCsourceGetMemberListInGroupItemList(IntPtr currentDevice, IntPtr hCsourcePtr, IntPtr groupMemberListPtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceGetYAxis")]
        public static extern IntPtr SDChCsourceGetYAxis(IntPtr hCsourcePtr);

        [DllImport("SDCDll.dll", EntryPoint = "SDChCsourceIsEmphasis")]
        public static extern bool SDChCsourceIsEmphasis(IntPtr hCsourcePtr);

        /// <summary>
        /// A zero handle returns FAILURE with a null list. A successful call that reports no
        /// sources returns SUCCESS but also leaves the list null, so callers must check for null as
        /// well as the code.
        /// </summary>
        public static RETURNCODE GethCsourceList(IntPtr currentDevice, IntPtr hCchartPtr, out List<IntPtr> hCsourceList)
        {
            if (currentDevice == IntPtr.Zero || hCchartPtr == IntPtr.Zero)
            {
                hCsourceList = null;
                return RETURNCODE.FAILURE;
            }
            RETURNCODE rc = RETURNCODE.SUCCESS;
            IntPtr hCsourcePtrArray = IntPtr.Zero;
            int hCSourceArraySize = 0;
            hCsourceList = null;
            rc = SDChCchartIntereface.SDChCchartGetSourceList(currentDevice, hCchartPtr, out hCsourcePtrArray, out hCSourceArraySize);
            if (rc == RETURNCODE.SUCCESS && hCSourceArraySize > 0)
            {
                // The list is filled by CopyPtrArrayToPtrList, and its return code becomes the
                // result.
                rc = SDCGeneralInterface.CopyPtrArrayToPtrList(out hCsourceList, hCsourcePtrArray, hCSourceArraySize);
            }
            // Runs on every path past the handle check, including when the source call failed or
            // returned nothing.
            SDCGeneralInterface.SDCDeleteTempPtrArray(hCsourcePtrArray);
            return rc;
        }

        /// <summary>
        /// subscribeListSize is written only when a member is added, taking the value
        /// SDCSubscribeListAddMember returns. If nothing is added, the caller's value stays as
        /// passed in.
        /// </summary>
        public static RETURNCODE GethCsourceVariableMemberList(IntPtr currentDevice, IntPtr hCsourcePtr, out List<SDCSourceMember> memberList, IntPtr subscribeList, ref int subscribeListSize)
        {
            memberList = null;
            if (currentDevice == IntPtr.Zero || hCsourcePtr == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }
            RETURNCODE rc = RETURNCODE.SUCCESS;
            IntPtr memberPtrArray = IntPtr.Zero;
            int memberPtrArraySize = 0;
            SDCSourceMember currentSourceMember;
            int[] memberIntArray = null;            
            rc = SDChCsourceGetMemberListInVariableList(currentDevice, hCsourcePtr, out memberPtrArray, out memberPtrArraySize);
            if (rc == RETURNCODE.SUCCESS && memberPtrArraySize > 0)
            {
                // Each member takes six ints. For member 1 the code reads index 6 (variable
                // pointer), 7 (valid flag), 8 (label pointer) and 10 (help pointer); indexes 9 and
                // 11 are not read.
                memberIntArray = new int[memberPtrArraySize * 6];
                Marshal.Copy(memberPtrArray, memberIntArray, 0, memberPtrArraySize * 6);
                memberList = new List<SDCSourceMember>(memberPtrArraySize);
                for (int i = 0; i < memberPtrArraySize; ++i)
                {
                    currentSourceMember = new SDCSourceMember();
                    currentSourceMember.hCVarPtr = (IntPtr)memberIntArray[i * 6];
                    currentSourceMember.IsValid = Convert.ToBoolean(memberIntArray[i * 6 + 1]);
                    // Only valid members with a nonzero variable pointer are subscribed, and only
                    // when a subscribe list was supplied; invalid members are still added to
                    // memberList.
                    if (currentSourceMember.IsValid && currentSourceMember.hCVarPtr != IntPtr.Zero && subscribeList != IntPtr.Zero)
                    {
                        subscribeListSize = SDCGeneralInterface.SDCSubscribeListAddMember(subscribeList, currentSourceMember.hCVarPtr);                       
                    }
                    // A zero string pointer becomes an empty string, so Label and Help are never
                    // null.
                    if (memberIntArray[i * 6 + 2] != 0)
                    {
                        currentSourceMember.Label = Marshal.PtrToStringUni((IntPtr)memberIntArray[i * 6 + 2]);
                    }
                    else
                    {
                        currentSourceMember.Label = string.Empty;
                    }
                    if (memberIntArray[i * 6 + 4] != 0)
                    {
                        currentSourceMember.Help = Marshal.PtrToStringUni((IntPtr)memberIntArray[i * 6 + 4]);
                    }
                    else
                    {
                        currentSourceMember.Help = string.Empty;
                    }
                    memberList.Add(currentSourceMember);
                }
            }
            // Runs even when the native call failed or returned zero members; the strings above
            // have already been copied into managed memory.
            SDCDeleteSourceMemberArray(memberPtrArray, memberPtrArraySize);
            return rc;
        }
    }
}
