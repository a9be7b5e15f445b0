/*
 * Keeps the position, size, grid place and style of one table cell and relays clicks on it, but
 * draws nothing itself: OnDraw and SetText return Rectangle.Empty here and are left to derived
 * cells. X, Y, Width and Height have private setters, so only the constructors set them. Code in
 * the same assembly forwards pointer input through CellOnMouseDown and CellOnMouseUp, which set
 * and clear Active, and through CellTappedEventFromTable, which raises OnTableCellClick. Dispose
 * drops the references the cell holds.
 */
using System;
using System.Drawing;
using VALDENOR.Windows.Helper;
using System.Windows.Forms;

namespace VALDENOR.Windows.Controls
{
    /// <summary>
    /// 简单说明表格中单元格的样式，基类不具有绘制单元格功能，只管理单元格样式及相关信息
    /// </summary>
    public abstract class BaseTableCell : IDisposable
    {
        private int _X = 0;
        private int _Y = 0;
        private int _Width = 0;
        private int _Height = 0;
        private int _RowNumber = -1;
        private int _ColumnNumber = -1;



        private Font font;
        private Color backColor = Color.Empty;
        private Color foreColor = Color.Empty;
        private Color borderColor = Color.Empty;
        private int borderWidth;
        private Alignment alignment;
        private string text;

        /// <summary>
        /// No constructor takes an image, so every new cell, including one made by the copy
        /// constructor, starts with a null Image until the property is set.
        /// </summary>
        private Image image;

        /// <summary>
        /// Makes the Dispose body run once; any later call returns at once.
        /// </summary>
        private bool disposed = false;

        public virtual int X
        {
            get { return _X; }
            private set
            {
                _X = value;
            }
        }

        public virtual int Y
        {
            get { return _Y; }
            private set
            {
                _Y = value;
            }
        }

        public virtual int Width
        {
            get { return _Width; }
            private set
            {
                _Width = value;
            }
        }

        public virtual int Height
        {
            get { return _Height; }
            private set
            {
                _Height = value;
            }
        }

        public virtual int RowNumber
        {
            get { return _RowNumber; }
            // Unlike the geometry, derived cells may change the row and column after construction.
            protected set
            {
                _RowNumber = value;
            }
        }

        public virtual int ColumnNumber
        {
            get { return _ColumnNumber; }
            protected set
            {
                _ColumnNumber = value;
            }
        }

        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; }
        }

        public Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }
        #region IDisposable 成员

        /// <summary>
        /// Runs the managed cleanup, then SuppressFinalize keeps the finalizer from running the
        /// Dispose(false) path for this object as well.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~BaseTableCell()
        {
            // Reached only when Dispose was never called; passing false leaves Image and text
            // alone, so only the Font reference is dropped and the cell marked disposed.
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;
            try
            {
                // The Font is given by the table (one for a row or a head, passed on by the copy
                // constructor and SetText too), so other cells share it.
                if (disposing)
                {
                    // The Image and the Font are only released, not disposed, so their owner must
                    // dispose them.
                    Image = null;
                    // Text becomes an empty string, not null, so Text still returns a non-null
                    // value after Dispose.
                    text = string.Empty;
                }
            }
            catch { }
            finally
            {
                // The finally block marks the cell disposed and drops the Font.
                font = null;
                disposed = true;
            }

        }

        #endregion

        /// <summary>
        /// 内部设置了指针笔还未抬起
        /// </summary>
        protected bool Active = false;

        public BaseTableCell(string text, int rowNum, int colNum, int x, int y, int w, int h, Font font, Color foreColor, Alignment align, Color backColor, Color borderColor, int borderWidth)
        {
            this.text = text;
            this.RowNumber = rowNum;
            this.ColumnNumber = colNum;

            this.X = x;
            this.Y = y;
            this.Width = w;
            this.Height = h;
            this.alignment = align;
            this.font = font;
            this.foreColor = foreColor;
            this.backColor = backColor;
            this.borderColor = borderColor;
            this.borderWidth = borderWidth;
        }

        /// <summary>
        /// Same as the full constructor except that the fore and back colors are taken from
        /// TableCell's default colors instead of being passed in.
        /// </summary>
        public BaseTableCell(string text, int rowNum, int colNum, int x, int y, int w, int h, Font font, Alignment align, Color borderColor, int borderWidth)
        {
            this.text = text;
            this.RowNumber = rowNum;
            this.ColumnNumber = colNum;

            this.X = x;
            this.Y = y;
            this.Width = w;
            this.Height = h;
            this.alignment = align;
            this.font = font;
            this.foreColor = TableCell.DefaultForeColor;
            this.backColor = TableCell.DefaultBackColor;
            this.borderColor = borderColor;
            this.borderWidth = borderWidth;
        }

        /// <summary>
        /// Copies text, grid place, geometry, the Font reference and all colors and border settings
        /// through the full constructor; the Image and any OnTableCellClick subscribers are not
        /// carried over, and a null cell throws NullReferenceException before any field is set.
        /// </summary>
        public BaseTableCell(BaseTableCell cell)
            : this(cell.Text, cell.RowNumber, cell.ColumnNumber, cell.X, cell.Y, cell.Width, cell.Height, cell.Font, cell.ForeColor, cell.Alignment, cell.BackColor, cell.BorderColor, cell.BorderWidth)
        {
        }
        /// <summary>
        /// 绘制
        /// </summary>
        internal virtual Rectangle OnDraw(Graphics g, IntPtr handle)
        {
            // Forwards with offsets 0, 0, so a derived cell that overrides only the offset
            // overload handles both calls.
            return OnDraw(g, handle, 0, 0);
        }
        /// <summary>
        /// 绘制
        /// </summary>
        /// <param name="x0">绘制时的 X 偏移</param>
        /// <param name="y0">绘制时的 Y 偏移</param>
        internal virtual Rectangle OnDraw(Graphics g, IntPtr handle, int x0, int y0)
        {
            return Rectangle.Empty;
        }
        /// <summary>
        /// 写文字
        /// </summary>
        public virtual Rectangle SetText(Graphics g, IntPtr handle, string text, Font font, Color textColor, Color backColor)
        {
            return Rectangle.Empty;
        }

        /// <summary>
        /// 表格中单元格被单击
        /// </summary>
        public event EventHandler OnTableCellClick;

        /// <summary>
        /// Raises OnTableCellClick with this cell as sender; it does not look at Active, so whether
        /// a press came first is up to the caller.
        /// </summary>
        internal void CellTappedEventFromTable(EventArgs e)
        {
            if (OnTableCellClick != null)
            {
                OnTableCellClick(this, e);
            }
        }

        /// <summary>
        /// Active is set only when someone listens for OnTableCellClick, so a cell without a
        /// handler does not enter the pressed state here.
        /// </summary>
        internal void CellOnMouseDown(MouseEventArgs e)
        {
            if (OnTableCellClick != null) {
                Active = true;
            }
        }

        internal void CellOnMouseUp(MouseEventArgs e)
        {
            // Cleared whether or not a handler exists, so every mouse up ends a pressed state set
            // by CellOnMouseDown.
            Active = false;
        }

        /// <summary>
        /// 是否实例化了 OnTableCellClick 事件
        /// </summary>
        public bool IsOnTableCellClickNotNull
        {
            // Needed because C# lets code outside this class only add or remove handlers on the
            // event, not compare it with null.
            get { return OnTableCellClick != null; }
        }
    }
}
