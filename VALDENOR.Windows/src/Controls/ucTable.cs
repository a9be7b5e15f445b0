using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// Table of text cells: AddColumn lays out the column head (ColumnHeadHeight tall, 0 for none),
    /// AddRow adds rows below it, MergeCells joins a block of body cells into one. Rows taller than
    /// the control scroll: EnableRowVisible brings a row into view; the head stays at the top when
    /// ColumnHeadAlwaysVisible, otherwise it scrolls away with the rows. A tap on a cell raises
    /// that cell's OnTableCellClick.
    /// </summary>
    public class ucTable : ucUserControl
    {
        const int DefaultRowHeight = 50;

        private readonly Color _borderColor = ThemesManager.Theme.TableBorderClr;
        private TableColumnHead _columnHead = new TableColumnHead(0, 0, 40);
        private readonly List<TableRow> _rows = new List<TableRow>();
        private Font _headFont = new Font("Lucida Sans Unicode", 12, FontStyle.Regular);
        private int _scrollY = 0;
        private BaseTableCell _pressedCell = null;

        public ucTable()
        {
            BackColor = ThemesManager.Theme.TableCellDafaultBackClr;
            Border = false;
            RowFont = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);
            ColumnHeadAlwaysVisible = true;
        }

        public Font RowFont { get; set; }

        public List<TableRow> Rows
        {
            get { return _rows; }
        }

        public int ColumnHeadHeight
        {
            get { return _columnHead.Height; }
            set { _columnHead.Height = value; }
        }

        public bool ColumnHeadAlwaysVisible { get; set; }

        /// <summary>
        /// Space above the table.
        /// </summary>
        public int PaddingTop { get; set; }

        private int BodyTop
        {
            get { return PaddingTop + ColumnHeadHeight; }
        }

        private int BodyHeight
        {
            get
            {
                int height = 0;
                foreach (TableRow row in _rows) height += row.Height;
                return height;
            }
        }

        public TableCell AddColumn(string text, int width)
        {
            return _columnHead.AddColumn(text, width, _headFont, Alignment.MiddleCenter, _borderColor, 1);
        }

        public TableRow AddRow(params string[] cellTexts)
        {
            return AddRow(DefaultRowHeight, cellTexts);
        }

        /// <summary>
        /// Adds a row with one cell per column; missing texts leave cells empty.
        /// </summary>
        public TableRow AddRow(int height, params string[] cellTexts)
        {
            // Without a head the first row's top border is the table's top line.
            bool isFirstRow = _rows.Count == 0 && ColumnHeadHeight == 0;
            TableRow row = new TableRow(_rows.Count, 0, BodyHeight, height, isFirstRow, _columnHead, RowFont,
                                        Alignment.MiddleCenter, _borderColor, 1, cellTexts);
            _rows.Add(row);
            Invalidate();
            return row;
        }

        /// <summary>
        /// Joins rowCount rows by colCount columns starting at cell into one cell showing cell's
        /// text; the block is cut to the rows and columns there are. One cell merges nothing.
        /// </summary>
        public MergedTableCell MergeCells(TableCell cell, int rowCount, int colCount)
        {
            if (cell == null || rowCount * colCount <= 1) return null;
            int rowNum = cell.RowNumber, colNum = cell.ColumnNumber;
            if (rowCount > _rows.Count - rowNum) rowCount = _rows.Count - rowNum;
            if (colCount > _columnHead.Count - colNum) colCount = _columnHead.Count - colNum;
            TableCell[][] cells = new TableCell[rowCount][];
            for (int r = 0; r < rowCount; r++)
            {
                cells[r] = new TableCell[colCount];
                for (int c = 0; c < colCount; c++)
                    cells[r][c] = _rows[rowNum + r][colNum + c];
            }
            MergedTableCell merged = new MergedTableCell(cell.Text, cells, cell.Font, cell.Alignment, cell.BorderColor, cell.BorderWidth);
            Invalidate();
            return merged;
        }

        public void SetCellText(int rowNumber, int colNumber, string text)
        {
            SetCellText(rowNumber, colNumber, text, Color.Empty);
        }

        public void SetCellText(int rowNumber, int colNumber, string text, Color textColor)
        {
            if (rowNumber < 0 || rowNumber >= _rows.Count || colNumber < 0 || colNumber >= _rows[rowNumber].Count) return;
            SetCellText(_rows[rowNumber][colNumber], text, null, textColor, Color.Empty);
        }

        /// <summary>
        /// Null text or font and empty colours keep what the cell has.
        /// </summary>
        public void SetCellText(TableCell cell, string text, Font font, Color textColor, Color backColor)
        {
            if (cell == null) return;
            cell.SetText(null, IntPtr.Zero, text, font, textColor, backColor);
            Invalidate();
        }

        /// <summary>
        /// As above; the table is redrawn only when refresh is true.
        /// </summary>
        public void SetCellText(TableCell cell, string text, Font font, Color textColor, Color backColor, bool refresh)
        {
            if (cell == null) return;
            cell.SetText(null, IntPtr.Zero, text, font, textColor, backColor);
            if (refresh) Invalidate();
        }

        /// <summary>
        /// The row at rowNumber, or null when there is none.
        /// </summary>
        public TableRow this[int rowNumber]
        {
            get { return (rowNumber < 0 || rowNumber >= _rows.Count) ? null : _rows[rowNumber]; }
        }

        public void SetRowText(int rowNumber, string[] cellTexts, Font font, Color textColor, Color backColor)
        {
            if (rowNumber < 0 || rowNumber >= _rows.Count) return;
            SetRowText(_rows[rowNumber], cellTexts, font, textColor, backColor);
        }

        public void SetRowText(TableRow row, string[] cellTexts, Font font, Color textColor, Color backColor)
        {
            if (row == null) return;
            row.SetText(null, IntPtr.Zero, cellTexts, font, textColor, backColor);
            Invalidate();
        }

        public void RemoveAllRows()
        {
            foreach (TableRow row in _rows) row.Dispose();
            _rows.Clear();
            _scrollY = 0;
            Invalidate();
        }

        /// <summary>
        /// Scrolls the least that shows the whole row.
        /// </summary>
        public void EnableRowVisible(TableRow row)
        {
            if (row == null) return;
            int view = Height - BodyTop;
            if (row.Y < _scrollY) _scrollY = row.Y;
            else if (row.Y + row.Height > _scrollY + view) _scrollY = Math.Min(row.Y, row.Y + row.Height - view);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Bitmap buffer = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            using (Graphics g = Graphics.FromImage(buffer))
            {
                g.Clear(BackColor);
                int headY = ColumnHeadAlwaysVisible ? PaddingTop : PaddingTop - _scrollY;
                g.SetClip(new Rectangle(0, ColumnHeadAlwaysVisible ? BodyTop : PaddingTop, Width, Height));
                foreach (TableRow row in _rows)
                    foreach (TableCell cell in row)
                        cell.OnDraw(g, Handle, 0, BodyTop - _scrollY);
                g.ResetClip();
                if (ColumnHeadHeight > 0)
                    foreach (TableCell cell in _columnHead)
                        cell.OnDraw(g, Handle, 0, headY);
                e.Graphics.DrawImage(buffer, 0, 0);
            }
        }

        private BaseTableCell CellAt(Point pt)
        {
            int y = pt.Y - BodyTop + _scrollY;
            foreach (TableRow row in _rows)
            {
                if (y < row.Y || y >= row.Y + row.Height) continue;
                foreach (TableCell cell in row)
                    if (pt.X >= cell.X && pt.X < cell.X + cell.Width)
                        return cell.MergedCell != null ? (BaseTableCell)cell.MergedCell : cell;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _pressedCell = CellAt(e.Location);
            if (_pressedCell != null)
            {
                _pressedCell.CellOnMouseDown(e);
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_pressedCell != null)
            {
                _pressedCell.CellOnMouseUp(e);
                Invalidate();
            }
        }

        protected override void OnTap(EventArgs e)
        {
            base.OnTap(e);
            GestureEventArgs gesture = e as GestureEventArgs;
            BaseTableCell cell = gesture != null ? CellAt(new Point(gesture.X, gesture.Y)) : _pressedCell;
            if (cell != null && !Locked) cell.CellTappedEventFromTable(EventArgs.Empty);
            _pressedCell = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RemoveAllRows();
                if (_columnHead != null)
                {
                    _columnHead.Dispose();
                    _columnHead = null;
                }
                if (_headFont != null)
                {
                    _headFont.Dispose();
                    _headFont = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
