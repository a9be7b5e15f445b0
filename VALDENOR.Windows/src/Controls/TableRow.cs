using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 表格行
    /// </summary>
    public class TableRow : BaseTableRow
    {
        public int Flag
        {
            get { return _Flag; }
            set { _Flag = value; }
        }

        int _Flag = 0;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="rowNum">行号</param>
        /// <param name="x">起始X坐标</param>
        /// <param name="y">起始Y坐标</param>
        /// <param name="height">高</param>
        /// <param name="columnHeader">表格列头</param>
        /// <param name="font">字体</param>
        /// <param name="aligment">对齐格式</param>
        /// <param name="borderClr">边框颜色</param>
        /// <param name="borderWidth">边框宽度</param>
        /// <param name="columnTexts">单元格文本集合</param>
        public TableRow(int rowNum, int x, int y, int height, TableColumnHead columnHeader, Font font, Alignment aligment, Color borderClr, int borderWidth, params string[] columnTexts)
            : this(rowNum, x, y, height, false, columnHeader, font, aligment, borderClr, borderWidth, columnTexts)
        {
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="rowNum">行号</param>
        /// <param name="x">起始X坐标</param>
        /// <param name="y">起始Y坐标</param>
        /// <param name="height">高</param>
        /// <param name="isFirstRow">是否是第一行的标志</param>
        /// <param name="columnHeader">表格列头</param>
        /// <param name="font">字体</param>
        /// <param name="aligment">对齐格式</param>
        /// <param name="borderClr">边框颜色</param>
        /// <param name="borderWidth">边框宽度</param>
        /// <param name="columnTexts">单元格文本集合</param>
        internal TableRow(int rowNum, int x, int y, int height, bool isFirstRow, TableColumnHead columnHeader, Font font, Alignment aligment, Color borderClr, int borderWidth, params string[] columnTexts)
            : base(rowNum, x, y, height, isFirstRow)
        {
            // One cell is made for each column header entry. Missing texts become empty and extra
            // texts are ignored. For example, 4 columns and 2 texts leave the last two cells
            // empty.
            for (int i = 0; i < columnHeader.Count; i++)
            {
                string text = string.Empty;
                if (columnTexts != null && i < columnTexts.Length)
                    text = columnTexts[i];
                Add(new TableCell(this, columnHeader[i], text, font, aligment, borderClr, borderWidth));
            }
        }

        /// <summary>
        /// 给每一个单元格赋值并计算文字的长度。
        /// </summary>
        /// <param name="g">画布</param>
        /// <param name="handle">画布句柄</param>
        /// <param name="cellTexts">文字数组</param>
        /// <param name="font">文本字体</param>
        /// <param name="textColor">文本颜色</param>
        /// <param name="backColor">需要绘制的单元格背景颜色</param>
        /// <returns>返回当前行影响的单元格的坐标和尺寸</returns>
        public Rectangle SetText(Graphics g, IntPtr handle, string[] cellTexts, Font font, Color textColor, Color backColor)
        {
            int i = 0;
            // A null array counts as length zero, so every cell then gets null text.
            int cellTextSize = cellTexts != null ? cellTexts.Length : 0;
            foreach (TableCell cell in Cells)
            {
                cell.SetText(g, handle, i < cellTextSize ? cellTexts[i] : null, font, textColor, backColor);
                i++;
            }
            // Covers the whole row, the same area as Rect.
            return new Rectangle(X, Y, Width, Height);
        }

        internal override void OnDraw(Graphics g, IntPtr handle)
        {
            int i = 0;
            foreach (TableCell cell in Cells)
            {
                // Cells are drawn in column order.
                cell.OnDraw(g, handle);
                i++;
            }
        }
    }
}
