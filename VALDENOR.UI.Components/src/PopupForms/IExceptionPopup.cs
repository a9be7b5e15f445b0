/*
 * Shows an error popup with a title, a message and an error code drawn over a background image,
 * plus an icon and a full-width OK button. The constructor keeps the three strings and shrinks the
 * message font until the message fits its box. If a timeout is given, it starts a timer that
 * closes the popup. The popup also closes when OK is tapped or when it loses activation. OnPaint
 * draws all text into a copy of the background and then copies that to the screen using the
 * theme's back color as the color key, and Dispose releases the fonts and the timer.
 */
using System;
using VALDENOR.Windows.Forms;
using VALDENOR.Resources;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using SelreFen.OS;

namespace VALDENOR.UI.Components.PopupForms
{
    public class IExceptionPopup : ucForm
    {
        private ucPictureBox picIcon;
        private ucIconButton btnOK;

        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the UI thread and can close the form
        /// directly.
        /// </summary>
        private Timer timer = new Timer();

        /// <summary>
        /// The auto-close delay in milliseconds. Zero or a negative value means the popup stays
        /// open until it is dismissed.
        /// </summary>
        private int _timeout = 0;
        private String title = String.Empty;
        private String message = String.Empty;
        private String errorCode = String.Empty;
        /// <summary>
        /// Both text boxes are in form coordinates and start at x 200, to the right of the icon at
        /// 80 to 176. The error code takes a 40-pixel band and the message the 140 pixels below it.
        /// </summary>
        private Rectangle _errorCodeRectangle = new Rectangle(200, 80, 480, 40);
        private Rectangle _messageRectangle = new Rectangle(200, 120, 480, 140);

        /// <summary>
        /// These fonts are created in the constructor and owned by this form, which disposes them
        /// in Dispose.
        /// </summary>
        private Font _messageFont = null;
        private Font _errorcodeFont = null;
        private Image _background = ImagesManager.Message.MessageBackground;
        /// <summary>
        /// The theme's back color serves as the transparency key when the composed bitmap is copied
        /// to the screen.
        /// </summary>
        private Color KeyColor = VALDENOR.Resources.ThemesManager.Theme.BackColor;

        public IExceptionPopup(string message, string errorCode, string caption, int timeout)
        {
            // InitializeComponent has to come first because picIcon and btnOK are created there.
            InitializeComponent();
            SuspendLayout();

            // Shared
            this.Location = new Point(0, 418);
            this.BackColor = ThemesManager.Theme.MsgBoxBackClr;
            this.ForeColor = ThemesManager.Theme.MsgBoxForeClr;

            picIcon.ImageDrawingMode = ImageDrawingMode.Normal;
            picIcon.BackColor = ThemesManager.Theme.MsgBoxBackClr;
            picIcon.Image = ImagesManager.Message.Error;

            btnOK.BackgroundImage = _background;
            // The button's text is given as the keyword "Ok" rather than as literal text.
            btnOK.LocalizableTextKeyword = "Ok";
            btnOK.Image = ImagesManager.General.BigButtonBackGround;
            btnOK.ActiveImage = ImagesManager.General.BigButtonBackGroundActive;

            this.title = caption;
            this.message = message;
            this.errorCode = errorCode;

            // Both fonts start at 18pt bold in the form's own font family.
            _messageFont = new Font(this.Font.Name, 18, FontStyle.Bold);
            _errorcodeFont = new Font(this.Font.Name, 18, FontStyle.Bold);
            if (!string.IsNullOrEmpty(this.message))
            {
                // Measures the message wrapped to the width of the message box, using this form's
                // window handle. Reading Handle creates the window if it does not exist yet.
                SizeF size = Native.MeasureString(this.Handle, this.message, _messageRectangle, _messageFont);
                if (size.Height > _messageRectangle.Height)
                {
                    // Steps down by 0.5pt, first rebuilding the font at 18pt, and stops at the
                    // first size whose wrapped height fits within 140 pixels. Each new font
                    // replaces and disposes the previous one. If nothing fits, the loop ends on a
                    // 0.5pt font.
                    for (float i = _messageFont.Size; i > 0f; i -= 0.5f)
                    {
                        Font font = new Font(_messageFont.Name, i, _messageFont.Style);
                        _messageFont.Dispose();
                        _messageFont = font;
                        size = Native.MeasureString(this.Handle, this.message, _messageRectangle, _messageFont);
                        if (!(size.Height > _messageRectangle.Height)) break;
                    }
                }
            }

            _timeout = timeout;
            // Only a positive timeout arms the timer and hooks its Tick event.
            if (_timeout > 0)
            {
                // Interval is in milliseconds, so 3000 closes the popup three seconds after the
                // timer is enabled.
                timer.Interval = _timeout;
                timer.Tick += new EventHandler(timer_Tick);
                timer.Enabled = true;
            }
            else
            {
                timer.Enabled = false;
            }
            ResumeLayout(false);
        }

