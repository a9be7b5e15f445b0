/*
 * Builds and tears down the main menu's drawing tree from menu items of the current device.
 * AddMenus calls FillSelf for seven fixed root symbols with one shared history. FillSelf looks up
 * the symbol, confirms it is a menu and maps its menu style to a drawing style. It then either
 * adds one root child that fills itself, or, for the view menu, turns each view item into a direct
 * child and records its symbol in ViewMenuSymbolList. DeleteAllMenus destroys the same seven
 * symbols, and Destroy on the view menu first destroys each recorded view child. Update passes
 * changes to the children and rebuilds the table of any container child that reports one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    /// <summary>
    /// SDCDrawMainMenu
    /// Methods ： FillSelf Rebuild
    /// </summary>
    public class SDCDrawMainMenu : SDCDrawMenu
    {
        /// <summary>
        /// Symbol ID of the first view-menu child kept by FillSelf. It is written only while it
        /// still holds 0, so a kept child whose symbol is 0 leaves it open for the next one.
        /// </summary>
        public uint FirstMenuItemSymbol;
        /// <summary>
        /// Symbol IDs of the view-menu children kept by FillSelf, stored as int. Destroy walks this
        /// list for the view menu. Entries are only ever added, and Dispose clears the list.
        /// </summary>
        public List<int> ViewMenuSymbolList;

        public SDCDrawMainMenu(SDCDrawBase pParent)
            : base(pParent)
        {
            this.FirstMenuItemSymbol = 0;
            this.ViewMenuSymbolList = new List<int>();
        }

        /// <summary>
        /// The finalizer passes false, so the managed symbol list is left alone and only the base
        /// cleanup runs.
        /// </summary>
        ~SDCDrawMainMenu()
        {
            Dispose(false);
        }

        /// <summary>
        /// Returns early once isDisposed is set. The symbol list is cleared and dropped only on
        /// explicit disposal, and then the base class cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.ViewMenuSymbolList.Clear();
                this.ViewMenuSymbolList = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Every FillSelf call appends to DrawList and never replaces an entry. Calling AddMenus
        /// again without DeleteAllMenus in between therefore adds a second set of children.
        /// </summary>
        public void AddMenus()
        {
            menuHist MainMenuRootHistory = new menuHist(menuItemDrawingStyles.mds_menu);

            MainMenuRootHistory.inPopMenu = true;
            FillSelf(SDCMacro.ROOT_MENU, MainMenuRootHistory, IntPtr.Zero);
            FillSelf(SDCMacro.OFFLINE_ROOT_MENU, MainMenuRootHistory, IntPtr.Zero);
            FillSelf(SDCMacro.DIAGNOSTIC_ROOT_MENU, MainMenuRootHistory, IntPtr.Zero);//about
            FillSelf(SDCMacro.PROCESS_VARIABLES_ROOT_MENU, MainMenuRootHistory, IntPtr.Zero);//help content
            FillSelf(SDCMacro.DEVICE_ROOT_MENU, MainMenuRootHistory, IntPtr.Zero);
            FillSelf(SDCMacro.MAINTENANCE_ROOT_MENU, MainMenuRootHistory, IntPtr.Zero);
            FillSelf(SDCMacro.VIEW_MENU, MainMenuRootHistory, IntPtr.Zero);
        }
       
        /// <summary>
        /// FillSelfs MainMenuSymbol data from device symbol id from pointCbaseData.
        /// </summary>
        /// <param name="selfSymbolID">Menu's Symbol ID</param>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // Returns 0 when there is no module instance or current device, when the symbol lookup
            // fails, or when the item is not a menu. Otherwise it returns the count of the whole
            // DrawList, which includes children added by earlier calls.
            uint pCBaseID = selfSymbolID;
            IntPtr pCBaseData = IntPtr.Zero;
            menuItemDrawingStyles pCBaseDrawStyle = menuItemDrawingStyles.mds_table;
            menuHist MyHistory;
            IntPtr pCItemData = IntPtr.Zero;
            SDCDrawBase pChildDraw = null;
            RETURNCODE rc = RETURNCODE.SUCCESS;

            SDCModule sdcInst = SDCModule.SDCInstance;
            if (sdcInst == null)
            {
                return 0;
            }
            if (sdcInst.CurrentSDCDLL.CurrentDevice == IntPtr.Zero)
            {
                return 0;
            }
            rc = SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(sdcInst.CurrentSDCDLL.CurrentDevice, pCBaseID, ref pCItemData);
            if ((rc != RETURNCODE.SUCCESS) || (pCItemData == IntPtr.Zero))
            {
                return 0;
            }
            if (SDChCitemBaseInterface.SDChCitemBaseGetType(pCItemData) != itemType.iT_Menu)
            {
                return 0;
            }

            //fillSelf index Item
            MyHistory.dlgInPath = false;
            // MyHistory is a struct local, filled field by field before use. These values, a popup
            // menu with menu as parent style and every in-path flag cleared, are what the
            // view-menu children are filled with.
            MyHistory.inMethDlg = false;
            MyHistory.grpDepthHit = false;

            MyHistory.inPopMenu = true;
            MyHistory.parentStyle = menuItemDrawingStyles.mds_menu;
            MyHistory.inReview = false;
            MyHistory.tblInPath = false;
            MyHistory.wndInPath = false;
            MyHistory.expTblDlg = false;

            pCBaseData = pCItemData;

            // Window, dialog, menu and table map one to one. None, unknown and any other style
            // keep the starting mds_table.
            switch (SDChCmenuInterface.SDChCmenuGetStyle(pCBaseData))
            {
                case menuStyleType.menuStyleWindow:
                    pCBaseDrawStyle = menuItemDrawingStyles.mds_window;
                    break;
                case menuStyleType.menuStyleDialog:
                    pCBaseDrawStyle = menuItemDrawingStyles.mds_dialog;
                    break;
                case menuStyleType.menuStyleMenu:
                    pCBaseDrawStyle = menuItemDrawingStyles.mds_menu;
                    break;
                case menuStyleType.menuStyleTable:
                    pCBaseDrawStyle = menuItemDrawingStyles.mds_table;
                    break;
                case menuStyleType.menuStyleNone:
                case menuStyleType.menuStyleUnknown:
                default:
                    break;
            }

            // The view menu is expanded in place: its items become direct children of this main
            // menu. SymbolID is switched to the view menu for the GetViewMenuList call and then
            // restored along with ItemBaseData. DisplayType takes the view menu's own mapped
            // style.
            if (pCBaseID == SDCMacro.VIEW_MENU)  //for view menu diff
            {
                menuItemDrawingStyles realDrawStyle;
                realDrawStyle = pCBaseDrawStyle;
                pCBaseDrawStyle = menuItemDrawingStyles.mds_menu;
                IntPtr pOriginBaseData;
                uint oriSymbolID;
                pOriginBaseData = this.ItemBaseData;
                oriSymbolID = this.SymbolID;
                this.SymbolID = selfSymbolID;                
                List<IntPtr> viewMenuList = null;

                // A native item list is built for GetViewMenuList and handed to
                // SDChCmenuItemListDestruct after every child has been handled.
                IntPtr pMenuItemList = (SDChCmenuInterface.SDChCmenuItemListConstruct());

                GetViewMenuList(out viewMenuList, ref MyHistory, pMenuItemList);

                this.ItemBaseData = pOriginBaseData;
                this.SymbolID = oriSymbolID;
                this.DisplayType = realDrawStyle;
                if (viewMenuList != null)
                {
                    foreach (IntPtr MenuItemData in viewMenuList)
                    {
                        menuItemDrawingStyles realStyle;
                        IntPtr pMenuItemData;
                        pMenuItemData = MenuItemData;

                        // Each item's draw-as style picks the child class through NewDraw. A null
                        // result skips the item.
                        realStyle = SDChCmenuInterface.SDChCmenuItemGetDrawAs(pMenuItemData);

                        pChildDraw = NewDraw(realStyle);
                        if (pChildDraw != null)
                        {                           
                            menuHist MenuItemHistory;
                            MenuItemHistory = pChildDraw.ObjectHistory;
                            // The history stored on the native item replaces the one just read
                            // from the child and becomes the child's ObjectHistory.
                            SDChCmenuInterface.SDChCmenuItemGetHistory(pMenuItemData, out MenuItemHistory);

                            pChildDraw.ObjectHistory = MenuItemHistory;

                            // A child is kept if it is a separator, a newline or a constant
                            // string, or if FillRelative on the item's reference converts to true.
                            // Because of short-circuiting, FillRelative is not called for
                            // separators or newlines. A rejected child is disposed.
                            if ((realStyle == menuItemDrawingStyles.mds_separator) || (realStyle == menuItemDrawingStyles.mds_newline)
                                  || (Convert.ToBoolean(FillRelative(SDChCmenuInterface.hCmenuItemGetRef(pMenuItemData)))
                                  || (realStyle == menuItemDrawingStyles.mds_constString)))
                            {
                                pChildDraw.CopyMenuObjectBoolAttribute(pMenuItemData);
                                // A kept child is filled with symbol 0 and MyHistory, after
                                // copying the item's boolean attributes.
                                pChildDraw.FillSelf(0, MyHistory, IntPtr.Zero);

                                DrawList.Add(pChildDraw);
                                if (this.FirstMenuItemSymbol == 0)
                                {
                                    this.FirstMenuItemSymbol = pChildDraw.SymbolID;
                                }
                                this.ViewMenuSymbolList.Add((int)pChildDraw.SymbolID);
                            }
                            else
                            {
                                pChildDraw.Dispose();
                                pChildDraw = null;
                            }
                        }
                    }
                }
                SDChCmenuInterface.SDChCmenuItemListDestruct(pMenuItemList);
            }
            else if ((pCBaseDrawStyle != menuItemDrawingStyles.mds_do_not_use) && (pCBaseDrawStyle != menuItemDrawingStyles.mds_parent))
            {
                // Each non-view root gets exactly one child of the mapped style. The child is
                // flagged as a root and given MyHistory as its own history, but it fills itself
                // with the caller's parentHistory.
                pChildDraw = NewDraw(pCBaseDrawStyle);
                if (pChildDraw != null)
                {
                    pChildDraw.IsARoot = true;
                    pChildDraw.ObjectHistory = MyHistory;
                    pChildDraw.FillSelf(pCBaseID, parentHistory, IntPtr.Zero);
                    DrawList.Add(pChildDraw);
                }
            }

            return DrawList.Count;
        }

       /// <summary>
       /// Delete all Menu when Shut down Device.
       /// </summary>
        public void DeleteAllMenus()
        {
            // Destroys the same seven symbols, in the same order, that AddMenus fills.
            Destroy(SDCMacro.ROOT_MENU);
            Destroy(SDCMacro.OFFLINE_ROOT_MENU);
            Destroy(SDCMacro.DIAGNOSTIC_ROOT_MENU);//about
            Destroy(SDCMacro.PROCESS_VARIABLES_ROOT_MENU);//help content
            Destroy(SDCMacro.DEVICE_ROOT_MENU);
            Destroy(SDCMacro.MAINTENANCE_ROOT_MENU);
            Destroy(SDCMacro.VIEW_MENU);//view Menu
        }

    
        /// <summary>
        /// For the view menu, each recorded child symbol is destroyed before the base destroys the
        /// view menu symbol itself. ViewMenuSymbolList is not emptied here.
        /// </summary>
        public override void Destroy(uint symbolID)
        {
            int i = 0;

            if (symbolID == SDCMacro.VIEW_MENU)//View Menu
            {
                for (i = 0; i < this.ViewMenuSymbolList.Count; i++)
                {
                    Destroy((uint)this.ViewMenuSymbolList[i]);
                }
            }
          
            base.Destroy(symbolID);
          
        }

        /// <summary>
        /// Does nothing for the main menu.
        /// </summary>
        public override void FillSize()
        {
        }

        /// <summary>
        /// Always reports that nothing was rebuilt.
        /// </summary>
        public override bool Rebuild(int symbolID)
        {
            return false;
        }

        /// <summary>
        /// ORs together the results of all children; separators and newlines are skipped and count
        /// as unchanged. For example, children (menu reporting a change, separator, unchanged
        /// table) give true, and only the menu is considered for a rebuild.
        /// </summary>
        public override bool Update(UpdateType updateType, int symbolID)
        {
            bool rst = false;
            bool bset = false;

            SDCDrawLayout tbl = null;

            foreach (SDCDrawBase c in this.DrawList)
            {
                if ((c.DisplayType != menuItemDrawingStyles.mds_separator) && (c.DisplayType != menuItemDrawingStyles.mds_newline))
                {
                    bset = c.Update(updateType, symbolID);
                }
                else
                {
                    bset = false;
                }
                if (bset == true)
                {
                    if ((c.DisplayType == menuItemDrawingStyles.mds_window)
                                || (c.DisplayType == menuItemDrawingStyles.mds_dialog)
                                || (c.DisplayType == menuItemDrawingStyles.mds_menu)
                                || (c.DisplayType == menuItemDrawingStyles.mds_table))
                    {
                        // Only a window, dialog, menu or table child that reports a change and is
                        // an SDCDrawLayout has its table rebuilt. The rebuild runs between
                        // SetProtection true and SetProtection false for the symbol.
                        SetProtection(symbolID, true);
                        tbl = c as SDCDrawLayout;

                        if (tbl != null)
                        {
                            tbl.RebuildTable(symbolID);
                        }

                        SetProtection(symbolID, false);
                    }
                }
                rst |= bset;
                bset = false;
            }

            return rst;
        }        

     
    }
}
