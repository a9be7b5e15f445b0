/*
 * Draws the text rows of HART device list screens and reads the range data used by sensor trim and
 * range-value edits. Each row painter splits the given item rectangle into a left name column and
 * a right unit/value column. It passes each piece to the private DrawText, which shrinks the font
 * until the text fits and then calls Native.DrawText. The fonts, brushes and pen are shared static
 * objects created once, so their theme colours are the ones in effect when the class is first
 * used, and DrawText never disposes them. The two ReadingSensorInfo overloads read the online HART
 * DD device from HartService, look up the parameter to be written, and return the upper and lower
 * range as display strings, rounded with the HART electric channel's decimal count.
 */
using System;
using System.Drawing;
using SelreFen.OS;
using VALDENOR.UI.HART.Service;
using HartService = VALDENOR.Module.Electricity.Hart.HartService;
using VALDENOR.Resources;
using VALDENOR.Module;
using VALDENOR.Module.Channels;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.Core;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.Module.Electricity;
using System.Windows.Forms;
using SelreFen.Conversion;
using VALDENOR.Windows.Helper;
using VALDENOR.Resources.Themes;

namespace VALDENOR.UI.HART
{
    public static class HartUIHelper
    {
        /// <summary>
        /// Layout constants in pixels, shared by all row painters: the left and right inset of a
        /// row, the gap between short address and device type, the address column width, the right
        /// slot kept for the selection star, the slot kept for the edit arrow, and the shift
        /// applied to the right column when texts would collide.
        /// </summary>
        private static int _MarginOfLineInfo = 20;
        private static int _MarginOfAddrAndType = 10;
        private static int _AddressWidth = 30;
        private static int _RadioImageWidth = 50;
        private static int _ArrowImageWidth = 20;
        private static int _ConflictMargin = 7;

        /// <summary>
        /// The fonts are static and reused on every paint. DrawText only disposes the smaller
        /// copies it creates, never these. The regular and additional fonts have the same face,
        /// size and style but are separate objects.
        /// </summary>
        private static Font _RegularFont = new Font("Lucida Sans Unicode", 20F, FontStyle.Regular);
        private static Font _MainFont = new Font("Lucida Sans Unicode", 20F, FontStyle.Bold);
        private static Font _AdditionalFont = new Font("Lucida Sans Unicode", 20F, FontStyle.Regular);
        private static SolidBrush _AddressBrush = new SolidBrush(Color.Green);
        /// <summary>
        /// Each brush captures its theme colour once, when the type is initialised. DrawText passes
        /// only brush.Color on to the native call.
        /// </summary>
        private static SolidBrush _ReadonlyBrush = new SolidBrush(ThemesManager.Theme.LabelBoxTextDisabledForeClr);
        private static SolidBrush _MainInfoBrush = new SolidBrush(ThemesManager.Theme.LabelBoxValueTextForeClr);
        private static SolidBrush _MainHeaderBrush = new SolidBrush(ThemesManager.Theme.LabelBoxHeadTextForeClr);
        private static SolidBrush _AdditionalInfoBrush = new SolidBrush(ThemesManager.Theme.LabelSVForeClr);
        private static SolidBrush _DynamicInfoBrush = new SolidBrush(ThemesManager.Theme.DynamicValueClr);
        /// <summary>
        /// One-pixel pen in the theme line colour, created together with the brushes.
        /// </summary>
        private static Pen _LinePen = new Pen(ThemesManager.Theme.LineClr, 1F);

