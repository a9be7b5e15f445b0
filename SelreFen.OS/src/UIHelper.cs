using System;
using System.Windows.Forms;

namespace SelreFen.OS
{
    /// <summary>
    /// Runs a piece of work on the thread that owns a control.
    /// </summary>
    public static class UIHelper
    {
        private static bool IsGone(Control control)
        {
            return control == null || control.IsDisposed || control.Disposing;
        }

        /// <summary>
        /// Runs the work on the control's thread: at once when called there, else queued there
        /// without waiting (a caller that needs the outcome waits on its own event, as
        /// MainForm.OnPowerToShutdownEvent does; a remote command that shows a window returns).
        /// </summary>
        public static void UIThread(this Control control, UIThreadDelegate work)
        {
            if (control.InvokeRequired)
                control.BeginInvoke(work);
            else
                work();
        }

        /// <summary>
        /// As UIThread; when the control is gone, runs <paramref name="otherwise"/> here instead.
        /// </summary>
        public static void UIThread(this Control control, UIThreadDelegate work, UIThreadDelegate otherwise)
        {
            if (IsGone(control))
            {
                if (otherwise != null) otherwise();
                return;
            }
            UIThread(control, work);
        }

        /// <summary>
        /// As UIThread, but does nothing when the control is gone or is disposed meanwhile.
        /// </summary>
        public static void UIThreadSafe(this Control control, UIThreadDelegate work)
        {
            if (IsGone(control)) return;
            try
            {
                UIThread(control, work);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (InvalidOperationException)
            {
                // The handle went away between the check and the call.
                if (!IsGone(control) && control.IsHandleCreated) throw;
            }
        }

        /// <summary>
        /// Queues the work on the control's thread and returns at once.
        /// </summary>
        public static void UIThreadInvoke(Control control, UIThreadDelegate work)
        {
            UIThreadInvoke(control, work, null);
        }

        /// <summary>
        /// Queues the work on the control's thread; when the control is gone, runs <paramref name="otherwise"/> here.
        /// </summary>
        public static void UIThreadInvoke(Control control, UIThreadDelegate work, UIThreadDelegate otherwise)
        {
            if (IsGone(control) || !control.IsHandleCreated)
            {
                if (otherwise != null) otherwise();
                return;
            }
            control.BeginInvoke(work);
        }
    }
}
