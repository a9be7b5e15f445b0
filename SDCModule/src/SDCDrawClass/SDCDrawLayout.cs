using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SDCModule.SDCDataExchange;

namespace SDCModule.SDCDrawClass
{
    public class SDCDrawLayout : SDCDrawBase
    {
        #region Public Fields

        public Boolean IsRebuilding;

        #endregion

        #region Private Fields

        private SDCContainerRebuildEventHandler e;

        #endregion

        #region Constructor

        public SDCDrawLayout(menuItemDrawingStyles displayType, SDCDrawBase parent) : base(displayType, parent) { IsRebuilding = false; }

        #endregion

        #region Public Events

        /// <summary>
        /// Event to notify the listener if the rebuild of
        /// this container or its children is requested.
        /// </summary>
        public event SDCContainerRebuildEventHandler SDCContainerRebuildEvent
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add => e += value;

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove => e -= value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Fills the member data with the menu tree, called from
        /// the constructor of derived class.
        /// </summary>
        /// <param name="selfSymbolID">Item symbol ID for this object.</param>
        /// <param name="parentHistory">A history that indicates this objects relative
        /// types to its parents.</param>
        /// <param name="updateMenuTreePtr">If this does not equal IntPtr.Zero, the object
        /// is going to be updated instead of rebuilt.</param>
        /// <returns>The number of items in the draw list if > 0, 0 otherwise.</returns>
        public override int FillSelf(uint selfSymbolID, menuHist parentHistory, IntPtr updateMenuTreePtr)
        {
            // A zero ID is accepted only when this object already holds one; a zero ID with
            // nothing stored leaves an empty draw list.
            if (selfSymbolID == 0 && this.SymbolID == 0) { return 0; }

            // The first non-zero ID sticks, so later calls with a different ID do not rename this
            // object.
            if (this.SymbolID == 0) { this.SymbolID = selfSymbolID; }

            // Inside a popup menu or a container parent, a nested dialog, table or unused-style
            // item is drawn as a button that opens it later, not expanded in place.
            if (parentHistory.inPopMenu == true || parentHistory.parentStyle == menuItemDrawingStyles.mds_do_not_use ||
                parentHistory.parentStyle == menuItemDrawingStyles.mds_dialog || parentHistory.parentStyle == menuItemDrawingStyles.mds_table ||
                parentHistory.parentStyle == menuItemDrawingStyles.mds_page || parentHistory.parentStyle == menuItemDrawingStyles.mds_group ||
                parentHistory.parentStyle == menuItemDrawingStyles.mds_tab)
            {
                if (DisplayType == menuItemDrawingStyles.mds_do_not_use ||
                    DisplayType == menuItemDrawingStyles.mds_dialog || DisplayType == menuItemDrawingStyles.mds_table)
                {
                    // The button flag also makes the branch below build its own tree from this
                    // point when the button is later filled.
                    IsAButton = true;
                    return 0;
                }
            }

            // Grid is similar to a button, skip this
            if (parentHistory.parentStyle == menuItemDrawingStyles.mds_grid &&
                DisplayType == menuItemDrawingStyles.mds_bitenum)
            {
                IsAButton = true;
                return 0;
            }

            // retrieve the item, if the item is not a menu or a colletion, return 0
            IntPtr itemDataPtr = GetItem();
            // Only menus, collections and bit-enumerated variables have children; any other item,
            // or no item at all, yields an empty list.
            if (itemDataPtr == IntPtr.Zero ||
                (SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Menu &&
                SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Collection &&
                (SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Variable ||
                 SDChCVarInterface.SDChCVarVariableType(itemDataPtr) != variableType.vT_BitEnumerated)))
            {
                return 0;
            }

            // Setting the type and history of the object
            ObjectHistory = parentHistory;
            // The child history is a copy, so the changes below reach the children only and the
            // stored ObjectHistory keeps the parent's view.
            menuHist childHistory = parentHistory;
            childHistory.parentStyle = DisplayType;

            if (DisplayType == menuItemDrawingStyles.mds_dialog)
            {
                // Enters a dialog, set both local and child history
                childHistory.dlgInPath = true;
                // A dialog opened while a method dialog is already in the path is marked as a
                // method dialog for its children.
                if (parentHistory.inMethDlg == true) // Already in a method dialog
                {
                    childHistory.parentStyle = menuItemDrawingStyles.mds_methDialog;
                }
            }
            else if (DisplayType == menuItemDrawingStyles.mds_do_not_use)
            {
                childHistory.wndInPath = true;
            }
            else if (DisplayType == menuItemDrawingStyles.mds_menu)
            {
                childHistory.inPopMenu = true;
            }

            bool needDestroyMenu = false;
            // Buttons, roots and dialogs own a fresh tree built from the device; every other
            // layout reuses the tree passed in by its parent and must not free it.
            if (IsAButton == true || IsARoot == true || DisplayType == menuItemDrawingStyles.mds_dialog)
            {
                // Need Start A Menu From This Point
                StartTreePtr = SDChCmenuInterface.SDCMenuTreeConstructWithDeviceHandle(SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(itemDataPtr));

                needDestroyMenu = true;

                // Switch method and dialog to table and grid
                SDChCmenuInterface.SDChCmenuItemSetDrawAs(StartTreePtr, DisplayType);

                // The tree has to be acquired before its extent is copied into ObjectLocation, or
                // the stored range would be empty.
                SDChCmenuInterface.SDChCmenuAquireTree(itemDataPtr, StartTreePtr, ref childHistory, 0);

                // Store the range of this tree for future check
                LeafData tempLeafData = ObjectLocation;
                SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out tempLeafData, StartTreePtr);
                ObjectLocation = tempLeafData;

                // HoldTreePtr keeps a lasting copy of the tree after StartTreePtr is freed below,
                // and is reused on later fills instead of being allocated again.
                if (HoldTreePtr == IntPtr.Zero)
                {
                    HoldTreePtr = SDChCmenuInterface.SDCMenuTreeConstructWithMenuTreePointer(StartTreePtr);
                }
                else
                {
                    SDChCmenuInterface.SDCCopyMenuTreeToMenuTree(HoldTreePtr, StartTreePtr);
                }

                // Prohibits unwanted reset attempts
                SDChCmenuInterface.SDCMenuTreeSetCanvas(StartTreePtr);
            }
            else
            {
                if (updateMenuTreePtr != IntPtr.Zero)
                {
                    StartTreePtr = updateMenuTreePtr;
                }
                else
                {
                    StartTreePtr = IntPtr.Zero;
                }
                needDestroyMenu = false;
            }

