/*
 * Base for modal forms that edit one device variable or one bit, holding whichever of the two a
 * subclass was given. The static RunVariableEditForm wraps a native variable pointer and picks a
 * concrete subclass by edit-control and data type. It runs the pre-edit actions and InitialForm,
 * then shows the form modally. Subclasses call OKTapped to run post-edit actions and return OK,
 * LoopWarningConfirm to ask for confirmation, and NotifySetValueFailed to report an error code.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.SDCControls.BaseComponent;
using SDCModule;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCVariableBaseForm : SDCBaseForm
    {
        /// <summary>
        /// Set by RunVariableEditForm from its caller's argument; this class only stores it.
        /// </summary>
        public bool IsImmediateCommit { get; set; }
        protected SDCVariable mainVariable = null;
        protected SDCDrawBit bitData = null;
        protected bool isReadOnly = false;
        protected bool helpVisible = false;

        protected SDCVariableBaseForm()
        {

        }

        /// <summary>
        /// The variable takes precedence over bit data for the title, and help is shown when either
        /// source has non-empty help. It returns false when neither is set, which keeps
        /// RunVariableEditForm from showing the form.
        /// </summary>
        public virtual bool InitialForm()
        {
            bool ret = false;
            if (mainVariable != null)
            {
                this.Title = mainVariable.Label;
                if ((mainVariable != null && !string.IsNullOrEmpty(mainVariable.Help)) || (bitData != null && !string.IsNullOrEmpty(bitData.GetHelp())))
                    helpVisible = true;
                else
                    helpVisible = false;

                ret = true;
            }
            else if (bitData != null)
            {
                this.Title = bitData.GetLabel();
                if ((mainVariable != null && !string.IsNullOrEmpty(mainVariable.Help)) || (bitData != null && !string.IsNullOrEmpty(bitData.GetHelp())))
                    helpVisible = true;
                else
                    helpVisible = false;

                ret = true;
            }
            return ret;
        }

        protected virtual void OKTapped()
        {
            // The form is disabled before the post-edit actions run, and DialogResult becomes OK
            // even when neither data object is available.
            if (mainVariable != null)
            {
                this.Enabled = false;
                mainVariable.DoPostEditActions();
            }
            else if (bitData != null && !bitData.IsDisposed)
            {
                this.Enabled = false;
                bitData.DoPostEditActions();
            }
            this.DialogResult = DialogResult.OK;
        }

        protected bool LoopWarningConfirm()
        {
            // Returns true unless the variable or bit is a loop-warning item and the user leaves
            // the warning without OK.
            bool ret = true;
            if ((mainVariable != null && mainVariable.IsLoopWarningVariable()) || (bitData != null && bitData.IsLoopWarningVariable()))
            {
                using (SDCMessageForm messageForm=new SDCMessageForm())
                {
                    messageForm.Title = StringsManager.GetString("SDC_LoopWarning_Title");
                    messageForm.Message = StringsManager.GetString("SDC_LoopWarning_Title_Message");
                    messageForm.ShowDialog();

                    if (messageForm.DialogResult == DialogResult.OK)
                    {
                        ret = true;
                    }
                    else
                    {
                        ret = false;
                    }
                }
                
            }
            return ret;
        }

        protected void NotifySetValueFailed(int errorCode)
        {
            using (SDCMessageForm messageForm=new SDCMessageForm())
            {
                messageForm.Title = StringsManager.GetString("SDC_Variable_Invalid_Input_Title");
                // The message text is looked up from the error code.
                messageForm.Message = SDCControlResourceManager.GetSDC625APPErrorString(errorCode);
                messageForm.ShowDialog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the references are dropped; the variable and bit data are not disposed
                // here.
                mainVariable = null;
                bitData = null;
            }
            base.Dispose(disposing);
        }

        public static DialogResult RunVariableEditForm(IntPtr variableBaseData, bool isFormReadOnly, bool isImmediateCommit)
        {
            SDCVariable variable = new SDCVariable(variableBaseData);
            SDCVariableBaseForm form = null;
            // Any failure (initialisation, no matching form, pre-edit actions or InitialForm)
            // leaves the result as Cancel. InitialForm runs only after the pre-edit actions
            // succeed, and the form is disposed whether or not it was shown.
            DialogResult ret = DialogResult.Cancel;
            if (variable != null)
            {
                if (variable.InitialVariable() == RETURNCODE.SUCCESS)
                {
                    form = SDCVariableBaseForm.GetVariableEditForm(variable, isFormReadOnly);
                    if (form != null)
                    {
                        form.IsImmediateCommit = isImmediateCommit;
                        if (form.mainVariable.DoPreEditActions() == RETURNCODE.SUCCESS
                            && form.InitialForm())
                        {
                            ret = form.ShowDialog();
                        }
                        form.Dispose();
                        form = null;
                    }
                }
                
            }
            return ret;
        }

        protected static SDCVariableBaseForm GetVariableEditForm(SDCVariable variableData, bool isFormReadOnly)
        {
            SDCVariableBaseForm form = null;
            // chkComboType maps to multi-select and comboBoxType to single-select. Edit and date
            // boxes get a numeric form for integer, unsigned, float and double types, and a text
            // form for ASCII, EUC, password, bit-string and HART date. Any other combination
            // returns null.
            switch (variableData.EditControlType)
            {
                case VariableEditControlType.chkComboType:
                    form = new SDCMultiSelectForm(variableData, isFormReadOnly);
                    break;
                case VariableEditControlType.comboBoxType:
                    form = new SDCSingleSelectForm(variableData, isFormReadOnly);
                    break;
                case VariableEditControlType.editBoxType:
                case VariableEditControlType.dateBoxType:
                    if (variableData.CurrentType == variableType.vT_Integer ||
                        variableData.CurrentType == variableType.vT_Unsigned || variableData.CurrentType == variableType.vT_FloatgPt ||
                        variableData.CurrentType == variableType.vT_Double)
                    {
                        form = new SDCNumericEditForm(variableData, isFormReadOnly);
                    }
                    else if (variableData.CurrentType == variableType.vT_Ascii || variableData.CurrentType == variableType.vT_EUC
                        || variableData.CurrentType == variableType.vT_Password || variableData.CurrentType == variableType.vT_BitString
                        || variableData.CurrentType == variableType.vT_HartDate)
                    {
                        form = new SDCTextEditForm(variableData, isFormReadOnly);
                    }
                    break;
            }
            return form;
        }
    }
}
