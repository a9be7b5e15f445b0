/*
 * Draws a paged grid of unit buttons and lets the user pick one by touch or mouse. Items are laid
 * out row by row, Columns × Rows cells per page, and CalculateButtonSize derives the cell size and
 * page count from the control size and item count. A mouse down maps the point to an item and
 * draws it pressed, and moves redraw it as the cursor leaves or re-enters its rectangle. A mouse
 * up draws it released, and a tap inside the pressed rectangle sets SelectedUnit and raises the
 * base tap. OnPaint renders the current page into an offscreen bitmap and then copies it to the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SelreFen.OS;
using VALDENOR.Windows;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using System.Drawing.Imaging;
using VALDENOR.Windows.Helper;
using System.Drawing;


namespace VALDENOR.UI.Components
{
    /// <summary>
    /// The unit control that contains a set of predefined button for selecting unit.
    /// </summary>
    public class ucUnit : ucBaseControl
    {

        /// <summary>
        /// Static initializers run once per type, so these colors are the theme values at first use
        /// of the class, shared by every instance.
        /// </summary>
        protected static Color BtnActiveBackColor = ThemesManager.Theme.ButtonActivedBackClr;
        protected static Color BtnActiveBorderColor = ThemesManager.Theme.ButtonActivedBorderClr;
        protected static Color BtnBackColor = ThemesManager.Theme.ButtonBackClr;
        protected static Color TextColor = ThemesManager.Theme.ForeColor;
        protected static Color TextFactorColor = ThemesManager.Theme.ForeColor;
        protected static Color BtnBorderColor = ThemesManager.Theme.ButtonBorderClr;
        protected static Color ActivedTextColor = ThemesManager.Theme.ActivedTextClr;

        /// <summary>
        /// Per-instance colors for an enabled button that is the selected unit but not currently
        /// pressed.
        /// </summary>
        protected Color focusedBackColor = ThemesManager.Theme.ButtonFocusedBackColor;
        protected Color focusedBorderColor = ThemesManager.Theme.ButtonFocusedBorderColor;
        protected Color focusedForeColor = ThemesManager.Theme.ButtonFocusedForeColor;


        /// <summary>
        /// Default images, which the constructor replaces with its arguments; DrawButton draws them
        /// at their own size at the cell's top-left corner.
        /// </summary>
        protected Image btnNormalImage = ImagesManager.General.UnitBtn;
        protected Image btnActiveImage = ImagesManager.General.UnitBtn_Active;

        /// <summary>
        /// CalculateButtonSize runs here with the current size and an empty item list, so pageCount
        /// starts at 0; call it again after setting Items or resizing.
        /// </summary>
        public ucUnit(Image btnNormal, Image btnActive)
        {

            BackColor = ThemesManager.Theme.FullScreenBackColor;

            this.Font = new Font("Lucida Sans Unicode", 14f, FontStyle.Regular);
            btnNormalImage = btnNormal;
            btnActiveImage = btnActive;

            CalculateButtonSize();

        }

        /// <summary>
        /// Absolute index of the last pressed item across all pages, not an index within the
        /// current page.
        /// </summary>
        protected int selectedIndex = 0;

        protected int cellWidth = 162;
        protected int cellHeight = 60;
        private Unit selectedUnit = null;
        /// <summary>
        /// Selected unit.
        /// </summary>
        public Unit SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value;
            }
        }
        /// <summary>
        /// Replacing or filling the list does not update pageCount; CalculateButtonSize must be
        /// called afterwards.
        /// </summary>
        private List<Unit> items = new List<Unit>();
        /// <summary>
        /// The unit collection.
        /// </summary>
        public List<Unit> Items
        {
            set { items = value; }
            get { return items; }
        }

        protected int columns = 3;
        /// <summary>
        /// Columns count.
        /// </summary>
        public int Columns
        {
            set { columns = value; }
            get { return columns; }
        }

        protected int rows = 8;
        /// <summary>
        /// Rows count.
        /// </summary>
        public int Rows
        {
            set { rows = value; }
            get { return rows; }
        }

        protected int widthGap = 6;
        /// <summary>
        /// The white space between 2 columns.
        /// </summary>
        public int WidthGap
        {
            set { widthGap = value; }
            get { return widthGap; }
        }

        protected int heightGap = 6;
        /// <summary>
        /// The white space between 2 rows.
        /// </summary>
        public int HeightGap
        {
            set { heightGap = value; }
            get { return heightGap; }
        }

        protected int currentPageIndex = 0;
        /// <summary>
        /// Current page index.
        /// </summary>
        public int CurrentPageIndex
        {
            get { return currentPageIndex; }
        }
        protected int pageCount = 1;
        /// <summary>
        /// Total page count.
        /// </summary>
        public int PageCount
        {
            get { return pageCount; }
        }

        /// <summary>
        /// Add page index.
        /// </summary>
        public void AddPageIndex()
        {
            // Upper bound is pageCount - 1, so with 0 or 1 pages nothing changes and no repaint
            // happens.
            if (currentPageIndex < pageCount - 1)
            {
                currentPageIndex++;
                Refresh();
            }
        }

        /// <summary>
        /// Decrease page index.
        /// </summary>
        public void DecreasePageIndex()
        {
            if (currentPageIndex > 0)
            {
                currentPageIndex--;
                Refresh();
            }
        }

        /// <summary>
        /// Calculate button size.
        /// </summary>
        public void CalculateButtonSize()
        {
            // Integer division drops the remainder, e.g. Width 500, 3 columns, gap 6 gives (500 -
            // 12) / 3 = 162, leaving 2 spare pixels at the right; zero Columns or Rows throws
            // DivideByZeroException.
            cellWidth = (Width - (Columns - 1) * widthGap) / Columns;
            cellHeight = (Height - (Rows - 1) * heightGap) / Rows;
            // Ceiling division: 25 items at 24 per page gives 2 pages, 24 gives 1, and 0 items
            // gives 0.
            pageCount = items.Count % (Columns * Rows) == 0 ? items.Count / (Columns * Rows) : items.Count / (Columns * Rows) + 1;
        }


        /// <summary>
        /// Converts an absolute item index to its cell on the current page, e.g. 3 columns, 8 rows,
        /// page 1, index 26 gives 26 - 24 = 2, row 0, column 2, x = 2 × (162 + 6) = 336.
        /// </summary>
        protected Rectangle IndexToRectangle(int index)
        {
            index -= currentPageIndex * Columns * Rows;
            int row = index / Columns;
            int col = index % Columns;
            return new Rectangle((cellWidth + widthGap) * col, (cellHeight + heightGap) * row, cellWidth, cellHeight);
        }
        protected Rectangle activedButtonRectangle = Rectangle.Empty;
        private int lastCursorCoordinateX = 0;
        private int lastCursorCoordinateY = 0;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The column and row come from the cell-plus-gap stride, and the next check rejects
            // points in a gap, e.g. X = 165 with width 162 and gap 6 gives column 0, but 165 >
            // 162, so the press is ignored.
            int col = e.X / (cellWidth + widthGap);
            int row = e.Y / (cellHeight + heightGap);
            if (e.X > (col + 1) * cellWidth + col * widthGap || e.Y > (row + 1) * cellHeight + row * heightGap)
                return;

            int index = row * Columns + col + currentPageIndex * Columns * Rows;

            // Empty cells after the last item on the final page select nothing.
            if (index > items.Count - 1)
                return;

            selectedIndex = index;

            // An empty activedButtonRectangle tells OnMouseMove and OnTap that no button is being
            // pressed, as happens for a disabled item.
            if (selectedIndex < Items.Count && Items[selectedIndex].Enabled)
            {
                activedButtonRectangle = IndexToRectangle(selectedIndex);
                DrawButton(null, selectedIndex, true, activedButtonRectangle);
            }
            else
                activedButtonRectangle = Rectangle.Empty;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // Redraws only when the cursor crosses the pressed button's edge, by comparing the
                // current position with the previous one, so ordinary moves cost no drawing.
                if (!activedButtonRectangle.IsEmpty && activedButtonRectangle.Contains(e.X, e.Y) != activedButtonRectangle.Contains(lastCursorCoordinateX, lastCursorCoordinateY))
                {
                    if (activedButtonRectangle.Contains(e.X, e.Y))
                        DrawButton(null, selectedIndex, true, activedButtonRectangle);
                    else
                        DrawButton(null, selectedIndex, false, activedButtonRectangle);
                }
                lastCursorCoordinateX = e.X;
                lastCursorCoordinateY = e.Y;

                base.OnMouseMove(e);

            }
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled && !Locked)
            {
                // If no button was pressed the rectangle is empty and DrawButton recomputes it
                // from selectedIndex, redrawing that item in its normal look.
                DrawButton(null, selectedIndex, false, activedButtonRectangle);
                activedButtonRectangle = Rectangle.Empty;

                base.OnMouseUp(e);

            }
        }
        protected override void OnTap(GestureEventArgs e)
        {
            // selectedIndex still holds the last press, and it can point past the end if Items was
            // replaced since then.
            if (selectedIndex > Items.Count - 1 || !Items[selectedIndex].Enabled)
                return;

            // Uses the live cursor position, so a tap only counts when the pointer is still over
            // the button that was pressed.
            if (activedButtonRectangle.Contains(this.PointToClient(Control.MousePosition)))
                TapProcess();
        }

        /// <summary>
        /// Virtual so subclasses can change what a tap does. SelectedUnit is set before the base
        /// tap is raised, so handlers see the new selection; no repaint is requested here.
        /// </summary>
        protected virtual void TapProcess()
        {

            if (Items[selectedIndex].Enabled)
            {
                Utils.TouchingSound();
                SelectedUnit = Items[selectedIndex];
                base.OnTap(new GestureEventArgs(0, 0));
            }

        }
        protected override void OnPaint(PaintEventArgs e)
        {
            // Drawing into a bitmap first and copying it in one call keeps partial frames off the
            // screen.
            Bitmap bitmap = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(BackColor);
            int itemIndex = 0;
            int offsetPage = currentPageIndex;
            Brush brush = new SolidBrush(BtnBackColor);
            for (int row = 0; row < Rows; row++)
            {
                for (int col = 0; col < Columns; col++)
                {
                    // Stops when the absolute index passes the last item, e.g. 25 items on page 1:
                    // itemIndex 0 draws item 24, itemIndex 1 reaches 25 and breaks. The outer loop
                    // then breaks again on every remaining row.
                    if (itemIndex + offsetPage * Rows * Columns > Items.Count - 1)
                    {
                        break;
                    }

                    Rectangle rect = IndexToRectangle(itemIndex + offsetPage * Rows * Columns);

                    DrawButton(g, itemIndex + offsetPage * Rows * Columns, false, rect);

                    itemIndex++;
                }
            }

            // In the designer a dashed border in the inverted background color shows the control's
            // bounds.
            if (IsDesignMode)
            {
                Pen pen = new Pen(ImageHelper.InvertColor(BackColor));
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                g.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
                pen.Dispose();
            }

            e.Graphics.DrawImage(bitmap, 0, 0);
            bitmap.Dispose();
            g.Dispose();
            brush.Dispose();
        }

        /// <summary>
        /// Left empty because OnPaint clears its own bitmap with BackColor, so the default
        /// background erase is not needed.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
        }

        /// <summary>
        /// Draws one button, either into OnPaint's bitmap or, when g is null, straight onto the
        /// control through CreateGraphics. Pressed buttons take the active colors and image, and a
        /// selected button takes the focused colors with the active image. Other enabled buttons
        /// take the normal image with orange text when customized, and disabled ones get a flat
        /// fill with dim gray text.
        /// </summary>
        protected virtual void DrawButton(Graphics g, int index, bool active, Rectangle btnRectangle)
        {
            if (index > Items.Count - 1)
                return;

            // Mouse handlers may pass an empty rectangle, in which case it is recomputed for the
            // current page.
            if (btnRectangle.IsEmpty)
                btnRectangle = IndexToRectangle(index);

            // Records whether the graphics were created here, so that only those get disposed at
            // the end.
            bool ownsGraphics = g == null;
            if (g == null)
                g = this.CreateGraphics();

            Boolean isEnabled = Items[index].Enabled;
            Boolean isCustomerized = Items[index].IsCustomized;
            // Selection is matched by Id rather than by reference, so a different Unit object with
            // the same Id still shows as selected.
            Boolean isSelected = SelectedUnit != null && Items[index].Id == SelectedUnit.Id;

            Brush btnBGBrush = null;
            Color btnBorderColor = Color.Empty;
            Color btnTextColor = Color.Empty;

            if (isEnabled)
            {
                if (active || isSelected)
                {
                    if (active)
                    {
                        btnBGBrush = new SolidBrush(BtnActiveBackColor);
                        btnBorderColor = BtnActiveBorderColor;
                        btnTextColor = ActivedTextColor;
                    }
                    else
                    {
                        btnBGBrush = new SolidBrush(focusedBackColor);
                        btnBorderColor = focusedBorderColor;
                        btnTextColor = focusedForeColor;
                    }
                    g.DrawImage(btnActiveImage, btnRectangle.X, btnRectangle.Y);
                }
                else
                {
                    btnBGBrush = new SolidBrush(BtnBackColor);
                    btnBorderColor = BtnBorderColor;
                    btnTextColor = isCustomerized ? Color.Orange : TextColor;
                    g.DrawImage(btnNormalImage, btnRectangle.X, btnRectangle.Y);
                }
            }
            else
            {
                btnBGBrush = new SolidBrush(BtnBackColor);
                btnBorderColor = BtnBorderColor;
                btnTextColor = Color.DimGray;
                g.FillRectangle(btnBGBrush, btnRectangle);
            }

            // Items with a null or empty name are drawn without text.
            string sName = Items[index].Name;
            if (!string.IsNullOrEmpty(sName))
            {
                int flag = 294912;
                flag |= 1;
                flag |= 4;

                Native.DrawText(g, sName, this.Font, btnTextColor, btnRectangle, flag);
            }

            btnBGBrush.Dispose();
            if (ownsGraphics)
                g.Dispose();
        }

    }

}
