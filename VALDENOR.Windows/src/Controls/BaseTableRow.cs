/*
 * Abstract table row that is a collection of TableCell objects plus position, height, row number
 * and a bound object. Its width is not stored but summed from the cells on every read, and Rect
 * combines that with X, Y and Height. Disposing a row disposes each of its cells before the base
 * class clears the list, and drawing is left to subclasses through OnDraw.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace VALDENOR.Windows.Controls
{
    public abstract class BaseTableRow: TableCellCollection<TableCell>
    {
        /// <summary>
        /// 宽
        /// </summary>
        public int Width
        {
            get
            {
                int width = 0;
                // Cells are read as BaseTableCell; an empty row has width 0, and adding or
                // resizing cells changes the result at once.
                foreach (BaseTableCell cell in Cells)
                {
                    width += cell.Width;
                }
                return width;
            }
        }

        /// <summary>
        /// 高
        /// </summary>
        public int Height
        {
            get { return _Height; }
            set
            {
                if (_Height != value)
                {
                    _Height = value;
                }
            }
        }

        /// <summary>
        /// 行号
        /// </summary>
        public int Number
        {
            get { return _Number; }
            set
            {
                if (_Number != value)
                {
                    _Number = value;
                }
            }
        }


        /// <summary>
        /// 行的X坐标
        /// </summary>
        public int X
        {
            get { return _X; }
            set
            {
                _X = value;
            }
        }

        /// <summary>
        /// 行的Y的坐标
        /// </summary>
        public int Y
        {
            get { return _Y; }
            set
            {
                _Y = value;
            }
        }

        /// <summary>
        /// Builds a new rectangle on every call, so it reflects the current cell widths.
        /// </summary>
        public virtual Rectangle Rect
        {
            get { return new Rectangle(X, Y, Width, Height); }
        }

        /// <summary>
        /// 是否是第一行
        /// </summary>
        public bool IsFristRow { get; private set; }

        /// <summary>
        /// 绑定的对象
        /// </summary>
        public object BindingObject { get; set; }

        int _Height = 0;
        /// <summary>
        /// -1 is also what the height-only constructor passes, so a row created that way has no
        /// assigned number.
        /// </summary>
        int _Number = -1;
        int _X = 0;
        int _Y = 0;

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="height">行高</param>
        protected BaseTableRow(int height)
            : this(-1, 0, 0, height, false)
        {
        }

        /// <summary>
        /// 实例化
        /// </summary>
        /// <param name="rowNumber">行号</param>
        /// <param name="x">行的X坐标</param>
        /// <param name="y">行的Y坐标</param>
        /// <param name="height">行高</param>
        /// <param name="isFirstRow">是否是第一行的标志</param>
        protected BaseTableRow(int rowNumber, int x, int y, int height, bool isFirstRow)
        {
            Number = rowNumber;
            Height = height;
            X = x;
            Y = y;
            IsFristRow = isFirstRow;
        }

        /// <summary>
        /// 释放已占用的系统资源
        /// </summary>
        /// <param name="disposing">True表示释放托管和非托管资源;False表示仅释放非托管资源</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cells are disposed here because the base Dispose only clears the list.
                foreach (BaseTableCell cell in Cells)
                {
                    if (cell != null) cell.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing by default; TableRow overrides it to draw each cell.
        /// </summary>
        internal virtual void OnDraw(Graphics g, IntPtr handle)
        {
            ;
        }
    }
}
