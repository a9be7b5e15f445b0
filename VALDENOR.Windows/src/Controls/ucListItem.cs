/*
 * Draws one themed list row: head text (optionally with an image and a second row) on the left,
 * and up to two tail texts plus a tail image on the right. ItemStyle and Checked together choose
 * the tail image. Style None also blocks click, tap and press activation. Painting is done into an
 * off-screen bitmap: OnPaint fills the background and border, then either calls the OnDrawItem
 * delegate or OnDrawListHead followed by DrawListTail, and finally copies the bitmap to the
 * screen. The paired ShouldSerialize methods tell the designer which property values differ from
 * the defaults set by the fields and the constructor.
 */
namespace VALDENOR.Windows.Controls {
    using System;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Windows.Forms;

    using VALDENOR.Windows.Helper;
    using VALDENOR.Resources;
    using SelreFen.OS;

    /// <summary>
	///      This control is abstract base list item, it is super class for kinds of other  list item
	/// </summary>
    public class ucListItem : ucBaseControl {

        #region +Properties [对应属性的 ShouldSerializeXXX 方法须配套修改, 否则将影响界面设计器的正常使用]

        /// <summary>
        /// 获取或设置一个对象,可用于 DataBinding
        /// </summary>
        public object BindingObject {
            get {
                return bindingObject;
            }
            set {
                bindingObject = value;
            }
        }

        /// <summary>
        /// The designer writes BindingObject only when an object has been assigned.
        /// </summary>
        private bool ShouldSerializeBindingObject() {
            return BindingObject != null;
        }

        /// <summary>
        /// 获取或设置一个值,表示是否显示ListItem边框
        /// </summary>
        public bool Border {
            get {
                return border;
            }
            set {
                border = value;
            }
        }

        /// <summary>
        /// Border is true in both the field initializer and the constructor, so only false is
        /// written.
        /// </summary>
        private bool ShouldSerializeBorder() {
            return !border;
        }

        /// <summary>
        /// 获取或设置一个值,表示边框像素宽
        /// </summary>
        public int BorderWidth {
            get {
                return borderWidth;
            }
            set {
                borderWidth = value;
            }
        }

        /// <summary>
        /// One pixel is the width set by the field and the constructor, so only other widths are
        /// written.
        /// </summary>
        private bool ShouldSerializeBorderWidth() {
            return BorderWidth != 1;
        }

        /// <summary>
        /// 获取或设置一个值,表示ListItem的边框颜色
        /// </summary>
        public Color BorderColor {
            get {
                return borderColor;
            }
            set {
                borderColor = value;
            }
        }

        private bool ShouldSerializeBorderColor() {
            // The comparison uses the theme that is current at design time, so switching themes
            // changes which colour counts as the default.
            return borderColor != ThemesManager.Theme.ListItemBorderClr;
        }

        /// <summary>
        /// 获取或设置尾部文本的颜色
        /// </summary>
        public Color TailTextColor {
            get {
                return tailTextColor;
            }
            set {
                tailTextColor = value;
            }
        }

        private bool ShouldSerializeTailTextColor() {
            return tailTextColor != ThemesManager.Theme.ListItemForeClr;
        }

        /// <summary>
        /// 获取或设置一个值,表示是否显示上边框
        /// </summary>
        public bool TopBorder {
            get {
                return topBorder;
            }
            set {
                topBorder = value;
            }
        }

        private bool ShouldSerializeTopBorder() {
            return topBorder;
        }

