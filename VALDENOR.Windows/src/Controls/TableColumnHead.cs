/*
 * Keeps a table's column header and, once extra header rows are added, a grid of inner header rows
 * beneath it that cells can be merged across. Head cells are added left to right by AddColumn, and
 * each is positioned from the summed widths of the cells before it. The first AddRow call copies
 * the head cell texts into inner row 0, after which drawing, the two-index indexer and merging all
 * work on the inner rows instead of the head cells. Every added row is stacked under the current
 * Height, and Height then grows by that row's height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.Windows.Controls
{
    using System.Drawing;

    public class TableColumnHead : BaseTableRow
    {
        /// <summary>
        /// Theme border colour, used for generated inner rows only when the header has no head cell
        /// to copy a border colour from.
        /// </summary>
        private static readonly Color borderColor = ThemesManager.Theme.TableColumnHeadBorderClr;

        /// <summary>
        /// Returns a fresh array each time, so callers can hold or change it without touching the
        /// row's cell list.
        /// </summary>
        internal TableCell[] HeadCells
        {
            get { return Cells.ToArray(); }
        }

        /// <summary>
        /// Empty until the first AddRow; index 0 then mirrors the head cells, and later indexes are
        /// the rows added by callers.
        /// </summary>
        private readonly List<TableRow> _InnerHeadRows = new List<TableRow>();

        public TableColumnHead(int height) : base(height)
        {
        }

        public TableColumnHead(int x, int y, int height) : base(-1, x, y, height, true)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sums the widths of the cells left of colNumber, starting from X, and stops at Count, so
        /// a larger colNumber gives the right edge. Example: X 10, widths 50 and 60, colNumber 2 or
        /// 5 gives 120.
        /// </summary>
        public int GetOffsetX(int colNumber)
        {
            var offsetX = X;
            for (var i = 0; i < colNumber && i < Count; i++)
            {
                offsetX += this[i].Width;
            }
            return offsetX;
        }

        /// <summary>
        /// The new cell takes column number Count and starts where the current cells end, so
        /// columns must be added in left-to-right order.
        /// </summary>
        public TableCell AddColumn(string text, int colWidth, Font font, Alignment aligment, Color borderClr,
                                   int borderWidth)
        {
            var cell = new TableCell(this, Count, GetOffsetX(Cells.Count), Y, colWidth, Height, text, font, aligment,
                                     borderClr, borderWidth);
            Add(cell);
            return cell;
        }

        /// <summary>
        /// Before any AddRow only row 0 is valid and maps to the head cells; afterwards row indexes
        /// the inner rows. Column bounds always use the head cell count, and anything out of range
        /// gives null.
        /// </summary>
        public TableCell this[int row, int col]
        {
            get
            {
                if (_InnerHeadRows.Count == 0)
                {
                    if ((row == 0) && (col >= 0) && (col < Count)) return this[col];
                    else return null;
                }
                if ((row >= 0) && (row < _InnerHeadRows.Count) && (col >= 0) && (col < Count))
                    return _InnerHeadRows[row][col];
                return null;
            }
        }

        public TableRow AddRow(int rowHeight, string[] cellTexts)
        {
            // Row 0 is created lazily from the current head texts at Y with the header's present
            // Height, so columns should all be added before the first AddRow.
            if (_InnerHeadRows.Count == 0)
            {
                var colTextArr = Cells.Select(cell => cell.Text).ToArray();
                var firstRow = new TableRow(_InnerHeadRows.Count,
                                            X,
                                            Y,
                                            Height,
                                            true,
                                            this,
                                            new Font("Lucida Sans Unicode", 12),
                                            Alignment.MiddleCenter,
                                            Cells.Count > 0 ? Cells[0].BorderColor : borderColor,
                                            1, colTextArr);
                _InnerHeadRows.Add(firstRow);
            }
            // Placed at Y + Height, which already includes every earlier row. Example: Height 30
            // then AddRow(20) puts row 1 at Y+30 and makes Height 50; a second AddRow(20) puts row
            // 2 at Y+50.
            var row = new TableRow(_InnerHeadRows.Count,
                                                           X,
                                                           Y + Height,
                                                           rowHeight,
                                                           false,
                                                           this,
                                                           new Font("Lucida Sans Unicode", 12),
                                                           Alignment.MiddleCenter,
                                                           Cells.Count > 0 ? Cells[0].BorderColor : borderColor, 1, cellTexts);
            _InnerHeadRows.Add(row);
            Height += rowHeight;
            return row;
        }

        /// <summary>
        /// Merge adjacent cells
        /// </summary>
        /// <param name="cell">Specific unique cell</param>
        /// <param name="rowCount"></param>
        /// <param name="colCount"></param>
        /// <param name="font"></param>
        /// <param name="aligment"></param>
        /// <param name="borderClr"></param>
        /// <param name="borderWidth"></param>
        /// <returns></returns>
        public MergedTableCell MergeCells(TableCell cell, int rowCount, int colCount, Font font, Alignment aligment,
                                          Color borderClr, int borderWidth)
        {
            if (null == cell)
                return null;
            // A product of 1 or less (a single cell, or a zero or negative count) produces no
            // merge and returns null.
            if ((rowCount * colCount) > 1)
            {
                var rowNum = cell.RowNumber;
                var colNum = cell.ColumnNumber;
                // Clamps the span to the rows that exist from the start cell down. Example: 3
                // inner rows, start row 1, rowCount 5 becomes 2. Columns are clamped against the
                // head cell count the same way.
                if (rowCount >= (_InnerHeadRows.Count - rowNum))
                    rowCount = _InnerHeadRows.Count - rowNum;
                if (colCount >= (Cells.Count - colNum))
                    colCount = Cells.Count - colNum;
                var cellArr = new TableCell[rowCount][];
                for (var r = 0; r < cellArr.Length; r++)
                    cellArr[r] = new TableCell[colCount];
                for (var r = 0; r < rowCount; r++)
                {
                    for (var c = 0; c < colCount; c++)
                        cellArr[r][c] = _InnerHeadRows[rowNum + r][colNum + c];
                }
                // The merged cell shows the start cell's text.
                return new MergedTableCell(cell.Text, cellArr, true, font, aligment, borderClr, borderWidth);
            }
            return null;
        }

        /// <summary>
        /// Swaps the corners so they can be given in either order, then turns the inclusive range
        /// into counts. Example: rows 2 to 0 becomes start 0, count 3.
        /// </summary>
        public MergedTableCell MergeCells(int startRowNumber, int startColNumber, int endRowNumber, int endColNumber,
                                          Font font, Alignment aligment, Color borderClr, int borderWidth)
        {
            int tmp;
            if (startRowNumber > endRowNumber)
            {
                tmp = startRowNumber;
                startRowNumber = endRowNumber;
                endRowNumber = tmp;
            }
            if (startColNumber > endColNumber)
            {
                tmp = startColNumber;
                startColNumber = endColNumber;
                endColNumber = tmp;
            }
            // The start row is looked up directly in the list, so a row number outside the inner
            // rows throws before any clamping is applied.
            var specifiedCell = _InnerHeadRows[startRowNumber][startColNumber];
            return MergeCells(specifiedCell, endRowNumber - startRowNumber + 1, endColNumber - startColNumber + 1, font,
                              aligment, borderClr, borderWidth);
        }

        /// <summary>
        /// Same corner handling, but the merged cell reuses the start cell's font, alignment and
        /// border style.
        /// </summary>
        public MergedTableCell MergeCells(int startRowNumber, int startColNumber, int endRowNumber, int endColNumber)
        {
            int tmp;
            if (startRowNumber > endRowNumber)
            {
                tmp = startRowNumber;
                startRowNumber = endRowNumber;
                endRowNumber = tmp;
            }
            if (startColNumber > endColNumber)
            {
                tmp = startColNumber;
                startColNumber = endColNumber;
                endColNumber = tmp;
            }
            var specifiedCell = _InnerHeadRows[startRowNumber][startColNumber];
            return MergeCells(startRowNumber, startColNumber, endRowNumber, endColNumber, specifiedCell.Font, specifiedCell.Alignment,
                              specifiedCell.BorderColor, specifiedCell.BorderWidth);
        }

        public void SplitMergedCell(int rowNumber, int colNumber)
        {
            var sourceCell = _InnerHeadRows[rowNumber][colNumber];
            // Does nothing unless the addressed cell is part of a merged cell.
            if (null != sourceCell && null != sourceCell.MergedCell)
            {
                var rect = sourceCell.MergedCell.Rect;
                sourceCell.MergedCell.Split(null, IntPtr.Zero);
            }
        }

        internal override void OnDraw(Graphics g, IntPtr handle)
        {
            var col = 0;
            // Without inner rows the head cells are drawn directly; otherwise only the inner rows
            // are drawn, because row 0 already repeats the head texts.
            if (_InnerHeadRows.Count == 0)
            {
                foreach (var cell in Cells)
                {
                    cell.OnDraw(g, handle);
                    col++;
                }
            }
            else
            {
                foreach (var row in _InnerHeadRows)
                {
                    row.OnDraw(g, handle);
                }
            }
        }
    }
}
