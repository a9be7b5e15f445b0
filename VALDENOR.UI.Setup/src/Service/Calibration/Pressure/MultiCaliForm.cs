/*
 * Runs a multi-point pressure calibration for the given role. On opening, the form shows the
 * points and date of the last stored calibration. Start builds two or three set points from the
 * sensor range and starts a calibration on the device. It then swaps to a running table, and the
 * arrow buttons step through the points one by one. Each accepted point sends the reference and
 * the live reading, both in kPa, to the device. Live readings arrive through entity events, are
 * moved to the UI thread and are coloured against a tolerance. The arrays _setpoints, _stands and
 * _measure are all indexed by RunningIndex, so they must be filled before CaliStart runs. After
 * the last point, Start becomes Save (submit, date and record) and Back becomes Cancel (abort).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.OS;

using VALDENOR.Communication;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows;

namespace VALDENOR.UI.Setup.Service.Calibration.Pressure
{
	public partial class MultiCaliForm : ucForm
	{
		/// <summary>
		/// Builds every control in code and shows the "last calibration" screen. The running
		/// widgets stay hidden until CaliStart succeeds. The role chosen here is passed to every
		/// device call the form makes.
		/// </summary>
		public MultiCaliForm(CalibrationRole role)
		{
            // Must run first, because it creates titleBar, which the lines below style and
            // subscribe to.
            this.InitializeComponent();

            this._role = role;
            // _unit is the display unit for every value the user sees and types. Device values are
            // stored in kPa and are converted into this unit.
            this._unit = IPM.Entity.PUnit;
            this._pType = IPM.Entity.InnerRange.PType;

            // Layout is suspended while all controls are created. It is resumed once, at the end
            // of the constructor.
            this.SuspendLayout();
            this.titleBar.Style = TitleBarStyle.OnlyText;
            this.titleBar.Title = StringsManager.GetString("Calibration_Multiple");
            this.titleBar.Tapped += this.titleBar_Tapped;

            #region Control Align
            //****************
            //单位显示 Lable
            //****************
            this._lblUnit = new ucLabel();
            // The unit label sits above both tables, which share this left edge at x = 150.
            this._lblUnit.Location = new Point(150, 160);
            this._lblUnit.Size = new Size(500, 60);
            this._lblUnit.Alignment = Alignment.LeftBottom;
            this._lblUnit.Transparent = false;
            this._lblUnit.Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
            this._lblUnit.Parent = this;


            //校准日期显示 Lable
            this._lblCaliDate = new ucLabel();
            this._lblCaliDate.Location = new Point(350, 590);
            this._lblCaliDate.Size = new Size(300, 60);
            this._lblCaliDate.Transparent = false;
            this._lblCaliDate.Font = new Font("Lucida Sans Unicode", 20, FontStyle.Bold);
            this._lblCaliDate.Parent = this;


            #region 校准数据  表格
            // This table and _caliRunningTable share the same location (150, 230). Only one of
            // them is visible at a time, and they are swapped by the visibility blocks below and
            // in CaliStart.
            this._caliDataTable = new ucTable();
            this._caliDataTable.Location = new Point(150, 230);
            this._caliDataTable.Size = new Size(500, 300);
            this._caliDataTable.Parent = this;
            this._caliDataTable.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this._caliDataTable.PaddingTop = 0;

            // Header
            this._caliDataTable.ColumnHeadHeight = 60;
            this._caliDataTable.ColumnHeadAlwaysVisible = true;
            // Two columns: the reference value and the device-measured pressure of each stored
            // point.
            this._caliDataTable.AddColumn(StringsManager.GetString("Calibration_Reference"), 250);
            this._caliDataTable.AddColumn(StringsManager.GetString("Calibration_Pressure"), 250);
            #endregion 校准数据  表格


            #region 下方按键
            //上一项
            this._btnBack = new ucIconButton();
            // Back and Start split the bottom strip into two 395-pixel halves with a 10-pixel gap.
            // Their handlers are replaced with Cancel and Save once a calibration starts.
            this._btnBack.Location = new Point(0, 664);
            this._btnBack.Size = new Size(395, 136);
            this._btnBack.TransParent = false;
            this._btnBack.Image = ImagesManager.General.Back;
            this._btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            this._btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            this._btnBack.IsUseLocationDrawBackbmp = false;
            this._btnBack.ImageRec = new Rectangle(290, 35, 40, 40);
            this._btnBack.Tapped += this._btnBack_Tapped;
            this._btnBack.Parent = this;
            //开始
            this._btnStart = new ucIconButton();
            this._btnStart.Location = new Point(405, 664);
            this._btnStart.Size = new Size(395, 136);
            this._btnStart.TransParent = false;
            this._btnStart.Image = ImagesManager.General.Start;
            this._btnStart.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            this._btnStart.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            this._btnStart.IsUseLocationDrawBackbmp = false;
            this._btnStart.ImageRec = new Rectangle(65, 35, 40, 40);
            this._btnStart.Tapped += this._btnStart_Tapped;
            this._btnStart.Parent = this;

            //向左选择
            this._btnLeft = new ucIconButton();
            // The left and right arrows are tall side bars either side of the table. They show the
            // form background, so they blend in, and they are only visible while a calibration
            // runs.
            this._btnLeft.Location = new Point(0, 150);
            this._btnLeft.Size = new Size(125, 500);
            this._btnLeft.TransParent = false;
            this._btnLeft.Image = ImagesManager.General.LeftArrow;
            this._btnLeft.BackgroundImage = this._background;
            this._btnLeft.Tapped += this._btnLeft_Tapped;
            this._btnLeft.Parent = this;
            //向右选择
            this._btnRight = new ucIconButton();
            this._btnRight.Location = new Point(675, 150);
            this._btnRight.Size = new Size(125, 500);
            this._btnRight.TransParent = false;
            this._btnRight.Image = ImagesManager.General.RightArrow;
            this._btnRight.BackgroundImage = this._background;
            this._btnRight.Tapped += this._btnRight_Tapped;
            this._btnRight.Parent = this;
            #endregion 下方按键


            #region 校准进度  表格

            // Three columns: set point, reference (standard) and live measurement. Only the set
            // point and reference cells can be edited, and only in the active row.
            this._caliRunningTable = new ucTable();
            this._caliRunningTable.Location = new Point(150, 230);
            this._caliRunningTable.Size = new Size(504, 300);
            this._caliRunningTable.Parent = this;
            this._caliRunningTable.BackColor = ThemesManager.Theme.MainScreenBackColor;
            this._caliRunningTable.PaddingTop = 0;

            // Header
            this._caliRunningTable.ColumnHeadHeight = 60;
            this._caliRunningTable.ColumnHeadAlwaysVisible = true;
            this._caliRunningTable.Font = _activedFont;
            this._caliRunningTable.AddColumn(StringsManager.GetString("Calibration_CalPoint"), 167);
            this._caliRunningTable.AddColumn(StringsManager.GetString("Calibration_Reference"), 167);
            this._caliRunningTable.AddColumn(StringsManager.GetString("Calibration_Pressure"), 170);

            #endregion 校准进度  表格

            //主菜单
            this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            this._menuBar.OnbtnMenuTapped = this.btnMenu;
            this._menuBar.Parent = this;
            #endregion Control Align
            
            // Three-point calibration is used only when the range spans zero, meaning LRV is below
            // 0 and URV is above 0. For example, LRV −100 and URV 100 give three points (low,
            // zero, high), while LRV 0 and URV 100 give two (low, high). This flag must be set
            // before ShowCaliData, because it decides how many rows are read and shown.
            _isTwoPoints = !(IPM.Entity.InnerRange.LRV < 0d) || !(IPM.Entity.InnerRange.URV > 0d);

            //设置传感器的单位
            IPM.Entity.PType = _pType;
            //显示校准点
            this.ShowCaliData();

            // An absolute pressure type adds ".a" to the unit name. For example, a unit named kPa
            // is shown as "kPa.a".
            this._lblUnit.Text = string.Format("{0}{1}",_unit.Name, _pType == PressureType.Absolute ? ".a" : "");

            //初始画面
            this._lblUnit.Visible =
            this._lblCaliDate.Visible =
            this._caliDataTable.Visible =
            this._btnBack.Visible =
            this._btnStart.Visible = true;

            // The running-phase widgets start hidden, and CaliStart reveals them.
            this._menuBar.Visible =
            this._caliRunningTable.Visible =
            this._btnRight.Visible =
            this._btnLeft.Visible = false;

            this.ResumeLayout(false);
        }
		#region 界面-主要 函数
		/// <summary>
		/// 显示上次校准数据
		/// </summary>
		private void ShowCaliData()
		{
            // Rows are rebuilt from scratch, so calling this again never duplicates rows.
            this._caliDataTable.RemoveAllRows();

            bool canStartCal = false;
            bool isCalPre = false;
            int applicationType = 0;
            // Stored data is shown only if the device reports a valid calibration state for this
            // role. The AI role checks canStartCal, and every other role checks isCalPre.
            IPM.Entity.PMCommand.GetCalState(out canStartCal, out isCalPre, out applicationType);

            // In the true branch, the table always gets exactly 2 rows (two-point) or 3 rows
            // (three-point). A point the device cannot return gets a blank row, so row positions
            // keep matching the point order.
            if ((this._role != CalibrationRole.AI && isCalPre) || (this._role == CalibrationRole.AI && canStartCal))
            {
                float setPoint = 0;
                float measurement = 0;
                string calDate = string.Empty;

                // In two-point mode, the stored points are the midpoint and the high point. This
                // matches how CalPoint writes index 0 and index 1 in that mode.
                if (this._isTwoPoints)
                {
                    if (IPM.Entity.PMCommand.CDPM_GetCalMidpoint(this._role, out setPoint, out measurement))
                    {
                        // Device values are in kPa and are converted to the display unit, then
                        // formatted with the entity's decimal count.
                        this._caliDataTable.AddRow(this._rowHight,new string[]
                        {
                            TextConverter.Format(Unit.Convert(setPoint, PressureUnit.kPa, this._unit), IPM.Entity.Decimals),
                            TextConverter.Format(Unit.Convert(measurement, PressureUnit.kPa, this._unit), IPM.Entity.Decimals)
                        });
                    }
                    else
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] { "","" });
                    }
                    if (IPM.Entity.PMCommand.CDPM_GetCalHighpoint(this._role, out setPoint, out measurement))
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[]
                        {
                            TextConverter.Format(Unit.Convert(setPoint, PressureUnit.kPa, this._unit), IPM.Entity.Decimals),
                            TextConverter.Format(Unit.Convert(measurement, PressureUnit.kPa, this._unit), IPM.Entity.Decimals)
                        });
                    }
                    else
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] { "","" });
                    }
                }
                else
                {
                    // In three-point mode, the low, mid and high points are read in that order,
                    // matching CalPoint indices 0, 1 and 2.
                    if (IPM.Entity.PMCommand.CDPM_GetCalLowpoint(this._role, out setPoint, out measurement))
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] 
                        {
							TextConverter.Format(Unit.Convert(setPoint, PressureUnit.kPa, this._unit), IPM.Entity.Decimals),
							TextConverter.Format(Unit.Convert(measurement, PressureUnit.kPa, this._unit), IPM.Entity.Decimals)
						});
                    }
                    else
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] { "","" });
                    }
                    if (IPM.Entity.PMCommand.CDPM_GetCalMidpoint(this._role, out setPoint, out measurement))
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] 
                        {
							TextConverter.Format(Unit.Convert(setPoint, PressureUnit.kPa, this._unit), IPM.Entity.Decimals),
							TextConverter.Format(Unit.Convert(measurement, PressureUnit.kPa, this._unit), IPM.Entity.Decimals)
						});
                    }
                    else
                    {
                       this._caliDataTable.AddRow(this._rowHight, new string[] { "", "" }); 
                    }
                    if (IPM.Entity.PMCommand.CDPM_GetCalHighpoint(this._role, out setPoint, out measurement))
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] 
                        {
							TextConverter.Format(Unit.Convert(setPoint, PressureUnit.kPa, this._unit), IPM.Entity.Decimals),
							TextConverter.Format(Unit.Convert(measurement, PressureUnit.kPa, this._unit), IPM.Entity.Decimals)
						});
                    }
                    else
                    {
                        this._caliDataTable.AddRow(this._rowHight, new string[] { "", "" }); 
                    }
                }

                // If GetCalDate fails, the date label keeps whatever text it already had.
                if (IPM.Entity.PMCommand.GetCalDate(IPM.Entity.Model, IPM.Entity.SWVersion, this._role, out calDate))
                {
                    if (!string.IsNullOrEmpty(calDate))
                    {
                        // The stored date string is parsed and reformatted with the app date
                        // format, with its spaces replaced by the date separator.
                        this._lblCaliDate.Text = DateTime.Parse(calDate).ToString(DateTimeEx.DateFormat.Replace(' ', DateTimeEx.DateSeparator));
                    }
                    else
                        this._lblCaliDate.Text = DateTimeEx.DateFormat.Replace(' ', DateTimeEx.DateSeparator);
                }
            }
            else
            {
                // With no valid calibration, the table shows blank rows in the same count as the
                // stored-data branch: two, plus one more for three-point mode.
                this._caliDataTable.AddRow(this._rowHight, new string[] { "", "" });
                this._caliDataTable.AddRow(this._rowHight, new string[] { "", "" });
                if (!this._isTwoPoints)
                {
                    this._caliDataTable.AddRow(this._rowHight, new string[] { "", "" });
                }
                this._lblCaliDate.Text = DateTimeEx.DateFormat.Replace(' ', DateTimeEx.DateSeparator);
            }
        }
        #endregion 界面-主要 函数

        #region 界面-按键 响应
        /// <summary>
        /// 开始校准
        /// </summary>
        private void _btnStart_Tapped(object sender, EventArgs e)
        {
            // The range limits are converted from the range's own unit into the display unit, so
            // the set points are in the same unit the user sees.
            float min = (float)Unit.Convert(IPM.Entity.InnerRange.LRV, IPM.Entity.InnerRange.Unit, this._unit);
            float max = (float)Unit.Convert(IPM.Entity.InnerRange.URV, IPM.Entity.InnerRange.Unit, this._unit);

            List<float> setpoints = new List<float>();
            // The set points mirror the rule from the constructor. Two-point mode uses {min, max},
            // and three-point mode uses {min, 0, max}, which puts zero inside the range.
            if (this._isTwoPoints)
            {
                setpoints.Add(min);
                setpoints.Add(max);
            }
            else
            {
                setpoints.Add(min);
                setpoints.Add(0);
                setpoints.Add(max);
            }

            // Both tolerances scale with the larger absolute range end. For example, a range of
            // −100 to 200 gives abs_max = 200, so _maxError = 20 and _measureError = 10.
            float abs_max = Convert.ToSingle(Math.Max(Math.Abs(min), Math.Abs(max)));
            this._maxError = abs_max * 0.1f;
            this._measureError = abs_max * 0.05f;

            // Each run gets fresh arrays of equal length. Reference values start equal to the set
            // points, and measurements start at 0 until each point is accepted.
            int count = setpoints.Count;
            this._setpoints = new float[count];
            this._stands = new float[count];
            this._measure = new float[count];
            for (int i = 0; i < count; i++)
            {
                this._setpoints[i] = setpoints[i];
                this._stands[i] = setpoints[i];
            }

            // CaliStart needs the arrays above to be filled already, because it builds the running
            // table from them.
            this.CaliStart();
        }

        /// <summary>
        /// 界面返回
        /// </summary>
        private void _btnBack_Tapped(object sender, EventArgs e)
        {
            // This stays the Back handler only until a calibration starts, when CaliStart replaces
            // it with _btnCancel_Tapped.
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion 界面-按键 响应

        #region 校准进行
        /// <summary>
        /// Any calibration already running for this role is aborted first, so CalStart begins from
        /// a clean state. If CalStart fails, the form stays on the opening screen and plays the
        /// error sound.
        /// </summary>
        private void CaliStart()
        {
            //先停止其他的校准
            IPM.Entity.PMCommand.CalAbort(IPM.Entity.Model, this._role);

            if (IPM.Entity.PMCommand.CalStart(IPM.Entity.Model, this._role))
            {
                //显示校准表格
                this._caliRunningTable.RemoveAllRows();
                for (int i = 0; i < this._setpoints.Length; i++)
                {
                    // Each row starts with the set point and the reference, both equal at first,
                    // and an empty measurement cell. The measurement cell is filled by
                    // Entity_OnProcessValueChanged.
                    TableRow tbrow = this._caliRunningTable.AddRow(this._rowHight, new string[] 
                    {
						TextConverter.Format(this._setpoints[i],IPM.Entity.Decimals),
						TextConverter.Format(this._stands[i],IPM.Entity.Decimals),
						""
					});
                    // Only set point and reference cells get tap handlers. Each handler itself
                    // ignores taps outside the active row.
                    tbrow[0].OnTableCellClick += this.OnSetPointCell_Tapped;
                    tbrow[1].OnTableCellClick += this.OnStandardCell_Tapped;
                }

                // Live readings and overrange changes drive the measurement column. These handlers
                // are detached after the last point, after save or cancel, and in OnClosed.
                IPM.Entity.OnProcessValueChanged += this.Entity_OnProcessValueChanged;
                IPM.Entity.OnOverrangeWarningChanged += this.Entity_OnOverrangeAlarmChanged;
                // Setting the index through the property highlights row 0 and scrolls it into
                // view.
                this.RunningIndex = 0;

                // The same two buttons are reused. Each handler is removed before the new one is
                // added, so a single tap never fires both the old action and the new one.
                this._btnBack.Tapped -= this._btnBack_Tapped;
                this._btnBack.Tapped += this._btnCancel_Tapped;
                this._btnStart.Tapped -= this._btnStart_Tapped;
                this._btnStart.Tapped += this._btnSave_Tapped;
                this._btnStart.Image = ImagesManager.General.Save;

                //界面
                this._btnStart.Visible =
                this._btnBack.Visible =
                this._caliDataTable.Visible =
                this._lblCaliDate.Visible = false;

                this._lblUnit.Visible =
                this._btnLeft.Visible =
                this._btnRight.Visible =
                this._caliRunningTable.Visible =
                this._menuBar.Visible = true;
            }
            else
                Sound.Error();
        }

        /// <summary>
        ///  当前压力超出测量范围显示红色
        /// </summary>
        private void Entity_OnOverrangeAlarmChanged(IChannel sender, bool isOverrangeAlarm)
        {
            // Both flags take the alarm state. _TextOverShowFlag then serves as the blink phase
            // that Entity_OnProcessValueChanged toggles while the alarm lasts.
            _TextOverShowFlag = _IsOverrangeAlarm = isOverrangeAlarm;
        }

        /// <summary>
        ///校准点
        /// </summary>
        private void OnSetPointCell_Tapped(object sender, EventArgs e)
        {
            // Only the active row can be edited, and earlier or later rows ignore taps.
            TableCell tbcell = sender as TableCell;
            if (tbcell.RowNumber == this.RunningIndex)
            {
                NumericBox numericBox = new NumericBox();
                // The allowed input range is the sensor range in the display unit, rounded to the
                // entity's decimal count.
                numericBox.LowLimit = Math.Round(Unit.Convert(IPM.Entity.InnerRange.LRV, IPM.Entity.InnerRange.PUnit, this._unit), IPM.Entity.Decimals);
                numericBox.HighLimit = Math.Round(Unit.Convert(IPM.Entity.InnerRange.URV, IPM.Entity.InnerRange.PUnit, this._unit), IPM.Entity.Decimals);
                numericBox.Decimals = IPM.Entity.Decimals;
                numericBox.Value = this._setpoints[RunningIndex];
                numericBox.Title = StringsManager.GetString("Calibration_CalPoint");
                numericBox.Message = string.Format("({0} ~ {1}){2}", 
                    numericBox.LowLimit, numericBox.HighLimit, this._unit.Name);
                // The box is modeless, so the result arrives later. The row written is the one
                // that is active when the result arrives.
                numericBox.ModalessFormResult = delegate (object entity, bool result)
                {
                    if (result)
                    {
                        // The stored set point is rounded to the same decimals that are displayed,
                        // so the cell and the array agree.
                        this._setpoints[this.RunningIndex] = (float)Math.Round(numericBox.Value, IPM.Entity.Decimals);
                        this._caliRunningTable.SetCellText(RunningIndex, 0, TextConverter.Format(this._setpoints[RunningIndex], IPM.Entity.Decimals), TableCell.ActiveForeColor);
                    }
                };
                numericBox.Show();
            }
        }

        /// <summary>
        /// 标准数值点击
        /// </summary>
        private void OnStandardCell_Tapped(object sender, EventArgs e)
        {
            // Only the active row's reference can be edited. No input limits are set here, unlike
            // the set point box.
            TableCell tbcell = sender as TableCell;
            if (tbcell.RowNumber == this.RunningIndex)
            {
                NumericBox numericBox = new NumericBox();
                numericBox.Decimals = IPM.Entity.Decimals;
                numericBox.Value = this._stands[this.RunningIndex];
                numericBox.Title = StringsManager.GetString("Calibration_Reference");
                numericBox.ModalessFormResult = delegate (object entity, bool result)
                {
                    if (result)
                    {
                        // After a new reference is stored, the live measurement is recoloured at
                        // once against it, without waiting for the next sensor update.
                        this._stands[this.RunningIndex] = (float)Math.Round(numericBox.Value, IPM.Entity.Decimals);
                        Entity_OnProcessValueChanged(IPM.Entity);
                        this._caliRunningTable.SetCellText(RunningIndex, 1, TextConverter.Format(this._stands[RunningIndex], IPM.Entity.Decimals), TableCell.ActiveForeColor);
                    }
                };
                numericBox.Show();
            }
        }

        /// <summary>
        /// This can be raised off the UI thread, so all table work is moved onto the form's thread.
        /// </summary>
        private void Entity_OnProcessValueChanged(IChannel sender)
        {
            UIHelper.UIThread(this, delegate ()
            {
                // The raw sensor value is converted into the display unit, so it can be compared
                // directly with the reference values.
                double value = Unit.Convert(IPM.Entity.SensorRawVar.Value, IPM.Entity.SensorRawVar.Unit, this._unit);
                // Updates stop once RunningIndex reaches _setpoints.Length, which is the state
                // after the last point is accepted.
                if (this.RunningIndex >= 0 && this.RunningIndex < _setpoints.Length)
                {
                    string text = string.Empty;
                    // A non-numeric reading shows as "----". IsExceed also treats it as out of
                    // tolerance, so the right arrow cannot accept it.
                    if (double.IsNaN(value) || double.IsInfinity(value))
                        text = "----";
                    else
                        text = TextConverter.Format(value, IPM.Entity.Digits, IPM.Entity.Decimals);

                    if (!_IsOverrangeAlarm)
                    {
                        // The reading is red when it differs from the active reference by more
                        // than _measureError. For example, reference 100, reading 112 and
                        // tolerance 10 give red, and _IsOverRange then blocks _btnRight_Tapped.
                        _IsOverRange = IsExceed(this._stands[this.RunningIndex], value, _measureError);
                        _caliRunningTable.SetCellText(this.RunningIndex, 2, text, _IsOverRange ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                    } 
                    else
                    {
                        // While the overrange alarm is active, each update flips the colour, so
                        // the value blinks between alarm colour and normal.
                        _TextOverShowFlag = !_TextOverShowFlag;
                        _caliRunningTable.SetCellText(this.RunningIndex, 2, text, _TextOverShowFlag ? ThemesManager.Theme.AlarmTextClr : TableCell.ActiveForeColor);
                    }

                }
            });
        }

        /// <summary>
        /// Advances one point. It accepts only when the reading is within tolerance, no overrange
        /// alarm is active, and points remain.
        /// </summary>
        private void _btnRight_Tapped(object sender, EventArgs e)
        {
            lock(_locker)
            {
                if(!_IsOverRange && !_IsOverrangeAlarm && this.RunningIndex < this._setpoints.Length)
                {
                    // A reference far from its set point needs confirmation first. For example,
                    // set point 0, reference 25 and _maxError 20 show the warning, and Cancel
                    // leaves the point unaccepted.
                    if (IsExceed(this._setpoints[this.RunningIndex], this._stands[this.RunningIndex], this._maxError))
                    {
                        if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_IsExceed"),
                            StringsManager.GetString("Warning"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                        {
                            if (this.RunningIndex + 1 <= this._setpoints.Length)
                            {
                                // The accepted reading is kept in the display unit for the
                                // calibration record that is saved at the end.
                                this._measure[this.RunningIndex] = (float)Unit.Convert(IPM.Entity.SensorRawVar.Value, IPM.Entity.SensorRawVar.Unit, this._unit);

                                // The device receives the reference and the current raw reading,
                                // both converted to kPa. If the device rejects them, the sound
                                // plays and the index stays, so the user can retry.
                                if (!this.CalPoint(this.RunningIndex,
                                        (float)PressureUnit.ConverttoKPa(this._stands[this.RunningIndex], this._unit),
                                        (float)PressureUnit.ConverttoKPa(IPM.Entity.SensorRawVar.Value, (PressureUnit)IPM.Entity.SensorRawVar.Unit)))
                                {
                                    Sound.Error();
                                    return;
                                }

                                // After the last point, live updates stop, the menu bar hides, and
                                // Save (the Start button) and Cancel (the Back button) are shown.
                                if (this.RunningIndex + 1 == this._setpoints.Length)
                                {
                                    IPM.Entity.OnProcessValueChanged -= this.Entity_OnProcessValueChanged;
                                    IPM.Entity.OnOverrangeWarningChanged -= this.Entity_OnOverrangeAlarmChanged;
                                    this._menuBar.Visible = false;
                                    this._btnStart.Visible =
                                    this._btnBack.Visible = true;
                                }

                                // On the last point this moves RunningIndex to _setpoints.Length,
                                // an index the setter accepts to mean "all points done".
                                this.RunningIndex += 1;
                            }
                        }

                    }
                    else
                    {
                        // This branch does the same steps as the confirmed path above, for a
                        // reference within _maxError of its set point.
                        if (this.RunningIndex + 1 <= this._setpoints.Length)
                        {

                            this._measure[this.RunningIndex] = (float)Unit.Convert(IPM.Entity.SensorRawVar.Value, IPM.Entity.SensorRawVar.Unit, this._unit);

                            if (!this.CalPoint(this.RunningIndex,
                                   (float)PressureUnit.ConverttoKPa(this._stands[this.RunningIndex], this._unit),
                                   (float)PressureUnit.ConverttoKPa(IPM.Entity.SensorRawVar.Value, (PressureUnit)IPM.Entity.SensorRawVar.Unit)))
                            {
                                Sound.Error();
                                return;
                            }

                            if (this.RunningIndex + 1 == this._setpoints.Length)
                            {
                                IPM.Entity.OnProcessValueChanged -= this.Entity_OnProcessValueChanged;
                                IPM.Entity.OnOverrangeWarningChanged -= this.Entity_OnOverrangeAlarmChanged;
                                this._menuBar.Visible = false;
                                this._btnStart.Visible =
                                this._btnBack.Visible = true;
                            }


                            this.RunningIndex += 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Steps back one point after confirmation. The point being left is reset, and the previous
        /// point becomes active to be measured again.
        /// </summary>
        private void _btnLeft_Tapped(object sender, EventArgs e)
        {
            lock (_locker)
            {
                if (this.RunningIndex > 0)
                {
                    if (GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToMoveForward"),
                        StringsManager.GetString("Notice"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        // Going back from the "all done" state undoes the end-of-run changes made
                        // by _btnRight_Tapped. Events are reattached, the menu bar is shown, and
                        // Save and Cancel are hidden again.
                        if (this.RunningIndex == this._setpoints.Length)
                        {
                            IPM.Entity.OnProcessValueChanged += this.Entity_OnProcessValueChanged;
                            IPM.Entity.OnOverrangeWarningChanged += this.Entity_OnOverrangeAlarmChanged;
                            this._menuBar.Visible = true;
                            this._btnStart.Visible = this._btnBack.Visible = false;
                        }

                        if (this.RunningIndex < this._setpoints.Length)
                        {
                            // The row being left is redrawn in normal colours and its measurement
                            // is cleared. Its set point and reference values stay.
                            _caliRunningTable.SetCellText(RunningIndex, 0, TextConverter.Format(this._setpoints[RunningIndex], IPM.Entity.Decimals));
                            _caliRunningTable.SetCellText(RunningIndex, 1, TextConverter.Format(this._stands[RunningIndex], IPM.Entity.Decimals));
                            _caliRunningTable.SetCellText(RunningIndex, 2, "");
                        }

                        this.RunningIndex -= 1;

                    }
                }
            }
        }
        /// <summary>
        /// Reached from the menu bar. After confirmation it aborts the device calibration for this
        /// role, then returns Cancel.
        /// </summary>
        private void btnMenu()
        {
            if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"),
                StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                IPM.Entity.PMCommand.CalAbort(IPM.Entity.Model, this._role);
                this.DialogResult = DialogResult.Cancel;
            }
        }
        /// <summary>
        /// This replaces the Back handler during a run and behaves the same as btnMenu.
        /// </summary>
        private void _btnCancel_Tapped(object sender, EventArgs e)
        {
            if (DialogResult.OK == GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_AskToAbort"),
                StringsManager.GetString("Services_Calibration"),MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
            {
                IPM.Entity.PMCommand.CalAbort(IPM.Entity.Model, this._role);
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// 提交校准数值，保存到Manager文件
        /// </summary>
        private void _btnSave_Tapped(object sender, EventArgs e)
        {
            // Submit runs first, and the date is written only if the submit succeeds. The date is
            // stored as yyyy-MM-dd, which ShowCaliData parses back later.
            if (IPM.Entity.PMCommand.CalSubmit(IPM.Entity.Model, this._role) 
                && IPM.Entity.PMCommand.SetCalDate(this._role, DateTime.Now.ToString("yyyy-MM-dd")))
            {
                // The record holds the reference values and the accepted readings, both in the
                // display unit, together with the current time.
                CalibrationRecordManager.SaveIPMCaliRecord(this._role, this._stands, this._measure, DateTime.Now);
                this.DialogResult = DialogResult.OK;
            }
            else
                GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Calibration_Msg_SaveFailed"),
                    StringsManager.GetString("Services_Calibration"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>
        /// 是否超出误差 
        /// </summary>
        private bool IsExceed(double setPoint, double measureValue, float tolerance)
        {
            // A NaN or infinite input always counts as exceeding the tolerance.
            if (double.IsNaN(setPoint) || double.IsInfinity(setPoint) || double.IsNaN(measureValue) || double.IsInfinity(measureValue))
                return true;

            // The difference is strict, so a value exactly at the tolerance passes. For example,
            // setPoint 100, measureValue 110 and tolerance 10 return false.
            if (Math.Abs(setPoint - measureValue) > tolerance)
                return true;

            return false;
        }

        /// <summary>
        /// 2点校准，中点校准点是中点。 3点校准，中点校准点是低点+间隔点
        /// </summary>
        private bool CalPoint(int calIdx, float ref_value_kPa, float cal_value_kPa)
        {
            // Maps a row index to a device point. Two-point mode sends 0 to the midpoint and 1 to
            // the high point. Three-point mode sends 0 to the low point, 1 to the midpoint and 2
            // to the high point. Any other index returns false.
            if (calIdx == 0)
            {
                if (this._isTwoPoints)
                    return IPM.Entity.PMCommand.CDPM_CalMidpoint(this._role, ref_value_kPa, cal_value_kPa);
                else
                    return IPM.Entity.PMCommand.CDPM_CalLowpoint(this._role, ref_value_kPa, cal_value_kPa);
            }

            if (calIdx == 1)
            {
                if (this._isTwoPoints)
                    return IPM.Entity.PMCommand.CDPM_CalHighpoint(this._role, ref_value_kPa, cal_value_kPa);
                else
                    return IPM.Entity.PMCommand.CDPM_CalMidpoint(this._role, ref_value_kPa, cal_value_kPa);
            }

            if (calIdx == 2)
                return IPM.Entity.PMCommand.CDPM_CalHighpoint(this._role, ref_value_kPa, cal_value_kPa);

            return false;
        }
        #endregion 校准与界面

        #region Overrides
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The static callback is invoked only when one is set.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Handlers are detached again here, because the form can close while they are still
            // attached, such as during a run.
            IPM.Entity.OnProcessValueChanged -= this.Entity_OnProcessValueChanged;
            IPM.Entity.OnOverrangeWarningChanged -= Entity_OnOverrangeAlarmChanged;
            base.OnClosed(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The background image fills the whole client area, with black as its colour key,
            // before the shared bitmaps are drawn.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background,
                this.ClientRectangle, this.ClientRectangle, System.Drawing.Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion Overrides

        #region private fields
        #region 界面
        private ucTitleBar titleBar;
        private ucLabel _lblUnit;				// 单位显示
        private ucTable _caliDataTable;		// 上次校准数据	
        private ucLabel _lblCaliDate;			// 上次校准日期
        private ucIconButton _btnBack;		// 上一页
        private ucIconButton _btnStart;		// 开始
        /// <summary>
        /// This table is shown only during a run, in the same place as _caliDataTable.
        /// </summary>
        private ucTable _caliRunningTable;		// 校准时数据		
        private ucIconButton _btnLeft;		// 左按键
        private ucIconButton _btnRight;		// 右按键
        private ucMainMenuBar _menuBar;				// 菜单条
        #endregion

        #region 数据
        private CalibrationRole _role;
        /// <summary>
        /// The display unit, taken from the entity when the form opens.
        /// </summary>
        private PressureUnit _unit;
        private PressureType _pType;
        #endregion

        /// <summary>
        /// Set by Entity_OnOverrangeAlarmChanged. While true, the measurement cell blinks and the
        /// right arrow is blocked.
        /// </summary>
        private bool _IsOverrangeAlarm = false;
        /// <summary>
        /// The blink phase of the measurement cell, toggled on each reading while the overrange
        /// alarm is active.
        /// </summary>
        private bool _TextOverShowFlag = false;
        /// <summary>
        /// Set by Entity_OnProcessValueChanged when the live reading differs from the active
        /// reference by more than _measureError.
        /// </summary>
        private bool _IsOverRange = false;		// 压力值不在量程内
        #endregion private fields
    }
}
