/*
 * Runs the saved task search and pages through its hits. The constructor turns
 * TaskSearchSettings.SearchSettings into a SearchCondition and counts the matches once; that count
 * goes into the title and into the grid's TotalItemCount. The grid then calls back for each page
 * (GetPageData), for drawing each item (DrawItem) and for taps (item_Click), which opens the task
 * in view mode. Back ends the form with Cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting;
using VALDENOR.Documenting.DataAccess;
using VALDENOR.Documenting.DataInterface;
using VALDENOR.Documenting.Search;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Documenting.Creation;
using VALDENOR.UI.Documenting.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Search
{
    /// <summary>
    /// 搜索结果：按保存的搜索设置 (TaskSearchSettings.SearchSettings) 查找任务，分页列出，
    /// 点击任务打开其查看窗体。
    /// </summary>
    public class SearchResultForm : ucForm
    {
        private ucTitleBar titleBar;
        private ucIconButton btnBack;
        private ucPageGrid<DITTaskHeader> _pnlList;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private SearchCondition _condition;
        private int _count;

        public SearchResultForm()
        {
            TaskSearchSettings settings = TaskSearchSettings.SearchSettings;
            // Keywords are split as the settings form splits them; blank ones are dropped.
            List<string> keys = new List<string>();
            // Example: "pump, valve  " is trimmed at the end and split on spaces and commas into
            // "pump", "" and "valve". The blank one drops out, leaving two keywords. A null
            // SearchKey yields none.
            foreach (string key in (settings.SearchKey ?? string.Empty).TrimEnd().Split(' ', ','))
                if (key.Trim() != string.Empty)
                    keys.Add(key.Trim());
            _condition = new SearchCondition(keys.ToArray(), settings.IsCategoryEnable, settings.Category,
                settings.IsExecute, settings.IsExtcuteEnable, settings.CreationDateTime, settings.UpdateTime);
            // Counted once here, so neither the title nor the grid's total changes while the form
            // stays open.
            _count = InstrumentTableManager.GetSearchCount(_condition);

            SuspendLayout();
            titleBar = new ucTitleBar();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = string.Format("{0} ({1})", StringsManager.GetString("Task_SearchSettings"), _count);
            titleBar.Parent = this;

            _pnlList = new ucPageGrid<DITTaskHeader>();
            // The list spans y 144–624 as a 5-row, 2-column grid, and Back fills y 664–800 across
            // the full width.
            _pnlList.Location = new Point(125, 144);
            _pnlList.Size = new Size(550, 480);
            _pnlList.RowCount = 5;
            _pnlList.ColumnCount = 2;
            _pnlList.TopMargin = 6;
            _pnlList.HorizonGap = 4;
            _pnlList.VerticalGap = 6;
            _pnlList.IsRoundItem = true;
            _pnlList.OnItemClicked = new ucGenericPageGrid<DITTaskHeader, DITTaskHeader>.OnItemClickedHandler(item_Click);
            _pnlList.GetPageData = new ucGenericPageGrid<DITTaskHeader, DITTaskHeader>.GetPageDataHandler(GetPageData);
            _pnlList.OnDrawItem = new ucGenericPageGrid<DITTaskHeader, DITTaskHeader>.OnDrawItemHandler(DrawItem);
            _pnlList.TotalItemCount = _count;
            _pnlList.Parent = this;

            btnBack = new ucIconButton();
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(800, 136);
            btnBack.Image = ImagesManager.General.Back;
            btnBack.Tapped += delegate(object sender, EventArgs e) { DialogResult = DialogResult.Cancel; };
            btnBack.Parent = this;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.None;
            Name = "SearchResultForm";
            Text = "SearchResultForm";
            ResumeLayout(false);
        }

        private List<DITTaskHeader> GetPageData(int pageIndex)
        {
            // Pages are fetched by offset: with ItemsPerPage at 10, page 2 asks Search for items
            // 20 to 29.
            return InstrumentTableManager.Search(_condition, pageIndex * _pnlList.ItemsPerPage, _pnlList.ItemsPerPage);
        }

        private void DrawItem(Graphics g, DITTaskHeader obj, Rectangle itemRect, Font textFont, Brush textBrush)
        {
            // Each cell is split in two, with the name in the top half and the creation time in
            // the bottom half. Both start 45 px in, leaving room for the 40-wide category icon.
            // With an 80 px cell, half is 40.
            int half = itemRect.Height / 2;
            Image smallImage = DocumentHelper.GetInstrumentSmallImageByCategory(obj.ItemCategory);
            if (smallImage != null)
                GraphicsHelper.DrawImageWithDefaultColorKey(g, smallImage, new Rectangle(itemRect.Left, itemRect.Top + 2, 40, smallImage.Height), Alignment.Left);
            // The 18 pt font is created and disposed on every draw, while the time line uses the
            // grid's textFont.
            using (Font font18 = new Font("Arial", 18f, FontStyle.Regular))
                g.DrawString(obj.ItemName, font18, textBrush, new Rectangle(itemRect.Left + 45, itemRect.Top, itemRect.Width - 45, half), ucGenericPageList<string, string>.MiddleLeftFormat);
            g.DrawString(DateTimeEx.ToDateTimeString(obj.ItemCreationTime, " "), textFont, textBrush, new Rectangle(itemRect.Left + 45, itemRect.Top + half, 180, half), ucGenericPageList<string, string>.MiddleLeftFormat);
        }

        private void item_Click(DITTaskHeader info)
        {
            // The task is loaded fresh by ItemID and shown in CreationMode.VIEW for its GroupID.
            // The form is disposed when the dialog returns.
            TTask task = new TTask(InstrumentTableManager.Load(info.ItemID));
            using (InstrumentInfoForm form = CategoryForm.CreateCreationForm(task, CreationMode.VIEW, info.GroupID))
                form.ShowDialog();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
