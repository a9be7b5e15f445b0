/*
 * Shows the child entries of an SDCDrawBase parent as rows in a paged grid and keeps each row in
 * step with its draw data object. GenerateSubItemList walks ParentNodeData.DrawList and passes
 * each entry, together with this grid, to SDCDynamicControlsBuilder.CreateDynamicControl. For each
 * item that AddItem accepts with a nonzero SymbolID, AddItem records the SymbolID-to-position
 * mapping in SDCDrawBaseDic and subscribes to the draw data's update, delete or rebuild events
 * according to its DisplayType. When one of those events fires, the helper finds the row through
 * the dictionary and then updates, removes or rebuilds it. RemoveItem detaches the handlers and
 * renumbers the dictionary so that lookups keep matching SDCItemList positions.
 */
using VALDENOR.SDCControls.Forms;
using VALDENOR.SDCControls.DrawBaseListItem;
using VALDENOR.SDCControls.DrawLayoutListItem;
using VALDENOR.Windows.Helper;
using SDCModule;
using SDCModule.SDCDrawClass;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MethodInvoker = VALDENOR.SDCControls.Forms.MethodInvoker;

namespace VALDENOR.SDCControls.BaseComponent
{
    public class ucSDCDrawBasePageGrid : ucSDCBasePageGrid<SDCDrawBaseListItem>
    {
        public ucSDCDrawBasePageGrid()
        {
            // The dictionary is created before any item can be added, because AddItem, RemoveItem
            // and RemoveAllItems use it without a null check.
            SDCDrawBaseDic = new Dictionary<uint, uint>();

            this.SuspendLayout();

            // The base grid calls these delegates to paint each row and to react when a row is
            // tapped.
            OnDrawItem = new OnDrawItemHandler(PageList_OnDrawItem);
            OnItemClicked = new OnItemClickedHandler(PageList_OnItemClicked);

            this.ResumeLayout();
            // On disposal the parent reference is dropped and every row is removed, which also
            // clears the SymbolID index.
            this.Disposed += new EventHandler(ucSDCRoundRectPageGrid_Disposed);
        }

        void ucSDCRoundRectPageGrid_Disposed(object sender, EventArgs e)
        {
            ParentNodeData = null;
            RemoveAllItems();
        }

        private SDCDrawBase _parentNodeData = null;
        public SDCDrawBase ParentNodeData
        {
            get { return _parentNodeData; }
            set { _parentNodeData = value; }
        }

        /// <summary>
        /// Maps each indexed row's SymbolID to its position in SDCItemList. Every add and remove
        /// must keep these positions equal to the real list positions, or GetListItem returns the
        /// wrong row.
        /// </summary>
        private Dictionary<UInt32, UInt32> _killBadCallbackRef = null;
        public Dictionary<UInt32, UInt32> SDCDrawBaseDic
        {
            get { return _killBadCallbackRef; }
            set { _killBadCallbackRef = value; }
        }

        /// <summary>
        /// Returns true when the builder reports success for at least one entry. It returns false
        /// when ParentNodeData or its DrawList is null, or when every entry fails.
        /// </summary>
        public virtual bool GenerateSubItemList()
        {
            bool result = false;

            this.SuspendLayout();

            if (ParentNodeData != null && ParentNodeData.DrawList != null)
            {
                foreach (SDCDrawBase item in ParentNodeData.DrawList)
                {
                    if (SDCDynamicControlsBuilder.CreateDynamicControl(this, item))
                    {
                        result = true;
                    }
                }
            }

            // TotalItemCount is reset from the list even when nothing was built, so the pager
            // matches the rows that are actually present.
            TotalItemCount = SDCItemList.Count;

            this.ResumeLayout();

            return result;
        }

