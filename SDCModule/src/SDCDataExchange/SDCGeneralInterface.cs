using System;
using System.Runtime.InteropServices;
using SDCModule.SDCDrawClass;
using System.Collections.Generic;

namespace SDCModule.SDCDataExchange
{
    class SDCGeneralInterface
    {
        #region DLL_IMPORT CALLS

        [DllImport("SDCDll.dll")]
        public static extern SDCTextType SDCCFormatTypeToControlType(int typeInUnicode);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteCStringArray(IntPtr holdCStringArrayPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteCString(IntPtr holdCStringPtr);
    
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTempValueArray(IntPtr tempArrayDataPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTempPtrArray(IntPtr tempArrayDataPtr);
        
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteWStringPtr(IntPtr tempWStringPtr);
        
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteTstringArrayPtr(IntPtr tempTstringArrayPtr);
    
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteWchartArray(IntPtr wchartArrayPtr);

        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDCDeleteVectorOfPtr(IntPtr tempVectorPtr);

        #endregion
        
        /// <summary>
        /// This API constructs a m_hCitemBaseList for an item pointer array "hCgroupItemListPtr"
        /// </summary>
        /// <param name="currentDevice">current device pointer.</param>
        /// <returns>item pointer array pointer.</returns>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgroupItemListConstruct(IntPtr currentDevice);

        /// <summary>
        /// This API destructs a m_hCitemBaseList for an item pointer array "hCgroupItemListPtr"
        /// </summary>
        /// <param name="hCgroupItemListPtr">item pointer array pointer.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCGroupItemListDesctruct(IntPtr hCgroupItemListPtr);

        /// <summary>
        /// This API retrieves one m_hCitemBaseList out of the item pointer array.
        /// </summary>
        /// <param name="hCgroupItemListPtr">item pointer array pointer.</param>
        /// <param name="index">the specific itembase</param>
        /// <param name="hCreferencePtr">itembase pointer.</param>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgroupItemListGetReference(IntPtr hCgroupItemListPtr, int index,
                                                                       IntPtr hCreferencePtr);

        /// <summary>
        /// This API constructs the item subscription list, it's expected to be called once at the beginning.
        /// </summary>
        /// <returns>item subscription list pointer</returns>
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDCConstructSubscribeList();
        
        /// <summary>
        /// This API destructs the item subscription list, should be called upon end of the session.
        /// </summary>
        /// <param name="subscribeList">item subscription list pointer</param>
        [DllImport("SDCDll.dll")]
        public static extern void SDCDestructSubscribeList(IntPtr subscribeList);

        /// <summary>
        /// This API adds one itembase to one subscription list.
        /// </summary>
        /// <param name="subscribeList">item subscription list pointer</param>
        /// <param name="hCitembasePtr">item pointer array pointer</param>
        [DllImport("SDCDll.dll")]
        public static extern int SDCSubscribeListAddMember(IntPtr subscribeList, IntPtr hCitembasePtr);
        
        
        /// <Summary>
        /// This function extracts the data from an array pointer into a C# List.
        /// </Summary>
        public static RETURNCODE CopyPtrArrayToPtrList(out List<IntPtr> ptrList, IntPtr arrayDataPtr, int arraySize)
        {
            if (arrayDataPtr == IntPtr.Zero)
            {
                ptrList = null;
                return RETURNCODE.FAILURE;
            }
            else
            {
                ptrList = new List<IntPtr>();
                RETURNCODE ret = RETURNCODE.SUCCESS;

                // Each entry is read as a native-sized pointer, so this holds for both
                // 32-bit and 64-bit processes.
                IntPtr[] tempPtr = new IntPtr[arraySize];
                try
                {
                    Marshal.Copy(arrayDataPtr, tempPtr, 0, arraySize);
                    foreach (IntPtr pt in tempPtr)
                    {
                        ptrList.Add(pt);
                    }
                }
                catch
                {
                    ret = RETURNCODE.FAILURE;
                }

                return ret;
            }
        }

        /// <summary>
        /// Same contract as CopyPtrArrayToPtrList but keeps the ints as they are; a zero pointer
        /// gives a null list.
        /// </summary>
        public static RETURNCODE CopyIntArrayToIntList(out List<int> ptrList, IntPtr arrayDataPtr, int arraySize)
        {
            if (arrayDataPtr == IntPtr.Zero)
            {
                ptrList = null;
                return RETURNCODE.FAILURE;
            }
            else
            {
                ptrList = new List<int>();
                RETURNCODE ret = RETURNCODE.SUCCESS;

                int[] tempPtr = new int[arraySize];
                try
                {
                    Marshal.Copy(arrayDataPtr, tempPtr, 0, arraySize);
                    foreach (int pt in tempPtr)
                    {
                        ptrList.Add(pt);
                    }
                }
                catch
                {
                    ret = RETURNCODE.FAILURE;
                }

                return ret;
            }
        }
    }
}
