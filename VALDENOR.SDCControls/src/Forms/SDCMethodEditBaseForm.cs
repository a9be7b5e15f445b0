/*
 * Base for method edit forms: it keeps the method's help text, and InitialForm sets helpVisible
 * when that text is non-empty.
 */
using System.Windows.Forms;
using VALDENOR.Windows;
using VALDENOR.Windows.Controls;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDC Method Base Form
    /// all Method Edit form should derive of this form
    /// </summary>
    public class SDCMethodEditBaseForm : VALDENOR.SDCControls.BaseComponent.ucPGCSDCBaseForm
    {
        protected string help;
        protected bool helpVisible = false;

        protected SDCMethodEditBaseForm(string methodHelp)
        {
            help = methodHelp;
        }

        public virtual bool InitialForm()
        {
            bool result = true;
            // InitialForm always returns true; the help text only affects helpVisible, and a null
            // or empty text hides help.
            if (!string.IsNullOrEmpty(help))
                helpVisible = true;
            else
                helpVisible = false;

            return result;
        }

        // Dispose resource
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
            }

            base.Dispose(disposing);
        }
    }
}
