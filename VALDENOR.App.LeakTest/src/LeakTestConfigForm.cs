/*
 * Collects the settings for a new leak test and starts it. The constructor builds six stacked
 * 80-pixel rows on the scrolling panel and fills them from LeakTestConfig and IPM.Entity. Tapping
 * a row opens a modeless editor, and its ModalessFormResult callback writes the private field and
 * the row's tail text only when the editor reports success. The OK button saves the times, unit
 * and pressure type, runs LeakTestRunningForm modally with the collected values, and then decides
 * whether this form closes. The Back button cancels without saving anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.OS;
using SelreFen.Application.Core;

using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;

using VALDENOR.Module;
using VALDENOR.Module.Pressure;

using VALDENOR.Resources;
using VALDENOR.Windows.Helper;

namespace VALDENOR.App.LeakTest
{
    public class LeakTestConfigForm : ucForm
    {
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucPanel pnl;
        private VALDENOR.Windows.Controls.ucIconButton btnMenu;
        private VALDENOR.Windows.Controls.ucIconButton btnBack;

        /// <summary>
        /// These are working copies edited by the rows; nothing is written back until the OK button
        /// is tapped.
        /// </summary>
        private string _name;
        private string _operator;
        private int _waitTimeSeconds;
        private int _testTimeSeconds;

        private PressureUnit _unit;
        private PressureType _pType;

        private Image _background = ImagesManager.MainScreen.BackGround;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The rows are created in the constructor rather than in InitializeComponent, at y offsets
        /// 0 to 400 in steps of 80.
        /// </summary>
        private ucListItem liName = null;
        private ucListItem liOperator = null;
        private ucListItem liWaitTime = null;
        private ucListItem liTestTime = null;
        private ucListItem liPUnit = null;
        private ucListOptionsItem liPType = null;
        public LeakTestConfigForm()
        {
            InitializeComponent();
            // Resource
            this.SuspendLayout();
            titleBar.Title = StringsManager.GetString("NewLeak");
            titleBar.Style = TitleBarStyle.UnloadFile;
            titleBar.Tapped += titleBar_Tapped;
            pnl.BackColor = ThemesManager.Theme.MainScreenBackColor;
            pnl.Image = ImagesManager.MainScreen.TaskNewPanelBack;
            pnl.IsArcScrollBar = true;

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // ImageRec places the icon inside the button's 395x136 area.
            btnBack.ImageRec = new System.Drawing.Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.Ok;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new System.Drawing.Rectangle(65, 35, 40, 40);

            #region 界面显示
            liName = new ucListItem();
            liName.ItemStyle = ListItemStyle.Long;
            liName.Size = new System.Drawing.Size(550, 80);
            liName.Location = new Point(0, 0);
            // The asterisk prefix marks the name row. Unlike the other rows, its head text is set
            // directly rather than through a localizable keyword.
            liName.HeadText = string.Format("*{0}", StringsManager.GetString("Name"));
            liName.Parent = pnl;
            liName.Tapped += liName_Tapped;

            liOperator = new ucListItem();
            liOperator.ItemStyle = ListItemStyle.Long;
            liOperator.Size = new System.Drawing.Size(550, 80);
            liOperator.Location = new Point(0, 80);
            liOperator.LocalizableHeadTextKeyword = "Operator";
            liOperator.Parent = pnl;
            liOperator.Tapped += liOperator_Tapped;

            liWaitTime = new ucListItem();
            liWaitTime.ItemStyle = ListItemStyle.Long;
            liWaitTime.Size = new System.Drawing.Size(550, 80);
            liWaitTime.Location = new Point(0, 160);
            liWaitTime.LocalizableHeadTextKeyword = "LeakTest_WaitTime";
            liWaitTime.Parent = pnl;
            liWaitTime.Tapped += liWaitTime_Tapped;

            liTestTime = new ucListItem();
            liTestTime.ItemStyle = ListItemStyle.Long;
            liTestTime.Size = new System.Drawing.Size(550, 80);
            liTestTime.Location = new Point(0, 240);
            liTestTime.LocalizableHeadTextKeyword = "LeakTest_TestTime";
            liTestTime.Parent = pnl;
            liTestTime.Tapped += liTestTime_Tapped;

            liPUnit = new ucListItem();
            liPUnit.ItemStyle = ListItemStyle.Long;
            liPUnit.Size = new System.Drawing.Size(550, 80);
            liPUnit.Location = new Point(0, 320);
            liPUnit.LocalizableHeadTextKeyword = "Model_PressureUnit";
            liPUnit.Parent = pnl;
            liPUnit.Tapped += liPUnit_Tapped;

            liPType = new ucListOptionsItem();
            liPType.Size = new System.Drawing.Size(550, 80);
            liPType.Location = new Point(0, 400);
            liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // Option index 0 is gauge and 1 is absolute; the same mapping is used when the
            // selection is read back.
            liPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute" };
            liPType.Parent = pnl;
            liPType.OnOptionsSelectedChanged += liPType_OnOptionsSelectedChanged;
            #endregion

            // The name starts as "test" and _operator is left null, so a test started without
            // editing the operator passes null.
            this._name = "test";
            this._waitTimeSeconds = LeakTestConfig.WaitTimeSeconds;
            this._testTimeSeconds = LeakTestConfig.TestTimeSeconds;
            _unit = IPM.Entity.PUnit;
            _pType = IPM.Entity.PType;
            liName.TailText = _name;
            liWaitTime.TailText = VALDENOR.Core.Helper.GetTimeStr(_waitTimeSeconds);
            liTestTime.TailText = VALDENOR.Core.Helper.GetTimeStr(_testTimeSeconds);
            liPUnit.TailText = _unit.Name;
            // On devices that cannot switch pressure type, the row is hidden and _pType keeps the
            // device's value, which the OK button then leaves untouched.
            if (IPM.Entity.IsSupportPressureTypeChange)
                liPType.SelectedIndex = _pType == PressureType.Absolute ? 1 : 0;
            else 
                liPType.Visible = false;

            this.ResumeLayout(false);
        }

        private void liName_Tapped(object sender, EventArgs e)
        {
            // The keypad is modeless, so its result arrives later through the callback, capped at
            // 20 characters. The operator keypad sets IsEmptyable and this one does not.
            KeypadBox kb = new KeypadBox(true, false);
            kb.Title = StringsManager.GetString("Name");
            kb.PadText = liName.TailText;
            kb.MaxLength = 20;
            kb.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _name = (entity as KeypadBox).PadText;
                    liName.TailText = _name;
                }
            };

            kb.Show();
        }

        private void liOperator_Tapped(object sender, EventArgs e)
        {
            KeypadBox kb = new KeypadBox(true, false);
            kb.Title = liOperator.HeadText;
            kb.PadText = liOperator.TailText;
            kb.MaxLength = 20;
            kb.IsEmptyable = true;
            kb.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _operator = (entity as KeypadBox).PadText;
                    liOperator.TailText = _operator;
                }
            };

            kb.Show();
        }

        private void liWaitTime_Tapped(object sender, EventArgs e)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(_waitTimeSeconds);
            TimeSpanEditForm timeSpanEditForm = new TimeSpanEditForm(liWaitTime.HeadText, timeSpan);
            timeSpanEditForm.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    // TotalSeconds is cast to int, which drops fractional seconds, so 90.7 seconds
                    // becomes 90.
                    _waitTimeSeconds = (int)(entity as TimeSpanEditForm).TimeSpan.TotalSeconds;
                    liWaitTime.TailText = VALDENOR.Core.Helper.GetTimeStr(_waitTimeSeconds);
                }
            };

            timeSpanEditForm.Show();
        }

        private void liTestTime_Tapped(object sender, EventArgs e)
        {
            TimeSpan timeSpan = TimeSpan.FromSeconds(_testTimeSeconds);
            TimeSpanEditForm timeSpanEditForm = new TimeSpanEditForm(liTestTime.HeadText, timeSpan);
            timeSpanEditForm.ModalessFormResult = delegate (object entity, bool result)
            {
                if (result)
                {
                    _testTimeSeconds = (int)(entity as TimeSpanEditForm).TimeSpan.TotalSeconds;
                    liTestTime.TailText = VALDENOR.Core.Helper.GetTimeStr(_testTimeSeconds);
                }
            };

            timeSpanEditForm.Show();
        }

        private void liPUnit_Tapped(object sender, EventArgs e)
        {
            VALDENOR.UI.Components.ucUnitHalfForm ucUnit = new VALDENOR.UI.Components.ucUnitHalfForm(_unit);
            ucUnit.ModalessFormResult = delegate (object entity, bool result)
            {
                if (result)
                {
                    // SelectUnit is cast to PressureUnit, and the row shows that unit's Name.
                    _unit = (PressureUnit)(entity as VALDENOR.UI.Components.ucUnitHalfForm).SelectUnit;
                    liPUnit.TailText = _unit.Name;
                }
            };
            ucUnit.Show();
        }

        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            // Runs only when the user changes the selection, so _pType otherwise keeps the value
            // loaded in the constructor.
            _pType = liPType.SelectedIndex == 0 ? PressureType.Gauge : PressureType.Absolute;
        }

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Setting DialogResult closes the modal form and returns Cancel to the caller's
            // ShowDialog.
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            //保存参数;
            LeakTestConfig.WaitTimeSeconds = _waitTimeSeconds;
            // The values are saved before the test runs, so they persist whatever the running form
            // returns.
            LeakTestConfig.TestTimeSeconds = _testTimeSeconds;
            if (IPM.Entity.IsSupportPressureTypeChange)
                IPM.Entity.PType = _pType;
            IPM.Entity.PUnit = _unit;

            DialogResult dResult = DialogResult.None;
            using (LeakTestRunningForm f = new LeakTestRunningForm(_name, _operator, _waitTimeSeconds, _testTimeSeconds))
            {
                dResult = f.ShowDialog();
            }
            // With data storage on, this form always closes after a run. Otherwise it closes only
            // when the running form returned Cancel; any other result keeps it open with the same
            // values for another run.
            if (LeakTestApp.IsDataStorageEnable)
            {
                DialogResult = DialogResult.OK;
            }
            else
            {
                if (dResult == DialogResult.Cancel)
                    DialogResult = DialogResult.OK;
            }
        }

        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.pnl = new VALDENOR.Windows.Controls.ucPanel();
            this.btnMenu = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnBack = new VALDENOR.Windows.Controls.ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // pnl
            // 
            this.pnl.IsArcScrollBar = false;
            this.pnl.Location = new System.Drawing.Point(125, 150);
            this.pnl.Name = "pnl";
            this.pnl.Size = new System.Drawing.Size(675, 500);
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new System.Drawing.Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new System.Drawing.Size(395, 136);
            this.btnMenu.TabIndex = 10;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new System.EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new System.Drawing.Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(395, 136);
            this.btnBack.TabIndex = 9;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new System.EventHandler(this.btnBack_Tapped);
            // 
            // LeakTestConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.ControlBox = false;
            this.Controls.Add(this.pnl);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "LeakTestConfigForm";
            this.Text = "LeakTestConfigForm";
            this.ResumeLayout(false);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static hook is optional; when it is set, it receives this form.
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // The background fills the whole client rectangle with black as the color key, and it
            // is drawn before ArcForm.Entity.DrawAllBmp is called.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(g, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
