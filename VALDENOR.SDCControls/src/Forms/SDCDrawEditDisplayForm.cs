/*
 * Shows an edit-display draw object as a paged list. The constructor hides the base form's title,
 * display and buttons, puts a ucSDCBasePageGrid in their place and forwards its taps to the base
 * handlers. It also subscribes to the update event of mainDrawData, and Dispose removes that
 * handler again. InitialForm must run before anything shows: it fills the grid with the edit
 * variables first, as enabled entries, and then the display variables, as disabled ones. Update
 * and Item_Tapped later refresh each entry's value from the SDCVariable it holds in Tag.
 */
using System;
using System.Collections.Generic;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.BaseComponent;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// An edit-display item: its edit variables, which open their editor when tapped, followed by
    /// its display variables, shown only.
    /// </summary>
    public class SDCDrawEditDisplayForm : SDCDrawBaseUpdateDisplayForm
    {
        protected ucSDCBasePageGrid<SDCListItemData> itemList = null;
        protected SDCDrawEditDisplay editDisplay = null;

        /// <summary>
        /// Title goes to the grid's title bar because the base title label stays hidden.
        /// </summary>
        public override string Title
        {
            get { return itemList.Title; }
            set { itemList.Title = value; }
        }

        public SDCDrawEditDisplayForm(SDCDrawEditDisplay ddData)
            : base(ddData)
        {
            editDisplay = ddData;
            this.SuspendLayout();
            lblTitle.Visible = lblDisplay.Visible = btnBack.Visible = btnMenu.Visible = false;
            itemList = new ucSDCBasePageGrid<SDCListItemData>();
            itemList.Parent = this;
            itemList.OnDrawItem = PageList_OnDrawItem;
            itemList.OnItemClicked = Item_Tapped;
            itemList.OnTitleTapped += new EventHandler(lblTitle_Tapped);
            itemList.OnBackTapped += new EventHandler(btnBack_Tapped);
            itemList.OnMenuTapped += new EventHandler(btnMenu_Tapped);
            // Dispose removes this handler with a new delegate for the same method and instance;
            // such delegates compare equal, so the removal matches this subscription.
            if (mainDrawData != null)
            {
                mainDrawData.SDCControlUpdateEvent += new SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// False when the item is missing or has no variable to show.
        /// </summary>
        public override bool InitialForm()
        {
            List<IntPtr> list;

            // When base.InitialForm fails, the form stops before it clears or fills anything.
            if (editDisplay == null || !base.InitialForm())
            {
                return false;
            }
            // Clearing both lists first keeps a second InitialForm call from doubling the entries.
            itemList.RemoveAllItems();
            activeVariables.Clear();
            // A failed or null list is skipped, so an item without edit variables can still show
            // its display variables.
            if (editDisplay.GetEditList(out list) == RETURNCODE.SUCCESS && list != null)
            {
                AddVariables(list, true);
            }
            if (editDisplay.GetDisplayList(out list) == RETURNCODE.SUCCESS && list != null)
            {
                AddVariables(list, false);
            }
            // For example, two edit variables and one display variable that initialize give three
            // entries: indexes 0 and 1 are enabled and index 2 is disabled. With no entries the
            // result is false.
            return itemList.SDCItemList.Count > 0;
        }

        protected void AddVariables(List<IntPtr> variables, bool isEditable)
        {
            foreach (IntPtr variablePtr in variables)
            {
                SDCVariable variable = new SDCVariable(variablePtr);
                // A variable that fails to initialize is left out of both the grid and
                // activeVariables.
                if (variable.InitialVariable() != RETURNCODE.SUCCESS)
                {
                    continue;
                }
                SDCListItemData item = new SDCListItemData();
                item.HeadText = variable.Label;
                item.TailText = variable.GetDisplayValue();
                item.Help = variable.Help;
                item.Tag = variable;
                item.Enabled = isEditable;
                activeVariables.Add(variablePtr);
                itemList.AddItem(item);
            }
        }

        protected override bool Update(UpdateType updateType, int symbolID)
        {
            if (updateType == UpdateType.UPDATE_ONE_VALUE || updateType == UpdateType.UPDATE_BOTH)
            {
                // Every entry is reread, whatever symbolID names.
                foreach (SDCListItemData item in itemList.SDCItemList)
                {
                    SDCVariable variable = item.Tag as SDCVariable;
                    if (variable != null)
                    {
                        item.TailText = variable.GetDisplayValue();
                    }
                }
            }
            return false;
        }

        private void Item_Tapped(SDCListItemData item)
        {
            SDCVariable variable = item.Tag as SDCVariable;
            // Display-only entries are disabled, so tapping them does nothing.
            if (!item.Enabled || variable == null)
            {
                return;
            }
            // The edit-display commits its changes in its post-edit actions, not each variable.
            if (SDCVariableBaseForm.RunVariableEditForm(variable.hCVarPtr, false, false) == System.Windows.Forms.DialogResult.OK)
            {
                // Only an OK result refreshes the value; on any other result the entry keeps its
                // old text.
                item.TailText = variable.GetDisplayValue();
            }
        }

        private void PageList_OnDrawItem(System.Drawing.Graphics g, SDCListItemData obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush)
        {
            // The last argument is true while one more row height fits below this row: in a grid
            // 800 high with rows 100 high, a row ending at 600 passes true and a row ending at 750
            // passes false.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle,
                obj.Enabled, obj.Checked, obj.IsDynamic, (itemRect.Bottom <= itemList.Height - itemRect.Height));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && mainDrawData != null)
            {
                mainDrawData.SDCControlUpdateEvent -= new SDCControlUpdateEventHandler(SDCUpdateHelper);
            }
            base.Dispose(disposing);
        }
    }
}