        /// <summary>
        /// Draws text inside targetRect, aligned horizontally per textAligment and always centred
        /// vertically. While the measured width exceeds 95% of the rectangle width, it shrinks the
        /// font one point at a time. Null or empty text draws nothing, and only the width is
        /// checked, never the height.
        /// </summary>
        private static void DrawText(Graphics gImage, string text, Font normalFont, SolidBrush brush, Rectangle targetRect, VALDENOR.Windows.Helper.Alignment textAligment)
        {
            if (string.IsNullOrEmpty(text))
                return;
            //取水平对齐方式
            HorizontalAlignment ha = GraphicsHelper.HorizonAlign(textAligment);
            //调整字体大小使能显示完整
            Font font = normalFont;
            // The starting size bounds the shrink: the loop stops once it has created a font
            // smaller than this size minus 3.
            float oldFontSize = font.Size;
            Size textSize = Size.Empty;
            //缩小字体为绘制字符串在矩形框中可用
            textSize = gImage.MeasureString(text, font).ToSize();
            // Becomes true once font is a copy made here rather than the caller's shared font. It
            // guards both the dispose inside the loop and the one after drawing, so the static
            // fonts are never disposed.
            bool needDispose = false;
            // Example with a 20-point font: 19, 18 and 17 are each created and measured. If 17 is
            // still wider than 95% of the rectangle, a 16-point font is created, the break fires
            // before it is measured, and the text is drawn at 16.
            while (textSize.Width > targetRect.Width * 0.95F)
            {
                // Keeps the previous font so it can be released after its smaller replacement
                // exists.
                Font oldFont = font;
                // The new font keeps the name and style; only the size drops by one point.
                font = new Font(font.Name, font.Size - 1, font.Style);
                if (needDispose)
                    oldFont.Dispose();
                //进行最大字体限制,否则固定的竖直高度也会使得很小的字体占满框
                if (font.Size < oldFontSize - 3)//最多缩小3号字体
                    break;
                // Re-measures so the while condition tests the new size.
                textSize = gImage.MeasureString(text, font).ToSize();
                needDispose = true;
            }

            //进行绘制
            int drawFont = 0x48000;
            //水平
            if (ha == HorizontalAlignment.Center)
                drawFont |= 0x01;//Center;
            else if (ha == HorizontalAlignment.Right)
                drawFont |= 0x02;//Right
            //竖直默认就是Center
            drawFont |= 0x04;
            // drawFont combines a base flag set with the horizontal alignment bit and the
            // vertical-centre bit. The text colour comes from the brush, but the brush object
            // itself is not used for drawing.
            Native.DrawText(gImage, text, font, brush.Color, targetRect, drawFont);
            //结束
            if (needDispose)
                font.Dispose();
        }
        /// <summary>
        /// Paints one device row of a polling list: the short address in green bold at the left,
        /// the device type beside it, and the manufacturer in the right half, with the tag beneath
        /// it when a tag exists. Example with Left 0 and Width 400: the address goes at x 20 with
        /// width 30, the device type at x 60 with width 170, and the right half at x 200 with width
        /// 180.
        /// </summary>
        public static void DrawPollingItem(Graphics g, Rectangle itemRect, string address, string deviceType
            , string manufacture, string tag, bool bottomLine)
        {
            //简短地址
            DrawText(g, address, _MainFont, _AddressBrush,
                new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top, _AddressWidth, itemRect.Height),
                VALDENOR.Windows.Helper.Alignment.MiddleLeft);
            //设备类型
            DrawText(g, deviceType, _MainFont, _MainHeaderBrush,
                new Rectangle(itemRect.Left + _MarginOfLineInfo + _MarginOfAddrAndType + _AddressWidth, itemRect.Top,
                    itemRect.Width / 2 - _MarginOfAddrAndType - _MarginOfLineInfo, itemRect.Height),
                VALDENOR.Windows.Helper.Alignment.MiddleLeft);
            //制造厂家
            if (string.IsNullOrEmpty(tag))
                DrawText(g, manufacture, _RegularFont, _AdditionalInfoBrush,
                    new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top,
                        itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height),
                    VALDENOR.Windows.Helper.Alignment.MiddleRight);
            else
            {
                //制造厂家
                DrawText(g, manufacture, _AdditionalFont, _AdditionalInfoBrush,
                    new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top,
                        itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2),
                    VALDENOR.Windows.Helper.Alignment.MiddleRight);
                //tag
                DrawText(g, tag, _RegularFont, _DynamicInfoBrush,
                    new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + itemRect.Height / 2,
                        itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2),
                    VALDENOR.Windows.Helper.Alignment.MiddleRight);
            }
        }
        /// <summary>
        /// Paints one process variable row. The names go on the left: the main name alone at full
        /// height, or the main name on top and the additional name below. The unit sits over the
        /// value in the right half, and the star is drawn when selected. The right column ends
        /// _RadioImageWidth before the row's right edge so the star has its own slot, centred in
        /// it. For example, a 24-pixel star in a row ending at x 400 goes at x 350 + (50 - 24) / 2
        /// = 363.
        /// </summary>
        public static void DrawProcessItem(Graphics g, Rectangle itemRect, string mainName,
            string additionalName, string unit, string value, bool selected, bool bottomLine)
        {
            //选中情况
            Image img = selected ? ImagesManager.General.Star : null;
            //主标题、副标题
            if (string.IsNullOrEmpty(additionalName))
            {
                //主标题
                DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                    new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                        itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height),
                    VALDENOR.Windows.Helper.Alignment.MiddleLeft);
            }
            else
            {
                //主标题
                DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                    new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                        itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2),
                    VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                //副标题
                DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                    new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                        itemRect.Width / 2 - _MarginOfLineInfo, itemRect.Height / 2),
                    VALDENOR.Windows.Helper.Alignment.MiddleLeft);
            }
            //单位、值
            //单位
            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top,
                    itemRect.Width / 2 - _RadioImageWidth, itemRect.Height / 2),
                VALDENOR.Windows.Helper.Alignment.MiddleRight);
            //值
            DrawText(g, value, _MainFont, _DynamicInfoBrush,
                new Rectangle(itemRect.Left + itemRect.Width / 2, itemRect.Top + itemRect.Height / 2,
                    itemRect.Width / 2 - _RadioImageWidth, itemRect.Height / 2),
                VALDENOR.Windows.Helper.Alignment.MiddleRight);
            //图标
            if (img != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, img,
                    new Rectangle(itemRect.Right - _RadioImageWidth + (_RadioImageWidth - img.Width) / 2,
                        itemRect.Top + (itemRect.Height - img.Height) / 2, img.Width, img.Height));
        }
        /// <summary>
        /// Paints a parameter row that leaves room for an edit arrow at its right. canEdit chooses
        /// colours only. Editable rows draw the main name with the header brush and the value with
        /// the dynamic or main brush, depending on isDynamic. Read-only rows draw both with the
        /// readonly brush. Additional names and units always use the additional brush.
        /// </summary>
        public static void DrawNormalItem(Graphics g, Rectangle itemRect, string mainName,
            string additionalName, string unit, string value, bool canEdit, bool isDynamic, bool bottomLine)
        {
            // Width of the left name column: half the row minus the left inset. With Width 400
            // this is 180.
            int valueWidth = itemRect.Width / 2 - _MarginOfLineInfo;
            // Width of the right unit/value column, which starts at the row's middle. With Width
            // 400 it runs from x 200 for 180 pixels, ending 20 pixels short of the right edge.
            int editWidth = itemRect.Width / 2 - _ArrowImageWidth;
            // Usable row width once the left inset and the arrow slot are removed: 400 - 20 - 20 =
            // 360 for a 400-pixel row. The collision test compares text widths against it.
            int editXMargin = itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth;
            // Horizontal shift of the right column: 0, or _ConflictMargin when the collision test
            // fires.
            int mainUnitMargin = 0;
            // Both branches compute the same rectangles; only the brushes differ.
            if (canEdit)
            {
                // With neither a value nor a unit there is no right column, so the names take the
                // whole width up to the arrow slot.
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
                {
                    //主副标题
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                    else
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                        //副标题
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                                itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                }
                else
                {
                    // Widths are measured with the base fonts, not with any smaller size DrawText
                    // may choose later. The test fires if any name width plus the unit or value
                    // width exceeds editXMargin. For example, in a 400-pixel row a 250-pixel main
                    // name and a 120-pixel value give 370 > 360.
                    SizeF mfSize = g.MeasureString(mainName, _MainFont);//主标题大小
                    SizeF afSize = g.MeasureString(additionalName, _AdditionalFont);//副标题大小
                    SizeF uSize = g.MeasureString(unit, _AdditionalFont);//单位大小
                    SizeF vaSize = g.MeasureString(value, _MainFont);//值大小
                    //如果名称和单位的宽度和大于  或 值大小+单位大小（都用默认字体计算）大于的宽度
                    //也就是用主字体计算时可能切割；用副字体计算时可能切割
                    if (mfSize.Width + uSize.Width > editXMargin
                        || mfSize.Width + vaSize.Width > editXMargin
                        || afSize.Width + uSize.Width > editXMargin
                        || afSize.Width + vaSize.Width > editXMargin)
                    {
                        //则开始减少宽度
                        valueWidth -= _ConflictMargin;
                        // With Width 400, the left column becomes x 20 to 193 and the right column
                        // x 207 to 380, opening a 14-pixel gap where there was none. The right
                        // column still ends 20 pixels before the edge because it moves right by
                        // the same amount it narrows.
                        editWidth -= _ConflictMargin;
                        // Recorded so the value and unit rectangles start _ConflictMargin to the
                        // right of the middle.
                        mainUnitMargin = _ConflictMargin;
                    }
                    //主副标题
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                valueWidth, itemRect.Height),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                    else
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _MainHeaderBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                valueWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                        //副标题
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                                valueWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                    //值+单位
                    if (string.IsNullOrEmpty(unit))
                    {
                        // With no unit, the value fills the full height of the right column. It
                        // starts at the middle plus mainUnitMargin, so 0 or 7 pixels right of
                        // centre.
                        if (mainUnitMargin > 0)
                        {
                            // The value brush follows isDynamic: dynamic values use the dynamic
                            // colour, others the main value colour.
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                        else
                        {
                            // Here mainUnitMargin is 0, so the value starts exactly at the row's
                            // middle.
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                    }
                    else
                    {
                        // With a unit, the right column splits in two. The unit goes in the top
                        // half with the additional font, and the value in the bottom half with the
                        // main bold font, both right-aligned to the same edge.
                        if (mainUnitMargin > 0)
                        {
                            //单位
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                            //值
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top + itemRect.Height / 2,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                        else
                        {
                            //单位
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                            //值
                            DrawText(g, value, _MainFont, isDynamic ? _DynamicInfoBrush : _MainInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top + itemRect.Height / 2,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                    }
                }
            }
            else
            {
                // Read-only rows use the same geometry as the editable branch. The main name and
                // the value use the readonly brush, so isDynamic has no effect here.
                if (string.IsNullOrEmpty(value) && string.IsNullOrEmpty(unit))
                {
                    //主副标题
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                    else
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                        //副标题
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                                itemRect.Width - _MarginOfLineInfo - _ArrowImageWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                }
                else
                {
                    // Same measurements and collision test as the editable branch, so read-only
                    // and editable rows with the same texts line up.
                    SizeF mfSize = g.MeasureString(mainName, _MainFont);//主标题大小
                    SizeF afSize = g.MeasureString(additionalName, _AdditionalFont);//副标题大小
                    SizeF uSize = g.MeasureString(unit, _AdditionalFont);//单位大小
                    SizeF vaSize = g.MeasureString(value, _MainFont);//值大小
                    //如果名称和单位的宽度和大于  或 值大小+单位大小（都用默认字体计算）大于的宽度
                    //也就是用主字体计算时可能切割；用副字体计算时可能切割
                    if (mfSize.Width + uSize.Width > editXMargin
                        || mfSize.Width + vaSize.Width > editXMargin
                        || afSize.Width + uSize.Width > editXMargin
                        || afSize.Width + vaSize.Width > editXMargin)
                    {
                        //则开始减少宽度
                        valueWidth -= _ConflictMargin;
                        // Same 7-pixel narrowing and shift as in the editable branch.
                        editWidth -= _ConflictMargin;
                        mainUnitMargin = _ConflictMargin;
                    }
                    //主副标题
                    if (string.IsNullOrEmpty(additionalName))
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                valueWidth, itemRect.Height),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                    else
                    {
                        //主标题
                        DrawText(g, mainName, _MainFont, _ReadonlyBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top,
                                valueWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                        //副标题
                        DrawText(g, additionalName, _AdditionalFont, _AdditionalInfoBrush,
                            new Rectangle(itemRect.Left + _MarginOfLineInfo, itemRect.Top + itemRect.Height / 2,
                                valueWidth, itemRect.Height / 2),
                            VALDENOR.Windows.Helper.Alignment.MiddleLeft);
                    }
                    //值+单位
                    if (string.IsNullOrEmpty(unit))
                    {
                        // Value alone at full height, in the readonly colour.
                        if (mainUnitMargin > 0)
                        {
                            DrawText(g, value, _MainFont, _ReadonlyBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                        else
                        {
                            // Unshifted case: the value starts at the row's middle.
                            DrawText(g, value, _MainFont, _ReadonlyBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                    }
                    else
                    {
                        // Unit on top in the additional colour, value beneath in the readonly
                        // colour.
                        if (mainUnitMargin > 0)
                        {
                            //单位
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                            //值
                            DrawText(g, value, _MainFont, _ReadonlyBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top + itemRect.Height / 2,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                        else
                        {
                            //单位
                            DrawText(g, unit, _AdditionalFont, _AdditionalInfoBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                            //值
                            DrawText(g, value, _MainFont, _ReadonlyBrush,
                                new Rectangle(itemRect.Left + itemRect.Width / 2 + mainUnitMargin, itemRect.Top + itemRect.Height / 2,
                                    editWidth, itemRect.Height / 2),
                                VALDENOR.Windows.Helper.Alignment.MiddleRight);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// max & min
        /// </summary>
        /// <param name="trimType"></param>
        /// <param name="controlPoint"></param>
        /// <param name="trimInfo"></param>
        /// <param name="trimTarget"></param>
        /// <returns></returns>
        public static bool ReadingSensorInfo(TrimType trimType, out float controlPoint, out string[] trimInfo
           , out Param trimTarget, out int sensorNo, out Exception readingSensorInfoException)
        {
            // Resolves which device parameter a trim of the given type writes, and reads the
            // sensor range to show and to preset as the control point. Returns true only when the
            // parameter is found and the range read succeeds. Otherwise the out values keep the
            // defaults set here: a NaN control point, null info, sensor 1, and an exception only
            // when one was caught.
            controlPoint = float.NaN;
            trimInfo = null;
            trimTarget = null;
            sensorNo = 1;
            readingSensorInfoException = null;

            // The range ends stay NaN until a successful read; controlPoint copies one of them.
            float minSensorRange = float.NaN;
            float maxSensorRange = float.NaN;

            HartDDDevice dev = null;
            // dev stays null when no HART DD device is online. Then trimTarget stays null and the
            // method returns false at the check below, before dev is dereferenced.
            if (HartService.Entity.HART.OnlineHartDDDevice != null)
                dev = HartService.Entity.HART.OnlineHartDDDevice;
            #region 计算】
            //计算
            string trimParamName = string.Empty;
            if (dev != null)
            {
                // Temperature transmitters have two sensors, so each trim type names a per-sensor
                // parameter and sets sensorNo. Only the six listed trim types are mapped.
                if (dev.IsTemperatureHart)
                {
                    switch (trimType)
                    {
                        case TrimType.High_Trim:
                            trimParamName = "SensorUpperTrimPoint01";
                            sensorNo = 1;
                            break;
                        case TrimType.Low_Trim:
                            trimParamName = "SensorLowerTrimPoint01";
                            sensorNo = 1;
                            break;
                        case TrimType.High_Sensor02Trim:
                            trimParamName = "SensorUpperTrimPoint02";
                            sensorNo = 2;
                            break;
                        case TrimType.Low_Sensor02Trim:
                            trimParamName = "SensorLowerTrimPoint02";
                            sensorNo = 2;
                            break;
                        case TrimType.SinglePoint_Sensor01:
                            trimParamName = "SensorTrimSinglePoint01";
                            sensorNo = 1;
                            break;
                        case TrimType.SinglePoint_Sensor02:
                            trimParamName = "SensorTrimSinglePoint02";
                            sensorNo = 2;
                            break;
                    }
                    // The result of FindParam decides whether the method continues: a null here
                    // makes it return false.
                    trimTarget = dev.FindParam(trimParamName);
                }
                else
                {
                    // Other devices have one sensor: High, Low, Single and Zero trim map to their
                    // parameters, and sensorNo stays 1.
                    switch (trimType)
                    {
                        case TrimType.High_Trim:
                            trimParamName = "HighTrimPoint";
                            sensorNo = 1;
                            break;
                        case TrimType.Low_Trim:
                            trimParamName = "LowTrimPoint";
                            sensorNo = 1;
                            break;
                        case TrimType.Single_Trim:
                            trimParamName = "SingleTrimPoint";
                            sensorNo = 1;
                            break;
                        case TrimType.Zero_Trim:
                            trimParamName = "PressureZero";
                            sensorNo = 1;
                            break;
                    }
                    trimTarget = dev.FindParam(trimParamName);
                }
            }
            // Whenever trimTarget is set, dev is non-null, so the IsTemperatureHart test below can
            // read dev.
            if (trimTarget == null)
                return false;
            if (dev.IsTemperatureHart)
            {
                // The online device is read again and cast to the temperature transmitter type to
                // reach its trim members.
                FieldBus.HART.Device.HartTemperatureTransmitterDevice d
                    = HartService.Entity.HART.OnlineHartDDDevice as FieldBus.HART.Device.HartTemperatureTransmitterDevice;
                try
                {
                    // TargetTrimSensorUnitID is set from the chosen sensor's unit before
                    // GetTrimInfo is called for that same sensor.
                    if (sensorNo == 1)
                    {
                        d.TargetTrimSensorUnitID = (ushort)d.SensorUnit01;
                    }
                    else if (sensorNo == 2)
                    {
                        d.TargetTrimSensorUnitID = (ushort)d.SensorUnit02;
                    }
                    // GetTrimInfo fills trimInfo and the sensor range. If it returns false, the
                    // method falls through to the final return false, with trimInfo as GetTrimInfo
                    // left it.
                    if (d.GetTrimInfo(sensorNo, out trimInfo, out minSensorRange, out maxSensorRange))
                    {
                        // Upper trims preset the control point to the sensor maximum, and lower
                        // trims to the minimum. Single-point trims keep controlPoint at NaN but
                        // still return true.
                        switch (trimType)
                        {
                            case TrimType.High_Trim:
                            case TrimType.High_Sensor02Trim:
                                controlPoint = maxSensorRange;
                                break;
                            case TrimType.Low_Trim:
                            case TrimType.Low_Sensor02Trim:
                                controlPoint = minSensorRange;
                                break;
                        }
                        return true;
                    }

                }
                catch (FieldBus.HART.HartException ex)
                {
                    // HART errors and any other exception are handled alike: stored in the out
                    // parameter and reported as false.
                    readingSensorInfoException = ex;
                    return false;
                }
                catch (Exception ex)
                {
                    readingSensorInfoException = ex;
                    return false;
                }
            }
            else
            {
                // Non-temperature devices take the range from HartService and round it to the
                // decimal count of the HART electric channel.
                float lowerRange = 0F;
                float upperRange = 0F;
                SelreFen.Application.Core.Unit unit = default(SelreFen.Application.Core.Unit);

                if (HartService.Entity.GetHartRange(out lowerRange, out upperRange, out unit))
                {
                    // The HART channel is cast to ElectricChannel to read Decimals. That count
                    // drives both the rounding and the text formatting, so the two agree.
                    int decimals = ((ElectricChannel)VALDENOR.Module.Electricity.Electricity.Entity.HARTChannel).Decimals;
                    maxSensorRange = (float)Math.Round(upperRange, decimals);
                    minSensorRange = (float)Math.Round(lowerRange, decimals);
                    // trimInfo holds the upper value first, then the lower. Example: upperRange
                    // 100.456 and lowerRange 4.567 with 2 decimals round to 100.46 and 4.57, each
                    // formatted by TextConverter.Format with 2 decimals.
                    trimInfo = new string[]{
                        TextConverter.Format(maxSensorRange, decimals, false),
                        TextConverter.Format(minSensorRange, decimals, false)};
                    // Only High and Low trims preset a control point; Single and Zero trims keep
                    // NaN but still return true.
                    switch (trimType)
                    {
                        case TrimType.High_Trim:
                            controlPoint = maxSensorRange;
                            break;
                        case TrimType.Low_Trim:
                            controlPoint = minSensorRange;
                            break;
                    }
                    return true;
                }
            }
            #endregion
            // Reached when GetTrimInfo or GetHartRange reports failure. trimTarget stays set even
            // though false is returned.
            return false;
        }
        /// <summary>
        ///  min max value of the analog channel upper and lower range values 
        /// </summary>
        /// <param name="isLRV"></param>
        /// <param name="trimInfo"></param>
        /// <param name="trimTarget"></param>
        /// <returns></returns>
        public static bool ReadingSensorInfo(bool isLRV, out string[] trimInfo
           , out Param trimTarget)
        {
            // Finds the LRV or URV parameter of the online device and returns the HART range as
            // display text, without a control point. Unlike the trim overload, this one catches no
            // exceptions, so they reach the caller.
            trimInfo = null;
            trimTarget = null;

            float minSensorRange = float.NaN;
            float maxSensorRange = float.NaN;
            HartDDDevice dev = null;
            if (HartService.Entity.HART.OnlineHartDDDevice != null)
                dev = HartService.Entity.HART.OnlineHartDDDevice;
            #region 计算】
            //计算
            if (dev != null)
            {
                // isLRV only selects the parameter; the returned text always holds both range
                // ends.
                trimTarget = isLRV ? dev.FindParam("LRV") : dev.FindParam("URV");
            }
            // Also covers the case with no online device, since trimTarget is only set when dev
            // exists.
            if (trimTarget == null)
                return false;

            float lowerRange = 0F;
            float upperRange = 0F;
            SelreFen.Application.Core.Unit unit = default(SelreFen.Application.Core.Unit);

            // Same rounding and formatting as the non-temperature trim path, so both screens show
            // the same range text.
            if (HartService.Entity.GetHartRange(out lowerRange, out upperRange, out unit))
            {
                int decimals = ((ElectricChannel)VALDENOR.Module.Electricity.Electricity.Entity.HARTChannel).Decimals;
                maxSensorRange = (float)Math.Round(upperRange, decimals);
                minSensorRange = (float)Math.Round(lowerRange, decimals);
                // Upper value first, lower second, whatever isLRV is.
                trimInfo = new string[]{
                        TextConverter.Format(maxSensorRange, decimals, false),
                        TextConverter.Format(minSensorRange, decimals, false)};
                return true;
            }
            #endregion
            // GetHartRange failed; trimTarget stays set even though false is returned.
            return false;
        }

    }
}
