/*
 * Root container for the drawing tree; it has no parent. GenerateRootTables adds one table draw
 * object per fixed root menu symbol, and only when a device is loaded and the symbol resolves to a
 * menu item. DestroyAllTables destroys the same set of symbols. UpdateFromRootTable passes an
 * update to each child. For structural updates it then rebuilds affected layout children while
 * their symbol is protected.
 */
using System;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawMainTable : SDCDrawTable
    {
        public SDCDrawMainTable()
            : base (null)
        {

        }
     
        /// <summary>
        /// The order of these calls sets the order of the tables in DrawList, and DestroyAllTables
        /// uses the same list of symbols.
        /// </summary>
        public void GenerateRootTables()
        {
            AddSubMainTable(SDCMacro.ROOT_MENU);//root menu
            AddSubMainTable(SDCMacro.PROCESS_VARIABLES_ROOT_MENU);//online variable list
            AddSubMainTable(SDCMacro.DEVICE_ROOT_MENU);//parameter list
            AddSubMainTable(SDCMacro.MAINTENANCE_ROOT_MENU);//collection list
            AddSubMainTable(SDCMacro.DIAGNOSTIC_ROOT_MENU);//menu list
            AddSubMainTable(SDCMacro.VIEW_MENU);//method list
        }

        /// <summary>
        /// An internal API for adding the root tables to this Main Table.
        /// This API creates a new sub-table and adds it to the main table.
        /// </summary>
        public void AddSubMainTable(uint symbolID)
        {
            uint tableSymbolID = symbolID;
            menuItemDrawingStyles DisplayStyle = menuItemDrawingStyles.mds_table;
            menuHist history;
            SDCDrawBase newDraw = null;
            IntPtr subTablePtr = IntPtr.Zero;

            // Each of the following checks returns silently, adding nothing and reporting no
            // error: no module instance, no current device, a symbol that is not found, or an item
            // that is not a menu.
            SDCModule tmpSDCInstance = SDCModule.SDCInstance;
            if (tmpSDCInstance == null)
                return;

            if (tmpSDCInstance.CurrentSDCDLL.CurrentDevice == IntPtr.Zero)
                return;

            RETURNCODE ret = RETURNCODE.SUCCESS;
            ret = SDCDeviceInterface.SDChCddbDeviceGetItemBySymbolNumber(tmpSDCInstance.CurrentSDCDLL.CurrentDevice, tableSymbolID, ref subTablePtr);
            if (ret != RETURNCODE.SUCCESS || subTablePtr == IntPtr.Zero)
                return;
            itemType subTableType = SDChCitemBaseInterface.SDChCitemBaseGetType(subTablePtr);
            if (subTableType != itemType.iT_Menu)
                return;
        
            // Every history field is set explicitly, and inPopMenu is the only one that is true.
            // This history is stored on the new table as its ObjectHistory.
            history.dlgInPath = false;
            history.inMethDlg = false;
            history.grpDepthHit = false;
            history.inPopMenu = true;
            history.parentStyle = menuItemDrawingStyles.mds_do_not_use;
            history.inReview = false;
            history.tblInPath = false;
            history.wndInPath = false;
            history.expTblDlg = false;

            // DisplayStyle is fixed at mds_table above, so this branch is taken whenever the
            // earlier checks pass.
            if (DisplayStyle != menuItemDrawingStyles.mds_do_not_use &&
                DisplayStyle != menuItemDrawingStyles.mds_parent)
            {
                newDraw = NewDraw(DisplayStyle);
                if (newDraw != null)
                {
                    // The table is marked as a root and given the menu's symbol. It is not filled
                    // from the menu tree here.
                    newDraw.IsARoot = true;
                    newDraw.ObjectHistory = history;
                    ((SDCDrawTable)newDraw).FillSubMainTableSymbolID(symbolID);
                    DrawList.Add(newDraw);
                }
            }
        }

        public void DestroyAllTables()
        {
            Destroy(SDCMacro.ROOT_MENU); //root menu
            Destroy(SDCMacro.PROCESS_VARIABLES_ROOT_MENU); //online variable list
            Destroy(SDCMacro.DEVICE_ROOT_MENU); //parameter list
            Destroy(SDCMacro.MAINTENANCE_ROOT_MENU); //collection list
            Destroy(SDCMacro.DIAGNOSTIC_ROOT_MENU); //menu list
            Destroy(SDCMacro.VIEW_MENU); //method list
        }

        public bool UpdateFromRootTable(UpdateType updateType, int symbolID)
        {
            bool retValue = false;
            
            SDCDrawLayout drawAsLayout = null;

            foreach (SDCDrawBase drawObject in DrawList)
            {
                // Separators and newlines are skipped. Enum values above 5, other than mds_parent
                // and mds_do_not_use, get a plain Update. Everything else is updated as a layout
                // table when it is an SDCDrawLayout.
                if (drawObject.DisplayType == menuItemDrawingStyles.mds_separator ||
                    drawObject.DisplayType == menuItemDrawingStyles.mds_newline)
                    retValue = false;
                else if ((int)(drawObject.DisplayType) > 5 &&
                    drawObject.DisplayType != menuItemDrawingStyles.mds_parent &&
                    drawObject.DisplayType != menuItemDrawingStyles.mds_do_not_use)
                    retValue = drawObject.Update(updateType, symbolID);
                else
                {
                    drawAsLayout = drawObject as SDCDrawLayout;
                    if (drawAsLayout != null)
                        retValue = drawAsLayout.UpdateTable(updateType, symbolID);
                }

                if (retValue == true)
                {
                    // Only structure updates on parent, dialog, menu or table children cause a
                    // rebuild. Protection for the symbol is switched on before the rebuild and off
                    // after it.
                    if (updateType == UpdateType.UPDATE_STRUCTURE)
                    {
                        if (drawObject.DisplayType == menuItemDrawingStyles.mds_parent ||
                            drawObject.DisplayType == menuItemDrawingStyles.mds_dialog ||
                            drawObject.DisplayType == menuItemDrawingStyles.mds_menu ||
                            drawObject.DisplayType == menuItemDrawingStyles.mds_table)
                        {
                            SetProtection(symbolID, true);
                            drawAsLayout = drawObject as SDCDrawLayout;
                            if (drawAsLayout != null)
                                drawAsLayout.RebuildTable(symbolID);
                            SetProtection(symbolID, false);
                        }
                    }
                }
                // Reset so each child's outcome is judged on its own.
                retValue = false;
            }
            // Returns false whatever the children reported.
            return false;
        }
        
    }
}
