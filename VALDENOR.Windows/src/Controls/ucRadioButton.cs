/*
 * Provides a self-painted, button-like radio control whose look depends on Enabled, Active
 * (pressed or hovered while pressed) and Checked. The mouse handlers switch Active on press, on
 * crossing the control's edge while moving and on release; Active redraws on every change. Setting
 * Checked to true unchecks every other ucRadioButton under the same Parent and raises
 * CheckedChanged. OnPaint builds the whole image in an off-screen bitmap: background, optional
 * rounded shape, image, border and text. It then copies the bitmap to the screen, and
 * OnPaintBackground stays empty so nothing is erased in between. The private ShouldSerialize
 * methods follow the WinForms designer convention of writing a property only when it differs from
 * its default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using SelreFen.OS;

using ImageConverter = VALDENOR.Windows.Helper.ImageConverter;
using TextImageRelation = VALDENOR.Windows.Helper.TextImageRelation;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// ucRadioButton 的摘要说明。
    /// </summary>
    public class ucRadioButton : ucBaseButton
    {
        /// <summary>
        /// Theme colours are copied into static fields once, when the type is initialised, so every
        /// instance shares them and a later theme change does not reach them.
        /// </summary>
        private static Color borderColor = ThemesManager.Theme.RadioButtonBorderClr;
        private static Color activeBorderClr = ThemesManager.Theme.RadioButtonActivedBorderClr;
        private static Color checkedBorderColor = ThemesManager.Theme.RadioButtonCheckedBorderClr;

        private static Color textColor = ThemesManager.Theme.RadioButtonForeClr;
        private static Color activeTextColor = ThemesManager.Theme.RadioButtonActivedForeClr;

        private static Color backColor = ThemesManager.Theme.RadioButtonBackClr;
        private static Color checkedBackColor = ThemesManager.Theme.RadioButtonCheckedBackClr;

        /// <summary>
        /// 选中状态改变
        /// </summary>
        public event EventHandler CheckedChanged = null;

        /// <summary>
        /// 按钮
        /// </summary>
        public ucRadioButton()
        {
            // These defaults must match the checks in ShouldSerializeFont and the designer
            // defaults, or the designer writes the wrong values.
            this.Width = 470;
            this.Height = 65;

            this.Font = new Font("Lucida Sans Unicode", 15, FontStyle.Bold);
        }

        #region Properties

        /// <summary>
        /// 需要序列化的属性
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeFont()
        {
            // The font is written only when its name, size or style differs from the 15 pt bold
            // Lucida Sans Unicode set in the constructor.
            return !Font.Name.Equals("Lucida Sans Unicode") || Font.Size != 15.0F || Font.Style != FontStyle.Bold;
        }

        private bool round = true;

        /// <summary>
        /// 使用圆角矩形
        /// </summary>
        public bool Round
        {
            get { return round; }
            set
            {
                round = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeRound()
        {
            // Round defaults to true, so only false is worth writing.
            return !round;
        }

        private bool border = false;

        /// <summary>
        /// 是否有边框
        /// </summary>
        public bool Border
        {
            get { return border; }
            set
            {
                border = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeBorder()
        {
            // Border defaults to false, so only true is written.
            return border;
        }

        private Alignment textAlignment = Alignment.MiddleCenter;

        /// <summary>
        /// 文本的位置
        /// </summary>
        public Alignment TextAlignment
        {
            get { return textAlignment; }
            set
            {
                textAlignment = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeTextAlignment()
        {
            return TextAlignment != Alignment.MiddleCenter;
        }

        private int paddingLeft = 2;

        /// <summary>
        /// 左边内部空白
        /// </summary>
        public int PaddingLeft
        {
            get { return paddingLeft; }
            set
            {
                paddingLeft = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializePaddingLeft()
        {
            // The padding values are never written by the designer, whatever they are set to.
            return false;
        }

        private int paddingRight = 0;

        /// <summary>
        /// 右边内部空白
        /// </summary>
        public int PaddingRight
        {
            get { return paddingRight; }
            set
            {
                paddingRight = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializePaddingRight()
        {
            return false;
        }

        private Image image = null;

        /// <summary>
        /// 图片
        /// </summary>
        public Image Image
        {
            get { return image; }
            set
            {
                image = value;
            }
        }

        private Alignment _imageAlignment = Alignment.MiddleCenter;

        /// <summary>
        /// 图片的位置
        /// </summary>
        public Alignment ImageAlignment
        {
            get { return _imageAlignment; }
            set
            {
                _imageAlignment = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeImageAlignment()
        {
            return ImageAlignment != Alignment.MiddleCenter;
        }

        private bool isImageTransparent = true;

        /// <summary>
        /// 图片是否透明
        /// </summary>
        public bool IsImageTransparent
        {
            get { return isImageTransparent; }
            set
            {
                isImageTransparent = value;
            }
        }

        private TextImageRelationStyle textImageRelationStyle = TextImageRelationStyle.Overlay;

        /// <summary>
        /// 文本和图片的相对位置
        /// </summary>
        public TextImageRelationStyle TextImageRelationStyle
        {
            get { return textImageRelationStyle; }
            set
            {
                textImageRelationStyle = value;
            }
        }

        /// <summary>
        /// 需不需要序列化
        /// </summary>
        /// <returns></returns>
        private bool ShouldSerializeTextImageRelationStyle()
        {
            return TextImageRelationStyle != TextImageRelationStyle.Overlay;
        }

        private bool active = false;

        public bool Active
        {
            get { return active; }
            set
            {
                // The control is redrawn only on a real change, so repeated mouse moves that keep
                // the same state cost no repaint.
                if (active != value)
                {
                    active = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// 需要序列化的属性
        /// </summary>
        private bool ShouldSerializeActive()
        {
            return active;
        }

        private bool _checked = false;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                // Unlike Active, the control repaints on every assignment, even an unchanged one.
                // Setting false unchecks only this control and raises no event; setting true also
                // raises CheckedChanged when the value was already true.
                _checked = value;
                Refresh();
                if (value)
                {
                    if (Parent != null)
                    {
                        for (int i = 0; i < Parent.Controls.Count; i++)
                        {
                            // Siblings are set to false through their own setter, which repaints
                            // them but does not cascade further or raise their events. Radio
                            // buttons in other containers are not affected.
                            if (Parent.Controls[i] is ucRadioButton && !Parent.Controls[i].Equals(this))
                            {
                                ((ucRadioButton)Parent.Controls[i]).Checked = false;
                            }
                        }
                    }
                    // The event is raised only after the siblings are cleared, so handlers see a
                    // consistent group.
                    if (CheckedChanged != null)
                    {
                        CheckedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// 需要序列化的属性
        /// </summary>
        private bool ShouldSerializeChecked()
        {
            return Checked;
        }

        #endregion

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Only the reference to the image is dropped; the Image object is not disposed
                // here. Any exception during cleanup is swallowed so base disposal always runs.
                if (disposing)
                {
                    image = null;
                }
            }
            catch { }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private int lastCursorCoordinateX = 0;
        private int lastCursorCoordinateY = 0;

        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // The press position becomes the reference for OnMouseMove's edge check. While
                // disabled or Locked, the base handlers do not run either, so subscribers receive
                // no mouse events.
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                Active = true;
                base.OnMouseDown(e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // Active changes only when the pointer crosses the client edge between two moves.
                // If the last position (5,5) is inside and the new one (-3,5) is outside, Active
                // turns false; moving back in turns it true again.
                if (ClientRectangle.Contains(e.X, e.Y) != ClientRectangle.Contains(lastCursorCoordinateX, lastCursorCoordinateY))
                {
                    if (ClientRectangle.Contains(e.X, e.Y)) Active = true;
                    else Active = false;
                }
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                base.OnMouseMove(e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // Releasing always clears the pressed look, whether or not the pointer is still
                // over the control.
                Active = false;
                base.OnMouseUp(e);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Everything is drawn into a bitmap the size of the control and copied to the screen
            // in one call at the end, which avoids flicker between the separate drawing steps.
            Graphics g = e.Graphics;

            //创建图片
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics bitmapGraphics = Graphics.FromImage(bitmap);

            Color bk = Color.Empty;
            Color border = Color.Empty;
            Color text = Color.Empty;

            if (Enabled)
            {
                // Active takes priority over Checked. A pressed control uses the checked
                // background with the active border and text colours, while a checked but idle one
                // keeps the normal text colour.
                if (Active)
                {
                    bk = checkedBackColor;
                    border = activeBorderClr;
                    text = activeTextColor;
                }
                else if (Checked)
                {
                    bk = checkedBackColor;
                    border = checkedBorderColor;
                    text = textColor;
                }
                else
                {
                    bk = backColor;
                    text = textColor;
                    border = borderColor;
                }
            }
            else
            {
                // The disabled text colour is read from the theme at paint time, unlike the static
                // colours above.
                bk = backColor;
                text = ThemesManager.Theme.DisabledTextClr;
                border = borderColor;
            }

            bitmapGraphics.Clear(bk);
            // For a rounded look, the parent's background is drawn first, then a rounded rectangle
            // covering the whole control with bk as both colours. This leaves the corners showing
            // the parent behind them.
            if (Round)
            {
                GraphicsHelper.DrawBackground(bitmapGraphics, this);
                Color RoundColor = bk;
                Native.RoundRect(bitmapGraphics, DashStyle.Solid, 1, RoundColor, RoundColor, new Rectangle(0, 0, Width, Height), 8, 8);
            }

            //文字输出矩形
            Rectangle drawTextRectangle = new Rectangle(ClientRectangle.Left + PaddingLeft, ClientRectangle.Top, ClientRectangle.Width - PaddingLeft - PaddingRight, ClientRectangle.Height);
            Image img = null;

            if (image != null)
            {
                bool needDispose = false;
                img = image;
                if (!Enabled)
                {
                    // A disabled control shows a grey copy of the image; the copy is disposed
                    // after drawing, while the original image is left untouched.
                    Bitmap grayImage = ImageConverter.ConvertToGray(img);
                    img = grayImage;
                    needDispose = true;
                }
                // The layout helper places the image inside the padded area and overwrites
                // drawTextRectangle through the out parameter, so the text positioning below uses
                // the space left beside or over the image.
                Rectangle drawImageRectangle = TextImageRelation.CalculateTextImageRelationRectangle(TextImageRelationStyle, new Rectangle(PaddingLeft, 0, Width - PaddingLeft - PaddingRight, Height), img, out drawTextRectangle);
                if (IsImageTransparent)
                    GraphicsHelper.DrawImageWithDefaultColorKey(bitmapGraphics, img, drawImageRectangle, ImageAlignment);
                else
                    GraphicsHelper.DrawImage(bitmapGraphics,
                         img,
                         drawImageRectangle,
                        new Rectangle(0, 0, img.Width, img.Height),
                        ImageAlignment, null);

                // Only the temporary grey copy is disposed here.
                if (needDispose) img.Dispose();
            }
            if (Border)
            {
                Pen borderPen = new Pen(border);
                // The rectangle is one pixel smaller than the control because a pen-drawn
                // rectangle covers width plus one pixels; without this, the right and bottom edges
                // would fall outside the bitmap.
                bitmapGraphics.DrawRectangle(borderPen, 0, 0, Width - 1, Height - 1);
                borderPen.Dispose();
            }

            Rectangle drawStringRectangle = drawTextRectangle;
            HorizontalAlignment h = GraphicsHelper.HorizonAlign(TextAlignment);
            VerticalAlignment v = GraphicsHelper.VerticalAlign(TextAlignment);

            if (!string.IsNullOrEmpty(Text))
            {
                //输出文字
                string showText = Text;
                Size textSize = Native.MeasureString(Handle, showText, drawTextRectangle, Font);
                int x, y;
                StringFormat stf = new StringFormat();
                stf.FormatFlags = StringFormatFlags.NoWrap;
                // The text is placed by hand from its measured size. With the default padding
                // (left 2, right 0) on a 470 pixel wide control, the area starts at 2 and is 468
                // wide, so 100 pixel text centred gives x = 2 + (468 - 100) / 2 = 186. Left
                // alignment uses a 4 pixel inset, and right alignment an 8 pixel one.
                if (h == HorizontalAlignment.Center)
                {
                    stf.Alignment = StringAlignment.Center;
                    x = drawTextRectangle.Left + (drawTextRectangle.Width - textSize.Width) / 2;
                }
                else if (h == HorizontalAlignment.Left)
                {
                    stf.Alignment = StringAlignment.Near;
                    x = drawTextRectangle.Left + 4;
                }
                else
                {
                    stf.Alignment = StringAlignment.Far;
                    x = drawTextRectangle.Left + drawTextRectangle.Width - textSize.Width - 4 * 2;
                }
                // Text wider than the area would give a negative offset, so x is clamped to the
                // left edge and the text is cut off on the right instead.
                if (x < drawTextRectangle.Left) x = drawTextRectangle.Left;

                stf.LineAlignment = StringAlignment.Near;
                // Vertical placement works the same way. On a 65 pixel high control with 20 pixel
                // text, middle gives y = (65 - 20) / 2 = 22, and top or bottom keep a 4 pixel
                // inset.
                if (v == VerticalAlignment.Middle)
                {
                    y = drawTextRectangle.Top + (drawTextRectangle.Height - textSize.Height) / 2;
                }
                else if (v == VerticalAlignment.Top)
                {
                    y = drawTextRectangle.Top + 4;
                }
                else
                {
                    y = drawTextRectangle.Top + drawTextRectangle.Height - textSize.Height - 4;
                }
                // The rectangle is capped at the measured text size, and NoWrap keeps text that is
                // too long on one clipped line rather than wrapping it.
                drawStringRectangle = new Rectangle(x, y, drawStringRectangle.Width > textSize.Width ? textSize.Width : drawStringRectangle.Width, textSize.Height);
                SolidBrush textBrush = new SolidBrush(text);
                bitmapGraphics.DrawString(showText, Font, textBrush, drawStringRectangle, stf);
                textBrush.Dispose();
            }

            //使用双缓冲图画
            g.DrawImage(bitmap, 0, 0);

            //清理资源
            bitmapGraphics.Dispose();
            bitmap.Dispose();
        }

        /// <summary>
        /// Left empty so WinForms does not erase the control before OnPaint; OnPaint covers every
        /// pixel with the bitmap anyway, and erasing first would cause flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }
    }
}
