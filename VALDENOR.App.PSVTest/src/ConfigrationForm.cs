/*
 * Collects the settings for a new test run (name, operator, run time, pressure unit and, where the
 * module allows it, pressure type) in five list rows. Each row opens a popup editor whose confirm
 * callback updates a private field and the row's tail text. Nothing reaches shared state until the
 * confirm button is tapped. It then writes the run time to TestConfig and the unit and type to
 * IPM.Entity, switches the reading rate to 10 and runs RunningForm modally. Afterwards it restores
 * the previous rate and decides whether to set this form's DialogResult.
 */
using System;
using System.Text;
using VALDENOR.Windows.Forms;
using VALDENOR.UI.Components;
using System.Drawing;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using VALDENOR.UI.Components.PopupForms;
using System.Windows.Forms;
using SelreFen.Application.Core;
using VALDENOR.Core;
using VALDENOR.Module.Pressure;
using SelreFen.Conversion;
using VALDENOR.Resources;


namespace VALDENOR.App.PSVTest
{
    public partial class ConfigrationForm : ucForm
    {
        #region Field
        /// <summary>
        /// Background that OnPaint draws over the whole client area.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.BackGround;
        #endregion

        #region Property
        /// <summary>
        /// These are pending values edited on this form. Only btnMenu_Tapped commits them to
        /// TestConfig and IPM.Entity, so the back button discards every edit.
        /// </summary>
        private string _name;

        /// <summary>
        /// _operator is never given an initial value, so RunningForm receives null unless the
        /// operator keypad has been confirmed at least once.
        /// </summary>
        private string _operator;

        /// <summary>
        /// Run time in seconds; edits made through liTestTime_Tapped keep it between 10 and 3600.
        /// </summary>
        private int _testTimeSeconds;

        private PressureUnit _unit;

        private PressureType _pType;
        #endregion

