/*
 * Presents a menu for re-ranging a connected HART device's lower or upper range value. Each of the
 * two buttons first requires an online DD device, then reads sensor information behind a splash
 * popup and, only if that read succeeds, opens a ReRangeForm with the returned units and sensor
 * type parameter. The two handlers differ only in the flag passed to
 * HartUIHelper.ReadingSensorInfo (true for LRV, false for URV) and in the title given to the new
 * form. Tapping the title bar closes this form, and OnPaint draws a full-screen background image.
 */
namespace VALDENOR.UI.HART.Service
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.FieldBus.HART;
    using VALDENOR.FieldBus.HARTDD.Parser.Common;
    using VALDENOR.Module.Electricity.HartHelper;
    using VALDENOR.Resources;
    using VALDENOR.UI.Components;
    using VALDENOR.UI.Components.PopupForms;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;

    /// <summary>
    /// application panel of HART service Set LRV_or_URV
    /// </summary>
    public class ReRangeSelectForm : ucModalessForm
    {
        /// <summary>
        /// Full-screen background image, drawn across the whole client area on every paint.
        /// </summary>
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.FullBackground;
        private ucTitleBar titleBar;
        private ucButton btnLRVReRange;
        private ucButton btnURVReRange;

        /// <summary>
        /// Initializes a new instance of the ReRangeSelectForm class
        /// </summary>
        public ReRangeSelectForm()
        {
            this.InitializeComponent();
            // Layout is suspended after InitializeComponent so the title, font and color changes
            // below are applied together when ResumeLayout runs.
            this.SuspendLayout();
            // The title comes from the device description label lookup, while the button captions
            // come from the string table.
            this.titleBar.Title = HartUtils.GetDDLabel("ReRange");
            this.titleBar.Style = TitleBarStyle.BackLabel;
            this.titleBar.Tapped += new EventHandler(this.titleBar_Tapped);

            this.btnLRVReRange.Text = StringsManager.GetString("HART_LRV_ReRange");
            this.btnLRVReRange.Font = new Font("Arial", 22.0f, FontStyle.Bold);
            this.btnLRVReRange.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            this.btnURVReRange.Text = StringsManager.GetString("HART_URV_ReRange");
            this.btnURVReRange.Font = new Font("Arial", 22.0f, FontStyle.Bold);
            this.btnURVReRange.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;


            this.ResumeLayout(false);
        }

        /// <summary>
        /// set LRV
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> EventArgs </param>
        private void btnLRVReRange_Tapped(object sender, EventArgs e)
        {
            // Without an online DD device nothing is read and no popup is shown, so the tap is
            // silently ignored.
            if (VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice == null)
            {
                return;
            }

            // The returned Guid identifies this popup so the matching CloseSplashingPopup call can
            // remove it.
            Guid g = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed"), StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed_Title"));
            string[] snUnits;
            Param curSensorTypeParam;
            bool success = HartUIHelper.ReadingSensorInfo(true, out snUnits, out curSensorTypeParam);
            // The popup is closed before the result is checked, so it is removed whether the read
            // succeeded or not.
            GlobalPopupManager.CloseSplashingPopup(g);

            // After a failed read the out values are not used and no form opens.
            if (!success)
            {
                return;
            }
            ReRangeForm form = new ReRangeForm(StringsManager.GetString("HART_LRV_ReRange"), snUnits, curSensorTypeParam);
            form.Show();
        }

        /// <summary>
        /// set URV
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> EventArgs </param>
        private void btnURVReRange_Tapped(object sender, EventArgs e)
        {
            if (VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.OnlineHartDDDevice == null)
            {
                return;
            }

            Guid g = GlobalPopupManager.ShowSplashingPopup(StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed"), StringsManager.GetString("HART_Initial_Sensor_Trim_Proceed_Title"));
            string[] snUnits;
            Param curSensorTypeParam;
            // Passing false selects the upper range value; the LRV handler passes true.
            bool success = HartUIHelper.ReadingSensorInfo(false, out snUnits, out curSensorTypeParam);
            GlobalPopupManager.CloseSplashingPopup(g);

            if (!success)
            {
                return;
            }
            ReRangeForm form = new ReRangeForm(StringsManager.GetString("HART_URV_ReRange"), snUnits, curSensorTypeParam);
            form.Show();
        }

        /// <summary>
        /// page return
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> EventArgs </param>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// This method is used to Drow the forms background
        /// </summary>
        /// <param name="e">of type PaintEventArgs</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // The background is painted first, with Color.Black passed as the color key argument,
            // and ArcForm.Entity.DrawAllBmp runs after it.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; everything else is left to
            // base.Dispose.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.btnLRVReRange = new VALDENOR.Windows.Controls.ucButton();
            this.btnURVReRange = new VALDENOR.Windows.Controls.ucButton();
            this.SuspendLayout();
            //
            // titleBar
            //
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            //
            // btnLRVReRange
            //
            this.btnLRVReRange.Location = new System.Drawing.Point(150, 180);
            this.btnLRVReRange.Name = "btnLRVReRange";
            this.btnLRVReRange.Size = new System.Drawing.Size(500, 80);
            this.btnLRVReRange.TabIndex = 1;
            this.btnLRVReRange.TransParent = false;
            this.btnLRVReRange.Tapped += new System.EventHandler(this.btnLRVReRange_Tapped);
            //
            // btnURVReRange
            //
            this.btnURVReRange.Location = new System.Drawing.Point(150, 280);
            this.btnURVReRange.Name = "btnURVReRange";
            this.btnURVReRange.Size = new System.Drawing.Size(500, 80);
            this.btnURVReRange.TabIndex = 2;
            this.btnURVReRange.TransParent = false;
            this.btnURVReRange.Tapped += new System.EventHandler(this.btnURVReRange_Tapped);
            //
            // ReRangeSelectForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.btnURVReRange);
            this.Controls.Add(this.btnLRVReRange);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ReRangeSelectForm";
            this.Text = "ReRangeSelectForm";
            this.ResumeLayout(false);
        }

        #endregion

        private IContainer components = null;
    }
}
