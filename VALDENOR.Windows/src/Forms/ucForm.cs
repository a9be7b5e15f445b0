/*
 * Base class for borderless 800×800 forms. It lazily builds a cached background bitmap, and its
 * SuspendLayout/ResumeLayout send WM_SETREDRAW to stop and restart drawing. ShowDialog chains the
 * form under the last form in ucFormManager and restores other forms' private modal-loop state
 * afterwards. On handle creation it subclasses the window procedure to restore the original
 * procedure on WM_DESTROY and to consume some WM_GESTURE IDs. Static delegates, shared by all
 * forms, report title changes, activations and closings to status-bar listeners.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

using VALDENOR.Resources.Themes;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using Microsoft.Win32;

using SelreFen.OS;

namespace VALDENOR.Windows.Forms
{
	/// <summary>
	/// The delegate stored in PermitShowDialog is called after every activation of any ucForm.
	/// </summary>
	public delegate bool PermitShowDialogEventHandler();
	#region ucForm
	public class ucForm : Form
	{
		/// <summary>
		/// Read once for the type and shared by every subclass.
		/// </summary>
		protected static readonly bool IsDesignMode = Utility.IsDesignTime;

		public static PermitShowDialogEventHandler PermitShowDialog = null;
		public ucForm()
		{
			InitializeComponent();
		}
		//設計 screen 的大小
		protected const int DISIGN_WIDTH = 800;

		/// <summary>
		/// Gives design-time rendering a theme: when the designer runs with no theme resource set,
		/// a DarkTheme is installed.
		/// </summary>
		static ucForm()
		{
			if (IsDesignMode && ThemeResource.IsNullOrEmpty(ThemeResourceManager.CurrentThemeResource)) ThemeResourceManager.CurrentThemeResource = new DarkTheme();
		}
		private bool _border = false;
		/// <summary>
		/// Only read when the Background bitmap is first built.
		/// </summary>
		public bool Border
		{
			get { return _border; }
			set { _border = value; }
		}
		/// <summary>
		/// Designer convention: the property is written to generated code only when it is true.
		/// </summary>
		private bool ShouldSerializeBorder()
		{
			return _border;
		}
		private Image image = null;
		public Image Image
		{
			get { return image; }
			set { image = value; }
		}
		/// <summary>
		/// Owned by this form and disposed in Dispose. Subclasses may set it back to null to make
		/// Background rebuild.
		/// </summary>
		protected Bitmap background = null;
		public Image Background
		{
			get
			{
				// Built once at the form's size at first read, then cached: later resizes or Image
				// changes do not rebuild it.
				if (background == null)
				{
                    background = new Bitmap(Width, Height);
                    if (image != null)
					{
                        var g = Graphics.FromImage(background);
                        g.DrawImage(image, 0, 0);
                        g.Dispose();
                    }
					else
					{
                        var g = Graphics.FromImage(background);
                        g.Clear(BackColor);
                        if (Border)
                        {
                            Pen p = new Pen(ThemesManager.Theme.FormBorderColor, 2);
                            GraphicsHelper.DrawRectangle(g, p, ClientRectangle);
                            p.Dispose();
                        }
                        g.Dispose();   
					}
				}
				return background;
			}
		}
        /// <summary>
        /// Font returns this field instead of the base Control font, and the setter never calls
        /// base, so the base font-change handling does not run.
        /// </summary>
        private Font font = new Font("Lucida Sans Unicode", 12, FontStyle.Bold);
        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        /// <value>
        /// The font to apply to the text displayed by the control. The default is the value of the <see cref="System.Windows.Forms.Control.DefaultFont" /> property.
        /// </value>
        public override Font Font
        {
            get 
            {                
                return font; 
            }
            set
            {
                if (!IsDesignMode)
                {
                    // Outside design mode the form owns the font: the previous one is disposed
                    // when replaced, so a font passed in earlier must not be used elsewhere
                    // afterwards.
                    if (font != value)
                    {
                        var oldFont = font;
                        font = value;
                        if(oldFont != null)
                        {
                            oldFont.Dispose();
                            oldFont = null;
                        }
                    }
                }
                else font = value;
            }
        }
		#region OnucFormActivatedEventHandler
        /// <summary>
        /// Static, so one listener serves every ucForm instance.
        /// </summary>
        public delegate void OnucFormActivatedEventHandler(ucForm form,string title);
        public static OnucFormActivatedEventHandler OnucFormActivated = null;

		#endregion
		#region OnucFormClosingEventHandler
        public delegate void OnucFormClosingEventHandler();
        public static OnucFormClosingEventHandler OnucFormClosing = null;

        #endregion
        /// <summary>
        /// Hides Control.SuspendLayout instead of overriding it; calls made through a Control
        /// reference reach the base method. Reading Handle creates the window handle if it does not
        /// exist yet.
        /// </summary>
        public void SuspendLayout()
        {
            if (!IsDesignMode) Native.SendMessage(this.Handle, WM.SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }
        public void ResumeLayout()
        {
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Turns drawing back on. When performLayout is true it also repaints at once, because
        /// SendMessage delivers WM_PAINT synchronously.
        /// </summary>
        public void ResumeLayout(bool performLayout)
        {
            if (!IsDesignMode)
            {
                Native.SendMessage(Handle, WM.SETREDRAW, new IntPtr(1), IntPtr.Zero);
                if (performLayout)
                {
                    // Invalidated first, as ucUserControl does, so the WM_PAINT has an area to repaint.
                    Invalidate(ClientRectangle);
                    Native.SendMessage(Handle, WM.PAINT, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }

		#region OnSDCucFormActivated
        public static OnucFormActivatedEventHandler OnSDCucFormActivated = null;

		#endregion
        #region OnSDCucFormClosing
        public static OnucFormClosingEventHandler OnSDCucFormClosing = null;

        #endregion

		#region ShowDialog
		/// <summary>
		/// Registers the form for the duration of the modal loop. It clears ucModalessFormManager
		/// first, and the form is removed from ucFormManager only after the loop returns.
		/// </summary>
		public virtual DialogResult ShowDialog()
		{
            ucModalessFormManager.Clear();
            // Each new dialog is owned by the most recently added form, so nested dialogs stack in
            // order.
            if (ucFormManager.GetFormCount() > 0) this.Owner = ucFormManager.GetLastForm();
            ucFormManager.Add(this);
			// Mono ends a modal loop by dropping the loop of the last form it enables again, a form (the owner)
			// that still runs its own; Mono then takes a menu shown from that form for a window outside its loop
			// and hands the activation back, so the menu closes at once. On CE it stays: the loops are put back.
			Dictionary<Form, object> loops = new Dictionary<Form, object>();
			// Snapshots the modal-loop field of every open form, locking OpenForms while it is
			// enumerated.
			lock (Application.OpenForms) foreach (Form form in Application.OpenForms) loops[form] = ModalLoop.GetValue(form);
			DialogResult result = base.ShowDialog();
			foreach (KeyValuePair<Form, object> loop in loops)
				if (loop.Value != null && ModalLoop.GetValue(loop.Key) == null) ModalLoop.SetValue(loop.Key, loop.Value);
			ucFormManager.Remove(this);
			return result;
		}
		/// <summary>
		/// Reads Form's non-public instance field "context" by reflection.
		/// </summary>
		private static readonly FieldInfo ModalLoop = typeof(Form).GetField("context", BindingFlags.Instance | BindingFlags.NonPublic);
		#endregion

        #region forPaint
		/// <summary>
		/// Draws the cached Background at its own pixel size. The field is read afterwards because
		/// the getter has filled it by then.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (Background != null)
				e.Graphics.DrawImage(Background, 0, 0, new Rectangle(0, 0, background.Width, background.Height), GraphicsUnit.Pixel);
			else
			{
				Pen p = new Pen(ThemesManager.Theme.FormBorderColor);
				e.Graphics.DrawRectangle(p, ClientRectangle);
				p.Dispose();
			}
            //設計模式下產生參考線
			if (IsDesignMode)
			{
				// In design mode, a gray guide overlay is drawn: a circle filling 800×800 and
				// horizontal lines at 150, 400 and 650.
				Pen p = new Pen(Color.Gray);
                var bitmap = new Bitmap(DISIGN_WIDTH, DISIGN_WIDTH);
                Graphics g = Graphics.FromImage(bitmap);
                g.DrawEllipse(p, new Rectangle(0, 0, DISIGN_WIDTH, DISIGN_WIDTH));
                g.DrawLine(p, 0, 150, DISIGN_WIDTH, 150);
                g.DrawLine(p, 0, 400, DISIGN_WIDTH, 400);
                g.DrawLine(p, 0, 650, DISIGN_WIDTH, 650);
                e.Graphics.DrawImage(bitmap, 0, 0);
                g.Dispose();
                bitmap.Dispose();

                p.Dispose();
            }
		}
		/// <summary>
		/// Left empty so the base class does not erase the window before OnPaint draws the full
		/// background.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
		#endregion

        #region Dispose
		/// <summary>
		/// Exceptions during cleanup are swallowed; the finally block makes sure base.Dispose
		/// always runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing)
				{
					// The Image is dropped without disposal, so the caller that set it stays
					// responsible for it.
					if (image != null) image = null;
					if (background != null)
					{
						background.Dispose();
						background = null;
					}
					// Fonts are only disposed outside design mode, matching the Font setter's
					// ownership rule.
					if (!IsDesignMode && font != null)
					{
						font.Dispose();
						font = null;
					}
				}
			}
			catch { }
            finally
            {
                base.Dispose(disposing);
            }
		}
        #endregion Dispose
        #region WndProc
		/// <summary>
		/// The original window procedure, or zero when none is installed. Unsubclass uses zero to
		/// skip a second restore.
		/// </summary>
		protected IntPtr prevWndProc;
		/// <summary>
		/// Kept in a field so the delegate stays alive while native code holds the function pointer
		/// made from it.
		/// </summary>
		protected WndProcDelegate newWndProc;
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // Subclassing needs a real handle, so it runs after base.OnHandleCreated and is
            // skipped in the designer.
            if (!IsDesignMode) Subclass();
        }

		protected void Subclass()
		{
			newWndProc = DefWndProc;
			// The old procedure is read before the new one is set, because SetWindowLong replaces
			// it.
			prevWndProc = (IntPtr)Native.GetWindowLong(Handle, GWL.WNDPROC);
			Native.SetWindowLong(Handle, GWL.WNDPROC, Marshal.GetFunctionPointerForDelegate(newWndProc));
		}
		protected void Unsubclass()
		{
			if (prevWndProc == IntPtr.Zero) return;
			Native.SetWindowLong(Handle, GWL.WNDPROC, (int)prevWndProc);
			prevWndProc = IntPtr.Zero;
		}
		protected virtual IntPtr DefWndProc(IntPtr hWnd, WM msg, IntPtr wParam, IntPtr lParam)
		{
			bool handled = false;
			// Captured before the switch: on WM_DESTROY, Unsubclass zeroes prevWndProc, but the
			// message must still reach the original procedure.
			IntPtr retval = prevWndProc;
			switch (msg)
			{
				case WM.DESTROY:
					Unsubclass();
					break;
				case WM.GESTURE:
					// Only gestures that GestureProc reports as handled stop here and return zero;
					// all other messages go to the original procedure.
					handled = GestureProc(lParam);
					break;
			}
			if (!handled)
			{
				return Native.CallWindowProc(retval, hWnd, msg, wParam, lParam);
			}
			else return IntPtr.Zero;
		}
		private bool GestureProc(IntPtr lParam)
		{
			// The listed IDs are consumed and return true; any other ID falls to default and is
			// passed on.
			bool handled = true;
			GESTUREINFO gi = new GESTUREINFO();
			gi.cbSize = Marshal.SizeOf(gi);
			Native.GetGestureInfo(lParam, ref gi);
			switch (gi.dwID)
			{
				case 5:
					break;
				case 9:
					break;
				case 10:
					// ID 10 also switches touch on in Utils, once; later gestures leave the flag
					// as it is.
					if (!Utils.TouchEnabled) Utils.TouchEnabled = true;
					break;
				case 11:
					break;
				case 12:
					break;
				default:
					handled = false;
					break;
			}
			return handled;
		}
        #endregion WndProc
        #region StatusBarVisible
        /// <summary>
        /// Gates the Title notifications sent through OnucFormActivated and OnucFormClosing.
        /// </summary>
        private bool _statusBarVisible = false;
        public bool StatusBarVisible
        {
            get { return _statusBarVisible; }
            set { _statusBarVisible = value; }
        }
        private bool ShouldSerializeStatusBarVisible()
        {
            return _statusBarVisible;
        }
        #endregion StatusBarVisible
        private string _title = string.Empty;
        #region Title
        public virtual string Title
        {
            get
            {
                return _title;
            }
            set
            {
                if (_title != value)
                {
                    _title = value;                     
                    // Fires only for a real change while a listener exists and the form is both
                    // status-bar enabled and visible.
                    if (OnucFormActivated != null  && StatusBarVisible && Visible) OnucFormActivated(this, Title);
                }
            }
        }
        #endregion Title
		#region OnActivated
        protected override void OnActivated(EventArgs e)
        {
            // Sends the current title on every activation, before the base Activated event runs.
            if (OnucFormActivated != null && StatusBarVisible) OnucFormActivated(this, Title);
            base.OnActivated(e);
			// PermitShowDialog is called after base activation, on every form activation.
			if (PermitShowDialog != null) PermitShowDialog();
        }
        #endregion OnActivated
        #region OnClosing
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            // Runs after the base Closing handlers, whatever they set in e.Cancel.
            if (OnucFormClosing != null && StatusBarVisible) OnucFormClosing();
        }
        #endregion OnClosing
		#region SDCTitle
        private string _SDCTitle = string.Empty;
        /// <summary>
        /// Works the same way as Title, but reports through OnSDCucFormActivated and depends on
        /// SDCStatusBarVisible.
        /// </summary>
        public string SDCTitle
        {
            get
            {
                return _SDCTitle;
            }
            set
            {
                if (_SDCTitle != value)
                {
                    _SDCTitle = value;
                    if (OnSDCucFormActivated != null && SDCStatusBarVisible && Visible) OnSDCucFormActivated(this, SDCTitle);
                }
            }
        }
        #endregion SDCTitle
		#region SDCStatusBarVisible
        private bool _SDCStatusBarVisible = false;
        public bool SDCStatusBarVisible
        {
            get { return _SDCStatusBarVisible; }
            set { _SDCStatusBarVisible = value; }
        }
        private bool ShouldSerializeSDCStatusBarVisible()
        {
            return _SDCStatusBarVisible;
        }
        #endregion SDCStatusBarVisible
		
		/// <summary>
		/// StartPosition is set to Manual before layout is suspended; the client area is set to the
		/// DISIGN_WIDTH square with no border or control box.
		/// </summary>
		private void InitializeComponent()
		{
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.SuspendLayout();
			// 
			// ucForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            //這邊修改客戶端的大小
            this.ClientSize = new System.Drawing.Size(DISIGN_WIDTH, DISIGN_WIDTH);
			this.BackColor = ThemesManager.Theme.FormBackColor;
			this.ControlBox = false;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "ucForm";
			this.ResumeLayout(false);
		}
	}
	#endregion

}
