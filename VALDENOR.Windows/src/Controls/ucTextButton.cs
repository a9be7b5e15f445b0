/*
 * A themed text button that paints its own background, optional border and single line of text.
 * Mouse down sets Active and mouse up clears it, and each change repaints in the highlight colors.
 * Clicks and taps on an unlocked button copy its DialogResult to the form returned by
 * FindFormInternal before the base handler runs. Locking the button also grays it. Painting goes
 * into an off-screen bitmap that is copied to the screen in one call, and OnPaintBackground is
 * left empty.
 */
namespace VALDENOR.Windows.Controls
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.Resources;
    using VALDENOR.Windows.Helper;
    using SelreFen.OS;

    public class ucTextButton : ucBaseButton
    {
        #region 成员字段
        /// <summary>
        /// Arbitrary caller data attached to the button. The designer never writes it, and Dispose
        /// clears it.
        /// </summary>
        private object bindingObject = null;
        private Boolean focused = false;
        private bool autoAdjustmentFont = false;
        private Alignment alignment = Alignment.MiddleCenter;
        private Boolean active = false;
        protected Boolean isGrayed = false;
        private Boolean transparent = false;
        private Boolean border = false;
        protected Color borderColor = Color.Empty;
        private System.Windows.Forms.DialogResult dialogResult = System.Windows.Forms.DialogResult.None;
        /// <summary>
        /// These three colors are read from the theme once, when the class is first used. Theme
        /// changes after that point do not affect the active or disabled colors.
        /// </summary>
        private static readonly Color activedBackClr = ThemesManager.Theme.TextButtonActivedBackClr;
        private static readonly Color activedForeClr = ThemesManager.Theme.TextButtonActivedForeClr;
        private static readonly Color disabledForeClr = ThemesManager.Theme.DisabledTextClr;
        /// <summary>
        /// Records the position of the last mouse down that the button accepted.
        /// </summary>
        private int lastCursorCoordinateX = 0;
        private int lastCursorCoordinateY = 0;
        #endregion

        #region 属性方法

        public object BindingObject
        {
            get { return bindingObject; }
            set { bindingObject = value; }
        }

        private bool ShouldSerializeBindingObject()
        {
            return false;
        }

        /// <summary>
        /// 定义字体样式的参数文件
        /// </summary>
        private bool ShouldSerializeFont()
        {
            // The font is written only when it differs from the constructor default of Lucida Sans
            // Unicode, 15 point, bold. For example, the same face at 14 point bold returns true.
            return (!Font.Name.Equals("Lucida Sans Unicode") || (double)Font.Size != 15 ||
                    Font.Style != FontStyle.Bold);
        }

        public Boolean Focused
        {
            get
            {
                return focused;
            }
            set
            {
                // Repaints only on a real change, so assigning the current value again costs no
                // redraw.
                if (focused != value)
                {
                    focused = value;
                    Refresh();
                }
            }
        }

        private Boolean ShouldSerializeFocused()
        {
            return focused;
        }

        /// <summary>
        /// The value is kept but not checked until OnPaint, where it enables shrinking the text to
        /// fit.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoAdjustmentFont
        {
            get
            {
                return autoAdjustmentFont;
            }
            set
            {
                autoAdjustmentFont = value;
            }
        }

        private Boolean ShouldSerializeAutoAdjustmentFont()
        {
            return autoAdjustmentFont;
        }

        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        private Boolean ShouldSerializeAlignment()
        {
            // MiddleCenter is the field's initial value, so only other alignments are written.
            return alignment != Alignment.MiddleCenter;
        }

        public Boolean Active
        {
            get
            {
                return active;
            }
            set
            {
                // Active switches OnPaint to the highlight colors, so the refresh makes a press
                // visible at once.
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }

        private Boolean ShouldSerializeActive()
        {
            return active;
        }

        public Boolean IsGrayed
        {
            get
            {
                return isGrayed;
            }
            set
            {
                // Does not repaint. A new gray state shows at the next paint.
                isGrayed = value;
            }
        }

        private Boolean ShouldSerializeIsGrayed()
        {
            return isGrayed;
        }

        /// <summary>
        /// 透明
        /// </summary>
        public Boolean TransParent
        {
            get
            {
                return transparent;
            }
            set
            {
                transparent = value;
            }
        }

        private Boolean ShouldSerializeTransparent()
        {
            return transparent;
        }

        public Boolean Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
        }

        private Boolean ShouldSerializeBorder()
        {
            return border;
        }

        public Color BorderColor
        {
            get
            {
                return borderColor;
            }
            set
            {
                borderColor = value;
            }
        }

        /// <summary>
        /// 该按钮的对话结果
        /// </summary>
        [DefaultValue(DialogResult.None)]
        public virtual System.Windows.Forms.DialogResult DialogResult
        {
            get { return dialogResult; }
            set { dialogResult = value; }
        }

        private bool ShouldSerializeDialogResult()
        {
            // Only a DialogResult other than None is written by the designer.
            return dialogResult != DialogResult.None;
        }

        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            set
            {
                // IsGrayed is set before the base setter runs, so the gray state is already in
                // place by then. A locked button therefore paints with the disabled text color.
                IsGrayed = value;
                base.Locked = value;
            }
        }
        #endregion

        #region 成员方法
        protected override void Dispose(bool disposing)
        {
            // The base Dispose sits in finally, so it runs even if clearing the reference throws.
            try
            {
                if (disposing)
                {
                    bindingObject = null;
                }
            }
            catch
            {
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public ucTextButton()
        {
            BackColor = ThemesManager.Theme.TextButtonBackClr;
            ForeColor = ThemesManager.Theme.TextButtonForeClr;
            BorderColor = ThemesManager.Theme.TextButtonBorderClr;
            // This font matches the default that ShouldSerializeFont compares against.
            Font = new Font("Lucida Sans Unicode", 15f, FontStyle.Bold);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked button drops the event without calling the base, so base
            // handlers never see it.
            if (Enabled && !Locked)
            {
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                // The highlight stays on until mouse up or a tap clears Active.
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {

            if (Enabled && !Locked)
            {
                base.OnMouseMove(e);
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
                Form form = FindFormInternal();
                // The form is written only when its DialogResult differs. In WinForms, a non-None
                // result on a modal form closes it.
                if (form != null && form.DialogResult != dialogResult)
                {
                    form.DialogResult = dialogResult;
                }
                base.OnClick(e);
            }
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            // A double click takes the same path as a click, with the same lock check and
            // DialogResult copy.
            OnClick(e);
        }

        protected override void OnTap(GestureEventArgs e)
        {
            if (!Locked)
            {
                // The touch sound plays before the form's DialogResult is updated and the base tap
                // runs.
                Utils.TouchingSound();
                Form form = FindFormInternal();
                if (form != null && form.DialogResult != dialogResult)
                {
                    form.DialogResult = dialogResult;
                }
                base.OnTap(e);
                // Clears the pressed highlight after the tap has been handled.
                Active = false;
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
            // The whole frame is built in this bitmap and copied in one DrawImage, so the screen
            // never shows a half-drawn state.
            Bitmap buffer = new Bitmap(Width, Height);
            Graphics graph = Graphics.FromImage(buffer);
            Region region = new Region(ClientRectangle);
            graph.Clip = region;
            Color foreClr = ForeColor;
            Rectangle rect = ClientRectangle;
            // There are three cases. Enabled and pressed or focused uses the active colors.
            // Enabled and idle uses the parent background when TransParent is set, otherwise
            // BackColor. Disabled or grayed uses that same background with the disabled text
            // color.
            if (Enabled && !isGrayed)
            {
                if (Active || Focused)
                {
                    graph.Clear(activedBackClr);
                    foreClr = activedForeClr;
                }
                else
                {
                    if (TransParent)
                    {
                        GraphicsHelper.DrawBackground(graph, this);
                    }
                    else
                    {
                        graph.Clear(BackColor);
                    }
                }
            }
            else
            {
                if (TransParent)
                    GraphicsHelper.DrawBackground(graph, this);
                else
                    graph.Clear(BackColor);
                foreClr = disabledForeClr;
            }
            // In the designer, the button gets a 1 px dashed outline in BorderColor. At run time,
            // a 2 px border is drawn only when Border is set.
            if (ucBaseControl.IsDesignMode)
            {
                Pen pen = new Pen(BorderColor);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                graph.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                pen.Dispose();
            }
            else if (Border)
            {
                Pen pen = new Pen(BorderColor, 2);
                GraphicsHelper.DrawRectangle(graph, pen, ClientRectangle);
                pen.Dispose();
            }
            string text = Text;
            if (!string.IsNullOrEmpty(text))
            {
                // This flag is true only when a smaller font was created below. Only that font is
                // disposed, never the control's own Font.
                Boolean originalFont = false;
                Font font = Font;
                SizeF size = e.Graphics.MeasureString(text, font);
                Size nativeSize;
                if (AutoAdjustmentFont)
                {
                    // The shrink loop lowers the size by one point while the text is wider than
                    // 95% of the client width. For example, at width 100 the limit is 95, so 15
                    // point text measuring 120 tries 14, then 13, and so on. Once the size is
                    // below 10, the text is measured natively in a box 95% wide and the loop
                    // stops.
                    while (size.Width > rect.Width * 0.95f)
                    {
                        if (font.Size < 10)
                        {
                            nativeSize = Native.MeasureString(Handle, text, new Rectangle(rect.Left, rect.Top, (int)(rect.Width * 0.95f), rect.Height), font);
                            size = new SizeF(nativeSize.Width, nativeSize.Height);
                            break;
                        }
                        font = new Font(font.Name, font.Size - 1, font.Style);
                        size = e.Graphics.MeasureString(text, font);
                        originalFont = true;
                    }
                }
                float x, y;
                StringFormat format = new StringFormat();
                format.FormatFlags = StringFormatFlags.NoWrap;
                HorizontalAlignment ha = GraphicsHelper.HorizonAlign(Alignment);
                if (ha == HorizontalAlignment.Center)
                {
                    format.Alignment = StringAlignment.Center;
                    // Centered text starts at half the spare width. For example, width 100 and
                    // text 60 gives x = 20.
                    x = (rect.Width - size.Width) / 2f;

                }
                else if (ha == HorizontalAlignment.Left)
                {
                    format.Alignment = StringAlignment.Near;
                    x = 2;
                }
                else
                {
                    format.Alignment = StringAlignment.Far;
                    x = rect.Width - size.Width - 2;
                }
                // Text wider than the control starts 2 px from the left edge instead of a negative
                // offset.
                if (x < 2) x = 2;
                format.LineAlignment = StringAlignment.Near;
                VerticalAlignment va = GraphicsHelper.VerticalAlign(Alignment);
                if (va == VerticalAlignment.Middle)
                {
                    // Middle alignment splits the spare height. For example, height 40 and text 24
                    // gives y = 8.
                    y = (rect.Height - size.Height) / 2;
                }
                else if (va == VerticalAlignment.Top)
                {
                    y = 2;
                }
                else
                {
                    y = rect.Height - size.Height - 2;
                }
                SolidBrush brush = new SolidBrush(foreClr);
                // The drawing box is capped at the client width minus 4, so long text with NoWrap
                // is clipped. For example, width 100 and text 120 gives a box width of 96.
                RectangleF destRect = new RectangleF(rect.Left + x, rect.Top + y, (rect.Width - 4) > size.Width ? size.Width : (rect.Width - 4), size.Height);
                graph.DrawString(text, font, brush, destRect, format);
                if (originalFont) font.Dispose();
            }
            e.Graphics.DrawImage(buffer, 0, 0);
            graph.Dispose();
            buffer.Dispose();
            region.Dispose();

        }


        /// <summary>
        /// Left empty because OnPaint covers the whole client area, so a separate erase step is not
        /// needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        #endregion
    }
}
