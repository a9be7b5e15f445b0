/*
 * Shows the variables of one write-as-one group in the group's display order. Each row gives a
 * label and its current display value, and a one-second timer keeps the rows current. The public
 * constructor builds the list through the protected one, wraps the group id and creates the timer;
 * InitialForm then fills the rows and binds the row click and draw handlers, and OnLoad starts the
 * timer. Tapping a row pauses the timer, opens the variable's edit form and highlights rows whose
 * values have changed. Back cancels every pending change before closing, and the menu's Commit
 * entry passes the changes to the base form.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using SDCModule;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms {
    /// <summary>
    /// WriteAsOneForm is for showing a bunch of variables in a certain display order.
    /// </summary>
    public class SDCWriteAsOneForm : SDCBaseForm {
        /// <summary>
        /// Page grid holding one row per variable; each row's Tag is its SDCVariable.
        /// </summary>
        protected ucSDCBasePageGrid<SDCListItemData> subItemListBox;
        protected SDCWAO waoData;
        /// <summary>
        /// Back color of the first row created, restored on rows whose value is unchanged; it stays
        /// Color.Empty until a row is added.
        /// </summary>
        protected Color originalColor;
        /// <summary>
        /// Fires once a second while the form is open to refresh every row; the protected
        /// constructor on its own leaves it null.
        /// </summary>
        protected System.Windows.Forms.Timer updateTimer;

        public override string Title {
            get {
                return subItemListBox.Title;
            }
            set {
                subItemListBox.Title = value;
            }
        }

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        protected SDCWriteAsOneForm() {
            this.SuspendLayout();

            subItemListBox = new ucSDCBasePageGrid<SDCListItemData>();
            subItemListBox.Parent = this;
            subItemListBox.OnTitleTapped += new EventHandler(subItemListBox_OnTitleTapped);
            subItemListBox.OnBackTapped += new EventHandler(subItemListBox_OnBackTapped);
            subItemListBox.OnMenuTapped += new EventHandler(subItemListBox_OnMenuTapped);

            // Default title, which can be changed later through Title.
            Title = "Write As One Form";

            this.ResumeLayout(false);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="waoID"></param>
        public SDCWriteAsOneForm(UInt32 waoID) : this() {
            // Only the group id is stored here; the display list is read when InitialForm runs.
            waoData = new SDCWAO(waoID);

            updateTimer = new System.Windows.Forms.Timer();
            // The interval is in milliseconds, so UpdateForm runs about once a second after OnLoad
            // enables the timer.
            updateTimer.Interval = 1000;
            updateTimer.Tick += new EventHandler(OnTimer);
        }

        #endregion

        #region Events

        private void subItemListBox_OnTitleTapped(object sender, EventArgs e) {
            TitleBarTapped(this);
        }

        private void subItemListBox_OnBackTapped(object sender, EventArgs e) {
            //Undo changes to variables.
            if (subItemListBox.SDCItemList.Count > 0) {
                SDCVariable variable;
                foreach (SDCListItemData item in subItemListBox.SDCItemList) {
                    if (item.Tag is SDCVariable) {
                        variable = item.Tag as SDCVariable;

                        // Each variable with a pending edit is rolled back before the form closes
                        // with Cancel.
                        if (variable.IsValueChanged()) {
                            variable.CancelChange();
                        }

                        variable = null;
                    }
                }
            }

            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void subItemListBox_OnMenuTapped(object sender, EventArgs e) {
            List<PopMenuItem> menuList = new List<PopMenuItem>();
            menuList.Add(new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus));
            menuList.Add(new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus));
            menuList.Add(new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, (int)FunctionCode.StandardSource));
            menuList.Add(new PopMenuItem("Menu_HART_Commit", ImagesManager.Control.Menu.OK, (int)FunctionCode.Commit));

            MenuForm.Entity.Initial(menuList);
            // The menu is modeless, so the chosen function arrives later through this callback and
            // is ignored when the menu was dismissed.
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result) {
                if (result) {
                    switch ((entity as MenuForm).FuncCode) {
                        case (int)FunctionCode.CommStatus:
                            this.CommStatusTapped();
                            break;
                        case (int)FunctionCode.DeviceStatus:
                            this.DeviceStatusTapped();
                            break;
                        case (int)FunctionCode.StandardSource:
                            this.StandardSourceTapped();
                            break;
                        // Committing the edited variables is handled by the base form.
                        case (int)FunctionCode.Commit:
                            this.CommitTapped();
                            break;
                        default:
                            break;
                    }
                }
            };

            MenuForm.Entity.Show();
        }

        #endregion Events

        #region Overridden methods

        protected override void OnLoad(EventArgs e) {
            // The timer starts only when the form loads, so InitialForm should have built the rows
            // by then for the first tick to show anything.
            updateTimer.Enabled = true;
            base.OnLoad(e);
        }

        protected void OnTimer(object sender, EventArgs e) {
            UpdateForm();
        }

        #endregion Overridden methods

        #region Public methods

        public virtual bool InitialForm() {
            this.SuspendLayout();

            bool hasData = false;

            //Get data from SDCModule.
            if (waoData != null) {
                // Without group data no rows are built and this returns false, but the handlers
                // below are still bound.
                hasData = GenerateSubItemList();
            }

            //Bind events.
            subItemListBox.OnItemClicked = new ucGenericPageGrid<SDCListItemData, SDCListItemData>.OnItemClickedHandler(WaoItem_Tapped);
            subItemListBox.OnDrawItem = new ucGenericPageGrid<SDCListItemData, SDCListItemData>.OnDrawItemHandler(PageList_OnDrawItem);

            this.ResumeLayout();

            return hasData;
        }

        private void PageList_OnDrawItem(System.Drawing.Graphics g, SDCListItemData obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush) {
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle, true, obj.Checked, obj.IsDynamic, (itemRect.Bottom <= this.Height - itemRect.Height));
        }
        #endregion

        #region Internal utility methods

        protected bool GenerateSubItemList() {
            bool hasSubItem = false;

            // activeVariables is cleared first so that calling this again does not keep pointers from an
            // earlier build.
            activeVariables.Clear();

            List<IntPtr> displayList;
            // If the display list cannot be read, no rows are added and the result is false.
            if (waoData.GetWAODisplayList(out displayList) == RETURNCODE.SUCCESS) {
                SDCVariable temp = null;
                SDCListItemData subItem = null;
                int index = 0;

                foreach (var varptr in displayList) {
                    temp = new SDCVariable(varptr);
                    // A pointer whose variable fails to initialise is skipped entirely: it gets no
                    // row and no entry in activeVariables.
                    if (temp.InitialVariable() == RETURNCODE.SUCCESS) {
                        activeVariables.Add(varptr);

                        subItem = GenerateSubItem(temp);

                        if (subItem != null) {
                            // Color.Empty means no row has been seen yet, so only the first row's
                            // default back color is kept.
                            if (originalColor.IsEmpty) {
                                originalColor = subItem.BackColor;
                            }

                            subItemListBox.AddItem(subItem);
                            index++;
                            // One row added is enough to report that the form has data.
                            hasSubItem = true;
                        }
                    }
                }
            }

            return hasSubItem;
        }

        protected SDCListItemData GenerateSubItem(SDCVariable itemData) {
            SDCListItemData item = new SDCListItemData();

            if (item != null) {
                item.HeadText = itemData.Label;
                // TailText holds the formatted value; UpdateForm and WaoItem_Tapped rewrite it
                // later.
                item.TailText = itemData.GetDisplayValue();
                item.Tag = itemData;
            }

            return item;
        }
        #endregion

        #region Event methods

        /// <summary>
        /// OnItemTapped event handler.
        /// Popups variable editing form.
        /// </summary>
        /// <param name="item">The item tapped.</param>
        protected void WaoItem_Tapped(SDCListItemData item) {
            // The timer and the list are paused while the edit form is open, so no tick or second
            // tap touches the rows during the edit.
            updateTimer.Enabled = false;
            subItemListBox.Enabled = false;

            if (item.Tag != null && item.Tag is SDCVariable) {
                SDCVariable itemData = item.Tag as SDCVariable;

                // The edit form works on the raw variable pointer, and only an OK result refreshes
                // this row and the others.
                if (SDCVariableBaseForm.RunVariableEditForm(itemData.hCVarPtr, false, false) == System.Windows.Forms.DialogResult.OK) {
                    item.TailText = itemData.GetDisplayValue();

                    if (itemData.IsValueChanged()) {
                        // Rows with a changed value are highlighted, and the others go back to the
                        // first row's color.
                        item.BackColor = SDCControlResourceManager.HighlightColor;
                    }
                    else {
                        item.BackColor = originalColor;
                    }

                    UpdateForm();
                }
            }

            subItemListBox.Enabled = true;
            // This runs whether or not the edit was confirmed, so the row is redrawn and the timer
            // resumes in every case.
            item.TriggerOnUpdateListItem();
            updateTimer.Enabled = true;
        }
        #endregion Event Methods

        #region Update and Clean up

        /// <summary>
        /// Updates all variables, then refreshes the form.
        /// </summary>
        protected void UpdateForm() {
            SDCVariable itemData = null;

            // Rows whose Tag is not an SDCVariable are left as they are.
            foreach (SDCListItemData item in subItemListBox.SDCItemList) {
                if (item.Tag is SDCVariable) {
                    itemData = (SDCVariable)item.Tag;
                    item.TailText = itemData.GetDisplayValue();

                    if (itemData.IsValueChanged()) {
                        item.BackColor = SDCControlResourceManager.HighlightColor;
                    }
                    else {
                        item.BackColor = originalColor;
                    }
                }
            }

            // The whole form is repainted after all rows are updated.
            this.Refresh();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e) {
            // The timer is stopped before closing so that no tick updates the rows of a closing
            // form.
            updateTimer.Enabled = false;
            base.OnClosing(e);
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                waoData = null;

                // The timer is null when the form was built through the protected constructor
                // alone.
                if (updateTimer != null) {
                    updateTimer.Enabled = false;
                    updateTimer.Dispose();
                    updateTimer = null;
                }
            }

            base.Dispose(disposing);
        }
        #endregion Update and Clean up
    }
}