        #region Control
        /// <summary>
        /// The rows are created in code rather than in InitializeComponent. They are stacked from
        /// y=150 in steps of 80, the row height, so they sit at 150, 230, 310, 390 and 470.
        /// </summary>
        private ucListItem liName = null;
        private ucListItem liOperator = null;
        private ucListItem liTestTime = null;
        private ucListItem liPUnit = null;
        private ucListOptionsItem liPType = null;
        #endregion
        #region Init
        public ConfigrationForm()
        {
            InitializeComponent();

            // Layout is suspended while the rows are built and bound, and resumed without a forced
            // layout pass at the end of the constructor.
            this.SuspendLayout();

            //TitleBar
            this.titleBar.Title = StringsManager.GetString("NewPSVTest");
            this.titleBar.Style = TitleBarStyle.Back;
            this.titleBar.Tapped += new EventHandler(titleBar_Tapped);

            //btnBack
            this.btnBack.Image = ImagesManager.General.Back;
            this.btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this.btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            this.btnBack.IsUseLocationDrawBackbmp = false;
            this.btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            //btnMenu
            this.btnMenu.Image = ImagesManager.General.Ok;
            this.btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            this.btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            this.btnMenu.IsUseLocationDrawBackbmp = false;
            this.btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            //liName
            this.liName = new ucListItem();
            this.liName.ItemStyle = ListItemStyle.OnlyHead;
            this.liName.Size = new Size(550, 80);
            this.liName.Location = new System.Drawing.Point(125, 150);
            // Unlike the other rows, the Name head text is set directly from the resource string
            // with a leading asterisk, not through LocalizableHeadTextKeyword.
            this.liName.HeadText = string.Format("*{0}", StringsManager.GetString("Name"));
            // Setting Parent adds the row to this form's Controls collection.
            this.liName.Parent = this;
            this.liName.Tapped += new EventHandler(liName_Tapped);

            //liOperator
            this.liOperator = new ucListItem();
            this.liOperator.ItemStyle = ListItemStyle.OnlyHead;
            this.liOperator.Size = new Size(550, 80);
            this.liOperator.Location = new System.Drawing.Point(125, 230);
            this.liOperator.LocalizableHeadTextKeyword = "Operator";
            this.liOperator.Parent = this;
            this.liOperator.Tapped += new EventHandler(liOperator_Tapped);

            //liTestTime
            this.liTestTime = new ucListItem();
            this.liTestTime.ItemStyle = ListItemStyle.OnlyHead;
            this.liTestTime.Size = new Size(550, 80);
            this.liTestTime.Location = new System.Drawing.Point(125, 310);
            this.liTestTime.LocalizableHeadTextKeyword = "RunningTime";
            this.liTestTime.Parent = this;
            this.liTestTime.Tapped += new EventHandler(liTestTime_Tapped);

            //liPUnit
            this.liPUnit = new ucListItem();
            this.liPUnit.ItemStyle = ListItemStyle.OnlyHead;
            this.liPUnit.Size = new Size(550, 80);
            this.liPUnit.Location = new System.Drawing.Point(125, 390);
            this.liPUnit.LocalizableHeadTextKeyword = "Model_PressureUnit";
            this.liPUnit.Parent = this;
            this.liPUnit.Tapped += new EventHandler(liPUnit_Tapped);

            //liPType
            this.liPType = new ucListOptionsItem();
            this.liPType.Size = new Size(550, 80);
            this.liPType.Location = new System.Drawing.Point(125, 470);
            this.liPType.LocalizableHeadTextKeyword = "Settings_PressureType";
            // Option order matters: index 0 is read as Gauge and index 1 as Absolute, both at
            // start-up and in liPType_OnOptionsSelectedChanged.
            this.liPType.LocalizeableOptionsTextKeywords = new string[] { "PressureType_Gauge", "PressureType_Absolute" };
            this.liPType.Parent = this;
            this.liPType.OnOptionsSelectedChanged += new VALDENOR.Windows.Controls.OnOptionsSelectedChangedHandler(liPType_OnOptionsSelectedChanged);

            // Start values: the name defaults to "test", the run time comes from TestConfig, and
            // the unit and pressure type come from the module's current settings.
            _name = "test";
            _testTimeSeconds = TestConfig.TestTimeSeconds;
            _unit = IPM.Entity.PUnit;
            _pType = IPM.Entity.PType;

            liName.TailText = _name;
            liTestTime.TailText = Helper.GetTimeStr(_testTimeSeconds);
            liPUnit.TailText = _unit.Name;
            // The type row is shown only when the module supports changing the pressure type.
            // Otherwise it is hidden, _pType keeps the module's value, and btnMenu_Tapped does not
            // write it back. Any type other than Absolute selects index 0.
            if (IPM.Entity.IsSupportPressureTypeChange)
            {
                if (_pType == PressureType.Absolute)
                    liPType.SelectedIndex = 1;
                else
                    liPType.SelectedIndex = 0;
            }
            else
                this.liPType.Visible = false;

            this.ResumeLayout(false);
        }
        #endregion

        #region Name