        /// <summary>
        /// Fires once: the timer is stopped and released before the form closes, so it cannot tick
        /// again.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            timer.Enabled = false;
            timer.Dispose();
            timer = null;
            this.Close();
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // Stops a pending auto-close before closing by hand.
            if (timer.Enabled)
            {
                timer.Enabled = false;
            }
            this.Close();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            // Closing on deactivation means any switch to another window dismisses the popup.
            this.Close();
        }

        /// <summary>
        /// Leaving this empty without calling the base method means the Activated event is not
        /// raised for this form.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws onto a fresh copy so that the shared background image is left unchanged.
            Bitmap map = new Bitmap(_background);
            using (Graphics g = Graphics.FromImage(map))
            {
                if (!string.IsNullOrEmpty(title))
                {
                    // The title is centered both ways in a 70-pixel band across the full width.
                    Rectangle rect = new Rectangle(0, 0, this.Width, 70);
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    Font font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
                    Brush brush = new SolidBrush(ForeColor);
                    g.DrawString(title, font, brush, rect, sf);
                    brush.Dispose();
                    font.Dispose();
                }

                if (!string.IsNullOrEmpty(message))
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    // LineLimit draws only whole lines, so a last line that would not fit in the
                    // box is left out rather than clipped.
                    sf.FormatFlags = StringFormatFlags.LineLimit;
                    Brush brush = new SolidBrush(ThemesManager.Theme.ExceptionBoxMsgClr);
                    g.DrawString(message, _messageFont, brush, _messageRectangle, sf);
                    brush.Dispose();
                }

                if (!string.IsNullOrEmpty(errorCode))
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Near;
                    sf.LineAlignment = StringAlignment.Near;
                    sf.FormatFlags = StringFormatFlags.LineLimit;
                    Brush brush = new SolidBrush(ThemesManager.Theme.ExceptionBoxErrCodeClr);
                    g.DrawString(errorCode, _errorcodeFont, brush, _errorCodeRectangle, sf);
                    brush.Dispose();
                }

                // Copies the composed bitmap to the screen in a single step, with KeyColor as the
                // key.
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, map, ClientRectangle, new Rectangle(0, 0, Width, Height), KeyColor);
                g.Dispose();
                map.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // Fonts and the timer are released only on an explicit Dispose, not from a finalizer.
            if (disposing)
            {
                if (_messageFont != null)
                {
                    _messageFont.Dispose();
                    _messageFont = null;
                }

                if (_errorcodeFont != null)
                {
                    _errorcodeFont.Dispose();
                    _errorcodeFont = null;
                }

                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.picIcon = new VALDENOR.Windows.Controls.ucPictureBox();
            this.btnOK = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // picIcon
            // 
            this.picIcon.Image = null;
            this.picIcon.Location = new System.Drawing.Point(80, 80);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(96, 96);
            this.picIcon.TabIndex = 5;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(0, 261);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(800, 121);
            this.btnOK.TabIndex = 6;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // IExceptionPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 382);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.picIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "IExceptionPopup";
            this.Text = "IExceptionPopup";
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}