        #region Add & Remove
        /// <summary>
        /// Returns true only when the base grid accepted the item and the item has draw data with a
        /// nonzero SymbolID. An item with null draw data or SymbolID 0 still stays in the list, but
        /// it is not indexed, gets no event handlers and the method returns false.
        /// </summary>
        public override bool AddItem(SDCDrawBaseListItem item)
        {
            bool result = false;

            if (base.AddItem(item))
            {
                // this means we added a child item not a top level
                if (item.ddDrawData != null && item.ddDrawData.SymbolID != 0)
                {
                    // The position stored is the last index, which assumes the base grid appended
                    // the item. For example, with 3 rows already present the new row is stored as
                    // 3. Dictionary.Add throws ArgumentException when the same SymbolID is added
                    // twice.
                    SDCDrawBaseDic.Add(item.ddDrawData.SymbolID, (uint)(SDCItemList.Count - 1));

                    RegisterDDDrawDataEvents(item.ddDrawData);

                    //only handle this one once
                    item.OnUpdatePageGrid -= new MethodInvoker(item_OnUpdatePageGrid);
                    item.OnUpdatePageGrid += new MethodInvoker(item_OnUpdatePageGrid);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the index the base grid reported. When that index is negative the item was not
        /// in the list, and nothing is detached or disposed.
        /// </summary>
        public override int RemoveItem(SDCDrawBaseListItem item)
        {
            int itemIndex = base.RemoveItem(item); //remove item from list

            if (itemIndex >= 0)
            {
                item.OnUpdatePageGrid -= new MethodInvoker(item_OnUpdatePageGrid);
                UnRegisterDDDrawDataEvents(item.ddDrawData);
                // Dictionary.Remove returns false instead of throwing when the SymbolID was never
                // indexed.
                SDCDrawBaseDic.Remove(item.ddDrawData.SymbolID);

                // now fix indexes
                // Walks SDCItemList from the removed position and stores each indexed entry's
                // current list position under its SymbolID.
                for (int i = itemIndex; i < SDCItemList.Count; i++)
                {
                    // Example: removing index 2 from 5 rows shifts the former rows 3 and 4 down to
                    // 2 and 3, and this loop writes 2 and 3 back under their SymbolIDs.
                    SDCDrawBaseListItem listEntry = SDCItemList[i];
                    if (listEntry.ddDrawData != null && SDCDrawBaseDic.ContainsKey(listEntry.ddDrawData.SymbolID))
                        SDCDrawBaseDic[listEntry.ddDrawData.SymbolID] = (uint)i;
                }

                // The row is disposed only after its handlers are detached and its index entry is
                // gone.
                item.Dispose();
            }
            return itemIndex;
        }

        public override void RemoveAllItems()
        {
            base.RemoveAllItems();
            SDCDrawBaseDic.Clear();
        }
        #endregion

        #region Update List
        /// <summary>
        /// Returns null when the grid is disposed, when symbolID is 0 or negative, when the symbol
        /// is not indexed, or when the stored position is not below the list count.
        /// </summary>
        protected SDCDrawBaseListItem GetListItem(Int32 symbolID)
        {
            SDCDrawBaseListItem result = null;

            if (IsDisposed == false)
            {
                if (symbolID > 0)
                {
                    if (SDCDrawBaseDic.ContainsKey((UInt32)symbolID))
                    {
                        if (SDCItemList.Count > SDCDrawBaseDic[(UInt32)symbolID])
                        {
                            result = SDCItemList[(int)SDCDrawBaseDic[(UInt32)symbolID]];
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false when no row is indexed under the symbol. Otherwise it returns the row's
        /// own Update result.
        /// </summary>
        protected bool UpdateListItem(SDCModule.UpdateType updateType, Int32 symbolID)
        {
            bool result = false;

            SDCDrawBaseListItem listItem = GetListItem(symbolID);
            if (listItem == null)
                return false;
            result = listItem.Update(updateType, symbolID);
            return result;
        }

        /// <summary>
        /// After removal the grid repaints only when the row's Index lies strictly between the
        /// current page's bounds. For example, with page 1 and 10 items per page a refresh happens
        /// for indices 11 to 19, but not for 10.
        /// </summary>
        protected void DeleteElement(Int32 symbolID)
        {
            SDCDrawBaseListItem deleteMe = GetListItem(symbolID);
            if (deleteMe == null)
                return;

            RemoveItem(deleteMe);
            if (deleteMe.Index > CurrentPageIndex * ItemsPerPage && deleteMe.Index < (CurrentPageIndex + 1) * ItemsPerPage)
                this.Refresh();

            deleteMe.Dispose();
            deleteMe = null;
        }

        /// <summary>
        /// Only rows that are SDCDrawLayoutListItem are rebuilt; any other row type is ignored.
        /// </summary>
        protected void RebuildListItem(Int32 symbolID)
        {
            SDCDrawLayoutListItem currentLayout = GetListItem(symbolID) as SDCDrawLayoutListItem;
            if (currentLayout == null)
                return;

            currentLayout.Rebuild();
        }
        #endregion

        #region Events
        /// <summary>
        /// The seventh argument is true only when the draw data is not read-only real-time and is
        /// neither an SDCDrawLayout nor an SDCDrawImage. The last argument is true when another row
        /// of the same height still fits below this one inside the control.
        /// </summary>
        void PageList_OnDrawItem(Graphics g, SDCDrawBaseListItem obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle,
               (obj.ddDrawData.IsReadOnlyRealTime() == false && !(obj.ddDrawData is SDCDrawLayout) && !(obj.ddDrawData is SDCDrawImage)),
                obj.Checked, obj.IsDynamic, (itemRect.Bottom <= this.Height - itemRect.Height));
        }

        /// <summary>
        /// Taps on disabled rows are ignored. Enabled rows get their tap handler called with a null
        /// sender and null arguments.
        /// </summary>
        protected virtual void PageList_OnItemClicked(SDCDrawBaseListItem obj)
        {
            if (obj.Enabled == false)
                return;
            obj.SDCListItem_Tapped(null, null);
        }

        /// <summary>
        /// Repaints the grid, then sends UPDATE_BOTH with symbol ID -1 to every row that is not
        /// disposed.
        /// </summary>
        public void item_OnUpdatePageGrid()
        {
            if (!IsDisposed)
            {
                this.Refresh();
                foreach (SDCDrawBaseListItem item in SDCItemList)
                    if (!item.IsDisposed)
                        item.Update(UpdateType.UPDATE_BOTH, -1);
            }
        }

        /// <summary>
        /// Group, window, image, tab, page, dialog, bitenum and grid types get rebuild and delete
        /// handlers. Scope, table, menu, var, enum, bit and edDisp get update and delete handlers.
        /// Method and constString get only a delete handler, and separator and any unlisted type
        /// get none.
        /// </summary>
        protected void RegisterDDDrawDataEvents(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            switch (ddDrawData.DisplayType)
            {
                case menuItemDrawingStyles.mds_group:
                case menuItemDrawingStyles.mds_window:
                case menuItemDrawingStyles.mds_image:
                case menuItemDrawingStyles.mds_tab:
                case menuItemDrawingStyles.mds_page:
                case menuItemDrawingStyles.mds_dialog:
                case menuItemDrawingStyles.mds_bitenum:
                case menuItemDrawingStyles.mds_grid:
                    RegisterRebuildEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_scope:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_table:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_menu:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_method:
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_var:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_enum:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_bit:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_edDisp:
                    RegisterUpdateEvent(ddDrawData);
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_constString:
                    RegisterDeleteElementEvent(ddDrawData);
                    break;
                case menuItemDrawingStyles.mds_separator:
                    break;
            }
        }

        /// <summary>
        /// All three handler kinds are detached whatever the DisplayType, because removing a
        /// delegate that was never attached leaves the event unchanged.
        /// </summary>
        protected void UnRegisterDDDrawDataEvents(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            UnRegisterDeleteElementEvent(ddDrawData);
            UnRegisterRebuildEvent(ddDrawData);
            UnRegisterUpdateEvent(ddDrawData);
        }

        #region Register UpdateEvent
        protected void RegisterUpdateEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            // Removing before adding leaves at most one copy of this handler on the event, even if
            // registration runs again for the same draw data.
            ddDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
            ddDrawData.SDCControlUpdateEvent += new SDCControlUpdateEventHandler(SDCUpdateHelper);
        }

        protected void UnRegisterUpdateEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            ddDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
        }

        /// <summary>
        /// Event handler for SDCControlUpdateEvent; its return value is the UpdateListItem result
        /// for the reported symbol.
        /// </summary>
        protected bool SDCUpdateHelper(SDCModule.UpdateType updateType, int symbolID)
        {
            return UpdateListItem(updateType, symbolID);
        }
        #endregion

        #region Register DeleteElement Event
        protected void RegisterDeleteElementEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || IsDisposed)
                return;
            //add the delete element delegate for each one
            ddDrawData.SDCControlDeleteElementEvent -= new SDCControlDeleteElementEventHandler(SDCDeleteElementHelper);
            // As with the update event, the preceding removal keeps the delete handler attached
            // only once.
            ddDrawData.SDCControlDeleteElementEvent += new SDCControlDeleteElementEventHandler(SDCDeleteElementHelper);
        }

        protected void UnRegisterDeleteElementEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            ddDrawData.SDCControlDeleteElementEvent -= new SDCControlDeleteElementEventHandler(SDCDeleteElementHelper);
        }

        /// <summary>
        /// The symbol ID is converted to Int32. A value above Int32.MaxValue becomes negative, and
        /// GetListItem then returns null, so nothing is deleted.
        /// </summary>
        protected void SDCDeleteElementHelper(UInt32 symbolID)
        {
            DeleteElement((Int32)symbolID);
        }
        #endregion

        #region Register Rebuild Event
        protected void RegisterRebuildEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            // Only SDCDrawLayout instances expose the rebuild event, so other draw types are
            // skipped silently.
            SDCDrawLayout currentLayout = ddDrawData as SDCDrawLayout;
            if(currentLayout != null)
            {
                currentLayout.SDCContainerRebuildEvent -= new SDCContainerRebuildEventHandler(SDCRebuildHelper);
                currentLayout.SDCContainerRebuildEvent += new SDCContainerRebuildEventHandler(SDCRebuildHelper);
            }
        }

        protected void UnRegisterRebuildEvent(SDCDrawBase ddDrawData)
        {
            if (ddDrawData == null || ddDrawData.IsDisposed)
                return;

            // Mirrors RegisterRebuildEvent: the handler is detached only when the draw data is an
            // SDCDrawLayout.
            SDCDrawLayout currentLayout = ddDrawData as SDCDrawLayout;
            if (currentLayout != null)
            {
                currentLayout.SDCContainerRebuildEvent -= new SDCContainerRebuildEventHandler(SDCRebuildHelper);
            }
        }

        public void SDCRebuildHelper(Int32 symbolID)
        {
            // Control.Invoke runs the rebuild on the grid's UI thread and blocks the thread that
            // raised the event until the rebuild finishes.
            this.Invoke((MethodInvoker)delegate()
            {
                RebuildListItem(symbolID);
            }
            );
        }
        #endregion
        #endregion
    }
}
