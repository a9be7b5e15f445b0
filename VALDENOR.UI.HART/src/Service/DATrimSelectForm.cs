namespace VALDENOR.UI.HART.Service
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using VALDENOR.FieldBus.HARTDD.Parser.Common;
    using VALDENOR.Resources;
    using VALDENOR.UI.Components;
    using VALDENOR.UI.Components.PopupForms;
    using VALDENOR.Windows.Controls;
    using VALDENOR.Windows.Forms;
    using VALDENOR.Windows.Helper;

    /// <summary>
    /// application panel of HART service Trim_Analog_Output
    /// </summary>
    public class DATrimSelectForm : ucModalessForm
    {
        private Image _background = VALDENOR.Resources.ImagesManager.MainScreen.FullBackground;
        private ucButton btnDAzero;
        private ucButton btnDAGain;
        private ucTitleBar titleBar;

        /// <summary>
        /// Initializes a new instance of the DATrimSelectForm class
        /// </summary>
        public DATrimSelectForm()
        {
            // As on the re-range screen, the title, its style and the back handler are set here
            // because the designer code leaves the title empty and does not hook the title bar.
            this.InitializeComponent();
            this.SuspendLayout();
            this.titleBar.Title = StringsManager.GetString("HART_DA_Trim");
            this.titleBar.Style = TitleBarStyle.BackLabel;
            this.titleBar.Tapped += new EventHandler(this.titleBar_Tapped);

            this.btnDAzero.Text = StringsManager.GetString("HART_DA_Zero");
            this.btnDAzero.Font = new Font("Arial", 22.0f, FontStyle.Bold);
            this.btnDAzero.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;
            this.btnDAGain.Text = StringsManager.GetString("HART_DA_Gain");
            this.btnDAGain.Font = new Font("Arial", 22.0f, FontStyle.Bold);
            this.btnDAGain.BackColor = VALDENOR.Resources.ThemesManager.Theme.FullScreenBackColor;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// DAZero trim
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> EventArgs </param>
        private void btnDAzero_Tapped(object sender, EventArgs e)
        {
            // Unlike the re-range screen, there is no online-device check and no sensor read, so
            // the trim form opens at once. DAType picks zero trim, and the form title matches the
            // button text.
            DATrimForm form = new DATrimForm(StringsManager.GetString("HART_DA_Zero"), DAType.DA_Zero);
            form.Show();
        }

        /// <summary>
        /// DAGain trim
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> EventArgs </param>
        private void btnDAGain_Tapped(object sender, EventArgs e)
        {
            // Same as zero trim but with DA_Gain. It is shown modeless, so this screen stays open
            // beneath it.
            DATrimForm form = new DATrimForm(StringsManager.GetString("HART_DA_Gain"), DAType.DA_Gain);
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
            // Draws the themed background over the whole client area, with black passed as the
            // color key.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, this._background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            // Runs after the background is drawn so its output lands on top; keep this order.
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components starts as null, so disposal only happens once it has been assigned.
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
            this.btnDAzero = new VALDENOR.Windows.Controls.ucButton();
            this.btnDAGain = new VALDENOR.Windows.Controls.ucButton();
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            //
            // btnDAzero
            //
            this.btnDAzero.Location = new System.Drawing.Point(150, 180);
            this.btnDAzero.Name = "btnDAzero";
            this.btnDAzero.Size = new System.Drawing.Size(500, 80);
            this.btnDAzero.TabIndex = 0;
            this.btnDAzero.TransParent = false;
            this.btnDAzero.Tapped += new System.EventHandler(this.btnDAzero_Tapped);
            //
            // btnDAGain
            //
            this.btnDAGain.Location = new System.Drawing.Point(150, 280);
            this.btnDAGain.Name = "btnDAGain";
            this.btnDAGain.Size = new System.Drawing.Size(500, 80);
            this.btnDAGain.TabIndex = 1;
            this.btnDAGain.TransParent = false;
            this.btnDAGain.Tapped += new System.EventHandler(this.btnDAGain_Tapped);
            //
            // titleBar
            //
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 2;
            this.titleBar.Title = "";
            //
            // DATrimSelectForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.Controls.Add(this.btnDAzero);
            this.Controls.Add(this.btnDAGain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "DATrimSelectForm";
            this.Text = "LoopTestForm";
            this.ResumeLayout(false);
        }

        #endregion

        private IContainer components = null;
    }
}
