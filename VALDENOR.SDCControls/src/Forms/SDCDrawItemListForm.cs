using System;
using SDCModule.SDCDrawClass;
using VALDENOR.SDCControls.BaseComponent;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// Shows the entries of a window, dialog or other layout draw object as a paged list, with
    /// the title, Back and menu of the SDC display forms. With isItemTapEnabled false the list
    /// only displays its entries.
    /// </summary>
    public class SDCDrawItemListForm : SDCDrawBaseUpdateDisplayForm
    {
        protected ucSDCDrawBasePageGrid itemList = null;

        public override string Title
        {
            get { return itemList.Title; }
            set { itemList.Title = value; }
        }

        protected SDCDrawItemListForm()
            : this(null, true)
        {
        }

        public SDCDrawItemListForm(SDCDrawBase mainDDItem, bool isItemTapEnabled)
            : base(mainDDItem)
        {
            this.SuspendLayout();
            // The list brings its own title bar and buttons; those of the display form stay hidden.
            lblTitle.Visible = lblDisplay.Visible = btnBack.Visible = btnMenu.Visible = false;
            itemList = new ucSDCDrawBasePageGrid();
            itemList.Parent = this;
            itemList.OnTitleTapped += new EventHandler(lblTitle_Tapped);
            itemList.OnBackTapped += new EventHandler(btnBack_Tapped);
            itemList.OnMenuTapped += new EventHandler(btnMenu_Tapped);
            if (!isItemTapEnabled)
            {
                itemList.OnItemClicked = null;
            }
            this.ResumeLayout(false);
        }

        /// <summary>
        /// False when the draw object is missing or has no entry to show.
        /// </summary>
        public override bool InitialForm()
        {
            if (!base.InitialForm())
            {
                return false;
            }
            itemList.RemoveAllItems();
            itemList.ParentNodeData = mainDrawData;
            return itemList.GenerateSubItemList();
        }

        /// <summary>
        /// Rebuilds the list whenever the engine rebuilds the layout, while the form is open.
        /// </summary>
        public void RegisterRebuildEvent()
        {
            SDCDrawLayout layout = mainDrawData as SDCDrawLayout;
            if (layout != null)
            {
                layout.SDCContainerRebuildEvent -= new SDCContainerRebuildEventHandler(RebuildList);
                layout.SDCContainerRebuildEvent += new SDCContainerRebuildEventHandler(RebuildList);
            }
        }

        public void UnRegisterRebuildEvent()
        {
            SDCDrawLayout layout = mainDrawData as SDCDrawLayout;
            if (layout != null)
            {
                layout.SDCContainerRebuildEvent -= new SDCContainerRebuildEventHandler(RebuildList);
            }
        }

        protected void RebuildList(int symbolID)
        {
            if (IsDisposed)
            {
                return;
            }
            // Rebuilds come from the engine's thread; the list is rebuilt on the UI thread.
            this.Invoke(new MethodInvoker(delegate()
            {
                itemList.RemoveAllItems();
                itemList.GenerateSubItemList();
                itemList.Refresh();
            }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnRegisterRebuildEvent();
            }
            base.Dispose(disposing);
        }
    }
}
