/*
 * Provides a borderless, DPI-scaled base form that paints itself from a cached bitmap instead of
 * letting Windows erase the background. The bitmap is built on the first paint, either from an
 * assigned Image or from BackColor with an optional theme-coloured frame, and it is released in
 * Dispose. Derived forms can freeze and restore redraw around bulk changes through WM_SETREDRAW.
 * Show, Hide and ReceiveSCPI are virtual hooks for them to override.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using SelreFen.OS;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using VALDENOR.Core;
using VALDENOR.Resources.Themes;

namespace Tools.Forms
{
    public class ucForm : Form
    {
        #region Design Support
        protected static readonly bool IsDesignMode = Utility.IsDesignTime;
        static ucForm()
        {
            // The designer needs a theme to render the form, so a DarkTheme is installed at design
            // time when none is set; at run time the existing theme is left alone.
            if (IsDesignMode && ThemeResource.IsNullOrEmpty(ThemeResourceManager.CurrentThemeResource))
                ThemeResourceManager.CurrentThemeResource = new DarkTheme();
        }
        #endregion

        private bool _border = false;
        public bool Border
        {
            get { return _border; }
            set { _border = value; }
        }
        /// <summary>
        /// The designer writes Border into generated code only when it is true, since false is the
        /// default.
        /// </summary>
        private bool ShouldSerializeBorder()
        { return _border; }
        private Image image = null;
        private Bitmap background = null;
        public ucForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // The form owns both bitmaps, so an Image handed in through the Image property is
                // disposed along with the form.
                if (disposing)
                {
                    if (background != null) { background.Dispose(); background = null; }
                    if (image != null) { image.Dispose(); image = null; }
                }
            }
            catch { }
            finally { base.Dispose(disposing); }
        }


        #region Redraw Control
        /// <summary>
        /// This hides Control.SuspendLayout rather than overriding it. WM_SETREDRAW with 0 stops
        /// the window from repainting, and reading Handle creates the window handle if it does not
        /// exist yet.
        /// </summary>
        public void SuspendLayout()
        {
            if (!IsDesignMode)
            {
                Native.SendMessage(Handle, WM.SETREDRAW, (IntPtr)0, (IntPtr)0);
            }
        }

        public void ResumeLayout()
        {
            ResumeLayout(true);
        }

        public void ResumeLayout(bool performLayout)
        {
            if (!IsDesignMode)
            {
                // Reset the WM_SETREDRAW message so we can redraw.
                Native.SendMessage(Handle, WM.SETREDRAW, (IntPtr)1, (IntPtr)0);
                // With performLayout true, the whole client area is invalidated and WM_PAINT is
                // sent at once, so changes made while redraw was frozen appear immediately; false
                // only re-enables drawing.
                if (performLayout)
                {
                    Invalidate(ClientRectangle);
                    Native.SendMessage(Handle, WM.PAINT, (IntPtr)0, (IntPtr)0);
                }
            }
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// This call is required by the Windows Form Designer.
        /// </summary>

        private void InitializeComponent()
        {
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            SuspendLayout();
            // 
            // ucForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = Color.FromArgb(0, 0, 0);
            ClientSize = new System.Drawing.Size(800, 800);
            ControlBox = false;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "ucForm";
            ResumeLayout(false);
        }
        #endregion
        public Image Image
        {
            get { return image; }
            set { image = value; }
        }
        public Image Background
        {
            get
            {
                if (background == null)
                {
                    // The bitmap is built once, at the form's size at that moment, and later reads
                    // return it unchanged; Image, BackColor and Border are consulted only while it
                    // is being built.
                    background = new Bitmap(this.Width, this.Height);

                    if (image != null)
                    {
                        var g = Graphics.FromImage(background);
                        g.DrawImage(image, 0, 0);
                        g.Dispose();
                    }
                    else
                    {
                        var g = Graphics.FromImage(background);
                        g.Clear(this.BackColor);
                        // The frame uses the current theme's LineClr and is drawn only when no
                        // Image is assigned.
                        if (Border)
                        {
                            var pen = new Pen(VALDENOR.Resources.ThemesManager.Theme.LineClr, 2);
                            GraphicsHelper.DrawRectangle(g, pen, this.ClientRectangle);
                            pen.Dispose();
                        }
                        g.Dispose();
                    }
                }
                return background;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            if (Background != null)
            {
                e.Graphics.DrawImage(Background, 0, 0, new Rectangle(0, 0, this.background.Width, this.background.Height), GraphicsUnit.Pixel);
            }
            else
            {
                Pen pen = new Pen(VALDENOR.Resources.ThemesManager.Theme.LineClr);
                e.Graphics.DrawRectangle(pen, this.ClientRectangle);
                pen.Dispose();
            }
        }
        /// <summary>
        /// This is left empty so Windows does not erase the window before OnPaint covers it with
        /// the full bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Show and Hide are new virtual slots for subclasses to override. A call made through a
        /// plain Form reference does not reach those overrides. As on CE, Show of a form already
        /// shown brings it to the front.
        /// </summary>
        public virtual void Show()
        { base.Show(); BringToFront(); }

        public virtual void Hide()
        { base.Hide(); }

        /// <summary>
        /// The base implementation returns false for every string; derived forms override it to act
        /// on the string.
        /// </summary>
        public virtual bool ReceiveSCPI(string str)
        {
            return false;
        }
    }
}
