/*
 * Runs a single-point pressure calibration screen. It shows a reference value, which starts as 100
 * kPa converted to the channel's unit, beside the live process value. The operator can edit the
 * reference through a numeric box, and OK sends it back in kPa to the channel's ABSZero command.
 * The constructor builds the buttons and a two-column, one-row table, then subscribes to the
 * channel's process-value event, and OnClosed removes that subscription. The form closes with OK
 * only when ABSZero returns true; Back always closes with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using SelreFen.Conversion;
using SelreFen.Application.Core;
using SelreFen.OS;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;


namespace VALDENOR.UI.Setup.Service.Calibration.Pressure
{
    public partial class SingleCaliForm : ucForm
    {
        private ucIconButton _btnBack;
        private ucIconButton _btnOK;
        private ucTable _runningTable;
        private TableRow _row;
        private Image _background = ImagesManager.MainScreen.BackGround;

        CalibrationRole _role;
        /// <summary>
        /// Holds the reference in the channel's pressure unit, not in kPa; it is converted back to
        /// kPa only when OK is tapped.
        /// </summary>
        float _standardValue = 0;
        PressureUnit _unit;
        PressureType _pType;

        Font _activedFont = new Font("Arial", 20, FontStyle.Bold);

        public SingleCaliForm(CalibrationRole role)
        {
            InitializeComponent();

            _role = role;

            // The cast throws InvalidCastException if IPM.Entity is not a PressureChannel when the
            // form is built.
            _unit = ((PressureChannel)IPM.Entity).PUnit;
            _pType = ((PressureChannel)IPM.Entity).InnerRange.PType;

            this.SuspendLayout();

            titleBar.Style = TitleBarStyle.Back;
            titleBar.Title = StringsManager.GetString("Calibration_Single");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            _btnBack = new ucIconButton();
            _btnBack.Location = new Point(0, 664);
            _btnBack.Size = new Size(395, 136);
            _btnBack.TransParent = false;
            _btnBack.Image = ImagesManager.General.Back;
            _btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            _btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            _btnBack.IsUseLocationDrawBackbmp = false;
            _btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            _btnBack.Tapped += new EventHandler(_btnBack_Tapped);
            _btnBack.Parent = this;

            _btnOK = new ucIconButton();
            _btnOK.Location = new Point(405, 664);
            _btnOK.Size = new Size(395, 136);
            _btnOK.TransParent = false;
            _btnOK.Image = ImagesManager.General.Ok;
            _btnOK.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            _btnOK.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            _btnOK.IsUseLocationDrawBackbmp = false;
            _btnOK.ImageRec = new Rectangle(65, 35, 40, 40);
            _btnOK.Tapped += new EventHandler(_btnOK_Tapped);
            _btnOK.Parent = this;

            _runningTable = new ucTable();
            _runningTable.Location = new Point(150, 230);
            _runningTable.Size = new Size(504, 300);
            _runningTable.Parent = this;
            _runningTable.BackColor = ThemesManager.Theme.MainScreenBackColor;
            _runningTable.PaddingTop = 0;
            _runningTable.ColumnHeadHeight = 60;
            _runningTable.ColumnHeadAlwaysVisible = true;
            _runningTable.AddColumn(StringsManager.GetString("Calibration_Reference"), 250);
            _runningTable.AddColumn(StringsManager.GetString("Calibration_Pressure"), 250);

            IPM.Entity.PType = _pType;
            // The default reference is always 100 kPa in the channel's unit; for example, it stays
            // 100 when the unit is kPa.
            _standardValue = PressureUnit.ConvertFromKPa(100, _unit);
            // Cell 0 shows the formatted reference, and cell 1 stays empty until the first
            // process-value event fills it.
            _row = _runningTable.AddRow(80, new string[] { TextConverter.Format(_standardValue, IPM.Entity.Decimals), "" });
            // Only the reference cell is clickable, because the pressure cell just mirrors the
            // live reading.
            _row[0].OnTableCellClick += new EventHandler(SingleCaliForm_OnTableCellClick);

            // Both cells get the bold 20 pt font and active colours, so the single row appears
            // highlighted.
            _runningTable.SetCellText(_row[0], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);
            _runningTable.SetCellText(_row[1], null, _activedFont, TableCell.ActiveForeColor, TableCell.ActiveBackColor, false);

            // This handler must be removed in OnClosed; otherwise the channel keeps calling into
            // the form after it has closed.
            IPM.Entity.OnProcessValueChanged += new OnProcessValueChangedEventHandler(Entity_OnProcessValueChanged);

            this.ResumeLayout(false);
        }

        void SingleCaliForm_OnTableCellClick(object sender, EventArgs e)
        {
            // The box is modeless, so its result arrives through the callback below, and
            // _standardValue changes only when the entry is confirmed.
            NumericBox numericBox = new NumericBox();
            numericBox.Decimals = IPM.Entity.Decimals;
            numericBox.Value = _standardValue;
            numericBox.Title = StringsManager.GetString("Calibration_Reference");
            numericBox.ModalessFormResult = (entity, result) =>
            {
                if (result)
                {
                    // Rounding to the channel's decimals keeps the stored value equal to the shown
                    // text; with 2 decimals, 101.3271 becomes 101.33.
                    _standardValue = (float)Math.Round(numericBox.Value, IPM.Entity.Decimals);
                    _runningTable.SetCellText(0, 0, TextConverter.Format(_standardValue, IPM.Entity.Decimals), TableCell.ActiveForeColor);
                }
            };
            numericBox.Show();
        }

        void Entity_OnProcessValueChanged(IChannel sender)
        {
            // The cell update runs through UIHelper.UIThread with this form, so the table is
            // touched on the form's thread whichever thread raised the event.
            UIHelper.UIThread(this, new UIThreadDelegate(() =>
            {
                double pV = IPM.Entity.PV.Value;
                string processValue = string.Empty;
                // NaN or infinite readings show "----" instead of a formatted number.
                if (double.IsNaN(pV) || double.IsInfinity(pV))
                    processValue = "----";
                else
                    processValue = TextConverter.Format(pV, IPM.Entity.Digits, IPM.Entity.Decimals);

                _runningTable.SetCellText(0, 1, processValue, TableCell.ActiveForeColor);
            
            }));
        }

        void _btnOK_Tapped(object sender, EventArgs e)
        {
            // On failure the form stays open and plays an error sound, so the operator can adjust
            // the reference and retry.
            if (IPM.Entity.PMCommand.ABSZero(PressureUnit.ConverttoKPa(_standardValue, _unit)))
                DialogResult = System.Windows.Forms.DialogResult.OK;
            else
                Sound.Error();
        }

        void _btnBack_Tapped(object sender, EventArgs e)
        {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;            
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // The tap is forwarded only when a static control-center callback has been registered.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            IPM.Entity.OnProcessValueChanged -= Entity_OnProcessValueChanged;
            base.OnClosed(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background image over the whole client area, treating black as the
            // transparent colour key.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);

            ArcForm.Entity.DrawAllBmp();
        }
    }

}
