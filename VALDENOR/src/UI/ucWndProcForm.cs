/*
 * Base form that intercepts window messages. On destroy it removes its subclass and passes the
 * message to the saved earlier window procedure. On a WM_COPYDATA message whose text is exactly
 * the exit notice, it exits the application, asking for shutdown when dwData is nonzero. All other
 * messages go to the base handler.
 */
using VALDENOR.Resources;
using VALDENOR.Windows;
using VALDENOR.Windows.Forms;
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using SelreFen.OS;

namespace VALDENOR.UI
{
    /// <summary>
    /// The windows form base on WndProcEx
    /// </summary>
    public class ucWndProcForm : ucForm
    {
        private System.ComponentModel.IContainer components = null;

        public ucWndProcForm()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Destructor
        /// </summary>
        ~ucWndProcForm()
        {
            // The finalizer calls Dispose(false), so the components container is left alone.
            Dispose(false);
        }
        /// <summary>
        ///  windows - proc event
        /// </summary>
        protected override IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {

            switch (msg)
            {
                case WM.DESTROY:
                    // The earlier procedure is copied before Unsubclass, so it can still be called
                    // once the subclass is removed.
                    IntPtr prevPtr = prevWndProc;
                    Unsubclass();
                    return Native.CallWindowProc(prevPtr, hWnd, msg, wParam, lParam);

                case WM.COPYDATA:
                    COPYDATASTRUCT mystr = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                    // The buffer is sized from cbData; a zero length yields an empty string, which
                    // never triggers an exit.
                    byte[] strbyte = new byte[mystr.cbData];
                    Marshal.Copy(mystr.lpData, strbyte, 0, strbyte.Length);
                    // The payload is decoded with the system default code page. Only the exact
                    // text "EXIT_VALDENOR_EXE_NOTIFY" triggers an exit.
                    string str = System.Text.Encoding.Default.GetString(strbyte, 0, strbyte.Length);

                    // Any nonzero dwData becomes a shutdown request for ApplicationEx.Exit.
                    bool bshutdown = (mystr.dwData == IntPtr.Zero) ? false : true;

                    if (!string.IsNullOrEmpty(str) && ("EXIT_VALDENOR_EXE_NOTIFY".Equals(str)))
                        VALDENOR.Core.ApplicationEx.Exit(bshutdown);

                    // Copy-data messages return zero whether or not they matched, and never reach
                    // the base handler.
                    return IntPtr.Zero;

            }

            return base.DefWndProc(hWnd, msg, wParam, lParam);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ucWndProcForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucWndProcForm";
            this.Text = "ucWndProcForm";
            this.ResumeLayout(false);
        }
    }
}