        /// <summary>
        /// 获取或设置一个值,表示ListItem的样式
        /// </summary>
        public ListItemStyle ItemStyle {
            get {
                return _ItemSytle;
            }
            set {
                // The tail image is rebuilt only when the style actually changes, so assigning the
                // same style again keeps any image set through TailImage.
                if (_ItemSytle != value) {
                    _ItemSytle = value;
                    // Radio and Check choose the image that matches the current Checked value, so
                    // a Checked value set before the style is still shown correctly. None and any
                    // unknown value clear the image, which makes DrawListTail end its text 10
                    // pixels from the right edge.
                    switch (_ItemSytle) {
                        case ListItemStyle.Next:
                            _tailImage = ImagesManager.General.DetailArrow;
                            break;
                        case ListItemStyle.Radio:
                            _tailImage = _checked ? ImagesManager.Control.Radio_Checked : ImagesManager.Control.Radio_UnChecked;
                            break;
                        case ListItemStyle.Check:
                            _tailImage = _checked ? ImagesManager.Control.List_Checked : ImagesManager.Control.List_UnChecked;
                            break;
                        case ListItemStyle.None:
                        default:
                            _tailImage = null;
                            break;
                    }

                    // The repaint happens only while the control is visible; otherwise the new
                    // image appears at the next paint.
                    if (Visible) Refresh();
                }
            }
        }

        private bool ShouldSerializeItemStyle() {
            // Next is the style the constructor assigns, so only other styles are written.
            return _ItemSytle != ListItemStyle.Next;
        }

        /// <summary>
        /// The Font is never written because the constructor always sets it to 22-point bold.
        /// </summary>
        private bool ShouldSerializeFont() {
            return false;
        }

        /// <summary>
        /// 设置尾部第一级文本的字体
        /// 默认为18号字体
        /// </summary>
        public Font TextFont {
            get {
                return textFont;
            }
            set {
                textFont = value;
            }
        }

        private bool ShouldSerializeTextFont() {
            // Matches the field initializer, so only a font that differs in name, size or style is
            // written.
            return !(textFont.Name.Equals("Lucida Sans Unicode") && textFont.Size == 18f && textFont.Style == FontStyle.Regular);
        }

        /// <summary>
        /// 设置尾部第二级文本的字体
        /// 默认为18号字体
        /// </summary>
        public Font TextAddFont {
            get {
                return textAddFont;
            }
            set {
                textAddFont = value;
            }
        }

        private bool ShouldSerializeTextAddFont() {
            return !(textAddFont.Name.Equals("Lucida Sans Unicode") && textAddFont.Size == 18f && textAddFont.Style == FontStyle.Regular);
        }

        /// <summary>
        /// 获取或设置头部图象
        /// </summary>
        public Image HeadImage {
            get {
                return headImage;
            }
            set {
                headImage = value;
            }
        }

        private bool ShouldSerializeHeadImage() {
            return HeadImage != null;
        }

        /// <summary>
        /// 获取或设置是否显示头部文本及图象
        /// </summary>
        public bool HeadImageVisible {
            get {
                return headImageVisible;
            }
            set {
                headImageVisible = value;
            }
        }

        private bool ShouldSerializeHeadImageVisible() {
            return HeadImageVisible;
        }

        /// <summary>
        /// 设置头部文字的对齐方式
        /// </summary>
        public VerticalAlignment HeadTextAlign {
            get {
                return headTextAlign;
            }
            set {
                headTextAlign = value;
            }
        }

        private bool ShouldSerializeHeadTextAlign() {
            return false;
        }

        /// <summary>
        /// 获取或设置头部文本
        /// </summary>
        public String HeadText {
            get {
                // A non-empty keyword whose lookup returns a non-empty string overrides the stored
                // text. If the keyword is set but the lookup returns null or empty, the stored
                // headText is returned.
                if(LocalizableHeadTextKeyword != null && LocalizableHeadTextKeyword != String.Empty) {
                    var localizableHeadText = StringsManager.GetString(LocalizableHeadTextKeyword);
                    if(localizableHeadText != null && localizableHeadText != String.Empty) {
                        return localizableHeadText;
                    }
                }
                return headText;
            }
            set {
                headText = value;
                // Unlike TailText, this setter repaints even when the value has not changed.
                Refresh();
            }
        }

        private bool ShouldSerializeHeadText() {
            // Reads through the getter, so a localized string also counts as a non-empty HeadText
            // here.
            return !String.IsNullOrEmpty(HeadText);
        }

