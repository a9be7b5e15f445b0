using System.Collections.Generic;
using System.Drawing;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// Paged list: the page grid with one column of RowsPerPage rows, each RowHeight pixels tall
    /// and separated by a line (FirstBorder adds one above the first row). Rows are drawn by
    /// OnDrawItem, which gets a second, smaller font for a second line of text.
    /// </summary>
    public class ucGenericPageList<TValue, TCheckedValue> : ucGenericPageGrid<TValue, TCheckedValue>
    {
        public delegate List<TValue> GetDataHandler(int pageIndex);
        public new delegate void OnDrawItemHandler(Graphics g, TValue obj, Rectangle itemRect, Font textFont, Font secondTextFont, Brush textBrush);

        protected Font _secondTextFont = new Font("Lucida Sans Unicode", 10F, FontStyle.Regular);

        private int _rowHeight = 0;

        public ucGenericPageList()
        {
            ColumnCount = 1;
            TopMargin = 0;
            BottomMargin = 0;
            LeftMargin = 0;
            RightMargin = 0;
            HorizonGap = 0;
            VerticalGap = 0;
        }

        private GetDataHandler _getPageData = null;
        public new GetDataHandler GetPageData
        {
            get { return _getPageData; }
            set
            {
                _getPageData = value;
                base.GetPageData = value == null ? null : new ucGenericPageGrid<TValue, TCheckedValue>.GetPageDataHandler(value);
            }
        }

        private OnDrawItemHandler _onDrawItem = null;
        public new OnDrawItemHandler OnDrawItem
        {
            get { return _onDrawItem; }
            set
            {
                _onDrawItem = value;
                if (value == null) base.OnDrawItem = null;
                else base.OnDrawItem = (g, obj, rect, font, brush) => value(g, obj, rect, font, _secondTextFont, brush);
            }
        }

        public int RowsPerPage
        {
            get { return RowCount; }
            set
            {
                RowCount = value;
                FitRows();
            }
        }

        /// <summary>
        /// Height of a row; 0 shares the control's height out among RowsPerPage rows.
        /// </summary>
        public int RowHeight
        {
            get { return _rowHeight > 0 ? _rowHeight : ItemHeight; }
            set
            {
                _rowHeight = value;
                FitRows();
            }
        }

        public bool FirstBorder { get; set; }

        /// <summary>
        /// The rows start at the top; the room below the last one is left empty.
        /// </summary>
        private void FitRows()
        {
            if (_rowHeight > 0 && Height >= _rowHeight * RowCount)
                BottomMargin = Height - _rowHeight * RowCount;
        }

        protected override void OnResize(System.EventArgs e)
        {
            FitRows();
            base.OnResize(e);
        }

        protected override void DrawItem(Graphics g, int itemIndex, TValue bindingObj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            base.DrawItem(g, itemIndex, bindingObj, itemRect, textFont, textBrush);
            using (Pen pen = new Pen(_borderColor, _borderWidth))
            {
                g.DrawLine(pen, itemRect.Left, itemRect.Bottom - 1, itemRect.Right, itemRect.Bottom - 1);
                if (FirstBorder && itemIndex % ItemsPerPage == 0)
                    g.DrawLine(pen, itemRect.Left, itemRect.Top, itemRect.Right, itemRect.Top);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _secondTextFont != null)
            {
                _secondTextFont.Dispose();
                _secondTextFont = null;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Paged list whose item type and value type are the same T.
    /// </summary>
    public class ucPageList<T> : ucGenericPageList<T, T>
    {
        public ucPageList() : base()
        {
        }

        protected override T GetCheckedDictionaryValue(T value)
        {
            return value;
        }
    }
}
