/*
 * Represents one cell of a drawn table and paints it with GDI+. A cell attached to a row and a
 * column head cell takes its position, size, row number and column number from them. It falls back
 * to the values stored in the base cell when either is missing. OnDraw widens the cell over its
 * neighbour's border and fills the background, border, image and text in that order. When the cell
 * belongs to a MergedTableCell, drawing and text changes go to the merged cell instead, so a
 * merged region is handled once.
 */
using System;
using System.CodeDom.Compiler;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using SelreFen.OS;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// TableCell
    /// 単元格
    /// </summary>
    public class TableCell : BaseTableCell
    {
        /// <summary>
        /// Shared placeholder cell with no row or column, so the base receives -1 for both numbers;
        /// IsNullOrEmpty treats it like null.
        /// </summary>
        public static readonly TableCell Empty = new TableCell(null, null, string.Empty);

        /// <summary>
        /// These theme colours are read once, when the type is first initialised, so a later theme
        /// switch does not change them.
        /// </summary>
        public static readonly Color DefaultForeColor = ThemesManager.Theme.TableCellDafaultForeClr;
        public static readonly Color DefaultBackColor = ThemesManager.Theme.TableCellDafaultBackClr;
        public static readonly Color ActiveBackColor = ThemesManager.Theme.TableCellActivedBackClr;
        public static readonly Color ActiveForeColor = ThemesManager.Theme.TableCellActivedForeClr;
        private static readonly Color defaultBorderClr = ThemesManager.Theme.TableCellDefaultBorderClr;

        private BaseTableRow _Row = null;
        private BaseTableCell _ColumnCell = null;
        private MergedTableCell _MergedCell = null;

        public BaseTableRow Row
        {
            get { return _Row; }
            private set
            {
                _Row = value;
            }
        }

        public override int RowNumber
        {
            get
            {
                // Geometry and numbering follow the attached row and column head cell, so moving
                // or resizing those moves every cell that points at them without updating the cell
                // itself.
                return Row != null ? Row.Number : base.RowNumber;
            }
        }

        public override int ColumnNumber
        {
            get
            {
                return ColumnCell != null ? ColumnCell.ColumnNumber : base.ColumnNumber;
            }
        }

        public BaseTableCell ColumnCell
        {
            get { return _ColumnCell; }
            private set
            {
                _ColumnCell = value;
            }
        }

        public override int X
        {
            get
            {
                return ColumnCell != null ? ColumnCell.X : base.X;
            }

        }

        public override int Y
        {
            get
            {
                return Row != null ? Row.Y : base.Y;
            }
        }

        public override int Height
        {
            get
            {
                return Row != null ? Row.Height : base.Height;
            }
        }

        public override int Width
        {
            get
            {
                return ColumnCell != null ? ColumnCell.Width : base.Width;
            }
        }

        public MergedTableCell MergedCell
        {
            get { return _MergedCell; }
            set
            {
                _MergedCell = value;
            }
        }

        /// <summary>
        /// The base gets zero position and size because X, Y, Width and Height are later read
        /// through row and columnHeadCell; a null row or column head gives -1 as that number.
        /// </summary>
        public TableCell(BaseTableRow row, BaseTableCell columnHeadCell, string text, Font font, Alignment aligment, Color borderClr, int borderWidth)
            : base(text, row != null ? row.Number : -1, columnHeadCell != null ? columnHeadCell.ColumnNumber : -1, 0, 0, 0, 0, font, aligment, borderClr, borderWidth)
        {
            Row = row;
            ColumnCell = columnHeadCell;
        }

        /// <summary>
        /// With no column head cell, ColumnNumber, X and Width come from the explicit colNum, x and
        /// width passed to the base, while Y and Height still follow the row; row must not be null
        /// here because row.Number is read directly.
        /// </summary>
        public TableCell(BaseTableRow row, int colNum, int x, int y, int width, int height, string text, Font font, Alignment aligment, Color borderClr, int borderWidth)
            : base(text, row.Number, colNum, x, y, width, height, font, aligment, borderClr, borderWidth)
        {
            Row = row;
            ColumnCell = null;
        }

        /// <summary>
        /// Same as the first constructor, but with a 12 pt regular Lucida Sans Unicode font,
        /// centred text, a light grey border and a 1 pixel border width.
        /// </summary>
        public TableCell(BaseTableRow row, BaseTableCell columnHeadCell, string text)
            : base(text, row != null ? row.Number : -1, columnHeadCell != null ? columnHeadCell.ColumnNumber : -1, 0, 0, 0, 0, new Font("Lucida Sans Unicode", 12, FontStyle.Regular), Alignment.MiddleCenter, Color.LightGray, 1)
        {
            Row = row;
            ColumnCell = columnHeadCell;
        }

        ~TableCell()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the references to the row and column head cell are dropped, and only on explicit
        /// disposal; the finaliser path passes false and leaves them alone.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Row = null;
                ColumnCell = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Compares against the shared Empty instance, so a separately built cell with empty text
        /// is not reported as empty.
        /// </summary>
        public static bool IsNullOrEmpty(TableCell cell)
        {
            if (cell == null || cell == Empty) return true;
            return false;
        }

        /// <summary>
        /// 绘制 TableCell 对象
        /// </summary>
        /// <param name="g">绘图图面</param>
        /// <param name="handle">窗口句柄</param>
        /// <param name="x0">列</param>
        /// <param name="y0">行</param>
        /// <returns>返回绘制区域</returns>
        internal override Rectangle OnDraw(Graphics g, IntPtr handle, int x0, int y0)
        {
            // x0 and y0 offset the cell from the table's own origin, for example a scroll position
            // or the table's location on the surface.
            int drawX = X + x0;
            int drawY = Y + y0;
            int drawWidth = Width;
            int drawHeight = Height;

            // Every column after the first is moved left and widened by one border width so its
            // left border covers the previous cell's right border. With X 100, x0 10, Width 50 and
            // BorderWidth 1, the rectangle starts at 109 and is 51 wide.
            if (ColumnNumber != 0)
            {
                drawX -= BorderWidth;
                drawWidth += BorderWidth;
            }

            // The same overlap is applied vertically, except for the first row or a cell already
            // at the top edge, so horizontal borders are shared as well.
            if (!Row.IsFristRow && drawY > 0)
            {
                drawY -= BorderWidth;
                drawHeight += BorderWidth;
            }

            Rectangle rectCell = new Rectangle(drawX, drawY, drawWidth, drawHeight);
            // Without a graphics surface or a window handle, the method only calculates and
            // returns the cell's area, which lets callers measure without painting.
            if (g == null || handle == IntPtr.Zero) return rectCell;
            // Only the cell at the merge's start row and column draws the merged cell. Every other
            // covered cell returns its rectangle without painting, so the merged area is drawn
            // once and not overwritten.
            if (MergedCell != null)
            {
                if (MergedCell.StartRowNumber == RowNumber && MergedCell.StartColumnNumber == ColumnNumber)
                    return MergedCell.OnDraw(g, handle, x0, y0);
                return rectCell;
            }

            SolidBrush bkBrush = new SolidBrush(Active ? ActiveBackColor : BackColor);//设置单元格背景
            g.FillRectangle(bkBrush, rectCell);//单元格背景着色
            bkBrush.Dispose();

            // An empty BorderColor falls back to the theme's default border colour.
            Pen borderPen = new Pen(BorderColor == Color.Empty ? defaultBorderClr : BorderColor, BorderWidth);//设置边框颜色
            GraphicsHelper.DrawRectangle(g, borderPen, rectCell);//绘制矩形框 
            borderPen.Dispose();

            if (Image != null)
            {
                GraphicsHelper.DrawImageWithDefaultColorKey(g, Image, rectCell, Alignment.MiddleCenter);
            }

            //绘制单元格内容
            if (!string.IsNullOrEmpty(Text))
            {
                Size formSize = SelreFen.OS.Native.MeasureString(handle, Text, rectCell, Font);
                GraphicsHelper.DrawString(g, Text, Font, Active ? ActiveForeColor : ForeColor, BackColor == Color.Empty ? DefaultBackColor : BackColor, rectCell, Alignment, false);
            }

            return rectCell;
        }

        public override Rectangle SetText(Graphics g, IntPtr handle, string text, Font font, Color textColor, Color backColor)
        {
            // A merged cell redirects the change entirely. Otherwise null text or font and empty
            // colours keep the current values, and the cell is redrawn right away.
            if (MergedCell != null) return MergedCell.SetText(g, handle, text, font, textColor, backColor);
            if (text != null) Text = text;
            if (font != null) Font = font;
            if (!textColor.IsEmpty) ForeColor = textColor;
            if (!backColor.IsEmpty) BackColor = backColor;
            return OnDraw(g, handle);
        }

    }
}
