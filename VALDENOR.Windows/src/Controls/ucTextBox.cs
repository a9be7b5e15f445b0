/*
 * Draws a touch-oriented text box by hand and keeps its own caret index, edit operations and
 * on-screen keyboard handling. InputChar turns key strings from a keypad or numeric keyboard into
 * calls to InsertText, ClearText, BackspaceText and the index variants, all of which run inside
 * ReDrawCaret. ReDrawCaret removes the caret, lets the edit action change the text and inputIndex,
 * then places a new caret from the measured text and repaints. Mouse presses map a point to a
 * character index through GetSelectedIndexFromPointX, and OnPaint renders border, clear icon,
 * hint, text or password dots into an off-screen bitmap. Hit testing, painting and DrawCaret rely
 * on the same offsets (clear icon width, the 6 pixel padding, alignment and GetMultiText
 * wrapping), so changing one of them means changing the others.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using VALDENOR.Resources;
using SelreFen.OS;
using VALDENOR.Windows.Helper;
using SelreFen.IO.Log;
namespace VALDENOR.Windows.Controls
{
    public class ucTextBox : ucBaseControl
    {
        /// <summary>
        /// Its width is subtracted from the text area in hit testing, painting and caret placement
        /// whenever DeleteAllEnable is set.
        /// </summary>
        protected Image DeleteAllIconBmp = ImagesManager.Keyboard.Clear;
        protected Image PassWordIcon = ImagesManager.Keyboard.NumPassword_Point;
        /// <summary>
        /// Used in OnPaint to space the password dots; consecutive dots are placed twice this value
        /// apart.
        /// </summary>
        int PassWordIconWidth = 25;

        private bool deleteAllEnable = false;


        /// <summary>
        /// While on, OnPaint draws the clear icon, and a release inside the area tested by
        /// IsTappedDeleteBtn empties the text instead of moving the caret.
        /// </summary>
        public bool DeleteAllEnable
        {
            get { return deleteAllEnable; }
            set
            {
                deleteAllEnable = value;
                this.Invalidate();
            }
        }
        /// <summary>
        /// Handlers are kept here rather than on the base event, so they run only when the Text
        /// setter sees a changed value; the edit methods go through TextNotRefresh, which does not
        /// call that setter.
        /// </summary>
        event EventHandler textChanged = null;
        public new event EventHandler TextChanged
        {
            add
            {
                this.textChanged += value;
            }
            remove
            {
                this.textChanged -= value;
            }
        }

        /// <summary>
        /// Left padding in pixels for the hint and multi-line text; DrawCaret adds the same 6 to
        /// the multi-line caret x.
        /// </summary>
        const int textHead = 6;
        const int textTop = 0;

        private string hint = string.Empty;
        public string Hint
        {
            get { return hint; }
            set { hint = value; }
        }
        /// <summary>
        /// Static, so the theme colors are read once for all instances; used as the background of
        /// selected text in both plain and password painting.
        /// </summary>
        protected static Color SelectedBackColor = ThemesManager.Theme.TextBoxActivedBackClr;
        protected static Color SelectedForeColor = ThemesManager.Theme.TextBoxActivedForeClr;
        /// <summary>
        /// OnPaint fills from Height - DownBorderWidth - 1 past the bottom edge, so the value 2
        /// gives a strip 3 pixels tall.
        /// </summary>
        private int downBorderWidth = 2;
        public int DownBorderWidth
        {
            get { return downBorderWidth; }
            set { downBorderWidth = value; }
        }
        private int maxLength = 20;
        /// <summary>
        /// Checked by InputChar: the keypad path accepts a string only if the resulting length
        /// stays within the limit, while the numeric paths insert only while the current length is
        /// below it.
        /// </summary>
        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }
        bool ShouldSerializeMaxLength()
        {
            return maxLength != 12;
        }
        private bool passwordVisible = false;
        public bool PasswordVisible
        {
            get { return passwordVisible; }
            set { passwordVisible = value; }
        }
        bool ShouldSerializePasswordVisible()
        {
            return passwordVisible;
        }
        private bool _isShowCaret = true;
        /// <summary>
        /// Setting it repaints at once; DrawCaret shows the caret only when this is true and the
        /// control is focused.
        /// </summary>
        public bool IsShowCaret
        {
            get { return _isShowCaret; }
            set { 
                _isShowCaret = value;
                this.Refresh();
            }
        }
        bool ShouldSerializeIsShowCaret()
        {
            return !_isShowCaret;
        }
        private Color borderColor = ThemesManager.Theme.TextBoxBorderClr;
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }
        /// <summary>
        /// Returning false keeps the designer from writing BorderColor, so the theme value from the
        /// field initializer applies.
        /// </summary>
        bool ShouldSerializeBorderColor()
        {
            return false;
        }
        private Color focusedBorderColor = ThemesManager.Theme.TextBoxActivedBorderColor;
        public Color FocusedBorderColor
        {
            get { return focusedBorderColor; }
            set { focusedBorderColor = value; }
        }
        bool ShouldSerializeFocusedBorderColor()
        {
            return false;
        }
        /// <summary>
        /// Set by SetError and cleared by any change made through Text or TextNotRefresh; while
        /// true, OnPaint draws visible text in the theme's error color.
        /// </summary>
        protected bool error = false;
        private bool isTextSelected = false;
        private bool multiLine = false;
        private bool focused = false;
        private bool isCancelBorderGradient = false;
        /// <summary>
        /// The getter replaces a null base value with the empty string, so callers can measure and
        /// index it directly. The setter does nothing when the value is unchanged. Otherwise it
        /// clears selection and error, stores the text, and moves the caret to the end if the
        /// clamped index changed. Example: "12345" with caret 4 replaced by "12" clamps the index
        /// to 1, so the caret is redrawn after the last character; a longer replacement keeps the
        /// caret where it was.
        /// </summary>
        public override string Text
        {
            get
            {
                if (base.Text == null) { base.Text = string.Empty; }
                return base.Text;
            }
            set
            {
                if (base.Text != value)
                {
                    // Read before the assignment, so it is clamped against the old text.
                    int oldIndex = this.InputIndex;

                    //reset attr
                    isTextSelected = false;
                    error = false;

                    base.Text = value;
                    if (oldIndex != this.InputIndex)
                    {
                        ReDrawCaret(() => { this.InputIndex = base.Text.Length > 0 ? base.Text.Length : -1; });
                    }
                    if (textChanged != null)
                    {
                        textChanged(this, EventArgs.Empty);
                    }
                }
            }
        }


        bool ShouldSerializeText()
        {
            return !string.IsNullOrEmpty(Text);
        }

        /// <summary>
        /// Assigns text rather than the Text property, so neither the caret reset nor the
        /// textChanged handlers run, and the edit methods set inputIndex themselves. Selection and
        /// error are still cleared.
        /// </summary>
        internal string TextNotRefresh
        {
            set {
                //reset attr
                isTextSelected = false;
                error = false;

                text = value;
            }
            get
            {
                return base.Text;
            }
        }
        /// <summary>
        /// Marks the content as invalid until the next text change or ClearError, and repaints.
        /// </summary>
        public void SetError()
        {
            error = true;
            Refresh();
        }
        public void ClearError()
        {
            error = false;
            Refresh();
        }
        /// <summary>
        /// When true, single-line and password text are drawn on SelectedBackColor, and the next
        /// typed key or backspace first clears the whole text.
        /// </summary>
        public virtual bool TextSelected
        {
            set { isTextSelected = value; Refresh(); }
            get { return isTextSelected; }
        }
        bool ShouldSerializeTextSelected()
        {
            return isTextSelected;
        }
        public bool MultiLine
        {
            get { return multiLine; }
            set { multiLine = value; }
        }
        bool ShouldSerializeMultiLine()
        {
            return multiLine;
        }
        /// <summary>
        /// Driven by OnGotFocus and OnLostFocus; a change repaints so the border color follows, and
        /// DrawCaret shows the caret only while it is set.
        /// </summary>
        public bool Focused
        {
            get { return focused; }
            set { if (focused != value) { focused = value; Refresh(); } }
        }
        /// <summary>
        /// When true, OnPaint keeps BorderColor even while focused.
        /// </summary>
        public bool IsCancelBorderGradient
        {
            get { return isCancelBorderGradient; }
            set { if (isCancelBorderGradient != value) { isCancelBorderGradient = value; } }
        }
        /// <summary>
        /// Password hides the text behind dots, skips the bottom border and stops ReDrawCaret from
        /// drawing a caret; IPAddress makes InputChar ignore numeric-keyboard input.
        /// </summary>
        private TextStyle textStyle = TextStyle.Double;
        public TextStyle Style
        {
            set { textStyle = value; Refresh(); }
            get { return textStyle; }
        }
        bool ShouldSerializeStyle()
        {
            return textStyle != TextStyle.Double;
        }
        /// <summary>
        /// Selects the InputChar branch: KeypadBox inserts raw strings, while NumericBox interprets
        /// named keys.
        /// </summary>
        private BoxStyle boxStyle = BoxStyle.NumericBox;
        public BoxStyle BoxStyle
        {
            set { if (boxStyle != value) { boxStyle = value; Refresh(); } }
            get { return boxStyle; }
        }
        bool ShouldSerializeBoxStyle()
        {
            return boxStyle != BoxStyle.NumericBox;
        }

        /// <summary>
        /// 输入光标的索引 -1~text.Length-1，新建控件默认为text.Length-1。索引是text的字符索引
        /// </summary>
        int inputIndex = -2; //-2才会被赋初值
        /// <summary>
        /// Index of the character the caret follows, with -1 meaning before the first character.
        /// The getter clamps a stale value to the last character, so "abc" with a stored 5 reads as
        /// 2. The setter clamps as well (below -1 becomes -1, past the end becomes Length - 1) and
        /// applies the value inside ReDrawCaret, so the caret is redrawn at once.
        /// </summary>
        public int InputIndex
        {
            get
            {
                //确保控件本身值不会出问题
                if (inputIndex < -1 || inputIndex > Text.Length - 1) inputIndex = Text.Length - 1;
                return inputIndex;
            }
            set
            {
                int newIndex = this.inputIndex;

                if (value >= -1 && value < Text.Length) newIndex = value; else if (value < -1) newIndex = -1; else newIndex = Text.Length - 1;
                ReDrawCaret(() => { this.inputIndex = newIndex; });
            }
        }

        /// <summary>
        /// Filled from the height of "A" in the Font setter and used as the caret height.
        /// </summary>
        protected float caretHeght = 0;
        /// <summary>
        /// The Font setter centers it on caretHeght, and OnPaint re-centers it on the measured text
        /// height whenever visible text is painted.
        /// </summary>
        int caretTop = 0;

        //自带输入法
        public delegate void DrawCaretDelegate();

        /// <summary>
        /// Near text that fits is measured from the left edge; in every other case hit testing and
        /// DrawCaret measure back from the right edge of the text area.
        /// </summary>
        public StringAlignment Alignment = StringAlignment.Near;


        /// <summary>
        /// Measures the new font before storing it, so caretHeght and caretTop match the font the
        /// caret will be drawn for. The difference is cast before the integer halving: Height 50
        /// and a height of 41.3 give 8, then 4.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                Graphics gImage = this.CreateGraphics();
                caretHeght = gImage.MeasureString("A", value).Height;
                caretTop = (int)(this.Height - caretHeght) / 2;
                base.Font = value;
                gImage.Dispose();
            }
        }

        /// <summary>
        /// Applies theme colors and the default 27 point font, which fills caretHeght and caretTop,
        /// then runs ReDrawCaret with an empty action to create the first caret and repaint.
        /// </summary>
        public ucTextBox()
            : base()//显示光标一定会调用
        {
            BackColor = ThemesManager.Theme.TextBoxBackClr;
            this.ForeColor = Color.White;
            this.Font = new System.Drawing.Font("Bitstream Vera Sans Mono", 27, System.Drawing.FontStyle.Regular);

            //自带输入法
            ReDrawCaret(() => { });

        }

        /// <summary>
        /// Set on a press inside this control, so OnMouseUp acts only on releases that belong to
        /// that press.
        /// </summary>
        bool _isMouseDowm = false;
        /// <summary>
        /// Ignored while disabled or Locked. A press drops any selection, takes focus and moves the
        /// caret to the touched character before the release.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (this.Enabled && !Locked)
            {
                if (TextSelected) TextSelected = false;
                this.Focus();
                _isMouseDowm = true;
                this.InputIndex = GetSelectedIndexFromPointX(e.X,e.Y);
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Enabled  && !Locked && _isMouseDowm)
            {
                _isMouseDowm = false;
                // The clear icon is checked on release rather than on press, so a press that
                // slides off the icon ends as a plain caret move.
                if (this.deleteAllEnable && IsTappedDeleteBtn(new Point(e.X, e.Y)))
                {
                    this.ClearText();
                }
                else
                {

                    this.InputIndex = GetSelectedIndexFromPointX(e.X,e.Y);
                }
           
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Locked suppresses both the touch sound and the Click event.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            if (!this.Locked)
            {
                Utils.TouchingSound();
                base.OnClick(e);
            }
        }

        /// <summary>
        /// A double tap toggles whole-text selection, which the next typed key then replaces.
        /// </summary>
        protected override void OnDoubleTap(GestureEventArgs e)
        {
            this.TextSelected = !this.TextSelected;
        }




        /// <summary>
        /// Single-line text goes straight to CalculateSingleLineMinIndex. Multi-line text is
        /// wrapped the same way OnPaint wraps it, and the line under y is found from the height of
        /// "a". The result is the number of characters in earlier lines plus the index within that
        /// line. A point below the last line gives the last character, and a point above the top
        /// gives 0.
        /// </summary>
        protected virtual int GetSelectedIndexFromPointX(int x, int y)
        {
            var xInText = x;
            Graphics gImage = this.CreateGraphics();

            if (!this.MultiLine)
            {
                
                int minIndex = CalculateSingleLineMinIndex(gImage, xInText,this.Text,this.Font);
                gImage.Dispose();
                return minIndex;
            }
            else
            {
                //换行
                var height = gImage.MeasureString("a",this.Font).Height;
                // Wraps at the full control Width, matching the multi-line branch of OnPaint.
                var multiText = GetMultiText(gImage, Text, Font, Width);
                string[] values = multiText.Split('\n');
                           
                //超出范围
                if (y > values.Length *height + textTop)
                {
                    gImage.Dispose();
                    return this.Text.Length - 1;
                }
                else if (y < 0)
                {
                    gImage.Dispose();
                    return 0;
                }
                else
                {
                    int index = 0;

                    if (values.Length <= 1)
                    {
                        index = CalculateSingleLineMinIndex(gImage, xInText, Text, Font);
                    }else{
int count = 0; int length = 0;

                    for (int i = 0; i <= values.Length; i++)
                    {
                        if (y >= i * height + textTop && y <= (i + 1) * height + textTop)
                        {
                            count = i;
                            break;
                        }
                        else if (y > i * height + textTop)
                        {
                            length += values[i].Length;
                        }
                    }
                    
                    int i_index = CalculateSingleLineMinIndex(gImage, xInText, values[count],Font); 
                   index = length +i_index;
                    }

                    gImage.Dispose();
                    return index;
                }
            }
        }

        /// <summary>
        /// controlWidth becomes the x where the text starts: the free space left of right-measured
        /// text, or 0 for Near text that fits. Text wider than the area gives a negative start,
        /// matching OnPaint, which shows only the right-hand tail. Points right of the text give
        /// the last index and points at or left of the start give -1. Otherwise the first character
        /// whose right edge lies within half a "w" width of x is chosen, or -1 if none is that
        /// close.
        /// </summary>
        protected virtual int CalculateSingleLineMinIndex(Graphics g, float xInText, string text, Font font)
        {
            // An x at or left of 0 returns 0, ahead of the start check below.
            if (xInText <= 0) return 0;

            int caretPosLeft = this.Width;
            int controlWidth = this.Width;

            if (this.DeleteAllEnable)
            {
                caretPosLeft = this.Width - this.DeleteAllIconBmp.Width;
                controlWidth -= this.DeleteAllIconBmp.Width;
            }

            int textWidth = (int)g.MeasureString(text, font).Width;
            //处理居中的情况
            controlWidth -= textWidth;
            if (Alignment == StringAlignment.Near && caretPosLeft >= textWidth)
            {
                //non moved
                controlWidth = 0;
            }

            int charWidth = (int)g.MeasureString("w", font).Width;

            //计算点击的位置对应的索引
            if (xInText >= controlWidth + g.MeasureString(text, font).Width) return text.Length - 1;//超出右侧范围
            else if (xInText <=controlWidth) return -1;//超出左侧范围
            else
            {
                int index = -1;
                for (int i = 0; i < text.Length; i++)
                {
                    float value = g.MeasureString(text.Substring(0, i + 1), font).Width+controlWidth;
                    if (Math.Abs(xInText - value) < charWidth / 2)
                    {
                        index = i;
                        break;
                    }
                }

                return index;
            }
        }

        /// <summary>
        /// A second quick tap is treated as another click, so it plays the touch sound and raises
        /// Click again.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            this.OnClick(e);
        }


        /// <summary>
        /// Everything is drawn into an off-screen bitmap and copied to the screen with a single
        /// DrawImage at the end.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmap = new Bitmap(this.Width, this.Height);
            Graphics gImage = Graphics.FromImage(bmap);
            Region reg = new Region(this.ClientRectangle);
            gImage.Clip = reg;
            int adjustWidth = this.Width;//调整偏移的放至位置。

            Color foreColor = this.ForeColor;

            Color borderColor = Color.Empty;

            // The focused color is used only while focused and not cancelled by
            // IsCancelBorderGradient.
            if (this.Focused && !isCancelBorderGradient) borderColor = this.FocusedBorderColor; else borderColor = this.BorderColor;
            gImage.Clear(this.BackColor);

            //draw border
            if (Style != TextStyle.Password)
            {
                Pen bpen = new Pen(borderColor);
                Brush b = new SolidBrush(borderColor);
                // The rectangle runs past the bottom edge and is clipped, leaving a strip
                // DownBorderWidth + 1 pixels tall.
                gImage.FillRectangle(b, new Rectangle(0, Height - downBorderWidth - 1, Width, Height));
                bpen.Dispose();
            }

            int textWidth = this.Width;

            if (deleteAllEnable)
            {
                adjustWidth -= DeleteAllIconBmp.Width;
                // Reserves a Height-wide square at the right, and the icon is centered in it using
                // the icon's width for both offsets.
                textWidth = this.Width - this.Height;
                GraphicsHelper.DrawImageWithDefaultColorKey(gImage, DeleteAllIconBmp, this.Width - this.Height + (this.Height - DeleteAllIconBmp.Width) / 2, (this.Height - DeleteAllIconBmp.Width) / 2);
            }
            //hint
            if (hint != string.Empty && this.Text.Length == 0)
            {
                Font hFont = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Regular);
                Brush hb = new SolidBrush(Color.Gray);
                gImage.DrawString(hint, hFont, hb, textHead, 6);
                hFont.Dispose();
                hb.Dispose();
            }

            //text
            if (this.Text.Length > 0)
            {
                if (Style != TextStyle.Password || passwordVisible)
                {
                    #region
                    string txt = Text;

                    SizeF size = gImage.MeasureString(txt, this.Font);
                    // Re-centers caretTop on this text's height so that the next DrawCaret lines
                    // up with the painted text.
                    caretTop = (this.Height - (int)size.Height) / 2;
                    if (error) foreColor = ThemesManager.Theme.ErrorTextClr;

                    // adjustWidth is now the free width left of the text; it is used as the x for
                    // Far alignment and clamped at 0 when the text is wider.
                    adjustWidth -= (int)size.Width;

                    Font font = this.Font;
                    Brush brush = new SolidBrush(foreColor);

                    if (this.multiLine)
                    {
                        // Multi-line text is wrapped at Width and drawn directly at the padding,
                        // without the selection background.
                        txt = GetMultiText(gImage, Text, this.Font, this.Width);
                        gImage.DrawString(txt, font, brush, textHead, textTop);
                    }
                    else
                    {
                        Bitmap b = new Bitmap((int)size.Width + 1, (int)size.Height + 1);
                        Graphics gb = Graphics.FromImage(b);
                        if (isTextSelected) gb.Clear(SelectedBackColor); else gb.Clear(BackColor);
                        gb.DrawString(txt, font, brush, 0, 0);

                        // This is the source rectangle within the text bitmap: when the text is
                        // wider than textWidth it starts at b.Width - textWidth, so the end of the
                        // text stays visible.
                        Rectangle dest = new Rectangle((b.Width > textWidth) ? (b.Width - textWidth) : 0, 0, textWidth, Height);

                        if (this.Alignment == StringAlignment.Far)
                            gImage.DrawImage(b, adjustWidth > 0 ? adjustWidth : 0, (Height - b.Height) / 2, dest, GraphicsUnit.Pixel);
                        else
                        {
                            gImage.DrawImage(b, 0, (Height - b.Height) / 2, dest, GraphicsUnit.Pixel);
                        }
                        gb.Dispose();
                        b.Dispose();
                    }


                    brush.Dispose();

                    #endregion
                }
                else
                {
                    #region
                    Bitmap b = new Bitmap(textWidth, PassWordIcon.Height);
                    Graphics gb = Graphics.FromImage(b);
                    if (isTextSelected) gb.Clear(SelectedBackColor); else gb.Clear(BackColor);
                    //把中间的几个密码点移过来
                    int pointsLeft = (textWidth - (PassWordIconWidth + 15) * Text.Length) / 2;
                    for (int i = 0; i < Text.Length; i++)
                    {
                        gb.DrawImage(ImagesManager.Keyboard.NumPassword_Point, pointsLeft + i * (PassWordIconWidth + PassWordIconWidth), 0);
                    }

                    Rectangle dest = new Rectangle(0, 0, textWidth, this.Height);
                    gImage.DrawImage(b, 0, (this.Height - b.Height) / 2, dest, GraphicsUnit.Pixel);
                    gb.Dispose();
                    b.Dispose();
                    #endregion
                }
            }


            e.Graphics.DrawImage(bmap, 0, 0);
            gImage.Dispose();
            bmap.Dispose();
            reg.Dispose();
        }

        /// <summary>
        /// A size change puts the caret after the last character, since caret and text positions
        /// depend on Width.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ReDrawCaret(() => { this.InputIndex = Text.Length > 0 ? Text.Length : -1; });
        }

        /// <summary>
        /// Breaks text into lines that fit width minus 12 pixels and joins them with '\n',
        /// measuring each prefix of the remaining text. Each pass takes the longest prefix that
        /// fits, or one character if even that is too wide, so the loop always advances. Example:
        /// with 100 pixels available, if "abcde" is the first prefix over the limit, "abcd" becomes
        /// a line. It uses no instance state, so the hit test, painting and DrawCaret wrap
        /// identically for the same width.
        /// </summary>
        protected static string GetMultiText(Graphics gImage, string txtValue, Font font, float width)
        {
            string controlFinalText = txtValue;

            int adjustWdith = (int)width - 12 * 1;//加常量是为了去掉出现半个文字的影响-每次能显示的文本长度
            string remaining = txtValue;

            List<string> list = new List<string>();

            while (gImage.MeasureString(remaining, font).Width > adjustWdith)
            {
                int count = 0;
                for (int i = 0; i < remaining.Length; i++)
                {
                    if (gImage.MeasureString(remaining.Substring(0, i + 1), font).Width > adjustWdith)
                    {
                        count = i > 0 ? i - 1 : 0;
                        break;
                    }
                }
                list.Add(remaining.Substring(0, count + 1));
                remaining = remaining.Remove(0, count + 1);
            }
            if (list.Count > 0)
            {
                controlFinalText = "";
                foreach (string line in list)
                {
                    controlFinalText += line + '\n';
                }
                controlFinalText += remaining;
            }
            else
            {
                controlFinalText = remaining;
            }
            return controlFinalText;
        }

        /// <summary>
        /// Single-line: for Near text that fits, x equals the width of the text before the caret;
        /// otherwise x is the right edge of the text area minus the width of the text after the
        /// caret. Example: Near, Width 300, text 100 wide and "45" (40 wide) after the caret give
        /// 100 - 299 - 40 = -239, so x = 299 - 239 = 60.
        /// </summary>
        private void DrawCaret(Graphics gImage, string p, Font font)
        {
            if (IsShowCaret && Focused)
            {

                int controlWidth = this.Width - 1;

                if (this.DeleteAllEnable)
                {
                    controlWidth = this.Width - this.DeleteAllIconBmp.Width;
                }

                // The characters after the caret: the whole text for InputIndex -1, and empty at
                // the last index.
                string afterPart = p.Substring(this.InputIndex + 1, text.Length - this.InputIndex - 1);
                afterPart = (this.Style == TextStyle.Password) ? new string('·', afterPart.Length) : afterPart;
                if (!this.MultiLine)
                {
                    string temp = (this.Style == TextStyle.Password) ? new string('·', text.Length) : text;

                    int widthAll = (int)gImage.MeasureString(temp, font).Width;
                    var widthAfter = gImage.MeasureString(afterPart, font);

                    int controlleftwidth; //默认为-右侧距离字符串右侧的距离
                    if (Alignment == StringAlignment.Near && widthAll < controlWidth) controlleftwidth = (int)(widthAll - controlWidth - widthAfter.Width); else
                    {
                        controlleftwidth = (int)(-widthAfter.Width);
                    }

                    //在光标对应的位置插入光标
                    Native.CreateCaret(this.Handle, 0, 1, (int)caretHeght);
                    Native.SetCaretPos(controlWidth + ((controlleftwidth > 0) ? 0 : controlleftwidth), caretTop);
                    Native.ShowCaret(this.Handle);
                }
                else
                {
                    var widthAll = gImage.MeasureString(afterPart, font);

                    string allText = GetMultiText(gImage, p.Substring(0, this.InputIndex + 1), this.Font, this.Width);

                    string[] texts = allText.Split('\n');
                    //通过最后一个文本的长度来计算，多行需要加多个高度
                    float left = gImage.MeasureString(texts[texts.Length - 1], font).Width + 6; //得算上文本框离左边填充的距离
                    float top = gImage.MeasureString(texts[0], font).Height * (texts.Length - 1) + 0;
                    Native.CreateCaret(this.Handle, 0, 1, (int)caretHeght);

                    Native.SetCaretPos((int)left, (int)top);

                    Native.ShowCaret(this.Handle);
                }
            }

        }
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //不做任何事，防止调用base.Invalidate()时背景被清空
        }
        protected override void OnGotFocus(EventArgs e)
        {
            Focused = true;
            base.OnGotFocus(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Focused = false;
            base.OnLostFocus(e);
        }

        /// <summary>
        /// A Height by Height square whose left edge lies Height + 10 pixels in from the right.
        /// Example: Width 300 and Height 50 cover x 240 to 289 and y 0 to 49.
        /// </summary>
        protected bool IsTappedDeleteBtn(Point p)
        {
            Rectangle rt = new Rectangle(Width - Height - 10, 0, Height, Height);
            if (rt.Contains(p)) return true;

            return false;
        }

        /// <summary>
        /// InputChar uses the position of 'E' to decide whether '.' and '+/-' act on the mantissa
        /// or the exponent.
        /// </summary>
        private bool isExponent
        {
            get
            {
                return this.Text.Contains("E");
            }
        }

        /// <summary>
        /// In KeypadBox mode, character code 8 deletes and anything else is inserted at the caret.
        /// In NumericBox mode digits are inserted and named keys such as Clear, Back, Left, Right,
        /// '.', '+/-' and Exp are handled. Line-break keys, and the ABC and #+= keys on the numeric
        /// path, leave a selection in place; any other key pressed while TextSelected first clears
        /// the whole text.
        /// </summary>
        public void InputChar(string value)
        {
            if (BoxStyle == BoxStyle.KeypadBox)
            {
                //键盘库，中间为\r,在屏幕键盘中为\n
                if (value.Length == 1 && value[0] == 8)
                {
                    if (TextSelected) this.ClearText(); else this.BackspaceText();
                }
                else
                {
                    if (TextSelected && value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r") this.ClearText();
                    // The whole string must fit: with MaxLength 20 and 18 characters, a
                    // 3-character string is refused with the prompt sound.
                    if (this.Text.Length + value.Length <= MaxLength)
                        this.InsertText(value);
                    else Utils.PromptSound();

                }
            }
            else if (BoxStyle == BoxStyle.NumericBox)
            {
                if (Style == TextStyle.IPAddress)
                {

                }
                else if (Style == TextStyle.Password)
                {
                    if (TextSelected && value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r") this.ClearText();
                    //不能使用digital(全角数字)
                    Regex reg = new Regex(@"\d");
                    // IsMatch succeeds when any digit appears in the key string, and the whole
                    // string is then inserted.
                    if (reg.IsMatch(value))
                    {
                        if (this.Text.Length < MaxLength)
                        {
                            this.InsertText(value);
                        }
                    }
                    else if (string.Equals(value, "Clear", StringComparison.CurrentCultureIgnoreCase)) { this.ClearText(); }
                    else if (string.Equals(value, "Back", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (this.Text.Length > 0)
                        {
                            this.BackspaceText();
                        }
                    }
                    else if (string.Equals(value, "Left", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Left and Right go through the clamping InputIndex setter, so the caret
                        // stops at -1 and at the last character.
                        this.ReDrawCaret(() => { this.InputIndex -= 1; });
                    }
                    else if (string.Equals(value, "Right", StringComparison.CurrentCultureIgnoreCase))
                    {
                        this.ReDrawCaret(() => { this.InputIndex += 1; });
                    }
                }
                else
                {
                    //如果是选中状态的话，输入按键的时候先清除
                    if (TextSelected && value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r" && !string.Equals(value, "ABC") && !string.Equals(value, "#+=")) this.ClearText();

                    //不能使用digital(全角数字)
                    Regex reg = new Regex(@"\d");
                    if (reg.IsMatch(value))
                    {
                        // A lone "0" is replaced rather than extended, so typing 5 gives "5".
                        if (this.Text == "0")
                        {
                            this.ClearText();
                        }
                        //屏蔽在负号位置插入数字(除指数模式)
                        if (this.Text.Length>0 && this.Text[0]=='-' && this.InputIndex == -1)
                        {
                            // A caret at -1 in front of a leading '-' would put the digit before
                            // the sign.
                            Utils.PromptSound();
                        }
                        else if (this.Text.Length < MaxLength)
                        {
                            this.InsertText(value);
                        }
                    }
                    else if (string.Equals(value, "Clear", StringComparison.CurrentCultureIgnoreCase)) { this.ClearText(); }
                    else if (string.Equals(value, "Back", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (this.Text.Length > 0)
                        {
                            this.BackspaceText();
                        }
                    }
                    else if (string.Equals(value, "."))
                    {
                        if (this.Text.IndexOf('.') == -1)
                        {
                            //指数最后只允许暂不处理，因为插入"."会后跟要插入的字符串无法计算位置
                            if (isExponent && InputIndex >= Text.IndexOf('E')) { }
                            else
                            {
                                // Reached only when the text has no '.' yet and, in exponent form,
                                // the dot would land before the 'E'.
                                this.InsertText(value);
                            }
                        }
                    }
                    else if (string.Equals(value, "+/-", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // On plain numbers, empty text or "0" becomes "-", a leading minus is
                        // removed, and otherwise one is prepended. The index variants shift
                        // inputIndex by one, so "12" with caret 1 becomes "-12" with caret 2.
                        if (isExponent == false)
                        {
                            if (Text.Length > 0)
                            {
                                if (Text == "0")
                                {
                                    ClearText();
                                    InsertText("-");
                                }
                                else if (Text[0] == '-')
                                {
                                    IndexBackspaceText(0);
                                }
                                else
                                {
                                    IndexInsertText("-", 0);
                                }
                            }
                            else
                            {
                                ClearText();
                                InsertText("-");
                            }
                        }
                        else
                        {
                            // A caret before the 'E' toggles the mantissa sign; otherwise the
                            // exponent sign is toggled.
                            if (Text.IndexOf('E') > InputIndex)
                            {
                                if (Text[0] == '-')
                                {
                                    IndexBackspaceText(0);
                                }
                                else
                                {
                                    IndexInsertText("-", 0);
                                }

                            }
                            else
                            {
                                // An empty exponent gets '-' at the caret, '-' and '+' are
                                // swapped, and an unsigned exponent gets '-'. The index is read
                                // before ClearText resets it to -1 and restored after reinsertion,
                                // so "1.5E+3" with caret 5 becomes "1.5E-3" with caret 5.
                                var values = Text.Split('E');
                                if (values[1].Length == 0) { InsertText("-"); }
                                else if (values[1][0] == '-')
                                {
                                    int index = InputIndex;
                                    //清除将当前索引设为-1(不是原始当前位置），要在其之前获取index，在之后赋索引
                                    ClearText();
                                    ReDrawCaret(() =>
                                    {
                                        InsertText(values[0] + 'E' + values[1].Replace('-', '+'));
                                        //设置当前位置，保证符号改变后的位置正确
                                        InputIndex = index;
                                    });
                                }
                                else if (values[1][0] == '+')
                                {
                                    int index = InputIndex;
                                    ClearText();
                                    ReDrawCaret(() =>
                                    {
                                        InsertText(values[0] + 'E' + values[1].Replace('+', '-'));
                                        InputIndex = index;
                                    });
                                }
                                else
                                {
                                    int index = InputIndex;
                                    ClearText();
                                    ReDrawCaret(() =>
                                    {
                                        InsertText(values[0] + "E-" + values[1]);
                                        InputIndex = index;
                                    });
                                }

                            }
                        }
                    }
                    else if (string.Equals(value, "ABC", StringComparison.CurrentCultureIgnoreCase))
                    {

                    }
                    else if (string.Equals(value, "#+=", StringComparison.CurrentCultureIgnoreCase))
                    {

                    }
                    else if (string.Equals(value, "Exp", StringComparison.CurrentCultureIgnoreCase))
                    {

                        // Adds '.' if there is none, then "E+", both at the caret: "12" with the
                        // caret at the end becomes "12.E+". Nothing happens once an 'E' exists.
                        if (!isExponent)
                        {
                            //数字模式在指数符号前需要插入.
                            if (this.Text.IndexOf('.') == -1)
                            {
                                InsertText(".");
                            }
                            InsertText("E+");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts after the caret character and advances the raw field by the inserted length:
        /// "12" with caret 0 and "34" gives "1342" with caret 2. Writing the field skips the
        /// setter's clamp and nested redraw, so the enclosing ReDrawCaret redraws once.
        /// </summary>
        public void InsertText(string value)
        {
            ReDrawCaret(() => {
                this.TextNotRefresh = this.Text.Insert(this.InputIndex + 1, value);
                this.inputIndex += value.Length;
            });
        }
        /// <summary>
        /// Empties the text and puts the caret at index -1.
        /// </summary>
        public void ClearText()
        {
            ReDrawCaret(() =>
            {
                this.TextNotRefresh = string.Empty;
                this.inputIndex = -1;
            });
        }
        /// <summary>
        /// Deletes the character the caret follows. At the last character the index is left alone
        /// because the InputIndex getter clamps it to the new end; elsewhere it is decremented, so
        /// "123" with caret 1 becomes "13" with caret 0. At -1 nothing is deleted and the prompt
        /// sound plays.
        /// </summary>
        public void BackspaceText()
        {
            ReDrawCaret(() =>
            {
                if (TextSelected) { ClearText(); }
                else
                {
                    if (InputIndex >= 0)
                    {
                        if (InputIndex + 1 == Text.Length) this.TextNotRefresh = this.Text.Remove(InputIndex, 1);
                        else
                        {
                            this.TextNotRefresh = this.Text.Remove(InputIndex, 1);
                            this.inputIndex--;
                        }
                    }
                    else Utils.PromptSound();
                }
            });
        }

        /// <summary>
        /// Inserts at an absolute position and advances inputIndex by the inserted length wherever
        /// the insertion lands; InputChar uses index 0 to prepend a minus sign while the caret
        /// stays after the same digit.
        /// </summary>
        public void IndexInsertText(string value, int index)
        {
            ReDrawCaret(() =>
            {
                this.TextNotRefresh = this.Text.Insert(index, value);
                this.inputIndex += value.Length;
            });
        }
        /// <summary>
        /// Moves the caret back one unless it was at -1 or at the last character, where the
        /// getter's clamp already gives the right place: "-12" with caret 1 becomes "12" with caret
        /// 0.
        /// </summary>
        public void IndexBackspaceText(int index)
        {
            ReDrawCaret(() =>
                {
                    if (InputIndex + 1 != Text.Length && InputIndex >= 0)
                    {
                        this.TextNotRefresh = this.Text.Remove(index, 1);
                        this.inputIndex--;
                    }
                    else this.TextNotRefresh = this.Text.Remove(index, 1);
                });
            

        }
        /// <summary>
        /// Every caret or text change goes through here. The work is passed to UIThread with this
        /// control, and HideCaret and DestroyCaret are called before the action runs. DrawCaret
        /// then places a new caret from the updated text and InputIndex, except in Password style,
        /// and Refresh repaints. Calls nest, as when the InputIndex setter runs inside an edit
        /// action, and each level repeats the whole cycle.
        /// </summary>
        public virtual void ReDrawCaret(DrawCaretDelegate code)
        {
            SelreFen.OS.UIHelper.UIThread(this, () =>
            {
                Native.HideCaret(this.Handle);
                Native.DestroyCaret();
                code.Invoke();
                Graphics gImage = this.CreateGraphics();
                //加载Caret
                if (this.Style != TextStyle.Password)
                {
                    DrawCaret(gImage, Text, Font);
                }
                gImage.Dispose();
                this.Refresh();
            });
        }

    }
}
