/*
 * Declares entry points into SDCDll.dll for a grid handle. They read its height, width,
 * orientation and handling value and fetch its vector list. From an element of that list they
 * reach the element's header string, its column list, the column list's size and a single column
 * element. Two managed wrappers sit in front of the element lookups and stop a zero list pointer
 * before it reaches native code.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    class SDChCgridInterface
    {
        [DllImport("SDCDll.dll")]
        public static extern void SDChCgridDeleteVectorList(IntPtr VectorListPtr);

        [DllImport("SDCDll.dll")]  
        public static extern RETURNCODE SDChCgridGetHeight(IntPtr hCgridPtr, ref uint height);

         [DllImport("SDCDll.dll")]  
        public static extern RETURNCODE SDChCgridGetOrient(IntPtr hCgridPtr, ref GridOrient gridOrient);

         [DllImport("SDCDll.dll")]  
        public static extern RETURNCODE SDChCgridGetWidth(IntPtr hCgridPtr, ref uint width);       
         
        /// <summary>
        /// The native call fills both the list pointer and its element count through the ref
        /// parameters.
        /// </summary>
        [DllImport("SDCDll.dll")]
        public static extern RETURNCODE SDChCgridGetVectorList(IntPtr hCgridPtr, ref IntPtr gridVectorListPtr, ref int gridVectorListSize);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetGridVectorListElement(IntPtr gridRowListPtr, int rawDataRow);   
                 
        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetHeaderString(IntPtr gridRowListElementPtr);

         [DllImport("SDCDll.dll")]  
        public static extern RETURNCODE SDChCgridGetHandling(IntPtr hCgridPtr, ref ulong handling);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetGridColumnList(IntPtr gridRowListElementPtr);

        [DllImport("SDCDll.dll")]
        public static extern int SDChCgridGetGridColumnListSize(IntPtr gridColumnListPtr);

        [DllImport("SDCDll.dll")]
        public static extern IntPtr SDChCgridGetGridColumnListElement(IntPtr gridColumnListPtr, int rawDataCol);


        /// <summary>
        /// Returns IntPtr.Zero without calling into the DLL when the list pointer is zero. The row
        /// index is passed on with no range check here.
        /// </summary>
        public static IntPtr hCgridGetGridVectorListElement(IntPtr gridRowListPtr, int rawDataRow)
        {
            if(gridRowListPtr == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            return SDChCgridGetGridVectorListElement(gridRowListPtr, rawDataRow);
        }

        /// <summary>
        /// Same guard as the row wrapper: a zero column list gives IntPtr.Zero, and the column
        /// index is passed on unchecked.
        /// </summary>
        public static IntPtr hCgridGetGridColumnListElement(IntPtr gridColumnListPtr, int rawDataCol)
        {
            if (gridColumnListPtr == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            return SDChCgridGetGridColumnListElement(gridColumnListPtr, rawDataCol);
        }

    }
}