        private void liName_Tapped(object sender, EventArgs e)
        {
            // The result is handled in the ModalessFormResult callback. _name and the tail text
            // change only when result is true, so a cancelled keypad leaves both as they were.
            KeypadBox frmKPN = new KeypadBox(true, false);
            frmKPN.Title = VALDENOR.Resources.StringsManager.GetString("Name");
            frmKPN.PadText = liName.TailText;
            frmKPN.MaxLength = 20;
            frmKPN.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _name = (entity as KeypadBox).PadText;
                    liName.TailText = _name;
                }
            };
            frmKPN.Show();
        }
        #endregion

        #region Operator

        private void liOperator_Tapped(object sender, EventArgs e)
        {
            KeypadBox frmKPO = new KeypadBox(true, false);
            frmKPO.Title = liOperator.HeadText;
            frmKPO.PadText = liOperator.TailText;
            frmKPO.MaxLength = 20;
            // Only the operator keypad sets IsEmptyable, and its title comes from the row's head
            // text rather than a fresh resource lookup.
            frmKPO.IsEmptyable = true;
            frmKPO.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _operator = (entity as KeypadBox).PadText;
                    liOperator.TailText = _operator;
                }
            };
            frmKPO.Show();
        }
        #endregion

        #region TestTime
        private void liTestTime_Tapped(object sender, EventArgs e)
        {
            // The editor is seeded with the current value; for example, 90 seconds becomes a
            // TimeSpan of 1 minute 30 seconds.
            TimeSpan ts = TimeSpan.FromSeconds(_testTimeSeconds);
            TimeSpanEditForm frmTimeSpan = new TimeSpanEditForm(liTestTime.HeadText, ts);
            frmTimeSpan.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    // The cast drops fractional seconds, and the result is then clamped to
                    // 10..3600. For example, 5 s becomes 10, 90.7 s becomes 90, and 7200 s becomes
                    // 3600.
                    int testSeconds = (int)(entity as TimeSpanEditForm).TimeSpan.TotalSeconds;
                    if (testSeconds < 10)
                        testSeconds = 10;
                    if (testSeconds > 3600)
                        testSeconds = 3600;
                    _testTimeSeconds = testSeconds;
                    liTestTime.TailText = Helper.GetTimeStr(_testTimeSeconds);
                }
            };
            frmTimeSpan.Show();
        }
        #endregion

        #region gasUnit
        /// <summary>
        /// 气体单位选择
        /// </summary>
        private void liPUnit_Tapped(object sender, EventArgs e)
        {
            // The unit picker opens on the current unit. On confirm, SelectUnit is cast to
            // PressureUnit and its Name is shown in the row.
            ucUnitHalfForm frmUnit = new ucUnitHalfForm(_unit);
            frmUnit.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    _unit = (PressureUnit)(entity as ucUnitHalfForm).SelectUnit;
                    liPUnit.TailText = _unit.Name;
                }
            };
            frmUnit.Show();
        }
        #endregion

        #region IPressureType
        /// <summary>
        /// Index 0 maps to Gauge and any other index to Absolute, matching the option order set in
        /// the constructor.
        /// </summary>
        private void liPType_OnOptionsSelectedChanged(object sender, EventArgs e)
        {
            if (liPType.SelectedIndex == 0)
                _pType = PressureType.Gauge;
            else
                _pType = PressureType.Absolute;
        }
        #endregion

        #region Events
        /// <summary>
        /// Returns Cancel without writing anything, since every edit so far lives only in this
        /// form's fields.
        /// </summary>
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            // Settings are committed before the rate change. If SetIPMRate(10) returns false, they
            // stay written, but no run starts and DialogResult is left unchanged.
            TestConfig.TestTimeSeconds = _testTimeSeconds;
            if (IPM.Entity.IsSupportPressureTypeChange)
                IPM.Entity.PType = _pType;
            IPM.Entity.PUnit = _unit;

            // The current reading rate is saved here so it can be put back after the run, which
            // itself uses rate 10.
            int readingRate = IPMProfile.IPMReadingRate;
            if (!IPM.SetIPMRate(10))
                return;

            DialogResult dr = DialogResult.None;
            // RunningForm is shown modally and disposed by the using block before the old rate is
            // restored.
            using (RunningForm frm = new RunningForm(_name,_operator,_testTimeSeconds))
            {
                dr = frm.ShowDialog();
            }


            //恢复读数频率
            IPM.SetIPMRate(readingRate);
            // The previous rate is restored and RunMode reset to 0, whatever RunningForm returned.
            IPM.Entity.RunMode = 0;

            // With data storage enabled, DialogResult is always set to OK. Without storage it is
            // set to OK only when the run dialog returned Cancel; otherwise it is left untouched.
            if (PressureSafetyValveTestApp.IsDataStorageEnable)
                this.DialogResult = DialogResult.OK;
            else if (dr == DialogResult.Cancel)
                this.DialogResult = DialogResult.OK;

        }

        /// <summary>
        /// Forwards the title-bar tap to the static OnCallControlCenter hook, passing this form,
        /// but only when a hook is registered.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (ucTitleBar.OnCallControlCenter != null)
            {
                ucTitleBar.OnCallControlCenter(this);
            }
        }

        /// <summary>
        /// Paints the background across the client area with black as the colour key, then has
        /// ArcForm.Entity redraw its bitmaps.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion
    }
}
