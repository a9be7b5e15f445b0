/*
 * Touch text box that draws itself and keeps its own caret index, where -1 means before the first
 * character and i means after character i. Keypad input arrives through InputChar, which routes to
 * InsertText, BackspaceText or ClearText. These edits and every caret move run inside ReDrawCaret:
 * it hides the caret, applies the change through TextNotRefresh (which does not fire
 * TextChangedEvent itself), places the caret again with DrawCaret and repaints. OnPaint
 * double-buffers the text, hint, bottom bar and clear icon, and the mouse and tap handlers map a
 * touch point back to a caret index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Resources.Strings;
using VALDENOR.Windows;
using VALDENOR.Windows.Helper;
using SDCModule;
using SelreFen.OS;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using VALDENOR.Windows.Controls;


namespace VALDENOR.SDCControls.Forms
{
  public class SDCTextBox : VALDENOR.Windows.Controls.ucBaseControl
  {
    private System.ComponentModel.IContainer components = null;
    protected Image DeleteAllIconBmp = ImagesManager.Keyboard.Clear;
    protected Image PassWordIcon = ImagesManager.Keyboard.NumPassword_Point;
    private int PassWordIconWidth = 25;
    private static Color BorderColor = ThemesManager.Theme.TextBoxBorderClr;
    private static Color FocusedBorderColor = ThemesManager.Theme.TextBoxActivedBorderColor;
    private static Color SelectedBackColor = ThemesManager.Theme.TextBoxActivedBackClr;
    private static Color SelectedForeColor = ThemesManager.Theme.TextBoxActivedForeClr;
    /// <summary>
    /// Left and top padding in pixels for multi-line text; GetMultiText also subtracts twice
    /// textHead from the wrap width.
    /// </summary>
    private const int textHead = 6;
    private const int textTop = 6;
    private EventHandler TextChangedEvent = null;
    private bool deleteAllEnable = false;
    private int downBorderWidth = 2;
    private bool isCancelBorderGradient = false;
    private int maxLength = 20;
    private int decimalLength = 2;
    private bool _isShowCaret = true;
    private bool error = false;
    private bool isTextSelected = false;
    private bool multiLine = false;
    private bool focused = false;
    private SDCModule.SDCTextType textStyle = SDCTextType.PES_NUM_FLOAT;
    private bool _Border = true;
    private BoxStyle boxStyle = BoxStyle.KeypadBox;
    private string hint = string.Empty;
    /// <summary>
    /// Caret position: -1 is before the first character and i is after character i. It starts at
    /// -2, so the InputIndex getter clamps it to Text.Length - 1 on first read, which is -1 for
    /// empty text.
    /// </summary>
    private int inputIndex = -2;
    /// <summary>
    /// Caret height in pixels, set by the Font setter, which the constructor triggers.
    /// </summary>
    private float caretHeght = 0;
    /// <summary>
    /// Vertical caret position; OnPaint writes it when it draws single-line text, and DrawCaret
    /// reads it.
    /// </summary>
    private int caretTop = 0;
    bool isPassword = false;
    public StringAlignment Alignment = StringAlignment.Near;
    public SDCTextBox()
    {
      this.Style = SDCTextType.PES_NUM_FLOAT;
      this.BackColor = ThemesManager.Theme.TextBoxBackClr;
      this.ForeColor = Color.White;
      this.Font = new System.Drawing.Font("Bitstream Vera Sans Mono", 27F, FontStyle.Regular);
      // The empty delegate only runs the redraw, so a caret is created for the initial empty text.
      ReDrawCaret(new DrawCaretDelegate(delegate { }));

    }
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region InitializeComponent
    private void InitializeComponent()
    {
      this.SuspendLayout();
      this.Size = new System.Drawing.Size(540, 55);
      this.ResumeLayout(false);

    }
    #endregion


    #region IsPassword
    public bool IsPassword
    {
      get { return isPassword; }
      set { isPassword = value; }
    }
    #endregion

    #region TextChanged Event
    /// <summary>
    /// Raised from the Text setter once the value has actually changed. The accessors are
    /// synchronized, so handlers added or removed from different threads do not interleave.
    /// </summary>
    public event EventHandler TextChanged
    {
      [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        TextChangedEvent += value;
      }
      [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        TextChangedEvent -= value;
      }
    }
    #endregion

    #region  DeleteAllEnable
    public bool DeleteAllEnable
    {
      get
      {
        return deleteAllEnable;
      }
      set
      {
        deleteAllEnable = value;
        Invalidate();
      }
    }
    #endregion

    #region DownBorderWidth
    public int DownBorderWidth
    {
      set
      {
        downBorderWidth = value;
      }
      get
      {
        return downBorderWidth;
      }
    }
    #endregion

    #region IsCancelBorderGradient
    public bool IsCancelBorderGradient
    {
      set
      {
        if (isCancelBorderGradient != value)
        {
          isCancelBorderGradient = value;
        }
      }
      get
      {
        return isCancelBorderGradient;
      }
    }
    #endregion

    #region MaxLength
    public int MaxLength
    {
      set
      {
        maxLength = value;
      }
      get
      {
        return maxLength;
      }
    }

    /// <summary>
    /// MaxLength is written to designer code whenever it is not 12.
    /// </summary>
    private bool ShouldSerializeMaxLength()
    {
      	// Check if the value differs from a default or ambient value
	    return !( maxLength == 12);
    }

    #endregion

    #region DecimalLength
    public int DecimalLength
    {
      set
      {
        decimalLength = value;
      }
      get
      {
        return decimalLength;
      }
    }

    private bool ShouldSerializeDecimalLength()
    {
      	// Check if the value differs from a default or ambient value
	    return !( decimalLength == 2);
    }
    #endregion

    #region IsShowCaret
    public bool IsShowCaret
    {
      get
      {
        return _isShowCaret;
      }
      set
      {
        _isShowCaret = value;
        this.Refresh();
      }
    }

    private bool ShouldSerializeIsShowCaret()
    {
      	// Check if the value differs from a default or ambient value
	    return !(_isShowCaret==true);
    }
    #endregion

    #region Text

    public override string Text
    {
      get
      {
        // A null base text is normalized to empty on read, so callers can use Length and Insert
        // without null checks.
        if (base.Text == null) base.Text = string.Empty;
        return base.Text;

      }
      set
      {
        if (base.Text != value)
        {
          // InputIndex is read before the change because its getter clamps against the current
          // text; reading it again after the assignment shows whether the new text moved the
          // caret. Example: Text "12345" with caret 4 set to "12" reads back 1, so the caret is
          // redrawn.
          int lastindex = InputIndex;
          isTextSelected = false;
          error = false;
          base.Text = value;
          if (lastindex != InputIndex) ReDrawCaret(new DrawCaretDelegate(delegate { }));
          if (TextChangedEvent != null) TextChangedEvent(this, EventArgs.Empty);

        }
      }
    }
    private bool ShouldSerializeText()
    {
      	// Check if the value differs from a default or ambient value
	    return !( String.IsNullOrEmpty( Text ));
    }

    /// <summary>
    /// Clears selection and error like Text, but neither compares values nor raises
    /// TextChangedEvent; its callers wrap it in ReDrawCaret, which refreshes once.
    /// </summary>
    internal string TextNotRefresh//不刷新 主要用于键盘 键盘需要先重绘光标位置 然后输入字符 再更新 用于减闪烁
    {
      get
      {
        return base.Text;
      }
      set
      {
        isTextSelected = false;
        error = false;
        text = value;
      }
    }
    /// <summary>
    /// The error flag makes OnPaint use the theme's error color for the text; any change through
    /// Text or TextNotRefresh clears it again.
    /// </summary>
    public void SetError()
    {
      error = true;
      this.Refresh();
    }
    public void ClearError()
    {
      error = false;
      Refresh();
    }
    #endregion
    #region TextSelected
    public virtual bool TextSelected
    {
      set
      {
        if (isTextSelected != value)
        {
          isTextSelected = value;
          Refresh();
        }
      }
      get
      {
        return isTextSelected;
      }
    }

    private bool ShouldSerializeTextSelected()
    {
    	// Check if the value differs from a default or ambient value
	    return isTextSelected;
    }
    #endregion

    #region MultiLine
    public bool MultiLine
    {
      get
      {
        return multiLine;
      }
      set
      {
        multiLine = value;
      }
    }

    private bool ShouldSerializeMultiLine()
    {
    	// Check if the value differs from a default or ambient value
	    return multiLine;
    }
    #endregion

    #region Focused
    /// <summary>
    /// Kept in its own field and set from OnGotFocus/OnLostFocus; it picks the border color in
    /// OnPaint and decides in DrawCaret whether a caret is shown.
    /// </summary>
    public bool Focused
    {
      get
      {
        return focused;
      }
      set
      {
        if (focused != value)
        {
          focused = value;
          Refresh();
        }
      }
    }
    #endregion

    #region Style
    public SDCTextType Style
    {
      get
      {
        return textStyle;
      }
      set
      {
        textStyle = value;
        Refresh();
      }
    }

    private bool ShouldSerializeStyle()
    {
    	// Check if the value differs from a default or ambient value
	    return !(textStyle==SDCModule.SDCTextType.PES_NUM_FLOAT);
    }

    #endregion

    #region BoxStyle
    public BoxStyle BoxStyle
    {
      set
      {
        if (boxStyle != value)
        {
          boxStyle = value;
          // NumericBox turns _Border off and every other style turns it on; InputChar also
          // branches on this style.
          switch (value)
          {
            case BoxStyle.NumericBox:
              this._Border = false;
              break;
            case BoxStyle.KeypadBox:
            default:
              _Border = true;
              break;
          }
          Refresh();
        }
      }
      get
      {
        return boxStyle;
      }
    }

    private bool ShouldSerializeBoxStyle()
    {
    	// Check if the value differs from a default or ambient value
	    return !(boxStyle==BoxStyle.KeypadBox);
    }
    #endregion

    #region Hint
    public string Hint
    {
      get
      {
        return hint;
      }
      set
      {
        hint = value;
      }

    }
    #endregion

    #region InputIndex
    /// <summary>
    /// The setter clamps: values below -1 become -1, and values at or past Text.Length become the
    /// last index. Example: Text "123" with value 7 gives 2. The assignment runs inside
    /// ReDrawCaret, so the caret is moved and repainted with it.
    /// </summary>
    public int InputIndex
    {
      set
      {
        int newIndex = inputIndex;
        if (value >= -1 && value < Text.Length)
          newIndex = value;
        else if (value < -1)
          newIndex = -1;
        else
          newIndex = Text.Length - 1;

        ReDrawCaret(delegate { inputIndex = newIndex; });
      }
      get
      {
        // The stored index can go stale when the text shrinks; reading it clamps an out-of-range
        // value to the last character and stores that back.
        if (inputIndex < -1 || inputIndex > Text.Length - 1)
          inputIndex = Text.Length - 1;
        return inputIndex;
      }
    }
    #endregion

    #region Font
    public override Font Font
    {
      get
      {
        return base.Font;
      }
      set
      {
        base.Font = value;
        if (value != null)
        {
          // Caret height follows the font: it is the measured height of "A" in pixels.
          Graphics g = this.CreateGraphics();
          caretHeght = g.MeasureString("A", value).Height;
          g.Dispose();
        }
      }
    }
    #endregion

    #region 私有方法
    #region OnMouseDown
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (Enabled && !Locked)
      {
        // A touch first drops any whole-text selection, then takes focus and moves the caret to
        // the touched character.
        if (TextSelected) TextSelected = false;
        Focus();
        _isMouseDowm = true;

        InputIndex = GetSelectedIndexFromPointX(e.X, e.Y);

        base.OnMouseDown(e);
      }
    }
    #endregion


    #region OnMouseUp
    bool _isMouseDowm = false;
    /// <summary>
    /// Only a release whose press began on this control is handled; OnMouseDown records the press
    /// in _isMouseDowm.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {

      if (Enabled && !Locked && _isMouseDowm)
      {
        _isMouseDowm = false;
        InputIndex = GetSelectedIndexFromPointX(e.X, e.Y);
        base.OnMouseUp(e);

      }
    }

    protected override void OnClick(System.EventArgs e)
    {
      if (!Locked)
      {
          // Plays the touch sound unless the box is locked.
          Utils.TouchingSound();
          base.OnClick(e);
      }
    }
    #endregion

    #region 通过选择的Point获取Index
    protected override void OnDoubleTap(GestureEventArgs e)
    {
      // A double tap toggles whole-text selection; while the text is selected, InputChar replaces
      // it with the next input.
      TextSelected = !TextSelected;
    }
    /// <summary>
    /// Returns the caret index for a touch point, in the same -1-based scheme as InputIndex;
    /// single-line text uses only x.
    /// </summary>
    protected virtual int GetSelectedIndexFromPointX(int x, int y)
    {
      int xInText = x;
      Graphics g = CreateGraphics();
      if (!MultiLine)
      {
        int i = CalculateSingleLineMinIndex(g, xInText, Text, Font);
        g.Dispose();
        return i;
      }
      else
      {
        float caretHeigh = g.MeasureString("a", Font).Height;
        string multiText = GetMultiText(g, Text, Font, Width);
        string[] lines = multiText.Split('\n');
        // In multi-line mode, a point below the last wrapped line puts the caret at the end, and a
        // point above the top padding puts it at index 0.
        if (y > lines.Length * caretHeigh + textTop)
        {
          g.Dispose();
          return Text.Length - 1;
        }
        else if (y < textTop)
        {
          g.Dispose();
          return 0;
        }
        else
        {
          int index = 0;
          if (!(lines.Length > 1))
          {
            index = CalculateSingleLineMinIndex(g, xInText, Text, Font);
          }
          else
          {
            int lineIndex = 0;
            int multiIndex = 0;
            for (int i = 0; i <= lines.Length; i++)
            {
              if (y >= i * caretHeigh + textTop && y <= (i + 1) * caretHeigh + textTop)
              {
                lineIndex = i;
                break;
              }
              else
              {
                if (y > i * caretHeigh + textTop)
                {
                  multiIndex += lines[i].Length;

                }
              }
            }
            int singleIndex = CalculateSingleLineMinIndex(g, xInText, lines[lineIndex], Font);

            index = multiIndex + singleIndex;
          }
          g.Dispose();
          return index;
        }

      }
    }
    protected virtual int CalculateSingleLineMinIndex(Graphics g, float xInText, string text, Font font)
    {
      // Returns 0 for x ≤ 0, -1 left of the text and text.Length - 1 past its right end. Otherwise
      // it returns the first character whose right edge lies within half a "w" width of x, or -1
      // if no character does.
      if (xInText <= 0) return 0;
      //获取当前文字的起始和结束Point.X

      int txtWidth = Width;
      // The text is placed right-aligned unless Near alignment applies. It then starts at Width,
      // less the clear icon when shown, less the text width. Example: Width 540, no icon and text
      // 100 px wide start at 440; with Near alignment and text that fits, the text starts at 0.
      int txtStart = Width;
      if (DeleteAllEnable)
      {
        txtWidth = Width - DeleteAllIconBmp.Width;
        txtStart -= DeleteAllIconBmp.Width;
      }
      //计算txtStart
      int valueWidth = (int)(g.MeasureString(text, font).Width);
      txtStart -= valueWidth;
      if (Alignment == StringAlignment.Near && txtWidth >= valueWidth)
      {
        txtStart = 0;
      }
      int spanWidth = (int)(g.MeasureString("w", font).Width);
      if (xInText >= txtStart + g.MeasureString(text, font).Width) return text.Length - 1;
      else if (xInText <= txtStart) return -1;
      else
      {
        int index = -1;
        for (int i = 0; i < text.Length; i++)
        {
          float w = g.MeasureString(text.Substring(0, i + 1), font).Width + txtStart;
          if (Math.Abs(xInText - w) < spanWidth / 2)
          {
            index = i;
            break;
          }
        }
        return index;
      }
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      OnClick(e);
    }
    #endregion

    #region OnPaint
    protected override void OnPaint(PaintEventArgs e)
    {
      // The whole control is drawn into an off-screen bitmap and copied to the screen once at the
      // end; together with the empty OnPaintBackground this avoids flicker.
      Bitmap emptyImage = new Bitmap(Width, Height);
      Graphics emptyGraphics = Graphics.FromImage(emptyImage);
      Region region = new Region(ClientRectangle);
      emptyGraphics.Clip = region;
      int width = Width;
      Color foreColor = ForeColor;

      Color backColor = Color.Empty;

      if (Focused && !isCancelBorderGradient) backColor = FocusedBorderColor;
      else backColor = BorderColor;

      Pen borderPen;
      Brush borderBrush;
      emptyGraphics.Clear(this.BackColor);  //画背景色
      if (!IsPassword)    //如果不是密码框 画下边的背景条
      {
        borderPen = new Pen(backColor);
        borderBrush = new SolidBrush(backColor); //设置下边背景条颜色
        // The bottom bar is downBorderWidth pixels high and uses the focused color unless the
        // gradient is cancelled; password boxes have no bar.
        emptyGraphics.FillRectangle(borderBrush, new Rectangle(0, (Height - downBorderWidth) - 1, Width, Height)); //绘制下边背景条
        borderPen.Dispose();
      }


      int textW = Width;
      if (deleteAllEnable) //如果有清除按钮 走以下过程
      {
        width -= DeleteAllIconBmp.Width;
        // With the clear icon shown, the text area loses a square of Height pixels on the right,
        // and the icon is centered in that square.
        textW = Width - Height;
        GraphicsHelper.DrawImageWithDefaultColorKey(emptyGraphics, DeleteAllIconBmp, Width - Height + (Height - DeleteAllIconBmp.Width) / 2, (Height - DeleteAllIconBmp.Width) / 2);       //画清除全部的按键
      }
      // The hint is drawn in gray at (6, 6) whenever it is non-empty, whatever the text is.
      if (hint != string.Empty)
      {
        Font font = new Font("Arial", 20f, FontStyle.Regular);
        borderBrush = new SolidBrush(Color.Gray);
        emptyGraphics.DrawString(hint, font, borderBrush, 6, 6);
        font.Dispose();
        borderBrush.Dispose();
      }
      if (Text.Length > 0)
      {
        if (!IsPassword)
        {
          string text = Text;
          SizeF sizef = emptyGraphics.MeasureString(text, Font);
          // caretTop is stored here for DrawCaret; ReDrawCaret places the caret before it calls
          // Refresh, so the caret uses the value from the previous paint.
          caretTop = (Height - (int)sizef.Height) / 2;
          if (error) foreColor = ThemesManager.Theme.ErrorTextClr;
          width -= (int)sizef.Width;

          Font fg = Font;
          Brush foreBrush = new SolidBrush(foreColor);
          if (multiLine)
          {
            text = GetMultiText(emptyGraphics, Text, Font, Width);
            emptyGraphics.DrawString(text, fg, foreBrush, textHead, textTop);
          }
          else
          {
            // Single-line text is drawn into its own bitmap sized to the text, so a selection
            // shows as a back color behind exactly the text.
            Bitmap tempImage = new Bitmap((int)sizef.Width + 1, (int)sizef.Height + 1);
            Graphics tempGraphics = Graphics.FromImage(tempImage);
            if (isTextSelected) tempGraphics.Clear(SelectedBackColor);
            else tempGraphics.Clear(this.BackColor);
            tempGraphics.DrawString(text, fg, foreBrush, 0, 0);
            // When the text is wider than the text area, the source rectangle starts at the
            // overflow, so the rightmost part stays visible. Example: 600-px text in a 540-px area
            // is copied from x = 60.
            Rectangle rect = new Rectangle(tempImage.Width > textW ? tempImage.Width - textW : 0, 0, textW, Height);
            // Far alignment draws at width, which is Width minus the icon and text widths, clamped
            // to 0; otherwise the text starts at the left edge.
            if (Alignment == StringAlignment.Far) emptyGraphics.DrawImage(tempImage, width > 0 ? width : 0, (Height - tempImage.Height) / 2, rect, GraphicsUnit.Pixel);
            else
            {
              emptyGraphics.DrawImage(tempImage, 0, (Height - tempImage.Height) / 2, rect, GraphicsUnit.Pixel);
            }
            tempGraphics.Dispose();
            tempImage.Dispose();
          }

          foreBrush.Dispose();
        }
        else
        {
          // Password mode draws one dot image per character instead of the text, starting from an
          // x that centers a row of (PassWordIconWidth + 15)-px cells.
          Bitmap tempImage = new Bitmap(textW, PassWordIcon.Height);
          Graphics tempGraphics = Graphics.FromImage(tempImage);
          if (isTextSelected) tempGraphics.Clear(SelectedBackColor);
          else tempGraphics.Clear(this.BackColor);
          int x = (textW - (PassWordIconWidth + 15) * Text.Length) / 2;
          for (int i = 0; i < Text.Length; i++)
          {
            tempGraphics.DrawImage(ImagesManager.Keyboard.NumPassword_Point, x + (i * (PassWordIconWidth + PassWordIconWidth)), 0);
          }

          Rectangle rect = new Rectangle(0, 0, textW, Height);
          emptyGraphics.DrawImage(tempImage, 0, (Height - tempImage.Height) / 2, rect, GraphicsUnit.Pixel);
          tempGraphics.Dispose();
          tempImage.Dispose();
        }
      }
      e.Graphics.DrawImage(emptyImage, 0, 0);
      emptyGraphics.Dispose();
      emptyImage.Dispose();
      region.Dispose();
    }

    /// <summary>
    /// 计算出换行的文字
    /// </summary>
    /// <param name="txtValue"></param>
    /// <returns></returns>
    private static string GetMultiText(Graphics gImage, string txtValue, Font font, float width)
    {
      // Greedy wrap: while the rest is wider than width minus both paddings, the longest prefix
      // that fits is cut off as a line. The lines are joined with '\n' and the remainder becomes
      // the last line. Example: with room for 10 characters, a 25-character string gives lines of
      // 10, 10 and 5 characters.
      string str = txtValue;
      float maxWidth = width - textHead * 2;
      string s = txtValue;
      List<string> list = new List<string>();
      while (gImage.MeasureString(s, font).Width > maxWidth)
      {
        int indexOf = 0;
        for (int i = 0; i < s.Length; i++)
        {
          if (gImage.MeasureString(s.Substring(0, i + 1), font).Width > maxWidth)
          {
            indexOf = i - 1;
            break;
          }

        }
        list.Add(s.Substring(0, indexOf + 1));
        s = s.Remove(0, indexOf + 1);
        //列举出超宽的子字符串
      }
      if (list.Count > 0)
      {
        str = string.Empty; //清空str
        foreach (string target in list)
        {
          str = str + target + '\n';
        }//重组str
        str += s;
      }
      else
      {
        str = s;
      }
      return str;
    }
    #endregion
    #region atter method
    #region DrawCaret

    bool isExponent
    {
      get
      {
        // Exponent form is detected by any capital E in the text, as the Exp key inserts it.
        return Text.Contains("E");
      }
    }
    private void DrawCaret(Graphics gImage, string p, Font font)
    {
      // A caret is created only when the box is focused and IsShowCaret is set; ReDrawCaret has
      // already destroyed the old one.
      if (IsShowCaret && Focused)
      {

        int width = Width - 1;
        if (DeleteAllEnable)
        {
          width = Width - DeleteAllIconBmp.Width;
        }
        // sub is the text right of the caret; the caret's x is derived from its measured width.
        string sub = p.Substring(InputIndex + 1, text.Length - InputIndex - 1);
        sub = IsPassword ? new string('·', sub.Length) : sub;
        string ft;
        int left;
        SizeF f;
        if (!MultiLine)
        {
          ft = IsPassword ? new string('·', text.Length) : text;

          int subWidth = (int)gImage.MeasureString(ft, font).Width;

          f = gImage.MeasureString(sub, font);

          // For Near-aligned text that fits, x = width + (fullWidth − width − subWidth) =
          // fullWidth − subWidth, the width left of the caret. Example: text 100 px, sub 30 px and
          // width 539 give x = 70. In other cases the text is right-aligned and x = width −
          // subWidth.
          if (Alignment == StringAlignment.Near && subWidth < width)
            left = (int)(subWidth - width - f.Width);
          else
          {
            left = (int)(-f.Width);
          }

          Native.CreateCaret(Handle, 0, 1, (int)caretHeght);
          Native.SetCaretPos(width + (left > 0 ? 0 : left), caretTop);
          Native.ShowCaret(Handle);
        }
        else
        {
          // Multi-line caret: the text up to the caret is wrapped as in painting, and the caret
          // goes after the last wrapped line, one line height down for each earlier line.
          SizeF f2 = gImage.MeasureString(sub, font);
          string multiText = GetMultiText(gImage, p.Substring(0, InputIndex + 1), Font, Width);
          string[] lines = multiText.Split('\n');
          float left2 = gImage.MeasureString(lines[lines.Length - 1], font).Width + textHead;
          float top = gImage.MeasureString(lines[0], font).Height * (lines.Length - 1) + textTop;
          Native.CreateCaret(Handle, 0, 1, (int)caretHeght);
          Native.SetCaretPos((int)left2, (int)top);
          Native.ShowCaret(Handle);
        }
      }
    }
    #endregion
    /// <summary>
    /// Left empty so no separate background erase runs; OnPaint clears its whole bitmap itself.
    /// </summary>
    protected override void OnPaintBackground(PaintEventArgs e)
    {

    }
    #region OnGotFocus
    protected override void OnGotFocus(EventArgs e)
    {
      this.Focused = true;
      base.OnGotFocus(e);
    }
    #endregion
    #region OnLostFocus
    protected override void OnLostFocus(EventArgs e)
    {
      this.Focused = false;
      base.OnLostFocus(e);
    }
    #endregion
    #endregion
    #endregion

    #region 公共方法
    /// <summary>
    /// BoxStyle picks the input mode. KeypadBox accepts free text up to MaxLength. NumericBox treats
    /// value as a keypad token: a digit, Clear, Back, ".", "+/-", Left, Right or Exp. In both modes
    /// a selected text is replaced by the next input, except line breaks and, in NumericBox, caret
    /// moves.
    /// </summary>
    public void InputChar(string value)
    {
      // Backspace arrives either as the Keys.Back character or as the word "Back"; a selection is
      // then cleared whole instead of one character being deleted.
      if (BoxStyle == BoxStyle.KeypadBox)
      {
        if ((value.Length==1&&value[0]== (char)System.Windows.Forms.Keys.Back)||string.Equals(value,"Back",StringComparison.OrdinalIgnoreCase))
        {
          if (TextSelected) ClearText();
          else BackspaceText();
        }
        else
        {
          // Line breaks keep a selection. Any input that would push the text past MaxLength is
          // rejected with the touch sound, and nothing is inserted.
          if (TextSelected && value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r") ClearText();
          if (Text.Length + value.Length > MaxLength)
            Utils.TouchingSound();
          else
            InsertText(value);
        }
      }
      else if (BoxStyle == BoxStyle.NumericBox)
      {
        if (TextSelected && value != "\r" && value != "\n" && value != "\r\n" && value != "\n\r" && !string.Equals(value, "Left", StringComparison.OrdinalIgnoreCase) && !string.Equals(value, "Right", StringComparison.OrdinalIgnoreCase)) ClearText();
        // The pattern matches any value that contains a digit.
        Regex regex = new Regex(@"\d");
        if (regex.IsMatch(value))
        {
          // A digit may not go before a leading minus sign, and the touch sound signals the
          // rejection. Digits past MaxLength are dropped silently.
          if (Text.Length > 0 && Text[0] == '-' && InputIndex == -1)
          {
            Utils.TouchingSound();
            return;
          }
          else if (Text.Length < MaxLength)
          {
            InsertText(value);
          }
        }
        else if (string.Equals(value, "Clear", StringComparison.OrdinalIgnoreCase))
        {
          ClearText();
        }
        else if (string.Equals(value, "Back", StringComparison.OrdinalIgnoreCase))
        {
          if (Text.Length > 0)
          {
            BackspaceText();
          }
        }
        else if (string.Equals(value, "."))
        {
          // Only one decimal point is allowed, and in exponent form only in the mantissa, with the
          // caret left of the E.
          if (Text.IndexOf('.') == -1)
          {
            if (isExponent)
            {
              if (InputIndex >= Text.IndexOf('E'))
              {
                return;
              }
              InsertText(".");
            }
            else
            {
              InsertText(".");
            }
          }
        }
        else if (string.Equals(value, "+/-", StringComparison.OrdinalIgnoreCase))
        {
          // The sign key inserts a minus at the caret; it does not toggle or check for an existing
          // sign.
          InsertText("-");
        }
        else if (string.Equals(value, "Left", StringComparison.OrdinalIgnoreCase))
        {
          ReDrawCaret(new DrawCaretDelegate(delegate { InputIndex -= 1; }));
        }
        else if (string.Equals(value, "Right", StringComparison.OrdinalIgnoreCase))
        {
          ReDrawCaret(new DrawCaretDelegate(delegate { InputIndex += 1; }));
        }
        else if (string.Equals(value, "Exp", StringComparison.OrdinalIgnoreCase))
        {
          // E is accepted once, and only while the text has no decimal point.
          if (!isExponent)
          {
            if (Text.IndexOf('.') == -1)
            {
              InsertText("E");
            }
          }
        }

      }
    }

    public delegate void DrawCaretDelegate();

    public void InsertText(string value)
    {
      // Inserts after the caret and moves the caret past the inserted text. Example: "12" with
      // caret 0 and value "5" becomes "152" with caret 1.
      ReDrawCaret(delegate { TextNotRefresh = Text.Insert(InputIndex + 1, value); inputIndex += value.Length; });


    }

    public void ClearText()
    {
      // Empties the text and puts the caret before the first position.
      ReDrawCaret(delegate { TextNotRefresh = string.Empty; inputIndex = -1; });
    }

    public void BackspaceText()
    {
      ReDrawCaret(delegate
      {

        if (TextSelected) ClearText();
        else
        {
          // Removes the character left of the caret, at InputIndex. Inside the text the caret
          // steps back; at the end it is left alone, because the InputIndex getter clamps it to
          // the new last index. At -1 nothing is removed and the touch sound plays.
          if (InputIndex >= 0)
          {
            if (InputIndex + 1 != Text.Length)
            {
              TextNotRefresh = Text.Remove(InputIndex, 1);
              inputIndex--;
            }
            else
              TextNotRefresh = Text.Remove(InputIndex, 1);
          }
          else
            Utils.TouchingSound();
        }
      });
    }
    public void IndexInsertText(string value, int index)
    {
      // Inserts at an explicit index, but advances the caret by the inserted length whatever that
      // index is.
      ReDrawCaret(delegate { TextNotRefresh = Text.Insert(index, value); inputIndex += value.Length; });
    }

    public void IndexBackspaceText(int index)
    {
      ReDrawCaret(delegate
      {
        // Removes at an explicit index; the caret steps back only when it sits inside the text, as
        // in BackspaceText.
        if (InputIndex + 1 != Text.Length && InputIndex >= 0)
        {
          TextNotRefresh = Text.Remove(index, 1);
          inputIndex--;
        }
        else
          TextNotRefresh = Text.Remove(index, 1);
      });
    }
    public void ReDrawCaret(DrawCaretDelegate code)
    {
      // The edit and the caret work run through UIHelper.UIThread on this control. The old caret
      // is hidden and destroyed before the change, DrawCaret then creates a caret for the new text
      // and index, and Refresh repaints once at the end.
      UIHelper.UIThread(this, delegate
      {
        Native.HideCaret(Handle);
        Native.DestroyCaret();
        code();
        DrawCaret(CreateGraphics(), Text, Font);
        Refresh();
      }, delegate { });
    }
    #endregion

  }
}
