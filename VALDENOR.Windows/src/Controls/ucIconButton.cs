/*
 * Draws a button from an optional background image, an optional icon and text, and turns mouse
 * presses into taps. Mouse down sets Active and may start a repeat timer, and mouse up clears
 * Active. A tap plays a sound unless IsMute is set, passes the tap to the base class and clears
 * Active again. OnPaint composes each frame in an off-screen bitmap in a fixed order: background,
 * then icon through PaintImage, then border, then text. PaintImage returns the rectangle the text
 * lays out in, and OnPaint copies the finished bitmap to the screen in one draw.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 用於呈現圖示按鈕，可設定其透明背景
    /// </summary>
    public class ucIconButton : ucBaseButton
    {
        private bool isMute = false;
        /// <summary>
        /// 點擊時是否發生聲音
        /// </summary>
        public bool IsMute
        {
            get
            {
                return isMute;
            }
            set
            {
                isMute = value;
            }
        }

        /// <summary>
        /// 與綁定陣列，藉由開發者設定的Class物件類型
        /// </summary>
        protected object bindingObject = null;
        public object BindingObject
        {
            get
            {
                return bindingObject;
            }
            set
            {
                bindingObject = value;
            }
        }

        /// <summary>
        /// Returns false, so the designer never writes BindingObject. The other ShouldSerialize
        /// methods below that return false keep their properties out of designer code in the same
        /// way.
        /// </summary>
        private bool ShouldSerializeBindingObject()
        {
            return false;
        }

        private bool ShouldSerializeFont()
        {
            // ShouldSerializeFont returns true when the name differs from Lucida Sans
            // Unicode, the size is not 15 or the style is not Bold. A font that differs from the
            // constructor default in any one of these three is written by the designer.
            return !Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 15 || Font.Style != System.Drawing.FontStyle.Bold;
        }

        /// <summary>
        /// 指示目前按鈕是否為輸入焦點
        /// </summary>
        private bool focused = false;
        /// <summary>
        /// 指示目前按鈕是否為輸入焦點
        /// </summary>
        public bool Focused
        {
            get
            {
                return focused;
            }
            set
            {
                // Repaints only when the value really changes, so setting the same value again
                // costs no redraw. Focused works like Active in OnPaint and PaintImage: both pick
                // the active background, active image and active back colour.
                if (focused != value)
                {
                    focused = value;
                    Refresh();
                }
            }
        }
        /// <summary>
        /// The value is written only when it is true, so false counts as the default.
        /// </summary>
        private bool ShouldSerializeFocused()
        {
            return focused;
        }

        /// <summary>
        /// 取得或設定是否啟用自動調整字型功能，若啟用會縮小字體以符合按鈕寬度
        /// </summary>
        private bool autoAdjustmentFont = false;
        /// <summary>
        /// 取得或設定是否啟用自動調整字型功能，若啟用會縮小字體以符合按鈕寬度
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
        private bool ShouldSerializeAutoAdjustmentFont()
        {
            return autoAdjustmentFont;
        }

        /// <summary>
        /// 取得或設定按鈕內部的圖片與文字要如何排列
        /// </summary>
        private Alignment alignment = Alignment.MiddleCenter;
        /// <summary>
        /// 取得或設定按鈕內部的圖片與文字要如何排列
        /// </summary>
        public Alignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }
        /// <summary>
        /// MiddleCenter matches the field's initial value, so only other alignments are written.
        /// </summary>
        private bool ShouldSerializeAlignment()
        {
            return alignment != Alignment.MiddleCenter;
        }

        /// <summary>
        /// 取得或設定是否在圖片與文字和背景色一致時,是否讓圖片與文字的色彩相關背景色
        /// </summary>
        private bool isFilterlefttopColor = true;
        /// <summary>
        /// 取得或設定是否在圖片與文字和背景色一致時,是否讓圖片與文字的色彩相關背景色
        /// </summary>
        public bool IsFilterlefttopColor
        {
            get
            {
                return isFilterlefttopColor;
            }
            set
            {
                isFilterlefttopColor = value;
            }
        }
        private bool ShouldSerializeIsFilterlefttopColor()
        {
            return false;
        }

        /// <summary>
        /// An empty rectangle means automatic layout. Any other value replaces the text rectangle
        /// that PaintImage computes, for example TextRect (10, 5, 80, 20) lays text out in that
        /// box, whatever the icon layout is.
        /// </summary>
        private Rectangle textRect = Rectangle.Empty;
        /// <summary>
        /// 設定 字串要繪在什麼矩形區域,若為空則自動依版型設計
        /// </summary>
        public Rectangle TextRect
        {
            get
            {
                return textRect;
            }
            set
            {
                textRect = value;
            }
        }
        private bool ShouldSerializeTextRect()
        {
            return false;
        }

        /// <summary>
        /// When this is not Rectangle.Empty, it replaces the icon rectangle from TextImageRelation,
        /// but the text rectangle is still taken from that calculation.
        /// </summary>
        private Rectangle imageRec = Rectangle.Empty;
        /// <summary>
        /// 設定圖片要繪在什麼矩形區域,若為空則自動依版型設計
        /// </summary>
        public Rectangle ImageRec
        {
            get
            {
                return imageRec;
            }
            set
            {
                imageRec = value;
            }
        }
        private bool ShouldSerializeImageRec()
        {
            return false;
        }

        private Image image = null;
        /// <summary>
        /// 取得或設定預設顯示圖片
        /// </summary>
        public Image Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
                // Unlike most setters here, this one repaints at once, even when the same image is
                // set again. Setters without Refresh take effect at the next paint.
                Refresh();
            }
        }
        private bool ShouldSerializeImage()
        {
            return Image != null;
        }

        private Image activeImage = null;
        /// <summary>
        /// 取得或設定被啟用時,預設顯示圖片
        /// </summary>
        public Image ActiveImage
        {
            get
            {
                return activeImage;
            }
            set
            {
                activeImage = value;
            }
        }

        private bool ShouldSerializeActiveImage()
        {
            return ActiveImage != null;
        }

        /// <summary>
        /// When true, OnPaint copies from the background image the area under the control's
        /// Location. For example, a button at (100, 40) sized 80x30 shows source pixels (100, 40,
        /// 80, 30), so buttons that share one picture line up with it.
        /// </summary>
        private bool isUseLocationDrawBackbmp = true;
        /// <summary>
        /// 是否使用按鈕的位子來決定背景要畫出圖片中的那個區塊
        /// </summary>
        public bool IsUseLocationDrawBackbmp
        {
            get
            {
                return isUseLocationDrawBackbmp;
            }
            set
            {
                isUseLocationDrawBackbmp = value;
            }
        }
        private bool ShouldSerializeIsUseLocationDrawBackbmp()
        {
            return false;
        }

        /// <summary>
        /// 按鈕的預設背景圖片，若此值為null則按鈕透明
        /// </summary>
        protected Image _Background = null;
        /// <summary>
        /// 按鈕的預設背景圖片，若此值為null則按鈕透明
        /// </summary>
        public Image BackgroundImage
        {
            get
            {
                return _Background;
            }
            set
            {
                _Background = value;
            }
        }
        private bool ShouldSerializeBackgroundImage()
        {
            return false;
        }

        /// <summary>
        /// 按鈕的啟用時背景圖片，若此值為null則沿用預設背景圖片
        /// </summary>
        protected Image _BackgroundActive = null;
        /// <summary>
        /// 按鈕的啟用時背景圖片，若此值為null則沿用預設背景圖片
        /// </summary>
        public Image BackgroundImageActive
        {
            get
            {
                return _BackgroundActive;
            }
            set
            {
                _BackgroundActive = value;
            }
        }
        private bool ShouldSerializeBackgroundImageActive()
        {
            return false;
        }

        /// <summary>
        /// 按鈕的不可用時背景圖片，若此值為null則沿用預設背景圖片
        /// </summary>
        protected Image _BackgroundDisable = null;
        /// <summary>
        /// 按鈕的不可用時背景圖片，若此值為null則沿用預設背景圖片
        /// </summary>
        public Image BackgroundImageDisable
        {
            get
            {
                return _BackgroundDisable;
            }
            set
            {
                _BackgroundDisable = value;
            }
        }
        private bool ShouldSerializeBackgroundImageDisable()
        {
            return false;
        }

        #region 按鈕顯示邊框
        /// <summary>
        /// 是否有上邊框
        /// </summary>
        public bool TopBorder = true;
        /// <summary>
        /// 是否有左邊框
        /// </summary>
        public bool LeftBorder = true;
        /// <summary>
        /// 是否有下邊框
        /// </summary>
        public bool DownBorder = true;
        /// <summary>
        /// 是否有右邊框
        /// </summary>
        public bool RightBorder = true;
        #endregion
        /// <summary>
        /// 取得或設定預設圖片與文字之間的排列方式
        /// </summary>
        private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.Overlay;
        /// <summary>
        /// 取得或設定預設圖片與文字之間的排列方式
        /// </summary>
        public TextImageRelationStyle TextImageRelationStyle
        {
            get
            {
                return textImageRelationStyle;
            }
            set
            {
                textImageRelationStyle = value;
            }
        }
        private bool ShouldSerializeTextImageRelationStyle()
        {
            // Overlay matches the field's initial value, so only other styles are written.
            return TextImageRelationStyle != TextImageRelationStyle.Overlay;
        }

        /// <summary>
        /// 設定與取得按鈕是否為啟用狀態
        /// </summary>
        private bool active = false;
        /// <summary>
        /// 設定與取得按鈕是否為啟用狀態
        /// </summary>
        public bool Active
        {
            get
            {
                return active;
            }
            set
            {
                // Active is set on mouse down and cleared on mouse up and after each tap. The
                // check stops Refresh from running when nothing changed.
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

        /// <summary>
        /// 啟動或關閉灰階效果
        /// </summary>
        protected bool isGrayed = false;
        /// <summary>
        /// 啟動或關閉灰階效果
        /// </summary>
        public bool IsGrayed
        {
            get
            {
                return isGrayed;
            }
            set
            {
                // Changing this does not repaint by itself. While it is true, OnPaint takes the
                // grayed path for colour backgrounds even when the control is enabled.
                isGrayed = value;
            }
        }
        private bool ShouldSerializeIsGrayed()
        {
            return isGrayed;
        }


        /// <summary>
        /// 設定或取得背景透明或不透明
        /// </summary>
        private bool transparent = false;
        /// <summary>
        /// 取得或設定背景透明或不透明
        /// </summary>
        public bool TransParent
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
        private bool ShouldSerializeTransparent()
        {
            return transparent;
        }

        /// <summary>
        /// 是否顯示按鈕的外圍邊框
        /// </summary>
        private bool border = false;
        /// <summary>
        /// 是否顯示按鈕的外圍邊框
        /// </summary>
        public bool Border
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
        private bool ShouldSerializeBorder()
        {
            return border;
        }

        /// <summary>
        /// 按鈕的外圍邊框
        /// </summary>
        protected Color borderColor = ThemesManager.Theme.IconButtonBorderClr;
        /// <summary>
        /// 按鈕的外圍邊框
        /// </summary>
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

        private bool textVisible = true;
        /// <summary>
        /// 設定與取得按鈕內的文字是否顯示
        /// </summary>
        public bool TextVisible
        {
            get
            {
                return textVisible;
            }
            set
            {
                textVisible = value;
            }
        }
        private bool ShouldSerializeTextVisible()
        {
            return false;
        }

        /// <summary>
        /// 鎖定按鈕時一併啟動或關閉灰階效果
        /// </summary>
        public override bool Locked
        {
            get
            {
                return base.Locked;
            }
            // IsGrayed follows Locked in both directions. Unlocking therefore clears any gray
            // state that was set through IsGrayed on its own.
            set
            {
                IsGrayed = value;
                base.Locked = value;
            }
        }

        /// <summary>
        /// 建構Method，初始化Component屬性
        /// </summary>
        public ucIconButton()
        {
            // The ButtonNormal theme colours set here replace the field initialisers, so
            // borderColor ends up as ButtonNormalBorderColor rather than IconButtonBorderClr.
            BackColor = ThemesManager.Theme.ButtonNormalBackColor;
            ForeColor = ThemesManager.Theme.ButtonNormalForeColor;
            borderColor = ThemesManager.Theme.ButtonNormalBorderColor;
            // This font is the default that ShouldSerializeFont compares against. If one changes,
            // the other must change too.
            Font = new Font("Lucida Sans Unicode", 15, FontStyle.Bold);
            this.IsMute = false;
        }

        #region 事件


        /// <summary>
        /// Created lazily on the first press with IsHoldingToTapped, then reused for later presses.
        /// Dispose stops and releases it.
        /// </summary>
        private Timer _holdingTimer = null;

        /// <summary>
        /// 啟用滑鼠持續按住功能
        /// </summary>
        private bool isHoldingToTapped = false;
        /// <summary>
        /// 啟用滑鼠持續按住功能
        /// </summary>
        public bool IsHoldingToTapped
        {
            get
            {
                return isHoldingToTapped;
            }
            set
            {
                isHoldingToTapped = value;
            }
        }
        private bool ShouldSerializeIsHoldingToTapped()
        {
            return false;
        }

        private void _holdingTimer_Tick(object sender, EventArgs e)
        {
            // The first tick comes 500 ms after mouse down. Setting 200 here makes later ticks
            // repeat every 200 ms, so holding for one second gives taps at about 500, 700 and 900
            // ms.
            _holdingTimer.Interval = 200;
            // Each tick raises a tap with no gesture arguments. OnTap clears Active, so the button
            // shows as released between repeats while the mouse is still held.
            OnTap(null);
        }

        private int lastCursorCoordinateX = 0;
        private int lastCursorCoordinateY = 0;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A disabled or locked button ignores the press completely: it sets no Active state,
            // starts no timer and does not call the base handler.
            if (Enabled && !Locked)
            {
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                Active = true;
                if (isHoldingToTapped)
                {
                    // The Tick handler is attached only when the timer is created, so repeated
                    // presses never attach it twice.
                    if (_holdingTimer == null)
                    {
                        _holdingTimer = new Timer();
                        _holdingTimer.Tick += new EventHandler(_holdingTimer_Tick);
                    }
                    // The interval is reset to 500 on every press, because ticks from the previous
                    // hold left it at 200.
                    _holdingTimer.Interval = 500;
                    _holdingTimer.Enabled = true;
                }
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
            // The timer is stopped before the Enabled and Locked check, so a hold stops repeating
            // even if the button became disabled or locked while it was pressed.
            if (_holdingTimer != null) _holdingTimer.Enabled = false;
            if (Enabled && !Locked)
            {
                Active = false;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// The base method is not called, so Click subscribers are never raised. Taps are the only
        /// activation path.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            //取代click事件
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            //取代(點兩下)click事件
        }

        protected override void OnTap(Helper.GestureEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // A tap passes through base.OnTap, and Active is cleared afterwards so the control
                // repaints in its normal look.
                if (!IsMute)
                    Utils.TouchingSound();
                base.OnTap(e);
                Active = false;
            }
        }

        protected override void OnDoubleTap(Helper.GestureEventArgs e)
        {
            // This handler checks only Locked, and it plays the sound without checking IsMute.
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnDoubleTap(e);
            }
        }

        protected override void OnHold(Helper.GestureEventArgs e)
        {
            if (!Locked)
            {
                Utils.TouchingSound();
                base.OnHold(e);
            }
        }
        #endregion

        #region 繪圖
        /// <summary>
        /// 表示按鈕本為啟用狀態時的邊框顏色
        /// </summary>
        protected static Color activedBorderColor = ThemesManager.Theme.ButtonActivedBorderColor;
        /// <summary>
        /// 表示按鈕本為啟用狀態時的背景顏色
        /// </summary>
        protected static Color activedBackColor = ThemesManager.Theme.ButtonActivedBackColor;
        /// <summary>
        /// 表示按鈕本為啟用狀態時的文字顏色
        /// </summary>
        protected static Color activedForeColor = ThemesManager.Theme.ButtonActivedForeColor;
        /// <summary>
        /// 表示按鈕本為輸入焦點時的背景顏色
        /// </summary>
        protected static Color focusedBackColor = ThemesManager.Theme.ButtonFocusedBackColor;
        /// <summary>
        /// 表示按鈕本為輸入焦點時的邊框顏色
        /// </summary>
        protected static Color focusedBorderColor = ThemesManager.Theme.ButtonFocusedBorderColor;
        /// <summary>
        /// 表示按鈕本為輸入焦點時的文字顏色
        /// </summary>
        protected static Color focusedForeColor = ThemesManager.Theme.ButtonFocusedForeColor;
        /// <summary>
        /// All drawing goes to bmpTemp through gTemp, which is clipped to the client area. The
        /// finished bitmap is copied to e.Graphics in a single draw at the end.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmpTemp = new Bitmap(Width, Height);
            Graphics gTemp = Graphics.FromImage(bmpTemp);
            Region normalZone = new Region(ClientRectangle);
            gTemp.Clip = normalZone;

            #region 變數宣告
            Color forClr = ForeColor;
            #endregion

            // PaintImage or the grayed branch replaces this rectangle. When no icon is drawn, it
            // stays as the whole client area.
            Rectangle textDestRect = this.ClientRectangle;

            #region 設定背景
            if (_Background != null)//背景圖片
            {
                Image bmp = _Background;
                // Active or Focused shows the active background if there is one. Otherwise a
                // disabled button shows the disable background if there is one. Every other case
                // uses the default background.
                if (Active || Focused)
                {
                    if (_BackgroundActive != null)
                        bmp = _BackgroundActive;
                    else
                        bmp = _Background;
                }
                else
                {
                    if (Enabled)
                        bmp = _Background;
                    else
                    {
                        if (_BackgroundDisable != null)
                            bmp = _BackgroundDisable;
                        else
                            bmp = _Background;
                    }
                }

                if (isUseLocationDrawBackbmp)
                    gTemp.DrawImage(bmp, 0, 0, new Rectangle(this.Location.X, this.Location.Y, this.Width, this.Height), GraphicsUnit.Pixel);
                else
                    gTemp.DrawImage(bmp, 0, 0);

                // In the background image branch the icon is drawn in full colour, and the text
                // keeps ForeColor even when the button is disabled or grayed.
                PaintImage(gTemp, out textDestRect);
            }
            else//背景色
            {
                // Without a background image, enabled and not grayed gives normal colours. A
                // transparent button fills with activedBackColor while pressed or focused, and
                // otherwise GraphicsHelper paints what lies behind it.
                if (Enabled && !isGrayed)
                {
                    if (TransParent)
                    {
                        if (Active || Focused)
                        {
                            gTemp.Clear(activedBackColor);
                        }
                        else
                        {
                            GraphicsHelper.DrawBackground(gTemp, this);
                        }
                    }
                    else
                    {
                        gTemp.Clear(BackColor);
                    }

                    PaintImage(gTemp, out textDestRect);
                }
                else
                {
                    if (TransParent)
                        GraphicsHelper.DrawBackground(gTemp, this);
                    else
                        gTemp.Clear(BackColor);

                    // The disabled and grayed path changes the text colour and draws a gray copy
                    // of Image. It never uses ActiveImage or the Active state.
                    forClr = ThemesManager.Theme.DisabledTextClr;
                    if (Image != null)
                    {
                        // The gray bitmap is a new object made on each paint and is disposed right
                        // after it is drawn.
                        Bitmap bmp = Helper.ImageConverter.ConvertToGrayWithoutDefaultKeyColor(Image);
                        Rectangle rec = Helper.TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, Image, out textDestRect);
                        rec = imageRec == Rectangle.Empty ? rec : imageRec;

                        GraphicsHelper.DrawImageWithDefaultColorKey(gTemp, bmp, rec, Alignment);
                        bmp.Dispose();
                    }
                }
            }
            #endregion
            
            #region 框邊
            // In the designer a dashed outline is always drawn, whether Border is set or not, so
            // the control's bounds stay visible.
            if (ucBaseControl.IsDesignMode)
            {
                #region 設計模式下為虛線邊框
                Pen penDes = new Pen(BorderColor);
                penDes.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                gTemp.DrawRectangle(penDes, 0, 0, Width - 1, Height - 1);
                penDes.Dispose();
                #endregion
            }
            else if (Border)
            {
                #region 執行模式下為實線邊框
                #region 取得四個同心同方向線條
                Pen pen = new Pen(borderColor, 2);

                if (IsVacateArc)
                {
                    // The corners are computed from the screen origin and then mapped back to
                    // client coordinates. The side names imply 0 top-left, 1 top-right, 2
                    // bottom-left and 3 bottom-right.
                    Point[] pointArr = Utils.CalulatePoints(this.PointToScreen(new Point(0, 0)), this.Size, 2);

                    for (int idx = 0; idx < pointArr.Length; idx++)
                    {
                        pointArr[idx] = this.PointToClient(pointArr[idx]);
                    }

                    //畫線
                    if (TopBorder) gTemp.DrawLine(pen, pointArr[0].X, pointArr[0].Y, pointArr[1].X, pointArr[1].Y);//上
                    if (LeftBorder) gTemp.DrawLine(pen, pointArr[0].X, pointArr[0].Y, pointArr[2].X, pointArr[2].Y);//左
                    if (RightBorder) gTemp.DrawLine(pen, pointArr[1].X, pointArr[1].Y, pointArr[3].X, pointArr[3].Y);//右
                    if (DownBorder) gTemp.DrawLine(pen, pointArr[2].X, pointArr[2].Y, pointArr[3].X, pointArr[3].Y);//下
                }
                else
                {
                    // When IsVacateArc is false, one full rectangle is drawn, and TopBorder,
                    // LeftBorder, RightBorder and DownBorder are ignored.
                    GraphicsHelper.DrawRectangle(gTemp, pen, ClientRectangle);
                }
                #endregion
                pen.Dispose();
                #endregion
            }
            #endregion

            #region 設定文字
            string s = Text;
            // TextRect overrides the layout result here, after the image is placed. This is why it
            // can move the text without moving the icon.
            if (textRect != Rectangle.Empty)
            {
                textDestRect = textRect;
            }
            if (TextVisible && !string.IsNullOrEmpty(s))
            {
                // isDispose records whether myFont is a font made here. The control's own Font is
                // never disposed by this method.
                bool isDispose = false;
                Font myFont = this.Font;//按鈕要顯示的字體
                SizeF size = e.Graphics.MeasureString(s, myFont);//s是要畫的文字，myFont 是文字的字型。
                if (AutoAdjustmentFont)
                {
                    #region 自動調整字體
                    // Shrinks the font one point at a time until the text fits 95% of the box
                    // width. For example, a 100-pixel-wide box allows 95 pixels. Once the size
                    // falls below 10 the loop stops, so the smallest font it tries is 9, and a
                    // font that starts below 10 is never shrunk.
                    while (size.Width > (textDestRect.Width * 0.95f))
                    {
                        if (myFont.Size < 10)
                        {
                            break;
                        }

                        Font tmpFont = myFont;
                        myFont = new Font(tmpFont.Name, tmpFont.Size - 1, tmpFont.Style);
                        if (isDispose)
                        {
                            tmpFont.Dispose();
                            tmpFont = null;
                        }
                        else
                        {
                            isDispose = true;
                        }
                        size = e.Graphics.MeasureString(s, myFont);
                    }
                    #endregion
                }
                float actualTextHeight = size.Height;
                float actualTextWidth = size.Width;
                // Estimates how many lines the text would need if the usable width were Width
                // minus 4. For example, width 100 and text 250 wide gives 250 then 154 then 58
                // left, so the height becomes three lines. The Width > 4 guard stops an endless
                // loop when the usable width is zero or negative.
                while (textDestRect.Width > 4 && actualTextWidth > (textDestRect.Width - 4))
                {
                    actualTextHeight += size.Height;
                    actualTextWidth -= textDestRect.Width - 4;
                }
                StringFormat df = new StringFormat();
                // NoWrap means the text is not broken into lines. The extra height above only
                // changes vertical placement and the height of the layout box.
                df.FormatFlags = StringFormatFlags.NoWrap;//指定該屬性表示為文字不斷行，其塑型定義於Drawing 的Enum類別

                

                float startPointX = 0;
                HorizontalAlignment alignText = GraphicsHelper.HorizonAlign(Alignment);
                //非靠左亦非靠右者，一律置中
                if (alignText == HorizontalAlignment.Center)
                {
                    df.Alignment = StringAlignment.Center;
                    // Example: box 100 wide, text 60 wide. Centre gives (100-60)/2 = 20, and right
                    // alignment gives 100-60-2 = 38.
                    startPointX = (textDestRect.Width - size.Width) / 2;
                }
                else if (alignText == HorizontalAlignment.Left)
                {
                    df.Alignment = StringAlignment.Near;
                    startPointX = 2;
                }
                else
                {
                    df.Alignment = StringAlignment.Far;
                    startPointX = textDestRect.Width - size.Width - 2;
                }
                // Text wider than the box would get a negative start. It is clamped to the 2-pixel
                // margin, so the text is cut off on the right.
                if (startPointX < 2) startPointX = 2;
                df.LineAlignment = StringAlignment.Near;

                float startPointY = 0;
                VerticalAlignment alignTextY = GraphicsHelper.VerticalAlign(Alignment);
                if (alignTextY == VerticalAlignment.Middle)
                {
                    // Vertical offsets are not clamped, so text taller than the box can start
                    // above it.
                    startPointY = (textDestRect.Height - actualTextHeight) / 2;
                }
                else if (alignTextY == VerticalAlignment.Top)
                {
                    startPointY = 2;
                }
                else
                {
                    startPointY = textDestRect.Height - actualTextHeight - 2;
                }

                SolidBrush drawBrush = new SolidBrush(forClr);
                // The offsets are relative to textDestRect, so text follows the area left beside
                // the icon. The width is limited to the box width minus 4.
                RectangleF destRect = new RectangleF(textDestRect.Left + startPointX, textDestRect.Top + startPointY, textDestRect.Width - 4 > size.Width ? size.Width : textDestRect.Width - 4, actualTextHeight);//設定畫的範圍大小
                gTemp.DrawString(s, myFont, drawBrush, destRect, df);//用前面設定的筆刷、字型、向量設置，繪畫出座標為,width，height的矩形。

                if (isDispose)
                    myFont.Dispose();
            }
            #endregion
            // With IsVacateArc set, the buffer is copied through GraphicsHelper with KeyColor
            // instead of a plain DrawImage.
            if (IsVacateArc)
                GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, bmpTemp, ClientRectangle, ClientRectangle, KeyColor);
            else
                e.Graphics.DrawImage(bmpTemp, 0, 0);

            gTemp.Dispose();
            bmpTemp.Dispose();
            normalZone.Dispose();
        }

        /// <summary>
        /// Draws the icon that matches the current state and reports the rectangle left for the
        /// text. textDestRect starts as the client area, so it stays that way when there is nothing
        /// to draw.
        /// </summary>
        protected void PaintImage(Graphics gImage, out Rectangle textDestRect)
        {
            textDestRect = this.ClientRectangle;
            // While Active or Focused, ActiveImage is preferred, and Image is the fallback.
            // Otherwise only Image is used.
            if (Active || Focused)
            {
                if (ActiveImage != null)
                {
                    Rectangle rec = Helper.TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, ActiveImage, out textDestRect);
                    rec = imageRec == Rectangle.Empty ? rec : imageRec;
                    // When true, the icon is drawn through GraphicsHelper's colour-key call with
                    // Alignment. When false, it is stretched to fill rec exactly.
                    if (isFilterlefttopColor)
                    {
                        GraphicsHelper.DrawImageWithDefaultColorKey(gImage, ActiveImage, rec, Alignment);
                    }
                    else
                    {
                        gImage.DrawImage(activeImage, rec, new Rectangle(0, 0, activeImage.Width, activeImage.Height), GraphicsUnit.Pixel);
                    }
                }
                else if (Image != null)
                {
                    Rectangle rec = Helper.TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, Image, out textDestRect);
                    rec = imageRec == Rectangle.Empty ? rec : imageRec;
                    if (isFilterlefttopColor)
                    {
                        GraphicsHelper.DrawImageWithDefaultColorKey(gImage, Image, rec, Alignment);
                    }
                    else
                    {
                        gImage.DrawImage(Image, rec, new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                    }
                }
            }
            else
            {
                if (Image != null)
                {
                    Rectangle rec = Helper.TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, this.ClientRectangle, Image, out textDestRect);
                    rec = imageRec == Rectangle.Empty ? rec : imageRec;
                    if (isFilterlefttopColor)
                    {
                        GraphicsHelper.DrawImageWithDefaultColorKey(gImage, Image, rec, Alignment);
                    }
                    else
                    {
                        gImage.DrawImage(Image, rec, new Rectangle(0, 0, Image.Width, Image.Height), GraphicsUnit.Pixel);
                    }
                }
            }
        }

        /// <summary>
        /// 不使用繪製背景事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // Images and the binding object are only released as references, not disposed.
                    // The holding timer is the only object disposed here.
                    _Background = null;
                    _BackgroundActive = null;
                    image = null;
                    activeImage = null;
                    bindingObject = null;

                    if (_holdingTimer != null)
                    {
                        _holdingTimer.Enabled = false;
                        _holdingTimer.Dispose();
                        _holdingTimer = null;
                    }
                }
            }
            catch { }
            finally
            {
                // Sits in finally, so the base class is disposed even if releasing the fields
                // throws.
                base.Dispose(disposing);
            }
        }
    }
}
