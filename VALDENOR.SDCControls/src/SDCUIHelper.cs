/*
 * Draws one list row straight onto a Graphics. The row has a name with an optional second line on
 * the left, an optional unit and value on the right, and a radio, check or next glyph in the
 * rightmost column. DrawNormalItem splits the row into a left name column and a right value
 * column, narrows both when the measured texts would collide, and hands each string to DrawText.
 * DrawText shrinks a copy of the given font until the text fits, then draws it through
 * SelreFen.OS.Native.DrawText. The fonts, brushes and pen are static and shared by every call, so
 * none of them may be disposed.
 */
namespace VALDENOR.SDCControls
{
    using VALDENOR.Resources;
    using VALDENOR.Windows.Helper;
    using System.Drawing;
    using System.Windows.Forms;

    public static class SDCUIHelper
    {
        /// <summary>
        /// 列表行边距
        /// </summary>
        static int _MarginOfLineInfo = 20;

        /// <summary>
        /// 箭头图片宽度
        /// </summary>
        static int _ArrowImageWidth = 30;
/// <summary>
        /// 当左边属性值超过的长度时，开始收缩的差值
        /// </summary>
        static int _ConflictMargin = 7;
        /// <summary>
        /// These shared fonts are never disposed here; DrawText disposes only the smaller copies it
        /// creates from them.
        /// </summary>
        private static Font _RegularFont = new Font("Lucida Sans Unicode", 16, System.Drawing.FontStyle.Regular);

        private static Font _MainFont = new Font("Lucida Sans Unicode", 20, System.Drawing.FontStyle.Bold);
private static Font _AdditionalFont = new Font("Lucida Sans Unicode", 15, System.Drawing.FontStyle.Regular);

        private static SolidBrush _AddressBrush = new SolidBrush(Color.Green);

        /// <summary>
        /// Colours are read from ThemesManager.Theme once, when the class is first used, so a later
        /// theme change does not reach these brushes.
        /// </summary>
        private static SolidBrush _MainInfoBrush = new SolidBrush(ThemesManager.Theme.LabelBoxValueTextForeClr);
private static SolidBrush _MainHeaderBrush = new SolidBrush(ThemesManager.Theme.LabelBoxHeadTextForeClr);
private static SolidBrush _ReadonlyBrush = new SolidBrush(ThemesManager.Theme.LabelBoxTextDisabledForeClr);

private static SolidBrush _AdditionalInfoBrush = new SolidBrush(ThemesManager.Theme.LabelSVForeClr);
        private static SolidBrush _DynamicInfoBrush = new SolidBrush(ThemesManager.Theme.DynamicValueClr);

        private static Pen _LinePen = new Pen(ThemesManager.Theme.LineClr, 1);

        /// <summary>
        /// Draws text in targetRect with the requested alignment, shrinking the font until the text
        /// fits; null or empty text draws nothing.
        /// </summary>
        private static void DrawText(Graphics gImage, string text, Font normalFont, SolidBrush brush, Rectangle targetRect, Alignment textAligment)
        {
            if (!string.IsNullOrEmpty(text))
            {
                HorizontalAlignment horizonAligment = GraphicsHelper.HorizonAlign(textAligment);

                // 调整字体大小以适应界面
                Font font = normalFont;
                // Records the starting size; the loop below stops once the font falls more than 3
                // points under it.
                var smallestSize = font.Size;
                var stringSize = Size.Empty;
                stringSize = gImage.MeasureString(text, font).ToSize();

                var isFontChanged = false;
                // Shrinks by 1 point while the text is wider than 95% of the rectangle. For
                // example, with a 20-point font and a 200-pixel rectangle the limit is 190 pixels,
                // so 19, 18 and 17 are measured in turn. If 16 is reached, the loop stops without
                // measuring again and draws at 16 points even if the text is still too wide.
                while (stringSize.Width > targetRect.Width * 0.95)
                {
                    var oldFont = font;
                    font = new Font(font.Name, font.Size - 1, font.Style);
                    // On the first pass oldFont is the caller's shared font, which must stay
                    // alive; only fonts made inside this loop are disposed.
                    if (isFontChanged)
                    {
                        oldFont.Dispose();
                    }
                    if (font.Size < smallestSize - 3)
                    {
                        break;
                    }
                    stringSize = gImage.MeasureString(text, font).ToSize();
                    isFontChanged = true;
                }

                // The alignment bits below are ORed onto this base value: 1 for centre, 2 for
                // right, none for left, and 4 in every case.
                int textFlag = 296960;

                // Horizontal 
                if (horizonAligment == HorizontalAlignment.Center)
                    textFlag |= 1;//水平居中
                else if (horizonAligment == HorizontalAlignment.Right)
                    textFlag |= 2;
                textFlag |= 4;

                SelreFen.OS.Native.DrawText(gImage, text, font, brush.Color, targetRect, textFlag);

                // Disposes the last shrunken copy once it has been drawn.
                if (isFontChanged)
                {
                    font.Dispose();
                }
            }
         }

