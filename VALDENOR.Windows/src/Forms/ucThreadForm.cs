using System;
using System.Windows.Forms;

namespace VALDENOR.Windows.Forms
{
    public class ucThreadForm : ucForm
    {

        /// <summary>
        /// Set to false when the most recent form needs Invoke, meaning this dialog is being built
        /// on a different thread from the main forms.
        /// </summary>
        protected Boolean _InVALDENORThread = true;

        public ucThreadForm()
        {
            if (ucFormManager.GetFormCount() > 0)
            {
                ucForm form = ucFormManager.GetLastForm();
                if (form.InvokeRequired)
                    _InVALDENORThread = false;
            }
        }

        /// <summary>
        /// From a foreign thread, the dialog clears modeless forms, takes the last SDC form other
        /// than itself as its owner, and registers itself with the SDC list while it is shown.
        /// </summary>
        public override DialogResult ShowDialog()
        {
            if (_InVALDENORThread)
            {
                return base.ShowDialog();
            }
            else
            {
                ucModalessFormManager.Clear();
                // SDCBaseForm registers itself before it gets here, so the last SDC form can be this
                // one. Owning itself, it gets a new owner in ucForm.ShowDialog below, and Mono drops
                // an old owner by unparenting the form: its window, made in the constructor, moves
                // under the X11 driver's hidden foster window and the dialog is never seen.
                if (ucFormManager.GetSDCFormCount() > 0 && ucFormManager.GetSDCLastForm() != this)
                    Owner = ucFormManager.GetSDCLastForm();

                if (ucForm.PermitShowDialog != null)
                {
                    // A veto plays the error sound and returns Cancel without showing the dialog.
                    if (!ucForm.PermitShowDialog())
                    {
                        VALDENOR.Core.Sound.Error();
                        return DialogResult.Cancel;
                    }
                }

                ucFormManager.AddSDC(this);
                DialogResult res = base.ShowDialog();
                // Not inside a finally, so an exception from ShowDialog leaves this form
                // registered.
                ucFormManager.RemoveSDC(this);

                return res;
            }
        }

    }
}
