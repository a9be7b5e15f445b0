/*
 * Lets the user pick how many digits the current pressure channel displays. The constructor fills
 * three list rows from options, which shift up by one for a high-precision sensor. It then marks
 * the row matching the channel's Digits and subscribes to the channel's process value event. Each
 * reading refreshes every row's preview of that value at the row's digit count. Tapping a row
 * writes its count to the channel and closes, the back arrow closes without a change, and
 * OnClosing unsubscribes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.UI.Components;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Base;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Helper;
using SelreFen.OS;
using SelreFen.Conversion;

namespace VALDENOR.UI.Base.SettingForms.Pressure
{
    public class PResolutionForm : VALDENOR.Windows.Forms.ucModalessForm
    {
        /// <summary>
        /// Drawn behind the rows in OnPaint, with black passed as the colour key.
        /// </summary>
        private Image _background = ImagesManager.MainScreen.HalfTopBackground;
        /// <summary>
        /// Text colour of the rows that don't match the channel's current Digits; _selectedColor
        /// marks the one that does.
        /// </summary>
        private Color _normalColor = ThemesManager.Theme.ListItemForeClr;
        private Color _selectedColor = ThemesManager.Theme.MainScreenUnitClr;

        /// <summary>
        /// Rebuilt from the channel's PRange on each reading; SetDigits then changes it between the
        /// three previews.
        /// </summary>
        private TPressureRange _range;
        /// <summary>
        /// Its length must match options, since rows and options are paired by index.
        /// </summary>
        private VALDENOR.Windows.Controls.ucListItem[] listItems = new ucListItem[3];

        /// <summary>
        /// Digit counts offered, one per row. Rows liDigits4/5/6 take them by position, so with a
        /// high-precision sensor liDigits4 offers 5 digits.
        /// </summary>
        private int[] options = new int[] { 4, 5, 6 };
        /// <summary>
        /// Digit count of row 0, reset to options[0] in the constructor; subtracting it from a
        /// digit count gives the row index, e.g. 6 - 4 = 2.
        /// </summary>
        private int start = 4;

        #region Constructor

        private System.ComponentModel.IContainer components = null;

        public PResolutionForm()
        {
            InitializeComponent();

            // IPM.Entity is cast to PressureChannel throughout, so the form expects the current
            // entity to be a pressure channel.
            if (((PressureChannel)IPM.Entity).IsHighPrecisionSensor)
            {
                options = new int[] { 5, 6, 7 };
            }
            start = options[0];

			// Layout is suspended while the title and row styles are set, then resumed without
			// forcing a layout pass.
			SuspendLayout();
			titleBar.Title = VALDENOR.Resources.StringsManager.GetString("Resolution");
            titleBar.Style = TitleBarStyle.ArrowBack;
            titleBar.Tapped += titleBar_Tapped;

            listItems[0] = liDigits4;
            listItems[1] = liDigits5;
            listItems[2] = liDigits6;

            for (int i = 0; i < listItems.Length; i++)
            {
                listItems[i].BackColor = ThemesManager.Theme.FullScreenBackColor;
                listItems[i].BorderColor = ThemesManager.Theme.ListItemHalfFormBorderClr;
                // The head text assumes options are consecutive: start 5 labels the rows "5", "6"
                // and "7".
                listItems[i].LocalizableHeadTextKeyword = (i + start).ToString();
                listItems[i].TailTextColor = listItems[i].ForeColor = _normalColor;
            }

            // Only the last row drops its border.
            listItems[listItems.Length - 1].Border = false;

            // Highlights the current setting. Digits must be one of options; for example, Digits 6
            // with start 5 marks row 1.
            listItems[((PressureChannel)IPM.Entity).Digits - start].TailTextColor = listItems[((PressureChannel)IPM.Entity).Digits - start].ForeColor = _selectedColor;

            ((PressureChannel)IPM.Entity).OnProcessValueChanged += Entity_OnProcessValueChanged;
            ResumeLayout(false);
        }

        /// <summary>
        /// Each time the channel's process value changes, all three previews are rebuilt from the
        /// latest reading, so each row shows that reading at its own digit count.
        /// </summary>
        void Entity_OnProcessValueChanged(IChannel sender)
        {
            // Row texts are set inside UIThreadSafe, since the channel raises this event and the
            // handler touches controls.
            this.UIThreadSafe(() =>
            {
                _range = new TPressureRange(((PressureChannel)IPM.Entity).PRange);

                double pressure = ((PressureChannel)IPM.Entity).PV.Value;
                string unit = ((PressureChannel)IPM.Entity).PV.UnitName;

                // The calls follow the order of options, so pressure4/5/6 match rows liDigits4/5/6
                // by position, not by digit count.
                TRange.SetDigits(_range, options[0]);
                string pressure4 = Format(pressure, _range.Digits, _range.Decimals);

                TRange.SetDigits(_range, options[1]);
                string pressure5 = Format(pressure, _range.Digits, _range.Decimals);

                TRange.SetDigits(_range, options[2]);
                string pressure6 = Format(pressure, _range.Digits, _range.Decimals);

                // All rows share one unit; only the number changes with digit count.
                liDigits4.TailAdditionalText = liDigits5.TailAdditionalText = liDigits6.TailAdditionalText = unit;

                liDigits4.TailText = pressure4;
                liDigits5.TailText = pressure5;
                liDigits6.TailText = pressure6;
            }
            );
        }

        /// <summary>
        /// Infinite values are shown as signed overload text instead of being passed to
        /// TextConverter.
        /// </summary>
        private string Format(double Value, int Digits, int Decimals)
        {
            // For example, positive infinity gives "+OL" whatever Digits and Decimals are.
            if (double.IsNegativeInfinity(Value))
                return "-OL";
            else if (double.IsPositiveInfinity(Value))
                return "+OL";
            else
                return TextConverter.Format(Value, Digits, Decimals);
        }

        #endregion

        /// <summary>
        /// Back arrow: closes without touching Digits.
        /// </summary>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Removes the handler added in the constructor, so the channel no longer updates this form
        /// after it closes.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            ((PressureChannel)IPM.Entity).OnProcessValueChanged -= Entity_OnProcessValueChanged;
            base.OnClosing(e);
        }

        #region Event handlers

        /// <summary>
        /// The keyed background is drawn in place of the default painting, and
        /// ArcForm.Entity.DrawAllBmp is then called on every repaint.
        /// </summary>
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// Writes the chosen count straight to the channel and closes. No ModalessFormResult is
        /// raised.
        /// </summary>
        private void liDigits4_Tapped(object sender, EventArgs e)
        {
            ((PressureChannel)IPM.Entity).Digits = options[0];
            Close();
        }

        /// <summary>
        /// Same as liDigits4_Tapped for row 1, e.g. 6 digits on a high-precision sensor.
        /// </summary>
        private void liDigits5_Tapped(object sender, EventArgs e)
        {
            ((PressureChannel)IPM.Entity).Digits = options[1];
            Close();
        }

        /// <summary>
        /// Row 2 takes the last option, 6 or 7.
        /// </summary>
        private void liDigits6_Tapped(object sender, EventArgs e)
        {
            ((PressureChannel)IPM.Entity).Digits = options[2];
            Close();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Disposes the designer container, which nothing here assigns, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Places the rows top to bottom at y 136, 224 and 312, each 88 high, under the title bar.
        /// Head texts are left empty for the constructor to fill, and each row's Tapped event goes
        /// to its own handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.liDigits6 = new VALDENOR.Windows.Controls.ucListItem();
            this.liDigits4 = new VALDENOR.Windows.Controls.ucListItem();
            this.liDigits5 = new VALDENOR.Windows.Controls.ucListItem();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // liDigits6
            // 
            this.liDigits6.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadAndTail;
            this.liDigits6.LocalizableHeadTextKeyword = "";
            this.liDigits6.Location = new System.Drawing.Point(150, 312);
            this.liDigits6.Name = "liDigits6";
            this.liDigits6.Size = new System.Drawing.Size(500, 88);
            this.liDigits6.TabIndex = 1;
            this.liDigits6.Tapped += new System.EventHandler(this.liDigits6_Tapped);
            // 
            // liDigits4
            // 
            this.liDigits4.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadAndTail;
            this.liDigits4.LocalizableHeadTextKeyword = "";
            this.liDigits4.Location = new System.Drawing.Point(150, 136);
            this.liDigits4.Name = "liDigits4";
            this.liDigits4.Size = new System.Drawing.Size(500, 88);
            this.liDigits4.TabIndex = 2;
            this.liDigits4.Tapped += new System.EventHandler(this.liDigits4_Tapped);
            // 
            // liDigits5
            // 
            this.liDigits5.ItemStyle = VALDENOR.Windows.Helper.ListItemStyle.HeadAndTail;
            this.liDigits5.LocalizableHeadTextKeyword = "";
            this.liDigits5.Location = new System.Drawing.Point(150, 224);
            this.liDigits5.Name = "liDigits5";
            this.liDigits5.Size = new System.Drawing.Size(500, 88);
            this.liDigits5.TabIndex = 3;
            this.liDigits5.Tapped += new System.EventHandler(this.liDigits5_Tapped);
            // 
            // PResolutionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 400);
            this.Controls.Add(this.liDigits5);
            this.Controls.Add(this.liDigits4);
            this.Controls.Add(this.liDigits6);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PResolutionForm";
            this.Text = "PResolutionForm";
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The constructor pairs liDigits4/5/6 with options by position, not by the digit in their
        /// names.
        /// </summary>
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private VALDENOR.Windows.Controls.ucListItem liDigits6;
        private VALDENOR.Windows.Controls.ucListItem liDigits4;
        private VALDENOR.Windows.Controls.ucListItem liDigits5;


        #endregion
    }
}
