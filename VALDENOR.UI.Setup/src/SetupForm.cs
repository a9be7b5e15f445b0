/*
 * Keeps one page control at a time in PageBounds and swaps it when a group button is tapped. List
 * groups get a fresh panel of list items, and each item builds its form only when tapped, shows it
 * as a dialog and disposes it afterwards. ClosePage runs before every new page is placed, and
 * again when the form is disposed, so a replaced page is removed and disposed. The Communication
 * list is shown on open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Setup.Communication;
using VALDENOR.UI.Setup.Power;
using VALDENOR.UI.Setup.Service.Calibration.Pressure;
using VALDENOR.UI.Setup.Service.Maintenance;
using VALDENOR.UI.Setup.Service.Update;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Setup
{
    /// <summary>
    /// 设置主菜单（主菜单的设置键打开）：左列是设置组按钮（通讯、服务、电源管理、信息），所选组的
    /// 画面列在右侧页区 (120,180, 680x460)，轻触一项打开它；ucSetupPanel 页（信息）直接显示在页区，
    /// 标题取其 GetTitle。返回键先交给当前页的 Back，页不处理时关闭设置。服务画面以用户的校准角色打开。
    /// </summary>
    public class SetupForm : ucForm
    {
        /// <summary>
        /// Lets each list item hold how to build its form rather than a built form, so no setting
        /// screen exists until its item is tapped.
        /// </summary>
        private delegate Form FormFactory();

        private const int ItemHeight = 50;
        /// <summary>
        /// Also sizes the group buttons: width 120 comes from Left and height from 460 / 4 = 115.
        /// This gives tops of 180, 295, 410 and 525, so the four buttons fill the column beside the
        /// page area.
        /// </summary>
        private static readonly Rectangle PageBounds = new Rectangle(120, 180, 680, 460);

        private ucTitleBar titleBar;
        private ucButton[] btnGroups;
        private ucMainMenuBar _menuBar;
        private Control _page;
        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        public SetupForm()
        {
            InitializeComponent();
            SuspendLayout();
            titleBar.Style = TitleBarStyle.Text;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            btnGroups = new ucButton[]
            {
                NewGroupButton(0, ImagesManager.Setup.MainBtn_Communication, ShowCommunication),
                NewGroupButton(1, ImagesManager.Setup.MainBtn_Service, ShowService),
                NewGroupButton(2, ImagesManager.Setup.MainBtn_PowerManager, ShowPowerManager),
                NewGroupButton(3, ImagesManager.Setup.MainBtn_Info, ShowInformation)
            };
            _menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            _menuBar.OnbtnMenuTapped = btnMenu;
            _menuBar.Parent = this;
            // A page must be shown at start so the right side is not empty. This also sets an
            // empty title, since a list is not a ucSetupPanel.
            ShowCommunication(this, EventArgs.Empty);
            ResumeLayout(false);
        }

        private ucButton NewGroupButton(int index, Image image, EventHandler tapped)
        {
            ucButton button = new ucButton();
            button.Size = new Size(PageBounds.Left, PageBounds.Height / 4);
            button.Location = new Point(0, PageBounds.Top + index * button.Height);
            button.Image = image;
            button.ActiveImage = image;
            button.TransParent = false;
            button.Tapped += tapped;
            button.Parent = this;
            return button;
        }

        private void ShowCommunication(object sender, EventArgs e)
        {
            ShowList(Item("WLAN_AccessPoints_Title", delegate { return new AccessPointsForm(); }),
                     Item("CloudServices", delegate { return new CloudLinkInfoForm(); }));
        }

        private void ShowService(object sender, EventArgs e)
        {
            // Nine items at 50 pixels each take 450 of the page's 460-pixel height, so a tenth
            // item would no longer fit.
            ShowList(Item("Calibration_Single", delegate { return new SingleCaliForm(CalibrationRole.User); }),
                     Item("Calibration_Multiple", delegate { return new MultiCaliForm(CalibrationRole.User); }),
                     Item("Maintenance_CalibrationRecord", delegate { return new CalibrationRecordMgrForm(CalibrationRole.User); }),
                     Item("Maintenance_Record", delegate { return new RepairRecordMgrForm(CalibrationRole.User); }),
                     Item("PModuleHistory", delegate { return new PModuleHistoryForm(CalibrationRole.User); }),
                     Item("PModuleOverRangeHistory", delegate { return new PMOverRangeForm(CalibrationRole.User); }),
                     Item("AutoZero_Setting", delegate { return new AutoZeroSettingForm(); }),
                     Item("Services_Update", delegate { return new UpdateSettingsForm(); }),
                     Item(StringKeys.Maintenance_More, delegate { return new MoreFuncForm(); }));
        }

        private void ShowPowerManager(object sender, EventArgs e)
        {
            ShowList(Item("Battery_Title", delegate { return new BatteryManagementForm(false); }));
        }

        private void ShowInformation(object sender, EventArgs e)
        {
            ShowPage(new InformationPanel());
        }

        /// <summary>
        /// The using block disposes the form when ShowDialog returns, and the next tap builds a new
        /// one, so each opening starts from a newly built form.
        /// </summary>
        private ucListItem Item(string textKey, FormFactory open)
        {
            ucListItem item = new ucListItem();
            item.HeadText = StringsManager.GetString(textKey);
            item.Size = new Size(550, ItemHeight);
            item.Tapped += delegate
            {
                using (Form form = open())
                {
                    form.ShowDialog();
                }
            };
            return item;
        }

        private void ShowList(params ucListItem[] items)
        {
            ucPanel list = new ucPanel();
            list.BackColor = ThemesManager.Theme.MainScreenBackColor;
            for (int i = 0; i < items.Length; i++)
            {
                // Stacks items from the top of the panel: item 0 at y = 0, item 3 at y = 150.
                items[i].Location = new Point(0, i * ItemHeight);
                items[i].Parent = list;
            }
            ShowPage(list);
        }

        private void ShowPage(Control page)
        {
            // The previous page goes first, so tapping a group again rebuilds its list and never
            // leaves two pages in the page area.
            ClosePage();
            page.Bounds = PageBounds;
            page.Parent = this;
            _page = page;
            ucSetupPanel setupPanel = page as ucSetupPanel;
            titleBar.Title = (setupPanel != null) ? setupPanel.GetTitle() : string.Empty;
        }

        private void ClosePage()
        {
            if (_page == null)
                return;
            ucSetupPanel setupPanel = _page as ucSetupPanel;
            // A ucSetupPanel gets DisposeOnClose before it leaves the form; other pages are only
            // removed and disposed.
            if (setupPanel != null)
                setupPanel.DisposeOnClose();
            Controls.Remove(_page);
            _page.Dispose();
            _page = null;
        }

        private void btnMenu()
        {
            ucSetupPanel setupPanel = _page as ucSetupPanel;
            // A ucSetupPanel page gets the back key first and keeps the form open when Back
            // returns true. For list pages, or when Back returns false, setup closes with Cancel.
            if (setupPanel == null || !setupPanel.Back())
                DialogResult = DialogResult.Cancel;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Closing the page here sends the current page through the same DisposeOnClose and
                // removal steps as a page switch.
                ClosePage();
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Title = "";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "SetupForm";
            ResumeLayout(false);
        }
    }
}
