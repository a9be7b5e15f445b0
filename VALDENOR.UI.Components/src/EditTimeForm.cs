/*
 * Shows a borderless modeless dialog for picking an hour and minute, then sets the system clock to
 * today's date with the chosen time. The constructor builds the controls, styles them in
 * InitialForm, and seeds the two number selectors from the given time. In 12-hour mode it turns
 * the hour into 1–12 plus an AM/PM flag kept in _isAM. The AM/PM labels change that flag, and the
 * OK handler turns it back into a 0–23 hour before calling SystemClock.SetSystemTime. Title and
 * Cancel taps close the dialog without setting anything.
 */
namespace VALDENOR.UI.Components {
    using VALDENOR.Resources;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Forms;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using SelreFen.Application.Core;

    /// <summary>
    /// 设置时间
    /// </summary>
    public class EditTimeForm : ucModalessForm {
        private ucIconButton btnCancel;                      // 取消按钮
        private ucIconButton btnOK;                          // 确定按钮
        private ucIconButton btnTitle;                       // 标题
        /// <summary>
        /// Shared backdrop image, used as the form image, as the buttons' background and as the
        /// labels' parent image, so every control paints the same picture behind itself.
        /// </summary>
        private Image _backgeround = ImagesManager.Setup.DatetimeEditBackground;  // 背景图片
        private ucNumsSelect Num_Hour;                       // 时
        private ucNumsSelect Num_Min;                        // 分
        private ucLabel lblAM;                               // 上午
        private ucLabel lblPM;                               // 下午
        private ucLabel lblHour;
        private ucLabel lblMinute;
        /// <summary>
        /// Only meaningful in 12-hour mode; written by the constructor and the AM/PM tap handlers,
        /// read by btnOK_Tapped.
        /// </summary>
        private bool _isAM = false;                          // 上午为true,下午为false

        /// <summary>
        /// InitializeComponent runs first because InitialForm and the ResetRange calls use the
        /// controls it creates; before it those fields are null.
        /// </summary>
        public EditTimeForm(DateTimeEx dateTime) {
            InitializeComponent();
            this.SuspendLayout();
            this.Image = _backgeround;
            InitialForm();
            // The minute selector always spans 0–59 and starts at the incoming minute, whatever
            // the hour format.
            this.Num_Min.ResetRange(0, 59, dateTime.Minute);
            if (DateTimeEx.Is24HourFormat) {
                Num_Hour.ResetRange(0, 23, dateTime.Hour);
            } else {
                // Maps the 0–23 hour to a 1–12 display value: 0 becomes 12 AM, 9 stays 9 AM, 12
                // stays 12 PM, and 15 becomes 3 PM.
                int time = dateTime.Hour;
                if (dateTime.Hour == 0) {
                    time = 12;
                    _isAM = true;
                } else if (dateTime.Hour >= 1 && dateTime.Hour < 12) {
                    time = dateTime.Hour;
                    _isAM = true;
                } else if (dateTime.Hour == 12) {
                    time = dateTime.Hour;
                    _isAM = false;
                } else {
                    time = dateTime.Hour - 12;
                    _isAM = false;
                }

                // The selected half of the day is drawn white and the other gray, matching what
                // lblAM_Tapped and lblPM_Tapped do later.
                if (_isAM) {
                    this.lblPM.ForeColor = System.Drawing.Color.Gray;
                    this.lblAM.ForeColor = System.Drawing.Color.White;
                } else {
                    this.lblAM.ForeColor = System.Drawing.Color.Gray;
                    this.lblPM.ForeColor = System.Drawing.Color.White;
                }

                // In 12-hour mode the hour selector spans 1–12, so there is no 0 and the AM/PM
                // flag tells midnight from noon.
                Num_Hour.ResetRange(1, 12, time);
            }
            this.ResumeLayout(false);
        }

