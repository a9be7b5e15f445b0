using System;
using System.Collections.Generic;
using SDCModule;
using SDCModule.SDCDrawClass;
using VALDENOR.Resources;
using VALDENOR.SDCControls.BaseComponent;
using VALDENOR.SDCControls.DrawBaseListItem;
using VALDENOR.UI.Components;

namespace VALDENOR.SDCControls.Forms
{
    /// <summary>
    /// The SDC root screen: the device description's root menus as a list. Tapping a menu shows
    /// its entries and Back steps back to the menu it was opened from; Back on the root menus
    /// closes the screen. While it runs, the engine is asked to publish the shown values every
    /// updatePeriod milliseconds.
    /// </summary>
    public class SDCMainForm : SDCBaseForm
    {
        private static SDCMainForm instance = null;

        /// <summary>
        /// True while the SDC screens are shown.
        /// </summary>
        public static bool IsShowingSDC = false;

        /// <summary>
        /// The main form, made anew when there is none or the last one was disposed.
        /// </summary>
        public static SDCMainForm SDCMainFormInstance
        {
            get
            {
                if (instance == null || instance.IsDisposed)
                {
                    instance = new SDCMainForm();
                }
                return instance;
            }
        }

        /// <summary>
        /// The main form while it runs; null otherwise.
        /// </summary>
        public static SDCMainForm SDCMainFormInstanceRunTime
        {
            get { return (instance != null && !instance.IsDisposed && instance.IsRunning) ? instance : null; }
        }

        public int updatePeriod = 500;

        public bool IsRunning { get; set; }

        protected ucSDCDrawBasePageGrid menuList;
        protected SDCDrawMainMenu mainMenu = null;
        protected SDCDrawBase currentMenu = null;
        /// <summary>
        /// The menus the shown one was opened from, nearest last.
        /// </summary>
        protected Stack<SDCDrawBase> menuHistory = new Stack<SDCDrawBase>();
        protected System.Windows.Forms.Timer publishTimer;

        public override string Title
        {
            get { return menuList.Title; }
            set { menuList.Title = value; }
        }

        protected SDCMainForm()
        {
            this.SuspendLayout();
            menuList = new ucSDCDrawBasePageGrid();
            menuList.Parent = this;
            menuList.OnItemClicked = MenuList_OnItemClicked;
            menuList.OnTitleTapped += delegate(object sender, EventArgs e) { TitleBarTapped(this); };
            menuList.OnBackTapped += delegate(object sender, EventArgs e) { StepBack(); };
            menuList.OnMenuTapped += new EventHandler(MenuList_OnMenuTapped);
            publishTimer = new System.Windows.Forms.Timer();
            publishTimer.Tick += new EventHandler(PublishTimer_Tick);
            this.ResumeLayout(false);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            IsRunning = true;
            IsShowingSDC = true;
            ShowRootMenus();
            publishTimer.Interval = updatePeriod > 0 ? updatePeriod : 500;
            publishTimer.Enabled = true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            publishTimer.Enabled = false;
            IsRunning = false;
            base.OnClosing(e);
        }

        /// <summary>
        /// Builds the root menus from the device description and shows them.
        /// </summary>
        public void ShowRootMenus()
        {
            if (mainMenu != null)
            {
                mainMenu.Dispose();
            }
            menuHistory.Clear();
            mainMenu = new SDCDrawMainMenu(null);
            mainMenu.AddMenus();
            ShowMenu(mainMenu);
        }

        /// <summary>
        /// Shows the entries of a menu, remembering the shown one to step back to.
        /// </summary>
        public void EnterMenu(SDCDrawBase menu)
        {
            if (menu == null || menu.IsDisposed)
            {
                return;
            }
            if (menu.DrawList.Count == 0)
            {
                menu.FillSelf(menu.SymbolID, new menuHist(menuItemDrawingStyles.mds_menu), IntPtr.Zero);
            }
            if (currentMenu != null)
            {
                menuHistory.Push(currentMenu);
            }
            ShowMenu(menu);
        }