            // Ignore empty menus
            if (SDChCmenuInterface.SDCMenuTreeGetBranchListSize(StartTreePtr) <= 0)
            {
                menuItemDrawingStyles tempDrawingStyle = SDChCmenuInterface.SDChCmenuItemGetDrawAs(StartTreePtr);
                LeafData childLeafData;
                SDChCmenuInterface.SDCMenuTreeGetLeafData(StartTreePtr, out childLeafData);
                // Only a container style of size 1 by 1 counts as the empty placeholder; any other
                // empty tree is not freed here.
                if ((tempDrawingStyle == menuItemDrawingStyles.mds_do_not_use ||
                     tempDrawingStyle == menuItemDrawingStyles.mds_dialog ||
                     tempDrawingStyle == menuItemDrawingStyles.mds_menu ||
                     tempDrawingStyle == menuItemDrawingStyles.mds_table)
                    && childLeafData.DrawSize.xPoint == 1 && childLeafData.DrawSize.yPoint == 1)
                {
                    if (needDestroyMenu)
                    {
                        SDChCmenuInterface.SDCMenuTreeDesctruct(StartTreePtr);
                        StartTreePtr = IntPtr.Zero;
                    }
                }

                return 0;
            }

            /******************** Have submenus convert they to drawLists ********************/
            MenuTree2DrawList(StartTreePtr, ref childHistory);

