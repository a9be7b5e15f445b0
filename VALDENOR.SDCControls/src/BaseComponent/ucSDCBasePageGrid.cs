using System;
using System.Collections.Generic;
using System.Drawing;
using VALDENOR.Resources;
using VALDENOR.SDCControls.Forms;
using VALDENOR.Windows.Controls;

namespace VALDENOR.SDCControls.BaseComponent
{
    /// <summary>
    /// Full-screen paged list of SDC entries: the title bar on top, the entries in one column of
    /// rows, and the Back and menu buttons at the bottom, laid out as the SDC display forms are.
    /// SDCItemList holds the entries; an entry's Index is its position in it, and a change
    /// reported by an entry repaints the list.
    /// </summary>
    public class ucSDCBasePageGrid<T> : ucPageGrid<T> where T : SDCListItemData
    {
        protected ucLabel lblTitle = null;
        protected ucIconButton btnBack = null;
        protected ucIconButton btnMenu = null;

        public event EventHandler OnTitleTapped;
        public event EventHandler OnBackTapped;
        public event EventHandler OnMenuTapped;

        public List<T> SDCItemList { get; protected set; }

        public string Title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        public ucSDCBasePageGrid()
        {
            SDCItemList = new List<T>();

            this.SuspendLayout();
            this.Location = new Point(0, 0);
            this.Size = new Size(800, 800);
            // The rows fill the band between the title bar and the bottom buttons.
            this.TopMargin = 142;
            this.BottomMargin = 142;
            this.RowCount = 5;
            this.ColumnCount = 1;
            this.GetPageData = GetItemsOfPage;

            lblTitle = new ucLabel();
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(800, 136);
            lblTitle.Transparent = false;
            lblTitle.Font = new Font("Arial", 24.0f, FontStyle.Bold);
            lblTitle.IsDrawParentBackGround = true;
            lblTitle.ParentImage = ImagesManager.MainScreen.Top;
            lblTitle.TextRect = new Rectangle(0, 30, 800, 106);
            lblTitle.Parent = this;
            lblTitle.Tapped += delegate(object sender, EventArgs e) { if (OnTitleTapped != null) OnTitleTapped(this, e); };

            btnBack = new ucIconButton();
            btnBack.Location = new Point(0, 664);
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnBack.Parent = this;
            btnBack.Tapped += delegate(object sender, EventArgs e) { if (OnBackTapped != null) OnBackTapped(this, e); };

            btnMenu = new ucIconButton();
            btnMenu.Location = new Point(405, 664);
            btnMenu.Size = new Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            btnMenu.Parent = this;
            btnMenu.Tapped += delegate(object sender, EventArgs e) { if (OnMenuTapped != null) OnMenuTapped(this, e); };

            this.ResumeLayout(false);
        }

        public void SetMenuImage(Image image)
        {
            btnMenu.Image = image;
        }

        /// <summary>
        /// Appends the entry at the end; false for null.
        /// </summary>
        public virtual bool AddItem(T item)
        {
            if (item == null)
            {
                return false;
            }
            item.Index = SDCItemList.Count;
            SDCItemList.Add(item);
            item.OnUpdateListItem += RefreshItem;
            TotalItemCount = SDCItemList.Count;
            return true;
        }

        /// <summary>
        /// Removes the entry and renumbers the ones after it. Returns the position it had, or -1
        /// when it was not in the list.
        /// </summary>
        public virtual int RemoveItem(T item)
        {
            int index = SDCItemList.IndexOf(item);
            if (index < 0)
            {
                return -1;
            }
            item.OnUpdateListItem -= RefreshItem;
            SDCItemList.RemoveAt(index);
            for (int i = index; i < SDCItemList.Count; i++)
            {
                SDCItemList[i].Index = i;
            }
            TotalItemCount = SDCItemList.Count;
            return index;
        }

        /// <summary>
        /// Removes every entry through RemoveItem, last first.
        /// </summary>
        public virtual void RemoveAllItems()
        {
            while (SDCItemList.Count > 0)
            {
                RemoveItem(SDCItemList[SDCItemList.Count - 1]);
            }
            TotalItemCount = 0;
        }

        protected List<T> GetItemsOfPage(int pageIndex)
        {
            int first = pageIndex * ItemsPerPage;
            if (first < 0 || first >= SDCItemList.Count)
            {
                return new List<T>();
            }
            return SDCItemList.GetRange(first, Math.Min(ItemsPerPage, SDCItemList.Count - first));
        }

        private void RefreshItem(int listItemIndex)
        {
            if (!IsDisposed && listItemIndex / ItemsPerPage == CurrentPageIndex)
            {
                Invalidate();
            }
        }
    }
}