        /// <summary>
        /// Shows the menu the current one was opened from. On the root menus there is none: the
        /// screen closes and false is returned.
        /// </summary>
        public bool StepBack()
        {
            if (menuHistory.Count == 0)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                return false;
            }
            ShowMenu(menuHistory.Pop());
            return true;
        }

        /// <summary>
        /// Hands an engine notification on to the shown entries: the changed item (or every
        /// item for 0) updates its value.
        /// </summary>
        public void NotifyUIUpdate(uint messageID, uint changedItem)
        {
            if (currentMenu == null || currentMenu.IsDisposed || messageID == (uint)ValueChangeType.CHANGE_PopMessage)
            {
                return;
            }
            int symbolID = changedItem == 0 ? -1 : (int)changedItem;
            foreach (SDCDrawBase item in currentMenu.DrawList)
            {
                if (symbolID == -1 || item.SymbolID == changedItem)
                {
                    item.Update(UpdateType.UPDATE_ONE_VALUE, symbolID);
                }
            }
        }

        /// <summary>
        /// The topmost SDC form that is open.
        /// </summary>
        public VALDENOR.Windows.Forms.ucForm GetLastForm()
        {
            return VALDENOR.Windows.Forms.ucFormManager.GetSDCLastForm();
        }

        protected void ShowMenu(SDCDrawBase menu)
        {
            currentMenu = menu;
            menuList.RemoveAllItems();
            menuList.ParentNodeData = menu;
            menuList.GenerateSubItemList();
            menuList.SetCurrentPage(0);
            if (menu == mainMenu)
            {
                string deviceName = SDCModule.SDCModule.SDCInstance.GetDeviceName();
                Title = string.IsNullOrEmpty(deviceName) ? SDCControlResourceManager.GetString("SDC_HART_Setup") : deviceName;
            }
            else
            {
                Title = menu.GetLabel();
            }
            menuList.Refresh();
        }

        private void MenuList_OnItemClicked(SDCDrawBaseListItem item)
        {
            if (item == null || !item.Enabled || item.ddDrawData == null || item.ddDrawData.IsDisposed)
            {
                return;
            }
            // Menus open in place; every other entry handles the tap itself.
            if (item.ddDrawData.DisplayType == menuItemDrawingStyles.mds_menu)
            {
                EnterMenu(item.ddDrawData);
            }
            else
            {
                item.SDCListItem_Tapped(null, null);
            }
        }

        private void MenuList_OnMenuTapped(object sender, EventArgs e)
        {
            List<PopMenuItem> popList = new List<PopMenuItem>()
            {
                new PopMenuItem("Menu_HART_CommStatus", ImagesManager.Control.Menu.SDC_CommStatus, (int)FunctionCode.CommStatus),
                new PopMenuItem("Menu_HART_DeviceStatus", ImagesManager.Control.Menu.SDC_DeviceStatus, (int)FunctionCode.DeviceStatus),
                new PopMenuItem("Menu_HART_RefValue", ImagesManager.Control.Menu.SDC_Ref, (int)FunctionCode.StandardSource),
            };
            MenuForm.Entity.Initial(popList);
            MenuForm.Entity.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    switch ((entity as MenuForm).FuncCode)
                    {
                        case (int)FunctionCode.CommStatus:
                            CommStatusTapped();
                            break;
                        case (int)FunctionCode.DeviceStatus:
                            DeviceStatusTapped();
                            break;
                        case (int)FunctionCode.StandardSource:
                            StandardSourceTapped();
                            break;
                    }
                }
            };
            MenuForm.Entity.Show();
        }

        private void PublishTimer_Tick(object sender, EventArgs e)
        {
            if (IsRunning && currentMenu != null && !currentMenu.IsDisposed)
            {
                currentMenu.StaleDynamics();
                SDCModule.SDCModule.SDCInstance.Publish((uint)updatePeriod);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                publishTimer.Dispose();
                menuList.ParentNodeData = null;
                if (mainMenu != null)
                {
                    mainMenu.Dispose();
                    mainMenu = null;
                }
                currentMenu = null;
                menuHistory.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