        /// <summary>
        /// 获取决定 HeadText 属性的值的本地化的属性的名称或资源文件中的关键字 null或者空为不本地化设置
        /// </summary>
        public string LocalizableHeadTextKeyword {
            get {
                return localizableHeadTextKeyword;
            }

            set {
                localizableHeadTextKeyword = value;
                // Repaints only while the form that contains the control is showing; the new text
                // is otherwise picked up at the next paint.
                if (TopLevelControl != null && TopLevelControl.Visible) {  //窗体可见的时候才去刷新窗体
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeLocalizableTextKeyword() {
            return !String.IsNullOrEmpty(LocalizableHeadTextKeyword);
        }

        /// <summary>
        /// 获取或设置头部第二行文本
        /// </summary>
        public String HeadSecondRowText {
            get {
                return headSecondRowText;
            }
            set {
                headSecondRowText = value;
                Refresh();
            }
        }

        private bool ShouldSerializeHeadSecondRowText() {
            return !String.IsNullOrEmpty(headSecondRowText);
        }

        /// <summary>
        /// 获取或设置尾部第一级文本
        /// </summary>
        public String TailText {
            get {
                return tailText;
            }
            set {
                // The string comparison is by value, so assigning equal text does not cause a
                // repaint.
                if (tailText != value) {
                    tailText = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeTailText() {
            return !string.IsNullOrEmpty(tailText);
        }

        /// <summary>
        /// 获取或设置尾部第二级文本
        /// </summary>
        public String TailAdditionalText {
            get {
                return tailAdditionalText;
            }
            set {
                if (tailAdditionalText != value) {
                    tailAdditionalText = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeTailAdditionalText() {
            return !string.IsNullOrEmpty(tailAdditionalText);
        }

        /// <summary>
        /// 获取或者设置尾部图象
        /// </summary>
        public Image TailImage {
            get {
                return _tailImage;
            }
            // Does not repaint, and the next change to ItemStyle, or to Checked under Radio or
            // Check, replaces this image.
            set {
                _tailImage = value;
            }
        }

        private bool ShouldSerializeTailImage() {
            // Never written, because the image is derived from ItemStyle and Checked at runtime.
            return false;
        }

        /// <summary>
        /// 获取或设置一个值表示是否自动调整字体大小
        /// </summary>
        public bool AutoAdjustmentFont {
            get {
                return autoAdjustmentFont;
            }
            set {
                autoAdjustmentFont = value;
            }
        }

        private bool ShouldSerializeAutoAdjustmentFont() {
            return !autoAdjustmentFont;
        }

        /// <summary>
        /// 设置一个值，表示是否带角的长方形
        /// </summary>
        public Boolean RoundRect {
            get {
                return roundRect;
            }
            set {
                roundRect = value;
            }
        }

        private bool ShouldSerializeRoundRect() {
            return roundRect;
        }

        /// <summary>
        /// 带角的长方形填充颜首为可见时区分父窗口背景色使用
        /// </summary>
        public Color RoundClr {
            // Fill colour for rounded mode while the item is not active; OnPaint uses it in place
            // of BackColor.
            get {
                return roundClr;
            }
            set {
                roundClr = value;
            }
        }

        private bool ShouldSerializeRoundClr() {
            return false;
        }

        /// <summary>
        /// 获取或设置一个值,表示是否处于活动状态
        /// </summary>
        public bool Active {
            get {
                return active;
            }
            set {
                // Active decides the pressed background in OnPaint and the active arrow in
                // DrawListTail, so any change repaints.
                if (active != value) {
                    active = value;
                    Refresh();
                }
            }
        }

        private bool ShouldSerializeActive() {
            return active;
        }

        /// <summary>
        /// 获取或设置标记状态
        /// </summary>
        public bool Checked {
            get {
                return _checked;
            }
            set {
                // The image swap and repaint happen only for the Radio and Check styles; for other
                // styles only the flag is stored.
                if (_checked != value) {
                    _checked = value;

                    if (ItemStyle == ListItemStyle.Radio) {
                        _tailImage = _checked ? ImagesManager.Control.Radio_Checked : ImagesManager.Control.Radio_UnChecked;
                        Refresh();
                    }
                    else if (ItemStyle == ListItemStyle.Check) {
                        _tailImage = _checked ? ImagesManager.Control.List_Checked : ImagesManager.Control.List_UnChecked;
                        Refresh();
                    }
                }
            }
        }

        private bool ShouldSerializeChecked() {
            return _checked;
        }

        /// <summary>
        /// 得到或设置背景色
        /// </summary>
        public override Color BackColor {
            // Keeps its own value and never passes it to the base property; OnPaint reads this
            // field when filling the background.
            get {
                return backColor;
            }
            set {
                backColor = value;
            }
        }

        private bool ShouldSerializeBackColor() {
            return false;
        }

        /// <summary>
        /// 覆盖该属性不起作用
        /// </summary>
        private bool ShouldSerializeForeColor() {
            return false;
        }
        #endregion

        #region +Fields

        private object bindingObject = null;

        private bool border = true;
        private int borderWidth = 1;
        /// <summary>
        /// Field initializers read the theme when the item is created; the constructor assigns the
        /// same theme colours again.
        /// </summary>
        private Color borderColor = ThemesManager.Theme.ListItemBorderClr;
        private Color tailTextColor = ThemesManager.Theme.ListItemForeClr;
        private bool topBorder = false;

        /// <summary>
        /// Starts as None so that the constructor's assignment of Next passes the change check in
        /// the setter and loads the arrow image.
        /// </summary>
        private ListItemStyle _ItemSytle = ListItemStyle.None;

        private Font textFont = new Font("Lucida Sans Unicode", 18F, FontStyle.Regular);
        private Font textAddFont = new Font("Lucida Sans Unicode", 18F, FontStyle.Regular);

        private Image headImage = null;
        private bool headImageVisible = false; //选值应该让每个界面上ListItem的该值保持一致

        private VerticalAlignment headTextAlign = VerticalAlignment.Middle;
        private String headText = null;
        private String localizableHeadTextKeyword = String.Empty; 
        private String headSecondRowText = null;

        private String tailText = String.Empty;
        private String tailAdditionalText = String.Empty;

        /// <summary>
        /// Protected so that derived items can replace the tail image directly without triggering a
        /// repaint.
        /// </summary>
        protected Image _tailImage = null;

        private bool autoAdjustmentFont = true;

        private Boolean roundRect = false;
        private Color roundClr = Color.Empty;

        private bool active = false;
        private bool _checked = false;

        private Color backColor = Color.Empty;

        /// <summary>
        /// Created in the constructor with the theme foreground colour, used for the head's second
        /// row, and disposed in Dispose.
        /// </summary>
        protected Brush textBrush = null;

        #endregion

        #region +Constructor
        public ucListItem() {
            // Layout is suspended while the constructor sets a batch of properties.
            SuspendLayout();

            this.Font = new Font("Lucida Sans Unicode", 22F, FontStyle.Bold);
            this.IsVacateArc = false;
            this.Border = true;
            this.BackColor = ThemesManager.Theme.ListItemBackClr;
            this.BorderColor = ThemesManager.Theme.ListItemBorderClr;
            this.BorderWidth = 1;
            this.ForeColor = ThemesManager.Theme.ListItemForeClr;
            this.textBrush = new SolidBrush(ThemesManager.Theme.ListItemForeClr);
            // Set last so that the switch from None to Next loads the arrow image.
            this.ItemStyle = ListItemStyle.Next;

            ResumeLayout(false);
        }
        #endregion

        #region +Dispose
        /// <summary>
        ///     回收资源
        /// </summary>
        /// <param name="disposing">
        ///     参考： <see cref="VALDENOR.Windows.Controls.ucBaseControl"/> Dispose(Boolean disposing)
        /// </param>
        protected override void Dispose(Boolean disposing) {
            // The empty catch swallows any error from releasing resources, so base.Dispose in the
            // finally block always runs.
            try {
                if (disposing) {
                    bindingObject = null;
                    headImage = null;
                    _tailImage = null;

                    headText = String.Empty;
                    tailText = String.Empty;
                    localizableHeadTextKeyword = String.Empty;
                    tailAdditionalText = String.Empty;

                    if (textBrush != null) {
                        textBrush.Dispose();
                        textBrush = null;
                    }

                    // The fonts are disposed here, including a Font object that a caller assigned
                    // through TextFont or TextAddFont.
                    if (textFont != null) {
                        textFont.Dispose(); 
                        textFont = null;
                    }
                    if (textAddFont != null) {
                        textAddFont.Dispose();
                        textAddFont = null;
                    }
                }
            }
            catch { }
            finally {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region >>>ListItem Event

        /// <summary>
        /// 当单击鼠标有ListItemStyle要让ListItem处于活动状态
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(MouseEventArgs e) {
            // When the item is disabled, locked or has style None, the base handler is not called,
            // so MouseDown subscribers receive nothing. Otherwise the item shows its pressed look
            // until MouseUp.
            if(Enabled && !Locked && ItemStyle != ListItemStyle.None) {
                Active = true;
                base.OnMouseDown(e);
            }
        }

        /// <summary>
        /// 当单击鼠标有ListItemStyle要让ListItem放弃活动状态
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(MouseEventArgs e) {
            if(Enabled && !Locked && ItemStyle != ListItemStyle.None) {
                Active = false;
                base.OnMouseUp(e);
            }
        }
        
        /// <summary>
        /// 未锁定且有ListItemStyle时才分发点击事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClick(EventArgs e) {
            // Unlike the mouse handlers, this check does not test Enabled.
            if(!Locked && ItemStyle != ListItemStyle.None) {
                base.OnClick(e);
            }
        }

        protected override void OnDoubleClick(EventArgs e) {
            // A double click is routed to OnClick, so the second click raises Click again rather
            // than DoubleClick.
            OnClick(e);
        }

        protected override void OnTap(GestureEventArgs e) {
            if(!Locked && ItemStyle != ListItemStyle.None) {
                // Plays the touch sound and clears Active, because a tap ends the press.
                Utils.TouchingSound();
                Active = false;
                base.OnTap(e);
            }
        }

        protected override void OnDoubleTap(GestureEventArgs e) {
            if(!Locked && ItemStyle != ListItemStyle.None) {
                Utils.TouchingSound();
                base.OnDoubleTap(e);
            }
        }

        protected override void OnHold(GestureEventArgs e) {
            if(!Locked && ItemStyle != ListItemStyle.None) {
                Utils.TouchingSound();
                base.OnHold(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e) {
            //设置透明（本身一般不会该类透明色）时工具栏拖动图片会有缝隙存在
            Bitmap image = new Bitmap(Width, Height);
            // Every drawing step targets this bitmap, which is the size of the control; it is
            // copied to the screen at the end.
            Graphics g = Graphics.FromImage(image);

            if(RoundRect) {
                // While active, the theme's active colour replaces RoundClr for the outline, the
                // fill and the clear.
                Color roundColor = Active ? ThemesManager.Theme.ListItemActivedBackClr : RoundClr;
                SelreFen.OS.Native.RoundRect(g, System.Drawing.Drawing2D.DashStyle.Solid, 1, roundColor, roundColor, new Rectangle(0, 0, Width, Height), 8, 8);
                g.Clear(roundColor); //Rounding may not be perfect, Just to prevent
            }
            else {
                // Uses the local backColor, which shadows the field of the same name and holds
                // either the active colour or BackColor.
                Color backColor = Active ? ThemesManager.Theme.ListItemActivedBackClr : BackColor;
                g.Clear(backColor);
            }

            // Create pen.
            if(Border) {
                Pen blackPen = new Pen(BorderColor, BorderWidth);
                if(IsVacateArc) {
                    // The points are computed from the control's screen origin and then mapped
                    // back into client coordinates. Points 0 and 1 form the line drawn only when
                    // topBorder is set; points 2 and 3 form the line that is always drawn.
                    Point[] drawPoints = Utils.CalulatePoints(PointToScreen(new Point(0, 0)), Size, borderWidth);
                    for(int i = 0; i < drawPoints.Length; i++) {
                        drawPoints[i] = PointToClient(drawPoints[i]);
                    }

                    if(topBorder) g.DrawLine(blackPen, drawPoints[0].X, drawPoints[0].Y, drawPoints[1].X, drawPoints[1].Y);
                    g.DrawLine(blackPen, drawPoints[2].X, drawPoints[2].Y, drawPoints[3].X, drawPoints[3].Y);
                }
                else {
                    // Lines are inset by half the pen width so they stay inside the control. A
                    // width of 3 puts the top line at y=1 and the bottom line at Height-2; a width
                    // of 1 puts them at 0 and Height-1.
                    if(TopBorder) g.DrawLine(blackPen, 0, BorderWidth / 2, Width, BorderWidth / 2);
                    g.DrawLine(blackPen, 0, Height - (BorderWidth + 1) / 2, Width, Height - (BorderWidth + 1) / 2);
                }
                blackPen.Dispose();
            }

            // When a delegate is set, it replaces the head and tail drawing completely; the
            // background and border are already in the bitmap.
            if(OnDrawItem != null) OnDrawItem(this, g);
            else {
                OnDrawListHead(g);
                DrawListTail(g);
            }

            // In arc mode the bitmap is copied through the colour-key helper using KeyColor;
            // otherwise it is drawn directly.
            if(IsVacateArc)
                GraphicsHelper.DrawImageWithDefaultColorKey((System.Drawing.Graphics)e.Graphics, (Image)image, ClientRectangle, ClientRectangle, KeyColor);
            else
                e.Graphics.DrawImage(image, 0, 0);
            g.Dispose();
            ((Image)image).Dispose();
        }
        #endregion

        #region +Public Virtual Methods
        public delegate void OnDrawItemHandler(ucListItem listItem, Graphics g);
        public OnDrawItemHandler OnDrawItem = null;

        /// <summary>
        ///     绘制头部
        /// </summary>
        /// <remarks>
        ///   1.显示头部图片时， 从第4个像素开始绘制
        ///   2.不显示头部图片时， 从第8个像素开始绘制
        ///   3.头部文字自动调整字号
        ///   4.头部文字按竖线求中
        ///   5.头部文字的自动折行暂不考虑
        /// </remarks>
        public void OnDrawListHead(Graphics g) {
            // Text starts 4 pixels in when the head image is shown.
            int x = 4, y = 0;
            int width = 0;
            if(HeadImageVisible) {
                if(HeadImage != null) {
                    // The image is centred vertically and the text begins 14 pixels after it; a
                    // 32-pixel image puts the text at x=50. With no image, 54 pixels are still
                    // reserved, which puts the text at x=58.
                    Rectangle rctHead = new Rectangle(x, (Height - HeadImage.Height) / 2, HeadImage.Width, HeadImage.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(g, HeadImage, rctHead, new Rectangle(0, 0, HeadImage.Width, HeadImage.Height));
                    x += HeadImage.Width + 14;
                }
                else x += 54;
                width = Width - x;
            }
            else {
                x = 8;
                // Without the head image, text starts at 8 pixels. It takes all but 20 pixels of
                // the width, or only half the width when TailText is present. TailAdditionalText
                // is not considered here.
                width = string.IsNullOrEmpty(TailText) ? Width - 20 : Width / 2;
            }

            String headText = this.HeadText;
            SizeF arrHeader = SizeF.Empty;
            int height = 0;
            Boolean bEmpty = String.IsNullOrEmpty(headText);
            // Empty text is measured as a single space so that the vertical placement still has a
            // line height to work with.
            if(bEmpty) height = (int)g.MeasureString(" ", Font).Height;
            else {
                arrHeader = g.MeasureString(headText, Font);
                height = (int)arrHeader.Height;
            }

            // With a second row, the first row is centred in the upper half. For Height 80 and a
            // line height of 30, y=5, and the second row is drawn at y+40=45.
            if(!String.IsNullOrEmpty(HeadSecondRowText)) y = (Height / 2 - height) / 2;
            else {
                if(HeadTextAlign == VerticalAlignment.Top) y = 4;
                else if(HeadTextAlign == VerticalAlignment.Middle) y = (Height - height) / 2;
                else y = Height - 4 - height;
            }

            Rectangle rctBuffer = new Rectangle(x, y, width, height);
            if(!String.IsNullOrEmpty(headText)) {
                Boolean bCanRelase = false;
                Font font = Font;

                if(AutoAdjustmentFont) {
                    // The font shrinks one point at a time until the text fits within 95% of the
                    // box width, stopping once the size drops below 10. For example, a box 200
                    // wide gives a limit of 190; text 230 wide at 22pt steps down to 21, 20 and so
                    // on until it fits. The height check compares against the height measured with
                    // the unshrunk font.
                    while(arrHeader.Width > rctBuffer.Width * 0.95F || arrHeader.Height > height) {
                        if(font.Size < 10.0F) {
                            break;
                        }

                        Font fontTemp = font;
                        font = new Font(fontTemp.Name, fontTemp.Size - 1, fontTemp.Style);
                        // The first replacement leaves the control's own Font untouched; each
                        // later intermediate font was created in this loop and is disposed.
                        // bCanRelase records whether the current font is owned here.
                        if(bCanRelase) {
                            fontTemp.Dispose();
                            fontTemp = null;
                        }
                        else {
                            bCanRelase = true;
                        }

                        arrHeader = g.MeasureString(headText, font);
                    }
                }

                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Near;
                // The disabled theme colour replaces ForeColor while the item is disabled.
                SolidBrush textBrush = new SolidBrush(this.Enabled ? this.ForeColor : ThemesManager.Theme.ListItemDisableForeClr);
                g.DrawString(headText, font, textBrush, rctBuffer, sf);
                textBrush.Dispose();

                if(bCanRelase) {
                    font.Dispose();
                    font = null;
                }
            }

            if(!String.IsNullOrEmpty(HeadSecondRowText)) {
                y = y + Height / 2;
                // The second row uses the unshrunk Font and the shared textBrush field, and is
                // drawn at a point rather than into a clipped rectangle.
                g.DrawString(HeadSecondRowText, Font, textBrush, x, y);
            }
        }

        /// <summary>
        ///     绘制尾部
        /// </summary>
        /// <remarks>
        ///   1.尾部文字， 按竖线求中
        ///   2.尾部文字， 自动调整字号
        ///   3.尾部文字的自动折行暂不考虑
        /// </remarks>
        public void DrawListTail(Graphics gImage) {
            bool bHasTailText = !String.IsNullOrEmpty(TailText);
            bool bHasTailAddText = !String.IsNullOrEmpty(TailAdditionalText);

            // The tail texts use tailTextColor, or the disabled theme colour when the item is
            // disabled.
            Brush tailBrush = new SolidBrush(this.Enabled ? tailTextColor : ThemesManager.Theme.ListItemDisableForeClr);
            int widthHalf = Width / 2;
            int tailImageX = 0;
            if(_tailImage != null) {
                // While pressed, the Next style draws DetailArrowActive instead of the stored tail
                // image. In both branches the image sits 5 pixels from the right edge, and the
                // text ends 7 pixels before the image.
                if (Active && ItemStyle == ListItemStyle.Next) {
                    //箭头的底图图案偏大
                    Image arrow = ImagesManager.General.DetailArrowActive;
                    tailImageX = Width - 5 - arrow.Width;
                    Rectangle rctHead = new Rectangle(tailImageX, (Height - arrow.Height) / 2, arrow.Width, arrow.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(gImage, arrow, rctHead, new Rectangle(0, 0, arrow.Width, arrow.Height));
                    tailImageX -= 7;
                }
                else {
                    tailImageX = Width - 5 - _tailImage.Width;
                    Rectangle rctHead = new Rectangle(tailImageX, (Height - _tailImage.Height) / 2, _tailImage.Width, _tailImage.Height);
                    GraphicsHelper.DrawImageWithDefaultColorKey(gImage, _tailImage, rctHead, new Rectangle(0, 0, _tailImage.Width, _tailImage.Height));
                    tailImageX -= 7;
                }
            }
            else tailImageX = Width - 10;

            // Without tail texts, only the image is drawn.
            if(!bHasTailText && !bHasTailAddText) return;
            
            Rectangle rctBuffer = Rectangle.Empty;
            Rectangle rctBufferAdd = Rectangle.Empty;  //增加第二级尾部文本的矩形

            // A single tail text gets the right half at full height. With both texts, the
            // additional text takes the top half starting at y=4 and the main text takes the
            // bottom half, shortened by 4 pixels. For Width 300 with a 20-pixel image,
            // tailImageX=268, so the boxes start at x=150 and are 118 wide.
            if(!bHasTailAddText) rctBuffer = new Rectangle(widthHalf, 0, tailImageX - widthHalf, Height);
            else if(!bHasTailText) rctBufferAdd = new Rectangle(widthHalf, 0, tailImageX - widthHalf, Height);
            else {
                rctBufferAdd = new Rectangle(widthHalf, 4, tailImageX - widthHalf, Height / 2);
                rctBuffer = new Rectangle(widthHalf, Height / 2, tailImageX - widthHalf, Height / 2 - 4);
            }

            StringFormat sf = new StringFormat();
            // Tail text is right-aligned and centred vertically within its box.
            sf.Alignment = StringAlignment.Far;
            sf.LineAlignment = StringAlignment.Center;
           

            if(bHasTailText) {
                Font font = TextFont;
                Boolean bCanRelase = false;
                SizeF arrTailText = gImage.MeasureString(TailText, font);

                if(AutoAdjustmentFont) {
                    // Shrinks one point per loop while the text is wider than 95% of the box. Once
                    // the size falls below 9, the box is widened to start at x=4, so the text may
                    // run into the head area. Each replacement font uses the Regular style.
                    while(arrTailText.Width > rctBuffer.Width * 0.95F) {
                        if(font.Size < 9F) {
                            rctBuffer.X = 4;
                            rctBuffer.Width = tailImageX - rctBuffer.X;
                            break;
                        }

                        Font fontTemp = font;
                        font = new Font(fontTemp.Name, fontTemp.Size - 1, FontStyle.Regular);
                        if(bCanRelase) {
                            fontTemp.Dispose();
                            fontTemp = null;
                        }
                        else {
                            bCanRelase = true;
                        }

                        arrTailText = gImage.MeasureString(TailText, font);
                    }
                }

                gImage.DrawString(TailText, font, tailBrush, rctBuffer, sf);

                // Only a font created by the shrinking loop is disposed; TextFont itself is kept.
                if(bCanRelase) {
                    font.Dispose();
                    font = null;
                }
            }

            if(bHasTailAddText) {
                Font font = TextAddFont;
                Boolean bCanRelase = false;
                SizeF arrTailText = gImage.MeasureString(TailAdditionalText, font);

                if(AutoAdjustmentFont) {
                    // Applies the same shrink-and-widen rule as the main tail text, using
                    // rctBufferAdd and TextAddFont.
                    while(arrTailText.Width > rctBufferAdd.Width * 0.95F) {
                        if(font.Size < 9F) {
                            rctBufferAdd.X = 4;
                            rctBufferAdd.Width = tailImageX - rctBufferAdd.Left;
                            break;
                        }

                        Font fontTemp = font;
                        font = new Font(fontTemp.Name, fontTemp.Size - 1, FontStyle.Regular);
                        if(bCanRelase) {
                            fontTemp.Dispose();
                            fontTemp = null;
                        }
                        else {
                            bCanRelase = true;
                        }

                        arrTailText = gImage.MeasureString(TailAdditionalText, font);
                    }
                }

                gImage.DrawString(TailAdditionalText, font, tailBrush, rctBufferAdd, sf);

                // As above, only a font created here is disposed; TextAddFont itself is kept.
                if(bCanRelase) {
                    font.Dispose();
                    font = null;
                }
            }

            tailBrush.Dispose();
        }
        #endregion

        #region +Protected Override OnPaintBackground
        /// <summary>
        /// Left empty because OnPaint fills the whole area itself, so no separate background erase
        /// happens before it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) {
            //多重背景把OnPaintBackground方法覆盖  
        }
        #endregion
    }
}
