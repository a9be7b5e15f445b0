/*
 * Builds the child draw objects for a menu item that is shown as a button. FillButton looks up the
 * item by symbol on the current device. It records in the menu history whether the item sits under
 * a dialog, a window or a pop-up menu, asks the native side for a menu tree, and walks that tree's
 * branches in order. Runs of page branches are gathered into a single SDCDrawTab. Other branches
 * become draw objects through NewDraw and are kept in DrawList only when they fill. The native
 * tree is created and destructed within the call.
 */
using System;
using SelreFen.IO.Log;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawMenu : SDCDrawLayout
    {
        public SDCDrawMenu(SDCDrawBase parent)
            : base(menuItemDrawingStyles.mds_menu, parent)
        {
        }
        /// <summary>
        /// Returns false for every symbol and changes nothing.
        /// </summary>
        public override bool Rebuild(int symbolID)
        {
            return false;
        }
        #region methods
        /// <summary>
        /// Returns 0 on each early exit: no module, no device, failed lookup, wrong item type, zero
        /// symbol or empty tree. Otherwise it returns DrawList.Count, which includes any entries
        /// that were in DrawList before the call.
        /// </summary>
        public int FillButton()
        {
            RETURNCODE returnCode = RETURNCODE.SUCCESS;
            UInt32 buttonSymbolId = SymbolID;
            IntPtr currentPtr = IntPtr.Zero;
            menuItemDrawingStyles drawAs;
            IntPtr hCitemBasePrt = IntPtr.Zero;
            SDCModule sdcModule = SDCModule.SDCInstance;
            IntPtr holdMenuTree = IntPtr.Zero;
            int branchListSize = -1;
            if (sdcModule == null)
            {
                return 0;
            }
            if (sdcModule.CurrentSDCDLL.CurrentDevice == IntPtr.Zero)
            {
                return 0;
            }
            // Resolves SymbolID to a native item handle. A failure code or a zero handle ends the
            // fill.
            returnCode = SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(sdcModule.CurrentSDCDLL.CurrentDevice, buttonSymbolId, ref hCitemBasePrt);
            if (returnCode != RETURNCODE.SUCCESS || (hCitemBasePrt == IntPtr.Zero))
            {
                return 0;
            }
            // Only iT_Menu items go on past this point.
            if (SDChCitemBaseInterface.SDChCitemBaseGetType(hCitemBasePrt) != itemType.iT_Menu)
            {
                return 0;
            }
            currentPtr = hCitemBasePrt;
            switch (SDChCmenuInterface.SDChCmenuGetStyle(currentPtr))
            {
                case menuStyleType.menuStyleNone:
                    break;
                case menuStyleType.menuStyleWindow:
                    break;
                case menuStyleType.menuStyleDialog:
                    break;
                case menuStyleType.menuStylePage:
                    break;
                case menuStyleType.menuStyleGroup:
                    break;
                case menuStyleType.menuStyleMenu:
                    break;
                case menuStyleType.menuStyleTable:
                    break;
                case menuStyleType.menuStyleUnknown:
                    break;
            }

            if (SymbolID == 0)
            {
                return 0;
            }
            // The button flag is set before the tree is built, so the IsAButton test further down
            // takes the tree-building branch.
            this.IsAButton = true;
            // Accepts a menu, a collection, or a variable whose type is bit-enumerated. Any other
            // item ends the fill.
            if (currentPtr == IntPtr.Zero ||
                (SDChCitemBaseInterface.SDChCitemBaseGetType(currentPtr) != itemType.iT_Menu &&
                 SDChCitemBaseInterface.SDChCitemBaseGetType(currentPtr) != itemType.iT_Collection &&
                 !(SDChCitemBaseInterface.SDChCitemBaseGetType(currentPtr) == itemType.iT_Variable && SDChCVarInterface.SDChCVarVariableType(currentPtr) == variableType.vT_BitEnumerated)))
            {
                return 0;
            }
            // tempHist carries the parent draw style and path flags into SDChCmenuAquireTree. A
            // dialog sets dlgInPath and, when already inside a method dialog, the mds_methDialog
            // parent style. A window sets wndInPath, and a menu sets inPopMenu.
            menuHist tempHist = this.ObjectHistory;

            tempHist.parentStyle = this.DisplayType;
            if (this.DisplayType == menuItemDrawingStyles.mds_dialog)
            {
                tempHist.dlgInPath = true;
                if (this.ObjectHistory.inMethDlg == true)
                {
                    tempHist.parentStyle = menuItemDrawingStyles.mds_methDialog;
                }
            }
            else
            {
                if (this.DisplayType == menuItemDrawingStyles.mds_window)
                {
                    tempHist.wndInPath = true;
                }
                else if (this.DisplayType == menuItemDrawingStyles.mds_menu)
                {
                    tempHist.inPopMenu = true;
                }
            }

            Boolean needToDeleteMenuItem = false;
            if (this.IsAButton || this.IsARoot || this.DisplayType == menuItemDrawingStyles.mds_dialog)
            {
                // The tree is created with the item's device handle. needToDeleteMenuItem records
                // that each later return must destruct it.
                holdMenuTree = SDChCmenuInterface.SDCMenuTreeConstructWithDeviceHandle(SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(currentPtr));
                needToDeleteMenuItem = true;

                SDChCmenuInterface.SDChCmenuItemSetDrawAs(holdMenuTree, this.DisplayType);
                // Fills the tree from the menu item. The root's layout is copied through a local,
                // because a property cannot be passed as an out argument.
                SDChCmenuInterface.SDChCmenuAquireTree(currentPtr, holdMenuTree, ref tempHist, 0);
                LeafData currentLocation = ObjectLocation;
                SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out currentLocation, holdMenuTree);
                ObjectLocation = currentLocation;
            }
            else
            {
                holdMenuTree = IntPtr.Zero;
                needToDeleteMenuItem = false;
            }
            // No branches means an empty leaf, so the tree is destructed and 0 is returned.
            branchListSize = SDChCmenuInterface.SDCMenuTreeGetBranchListSize(holdMenuTree);
            if (branchListSize <= 0)
            {// this is a leaf and it is empty
                drawAs = SDChCmenuInterface.SDChCmenuItemGetDrawAs(StartTreePtr);

                LeafData currnetLocation;
                SDChCmenuInterface.SDCMenuTreeGetLeafData(holdMenuTree, out currnetLocation);
                if (drawAs == menuItemDrawingStyles.mds_window
                    || drawAs == menuItemDrawingStyles.mds_dialog
                    || drawAs == menuItemDrawingStyles.mds_menu
                    || drawAs == menuItemDrawingStyles.mds_table)
                {
                    // A 1 by 1 draw size on a window, dialog, menu or table marks it as empty.
                    // Both this path and the one below destruct the tree and return 0.
                    if (currnetLocation.DrawSize.xPoint == 1
                        && currnetLocation.DrawSize.yPoint == 1)
                    {
                        //this is an empty
                        if (needToDeleteMenuItem == true)
                        {
                            //delete the tree
                            SDChCmenuInterface.SDCMenuTreeDesctruct(holdMenuTree);
                            holdMenuTree = IntPtr.Zero;
                        }
                        return 0;
                    }

                }
                // This path destroys a tree that was built above before returning.
                if (needToDeleteMenuItem == true)
                {
                    SDChCmenuInterface.SDCMenuTreeDesctruct(holdMenuTree);
                    holdMenuTree = IntPtr.Zero;
                }
                return 0;
            }

            SDCDrawTab tabHolder = null;
            int i = 0;
            IntPtr subMenuTreePtr = IntPtr.Zero;
            branchListSize = SDChCmenuInterface.SDCMenuTreeGetBranchListSize(holdMenuTree);
            // Walks the branches in order. For example, page, page, separator, page gives two
            // SDCDrawTab objects: the first holds two pages and the second holds one, because the
            // separator resets tabHolder.
            for (i = 0; i < branchListSize; i++)
            {

                subMenuTreePtr = SDChCmenuInterface.SDCMenuTreeGetSubMenuTree(holdMenuTree, i);
                drawAs = SDChCmenuInterface.SDChCmenuItemGetDrawAs(subMenuTreePtr);

                // A page joins the current tab, and the first page of a run creates that tab. The
                // tab takes its layout and history from that first page's subtree.
                if (drawAs == menuItemDrawingStyles.mds_page)
                {
                    if (tabHolder == null)
                    {
                        SDCDrawTab tempDrawTab = new SDCDrawTab(this);
                        tabHolder = tempDrawTab;
                        if (tempDrawTab != null && tabHolder != null)
                        {
                            LeafData currentLocation = tempDrawTab.ObjectLocation;
                            menuHist tempHistory = tempDrawTab.ObjectHistory;
                            SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out currentLocation, subMenuTreePtr);
                            tempDrawTab.ObjectLocation = currentLocation;
                            SDChCmenuInterface.SDChCmenuItemGetHistory(subMenuTreePtr, out tempHistory);
                            tempDrawTab.ObjectHistory = tempHistory;

                            this.DrawList.Add(tabHolder);
                        }
                        else
                        {
                            if (tempDrawTab != null)
                            {
                                tempDrawTab.Dispose();
                                tempDrawTab = null;
                                continue;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    // Every page in the run, including the one that created the tab, is added as a
                    // page of the shared tab.
                    tabHolder.AddPage(subMenuTreePtr);

                    continue;

                }
                else
                {
                    // Tab, parent and do-not-use branches are skipped without resetting tabHolder,
                    // so pages on either side of them stay in the same tab.
                    if (drawAs == menuItemDrawingStyles.mds_tab)
                    {//Already Handled
                        continue;
                    }
                    else if (drawAs == menuItemDrawingStyles.mds_parent)
                    {
                        continue;
                    }

                }
                if (drawAs == menuItemDrawingStyles.mds_do_not_use)
                {//No new draw for DO_NOT_USE(unknown) type
                    continue;
                }
                // Any other branch ends the current run of pages.
                tabHolder = null;
                // NewDraw chooses the draw class for the style. A null result drops the branch.
                SDCDrawBase newDraw2 = NewDraw(drawAs);
                if (newDraw2 != null)
                {

                    LeafData currentLocation2 = newDraw2.ObjectLocation;
                    menuHist tempHistory2 = newDraw2.ObjectHistory;
                    SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out currentLocation2, subMenuTreePtr);
                    newDraw2.ObjectLocation = currentLocation2;
                    SDChCmenuInterface.SDChCmenuItemGetHistory(subMenuTreePtr, out tempHistory2);
                    newDraw2.ObjectHistory = tempHistory2;

                    // Separators, new lines and constant strings are kept no matter what. Other
                    // branches are kept only when FillRelative on the branch's reference returns
                    // more than 0. Because of the order of the tests, FillRelative still runs for
                    // a constant string.
                    if (drawAs == menuItemDrawingStyles.mds_separator ||
                        drawAs == menuItemDrawingStyles.mds_newline ||
                        newDraw2.FillRelative(SDChCmenuInterface.hCmenuItemGetRef(subMenuTreePtr)) > 0 ||
                        drawAs == menuItemDrawingStyles.mds_constString)
                    {
                        // A kept object copies its bool attributes, index and content from the
                        // subtree before it joins DrawList.
                        newDraw2.CopyMenuObjectBoolAttribute(subMenuTreePtr);
                        newDraw2.SetIndex(subMenuTreePtr);
                        newDraw2.FillSelf(0, tempHist, subMenuTreePtr);
                        DrawList.Add(newDraw2);

                    }
                    else
                    {
                        // A branch that does not fill is disposed and never added.
                        newDraw2.Dispose();
                        newDraw2 = null;

                    }
                }
            }
            // The tree is destructed only after the loop, because each branch was read through
            // subtree pointers taken from it.
            if (needToDeleteMenuItem == true)
            {
                SDChCmenuInterface.SDCMenuTreeDesctruct(holdMenuTree);
                holdMenuTree = IntPtr.Zero;
            }
            return DrawList.Count;
        }
        #endregion
    }


}
