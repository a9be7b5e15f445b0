/*
 * Edits a span as hours, minutes and seconds in three number pickers, for a caller that listens on
 * ModalessFormResult. The constructor clamps the given span into the pickers' ranges but keeps the
 * original in _timeSpan, so TimeSpan still returns it after Cancel or a title tap. Only OK
 * rebuilds _timeSpan from the three CurrentValue readings. OK and Cancel close the form first and
 * then raise the result; the title only closes it.
 */
using System;
using System.Drawing;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Components
{
    /// <summary>
    /// Time span input box, laid out as EditTimeForm: hour, minute and second pickers between the
    /// Cancel and OK buttons, the title below. OK reports true with TimeSpan holding the picked
    /// span; Cancel reports false; the title closes without a result.
    /// </summary>
    public class TimeSpanEditForm : ucModalessForm
    {
        private ucIconButton btnCancel;
        private ucIconButton btnOK;
        private ucIconButton btnTitle;
        private ucNumsSelect Num_Hour;
        private ucNumsSelect Num_Min;
        private ucNumsSelect Num_Sec;
        private Image _background = ImagesManager.Setup.DatetimeEditBackground;
        private TimeSpan _timeSpan;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Spans of a day or more show as 23:59:59; parts below a second are dropped.
        /// </summary>
        public TimeSpanEditForm(string title, TimeSpan timeSpan)
        {
            InitializeComponent();
            SuspendLayout();
            Image = _background;
            _timeSpan = timeSpan;
            // Worked cases: 1.02:03:04 shows 23:59:59, -00:05:00 shows 00:00:00, and 01:30:15.700
            // shows 1, 30 and 15, because only the Hours, Minutes and Seconds components are read
            // below.
            TimeSpan shown = timeSpan >= TimeSpan.FromDays(1) ? new TimeSpan(23, 59, 59)
                : (timeSpan < TimeSpan.Zero ? TimeSpan.Zero : timeSpan);

            btnTitle.Text = title;
            btnTitle.Font = new Font("Lucida Sans Unicode", 22F, FontStyle.Bold);
            btnTitle.BackgroundImage = _background;
            btnTitle.Tapped += new EventHandler(btnTitle_Tapped);
            btnCancel.ImageRec = new Rectangle(90, 130, 55, 55);
            btnCancel.BackgroundImage = _background;
            btnCancel.Image = ImagesManager.General.Cancel;
            btnCancel.ActiveImage = ImagesManager.General.CancelActive;
            btnCancel.Tapped += new EventHandler(btnCancel_Tapped);
            btnOK.ImageRec = new Rectangle(50, 130, 55, 55);
            btnOK.BackgroundImage = _background;
            btnOK.Image = ImagesManager.General.Ok;
            btnOK.ActiveImage = ImagesManager.General.OkActive;
            btnOK.Tapped += new EventHandler(btnOK_Tapped);

            // The ranges match the TimeSpan components, 0–23 and 0–59, so the clamped value fits
            // each picker and OK can only build a span under one day.
            InitialPicker(Num_Hour, "DateTime_Hour", 0, 23, shown.Hours);
            InitialPicker(Num_Min, "DateTime_Minute", 0, 59, shown.Minutes);
            InitialPicker(Num_Sec, "DateTime_Second", 0, 59, shown.Seconds);
            ResumeLayout(false);
        }

        /// <summary>
        /// The span entered; until OK, the one given.
        /// </summary>
        public TimeSpan TimeSpan
        {
            get { return _timeSpan; }
        }

        private static void InitialPicker(ucNumsSelect picker, string titleKey, int min, int max, int current)
        {
            picker.Font = new Font("Lucida Sans Unicode", 18F, FontStyle.Regular);
            picker.ForeColor = ThemesManager.Theme.NumSelectForeClr;
            picker.BorderColor = ThemesManager.Theme.IconButtonBorderClr;
            picker.BackColor = ThemesManager.Theme.FullScreenBackColor;
            picker.TitleOfNumBox = StringsManager.GetString(titleKey);
            picker.ResetRange(min, max, current);
        }

        private void btnTitle_Tapped(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Reports false without touching _timeSpan, so TimeSpan keeps the constructor's value. The
        /// result is raised after Close, and nothing is raised when no handler is attached.
        /// </summary>
        private void btnCancel_Tapped(object sender, EventArgs e)
        {
            Close();
            if (ModalessFormResult != null)
                ModalessFormResult(this, false);
        }

        private void btnOK_Tapped(object sender, EventArgs e)
        {
            // Values come straight from the pickers: 2, 5 and 30 give 02:05:30.
            _timeSpan = new TimeSpan(Num_Hour.CurrentValue, Num_Min.CurrentValue, Num_Sec.CurrentValue);
            Close();
            if (ModalessFormResult != null)
                ModalessFormResult(this, true);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out an 800×462 strip. Cancel sits at x 0–185, the pickers at x 185, 328 and 471
        /// (143 wide each, ending at 614) and OK at x 615–800. The title runs from y 332 for 130
        /// px. At Location y 338 the form ends at y 800.
        /// </summary>
        private void InitializeComponent()
        {
            btnCancel = new ucIconButton();
            btnOK = new ucIconButton();
            btnTitle = new ucIconButton();
            Num_Hour = new ucNumsSelect();
            Num_Min = new ucNumsSelect();
            Num_Sec = new ucNumsSelect();
            SuspendLayout();
            btnCancel.Location = new Point(0, -2);
            btnCancel.Size = new Size(185, 336);
            btnCancel.TransParent = false;
            btnOK.Location = new Point(615, -2);
            btnOK.Size = new Size(185, 336);
            btnOK.TransParent = false;
            btnTitle.Location = new Point(0, 332);
            btnTitle.Size = new Size(800, 130);
            btnTitle.TransParent = false;
            Num_Hour.ItemHeight = 83;
            Num_Hour.Location = new Point(185, 84);
            Num_Hour.MiddleItemForeColor = Color.White;
            Num_Hour.Size = new Size(143, 249);
            Num_Min.ItemHeight = 83;
            Num_Min.Location = new Point(328, 84);
            Num_Min.MiddleItemForeColor = Color.White;
            Num_Min.Size = new Size(143, 249);
            Num_Sec.ItemHeight = 83;
            Num_Sec.Location = new Point(471, 84);
            Num_Sec.MiddleItemForeColor = Color.White;
            Num_Sec.Size = new Size(143, 249);
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new Size(800, 462);
            Controls.Add(Num_Hour);
            Controls.Add(Num_Min);
            Controls.Add(Num_Sec);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(btnTitle);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Location = new Point(0, 338);
            Name = "TimeSpanEditForm";
            ResumeLayout(false);
        }
    }
}
