/*
 * Base form for screens that react to symbol update notifications. SDCUpdateHelper hands each
 * notification to the virtual Update on the form's thread, and derived forms override Update; the
 * base Update ignores the notification and returns false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VALDENOR.SDCControls.Forms
{
    public class SDCBaseUpdateForm : SDCBaseForm
    {
        #region Events & Delegates
        public event StaleVariableMethodInvoker RegisterUpdateVariable = null;
        public event MethodInvoker UnregisterUpdateVariable = null;
        /// <summary>
        /// A parameterless delegate used here to marshal calls onto the form thread, and also used
        /// by name from other classes.
        /// </summary>
        public delegate void MethodInvoker();
        
        #endregion

        #region Fields
        protected List<IntPtr> updateVariableList = null;
       
        #endregion

        #region Constructor
        protected SDCBaseUpdateForm()
        {
        }
        #endregion

        #region Methods
        protected bool SDCUpdateHelper(SDCModule.UpdateType updateType, Int32 symbolID)
        {
            if (this.InvokeRequired)
            {
                // When called off the UI thread, BeginInvoke queues the update and returns at once
                // without waiting for it.
                BeginInvoke(new MethodInvoker(delegate()
                {
                    this.Update(updateType, symbolID);
                }));
            }
            else
            {
                Invoke(new MethodInvoker(delegate()
                {
                    this.Update(updateType, symbolID);
                }));
            }

            // Always returns false, because the result of Update is not waited for.
            return false;
        }

        protected virtual bool Update(SDCModule.UpdateType updateType, Int32 symbolID)
        {
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {

            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
