/*
 * Declares the native menu API that the draw classes use. It covers creating and freeing menu
 * items, item lists and menu trees, and reading and setting a menu item's style, drawing style,
 * history, qualifier and reference. It also covers walking a tree's branches by index and copying
 * placement data between trees and LeafData values. All calls are Cdecl with Unicode strings, and
 * the Construct calls return native pointers that have matching Destruct calls. The only managed
 * logic is hCmenuItemGetRef, which guards the private native getter against a zero pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace SDCModule.SDCDataExchange
{
    partial class SDChCmenuInterface
    {
        /// <summary>
        /// Fills the tree at hCmenuTreePtr for targethCbaseItem. parentHistory is passed by
        /// reference, so the native side works on the caller's struct, and targetID is handed
        /// through unchanged.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern bool SDChCmenuAquireTree(IntPtr targethCbaseItem, IntPtr hCmenuTreePtr, ref menuHist parentHistory, UInt32 targetID);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern menuStyleType SDChCmenuGetStyle(IntPtr targetMenu);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuSetStyle(IntPtr hCmenuPtr, menuStyleType toSetStyle);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemCopyBoolAttribute(IntPtr sourceMenuObject, out MenuObjectBoolAttribute destinationAttributeStruct);

        /// <summary>
        /// Returns a new native menu item for the device handle; pair it with
        /// SDChCmenuItemDestruct.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDChCmenuItemConstruct(int deviceHandle);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemDestruct(IntPtr targethCmenuItemPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern menuItemDrawingStyles SDChCmenuItemGetDrawAs(IntPtr menuItemPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemGetHistory(IntPtr menuItemPtr, out menuHist targetMenuHistory);

        /// <summary>
        /// Private, so callers go through hCmenuItemGetRef and its zero check.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        private static extern IntPtr SDChCmenuItemGetRef(IntPtr menuItemPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemSetDrawAs(IntPtr menuItemPtr, menuItemDrawingStyles drawStyle);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemSetHistory(IntPtr hCmenuItemPtr, ref menuHist ObjectHistory);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemSetQualifier(IntPtr hCmenuItemPtr, IntPtr hCbitStringPtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemSetReference(IntPtr hCmenuItemPtr, IntPtr hCreferencePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDChCmenuItemListConstruct();

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDChCmenuItemListDestruct(IntPtr menuItemListPtr);

        /// <summary>
        /// There are two ways to build a native menu tree: from a device handle or from an existing
        /// tree pointer. Both kinds are released with SDCMenuTreeDesctruct.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDCMenuTreeConstructWithDeviceHandle(int DeviceHandle);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDCMenuTreeConstructWithMenuTreePointer(IntPtr hCmenuTreePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCMenuTreeDesctruct(IntPtr hCmenuTreePtr);

        /// <summary>
        /// Gives the number of branches in a tree. SDCMenuTreeGetSubMenuTree takes an index into
        /// that same branch list and returns the child tree pointer.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int SDCMenuTreeGetBranchListSize(IntPtr hCmenuTreePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr SDCMenuTreeGetSubMenuTree(IntPtr parentMenuTreePtr, int branchListIndex);

        /// <summary>
        /// Fills a managed LeafData from a tree. SDCCopyMenuTreeToLeafData does the same through an
        /// out argument, while SDCCopyLeafDataToMenuTree takes LeafData by value, so the reverse
        /// copy cannot change the caller's value.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCMenuTreeGetLeafData(IntPtr menuTreePtr, out LeafData destinationLeafData);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern int SDCMenuTreeGetIndex(IntPtr menuTreePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCMenuTreeSetCanvas(IntPtr hCmenuTreePtr);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCCopyMenuTreeToLeafData(out LeafData destinationData, IntPtr sourceMenuTree);

        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCCopyLeafDataToMenuTree(IntPtr destinationMenuTreePtr, LeafData sourceLeafData);

        /// <summary>
        /// Copies one native tree's data onto another; the destination comes first, as in the
        /// LeafData copies.
        /// </summary>
        [DllImport("SDCDll.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern void SDCCopyMenuTreeToMenuTree(IntPtr destinationMenuTree, IntPtr sourceMenuTree);

        //static method
        public static IntPtr hCmenuItemGetRef(IntPtr menuItemPtr)
        {
            // A zero item pointer returns zero without entering the DLL, so a missing item yields
            // no reference instead of a native call on a null pointer.
            if (menuItemPtr == IntPtr.Zero)
            {
                return IntPtr.Zero;
            }

            return SDChCmenuItemGetRef(menuItemPtr);
        }
    }
}
