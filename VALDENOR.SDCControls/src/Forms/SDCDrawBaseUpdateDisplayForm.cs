/*
 * Adds live-update support to the display form: the constructor records a variable item in
 * activeVariables, so the base form reports it to the SDC module while active. SDCUpdateHelper is
 * shaped to serve as an update event handler and marshals each call to Update on the form's
 * thread; Update does nothing here and is meant for derived forms to override.
 */
using System.ComponentModel;
using System.Windows.Forms;
using VALDENOR.Windows;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using SDCModule;
using SDCModule.SDCDrawClass;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// SDC_DD Base Update Display Form
    /// suport communication
    /// </summary>
    public class SDCDrawBaseUpdateDisplayForm : SDCDrawBaseDisplayForm
    {
        public delegate void MethodInvoker();

        protected SDCDrawBaseUpdateDisplayForm()
        {
            // empty
        }

        public SDCDrawBaseUpdateDisplayForm(SDCDrawBase mainDDItem)
            : base(mainDDItem)
        {
            if (mainDrawData != null)
            {
                // Only variable items are registered, so non-variable items are never sent to
                // RefreshActiveVariableList.
                if (mainDrawData.IsVariable())
                    activeVariables.Add(mainDrawData.GetItem());
            }
        }

        
        #region ** handle UI event **
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        #endregion

        #region ** handle SDC Update event **
        protected bool SDCUpdateHelper(UpdateType updateType, int symbolID)
        {
            // From another thread, BeginInvoke queues Update without waiting; on the UI thread,
            // Invoke runs it synchronously.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(delegate() { this.Update(updateType, symbolID); }));
            }
            else
                this.Invoke(new MethodInvoker(delegate() { this.Update(updateType, symbolID); }));

            // Always returns false, whatever Update returns or has yet to return.
            return false;
        }

        protected virtual bool Update(UpdateType updateType, int symbolID)
        {
            return false;
        }
        #endregion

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
