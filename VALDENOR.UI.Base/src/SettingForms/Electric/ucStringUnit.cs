/*
 * Draws a paged grid of text buttons, one per string in Items, and records the string the user
 * taps as SelectedUnit. CalculateBtnSize derives the page count from Items, Columns and Rows, and
 * OnCurrentPageIndexAdd and OnCurrentPageIndexDecrease move between pages within that count.
 * OnMouseDown maps the press point to an item index and draws that button active. OnMouseMove
 * redraws it as the cursor leaves or re-enters it, and OnMouseUp draws it normal again. OnTap
 * commits the choice only if the cursor is still inside that button. IndexToRectangle and
 * DrawButton are shared by painting and the mouse handlers, and both work from the current page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;

namespace VALDENOR.UI.Base.SettingForms.Electric
{
    public class ucStringUnit : ucBaseControl
    {
        /// <summary>
        /// Read from the theme once per instance; DrawButton uses these focused colors for the
        /// button whose text equals SelectedUnit when that button is not being pressed.
        /// </summary>
        protected Color focusedBackColor = ThemesManager.Theme.ButtonFocusedBackColor;
        protected Color focusedBorderColor = ThemesManager.Theme.ButtonFocusedBorderColor;
        protected Color focusedForeColor = ThemesManager.Theme.ButtonFocusedForeColor;
        protected Image Btn_Normal = ImagesManager.General.UnitBtn;
        protected Image Btn_Active = ImagesManager.General.UnitBtn_Active;
        /// <summary>
        /// 活动的子项索引
        /// </summary>
        protected int _SelectedIndex = 0;
        /// <summary>
        /// 当前页索引
        /// </summary>
        protected int currentPageIndex = 0;
        /// <summary>
        /// DrawButton compares this with each item's text to pick the selected look; it stays null
        /// until a tap or the setter assigns it.
        /// </summary>
        private string _SelectedUnit = null;
        /// <summary>
        /// 单位列表
        /// </summary>
        private List<string> items = new List<string>();

        /// <summary>
        /// 按钮的列数
        /// </summary>
        protected int _Columns = 3;

        /// <summary>
        /// 按钮的行数
        /// </summary>
        protected int _rows = 8;

        /// <summary>
        /// 单元格之间的横坐标距离
        /// </summary>
        protected int widthGap = 6;

        /// <summary>
        /// 单元格之间的纵坐标距离
        /// </summary>
        protected int heightGap = 6;

        /// <summary>
        /// 单元格的宽度
        /// </summary>
        protected int cellWidth = 162;

        /// <summary>
        /// 单元格的高度
        /// </summary>
        protected int cellHeight = 60;

        /// <summary>
        /// 最大页数
        /// </summary>
        protected int _MaxPageCount = 1;

        /// <summary>
        /// 活动的按钮的绘图区域
        /// </summary>
        protected Rectangle activedButtonRectangle = Rectangle.Empty;

        /// <summary>
        /// 最后鼠标所在横坐标
        /// </summary>
        private int lastCursorCoordinateX = 0;

        /// <summary>
        /// 最后鼠标所在纵坐标
        /// </summary>
        private int lastCursorCoordinateY = 0;


        //默认激活时的背景色
        protected static Color BtnActiveBackColor = ThemesManager.Theme.ButtonActivedBackClr;

        /// <summary>
        /// These static colors are shared by every instance and are read from the theme when the
        /// type is first used.
        /// </summary>
        protected static Color BtnActiveBorderColor = ThemesManager.Theme.ButtonActivedBorderClr;

        protected static Color BtnBackColor = ThemesManager.Theme.ButtonBackClr;

        protected static Color TextColor = ThemesManager.Theme.ForeColor;
        protected static Color TextFactorColor = ThemesManager.Theme.ForeColor;

        protected static Color BtnBorderColor = ThemesManager.Theme.ButtonBorderClr;

        protected static Color ActivedTextColor = ThemesManager.Theme.ActivedTextClr;
        #region 属性
        /// <summary>
        /// 获取当前页索引
        /// </summary>
        public int CurrentPageIndex
        {
            get
            {
                return currentPageIndex;
            }
        }
        public string SelectedUnit
        {
            get { return _SelectedUnit; }
            set
            {
                _SelectedUnit = value;
            }
        }

        public List<string> Items
        {
            get { return items; }
            // Replacing the list does not recompute MaxPageCount; call CalculateBtnSize
            // afterwards.
            set { items = value; }
        }

        /// <summary>
        /// 获取或设置单元格的列数
        /// </summary>
        public int Columns
        {
            get
            {
                return _Columns;
            }
            set
            {
                _Columns = value;
            }
        }
        /// <summary>
        /// 获取或设置单元格的行数
        /// </summary>
        public int Rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }

        /// <summary>
        /// 获取或设置单元格之间的横坐标距离
        /// </summary>
        public int WidthGap
        {
            get
            {
                return widthGap;
            }
            set
            {
                widthGap = value;
            }
        }

        /// <summary>
        /// 获取或设置单元格之间的纵坐标距离
        /// </summary>
        public int HeightGap
        {
            get
            {
                return heightGap;
            }
            set
            {
                heightGap = value;
            }
        }

        /// <summary>
        /// 获取最大页数
        /// </summary>
        public int MaxPageCount
        {
            get
            {
                return _MaxPageCount;
            }
        }
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public ucStringUnit()
        {
            BackColor = ThemesManager.Theme.FullScreenBackColor;
            Font = new Font("Lucida Sans Unicode", 14, FontStyle.Regular);
            CalculateBtnSize();
        }
        #endregion


        #region 方法

        //增加currIndex
        public void OnCurrentPageIndexAdd()
        {
            // Stops at the last page: with 2 pages, index 1 is the limit. With 0 pages (empty
            // Items) the test 0 < -1 fails, so the page never moves.
            if (currentPageIndex < _MaxPageCount - 1)
            {
                currentPageIndex++;
                // Refresh repaints at once, so the new page appears before the method returns.
                Refresh();
            }
        }

        public void OnCurrentPageIndexDecrease()
        {
            if (currentPageIndex > 0)
            {
                currentPageIndex--;
                Refresh();
            }
        }

        /// <summary>
        /// 计算最大页数
        /// </summary>
        public void CalculateBtnSize()
        {
            // Ceiling division of the item count by cells per page. For example, 25 items with 3
            // columns and 8 rows give 25 % 24 = 1, so 25 / 24 + 1 = 2 pages; 24 items give exactly
            // 1 page and no items give 0. Columns * Rows must not be zero, or the modulo throws
            // DivideByZeroException. Only this method updates the count, so it must run again
            // after Items, Columns or Rows change.
            _MaxPageCount = (items.Count % (Columns * Rows) == 0) ? items.Count / (Columns * Rows) : items.Count / (Columns * Rows) + 1;
        }



        /// <summary>
        /// 重写鼠标按下过程,激活鼠标所在位置的按钮,并绘图
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Each cell occupies a stride of cell plus gap, 168 by 66 with the defaults, so
            // integer division gives the column and row under the press.
            int X = e.X / (cellWidth + widthGap);
            int Y = e.Y / (cellHeight + heightGap);
            // Rejects presses in the gap after a cell. At e.X = 165 the column is 0 but 165 is
            // past that cell's right edge at 162, so nothing is selected; at e.X = 170 the column
            // is 1 and 170 stays within its edge at 330.
            if (e.X > (X + 1) * cellWidth + X * widthGap
                || e.Y > (Y + 1) * cellHeight + Y * heightGap)
            {
                return;
            }
            //计算选中的索引
            int index = Y * Columns + X + currentPageIndex * Columns * Rows;
            // A press on an empty cell past the last item on the final page is ignored and keeps
            // the previous selection state.
            if (index > items.Count - 1)
            {
                return;
            }
            _SelectedIndex = index;
            if (_SelectedIndex < Items.Count)
            {
                activedButtonRectangle = IndexToRectangle(_SelectedIndex);
                // Passing null makes DrawButton paint straight onto the control, so the pressed
                // look shows before any repaint.
                DrawButton(null, _SelectedIndex, true, activedButtonRectangle);
            }
            else
                activedButtonRectangle = Rectangle.Empty;
        }

        /// <summary>
        /// 鼠标移动事件的重写
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                //判断是否从内部移动到外部
                if (!activedButtonRectangle.IsEmpty && (activedButtonRectangle.Contains(e.X, e.Y) != activedButtonRectangle.Contains(lastCursorCoordinateX, lastCursorCoordinateY)))
                {
                    // Redraws only when the cursor crosses the button's edge: active when it comes
                    // back in and normal when it leaves, so ordinary moves draw nothing.
                    if (activedButtonRectangle.Contains(e.X, e.Y))
                        DrawButton(null, _SelectedIndex, true, activedButtonRectangle);
                    else
                        DrawButton(null, _SelectedIndex, false, activedButtonRectangle);
                }
                // The position is stored on every move so that the next move can detect a
                // crossing.
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// 鼠标抬起事件的重写
        /// </summary>
        /// <param name="e">鼠标事件参数</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // Restores the normal look and clears the active area, after which moves draw
                // nothing until the next press.
                DrawButton(null, _SelectedIndex, false, activedButtonRectangle);
                activedButtonRectangle = Rectangle.Empty;
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// 单击事件的重写,不做处理
        /// </summary>
        /// <param name="e">事件参数</param>
        protected override void OnClick(EventArgs e)
        {
        }
        /// <summary>
        /// Taps the selected button.
        /// </summary>
        /// <param name="e">The gesture event data.</param>
        protected override void OnTap(GestureEventArgs e)
        {
            // Guards the Items lookup in TapProcess. The tap counts only when the cursor,
            // converted to client coordinates, is still inside the button pressed in OnMouseDown.
            if (_SelectedIndex > Items.Count - 1) return;
            if (activedButtonRectangle.Contains(PointToClient(MousePosition)))
                TapProcess();
        }

        /// <summary>
        /// 点击处理过程
        /// </summary>
        protected virtual void TapProcess()
        {
            // SelectedUnit is set before the base OnTap runs, so whatever the base does with the
            // tap sees the new unit; the original gesture's coordinates are replaced with (0, 0).
            VALDENOR.Windows.Utils.TouchingSound();
            SelectedUnit = Items[_SelectedIndex];
            base.OnTap(new GestureEventArgs(0, 0));
        }


        /// <summary>
        /// 绘制界面
        /// </summary>
        /// <param name="e">绘制事件参数</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The page is composed on an off-screen bitmap and copied in one DrawImage call, so
            // the buttons appear together rather than one by one.
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);
            g.Clear(BackColor);
            Brush factorBrush = new SolidBrush(BtnBackColor);
            int index = 0;
            int currPageIndex = currentPageIndex;
            for (int i = 0; i < Rows; i++)
            {
                for (int j = 0; j < Columns; j++)
                {
                    // Once the absolute index passes the last item, the inner loop breaks; every
                    // later row breaks at once too, which leaves the rest of the page blank.
                    if (index + currPageIndex * Rows * Columns > items.Count - 1)
                    {
                        break;
                    }
                    Rectangle rect = IndexToRectangle(index + currPageIndex * Rows * Columns);
                    DrawButton(g, index + currPageIndex * Rows * Columns, false, rect);
                    index++;
                }
            }

            // In the designer, a dashed outline in the inverted background color marks the
            // control's bounds.
            if (IsDesignMode)
            {
                Pen pen = new Pen(ImageHelper.InvertColor(BackColor));
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                g.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
                pen.Dispose();
            }
            e.Graphics.DrawImage(bmp, 0, 0);
            bmp.Dispose();
            g.Dispose();
            factorBrush.Dispose();
        }



        /// <summary>
        /// 索引号转化成矩形区域
        /// </summary>
        /// <param name="index">绘制按钮的索引</param>
        /// <returns>返回矩形区域</returns>
        protected Rectangle IndexToRectangle(int index)
        {
            //减去页码偏移量
            index -= currentPageIndex * Columns * Rows;
            // With the page offset removed, index 31 on page 1 becomes 7, which gives row 2,
            // column 1 and the rectangle (168, 132, 162, 60).
            int Y = index / Columns;
            int X = index % Columns;
            return new Rectangle(
                (cellWidth + widthGap) * X,
                (cellHeight + heightGap) * Y,
                cellWidth,
                cellHeight);
        }

        /// <summary>
        /// 绘制某个按钮到指定的Graphics
        /// </summary>
        /// <param name="g">目标Graphics</param>
        /// <param name="index">绘制按钮的索引</param>
        /// <param name="active">是否绘制活动状态</param>
        /// <param name="btnRectangle">按钮绘制区域</param>
        protected virtual void DrawButton(Graphics g, int index, bool active, Rectangle btnRectangle)
        {
            // An out-of-range index draws nothing, and an empty rectangle is recomputed from the
            // index on the current page.
            if (index > Items.Count - 1) return;
            if (btnRectangle.IsEmpty)
                btnRectangle = IndexToRectangle(index);
            // The mouse handlers pass null, so their drawing goes straight to the screen through a
            // Graphics from CreateGraphics.
            if (g == null) g = CreateGraphics();
            bool isSelect = string.Compare(Items[index], SelectedUnit) == 0;
            Brush btnBrush = null;
            Color btnBorder = Color.Empty, btnTextColor = Color.Empty;
            // The pressed look takes priority over the selected look, so a button that is both
            // pressed and selected uses the active colors.
            if (active || isSelect)
            {
                if (active)
                {
                    btnBrush = new SolidBrush(BtnActiveBackColor);
                    btnBorder = BtnActiveBorderColor;
                    btnTextColor = ActivedTextColor;
                }
                else
                {
                    btnBrush = new SolidBrush(focusedBackColor);
                    btnBorder = focusedBorderColor;
                    btnTextColor = focusedForeColor;
                }
                // Both the pressed and the selected looks draw the same Btn_Active image at its
                // own size from the rectangle's top-left corner.
                g.DrawImage(Btn_Active, btnRectangle.X, btnRectangle.Y);
            }
            else
            {
                btnBrush = new SolidBrush(BtnBackColor);
                btnBorder = BtnBorderColor;
                btnTextColor = TextColor;
                g.DrawImage(Btn_Normal, btnRectangle.X, btnRectangle.Y);
            }

            //绘制按钮的文本
            string txt = Items[index];
            if (txt != null && txt.Length > 0)
            {
                // Centers the text: in a 162-wide cell, a 60-pixel-wide string starts 51 pixels
                // from the left edge.
                SizeF textSize = g.MeasureString(txt, Font);
                float x = (btnRectangle.Width - textSize.Width) / 2 + btnRectangle.Left;
                float y = (btnRectangle.Height - textSize.Height) / 2 + btnRectangle.Top;

                //绘制按钮标题
                Brush titleBrush = new SolidBrush(btnTextColor);
                g.DrawString(txt, Font, titleBrush, x, y);
                titleBrush.Dispose();
            }
            btnBrush.Dispose();
        }
        #endregion

    }
}