            // DrawList now holds the draw objects, so the tree built here is no longer needed;
            // HoldTreePtr still has its copy.
            if (needDestroyMenu)   // Can delete the tree if not required
            {
                SDChCmenuInterface.SDCMenuTreeDesctruct(StartTreePtr);
                StartTreePtr = IntPtr.Zero;
            }

            return DrawList.Count;
        }

        /// <summary>
        /// Get the MenuItemBaseDataList via the given table symbol ID.
        /// </summary>
        /// <param name="symbolID">ID of the table to pull form.</param>
        /// <param name="menuItemBaseDataList">Returned List</param>
        public void GetMenuItemBaseDataList(uint symbolID, out List<IntPtr> menuItemBaseDataList)
        {
            List<IntPtr> menuItemList = null;
            menuItemBaseDataList = null;

            // A table is read as if it had no parent container, so none of its items turns into a
            // button.
            menuHist tableHistory = new menuHist { parentStyle = menuItemDrawingStyles.mds_do_not_use };
            // The native list only lives through this call and is freed before returning, even
            // when nothing was found.
            IntPtr initialList = SDChCmenuInterface.SDChCmenuItemListConstruct();

            if (GetMenuItemList(symbolID, out menuItemList, ref tableHistory, initialList) > 0)
            {
                MenuItem2BaseDataList(menuItemList, out menuItemBaseDataList);
            }

            SDChCmenuInterface.SDChCmenuItemListDestruct(initialList);
        }

        /// <summary>
        /// Get the list of already drawn base data objects
        /// </summary>
        /// <param name="existingMenuItemBaseDataList">Passed by reference list of ptrs</param>
        public void GetExistingBaseDataList(out List<IntPtr> existingMenuItemBaseDataList)
        {
            existingMenuItemBaseDataList = new List<IntPtr>();

            foreach (SDCDrawBase drawObject in DrawList)
            {
                existingMenuItemBaseDataList.Add(drawObject.GetItem());
            }
        }

        /// <summary>
        /// Checks if two lists are the same.
        /// </summary>
        /// <param name="existingList">List 1 for comparison</param>
        /// <param name="newList">List 2 for comparison</param>
        /// <returns>True if both lists contain the same data.</returns>
        public bool areSame(List<IntPtr> existingList, List<IntPtr> newList)
        {
            // Lists match only when both are non-null, the same length and equal in order; two
            // null lists count as different.
            bool isSame = true;

            if (existingList != null && newList != null
                && existingList.Count == newList.Count)
            {
                for (int i = 0; i < existingList.Count; i++)
                {
                    if (existingList[i] != newList[i])
                    {
                        isSame = false;
                        break;
                    }
                }
            }
            else
            {
                isSame = false;
            }

            return (isSame);
        }

