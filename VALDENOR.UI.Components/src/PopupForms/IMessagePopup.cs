/*
 * Shows a fixed-layout message popup with a title band, an optional icon, a word-wrapped message
 * and one or two tap buttons, and records the user's choice in Result. The constructor fits the
 * message font to its rectangle, lays out the buttons for the MessageBoxButtons value and attaches
 * a tick handler to a WinForms Timer, which OnLoad then enables. When time runs out, either a
 * one-shot tick or a per-second countdown that repaints the remaining seconds picks a default
 * Result. The button handlers stop the timer and set the result for the tapped button. OnPaint
 * draws all text onto a copy of the background image, then copies it to the screen with a color
 * key.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.OS;
using VALDENOR.Resources;

namespace VALDENOR.UI.Components.PopupForms
{
    public class IMessagePopup : ucForm
    {
        private ucPictureBox picMsgIcon;
        private ucIconButton btnOK;
        private ucIconButton btnCancel;

        private string _title = string.Empty;
        private string _message = string.Empty;
        private MessageBoxButtons _buttons = MessageBoxButtons.OK;
        private Timer timer = new Timer();
        private bool _timeLabelVisible = false;
        /// <summary>
        /// Remaining countdown in milliseconds: the constructor copies the timeout here,
        /// visibleTimer_Tick subtracts each one-second interval, and OnPaint shows it as whole
        /// seconds.
        /// </summary>
        private int _timeout = 0;
        private Image _background = ImagesManager.Message.MessageBackground;
        /// <summary>
        /// Area for the message text. It starts at x 248, where the 96-pixel icon placed at x 152
        /// ends. Its 180-pixel height is the limit the constructor shrinks the font to fit, and
        /// Update replaces it with a wider box.
        /// </summary>
        private Rectangle _messageRectangle = new Rectangle(248, 80, 400, 180);
        private Font _messageFont = null;
        /// <summary>
        /// Color treated as transparent when OnPaint copies its bitmap to the screen.
        /// </summary>
        private Color KeyColor = ThemesManager.Theme.BackColor;

        private DialogResult _Result = System.Windows.Forms.DialogResult.None;
        private bool _isTimeOut = false;

        private System.ComponentModel.IContainer components = null;

        public bool IsTimeOut
        {
            get { return this._isTimeOut; }
            set { this._isTimeOut = value; }
        }

        /// <summary>
        /// The setter ignores DialogResult.None, so a chosen value cannot be cleared back to None,
        /// though another non-None assignment still replaces it.
        /// </summary>
        public DialogResult Result
        {
            get { return _Result; }
            set
            {
                if (value != DialogResult.None)
                {
                    _Result = value;
                }
            }
        }

        public IMessagePopup(string text, string title, MessageBoxButtons buttons,
                                MessageBoxIcon icon, int timeout, bool timeLabelVisible)
        {
            InitializeComponent();

            this.SuspendLayout();
            this.Location = new Point(0, 418);
            this.BackColor = ThemesManager.Theme.MsgBoxBackClr;
            this.ForeColor = ThemesManager.Theme.MsgBoxForeClr;
            this.IsTimeOut = false;
            _title = title;
            _message = text;

            // Starts at 18-point bold in the form's font family. The loop below replaces it only
            // when the text, measured with Native.MeasureString, is taller than the message
            // rectangle.
            _messageFont = new Font(this.Font.Name, 18, FontStyle.Bold);

            if (!string.IsNullOrEmpty(_message))
            {
                if (Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont).Height
                    > _messageRectangle.Height)
                {
                    // Steps the size down by 0.5 point, disposing each discarded font, and stops
                    // at the first size whose measured height fits within 180 pixels. The first
                    // pass recreates the font at its current size, and if no size fits the loop
                    // ends with a 0.5-point font. Example: text that needs 17 points goes through
                    // 18, 17.5 and 17 before breaking.
                    for (float size = _messageFont.Size; size > 0; size -= 0.5F)
                    {
                        Font autoSizeFont = new Font(_messageFont.Name, size, _messageFont.Style);
                        _messageFont.Dispose();
                        _messageFont = autoSizeFont;

                        if (Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont).Height
                            <= _messageRectangle.Height)
                        {
                            break;
                        }
                    }
                }
            }

            _buttons = buttons;
            btnCancel.BackgroundImage = _background;
            btnCancel.IsUseLocationDrawBackbmp = true;
            btnCancel.Image = ImagesManager.Control.Cancel;
            btnCancel.ActiveImage = ImagesManager.Control.Cancel_Active;

            btnOK.BackgroundImage = _background;
            btnOK.IsUseLocationDrawBackbmp = true;
            btnOK.Image = ImagesManager.Control.Ok;
            btnOK.ActiveImage = ImagesManager.Control.Ok_Active;

            // With a single OK button, Cancel is hidden and OK is widened to the full 800-pixel
            // client width at x 0, using the large button artwork instead of the OK icon. Every
            // other button set keeps the two 400-pixel halves from InitializeComponent.
            if (buttons == MessageBoxButtons.OK)
            {
                this.btnCancel.Visible = false;
                this.btnOK.LocalizableTextKeyword = "Ok";
                this.btnOK.Size = new Size(800, 121);
                this.btnOK.Location = new Point(0, 0x105);
                btnOK.Image = ImagesManager.General.BigButtonBackGround;
                btnOK.ActiveImage = ImagesManager.General.BigButtonBackGroundActive;
            }

            this.picMsgIcon.ImageDrawingMode = ImageDrawingMode.TransparentDraw;
            this.picMsgIcon.BackColor = ThemesManager.Theme.MsgBoxBackClr;
            // Warning, Question and Error get their own images, None hides the icon, and every
            // other MessageBoxIcon value falls back to the info image.
            if (icon == MessageBoxIcon.Warning)
                this.picMsgIcon.Image = ImagesManager.Message.Warning;
            else if (icon == MessageBoxIcon.Question)
                this.picMsgIcon.Image = ImagesManager.Message.Question;
            else if (icon == MessageBoxIcon.Error)
                this.picMsgIcon.Image = ImagesManager.Message.Error;
            else if (icon == MessageBoxIcon.None)
                this.picMsgIcon.Visible = false;
            else
                this.picMsgIcon.Image = ImagesManager.Message.Info;

            _timeLabelVisible = timeLabelVisible;
            // With the time label shown, the timer ticks each second so the title can count down;
            // otherwise a single tick fires after the whole timeout. The handler is only attached
            // here, and OnLoad enables the timer, so the countdown starts when the form loads
            // rather than when it is built. A timeout of zero or less leaves the timer off, and
            // the popup waits for a tap.
            if (timeout > 0)
            {
                _timeout = timeout;
                if (_timeLabelVisible)
                {
                    timer.Interval = 1000;
                    timer.Tick += new EventHandler(visibleTimer_Tick);
                }
                else
                {
                    timer.Interval = timeout;
                    timer.Tick += new EventHandler(timer_Tick);
                }
            }
            else
                this.timer.Enabled = false;

            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (_timeout > 0)
            {
                if (_timeLabelVisible)
                {
                    timer.Enabled = true;
                }
                else
                {
                    timer.Enabled = true;
                }
            }
            else
            {
                timer.Enabled = false;
            }
        }

        /// <summary>
        /// Countdown handler: subtracts the 1000 ms interval and repaints so the title shows the
        /// new seconds. Once the remainder reaches zero it stops and detaches itself and picks OK
        /// for OK and OKCancel, or Yes for YesNo; other button sets leave Result unchanged.
        /// Example: a 2500 ms timeout shows 2s, then 1s and 0s, and the third tick ends it at -500.
        /// </summary>
        private void visibleTimer_Tick(object sender, EventArgs e)
        {
            _timeout -= timer.Interval;
            if (_timeout <= 0)
            {
                timer.Enabled = false;
                timer.Tick -= new EventHandler(visibleTimer_Tick);
                if (_buttons == MessageBoxButtons.OK)
                {
                    Result = DialogResult.OK;
                }
                else if (_buttons == MessageBoxButtons.OKCancel)
                {
                    Result = DialogResult.OK;
                }
                else if (_buttons == MessageBoxButtons.YesNo)
                {
                    Result = DialogResult.Yes;
                }
            }
            else this.Refresh();
        }

        /// <summary>
        /// One-shot handler for the hidden-label mode: marks IsTimeOut and stops and detaches the
        /// timer. It then picks Cancel for OKCancel and YesNoCancel and No for YesNo, while a lone
        /// OK button still gets OK.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            IsTimeOut = true;
            timer.Enabled = false;
            timer.Tick -= new EventHandler(timer_Tick);
            if (_buttons == MessageBoxButtons.OK)
            {
                Result = DialogResult.OK;
            }
            else if (_buttons == MessageBoxButtons.OKCancel)
            {
                Result = DialogResult.Cancel;
            }
            else if (_buttons == MessageBoxButtons.YesNo)
            {
                Result = DialogResult.No;
            }
            else if (_buttons == MessageBoxButtons.YesNoCancel)
            {
                Result = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Static, so a caller holding an open popup can swap its title and text; a null box is
        /// ignored. The message box is widened to 480 pixels starting at x 200, and the font chosen
        /// by the constructor is kept without refitting.
        /// </summary>
        public static void Update(IMessagePopup box, string text, string title)
        {
            if (box != null)
            {
                box._messageRectangle = new Rectangle(200, 80, 480, 180);
                box._title = title;
                box._message = text;
                box.Refresh();
            }
        }

        /// <summary>
        /// Stopping the timer first keeps a later tick from overwriting the tapped result. Cancel
        /// maps to Cancel for OKCancel and RetryCancel and to No for YesNo and YesNoCancel; with OK
        /// alone this button is hidden and nothing is set.
        /// </summary>
        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            if (this.timer.Enabled)
            {
                this.timer.Enabled = false;
                this.timer.Tick -= new EventHandler(this.timer_Tick);
            }

            if (_buttons == MessageBoxButtons.OKCancel) Result = DialogResult.Cancel;
            else if (_buttons == MessageBoxButtons.YesNo || _buttons == MessageBoxButtons.YesNoCancel) Result = DialogResult.No;
            else if (_buttons == MessageBoxButtons.RetryCancel) Result = DialogResult.Cancel;
        }

        /// <summary>
        /// Same timer guard as the Cancel handler; this button yields OK, Yes or Retry depending on
        /// the button set.
        /// </summary>
        private void btnOK_Tapped(object sender, EventArgs e)
        {
            if (this.timer.Enabled)
            {
                this.timer.Enabled = false;
                this.timer.Tick -= new EventHandler(this.timer_Tick);
            }

            if (_buttons == MessageBoxButtons.OK || _buttons == MessageBoxButtons.OKCancel) Result = DialogResult.OK;
            else if (_buttons == MessageBoxButtons.YesNo || _buttons == MessageBoxButtons.YesNoCancel) Result = DialogResult.Yes;
            else if (_buttons == MessageBoxButtons.RetryCancel) Result = DialogResult.Retry;
        }

        #region MSG topmost

        /// <summary>
        /// Empty override, so the base form's activation handling does not run for this popup.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Renders everything off-screen on a copy of the background image: the title in a 70-pixel
        /// band across the top, then the message, followed by one color-keyed draw onto the screen.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bitmap = new Bitmap(_background);
            Graphics g = Graphics.FromImage(bitmap);

            Rectangle titlePos = new Rectangle(0, 0, this.Width, 70);
            StringFormat format = new StringFormat();

            string titleMsg = _title;
            // In countdown mode the remaining milliseconds are shown as whole seconds by integer
            // division. They are appended to the title, or stand alone when there is no title.
            if (_timeLabelVisible)
            {
                if (!string.IsNullOrEmpty(_title)) titleMsg = string.Format("{0} ({1}s)", _title, _timeout / 1000);
                else titleMsg = string.Format("({0}s)", _timeout / 1000);
            }

            if (!string.IsNullOrEmpty(titleMsg))
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                Font font = new Font("Lucida Sans Unicode", 20F, FontStyle.Bold);
                Brush brush = new SolidBrush(this.ForeColor);
                g.DrawString(titleMsg, font, brush, titlePos, format);
                brush.Dispose();
                font.Dispose();
            }

            if (!string.IsNullOrEmpty(_message))
            {
                DrawTextFormatFlags flags = DrawTextFormatFlags.DT_CENTER;
                flags |= DrawTextFormatFlags.DT_WORDBREAK;
                Size size = Native.MeasureString(this.Handle, _message, _messageRectangle, _messageFont);
                Rectangle messageRect = _messageRectangle;
                // Short messages are centered vertically on the 96-pixel icon. A message 40 pixels
                // tall moves down by 48 - 20 = 28 pixels, while one at least as tall as the icon
                // stays at the rectangle's top.
                if (size.Height / 2 < this.picMsgIcon.Height / 2)
                    messageRect.Y += this.picMsgIcon.Height / 2 - size.Height / 2;
                Native.DrawText(g, _message, _messageFont, ThemesManager.Theme.MsgBoxMsgClr, messageRect, flags);
            }
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, bitmap, this.ClientRectangle,
             new Rectangle(0, 0, this.Width, this.Height), KeyColor);
            g.Dispose();
            bitmap.Dispose();
        }

        /// <summary>
        /// Left empty so no background fill happens before OnPaint covers the client area with the
        /// full bitmap.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Besides the designer container, releases the fitted message font and the timer, setting
        /// both to null so a second call skips them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing)
            {
                if (_messageFont != null)
                {
                    _messageFont.Dispose();
                    _messageFont = null;
                }
                _message = string.Empty;

                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.picMsgIcon = new VALDENOR.Windows.Controls.ucPictureBox();
            this.btnOK = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnCancel = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // picMsgIcon
            // 
            this.picMsgIcon.Image = null;
            this.picMsgIcon.Location = new System.Drawing.Point(152, 80);
            this.picMsgIcon.Name = "picMsgIcon";
            this.picMsgIcon.Size = new System.Drawing.Size(96, 96);
            this.picMsgIcon.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(400, 261);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(400, 121);
            this.btnOK.TabIndex = 4;
            this.btnOK.TransParent = false;
            this.btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(0, 261);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(400, 121);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.TransParent = false;
            this.btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
            // 
            // IMessagePopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 382);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.picMsgIcon);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "IMessagePopup";
            this.Text = "IMessagePopup";
            this.ResumeLayout(false);
        }
    }
}
