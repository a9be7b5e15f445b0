/*
 * Base form for creating a quick-test device: a title bar, back and confirm buttons along the
 * bottom, and a scrolling panel pnl where derived forms place their setting rows. Derived forms
 * call EditRange to open a range editor, and the confirmed range comes back through the
 * overridable RangeRefresh. Confirming calls the overridable NewAndEdit and sets DialogResult to
 * OK only when it returns true, after which RefTask holds the new task. GetInputRange and
 * GetOutputRange turn saved CreationSettings into TRange values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Documenting;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;

namespace VALDENOR.UI.QuickTest.Creation
{
    /// <summary>
    /// 快速测试新建设备窗体的基类：标题栏、返回/确定按钮与放置设置项的面板 pnl。
    /// 确定时调用子类的 NewAndEdit，成功则以 OK 关闭，RefTask 为新建的任务。
    /// </summary>
    public class DeviceInfoForm : ucForm
    {
        protected ucTitleBar titleBar;
        protected ucIconButton btnMenu;
        protected ucIconButton btnBack;
        protected ucPanel pnl;
        /// <summary>
        /// The background is painted across the whole client area in OnPaint; the field is
        /// protected, so a derived form can replace the image.
        /// </summary>
        protected Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The pressure limits are in kPa. EditRange and the unit picker convert them into the
        /// range's current unit before passing them to the editor.
        /// </summary>
        private double lowLimit = -100;
        private double highLimit = 1e6;

        /// <summary>
        /// Only builds the controls; the public constructor then styles them, so
        /// InitializeComponent has to run first.
        /// </summary>
        protected DeviceInfoForm()
        {
            InitializeComponent();
        }

        public DeviceInfoForm(string title)
            : this()
        {
            SuspendLayout();
            titleBar.Title = title;
            titleBar.Style = TitleBarStyle.OnlyCloseButton;
            titleBar.Tapped += new EventHandler(titleBar_Tapped);
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // Each icon sits inside its 395-wide button: near the right edge of the back button (x
            // 290) and near the left edge of the confirm button (x 65), so both icons end up near
            // the middle of the 800-wide form.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            btnMenu.Image = ImagesManager.General.Ok;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            pnl.IsArcScrollBar = true;
            ResumeLayout(false);
        }

        /// <summary>
        /// 新建的任务，NewAndEdit 成功后有效
        /// </summary>
        public TTask RefTask { get; protected set; }

        /// <summary>
        /// 由保存的设置得到输入量程；单位编号未知时用 defaultUnit
        /// </summary>
        public TRange GetInputRange(CreationSettings settings, Unit defaultUnit)
        {
            Unit unit = Units.GetUnitById(settings.InputUnitId) ?? defaultUnit;
            // The limits are set to the full double range, so the returned range imposes no bounds
            // of its own; the name and trailing text are empty.
            return new TRange(string.Empty, settings.InputDigits, settings.InputLRV, settings.InputURV, double.MinValue, double.MaxValue, unit, string.Empty);
        }

        public TRange GetOutputRange(CreationSettings settings, Unit defaultUnit)
        {
            Unit unit = Units.GetUnitById(settings.OutputUnitId) ?? defaultUnit;
            return new TRange(string.Empty, settings.OutputDigits, settings.OutputLRV, settings.OutputURV, double.MinValue, double.MaxValue, unit, string.Empty);
        }

        /// <summary>
        /// 编辑量程，确认后交给 RangeRefresh。电量量程限于 ±30 且不可换单位；压力量程限于
        /// -100 kPa~1e6 kPa（换算到当前单位），可换压力单位。checkLimits 为 true 时输入值须在限值内。
        /// </summary>
        protected void EditRange(TRange range, bool checkLimits = false)
        {
            string title = StringsManager.GetString("Range");
            RangeEditForm boxRange;
            // Electric ranges get fixed limits of -30 to 30 and a null unit handler. Any other
            // unit is treated as a pressure unit and converted from kPa.
            if (range.Unit is ElectricUnit)
            {
                boxRange = new RangeEditForm(title, range.LRV, range.URV, range.Decimals, -30, 30, checkLimits, true, range.Unit, null);
            }
            else
            {
                // Example: with range unit bar and 3 decimals, -100 kPa gives pmin -1 and 1e6 kPa
                // gives pmax 10000; in kPa itself, pmax is capped from 1e6 to 999999.
                double pmin = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, range.Unit), range.Decimals);
                double pmax = Math.Min(Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, range.Unit), range.Decimals), 999999);
                boxRange = new RangeEditForm(title, range.LRV, range.URV, range.Decimals, pmin, pmax, checkLimits, true, range.Unit, RangeBox_UnitHandle);
            }
            boxRange.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    RangeEditForm box = entity as RangeEditForm;
                    // The new range keeps the old name and digits but takes its bounds and unit
                    // from the editor, with limits reset to the full double range.
                    RangeRefresh(new TRange(range.Name, range.Digits, box.Lower, box.Upper, double.MinValue, double.MaxValue, box.Unit, string.Empty));
                }
            };
            boxRange.Show();
        }

        private void RangeBox_UnitHandle(RangeEditForm rangeBox, Unit unit)
        {
            ucUnitHalfForm form = new ucUnitHalfForm(unit);
            form.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    Unit nu = (entity as ucUnitHalfForm).SelectUnit;
                    // The limits are recomputed for the newly picked unit using the editor's
                    // current decimals, so the allowed span follows the unit change.
                    double pmax = Math.Min(Math.Round(Unit.Convert(highLimit, PressureUnit.kPa, nu), rangeBox.Decimals), 999999);
                    double pmin = Math.Round(Unit.Convert(lowLimit, PressureUnit.kPa, nu), rangeBox.Decimals);
                    rangeBox.SetPressureUnit(nu, pmin, pmax);
                }
            };
            form.Show();
        }

        /// <summary>
        /// Receives the confirmed range from EditRange. The base ignores it, so a form that edits
        /// ranges must override it to keep the result.
        /// </summary>
        protected virtual void RangeRefresh(TRange newRange)
        {
        }

        /// <summary>
        /// 由各设备窗体新建任务；返回 false 时窗体保持打开
        /// </summary>
        protected virtual bool NewAndEdit()
        {
            // The base has nothing to create, so confirming a plain DeviceInfoForm never sets OK.
            return false;
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Back reports Cancel without calling NewAndEdit, so nothing is created or saved.
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // When NewAndEdit returns false, DialogResult stays unset and the form remains open
            // for the user to correct the input.
            if (NewAndEdit())
                DialogResult = DialogResult.OK;
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Forwards to the static control-center callback only when one is registered.
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            // ArcForm.Entity.DrawAllBmp runs after the background on every paint.
            ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed 800x800 layout: the title bar at the top, the 675x500 panel at (125,150), and two
        /// 395x136 buttons side by side from y 664.
        /// </summary>
        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            btnMenu = new ucIconButton();
            btnBack = new ucIconButton();
            pnl = new ucPanel();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.Title = "";
            btnMenu.Location = new Point(405, 664);
            btnMenu.Name = "btnMenu";
            btnMenu.Size = new Size(395, 136);
            btnMenu.TransParent = false;
            btnMenu.Tapped += new EventHandler(btnMenu_Tapped);
            btnBack.Location = new Point(0, 664);
            btnBack.Name = "btnBack";
            btnBack.Size = new Size(395, 136);
            btnBack.TransParent = false;
            btnBack.Tapped += new EventHandler(btnBack_Tapped);
            pnl.AutoScroll = true;
            pnl.IsArcScrollBar = false;
            pnl.Location = new Point(125, 150);
            pnl.Name = "pnl";
            pnl.Size = new Size(675, 500);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 800);
            Controls.Add(pnl);
            Controls.Add(btnMenu);
            Controls.Add(btnBack);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "DeviceInfoForm";
            Text = "DeviceInfoForm";
            ResumeLayout(false);
        }
    }
}
