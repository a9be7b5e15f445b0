/*
 * Draws a themed label by building each frame in an off-screen bitmap and copying it to the
 * screen, keyed by KeyColor when IsVacateArc is set. OnPaint runs in a fixed order: background,
 * then image and text layout, then border, text, and finally the image on top. The background is a
 * slice of ParentImage, a parent panel's image scaled to the parent, the parent's colour, or the
 * label's own BackColor. The mouse handlers and OnClick act only when a handler is attached to the
 * label's own Click event; they toggle Active, which switches the text colour and adds an inverted
 * highlight. The ShouldSerialize methods compare each property with its theme or constructor
 * default, so the designer writes only changed values.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using VALDENOR.Windows.Helper;

using VALDENOR.Resources;
using SelreFen.OS;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// Paints every pixel itself in OnPaint; OnPaintBackground is left empty, so no erase happens
    /// before the finished bitmap is copied.
    /// </summary>
    public class ucLabel : ucBaseControl
    {
        /// <summary>
        /// 父对象背景 ,该属性仅仅在设计时使用
        /// </summary>	
        private Image _ParentImage = null;
        /// <summary>
        /// 是否绘制父窗口背景
        /// </summary>	
        public bool IsDrawParentBackGround = false;

        /// <summary>
        /// 是否显示上边框
        /// </summary>		
        public bool TopBorder = true;
        /// <summary>
        /// 是否显示左边界
        /// </summary>	
        public bool LeftBorder = true;
        /// <summary>
        /// 是否显示下边界
        /// </summary>		
        public bool BottomBorder = true;
        /// <summary>
        /// 是否显示右边界
        /// </summary>	
        public bool RightBorder = true;

        /// <summary>
        /// Read once from ThemesManager.Theme when the instance is created, while the matching
        /// ShouldSerialize methods compare against the theme's values at the time they are called.
        /// </summary>
        private Color borderColor = ThemesManager.Theme.LabelBoderClr;
        /// <summary>
        /// OnPaint uses this as the text colour while the control is enabled and Active.
        /// </summary>
        private Color activedForeColor = ThemesManager.Theme.LabelActivedForeClr;
        private Color disabledForeColor = ThemesManager.Theme.DisabledTextClr;
        private Image image = null;
        private VALDENOR.Windows.Helper.TextImageRelationStyle textImageRelationStyle = Helper.TextImageRelationStyle.Overlay;
        private Alignment alignment = Alignment.MiddleCenter;
        /// <summary>
        /// When not empty, it replaces ClientRectangle as the text area, but OnPaint overwrites
        /// that choice whenever an Image is set.
        /// </summary>
        private Rectangle textRect = Rectangle.Empty;
        private bool _border = false;
        private bool _dashBorder = false;
        private bool _transparent = true;
        private bool active = false;
        private bool autoAdjustmentFont = false; // 是否自动调整字体大小
        /// <summary>
        /// Also selects the measuring routine in OnPaint: native measurement inside the text
        /// rectangle when true, single-line Graphics.MeasureString when false.
        /// </summary>
        private bool wrapped = true; // 自动换行,即从上往下而不是通常的从左至右排序
        private bool isEllipsis = false; // 采用省略号表示
        /// <summary>
        /// Gap in pixels between the image and the text for ImageBeforeText. The text is shifted by
        /// WidthInImageText - 4, so the default 4 leaves the computed text rectangle unchanged,
        /// while 10 moves it 6 px right and makes it 6 px narrower.
        /// </summary>
        private int widthInImageText = 4;

        /// <summary>
        /// Sets the defaults that ShouldSerializeFont, ShouldSerializeBackColor and
        /// ShouldSerializeForeColor test against. In design mode the border colour becomes the
        /// theme's design-mode colour, which the dashed design outline uses.
        /// </summary>
        public ucLabel()
            : base()
        {
            this.Font = new Font("Lucida Sans Unicode", 22f, FontStyle.Regular);
            this.BackColor = ThemesManager.Theme.LabelBackClr;
            this.ForeColor = ThemesManager.Theme.LabelForeClr;
            if (ucBaseControl.IsDesignMode)
            {
                this.BorderColor = ThemesManager.Theme.LabelDesignModeBoderClr;
            }
        }

        /// <summary>
        /// Only clears the image references; the Image objects themselves are not disposed here.
        /// base.Dispose runs in finally even if clearing throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    this.image = null;
                    this._ParentImage = null;
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region Properties
        public Image ParentImage
        {
            get { return _ParentImage; }
            set
            {
                _ParentImage = value;
            }
        }

        /// <summary>
        /// Always false, so the designer never writes ParentImage into generated code.
        /// </summary>
        private Boolean ShouldSerializeParentImage()
        {
            // 不行列入性能属性列表里面
            //不行根据 ucBaseControl.IsDesignMode 来排除
            return false;
        }

        private Boolean ShouldSerializeForeColor()
        {
            return (ForeColor != ThemesManager.Theme.LabelForeClr);
        }
        private Boolean ShouldSerializeBackColor()
        {
            return (BackColor != ThemesManager.Theme.LabelBackClr);
        }
        /// <summary>
        /// True when the name, size or style differs from the constructor's Lucida Sans Unicode 22
        /// regular font; for example, a 20-point font with the same name is serialized.
        /// </summary>
        private Boolean ShouldSerializeFont()
        {
            return ((!Font.Name.Equals("Lucida Sans Unicode")) || (Font.Size != 22f) || (Font.Style != FontStyle.Regular));
        }

        /// <summary>
        /// 边界的颜色
        /// </summary>	
        public Color BorderColor
        {
            get
            {
                return this.borderColor;
            }
            set
            {
                this.borderColor = value;
            }
        }

        private Boolean ShouldSerializeBorderColor()
        {
            return this.BorderColor != ThemesManager.Theme.LabelBoderClr;
        }

        public Color DisabledForeColor
        {
            get
            {
                return this.disabledForeColor;
            }
            set
            {
                this.disabledForeColor = value;
            }
        }

        private Boolean ShouldSerializeDisabledForeColor()
        {
            return (DisabledForeColor != ThemesManager.Theme.DisabledTextClr);
        }

        /// <summary>
        /// 标签关联的图片对象
        /// </summary> 
        public Image Image
        {
            get
            {
                return this.image;
            }
            set
            {
                // Repaints at once only when the reference changes; assigning the same image does
                // nothing.
                if (this.image != value)
                {
                    this.image = value;

                    Refresh();
                }
            }
        }

        private Boolean ShouldSerializeImage()
        {
            return (this.Image != null);
        }

        /// <summary>
        /// 图片相对于文本的方位
        /// </summary>
        public VALDENOR.Windows.Helper.TextImageRelationStyle TextImageRelationStyle
        {
            get
            {
                return this.textImageRelationStyle;
            }
            set
            {
                this.textImageRelationStyle = value;
            }
        }

        private Boolean ShouldSerializeTextImageRelation()
        {
            return (TextImageRelationStyle != VALDENOR.Windows.Helper.TextImageRelationStyle.Overlay);
        }

        /// <summary>
        /// 标签（文本）的对齐方式
        /// </summary>
        public Alignment Alignment
        {
            get
            {
                return this.alignment;
            }
            set
            {
                this.alignment = value;
            }
        }

        private Boolean ShouldSerializeAlignment()
        {
            return (Alignment != Alignment.MiddleCenter);
        }

        /// <summary>
        /// An empty value means the whole client area is used for text; OnPaint ignores this value
        /// whenever an image is present.
        /// </summary>
        public Rectangle TextRect
        {
            get { return this.textRect; }
            set { this.textRect = value; }
        }

        private Boolean ShouldSerializeTextRect()
        {
            return false; // 不行列入性能属性列表里面
        }

        /// <summary>
        /// 是否显示边界
        /// </summary>
        public bool Border
        {
            get
            {
                return this._border;
            }
            set
            {
                this._border = value;
            }
        }

        /// <summary>
        /// Like the other boolean checks here, this returns true only when the value differs from
        /// its field default.
        /// </summary>
        private Boolean ShouldSerializeBorder()
        {
            return this.Border;
        }

        public bool DashBorder
        {
            get { return _dashBorder; }
            set { _dashBorder = value; }
        }

        private Boolean ShouldSerializeDashBorder()
        {
            return (_dashBorder != false);
        }

        /// <summary>
        /// 标签(文本)背景是否透明
        /// </summary>
        public bool Transparent
        {
            get { return _transparent; }
            set { _transparent = value; }
        }

        private Boolean ShouldSerializeTransparent()
        {
            return (Transparent != true);
        }

        /// <summary>
        /// 标签（文本）是否被激活
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                // Refresh runs only on an actual change, so the repeated Active assignments from
                // the mouse handlers do not redraw while the state stays the same.
                if (this.active != value)
                {
                    this.active = value;
                    Refresh();
                }
            }
        }

        private Boolean ShouldSerializeActive()
        {
            return this.Active;
        }

        /// <summary>
        /// 重新调整字体的大小以适应控件的宽度
        /// </summary>
        public bool AutoAdjustmentFont
        {
            get
            {
                return this.autoAdjustmentFont;
            }
            set
            {
                this.autoAdjustmentFont = value;
            }
        }

        private Boolean ShouldSerializeAutoAdjustmentFont()
        {
            return this.autoAdjustmentFont;
        }

        public bool Wrapped
        {
            get
            {
                return this.wrapped;
            }
            set
            {
                this.wrapped = value;
            }
        }

        private Boolean ShouldSerializeWrapped()
        {
            return (this.wrapped != true);
        }

        /// <summary>
        /// 采用省略号表示
        /// </summary>
        public bool IsEllipsis
        {
            get
            {
                return this.isEllipsis;
            }
            set
            {
                this.isEllipsis = value;
            }
        }

        private Boolean ShouldSerializeIsEllipsis()
        {
            return (this.isEllipsis != false);
        }

        public int WidthInImageText
        {
            get { return widthInImageText; }
            set { widthInImageText = value; }
        }

        private Boolean ShouldSerializeWidthInImageText()
        {
            return false; // 不行列入性能属性列表里面
        }
        #endregion

        #region Event
        /// <summary>
        /// Private backing delegate for the new Click event. Handlers added here are not attached
        /// to the base Control.Click, and each mouse handler below returns early when it is null.
        /// </summary>
        private EventHandler _Click = null;
        /// <summary>
        /// 标签的Click事件（点击确定时发生）。
        /// </summary>
        public new event EventHandler Click
        {
            add { this._Click += value; }
            remove { this._Click -= value; }
        }
        #endregion

        /// <summary>
        /// Last pointer position recorded by OnMouseDown and OnMouseMove, used to detect when the
        /// pointer crosses the client edge.
        /// </summary>
        int lastCursorCoordinateX = 0;
        int lastCursorCoordinateY = 0;

        #region Override Events
        /// <summary>
        /// When disabled, locked, or without a Click handler, the event is swallowed and
        /// base.OnMouseDown is not called.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                if( this._Click != null )
                {
                    this.lastCursorCoordinateX = e.X;
                    this.lastCursorCoordinateY = e.Y; 
                    this.Active = true;
                    base.OnMouseDown(e);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                if( this._Click != null )
                {
                    // Acts only when this move and the previously recorded one lie on different
                    // sides of the client boundary. For example, previous (5,5) inside and now
                    // (-3,5) outside sets Active to false; crossing back sets it to true.
                    if (this.ClientRectangle.Contains(e.X, e.Y) != this.ClientRectangle.Contains(this.lastCursorCoordinateX, this.lastCursorCoordinateY))
                    {
                        if (this.ClientRectangle.Contains(e.X, e.Y))
                            this.Active = true;
                        else
                            this.Active = false;
                    }
                    this.lastCursorCoordinateX = e.X;
                    this.lastCursorCoordinateY = e.Y; 
                    base.OnMouseMove(e);
                }
            }
        }

        /// <summary>
        /// Clears the pressed state; the handler itself is called from OnClick.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                if( this._Click != null )
                {
                    this.Active = false;
                    base.OnMouseUp(e);
                }
            }
        }


        /// <summary>
        /// Unlike the mouse handlers, this does not test Enabled. base.OnClick is not called, so
        /// only handlers added through the new Click event run, after the touch sound.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (!this.Locked)
            {
                if (this._Click != null)
                {
                    Utils.TouchingSound();  // 触击声音				
                    this._Click(this, e);
                }
            }
        }

        /// <summary>
        /// A double click is treated as one more click: the sound plays and the handlers run again,
        /// and base.OnDoubleClick is not called.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            this.OnClick(e);
        }

        /// <summary>
        /// Plays the touch sound and forwards to the base only when enabled and unlocked; otherwise
        /// the tap is dropped.
        /// </summary>
        protected override void OnTap(Helper.GestureEventArgs e)
        {
            if (this.Enabled && !this.Locked)
            {
                Utils.TouchingSound();
                base.OnTap(e);
            }
        }

        protected override void OnDoubleTap(Helper.GestureEventArgs e)
        {
            base.OnDoubleTap(e);
        }

        protected override void OnHold(Helper.GestureEventArgs e)
        {
            base.OnHold(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The whole frame is composed in this bitmap, sized to the control and clipped to the
            // client rectangle, so nothing reaches the screen until the final copy.
            Bitmap TempImage = new Bitmap(this.Width, this.Height);
            Graphics gImage = Graphics.FromImage(TempImage);
            Region rg = new Region(this.ClientRectangle);
            gImage.Clip = rg;

            // The text area defaults to the client rectangle, or to TextRect when that is set.
            Rectangle textRectangle = this.ClientRectangle;
            if (textRect != Rectangle.Empty)
                textRectangle = textRect;

            Rectangle imageRect = Rectangle.Empty;

            if (IsDrawParentBackGround && ParentImage != null)
            {
                // Copies the part of ParentImage that lies under this control (taken at Location,
                // with the control's size) to the bitmap origin.
                gImage.DrawImage(ParentImage, 0, 0, new Rectangle(this.Location.X, this.Location.Y, Width, Height), GraphicsUnit.Pixel);
            }
            #region 对父窗口的背景进行处理
            else if (Transparent)
            {
                // For a ucPanel parent with an image, the image is first stretched to the full
                // parent size, then the part under this.Bounds is copied, so the slice matches the
                // parent image scaled to the parent.
                if (Parent is ucPanel)
                {
                    ucPanel parent = Parent as ucPanel;
                    if (parent != null && parent.Image != null)
                    {
                        Bitmap bit = new Bitmap(parent.Width, parent.Height);
                        Graphics gbit = Graphics.FromImage(bit);
                        gbit.DrawImage(parent.Image, new Rectangle(0, 0, parent.Width, parent.Height), new Rectangle(0, 0, parent.Image.Width, parent.Image.Height), GraphicsUnit.Pixel);
                        gImage.DrawImage(bit, 0, 0, this.Bounds, GraphicsUnit.Pixel);
                        gbit.Dispose();
                        bit.Dispose();
                    }
                    else
                        gImage.Clear(parent.BackColor);
                }
                else
                {
                    // Other parents contribute only their BackColor.
                    gImage.Clear(Parent.BackColor);
                }
            }
            else
            {
                gImage.Clear(this.BackColor);
            }
            #endregion

            /////////////////////修改标签的显示状态的位置///////////////////
            if (Image != null)
            {
                // Returns the image rectangle and overwrites textRectangle through out, so any
                // TextRect setting is discarded whenever an image is present.
                imageRect = Helper.TextImageRelation.CalculateTextImageRelationRectangle(
                    this.TextImageRelationStyle, this.ClientRectangle, Image, out textRectangle);
                if (this.TextImageRelationStyle == VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText)
                {
                    // Shifts the text by WidthInImageText - 4. With WidthInImageText 12, the text
                    // starts 8 px further right and is 8 px narrower.
                    textRectangle = new Rectangle(textRectangle.X + WidthInImageText - 4, textRectangle.Y, textRectangle.Width - WidthInImageText + 4, textRectangle.Height);
                }

            }
            else
                imageRect = Rectangle.Empty;

            #region 绘制边界区域
            // Design mode always draws a dashed outline in BorderColor, regardless of Border and
            // the side flags.
            if (ucBaseControl.IsDesignMode)
            {
                // Width - 1 and Height - 1 keep the right and bottom edges of the 1-pixel pen
                // inside the bitmap.
                Rectangle borderRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                Pen pTempDesignMode = new Pen(this.BorderColor, 1f);
                pTempDesignMode.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                gImage.DrawRectangle(pTempDesignMode, borderRectangle);
                pTempDesignMode.Dispose();
            }
            else if (Border)
            {
                Pen pTempBorder = new Pen(this.BorderColor, 1f);
                if (DashBorder) pTempBorder.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                if (TopBorder && RightBorder && LeftBorder && BottomBorder)
                {
                    Rectangle borderRectangle = new Rectangle(0, 0, this.Width - 1, this.Height - 1);
                    gImage.DrawRectangle(pTempBorder, borderRectangle);
                }
                else
                {
                    if (LeftBorder)
                    {
                        gImage.DrawLine(pTempBorder, 0, 0, 0, Height - 1);
                    }

                    if (TopBorder)
                    {
                        gImage.DrawLine(pTempBorder, 0, 0, Width - 1, 0);
                    }

                    if (RightBorder)
                    {
                        gImage.DrawLine(pTempBorder, Width - 1, 0, Width - 1, Height - 1);
                    }

                    if (BottomBorder)
                    {
                        gImage.DrawLine(pTempBorder, 0, Height - 1, Width - 1, Height - 1);
                    }
                }
                pTempBorder.Dispose();
            }
            #endregion

            #region 绘制标签（文本）
            string text = Text;
            Rectangle textClient = textRectangle;
            // Alignment is split into separate horizontal and vertical parts for the two drawing
            // paths below.
            HorizontalAlignment hAlign = Helper.GraphicsHelper.HorizonAlign(Alignment);
            VerticalAlignment vAlign = Helper.GraphicsHelper.VerticalAlign(Alignment);

            #region draw label's text
            if (!String.IsNullOrEmpty(text))
            {
                Font font = Font;
                Color textColor = Color.Empty;
                // Colour priority: the disabled colour first, then the active colour, then
                // ForeColor.
                if (!this.Enabled)
                {
                    textColor = disabledForeColor;
                }
                else
                {
                    if (Active)
                        textColor = activedForeColor;
                    else
                        textColor = ForeColor;
                }
                ////////////////////////////////////////////
                Size textSize = Size.Empty;
                // 先测量本文的大小
                if (Wrapped)
                    textSize = SelreFen.OS.Native.MeasureString(this.Handle, text, textRectangle, font);
                else
                    textSize = gImage.MeasureString(text, font).ToSize();

                // Marks the font as created by the shrink loop, so only such a font is disposed
                // after drawing and the control's own Font is left alone.
                bool isDiposeFont = false;
                // 自动换行调整字体的大小
                if (AutoAdjustmentFont)
                {
                    // Steps the font down 1 point at a time until the measured width is at most
                    // 95% of the control width; a 200 px control allows 190 px. Once the size is
                    // under 9, the text is measured once more and the loop stops, so from a
                    // 22-point start the smallest size reached is 8.
                    while (textSize.Width > this.Width * 0.95f)
                    {
                        if (font.Size < 9)
                        {
                            if (Wrapped)
                                textSize = SelreFen.OS.Native.MeasureString(this.Handle, text, textRectangle, font);
                            else
                                textSize = gImage.MeasureString(text, font).ToSize();
                            break;
                        }
                        font = new Font(font.Name, font.Size - 1f, font.Style);

                        if (Wrapped)
                            textSize = SelreFen.OS.Native.MeasureString(this.Handle, text, textRectangle, font);
                        else
                            textSize = gImage.MeasureString(text, font).ToSize();
                        isDiposeFont = true;
                    }
                }

                if (isEllipsis)
                {
                    // Builds Win32 DrawText flags: word and end ellipsis, plus DT_CENTER or
                    // DT_RIGHT (left needs no flag) and DT_VCENTER or DT_BOTTOM (top needs no
                    // flag).
                    uint format = (UInt32)(DrawTextFormat.DT_WORD_ELLIPSIS | DrawTextFormat.DT_END_ELLIPSIS);
                    if (hAlign == HorizontalAlignment.Center) format |= (uint)DrawTextFormat.DT_CENTER;
                    else if (hAlign == HorizontalAlignment.Right) format |= (uint)DrawTextFormat.DT_RIGHT;
                    else format = format;

                    if (vAlign == Helper.VerticalAlignment.Middle) format |= (uint)DrawTextFormat.DT_VCENTER;
                    else if (vAlign == Helper.VerticalAlignment.Top) format = format;
                    else format |= (uint)DrawTextFormat.DT_BOTTOM;
                    // 省略后面的部分
                    SelreFen.OS.Native.DrawText(gImage, text, font, this.ForeColor, textClient, (int)format);
                }
                else
                {
                    var brush = new SolidBrush(textColor);

                    StringFormat format = new StringFormat();
                    // NoClip lets glyphs extend past textClient, because that rectangle is trimmed
                    // to the measured size below.
                    format.FormatFlags = StringFormatFlags.NoClip;
                    int x = 0;
                    if (hAlign == HorizontalAlignment.Center)
                    {
                        format.Alignment = StringAlignment.Center;
                        // Offsets are computed by hand from the measured size: centred 120 px text
                        // in a 200 px area gets x = 40, left and right alignment keep a 2 px
                        // margin, and a negative x (text wider than the area) is clamped to 0.
                        x = (textRectangle.Width - textSize.Width) / 2;
                    }
                    else if (hAlign == HorizontalAlignment.Left)
                    {
                        format.Alignment = StringAlignment.Near;
                        x = 2;
                    }
                    else
                    {
                        format.Alignment = StringAlignment.Far;
                        x = textRectangle.Width - textSize.Width - 2;
                    }
                    if (x < 0) x = 0;
                    format.LineAlignment = StringAlignment.Near;

                    int y = 0;
                    if (vAlign == Helper.VerticalAlignment.Middle)
                    {
                        // The vertical offset is not clamped. For example, a 60 px area with 30 px
                        // text gives y = 15 when middle-aligned.
                        y = (textRectangle.Height - textSize.Height) / 2;
                    }
                    else if (vAlign == Helper.VerticalAlignment.Top)
                    {
                        y = 2;
                    }
                    else
                    {
                        y = textRectangle.Height - textSize.Height - 2;
                    }

                    // textClient becomes the measured text box at the computed offset, capped at
                    // the area width. It serves as both the highlight rectangle and the DrawString
                    // layout box.
                    textClient = new Rectangle(textRectangle.Left + x, textRectangle.Top + y, textClient.Width > textSize.Width ? textSize.Width : textClient.Width, textSize.Height);

                    // An active label without an image gets its text box filled with the inverse
                    // of BackColor as a pressed highlight.
                    if (Active && Image == null)
                    {
                        var invertBrush = new SolidBrush(ImageHelper.InvertColor(this.BackColor));
                        gImage.FillRectangle(invertBrush, textClient);
                        invertBrush.Dispose();
                    }

                    gImage.DrawString(text, font, brush, textClient, format);
                    brush.Dispose();
                    if (isDiposeFont) font.Dispose();
                }
                // For ImageBeforeText, the image is moved to sit WidthInImageText pixels left of
                // where the text actually landed. For example, text at x 60 with a 32 px image and
                // a gap of 4 puts the image at x 24. This happens only when there is text.
                if (this.TextImageRelationStyle == VALDENOR.Windows.Helper.TextImageRelationStyle.ImageBeforeText)
                    imageRect.X = textClient.Left - (this.Image != null ? this.Image.Width : 0) - WidthInImageText;
            }
            #endregion

            #endregion

            // The image is drawn after the text, so it covers the text where the two overlap.
            if (Image != null)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(gImage, Image, imageRect, Helper.Alignment.MiddleCenter);
            }

            // With IsVacateArc, the finished bitmap is copied with KeyColor as its colour key;
            // otherwise it is copied as is.
            if (IsVacateArc)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, TempImage, this.ClientRectangle, this.ClientRectangle, KeyColor);
            }
            else
            {
                e.Graphics.DrawImage(TempImage, 0, 0);
            }

            TempImage.Dispose(); TempImage = null;
            gImage.Dispose(); gImage = null;
            rg.Dispose();
        }

        /// <summary>
        /// Kept empty because OnPaint composes the full background into its bitmap before copying
        /// it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion
    }
}
