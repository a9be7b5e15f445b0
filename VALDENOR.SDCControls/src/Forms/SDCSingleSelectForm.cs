/*
 * A form that edits a variable by choosing one option from a list, shown through a combo box
 * control that also raises the title, back and menu taps. InitialForm runs the base setup, then
 * asks the variable for its options and current choice and hands them to the combo box to build
 * radio items. OK writes the chosen option back to the variable. If the write fails or the loop
 * warning is refused, the form clears its items and rebuilds them from the variable. The menu
 * opens the shared menu form and sends the chosen function code to the matching handler.
 */
using System;
using System.Collections.Generic;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.Resources.Strings;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCSingleSelectForm : SDCVariableBaseForm
    {
        protected SDCComboBox comboBox;
        protected List<EnumData> RadioItemList;

        /// <summary>
        /// The title lives on the combo box, so reading or setting it here goes straight to that
        /// control.
        /// </summary>
        public override string Title
        {
            get { return comboBox.Title; }
            set { comboBox.Title = value; }
        }

        /// <summary>
        /// Only the combo box and its tap handlers are set up here; the radio items are built
        /// later, when InitialForm is called.
        /// </summary>
        public SDCSingleSelectForm(SDCVariable variableData, bool isReadOnly)
            : base()
        {
            this.mainVariable = variableData;
            this.isReadOnly = isReadOnly;
            this.comboBox = new SDCComboBox();
            this.comboBox.Parent = this;
            this.comboBox.OnTitleTapped += comboBox_OnTitleTapped;
            this.comboBox.OnBackTapped += comboBox_OnBackTapped;
            this.comboBox.OnMenuTapped += comboBox_OnMenuTapped;
        }

        public override bool InitialForm()
        {
            bool RetVal = false;
            // Layout is suspended while the radio items are added, so the form lays out once when
            // it resumes.
            this.SuspendLayout();

            // The radio list is built only after the base setup succeeds; otherwise the method
            // returns false and no items are added.
            if (base.InitialForm())
            {
                RetVal = GenerateRadioList();
            }

            this.ResumeLayout();
            return RetVal;
        }

        void comboBox_OnTitleTapped(object sender, EventArgs e)
        {
            this.TitleBarTapped(this);
        }

        void comboBox_OnBackTapped(object sender, EventArgs e)
        {
            // Back closes the form as cancelled and writes nothing to the variable.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        void comboBox_OnMenuTapped(object sender, EventArgs e)
        {
            #region Init PopMenu	  

            List<PopMenuItem> PopMenuList = new List<PopMenuItem>()
			    {
				    new PopMenuItem("Menu_HART_CommStatus",ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus),
				    new PopMenuItem("Menu_HART_DeviceStatus",ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus),
				    new PopMenuItem("Menu_HART_RefValue",ImagesManager.Control.Menu.SDC_Ref,(int)FunctionCode.StandardSource),
			    };
            // The help entry appears only when help is visible, and OK is always added last.
            if (this.helpVisible)
                PopMenuList.Add(new PopMenuItem("Menu_HART_Help", ImagesManager.Control.Menu.SDC_Help, (int)FunctionCode.Help));
            PopMenuList.Add(new PopMenuItem("Menu_OK", ImagesManager.Control.Menu.OK, (int)FunctionCode.OK));

            MenuForm.Entity.Initial(PopMenuList);
            #endregion

            #region Execute Menu Method

            // The menu form is shared, so this assignment replaces any earlier callback. A false
            // result means the menu closed with no choice, and a code not listed below is ignored.
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case (int)FunctionCode.CommStatus: CommStatusTapped(); break;
                        case (int)FunctionCode.DeviceStatus: DeviceStatusTapped(); break;
                        case (int)FunctionCode.StandardSource: StandardSourceTapped(); break;
                        case (int)FunctionCode.Help:
                            // Help text comes from the variable when there is one, otherwise from
                            // the bit data; if both are null, nothing is shown.
                            if (this.mainVariable != null)
                                this.HelpTapped(this.mainVariable.Help, this.mainVariable.Label);
                            else if (this.bitData != null)
                                this.HelpTapped(this.bitData.GetHelp(), this.bitData.GetLabel());
                            break;
                        case (int)FunctionCode.OK: OKTapped(); break;
                    }
                }
            };
            MenuForm.Entity.Show();
            #endregion
        }

        protected bool GenerateRadioList()
        {
            bool RetValue = false;
            // Only variables edited through a combo box get a list; for any other variable, or a
            // null one, this returns false.
            if (this.mainVariable != null && this.mainVariable.EditControlType == VariableEditControlType.comboBoxType)
            {
                string CurrentSelectString;

                // The option list is filled through the out parameter, so it holds the options the
                // radio items were built from.
                if (this.mainVariable.GetComboBoxValue(out this.RadioItemList, out CurrentSelectString) == RETURNCODE.SUCCESS)
                {
                    RetValue = this.comboBox.GenerateRadioList(RadioItemList, CurrentSelectString);
                }
            }

            return RetValue;
        }

        /// <summary>
        /// Undo All Changes on Screen
        /// </summary>
        protected void UndoChanges()
        {
            // Removing the items and running InitialForm again rebuilds the list from the
            // variable's current value, which throws away the user's unsaved choice.
            this.comboBox.Controls.Clear();
            this.InitialForm();
        }

        protected override void OKTapped()
        {
            if (this.LoopWarningConfirm())
            {
                int _value = comboBox.GetRadioItemsValue();
                if (_value != -1)    // _value=-1, no change, besides non EditValue variable can directly OK without change.
                {
                    // The index taken from the radio items is passed to the variable as an
                    // unsigned value; -1 never reaches this point.
                    int ret = this.mainVariable.SetComboBoxValue((uint)_value);
                    if (ret != (int)RETURNCODE.SUCCESS)
                    {
                        NotifySetValueFailed(ret);
                        this.UndoChanges();
                        return;//Should not DialogResult=OK, else Menu OKTapped will go ok.
                    }
                    else
                        base.OKTapped();
                }
                else
                    base.OKTapped();
            }
            else
                this.UndoChanges();
        }

        protected override void Dispose(bool disposing)
        {
            // The form drops its reference to the variable before the base class disposes the
            // rest.
            this.mainVariable = null;
            base.Dispose(disposing);
        }
    }
}