        #region 窗体事件
        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void InitialForm() {
            // Applies localized text, fonts, theme colors, images, border sides and tap handlers
            // to the controls created in InitializeComponent.
            btnTitle.Text = StringsManager.GetString("DateTime_Time");
            btnTitle.Font = new System.Drawing.Font("Lucida Sans Unicode", 22F, System.Drawing.FontStyle.Bold);
            btnTitle.BackgroundImage = _backgeround;
            btnTitle.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            btnTitle.Border = true;
            btnTitle.LeftBorder = btnTitle.DownBorder = btnTitle.RightBorder = false;
            btnTitle.Tapped += new EventHandler(btnTitle_Tapped);

            // ImageRec places the cancel icon inside the 185x336 button area set in
            // InitializeComponent.
            btnCancel.ImageRec = new System.Drawing.Rectangle(90, 130, 55, 55);
            btnCancel.BackgroundImage = _backgeround;
            btnCancel.Image = ImagesManager.General.Cancel;
            btnCancel.ActiveImage = ImagesManager.General.CancelActive;
            btnCancel.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            btnCancel.Border = true;
            btnCancel.LeftBorder = btnCancel.TopBorder = btnCancel.DownBorder = false;
            btnCancel.Tapped += new EventHandler(btnCancel_Tapped);

            btnOK.ImageRec = new System.Drawing.Rectangle(50, 130, 55, 55);
            btnOK.BackgroundImage = _backgeround;
            btnOK.Image = ImagesManager.General.Ok;
            btnOK.ActiveImage = ImagesManager.General.OkActive;
            btnOK.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            btnOK.Border = true;
            btnOK.RightBorder = btnOK.DownBorder = btnOK.TopBorder = false;
            btnOK.Tapped += new EventHandler(btnOK_Tapped);

            lblHour.Text = StringsManager.GetString("DateTime_Hour");
            lblHour.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
            lblHour.BackColor = ThemesManager.Theme.FullScreenBackColor;
            lblHour.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            lblHour.ParentImage = _backgeround;
            lblHour.IsDrawParentBackGround = true;
            lblHour.TopBorder = lblHour.RightBorder = lblHour.LeftBorder = false;
            lblMinute.Text = StringsManager.GetString("DateTime_Minute");
            lblMinute.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
            lblMinute.BackColor = ThemesManager.Theme.FullScreenBackColor;
            lblMinute.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            lblMinute.ParentImage = _backgeround;
            lblMinute.IsDrawParentBackGround = true;
            lblMinute.TopBorder = lblMinute.RightBorder = lblMinute.LeftBorder = false;
            lblAM.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
            lblAM.BackColor = ThemesManager.Theme.FullScreenBackColor;
            lblAM.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            lblAM.ParentImage = _backgeround;
            lblAM.IsDrawParentBackGround = true;
            lblAM.ForeColor = ThemesManager.Theme.NumSelectForeClr;
            lblAM.RightBorder = lblAM.LeftBorder = false;
            lblAM.Tapped += new EventHandler(lblAM_Tapped);
            lblPM.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
            lblPM.BackColor = ThemesManager.Theme.FullScreenBackColor;
            lblPM.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            lblPM.ParentImage = _backgeround;
            lblPM.IsDrawParentBackGround = true;
            lblPM.ForeColor = ThemesManager.Theme.NumSelectForeClr;
            lblPM.TopBorder = lblAM.RightBorder = lblAM.LeftBorder = false;
            lblPM.Tapped += new EventHandler(lblPM_Tapped);

            // Both selectors show localized captions through TitleOfNumBox, using the same strings
            // as the Hour and Minute labels.
            Num_Hour.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
            Num_Hour.ForeColor = ThemesManager.Theme.NumSelectForeClr;
            Num_Hour.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            Num_Hour.BackColor = ThemesManager.Theme.FullScreenBackColor;
            Num_Hour.TitleOfNumBox = StringsManager.GetString("DateTime_Hour");
            Num_Min.Font = new System.Drawing.Font("Lucida Sans Unicode", 18F, System.Drawing.FontStyle.Regular);
            Num_Min.ForeColor = ThemesManager.Theme.NumSelectForeClr;
            Num_Min.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            Num_Min.BackColor = ThemesManager.Theme.FullScreenBackColor;
            Num_Min.TitleOfNumBox = StringsManager.GetString("DateTime_Minute");

            // The designer layout fits 24-hour mode; in 12-hour mode the hour and minute columns
            // move right to x=290 and x=452 and shrink to 163 wide, leaving the column at x=184
            // for the AM and PM labels.
            if (DateTimeEx.Is24HourFormat) {
                this.lblPM.Visible = this.lblAM.Visible = false;
            } else {
                this.lblPM.Visible = this.lblAM.Visible = true;

                this.lblHour.Location = new Point(290, 2);
                this.lblHour.Size = new Size(163, 83);
                this.lblMinute.Location = new Point(452, 2);
                this.lblMinute.Size = new Size(163, 83);
                this.Num_Min.Location = new Point(452, 84);
                this.Num_Min.Size = new Size(163, 249);
                this.Num_Hour.Location = new Point(290, 84);
                this.Num_Hour.Size = new Size(161, 249);
            }
            #endregion
        }

