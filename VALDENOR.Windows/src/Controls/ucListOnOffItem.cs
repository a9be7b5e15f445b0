/*
 * Draws a list row with a head area on the left and an on/off switch image on the right. The head
 * area holds an optional image, a main line of text that can come from a keyword lookup, and an
 * optional second line. A tap flips SwitchState, which raises the state-changed event and
 * repaints, while mouse down and mouse up set and clear Active, which tints the background.
 * OnPaint fills an off-screen bitmap, calls OnDrawListHead for the text, adds the switch and
 * copies the result to the screen. Locked blocks input, and the ShouldSerialize methods keep
 * default values out of designer-generated code.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls
{
    public class ucListOnOffItem : ucBaseControl
    {
        #region Public Event
        public event OnSwitchOptionsStateChangedEventHandler OnSwitchaStateChangedEvent
        {
            // Synchronized locks on the instance, so concurrent add and remove calls cannot lose a
            // handler.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { switchStateChangedHandler += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { switchStateChangedHandler -= value; }
        }
        #endregion

        #region Protect Field
        /// <summary>
        /// Shared theme images that are only referenced and never disposed here. OnPaint places the
        /// switch by the size of the Off image for either state.
        /// </summary>
        protected Image SwitchImage_Off = ImagesManager.Windows.Close;
        protected Image SwitchImage_On = ImagesManager.Windows.Open;
        #endregion

        #region Private Field
        /// <summary>
        /// Invoked from SwitchState with a null argument; null means there is no subscriber.
        /// </summary>
        private OnSwitchOptionsStateChangedEventHandler switchStateChangedHandler = null;
        private bool border = true;
        private int borderWidth = 1;
        private Color borderColor = ThemesManager.Theme.ListItemBorderClr;
        private bool topBorder = false;
        private Font textFont = new Font("Lucida Sans Unicode", 18, FontStyle.Bold);
        private VerticalAlignment headTextAlign = VerticalAlignment.Middle;
        private string headText = null;
        private string localizableHeadTextKeyword = string.Empty;
        private string headSecondRowText = null;
        private Image headImage = null;
        private bool headImageVisible = false;
        /// <summary>
        /// Extra pixels kept free to the right of the switch. It moves the switch left and narrows
        /// the head text by the same amount.
        /// </summary>
        public int LengthOfTailGap = 0;
        private bool _SwitchState = false;
        private bool roundRect = false;
        private Color roundClr = Color.Empty;
        private bool autoAdjustmentFont = true;
        private bool active = false;
        /// <summary>
        /// Backing store for the overridden BackColor; OnPaint clears with it when the row is not
        /// Active.
        /// </summary>
        private Color backColor = Color.Empty;
        #endregion

        #region Protect Field
        /// <summary>
        /// Created in the constructor from the theme fore color and used only for the second head
        /// row; Dispose releases it.
        /// </summary>
        protected Brush textBrush = null;

        #endregion

        #region Ctor
        public ucListOnOffItem()
            : base()
        {
            // Layout is suspended while the defaults are applied, then resumed without forcing a
            // layout pass.
            SuspendLayout();
            Font = new Font("Lucida Sans Unicode", 22, FontStyle.Bold);
            IsVacateArc = false;

            Border = true;
            BackColor = ThemesManager.Theme.ListItemBackClr;
            BorderColor = ThemesManager.Theme.ListItemBorderClr;
            BorderWidth = 1;
            ForeColor = ThemesManager.Theme.ListItemForeClr;
            textBrush = new SolidBrush(ThemesManager.Theme.ListItemForeClr);
            ResumeLayout(false);
        }
        #endregion

        #region Properties
        public bool Border
        {
            get { return border; }
            set { border = value; }
        }
        /// <summary>
        /// WinForms designer convention: a false result keeps the property out of generated code,
        /// so only a non-default value (here Border set to false) is written.
        /// </summary>
        private bool ShouldSerializeBorder()
        {
            return !border;
        }

        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }
        private bool ShouldSerializeBorderWidth()
        {
            return BorderWidth != 1;
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }
        private bool ShouldSerializeBorderColor()
        {
            return borderColor != ThemesManager.Theme.ListItemBorderClr;
        }

        public bool TopBorder
        {
            get { return topBorder; }
            set { topBorder = value; }
        }
        private bool ShouldSerializeTopBorder()
        {
            return topBorder;
        }

        private bool ShouldSerializeFont()
        {
            return false;
        }

        public Font TextFont
        {
            get { return textFont; }
            set { textFont = value; }
        }
        private bool ShouldSerializeTextFont()
        {
            // Any font other than Lucida Sans Unicode, 18 point, bold counts as changed and is
            // serialized.
            return (!(textFont.Name.Equals("Lucida Sans Unicode") && textFont.Size == 18 && textFont.Style == FontStyle.Bold));
        }

        public VerticalAlignment HeadTextAlign
        {
            get { return headTextAlign; }
            set { headTextAlign = value; }
        }
        private bool ShouldSerializeHeadTextAlign()
        {
            return false;
        }

        public string HeadText
        {
            get
            {
                // A keyword wins when its lookup returns text. With no keyword, or an empty
                // lookup, the getter falls back to the stored headText, so setting HeadText shows
                // nothing new while a keyword resolves.
                if (!string.IsNullOrEmpty(LocalizableHeadTextKeyword))
                {
                    string str = StringsManager.GetString(LocalizableHeadTextKeyword);
                    if (!string.IsNullOrEmpty(str))
                        return str;
                }

                return headText;
            }
            set
            {
                headText = value;
                // Repaints on every set, even when the value is unchanged.
                Refresh();
            }
        }
        private bool ShouldSerializeHeadText()
        {
            return !string.IsNullOrEmpty(HeadText);
        }

        public string LocalizableHeadTextKeyword
        {
            get { return localizableHeadTextKeyword; }
            set
            {
                localizableHeadTextKeyword = value;
                // Repaints only when the form holding the control is visible; otherwise the new
                // keyword appears on the next paint.
                if (base.TopLevelControl != null && base.TopLevelControl.Visible)
                {
                    Refresh();
                }
            }
        }
        private bool ShouldSerializeLocalizableTextKeyword()
        {
            return !string.IsNullOrEmpty(this.LocalizableHeadTextKeyword);
        }

        public string HeadSecondRowText
        {
            get { return headSecondRowText; }
            set
            {
                headSecondRowText = value;
                Refresh();
            }
        }
        private bool ShouldSerializeHeadSecondRowText()
        {
            return !string.IsNullOrEmpty(headSecondRowText);
        }

        public Image HeadImage
        {
            get { return headImage; }
            set { headImage = value; }
        }
        private bool ShouldSerializeHeadImage()
        {
            return (HeadImage != null);
        }

        public bool HeadImageVisible
        {
            get { return headImageVisible; }
            set { headImageVisible = value; }
        }
        private bool ShouldSerializeHeadImageVisible()
        {
            return HeadImageVisible;
        }

        public bool SwitchState
        {
            get { return _SwitchState; }
            set
            {
                // Assigning the current value does nothing: no event and no repaint.
                if (_SwitchState != value)
                {
                    _SwitchState = value;
                    // Handlers run before the repaint and already see the new state.
                    if (switchStateChangedHandler != null) switchStateChangedHandler(this, null);
                    Refresh();
                }
            }
        }

        public bool RoundRect
        {
            get { return roundRect; }
            set { roundRect = value; }
        }
        private bool ShouldSerializeRoundRect()
        {
            return roundRect;
        }

        public Color RoundClr
        {
            get { return roundClr; }
            set { roundClr = value; }
        }
        private bool ShouldSerializeRoundClr()
        {
            return false;
        }


        public bool AutoAdjustmentFont
        {
            get { return autoAdjustmentFont; }
            set { autoAdjustmentFont = value; }
        }
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return !autoAdjustmentFont;
        }

        public bool Active
        {
            get { return active; }
            set
            {
                // Every mouse down and up assigns this, so it repaints only on an actual change.
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeActive()
        {
            return active;
        }

        public override Color BackColor
        {
            get { return backColor; }
            set
            {
                backColor = value;
            }
        }

        private bool ShouldSerializeBackColor()
        {
            return false;
        }

        private bool ShouldSerializeForeColor()
        {
            return false;
        }
        #endregion

        #region overridden methods

        protected override void Dispose(bool disposing)
        {
            // Cleanup errors are swallowed, and base.Dispose still runs in finally. The shared
            // switch images are only dereferenced, while the brush and font this control created
            // are disposed.
            try
            {
                if (disposing)
                {
                    headText = string.Empty;
                    localizableHeadTextKeyword = string.Empty;

                    SwitchImage_Off = null;
                    SwitchImage_On = null;

                    if (textBrush != null)
                    {
                        textBrush.Dispose();
                        textBrush = null;
                    }

                    if (textFont != null)
                    {
                        textFont.Dispose();
                        textFont = null;
                    }
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked row neither highlights nor raises MouseDown. OnMouseUp uses the
            // same check, so Active is cleared under the same conditions.
            if (Enabled && !Locked)
            {
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            if (!Locked)
            {
                base.OnClick(e);
            }
        }

        /// <summary>
        /// A double click is handled as a single click, so the second press of a quick pair still
        /// counts.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            OnClick(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                // The sound plays before the toggle. Active is then reset, so the repaint after
                // the toggle shows no highlight.
                Utils.TouchingSound();
                SwitchState = !SwitchState;
                Active = false;
                base.OnTap(e);
            }
        }

        protected override void OnDoubleTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnDoubleTap(e);
            }
        }

        protected override void OnHold(GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnHold(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into this bitmap and copied to the screen once at the end, after
            // which the bitmap and its Graphics are disposed.
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);

            // Rounded mode clears with BackColor, then draws a rounded rectangle over the whole
            // area with 8, 8 corners. Both of its colors are the active color or RoundClr.
            if (RoundRect)
            {
                g.Clear(BackColor);
                Color c = Active ? ThemesManager.Theme.ListItemActivedBackClr : RoundClr;
                Native.RoundRect(g, DashStyle.Solid, 1, c, c, new Rectangle(0, 0, Width, Height), 8, 8);
            }
            else
            {
                Color bgColor = Active ? ThemesManager.Theme.ListItemActivedBackClr : BackColor;
                g.Clear(bgColor);
            }
            if (Border)
            {
                Pen p = new Pen(BorderColor, BorderWidth);
                // Edge points come from Utils.CalulatePoints in screen coordinates and are mapped
                // back to client coordinates. The first pair is drawn only when topBorder is set;
                // the second pair is always drawn.
                if (IsVacateArc)
                {
                    Point[] points = Utils.CalulatePoints(base.PointToScreen(new Point(0, 0)), base.Size, borderWidth);
                    for (int i = 0; i < points.Length; i++)
                    {
                        points[i] = base.PointToClient(points[i]);
                    }
                    if (topBorder) g.DrawLine(p, points[0].X, points[0].Y, points[1].X, points[1].Y);
                    g.DrawLine(p, points[2].X, points[2].Y, points[3].X, points[3].Y);
                }
                else
                {
                    // Lines are offset by (BorderWidth + 1) / 2 to keep the pen inside the bitmap.
                    // With BorderWidth 3, the top line lies at y 2 and the bottom line at Height -
                    // 2.
                    if (TopBorder) g.DrawLine(p, 0, (BorderWidth + 1) / 2, Width, (BorderWidth + 1) / 2);
                    g.DrawLine(p, 0, Height - (BorderWidth + 1) / 2, Width, Height - (BorderWidth + 1) / 2);
                }
                p.Dispose();
            }

            OnDrawListHead(g);

            //画切换按钮
            int x = Width - 10 - SwitchImage_Off.Width - LengthOfTailGap;
            // x leaves 10 pixels plus LengthOfTailGap at the right edge, so Width 400, an 80-wide
            // image and no gap give x 310. y centres the switch, or pins it to 0 when the row is
            // shorter than the image.
            int y = (Height < SwitchImage_Off.Height) ? (0) : ((Height - SwitchImage_Off.Height) / 2);
            Image swImage = null;
            if (_SwitchState)
            {
                swImage = SwitchImage_On;
            }
            else
            {
                swImage = SwitchImage_Off;
            }
            bool isClone = false;
            // When the row is disabled, a gray copy is drawn instead. isClone marks that copy so
            // that only it is disposed afterwards and the shared switch images are kept.
            if (!Enabled)
            {
                swImage = Helper.ImageConverter.ConvertToGray(swImage);
                isClone = true;
            }
            if (swImage != null) GraphicsHelper.DrawImageWithDefaultColorKey(g, swImage,
                new Rectangle(x, y, swImage.Width, swImage.Height),
                new Rectangle(0, 0, swImage.Width, swImage.Height));

            if (isClone && swImage != null)
            {
                swImage.Dispose();
                swImage = null;
            }

            // With IsVacateArc, the bitmap is copied through GraphicsHelper with KeyColor;
            // otherwise it is drawn directly at the origin.
            if (IsVacateArc)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, bmp, base.ClientRectangle, base.ClientRectangle, KeyColor);
            }
            else
            {
                e.Graphics.DrawImage(bmp, 0, 0);
            }
            g.Dispose();
            bmp.Dispose();
        }

        #endregion

        #region public methods
        /// <summary>
        /// Lays out and draws the head image and text into g. OnPaint calls it after the background
        /// and border and before the switch.
        /// </summary>
        public void OnDrawListHead(Graphics g)
        {
            int startX = 4;
            int startY = 0;
            int width = 0;

            // With a visible head image, the text starts 14 pixels after it, so a 32-wide image
            // gives 4 + 32 + 14 = 50. With HeadImageVisible set but no image, 54 pixels are
            // reserved instead. The text width leaves 20 pixels, LengthOfTailGap and the switch
            // width on the right.
            if (HeadImageVisible)
            {
                if (HeadImage != null)
                {
                    Rectangle destRect = new Rectangle(startX, (Height - HeadImage.Height) / 2, HeadImage.Width, HeadImage.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, HeadImage, destRect, new Rectangle(0, 0, HeadImage.Width, HeadImage.Height));
                    startX += HeadImage.Width + 14;
                }
                else
                    startX += 54;
                width = Width - startX - 20 - LengthOfTailGap - SwitchImage_On.Width;
            }
            else
            {
                startX = 8;
                width = Width - 20 - LengthOfTailGap - SwitchImage_On.Width;
            }

            string strHeadText = HeadText;
            SizeF sizeF = SizeF.Empty;
            int textHeight = 0;

            // An empty head still measures a single space, so the second row keeps its vertical
            // position.
            bool isEmptyString = string.IsNullOrEmpty(strHeadText);
            if (isEmptyString)
                textHeight = (int)g.MeasureString(" ", Font).Height;
            else
            {
                sizeF = g.MeasureString(strHeadText, Font);
                textHeight = (int)sizeF.Height;
            }

            // With a second row, the first line is centred in the top half: Height 100 and
            // textHeight 30 give (50 - 30) / 2 = 10, and the second row is later drawn at 10 + 50
            // = 60. Otherwise HeadTextAlign picks 4 pixels from the top, centred, or 4 pixels from
            // the bottom.
            if (!string.IsNullOrEmpty(HeadSecondRowText))
                startY = ((Height / 2) - textHeight) / 2;
            else
            {
                if (HeadTextAlign == VerticalAlignment.Top)
                    startY = 4;
                else if (HeadTextAlign == VerticalAlignment.Middle)
                    startY = (Height - textHeight) / 2;
                else
                    startY = Height - textHeight - 4;
            }

            Rectangle rect = new Rectangle(startX, startY, width, textHeight);
            //画出表头文字
            if (!string.IsNullOrEmpty(strHeadText))
            {
                bool disposeFont = false;
                Font font = Font;
                // Shrinks one point at a time until the text fits within 95% of the rectangle
                // width (190 of 200, say) and within textHeight, and stops once the size falls
                // below 10. The control's own Font is never disposed; disposeFont turns true with
                // the first new font, and every font made here is disposed once replaced or used.
                if (AutoAdjustmentFont)
                {
                    while (sizeF.Width > rect.Width * 0.95 || sizeF.Height > textHeight)
                    {
                        if (font.Size < 10) { break; }
                        Font temp = font;
                        font = new Font(temp.Name, temp.Size - 1, temp.Style);
                        if (disposeFont)
                        {
                            temp.Dispose();
                            temp = null;
                        }
                        else
                        {
                            disposeFont = true;
                        }
                        sizeF = g.MeasureString(strHeadText, font);
                    }
                }

                // Text is drawn left-aligned inside rect in the current ForeColor.
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Near;
                SolidBrush brush = new SolidBrush(ForeColor);
                g.DrawString(strHeadText, font, brush, rect, format);
                brush.Dispose();

                if (disposeFont)
                {
                    font.Dispose();
                    font = null;
                }
            }

            //画出表头下方第二行文字
            if (!string.IsNullOrEmpty(HeadSecondRowText))
            {
                // The second row moves down half the control height and uses the unshrunk Font
                // with textBrush, so it keeps the theme color from the constructor rather than
                // ForeColor.
                startY += Height / 2;
                g.DrawString(HeadSecondRowText, Font, textBrush, startX, startY);
            }
        }
        #endregion

        /// <summary>
        /// Left empty because OnPaint covers the whole client area with its bitmap, so no separate
        /// background pass is needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
    }
}
