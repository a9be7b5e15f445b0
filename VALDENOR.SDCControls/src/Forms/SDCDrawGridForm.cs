/*
 * Turns a draw grid into a flat, paged list. InitialForm has the grid build its data, then adds
 * one entry per cell, row by row. Each entry shows the row's header and the cell's display text.
 * Each entry's Tag holds its cell's row and column, so Cell_Tapped can find the cell again in
 * drawGrid.GridCellList. Tapping a variable cell opens its editor and refreshes that entry on OK;
 * tapping any other cell with a pseudo dialog shows that dialog's entries in a modal item list
 * form.
 */
using System;
using System.Collections.Generic;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.BaseComponent;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// A grid item, one list row per cell under its vector's header. A variable cell opens its
    /// editor when tapped, a menu-like cell opens as a pseudo dialog.
    /// </summary>
    public class SDCDrawGridForm : SDCDrawBaseUpdateDisplayForm
    {
        /// <summary>
        /// Paged list that fills the form; Title reads and writes its title.
        /// </summary>
        protected ucSDCBasePageGrid<SDCListItemData> cellList = null;
        /// <summary>
        /// The same object handed to the base constructor, kept with its grid type.
        /// </summary>
        protected SDCDrawGrid drawGrid = null;

        public override string Title
        {
            get { return cellList.Title; }
            set { cellList.Title = value; }
        }

        public SDCDrawGridForm(SDCDrawGrid ddData)
            : base(ddData)
        {
            drawGrid = ddData;
            this.SuspendLayout();
            // The display form's own title and buttons are hidden; the list's title bar, Back and
            // menu are wired to the same base handlers below.
            lblTitle.Visible = lblDisplay.Visible = btnBack.Visible = btnMenu.Visible = false;
            cellList = new ucSDCBasePageGrid<SDCListItemData>();
            cellList.Parent = this;
            // Assigned rather than added, so this method is the list's only draw routine.
            cellList.OnDrawItem = PageList_OnDrawItem;
            cellList.OnItemClicked = Cell_Tapped;
            cellList.OnTitleTapped += new EventHandler(lblTitle_Tapped);
            cellList.OnBackTapped += new EventHandler(btnBack_Tapped);
            cellList.OnMenuTapped += new EventHandler(btnMenu_Tapped);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// False when the grid is missing or has no cell.
        /// </summary>
        public override bool InitialForm()
        {
            // The grid is checked first, and InitialGridData runs only after the base setup
            // succeeds; any failure returns false with the list untouched.
            if (drawGrid == null || !base.InitialForm() || drawGrid.InitialGridData() != RETURNCODE.SUCCESS)
            {
                return false;
            }
            // Cleared first so a repeated call does not add every cell twice.
            cellList.RemoveAllItems();
            for (int row = 0; row < drawGrid.GridCellList.Count; row++)
            {
                // Rows past the end of the header list get empty head text; with 3 rows and 2
                // headers, row 2 has none.
                string header = row < drawGrid.GridHeaderList.Count ? drawGrid.GridHeaderList[row] : string.Empty;
                for (int column = 0; column < drawGrid.GridCellList[row].Count; column++)
                {
                    SDCListItemData item = new SDCListItemData();
                    item.HeadText = header;
                    item.TailText = CellText(drawGrid.GridCellList[row][column]);
                    // The cell's position, e.g. {0, 1} for the second cell of the first row.
                    item.Tag = new int[] { row, column };
                    cellList.AddItem(item);
                }
            }
            // A grid whose rows are all empty builds no entry and yields false.
            return cellList.SDCItemList.Count > 0;
        }

        protected static string CellText(GridCellInfo cell)
        {
            // Cells backed by a draw object show its display value; others show the text stored in
            // the cell.
            SDCDrawBase cellDraw = cell.CellBaseData as SDCDrawBase;
            if (cellDraw == null)
            {
                return cell.CellText;
            }
            return cellDraw.GetDisplayValue();
        }

        private void Cell_Tapped(SDCListItemData item)
        {
            // Entries without a position tag do nothing when tapped.
            int[] position = item.Tag as int[];
            if (position == null)
            {
                return;
            }
            GridCellInfo cell = drawGrid.GridCellList[position[0]][position[1]];
            SDCDrawBase cellDraw = cell.CellBaseData as SDCDrawBase;
            if (cellDraw == null)
            {
                return;
            }
            if (cellDraw.IsVariable())
            {
                if (SDCVariableBaseForm.RunVariableEditForm(cellDraw.GetItem(), cellDraw.IsReadOnlyRealTime(), true) == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the tapped entry's text is refreshed; other entries keep the text they
                    // had when the list was built.
                    item.TailText = CellText(cell);
                }
                return;
            }
            // The dialog is disposed once the list form has closed, and also when that form's
            // InitialForm fails and nothing is shown.
            SDCDrawDialog dialog = drawGrid.GetCellPsuedoDialog(position[0], position[1]);
            if (dialog != null)
            {
                using (SDCDrawItemListForm form = new SDCDrawItemListForm(dialog, true))
                {
                    if (form.InitialForm())
                    {
                        form.ShowDialog();
                    }
                }
                dialog.Dispose();
            }
        }

        private void PageList_OnDrawItem(System.Drawing.Graphics g, SDCListItemData obj, System.Drawing.Rectangle itemRect, System.Drawing.Font textFont, System.Drawing.Brush textBrush)
        {
            // The last argument is true when another full entry height fits below this one: with a
            // list 600 high and entries 100 high, an entry ending at 500 gives true and one ending
            // at 600 gives false.
            SDCUIHelper.DrawNormalItem(g, itemRect, obj.HeadText, null, obj.UnitText, obj.TailText, obj.ItemStyle,
                false, obj.Checked, obj.IsDynamic, (itemRect.Bottom <= cellList.Height - itemRect.Height));
        }
    }
}
