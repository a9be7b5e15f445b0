/*
 * Provides the shared modal-form behaviour for SDC screens. ShowDialog keeps
 * ucFormManager._SDCFormList as a stack of open SDC dialogs, with the last entry as the topmost
 * one, and the close and disable methods walk that list from the top down. Closing is chained: the
 * topmost form is cancelled, and a Disposed handler calls the same method again so the next form
 * down closes after it. Activation hands this form's activeVariables to the SDC module, and
 * deactivation hands it an empty list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using SelreFen.IO.Log;
using VALDENOR.SDCControls.BaseComponent;
using SelreFen.OS;
using SDCModule;
using VALDENOR.Resources;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDC Base Form
    /// all forms includes sdc use this form
    /// </summary>
    public class SDCBaseForm : BaseComponent.ucPGCSDCBaseForm
    {
        #region ** member value **
        /// <summary>
        /// A new value is generated each time the type is loaded, so it only identifies this
        /// process run.
        /// </summary>
        public static readonly Guid CloseAllFormSplashingID = Guid.NewGuid();
        /// <summary>
        /// Static flag shared by every SDC form; while it is set, OnActivated stops pushing
        /// variable lists during a close-all cascade.
        /// </summary>
        public static bool CloseAll = false;
        /// <summary>
        /// Item handles that this form reports to the SDC module while it is active; derived forms
        /// add to it in their constructors.
        /// </summary>
        protected List<IntPtr> activeVariables = new List<IntPtr>();
        #endregion

        #region ** constructor & destructor **
        public SDCBaseForm()
        {
            // empty
        }
        #endregion

        /// <summary>
        /// override ShowDialog to recognition owner
        /// </summary>
        /// <returns></returns>
        public override DialogResult ShowDialog()
        {
            // Modeless pop-ups are cleared first, and the newest registered SDC form becomes the
            // owner, so the dialog stacks above it.
            ucModalessFormManager.Clear();
            if (ucFormManager.GetSDCFormCount() > 0)
                this.Owner = (Form)ucFormManager.GetSDCLastForm();
            // PermitShowDialog is an optional global gate; when it refuses, the dialog is never
            // shown or registered, and the caller gets No.
            if (null != ucForm.PermitShowDialog)
            {
                if (!ucForm.PermitShowDialog())
                {
                    VALDENOR.Core.Sound.Error();
                    return DialogResult.No;
                }
            }
            // The form is registered only for the length of the modal loop, so the list always
            // mirrors the dialogs that are currently open.
            ucFormManager.AddSDC(this);
            DialogResult dr = base.ShowDialog();
            ucFormManager.RemoveSDC(this);
            return dr;
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            // Skipped during CloseAllForms, so forms that are briefly re-activated while the stack
            // unwinds do not push their variables again.
            if (!CloseAll)
                RefreshActiveVariableList(activeVariables);
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // An empty list, so the module stops refreshing this form's variables while another
            // window has focus.
            RefreshActiveVariableList(new List<IntPtr>());
            base.OnDeactivate(e);
        }

        protected virtual void RefreshActiveVariableList(List<IntPtr> list)
        {
            // If the singleton is null or not an SDCModule.SDCModule, the list is not sent
            // anywhere.
            SDCModule.SDCModule sdcModule = SDCModule.SDCModule.SDCInstance as SDCModule.SDCModule;
            if (sdcModule != null)
            {
                sdcModule.RefreshActiveVariableList(list);
            }
        }

        /// <summary>
        /// close all forms
        /// </summary>
        public void CloseAllForms()
        {
            try
            {
                ucModalessFormManager.Clear();
                CloseAll = true;

                // Every form is disabled first, so the user cannot interact with the forms below
                // while the chain unwinds.
                DiableAllForms();

                ucForm formAc = null;
                int index = ucFormManager._SDCFormList.Count - 1;
                if (index >= 0)
                {
                    formAc = ucFormManager._SDCFormList[index];
                    // Example with 3 forms: the form at index 2 gets the handler and is cancelled,
                    // its disposal re-enters at index 1, and so on; the form at index 0 gets no
                    // handler, which ends the chain.
                    if (index > 0)
                        formAc.Disposed += (s, e) => { this.CloseAllForms(); };
                    formAc.DialogResult = DialogResult.Cancel;
                }

            }
            catch (Exception ex)
            {
                LogHelper.WriteError(this.GetType(), ex.ToString());
            }
        }

        /// <summary>
        /// close the specific form
        /// </summary>
        /// <param name="form"></param>
        public void CloseSpecificForm(SDCBaseForm form)
        {
            try
            {
                ucModalessFormManager.Clear();
                // Disabling runs only when the form is in the list, because DisableSpecificForms
                // relies on a non-negative index.
                if (ucFormManager._SDCFormList.IndexOf(form) >= 0)
                    DisableSpecificForms(form);

                int index = ucFormManager._SDCFormList.IndexOf(form);
                int count = ucFormManager._SDCFormList.Count - 1;
                ucForm formAc = null;
                // Closes the top form each round, down to and including the form itself. Example:
                // count 3, index 1: index 3 closes and re-enters, index 2 closes and re-enters,
                // then index 1 closes with no handler.
                if ((index >= 0) && ((count >= index)))
                {
                    formAc = ucFormManager._SDCFormList[count];
                    if (count > index)
                        formAc.Disposed += (s, e) => { this.CloseSpecificForm(form); };
                    formAc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteDebug(this.GetType(), ex.ToString());
            }
        }

        /// <summary>
        /// close the specific sub form
        /// </summary>
        /// <param name="form"></param>
        public void CloseSpecificSubForms(SDCBaseForm form)
        {
            try
            {
                ucModalessFormManager.Clear();
                if (ucFormManager._SDCFormList.IndexOf(form) >= 0)
                    DisableSpecificSubForms(form);

                int index = ucFormManager._SDCFormList.IndexOf(form);
                int count = ucFormManager._SDCFormList.Count - 1;
                ucForm formAc = null;
                // Same chain as CloseSpecificForm, but it stops one above the form, so the form
                // stays open. Example: count 3, index 1: index 3 closes and re-enters, then index
                // 2 closes with no handler.
                if ((index >= 0) && ((count >= index + 1)))
                {
                    formAc = ucFormManager._SDCFormList[count];
                    if (count > index + 1)
                        formAc.Disposed += (s, e) => { this.CloseSpecificSubForms(form); };
                    formAc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteError(this.GetType(), ex.ToString());
            }
        }

        /// <summary>
        /// disable specific sub forms
        /// </summary>
        /// <param name="form"></param>
        public void DisableSpecificSubForms(SDCBaseForm form)
        {
            int index = ucFormManager._SDCFormList.IndexOf(form);
            int count = ucFormManager._SDCFormList.Count - 1;
            ucForm formDis = null;
            // Disables from the top down to index + 1, leaving the form itself enabled; if the
            // form is absent, IndexOf gives -1 and every form is disabled.
            while (count >= index + 1)
            {
                try
                {
                    formDis = ucFormManager._SDCFormList[count];
                    Native.EnableWindow(formDis.Handle, false);
                }
                catch (Exception ex)
                {
                    // Each failure is logged per form, so one bad handle does not stop the
                    // remaining forms from being disabled.
                    LogHelper.WriteFatal(this.GetType(), ex.ToString());
                }
                count--;
            }
        }

        /// <summary>
        /// disable the specific form
        /// </summary>
        /// <param name="form"></param>
        public void DisableSpecificForms(SDCBaseForm form)
        {
            int index = ucFormManager._SDCFormList.IndexOf(form);
            int count = ucFormManager._SDCFormList.Count - 1;
            ucForm formDis = null;
            // Includes the form itself; the caller must ensure that the form is in the list.
            while (count >= index)
            {
                try
                {
                    formDis = ucFormManager._SDCFormList[count];
                    Native.EnableWindow(formDis.Handle, false);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteFatal(this.GetType(), ex.ToString());
                }
                count--;
            }
        }

        /// <summary>
        /// disable all forms
        /// </summary>
        public void DiableAllForms()
        {
            foreach (Form form in ucFormManager._SDCFormList)
            {
                Native.EnableWindow(form.Handle, false);
            }
        }

        /// <summary>
        /// Returns the topmost form only when at least two are registered; with one or none, it
        /// returns null.
        /// </summary>
        public ucForm GetLastForm()
        {
            if (ucFormManager._SDCFormList.Count > 1)
            {
                return ucFormManager._SDCFormList[ucFormManager._SDCFormList.Count - 1];
            }
            return null;
        }
    }
}
