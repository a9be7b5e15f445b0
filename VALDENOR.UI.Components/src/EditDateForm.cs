/*
 * A modeless date picker with three number selectors for year, month and day, placed in columns
 * according to DateTimeEx.DateFormat. The constructor builds the controls, styles and wires them
 * in InitialForm, then sets each selector's range from the given date. Changes to month or year go
 * to OnMonthYearChanged, which uses GetDays to resize the day range and clamp the chosen day. OK
 * builds a DateTime from the three selectors; in edit mode it sets the system clock and closes
 * only if that call returns true, otherwise it closes and raises ModalessFormResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Windows.Helper;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using SelreFen.Application.Core;
using VALDENOR.Windows.Forms;

namespace VALDENOR.UI.Components
{
	public class EditDateForm : ucModalessForm
	{
		private System.Drawing.Image _backgeround = ImagesManager.Setup.DatetimeEditBackground;
		private ucNumsSelect Num_Day;
		private ucNumsSelect Num_Month;
		private ucIconButton btnCancel;
		private ucIconButton btnOK;
		private ucIconButton btnTitle;
		private ucNumsSelect Num_Year;
		private ucLabel lblYear;
		private ucLabel lblMonth;
		private ucLabel lblDay;
		/// <summary>
		/// Days per month for a non-leap year, indexed by month minus one; GetDays returns 29
		/// instead for February of a leap year.
		/// </summary>
		private int[] _daysInMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 }; 
		/// <summary>
		/// Holds the date passed in until OK replaces it with the selected date, so after Cancel or
		/// a title tap CurrentDate still returns the starting date.
		/// </summary>
		private DateTime _editedDate;
		private bool _isEditDate = false;
		/// <summary>
		/// Day count of the selected month, cached so OnMonthYearChanged resets the day selector
		/// only when the count actually changes.
		/// </summary>
		private int _currentMonthDays = 0;
		#region Script

		/// <summary>
		/// Chains with isEditDate false, so OK only reports the chosen date and never touches the
		/// system clock.
		/// </summary>
		public EditDateForm(DateTimeEx date)
			: this(date,false)
		{
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion
		public EditDateForm(DateTimeEx date, bool isEditDate)
		{
			// Required for Windows Form Designer support
			this.InitializeComponent();
			this.SuspendLayout();
			// The parent control has been suspended, so the layout will be performed just once.
			this.Image = _backgeround;
			_isEditDate = isEditDate;
			_editedDate = (DateTime)date;
			InitialForm();
			
			// The day range must match the starting month; for example, 10 February 2024 gives 29,
			// so the day selector offers 1 to 29.
			_currentMonthDays = GetDays(date.Year, date.Month);
			Num_Year.ResetRange(2020, 2048, date.Year);
			Num_Month.ResetRange(1, 12, date.Month);
			Num_Day.ResetRange(1, _currentMonthDays, date.Day);

			this.ResumeLayout(false);
		}

		#region Properties
		public DateTime CurrentDate
		{
			get
			{
				return _editedDate;
			}
		}
		#endregion


		private void InitialForm()
		{
			btnTitle.Text = StringsManager.GetString("DateTime_Date");
			btnTitle.Font = new Font("Lucida Sans Unicode", 22, FontStyle.Bold);
			btnTitle.BackgroundImage = _backgeround;
			btnTitle.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			btnTitle.Border = true;
			btnTitle.LeftBorder = btnTitle.RightBorder = btnTitle.DownBorder = false;
			btnTitle.Tapped += new System.EventHandler(this.btnTitle_Tapped);
			//
			//btnCancel
			//
			btnCancel.ImageRec = new Rectangle(90, 130, 55, 55);
			btnCancel.BackgroundImage = _backgeround;
			btnCancel.Image = ImagesManager.General.Cancel;
			btnCancel.ActiveImage = ImagesManager.General.CancelActive;
			btnCancel.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			btnCancel.Border = true;
			btnCancel.LeftBorder = btnCancel.TopBorder = btnCancel.DownBorder = false;
			btnCancel.Tapped += new System.EventHandler(this.btnCancel_Tapped);
			//
			//btnOK
			//
			btnOK.ImageRec = new Rectangle(50, 130, 55, 55);
			btnOK.BackgroundImage = _backgeround;
			btnOK.Image = ImagesManager.General.Ok;
			btnOK.ActiveImage = ImagesManager.General.OkActive;
			btnOK.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			btnOK.Border = true;
			btnOK.RightBorder = btnOK.TopBorder = btnOK.DownBorder = false;
			btnOK.Tapped += new System.EventHandler(this.btnOK_Tapped);
			//
			//lblDay
			//
			lblDay.Text = StringsManager.GetString("DateTime_Day");
			lblDay.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
			lblDay.BackColor = ThemesManager.Theme.FullScreenBackColor;
			lblDay.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			lblDay.TopBorder = lblDay.LeftBorder = lblDay.RightBorder = false;
			//
			//lblMonth
			//
			lblMonth.Text = StringsManager.GetString("DateTime_Month");
			lblMonth.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
			lblMonth.BackColor = ThemesManager.Theme.FullScreenBackColor;
			lblMonth.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			lblMonth.TopBorder = lblMonth.LeftBorder = lblMonth.RightBorder = false;
			//
			//lblYear
			//
			lblYear.Text = StringsManager.GetString("DateTime_Year");
			lblYear.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
			lblYear.BackColor = ThemesManager.Theme.FullScreenBackColor;
			lblYear.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			lblYear.TopBorder = lblYear.LeftBorder = lblYear.RightBorder = false;
			//
			//num_Day
			//
			this.Num_Day.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
			this.Num_Day.ForeColor = ThemesManager.Theme.NumSelectForeClr;
			this.Num_Day.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			this.Num_Day.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.Num_Day.TitleOfNumBox = StringsManager.GetString("DateTime_Day");
			//
			//num_Month
			//
			this.Num_Month.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
			this.Num_Month.ForeColor = ThemesManager.Theme.NumSelectForeClr;
			this.Num_Month.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			this.Num_Month.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.Num_Month.OnCurrentValueStable += OnMonthYearChanged;
			this.Num_Month.TitleOfNumBox = StringsManager.GetString("DateTime_Month");
			//
			//num_Year
			//
			this.Num_Year.Font = new Font("Lucida Sans Unicode", 18, FontStyle.Regular);
			this.Num_Year.ForeColor = ThemesManager.Theme.NumSelectForeClr;
			this.Num_Year.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
			this.Num_Year.BackColor = ThemesManager.Theme.FullScreenBackColor;
			this.Num_Year.OnCurrentValueStable += OnMonthYearChanged;
			this.Num_Year.TitleOfNumBox = StringsManager.GetString("DateTime_Year");
			// All three orders reuse the same columns at x 185, 328 and 471, with labels at y 4
			// and selectors at y 84; any other format keeps the designer positions from
			// InitializeComponent, which are in year, month, day order.
			switch (DateTimeEx.DateFormat)
			{
				case "yyyy MM dd":
					{
						lblYear.Location = new Point(185, 4);
						lblMonth.Location = new Point(328, 4);
						lblDay.Location = new Point(471, 4);
						Num_Year.Location = new Point(185, 84);
						Num_Month.Location = new Point(328, 84);
						Num_Day.Location = new Point(471, 84);
					}
					break;
				case "MM dd yyyy":
					{
						lblYear.Location = new Point(471, 4);
						lblMonth.Location = new Point(185, 4);
						lblDay.Location = new Point(328, 4);
						Num_Year.Location = new Point(471, 84);
						Num_Month.Location = new Point(185, 84);
						Num_Day.Location = new Point(328, 84);
					}
					break;
				case "dd MM yyyy":
					{
						lblYear.Location = new Point(471, 4);
						lblMonth.Location = new Point(328, 4);
						lblDay.Location = new Point(185, 4);
						Num_Year.Location = new Point(471, 84);
						Num_Month.Location = new Point(328, 84);
						Num_Day.Location = new Point(185, 84);
					}
					break;
				default:
					break;
			}
		}
		/// <summary>
		/// The value argument is ignored and all three selectors are read, so one handler serves
		/// both month and year. Moving from 31 March to April gives 30 days, so the day becomes 30
		/// and the range 1 to 30; moving from January to March keeps 31, so nothing is reset.
		/// </summary>
		private void OnMonthYearChanged(int value)
		{
			int year = Num_Year.CurrentValue;
			int month = Num_Month.CurrentValue;
			int day = Num_Day.CurrentValue;
			int days = GetDays(year, month);
			if (_currentMonthDays != days)
			{
				_currentMonthDays = days;
				day = day > _currentMonthDays ? _currentMonthDays : day;
				Num_Day.ResetRange(1, _currentMonthDays, day);
			}
		}

		private int GetDays(int year, int month)
		{
			bool leap_year = false;

			// Gregorian rule: 2024 and 2000 are leap years, while 2100 is not, because it is
			// divisible by 100 but not by 400.
			if ((year % 400 == 0) || ((year % 4 == 0) && (year % 100 != 0)))
				leap_year = true;
			// Only February depends on the leap flag; month must be 1 to 12 or the array index
			// fails.
			if (leap_year && month == 2)
				return 29;
			else
				return _daysInMonth[month - 1];

		}

		private void btnCancel_Tapped(object sender, EventArgs e)
		{
			this.Close();
		}

		private void btnOK_Tapped(object sender, EventArgs e)
		{
			int year = Num_Year.CurrentValue;
			int month = Num_Month.CurrentValue;
			int day = Num_Day.CurrentValue;
			// The day selector's range is kept to the month's length by OnMonthYearChanged.
			_editedDate = new DateTime(year, month, day);
			if (_isEditDate)
			{
				// Only the date changes: the hour, minute and second are taken from the current
				// time. If SetSystemTime returns false, the form stays open.
				var dateTimeEx = DateTimeEx.Now;
				if (SystemClock.SetSystemTime(new DateTimeEx(year, month, day, dateTimeEx.Hour, dateTimeEx.Minute, dateTimeEx.Second)))
					this.Close();

			}
			else
			{
				// Closes before raising ModalessFormResult with true, so listeners read the new
				// value through CurrentDate.
				this.Close();
				if (ModalessFormResult != null)
					ModalessFormResult.Invoke(this, true);
			}
		}

		/// <summary>
		/// A title tap acts like Cancel: it closes without updating _editedDate or raising a
		/// result.
		/// </summary>
		private void btnTitle_Tapped(object sender, EventArgs e)
		{
			this.Close();
		}
		#region control region
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Designer layout for an 800 by 462 client area: Cancel and OK are 185-wide strips on the
		/// left and right, the title is an 800 by 130 bar at the bottom, and three 143-wide columns
		/// sit between the strips. The fixed label texts set here are replaced with localized
		/// strings in InitialForm.
		/// </summary>
		private void InitializeComponent()
		{
			this.Num_Day = new VALDENOR.UI.Components.ucNumsSelect();
			this.Num_Month = new VALDENOR.UI.Components.ucNumsSelect();
			this.btnCancel = new VALDENOR.Windows.Controls.ucIconButton();
			this.btnOK = new VALDENOR.Windows.Controls.ucIconButton();
			this.btnTitle = new VALDENOR.Windows.Controls.ucIconButton();
			this.Num_Year = new VALDENOR.UI.Components.ucNumsSelect();
			this.lblYear = new VALDENOR.Windows.Controls.ucLabel();
			this.lblMonth = new VALDENOR.Windows.Controls.ucLabel();
			this.lblDay = new VALDENOR.Windows.Controls.ucLabel();
			this.SuspendLayout();
			// 
			// Num_Day
			// 
			this.Num_Day.ItemHeight = 83;
			this.Num_Day.Location = new System.Drawing.Point(471, 84);
			this.Num_Day.MiddleItemForeColor = System.Drawing.Color.White;
			this.Num_Day.Name = "Num_Day";
			this.Num_Day.Size = new System.Drawing.Size(143, 249);
			this.Num_Day.TabIndex = 9;
			// 
			// Num_Month
			// 
			this.Num_Month.ItemHeight = 83;
			this.Num_Month.Location = new System.Drawing.Point(328, 84);
			this.Num_Month.MiddleItemForeColor = System.Drawing.Color.White;
			this.Num_Month.Name = "Num_Month";
			this.Num_Month.Size = new System.Drawing.Size(143, 249);
			this.Num_Month.TabIndex = 8;
			// 
			// btnCancel
			// 
			this.btnCancel.Border = true;
			this.btnCancel.Location = new System.Drawing.Point(0, -2);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(185, 335);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.TransParent = false;
			// 
			// btnOK
			// 
			this.btnOK.Border = true;
			this.btnOK.Location = new System.Drawing.Point(615, -2);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(185, 335);
			this.btnOK.TabIndex = 6;
			this.btnOK.TransParent = false;
			// 
			// btnTitle
			// 
			this.btnTitle.Border = true;
			this.btnTitle.Location = new System.Drawing.Point(0, 332);
			this.btnTitle.Name = "btnTitle";
			this.btnTitle.Size = new System.Drawing.Size(800, 130);
			this.btnTitle.TabIndex = 7;
			this.btnTitle.TransParent = false;
			// 
			// Num_Year
			// 
			this.Num_Year.ItemHeight = 83;
			this.Num_Year.Location = new System.Drawing.Point(185, 84);
			this.Num_Year.MiddleItemForeColor = System.Drawing.Color.White;
			this.Num_Year.Name = "Num_Year";
			this.Num_Year.Size = new System.Drawing.Size(143, 249);
			this.Num_Year.TabIndex = 10;
			// 
			// lblYear
			// 
			this.lblYear.Border = true;
			this.lblYear.Location = new System.Drawing.Point(185, 4);
			this.lblYear.Name = "lblYear";
			this.lblYear.Size = new System.Drawing.Size(143, 80);
			this.lblYear.TabIndex = 12;
			this.lblYear.Text = "Year";
			this.lblYear.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
			this.lblYear.Transparent = false;
			// 
			// lblMonth
			// 
			this.lblMonth.Border = true;
			this.lblMonth.Location = new System.Drawing.Point(328, 4);
			this.lblMonth.Name = "lblMonth";
			this.lblMonth.Size = new System.Drawing.Size(143, 80);
			this.lblMonth.TabIndex = 13;
			this.lblMonth.Text = "Month";
			this.lblMonth.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
			this.lblMonth.Transparent = false;
			// 
			// lblDay
			// 
			this.lblDay.Border = true;
			this.lblDay.Location = new System.Drawing.Point(471, 4);
			this.lblDay.Name = "lblDay";
			this.lblDay.Size = new System.Drawing.Size(143, 80);
			this.lblDay.TabIndex = 14;
			this.lblDay.Text = "Day";
			this.lblDay.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.Default;
			this.lblDay.Transparent = false;
			// 
			// ucDateForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(800, 462);
			this.Location = new System.Drawing.Point(0, 338);
			this.Controls.Add(this.Num_Year);
			this.Controls.Add(this.Num_Day);
			this.Controls.Add(this.Num_Month);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnTitle);
			this.Controls.Add(this.lblYear);
			this.Controls.Add(this.lblMonth);
			this.Controls.Add(this.lblDay);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 338);
			this.Name = "ucDateForm";
			this.Text = "ucDateForm";
			this.ResumeLayout(false);

		}

		#endregion
	}
}