        /// <summary>
        /// Convert the menu tree to a draw list
        /// </summary>
        /// <param name="sourceMenuTree">IntPtr to source menu tree</param>
        /// <param name="parentHistory">Relative menu history</param>
        /// <returns> RETURNCODE SUCCESS if no errors are encountered</returns>
        public RETURNCODE MenuTree2DrawList(IntPtr sourceMenuTree, ref menuHist parentHistory)
        {
            if (sourceMenuTree == IntPtr.Zero)
            {
                return RETURNCODE.FAILURE;
            }

            // Save the tab, using a tab pointer instead of a
            // pointer to the draw list incase of a memory shift.
            SDCDrawTab drawTab = null;

            menuItemDrawingStyles menuItemDrawingStyle;  // Used within loop

            // Save top left position, start with upper left start
            ControlPoint temp2DPoint = new ControlPoint();
            temp2DPoint.xPoint = 0;
            temp2DPoint.yPoint = 0;

            // Loop through each sub menu tree
            IntPtr subTreePtr = IntPtr.Zero;

            int subTreeCount = SDChCmenuInterface.SDCMenuTreeGetBranchListSize(sourceMenuTree);

            for (int index = 0; index < subTreeCount; index++)
            {
                subTreePtr = SDChCmenuInterface.SDCMenuTreeGetSubMenuTree(sourceMenuTree, index);
                menuItemDrawingStyle = SDChCmenuInterface.SDChCmenuItemGetDrawAs(subTreePtr);
                LeafData tempLeafData;
                SDChCmenuInterface.SDCMenuTreeGetLeafData(subTreePtr, out tempLeafData);

                switch (menuItemDrawingStyle)
                {
                    case menuItemDrawingStyles.mds_page:
                        {
                            // Pages must be contained in a tab box.  Use the pointer to decide which start the page,
                            // the menu content's top left (or is it the collection's top left?) should be stored in
                            // the pointer.
                            if (drawTab == null || !(tempLeafData.LeftTopPosition == temp2DPoint))
                            {
                                //// Save top left position
                                temp2DPoint = tempLeafData.LeftTopPosition;

                                // Add a new tab, set as current pointer
                                drawTab = new SDCDrawTab(this);

                                if (drawTab != null)
                                {
                                    LeafData dataData = drawTab.ObjectLocation;
                                    menuHist tempMenuHistory = drawTab.ObjectHistory;
                                    SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out dataData, subTreePtr);
                                    drawTab.ObjectLocation = dataData;
                                    SDChCmenuInterface.SDChCmenuItemGetHistory(subTreePtr, out tempMenuHistory);
                                    drawTab.ObjectHistory = tempMenuHistory;
                                    DrawList.Add(drawTab);
                                }
                                else
                                {
                                    if (drawTab != null)
                                    {
                                        drawTab.Dispose();
                                        drawTab = null;
                                    }

                                    continue;
                                }
                            }

                            // Insert this page into the existing tab, ignore unused styles
                            drawTab.AddPage(subTreePtr);
                            break;
                        }

                    // Parent and tab entries are structure only; tabs are made from the pages
                    // above.
                    case menuItemDrawingStyles.mds_parent:
                    case menuItemDrawingStyles.mds_tab:
                        break;

                    // Skip items without required memory and types:
                    case menuItemDrawingStyles.mds_do_not_use:
                        break;

                    default:
                        {
                            //  Not drawing in a tab
                            drawTab = null;

                            // Create new draw base with correct drawing type, and locations
                            SDCDrawBase newDraw = NewDraw(menuItemDrawingStyle);

                            if (newDraw != null)
                            {
                                LeafData dataData = newDraw.ObjectLocation;
                                menuHist tempMenuHistory = newDraw.ObjectHistory;
                                SDChCmenuInterface.SDCCopyMenuTreeToLeafData(out dataData, subTreePtr);
                                newDraw.ObjectLocation = dataData;
                                SDChCmenuInterface.SDChCmenuItemGetHistory(subTreePtr, out tempMenuHistory);
                                newDraw.ObjectHistory = tempMenuHistory;

                                // Inform the object, fill itself, and  add to list
                                if (menuItemDrawingStyle == menuItemDrawingStyles.mds_separator || menuItemDrawingStyle == menuItemDrawingStyles.mds_newline
                                    || (newDraw.FillRelative(SDChCmenuInterface.hCmenuItemGetRef(subTreePtr)) > 0 || menuItemDrawingStyle == menuItemDrawingStyles.mds_constString))
                                {
                                    newDraw.CopyMenuObjectBoolAttribute(subTreePtr);
                                    // set the current menu tree index into draw object
                                    // this is not the best way, but no better alternate is available
                                    newDraw.SetIndex(subTreePtr);
                                    // fill it with child nodes
                                    newDraw.FillSelf(0, parentHistory, subTreePtr);

                                    // Not in a tab add directly
                                    DrawList.Add(newDraw);
                                }
                                else
                                {
                                    // Items whose reference cannot be filled are disposed at once
                                    // so they never reach DrawList.
                                    newDraw.Dispose();
                                    newDraw = null;
                                }
                            }
                        }
                        break;
                }
            }

