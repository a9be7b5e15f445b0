/*
 * A test form with one "setup" button that opens MainMenuForm as a modal dialog.
 */
namespace VALDENOR.UI
{
    public class DebugForm : System.Windows.Forms.Form
    {
        #region Windows Form Designer generated code

        private System.Windows.Forms.Button btnSetup;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public DebugForm()
        {
            InitializeComponent();
        }

        private void btnSetup_Click(object sender, System.EventArgs e)
        {
            // The main menu form is disposed as soon as its dialog returns.
            using (VALDENOR.UI.Base.MainMenuForm mainMenuFrom = new VALDENOR.UI.Base.MainMenuForm())
                mainMenuFrom.ShowDialog();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            btnSetup = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btnSetup
            // 
            btnSetup.Location = new System.Drawing.Point(258, 204);
            btnSetup.Name = "btnSetup";
            btnSetup.Size = new System.Drawing.Size(233, 81);
            btnSetup.TabIndex = 0;
            btnSetup.Text = "setup";
            btnSetup.Click += new System.EventHandler(btnSetup_Click);
            // 
            // DebugForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoScroll = true;
            ClientSize = new System.Drawing.Size(798, 775);
            Controls.Add(btnSetup);
            Name = "DebugForm";
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            Text = "DebugForm";
            ResumeLayout(false);
        }


        #endregion
    }
}
