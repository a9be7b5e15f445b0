/*
 * Treats a rectangular block of TableCell objects as one drawn cell. The constructor takes a
 * jagged array of rows, links every covered cell back to this object through MergedCell, and
 * records the first and last row and column numbers from the corner cells. Size comes from the
 * block itself: Height adds the heights down the first column and Width adds the widths along the
 * first row. OnDraw then paints one rectangle of that size with background, border, image and
 * text. Split removes the links and lets each cell paint itself again, while SetText changes
 * content and repaints the merged area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using SelreFen.OS;
using VALDENOR.Resources;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// Enumerating yields the covered cells row by row, and the other members assume a rectangular
    /// block, since they walk every row with the length of the first row.
    /// </summary>
    public class MergedTableCell : BaseTableCell, IEnumerable, IDisposable
    {
        #region instance varibles
        int _StartRowNumber;
        int _EndRowNumber;
        int _StartColumnNumber;
        int _EndColumnNumber;

        private bool _IsColumnHead;
        /// <summary>
        /// Empty by default, and the Cells setter never replaces it with null; Height over this
        /// empty array is 0.
        /// </summary>
        TableCell[][] _Cells = new TableCell[0][];
        #endregion

        #region instance properties

        #region Cells
        public TableCell[][] Cells
        {
            get
            {
                return _Cells;
            }
            private set
            {
                // A null assignment is ignored, so the field keeps its previous array.
                if (value != null)
                    _Cells = value;
            }
        }
        #endregion

        #region Height
        public override int Height
        {
            get
            {
                int height = 0;
                // Each row adds the height of its first cell, so rows 20 and 25 pixels high give
                // 45.
                for (int i = 0; i < this.Cells.Length; i++)
                {
                    height += this.Cells[i][0].Height;
                }

                return height;
            }
        }
        #endregion

        #region Width
        public override int Width
        {
            get
            {
                int width = 0;
                // Only the first row is read, so an empty block throws here; widths 60, 40 and 30
                // give 130.
                for (int i = 0; i < this.Cells[0].Length; i++)
                {
                    width += this.Cells[0][i].Width;
                }

                return width;
            }
        }
        #endregion

        /// <summary>
        /// Uses the cell position without the drawing offsets or the border widening that OnDraw
        /// applies.
        /// </summary>
        public Rectangle Rect
        {
            get
            {
                return new Rectangle(X, Y, Width, Height);
            }
        }

        #region StartRowNumber
        public int StartRowNumber
        {
            get
            {
                return _StartRowNumber;
            }
            private set
            {
                _StartRowNumber = value;
            }
        }
        #endregion

        #region EndRowNumber
        public int EndRowNumber
        {
            get
            {
                return _EndRowNumber;
            }
            private set
            {
                _EndRowNumber = value;
            }
        }
        #endregion

        #region StartColumnNumber
        public int StartColumnNumber
        {
            get
            {
                return _StartColumnNumber;
            }
            private set
            {
                _StartColumnNumber = value;
            }
        }
        #endregion

        #region EndColumnNumber
        public int EndColumnNumber
        {
            get
            {
                return _EndColumnNumber;
            }
            private set
            {
                _EndColumnNumber = value;
            }
        }
        #endregion

        #region IsColumnHead
        private bool IsColumnHead
        {
            get { return _IsColumnHead; }
            set { _IsColumnHead = value; }
        }
        #endregion

        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="MergedTableCell"/> class.
        /// </summary>
        public MergedTableCell(string text, TableCell[][] cells, Font font, Helper.Alignment aligment, Color borderClr, int borderWidth)
            : this(text, cells, false, font, aligment, borderClr, borderWidth)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MergedTableCell"/> class.
        /// </summary>
        public MergedTableCell(string text, TableCell[][] cells, bool isColumnHead, Font font, Helper.Alignment aligment, Color borderClr, int borderWidth)
            : base(text, cells[0][0].RowNumber, cells[0][0].ColumnNumber, cells != null ? cells[0][0].X : 0, cells != null ? cells[0][0].Y : 0, 0, 0, font, aligment, borderClr, borderWidth)
        {
            // The block needs at least one row and one column, and every row needs at least as
            // many cells as the first; cells beyond the first row's length are not linked.
            Cells = cells;

            int maxRowIndex = Cells.Length;
            int maxColumnIndex = Cells[0].Length;

            for (int i = 0; i < maxRowIndex; i++)
            {
                for (int j = 0; j < maxColumnIndex; j++)
                {
                    // Marks each covered cell as owned by this merge; Split clears the same link.
                    Cells[i][j].MergedCell = this;
                }
            }

            StartRowNumber = cells[0][0].RowNumber;
            StartColumnNumber = cells[0][0].ColumnNumber;
            // The end numbers come from the last row's first cell and the first row's last cell,
            // so a block that starts at row 2, column 1 and spans three rows and two columns ends
            // at row 4, column 2 when the numbers are consecutive.
            EndRowNumber = Cells[maxRowIndex - 1][0].RowNumber;
            EndColumnNumber = Cells[0][maxColumnIndex - 1].ColumnNumber;

            IsColumnHead = isColumnHead;
        }
        #endregion

        #region instance methods

        /// <summary>
        /// Splits this instance.
        /// </summary>
        public void Split(Graphics g, IntPtr handle)
        {
            // Each cell is unlinked and then drawn with its own two-argument OnDraw, in row order.
            for (int i = 0; i < this.Cells.Length; i++)
            {
                for (int j = 0; j < this.Cells[0].Length; j++)
                {
                    this.Cells[i][j].MergedCell = null;
                    this.Cells[i][j].OnDraw(g, handle);
                }
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Cells != null)
                    Cells = null;
            }
 
            base.Dispose(disposing);
        }
        #endregion

        #region GetEnumerator
        /// <summary>
        /// Walks every entry of every row in row-major order, including rows longer than the first.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            foreach (var row in this.Cells)
            {
                foreach (var cell in row)
                {
                    yield return cell;
                }
            }
        }
        #endregion

        #region OnDraw
        internal override Rectangle OnDraw(Graphics g, IntPtr handle, int x0, int y0)
        {
            // Without a graphics surface or a window handle nothing is drawn, and an empty
            // rectangle is returned.
            if (g == null || handle == IntPtr.Zero)
                return Rectangle.Empty;

            var x = X + x0;
            var y = Y + y0;
            var width = Width;
            var height = Height;
            // A merge outside column 0 or row 0 is widened one border width up or left, so its
            // border overlaps the neighbouring border; with BorderWidth 1, X 100 and x0 10, a
            // merge starting at column 2 is drawn from x 109 and is one pixel wider.
            if (this.StartColumnNumber != 0)
            {
                x -= BorderWidth;
                width += BorderWidth;
            }

            if (this.StartRowNumber != 0)
            {
                y -= BorderWidth;
                height += BorderWidth;
            }

            Rectangle rect = new Rectangle(x ,
                y, width, height);
            // The background is filled first so the border, image and text are painted on top of
            // it.
            var bgBrush = new SolidBrush(this.BackColor);
            g.FillRectangle(bgBrush, rect);
            bgBrush.Dispose();

            Pen pen = new Pen (this.BorderColor == Color.Empty ? this.BorderColor : BorderColor, this.BorderWidth);
            Helper.GraphicsHelper.DrawRectangle(g, pen, rect);
            pen.Dispose();

            if (this.Image != null)
            {
                Helper.GraphicsHelper.DrawImageWithDefaultColorKey(g, this.Image, rect, Helper.Alignment.MiddleCenter);
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                var sizeNative = SelreFen.OS.Native.MeasureString(handle, this.Text, rect, this.Font);
      
                Helper.GraphicsHelper.DrawString(g, this.Text, this.Font, this.ForeColor, this.BackColor == Color.Empty ? this.BackColor : this.BackColor, rect, this.Alignment, false);
            }

            // Returns the painted rectangle, including the border widening, in offset coordinates.
            return rect;
        }
        #endregion

        #region SetText
        public override Rectangle SetText(Graphics g, IntPtr handle, string text, Font font, Color textColor, Color backColor)
        {
            // Only non-null text and font and non-empty colours replace the current values, so
            // callers pass null or Color.Empty to keep a setting; the repaint goes through the
            // two-argument OnDraw.
            if (text != null)
                this.Text = text;

            if (font != null)
                this.Font = font;

            if (!textColor.IsEmpty)
                this.ForeColor = textColor;

            if (!backColor.IsEmpty)
                this.BackColor = backColor;

            return OnDraw(g, handle);
        }
        #endregion

        #endregion
    }
}
