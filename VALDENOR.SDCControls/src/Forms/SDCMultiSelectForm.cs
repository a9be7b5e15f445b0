/*
 * Edits a multi-select value as a list of check boxes, either for a variable whose edit control is
 * a check combo or for a single bit. Each constructor records its source and wires the title, back
 * and menu events of the check box control. InitialForm must then be called to build the rows, and
 * its result tells the caller whether anything is shown. The menu's OK entry writes the checked
 * state back through OKTapped, which rebuilds the list when the loop warning is declined or the
 * variable rejects the value. Read-only forms close with Cancel instead of writing.
 */
using System;
using System.Collections.Generic;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using SDCModule;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms {
    /// <summary>
    /// Display multi select form.
    /// </summary>
    public class SDCMultiSelectForm : SDCVariableBaseForm {
        /// <summary>
        /// Check box list that holds the rows and the title bar; Title forwards to it.
        /// </summary>
        protected SDCCheckBox subItemListBox;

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
        /// Constructor if the type is variable.
        /// </summary>
        /// <param name="variableData"></param>
        /// <param name="isReadOnly"></param>
        public SDCMultiSelectForm(SDCVariable variableData, bool isReadOnly) {
            // mainVariable and isReadOnly are base-class fields; because bitData is left unset,
            // GenerateCheckItemList and OKTapped take the variable path.
            this.mainVariable = variableData;
            this.isReadOnly = isReadOnly;

            subItemListBox = new SDCCheckBox();
            subItemListBox.IsReadOnly = this.isReadOnly;

            subItemListBox.Parent = this;

            subItemListBox.OnTitleTapped += new EventHandler(subItemListBox_OnTitleTapped);
            subItemListBox.OnBackTapped += new EventHandler(subItemListBox_OnBackTapped);
            subItemListBox.OnMenuTapped += new EventHandler(subItemListBox_OnMenuTapped);
        }

        /// <summary>
        /// Constructor if the type is bit.
        /// </summary>
        /// <param name="drawBit"></param>
        public SDCMultiSelectForm(SDCDrawBit drawBit) {
            this.bitData = drawBit;
            this.isReadOnly = false;//Bit data is always editting.
            // Bit forms are marked for immediate commit in the base class, while variable forms
            // are not.
            IsImmediateCommit = true;

            subItemListBox = new SDCCheckBox();
            subItemListBox.IsReadOnly = this.isReadOnly;

            subItemListBox.Parent = this;

            subItemListBox.OnTitleTapped += new EventHandler(subItemListBox_OnTitleTapped);
            subItemListBox.OnBackTapped += new EventHandler(subItemListBox_OnBackTapped);
            subItemListBox.OnMenuTapped += new EventHandler(subItemListBox_OnMenuTapped);
        }
        #endregion

        #region Events
        /// <summary>
        /// Form initilling.
        /// </summary>
        /// <returns></returns>
        public override bool InitialForm() {
            bool hasData = false;

            this.SuspendLayout();

            // Rows are built only when the base initialisation succeeds; otherwise this returns
            // false and the list stays empty.
            if (base.InitialForm()) {
                //have main variable or bit.
                hasData = GenerateCheckItemList();
            }

            this.ResumeLayout();

            return hasData;
        }

        private void subItemListBox_OnTitleTapped(object sender, EventArgs e) {
            TitleBarTapped(this);
        }

        private void subItemListBox_OnBackTapped(object sender, EventArgs e) {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        private void subItemListBox_OnMenuTapped(object sender, EventArgs e) {
            List<PopMenuItem> menuList = new List<PopMenuItem>();
            menuList.Add(new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus));
            menuList.Add(new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus));
            menuList.Add(new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, (int)FunctionCode.StandardSource));
            // Help is offered only when the base class has marked help as visible.
            if (this.helpVisible)
                menuList.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, (int)FunctionCode.Help));

            menuList.Add(new PopMenuItem("Menu_OK", ImagesManager.Control.Menu.OK, (int)FunctionCode.OK));

            MenuForm.Entity.Initial(menuList);
            // The menu is modeless, so the choice arrives later through this callback; a false
            // result means the menu was dismissed and nothing runs.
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
                        case (int)FunctionCode.Help:
                            // Variable help is used when both a variable and a bit are set.
                            if (mainVariable != null)
                                HelpTapped(mainVariable.Help, mainVariable.Label);
                            else if (bitData != null)
                                HelpTapped(bitData.GetHelp(), bitData.GetLabel());
                            break;
                        case (int)FunctionCode.OK:
                            this.OKTapped();
                            break;
                        default:
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }
        #endregion

        #region Internal utility methods
        /// <summary>
        /// Geneate checkbox list.
        /// </summary>
        /// <returns></returns>
        protected bool GenerateCheckItemList() {
            bool hasSubItem = false;

            // Variables with any other edit control type produce no rows, and the method returns
            // false.
            if (mainVariable != null && mainVariable.EditControlType == VariableEditControlType.chkComboType) {
                //It is a multi select variable.
                UInt32 currentValue;
                List<EnumData> enumList = null;
                // The enum list is given to the control before the rows are generated from
                // currentValue; if the read does not succeed, no rows are shown.
                if (mainVariable.GetCheckBoxValue(out enumList, out currentValue) == RETURNCODE.SUCCESS) {
                    this.subItemListBox.CheckItemList = enumList;
                    hasSubItem = subItemListBox.GenerateCheckItemList(currentValue);
                }
            }
            else if (bitData != null) {
                hasSubItem = subItemListBox.GenerateCheckItem(bitData);
            }

            return hasSubItem;
        }

        /// <summary>
        /// Undo changes to variables.
        /// </summary>
        protected void UndoChanges() {
            //Undo changes to variables.
            subItemListBox.Controls.Clear();
            // The controls are cleared first so that InitialForm does not add a second set of
            // rows. The rebuild reads the value again from the variable or bit, which drops the
            // user's unsaved checks.
            InitialForm();
        }

        protected override void OKTapped() {
            // Read-only forms write nothing and close with Cancel.
            if (!isReadOnly) {
                // If the user declines the loop warning, nothing is written and the list is
                // rebuilt.
                if (LoopWarningConfirm()) {

                    if (mainVariable != null) {
                        UInt32 checkedValue = subItemListBox.GetCheckItemsValue();
                        // The checked rows are combined into one UInt32. Any nonzero result counts
                        // as a failure: the error is reported, the rows are rebuilt, and
                        // base.OKTapped is not called.
                        int result = mainVariable.SetCheckBoxValue(checkedValue);

                        if (result != 0) {
                            NotifySetValueFailed(result);
                            UndoChanges();
                        }
                        else {
                            base.OKTapped();
                        }
                    }
                    else if (bitData != null) {
                        bool checkedValue = subItemListBox.GetCheckItemValue();
                        // Bit writes return no result, so base.OKTapped always follows.
                        bitData.WriteValue(checkedValue);
                        base.OKTapped();
                    }
                }
                else
                    UndoChanges();
            }
            else {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }
        }

        #endregion

        #region Clean up
        protected override void Dispose(bool disposing) {
            // The references are cleared before the base class disposes.
            mainVariable = null;
            bitData = null;
            base.Dispose(disposing);
        }
        #endregion
    }
}