        /// <summary>
        /// When value and unit are both empty, the name (and additionalName on a lower half-height
        /// line) spans the whole text width. Otherwise the names take the left half and the unit
        /// and value take the right half, and isDynamic picks the value colour.
        /// </summary>
        public static void DrawNormalItem(Graphics g, Rectangle itemRect,
            string mainName, string additionalName, string unit, string value, ListItemStyle itemStyle, bool canEdit, bool isChecked, bool isDynamic, bool bottomLine)
        {

            Image imgRightGlyph = null;
            // Next shows the edit icon when canEdit is true and the detail arrow otherwise. None,
            // or any unlisted style, leaves the glyph null so nothing is drawn.
            switch (itemStyle)
            {
                case ListItemStyle.Radio:
                    imgRightGlyph = isChecked ? ImagesManager.Control.Radio_Checked : ImagesManager.Control.Radio_UnChecked;
                    break;
                case ListItemStyle.Check:
                    imgRightGlyph = isChecked ? ImagesManager.Control.List_Checked : ImagesManager.Control.List_UnChecked;
                    break;
                case ListItemStyle.Next:
                    imgRightGlyph = canEdit ? ImagesManager.General.EditSmall : ImagesManager.General.DetailArrow;
                    break;
                case ListItemStyle.None:
                    break;
            }
            // For a 400-pixel row, the name column is 180 wide (200 - 20), the value column is 170
            // wide (200 - 30), and the full text width is 350 (400 - 20 - 30).
            int maxMainInfoWidth = itemRect.Width / 2 - _MarginOfLineInfo;
            int maxInfoWidth = itemRect.Width / 2 - _ArrowImageWidth;
            int maxTextWidth = itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth;


            // 当左右区域内容冲突时，分别左右收缩这个距离
            int deltaShrink = 0;

            #region 初始化右侧图片
            if (imgRightGlyph != null)
            {
                // Centres the glyph in the 30-pixel column and vertically in the row; a 20-pixel
                // image with the row's right edge at R is drawn starting at R - 25.
                GraphicsHelper.DrawImageWithDefaultColorKey(g, imgRightGlyph, new Rectangle(
                    itemRect.Right - _ArrowImageWidth + (_ArrowImageWidth - imgRightGlyph.Width) / 2,
                    itemRect.Top + (itemRect.Height - imgRightGlyph.Height) / 2,
                    imgRightGlyph.Width, imgRightGlyph.Height));
            }
            #endregion

            #region 绘图
            // 只显示name
            if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
            {
                if (string.IsNullOrEmpty(additionalName))
                {
                    DrawText(g, mainName, _MainFont, _MainHeaderBrush, 
                        new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                            itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height), Alignment.MiddleLeft);
                }
                else
                {
                    DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                        new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                            itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), Alignment.MiddleLeft);
                    DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                        new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                            itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2), Alignment.MiddleLeft); 
                }
            }
            else//既有name又有value
            {
                // Widths are measured with the unshrunk fonts, so the collision test below is
                // decided before DrawText does any shrinking.
                SizeF mainNameSize = g.MeasureString(mainName, _MainFont);
                SizeF addNameSize = g.MeasureString(additionalName, _AdditionalFont);
                SizeF unitSize = g.MeasureString(unit, _AdditionalFont);
                SizeF valueSize = g.MeasureString(value, _MainFont);
                // Any left text paired with any right text counts as a collision if their combined
                // width exceeds the full text width.
                if (mainNameSize.Width + unitSize.Width > maxTextWidth 
                    || mainNameSize.Width + valueSize.Width > maxTextWidth
                    || addNameSize.Width + unitSize.Width > maxTextWidth
                    || addNameSize.Width + valueSize.Width > maxTextWidth)//如果任一左侧文字内容太长 为防止文字重叠，进行左侧缩进处理
                {
                    // Narrows both columns by 7 and shifts the right column 7 pixels further
                    // right. With a 400-pixel row, the name column becomes 173 wide and ends at
                    // left+193, while the value column starts at left+207 and is 163 wide. Both
                    // columns therefore still end 30 pixels before the right edge.
                    maxMainInfoWidth -= _ConflictMargin;
                    maxInfoWidth -= _ConflictMargin;
                    deltaShrink = _ConflictMargin;
                }
                if (string.IsNullOrEmpty(additionalName))
                {
                    DrawText(g, mainName, _MainFont, _MainHeaderBrush, 
                        new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                            maxMainInfoWidth, itemRect.Height), Alignment.MiddleLeft);
                }
                else
                {
                    DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                        new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, 
                            maxMainInfoWidth, itemRect.Height / 2), Alignment.MiddleLeft);
                    DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                        new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                            maxMainInfoWidth, itemRect.Height / 2), Alignment.MiddleLeft);
                }
                
                // Without a unit, the value uses the full row height; with one, the unit sits in
                // the top half and the value in the bottom half.
                if (string.IsNullOrEmpty(unit))
                {
                    if (deltaShrink > 0)
                    {
                        DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                            new Rectangle(
                                itemRect.Left + itemRect.Width / 2 + deltaShrink, itemRect.Top,
                                maxInfoWidth, itemRect.Height), Alignment.MiddleRight);
                    }
                    else
                    {
                        DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                            new Rectangle(
                                itemRect.Left + itemRect.Width / 2 + deltaShrink, itemRect.Top,
                                maxInfoWidth, itemRect.Height), Alignment.MiddleRight);
                    }
                }
                else
                {
                    if (deltaShrink > 0)
                    {
                        DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                            new Rectangle(
                                itemRect.Left + itemRect.Width / 2 + deltaShrink, itemRect.Top,
                                maxInfoWidth, itemRect.Height / 2), Alignment.MiddleRight);
                        // The value goes in the lower half, level with additionalName on the left.
                        DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                            new Rectangle(
                                itemRect.Left + itemRect.Width / 2 + deltaShrink, itemRect.Top + itemRect.Height / 2,
                                maxInfoWidth, itemRect.Height / 2), Alignment.MiddleRight);    
                    }
                    else
                    {
                        DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                            new Rectangle(
                                itemRect.Left + itemRect.Width / 2 + deltaShrink, itemRect.Top,
                                maxInfoWidth, itemRect.Height / 2), Alignment.MiddleRight);
                        DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                            new Rectangle(
                                itemRect.Left + itemRect.Width / 2 + deltaShrink, itemRect.Top + itemRect.Height / 2,
                                maxInfoWidth, itemRect.Height / 2), Alignment.MiddleRight); 
                    }
                }
            }
            #endregion
            }
    }
}