            return RETURNCODE.SUCCESS;
        }

        /// <summary>
        /// Fills the draw list from the item def reference in the given
        /// table def itemReference.
        /// </summary>
        /// <param name="symbolID">The table's symbol ID to pull from.</param>
        /// <param name="menuHistory">Menu history to pass along.</param>
        public void FillSelfForTable(uint symbolID, menuHist menuHistory)
        {
            List<IntPtr> menuItemList = null;

            IntPtr initialList = SDChCmenuInterface.SDChCmenuItemListConstruct();

            if (GetMenuItemList(symbolID, out menuItemList, ref menuHistory, initialList) > 0)
            {
                MenuItem2DrawList(menuItemList, ref menuHistory);
            }

            SDChCmenuInterface.SDChCmenuItemListDestruct(initialList);
        }

        /// <summary>
        /// Converts a given menu item list to a
        /// draw list.
        /// </summary>
        /// <param name="menuItemList">List to convert.</param>
        /// <param name="parentHistory">Menu history to pass along.</param>
        /// <returns>Returns SUCCESS if successful.</returns>
        public RETURNCODE MenuItem2DrawList(List<IntPtr> menuItemList, ref menuHist parentHistory)
        {
            // An empty or null list is reported as FAILURE and leaves DrawList as it is.
            if (menuItemList == null || menuItemList.Count <= 0)
            {
                return RETURNCODE.FAILURE;
            }

            menuItemDrawingStyles menuItemDrawingStyle;
            SDCDrawBase newDraw = null;
            menuHist tempMenuHistory;

            foreach (IntPtr itemMenuPointer in menuItemList)
            {
                newDraw = null;
                menuItemDrawingStyle = SDChCmenuInterface.SDChCmenuItemGetDrawAs(itemMenuPointer);

                // Create new draw base with correct drawing type, and locations
                newDraw = NewDraw(menuItemDrawingStyle);

                if (newDraw != null)
                {
                    tempMenuHistory = newDraw.ObjectHistory;
                    SDChCmenuInterface.SDChCmenuItemGetHistory(itemMenuPointer, out tempMenuHistory);
                    newDraw.ObjectHistory = tempMenuHistory;

                    // Inform the object and fill itself
                    if (menuItemDrawingStyle != menuItemDrawingStyles.mds_separator && menuItemDrawingStyle != menuItemDrawingStyles.mds_newline)
                    {
                        if (newDraw.FillRelative(SDChCmenuInterface.hCmenuItemGetRef(itemMenuPointer)) > 0 ||
                            menuItemDrawingStyle == menuItemDrawingStyles.mds_constString)
                        {
                            // copy boolean attributes to draw
                            newDraw.CopyMenuObjectBoolAttribute(itemMenuPointer);

                            DrawList.Add(newDraw);
                        }
                        else
                        {
                            newDraw.Dispose();
                            newDraw = null;
                        }
                    }
                }
            }

            return RETURNCODE.SUCCESS;
        }

        /// <summary>
        /// Converts a list of menu items into a list of IntPtrs that
        /// point to that item's base data.
        /// </summary>
        /// <param name="menuItemList">List to convert from.</param>
        /// <param name="baseDataList">List to write to.</param>
        /// <returns>Returns RETURNCODE SUCCESS if successful.</returns>
        public RETURNCODE MenuItem2BaseDataList(List<IntPtr> menuItemList, out List<IntPtr> baseDataList)
        {
            baseDataList = null;

            if (menuItemList == null || menuItemList.Count <= 0)
            {
                return RETURNCODE.FAILURE;
            }

            baseDataList = new List<IntPtr>();

            menuItemDrawingStyles menuItemDrawingStyle;
            IntPtr baseData = IntPtr.Zero;
            // The same checkID is passed by reference to every item, so any value one call leaves
            // in it carries into the next.
            uint checkID = 0;

            // Create new draw base with correct drawing type, and locations
            foreach (IntPtr itemMenuPointer in menuItemList)
            {
                menuItemDrawingStyle = SDChCmenuInterface.SDChCmenuItemGetDrawAs(itemMenuPointer);
                baseData = IntPtr.Zero;

                // Inform the object and fill itself
                if (menuItemDrawingStyle != menuItemDrawingStyles.mds_separator && menuItemDrawingStyle != menuItemDrawingStyles.mds_newline)
                {
                    if (SDCDrawBase.SDCDrawBaseFillSymbolID(SDChCmenuInterface.hCmenuItemGetRef(itemMenuPointer), out baseData,
                                                     ref checkID) > 0 ||
                        menuItemDrawingStyle == menuItemDrawingStyles.mds_constString)
                    {
                        // A constant string can pass the check without base data, so a zero
                        // pointer is skipped to keep the list to real items.
                        if (baseData != IntPtr.Zero)
                        {
                            baseDataList.Add(baseData);
                        }
                    }
                }
            }

            return RETURNCODE.SUCCESS;
        }

        /// <summary>
        /// Marks the cached values of all children as out of date, except while this layout is
        /// rebuilding.
        /// </summary>
        public override void StaleDynamics()
        {
            // Return if we are rebuilding
            if (IsRebuilding) { return; }

            // Propogate Downwards
            foreach (SDCDrawBase child in DrawList)
            {
                child.StaleDynamics();
            }
        }

        /// <summary>
        /// Static rebuild for the dummymenu
        /// </summary>
        /// <param name="symbolID">Device main symbol ID</param>
        /// <returns>A bool</returns>
        public virtual Boolean Rebuild(int symbolID)
        {
            return false;
        }

        /// <summary>
        /// Recursive rebuild tester.
        /// </summary>
        /// <param name="symbolID">The symbol ID to be checked.</param>
        /// <returns>Always false; a rebuild is requested through the rebuild event.</returns>
        public virtual Boolean RebuildTable(int symbolID)
        {
            // Children are visited only when this layout itself is not rebuilding; its own flag is
            // enough to ask for a rebuild.
            Boolean isRebuildingObject = false;
            SDCDrawLayout drawLayout = null;

            if (IsRebuilding == false)
            {
                // Step through each child draw list if it does not have its own item
                foreach (SDCDrawBase drawBase in DrawList)
                {
                    // Only display styles numbered below 6 are treated as layouts that can hold
                    // their own rebuild state.
                    if ((int)drawBase.DisplayType < 6)
                    {
                        drawLayout = drawBase as SDCDrawLayout;

                        if (drawLayout != null)
                        {
                            // Once a child reports true the short-circuit skips the recursive call
                            // for the children after it.
                            isRebuildingObject = isRebuildingObject || drawLayout.RebuildTable(symbolID);
                        }
                    }
                }
            }

            if (IsRebuilding == true || isRebuildingObject == true)
            {
                // The event carries this layout's own ID, not the ID that was checked, so the
                // listener rebuilds this whole container.
                TriggerRebuild((int)SymbolID);
            }

            return false;
        }

        public void TriggerRebuild(int symbolID)
        {
            /*------- Trigger the events ! ------*/

            e?.Invoke(symbolID);
        }

        /// <summary>
        /// Sets the rebuild flag on the object with the given ID; children are searched only when
        /// this object does not match.
        /// </summary>
        public override void SetProtection(int symbolID, Boolean isRebuildingFlag)
        {
            if (symbolID == SymbolID)
            {
                IsRebuilding = isRebuildingFlag;
            }
            else
            {
                foreach (SDCDrawBase child in DrawList)
                {
                    child.SetProtection(symbolID, isRebuildingFlag);
                }
            }
        }

        /// <summary>
        /// Checks the device for changes to the items of this object.
        /// </summary>
        /// <param name="selfSymbolID">
        /// The initial symbol ID to relate to this draw class.
        /// </param>
        /// <param name="parentHistory">
        /// The relational history of this object to its parent.
        /// </param>
        /// <returns>Returns true if changes are detected.</returns>
        public Boolean CheckSelf(int selfSymbolID, menuHist parentHistory)
        {
            if (selfSymbolID == 0 && this.SymbolID == 0) { return false; }

            if (this.SymbolID == 0) { this.SymbolID = (uint)selfSymbolID; }

            if (IsAButton == true && DrawList.Count <= 0) // Unused Button
            {
                return false;
            }

            // This variable indicates types of changes happening to exsiting members
            // by checking device. If changes are found, setting this flag to true to
            // to triger a special rebuilding callback.
            Boolean changesHappen = false;

            menuHist originalMenuHistory = parentHistory;
            IntPtr suspectMenuPtr = IntPtr.Zero;

            // retrieve the item, if the item is not a menu or a colletion, return 0
            IntPtr itemDataPtr = GetItem();

            if (itemDataPtr == IntPtr.Zero ||
                (SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Menu &&
                    SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Collection &&
                    (SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Variable ||
                        SDChCVarInterface.SDChCVarVariableType(itemDataPtr) != variableType.vT_BitEnumerated)))
            {
                return false;
            }

            ObjectHistory = parentHistory;
            menuHist newHistory = ObjectHistory;
            newHistory.parentStyle = DisplayType;
            ObjectHistory = newHistory;

            // Only display styles numbered below 4 are checked against the device; all other
            // styles never report a change.
            if ((int)DisplayType < 4)
            {
                suspectMenuPtr = SDChCmenuInterface.SDCMenuTreeConstructWithDeviceHandle(SDChCitemBaseInterface.SDChCobjectGetDeviceHandle(itemDataPtr));

                SDChCmenuInterface.SDChCmenuItemSetDrawAs(suspectMenuPtr, DisplayType);
                SDChCmenuInterface.SDCCopyLeafDataToMenuTree(suspectMenuPtr, ObjectLocation);

                SDChCmenuInterface.SDCMenuTreeDesctruct(suspectMenuPtr);
                suspectMenuPtr = IntPtr.Zero;

                if (HoldTreePtr != IntPtr.Zero)
                {
                    suspectMenuPtr = HoldTreePtr;
                }
                else
                {
                    suspectMenuPtr = StartTreePtr;
                }

                // The return value of acquiring the tree is what reports a change; the tree built
                // above is already freed by this point.
                if (SDChCmenuInterface.SDChCmenuAquireTree(itemDataPtr, suspectMenuPtr, ref parentHistory, 0) == true)
                {
                    changesHappen = true;
                }
                else
                {
                    changesHappen = false;
                }
            }
            else
            {
                changesHappen = false;
            }

            // The history is put back as it was, so the check does not change ObjectHistory for
            // good.
            ObjectHistory = originalMenuHistory;

            return changesHappen;
        }

        /// <summary>
        /// Special Update and checking case for tables.
        /// </summary>
        /// <param name="selfSymbolID">The symbol ID to check.</param>
        /// <returns>
        /// True if changes are detected, False if they are not.
        /// </returns>
        public Boolean CheckSelfForTable(int selfSymbolID)
        {
            if (selfSymbolID == 0 && SymbolID == 0) { return false; }

            if (SymbolID == 0) { SymbolID = (uint)selfSymbolID; }

            // With nothing drawn there is no list to compare against, so no change is reported.
            if (DrawList.Count <= 0) // Unused Button
            {
                return false;
            }

            // This variable indicates types of changes happening to exsiting members
            // by checking device. If changes are found, setting this flag to true to
            // to triger a special rebuilding callback.
            Boolean changesHappen = false;

            // retrieve the item, if the item is not a menu or a colletion, return 0
            IntPtr itemDataPtr = GetItem();

            if (itemDataPtr == IntPtr.Zero ||
                (SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Menu &&
                    SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Collection &&
                    (SDChCitemBaseInterface.SDChCitemBaseGetType(itemDataPtr) != itemType.iT_Variable ||
                        SDChCVarInterface.SDChCVarVariableType(itemDataPtr) != variableType.vT_BitEnumerated)))
            {
                return false;
            }

            // A change means the base data pointers now read from the device differ from those
            // behind the current draw objects, in count or in order.
            if ((int)DisplayType < 6)
            {
                List<IntPtr> existingMenuItemBaseDataList;
                GetExistingBaseDataList(out existingMenuItemBaseDataList);

                List<IntPtr> newMenuItemBaseDataList;
                GetMenuItemBaseDataList(SymbolID, out newMenuItemBaseDataList);

                if (areSame(existingMenuItemBaseDataList, newMenuItemBaseDataList) == false)
                {
                    changesHappen = true;
                }
                else
                {
                    changesHappen = false;
                }
            }
            else
            {
                changesHappen = false;
            }

            return changesHappen;
        }

        public override Boolean Update(UpdateType updateType, int symbolID)
        {
            Boolean isItemChanged = false;

            // IDs from 0 to 15 are ignored, so they never trigger a check or a change.
            if (symbolID >= 0 && symbolID < 16)
            {
                return false;
            }

            if (symbolID == SymbolID)
            {
                // While rebuilding, updates for this object are ignored so the check does not run
                // on a list that is being replaced.
                if (IsRebuilding)
                {
                    return false;
                }

                // Check changes and fix if any
                isItemChanged = CheckSelf(symbolID, ObjectHistory);
            }
            else
            {
                // Propagate the message here
                Boolean found = false;

                foreach (SDCDrawBase childDraw in DrawList)
                {
                    // Separators, newlines, constant strings, methods and edit displays are not
                    // passed the update.
                    if (childDraw.DisplayType != menuItemDrawingStyles.mds_separator
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_newline
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_constString
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_method
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_edDisp)
                    {
                        // All children are visited even after one reports a change, because the
                        // bitwise OR does not short-circuit.
                        found |= childDraw.Update(updateType, symbolID);
                    }
                }

                isItemChanged = found;
            }

            return isItemChanged;
        }

        /// <summary>
        /// Update used for tables. Tables have special requirments.
        /// </summary>
        /// <param name="updateType">The type of update</param>
        /// <param name="symbolID">The caller symbol ID</param>
        /// <returns>True if changes are detected.</returns>
        public virtual Boolean UpdateTable(UpdateType updateType, int symbolID)
        {
            Boolean isItemChanged = false;

            if (symbolID >= 0 && symbolID < 16)
            {
                return false;
            }

            if (symbolID == SymbolID)
            {
                if (IsRebuilding)
                {
                    return false;
                }

                // Check changes and fix if any
                isItemChanged = CheckSelfForTable(symbolID);
            }
            else
            {
                SDCDrawLayout drawLayout;

                bool found = false;

                foreach (SDCDrawBase childDraw in DrawList)
                {
                    if (childDraw.DisplayType != menuItemDrawingStyles.mds_separator
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_newline
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_constString
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_method
                        && childDraw.DisplayType != menuItemDrawingStyles.mds_edDisp)
                    {
                        // Styles above 5 get the plain update; lower styles are layouts and take
                        // the table path so that nested tables are compared by list.
                        if ((int)childDraw.DisplayType > 5)
                        {
                            found |= childDraw.Update(updateType, symbolID);
                        }
                        else
                        {
                            drawLayout = childDraw as SDCDrawLayout;
                            if (drawLayout != null)
                            {
                                found |= drawLayout.UpdateTable(updateType, symbolID);
                            }
                        }
                    }
                }

                isItemChanged = found;
            }

            return isItemChanged;
        }

        public override void DeleteElement(uint symbolID)
        {
            if (SymbolID == symbolID)
            {
                // Deleting this object first deletes each child by its own ID, then raises the
                // delete event for this ID.
                foreach (SDCDrawBase childDraw in DrawList)
                {
                    childDraw.DeleteElement(childDraw.SymbolID);
                }

                TriggerDelete(symbolID);
                return;
            }

            foreach (SDCDrawBase childDraw in DrawList.ToList())
            {
                childDraw.DeleteElement(symbolID);

                // A matching child is removed from DrawList and the container asks for a rebuild
                // under its own ID.
                if (childDraw.SymbolID == symbolID)
                {
                    DrawList.Remove(childDraw);
                    TriggerRebuild((int)SymbolID);
                }
            }
        }
        #region Reclaiming the Unmanaged Resource

        /// <summary>
        /// Release all unmanaged and managed resources in this class.
        /// </summary>
        /// <param name="disposing">If true, all managed resources are released,
        /// if false, only unmanaged resources are released.</param>
        protected override void Dispose(bool disposing)
        {
            // Dropping the handlers keeps a disposed layout from raising rebuild events.
            e = null;

            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
}