        #region 控件事件
        /// <summary>
        /// 标题
        /// </summary>  
        private void btnTitle_Tapped(object sender, EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// 取消
        /// </summary>  
        private void btnCancel_Tapped(object sender, EventArgs e) {
            this.Close();
        }
        /// <summary>
        /// ok
        /// </summary>        
        private void btnOK_Tapped(object sender, EventArgs e) {
            // Only hour and minute come from the selectors; year, month, day and second are taken
            // from the current time at the moment of the tap.
            DateTimeEx now = DateTimeEx.Now;

            int hour = Num_Hour.CurrentValue;
            if (!DateTimeEx.Is24HourFormat) {
                // Reverses the constructor's mapping: 12 AM gives 0, 12 PM gives 12, 3 PM gives
                // 15, and 9 AM stays 9.
                if (Num_Hour.CurrentValue == 12) {
                    if (_isAM) {
                        hour = 0;
                    } else {
                        hour = 12;
                    }
                } else {
                    if (_isAM) {
                        hour = Num_Hour.CurrentValue;
                    } else {
                        hour = hour + 12;
                    }
                }
            }

            int minute = Num_Min.CurrentValue;
            // The dialog closes only when SetSystemTime reports success; otherwise it stays open
            // with the chosen values so the user can try again or cancel.
            if (SystemClock.SetSystemTime(new DateTimeEx(now.Year, now.Month, now.Day, hour, minute, now.Second)))
                this.Close();
        }

        /// <summary>
        /// 选择上午
        /// </summary>  
        private void lblAM_Tapped(object sender, EventArgs e) {
            // Changes only the flag and the label colors; the hour selector keeps its 1–12 value
            // and is converted when OK is tapped.
            _isAM = true;
            this.lblPM.ForeColor = System.Drawing.Color.Gray;
            this.lblAM.ForeColor = System.Drawing.Color.White;

        }
        /// <summary>
        /// 选择下午
        /// </summary>        
        private void lblPM_Tapped(object sender, EventArgs e) {
            // Mirror of lblAM_Tapped: marks the afternoon, so OK adds 12 to any hour except 12.
            _isAM = false;
            this.lblAM.ForeColor = System.Drawing.Color.Gray;
            this.lblPM.ForeColor = System.Drawing.Color.White;
        }
        #endregion

        /// <summary>
        /// Stays null here, so Dispose skips it and only the base class disposes the child
        /// controls.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout for an 800x462 borderless form placed at y=338: Cancel fills the left
        /// column, OK the right column from x=615, and the title spans the bottom strip from y=332.
        /// The hour and minute selectors sit between them, showing three rows of 83 pixels in a
        /// height of 249.
        /// </summary>
        private void InitializeComponent() {
            this.btnCancel = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnOK = new VALDENOR.Windows.Controls.ucIconButton();
            this.btnTitle = new VALDENOR.Windows.Controls.ucIconButton();
            this.lblAM = new VALDENOR.Windows.Controls.ucLabel();
            this.lblPM = new VALDENOR.Windows.Controls.ucLabel();
            this.lblHour = new VALDENOR.Windows.Controls.ucLabel();
            this.lblMinute = new VALDENOR.Windows.Controls.ucLabel();
            this.Num_Min = new VALDENOR.UI.Components.ucNumsSelect();
            this.Num_Hour = new VALDENOR.UI.Components.ucNumsSelect();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Border = true;
            this.btnCancel.Location = new System.Drawing.Point(0, -2);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(185, 336);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.TransParent = false;
            // 
            // btnOK
            // 
            this.btnOK.Border = true;
            this.btnOK.Location = new System.Drawing.Point(615, -2);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(185, 336);
            this.btnOK.TabIndex = 1;
            this.btnOK.TransParent = false;
            // 
            // btnTitle
            // 
            this.btnTitle.Border = true;
            this.btnTitle.Location = new System.Drawing.Point(0, 332);
            this.btnTitle.Name = "btnTitle";
            this.btnTitle.Size = new System.Drawing.Size(800, 130);
            this.btnTitle.TabIndex = 2;
            this.btnTitle.TransParent = false;
            // 
            // lblAM
            // 
            this.lblAM.Border = true;
            this.lblAM.Location = new System.Drawing.Point(184, 84);
            this.lblAM.Name = "lblAM";
            this.lblAM.Size = new System.Drawing.Size(107, 83);
            this.lblAM.TabIndex = 5;
            this.lblAM.Text = "AM";
            this.lblAM.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.OverlayImageBelowText;
            // 
            // lblPM
            // 
            this.lblPM.Border = true;
            this.lblPM.Location = new System.Drawing.Point(184, 167);
            this.lblPM.Name = "lblPM";
            this.lblPM.Size = new System.Drawing.Size(107, 83);
            this.lblPM.TabIndex = 6;
            this.lblPM.Text = "PM";
            this.lblPM.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.OverlayImageBelowText;
            // 
            // lblHour
            // 
            this.lblHour.Border = true;
            this.lblHour.Location = new System.Drawing.Point(185, 2);
            this.lblHour.Name = "lblHour";
            this.lblHour.Size = new System.Drawing.Size(215, 82);
            this.lblHour.TabIndex = 7;
            this.lblHour.Text = "Hour";
            this.lblHour.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.OverlayImageBelowText;
            // 
            // lblMinute
            // 
            this.lblMinute.Border = true;
            this.lblMinute.Location = new System.Drawing.Point(400, 2);
            this.lblMinute.Name = "lblMinute";
            this.lblMinute.Size = new System.Drawing.Size(215, 82);
            this.lblMinute.TabIndex = 8;
            this.lblMinute.Text = "Minute";
            this.lblMinute.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.OverlayImageBelowText;
            // 
            // Num_Min
            // 
            this.Num_Min.ItemHeight = 83;
            this.Num_Min.Location = new System.Drawing.Point(399, 84);
            this.Num_Min.MiddleItemForeColor = System.Drawing.Color.White;
            this.Num_Min.Name = "Num_Min";
            this.Num_Min.Size = new System.Drawing.Size(214, 249);
            this.Num_Min.TabIndex = 4;
            // 
            // Num_Hour
            // 
            this.Num_Hour.ItemHeight = 83;
            this.Num_Hour.Location = new System.Drawing.Point(184, 84);
            this.Num_Hour.MiddleItemForeColor = System.Drawing.Color.White;
            this.Num_Hour.Name = "Num_Hour";
            this.Num_Hour.Size = new System.Drawing.Size(215, 249);
            this.Num_Hour.TabIndex = 3;
            // 
            // EditTimeForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 462);
            this.Controls.Add(this.Num_Min);
            this.Controls.Add(this.Num_Hour);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnTitle);
            this.Controls.Add(this.lblAM);
            this.Controls.Add(this.lblPM);
            this.Controls.Add(this.lblHour);
            this.Controls.Add(this.lblMinute);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 338);
            this.Name = "EditTimeForm";
            this.Text = "ucTimeForm";
            this.ResumeLayout(false);

        }
    }
}
