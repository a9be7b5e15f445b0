/*
 * Replaces the form's native window procedure with a managed delegate as soon as the handle
 * exists, so certain messages are handled here and never reach the earlier procedure. One
 * user-range message triggers OnReLayout, an application-defined message triggers OnAppNotified,
 * and a matching WM_COPYDATA text can end the application. Every other message is forwarded to the
 * saved previous procedure. On WM_DESTROY the previous procedure is put back before the message is
 * passed on.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using SelreFen.OS;

namespace Tools.Forms
{
    public class ucWndProcForm : ucForm
    {
        #region Window Procedure Fields
        protected IntPtr prevWndProc;
        /// <summary>
        /// Holds the delegate whose function pointer is installed as the window procedure; keeping
        /// it in a field stops the garbage collector from collecting it while Windows can still
        /// call it.
        /// </summary>
        protected WndProcDelegate newWndProc;
        protected IntPtr m_hwndControl;
        private const WM WM_APP_NOTIFY = (WM)0x10000;
        #endregion
        public ucWndProcForm()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }
        /// <summary>
        /// Dispose(false) skips the components container and ucForm's bitmaps, since both are
        /// released only when disposing is true.
        /// </summary>
        ~ucWndProcForm()
        {
            Dispose(false);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Keeps the designer from writing BackColor into the generated code of derived forms.
        /// </summary>
        private bool ShouldSerializeBackColor()
        {
            return false;
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            if (!IsDesignMode) Subclass();
        }
        void Subclass()
        {
            newWndProc = DefWndProc;
            prevWndProc = (IntPtr)Native.GetWindowLong(Handle, GWL.WNDPROC);
            Native.SetWindowLong(Handle, GWL.WNDPROC, Marshal.GetFunctionPointerForDelegate(newWndProc));
        }
        void Unsubclass()
        {
            // Returns early when nothing was installed or it was already restored, so a second
            // call does nothing.
            if (prevWndProc == IntPtr.Zero) return;
            Native.SetWindowLong(Handle, GWL.WNDPROC, prevWndProc.ToInt32());
            prevWndProc = IntPtr.Zero;
        }
        protected virtual IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
        {
            switch (msg)
            {
                case WM.DESTROY:
                    // The previous procedure is read before Unsubclass clears the field, so
                    // WM_DESTROY still reaches it.
                    IntPtr wndProc = prevWndProc;
                    Unsubclass();
                    return Native.CallWindowProc(wndProc, hWnd, msg, wParam, lParam);
                case WM.USER + 2:
                    OnReLayout(wParam, lParam.ToInt32());
                    return IntPtr.Zero;
                case WM_APP_NOTIFY:
                    OnAppNotified(wParam, lParam);
                    return IntPtr.Zero;
                case WM.COPYDATA:
                    COPYDATASTRUCT cds = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                    byte[] data = new byte[cds.cbData];
                    Marshal.Copy(cds.lpData, data, 0, data.Length);
                    // The bytes are decoded with the system default code page and compared as a
                    // whole, so a payload that includes a trailing null byte does not match.
                    string str = Encoding.Default.GetString(data, 0, data.Length);
                    // Any non-zero dwData asks for settings to be saved on exit; for example,
                    // dwData 1 passes true to ApplicationEx.Exit and 0 passes false.
                    bool isSaveSetting = cds.dwData == (IntPtr)0 ? false : true;
                    if (!String.IsNullOrEmpty(str) && "EXIT_ATC_EXE_NOTIFY".Equals(str)) VALDENOR.Core.ApplicationEx.Exit(isSaveSetting); //退出自己
                    return IntPtr.Zero;
            }
            // Messages not handled above go on to the procedure that was in place before Subclass
            // ran.
            return Native.CallWindowProc(prevWndProc, hWnd, msg, wParam, lParam);
        }
        /// <summary>
        /// 刷新界面
        /// </summary>
        /// <param name="hWndFrom">来自的窗体</param>
        protected virtual void OnReLayout(IntPtr hWndFrom, int subWndCount)
        {
        }
        /// <summary>
        /// 应用程序间通讯以外的消息通知
        /// </summary>
        /// <param name="wParam">数据更改的窗口句柄</param>
        protected virtual void OnAppNotified(IntPtr wParam, IntPtr lParam)
        {
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ucWndProcForm";
            this.Text = "ucForm";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
