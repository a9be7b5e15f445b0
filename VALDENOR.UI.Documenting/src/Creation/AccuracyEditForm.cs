/*
 * Modal picker for an accuracy value. The constructor lays out one radio button per supplied
 * option plus a final custom button, and the caller reads Accuracy after ShowDialog returns OK.
 * Tapping a preset stores its rounded value and closes with OK. The custom button opens a modeless
 * numeric box and closes with OK only when that box is confirmed. The back button in the menu bar
 * closes with Cancel.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using SelreFen.Application.Core;
using SelreFen.Conversion;

using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Documenting.Creation
{
    public class AccuracyEditForm : VALDENOR.Windows.Forms.ucForm
    {
        #region 成员变量
        private VALDENOR.UI.Components.ucTitleBar titleBar;
        private ucMainMenuBar _menuBar;
        private ucRadioButton btnCustom;
        private Image _background = ImagesManager.MainScreen.BackGround;
        /// <summary>
        /// Preset values passed to the constructor; each preset button's Tag holds one of them as a
        /// boxed float.
        /// </summary>
        private float[] options = null;

        private float _accuracy;
        /// <summary>
        /// Stays 0 unless a preset or custom value is accepted, so callers should read it only
        /// after an OK result.
        /// </summary>
        public float Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }
        #endregion
        private System.ComponentModel.IContainer components = null;

        #region 成员方法
        public AccuracyEditForm(string title, string unitName, float[] AccuracyList)
        {
            InitializeComponent();
            this.SuspendLayout();
            this.titleBar.Title = title;
            this.titleBar.Style = TitleBarStyle.Greater;
            this.titleBar.Tapped += new EventHandler(titleBar_Tapped);
            this._menuBar = new ucMainMenuBar(ImagesManager.General.Back);
            this._menuBar.OnbtnMenuTapped = btnMenu;
            this._menuBar.Parent = this;
            options = AccuracyList;

            // Rows needed for two columns holding the presets plus the custom button, i.e. the
            // ceiling of half of options.Length + 1. With 4 presets there are 5 buttons, so 5/2 +
            // 5%2 = 3 rows. An empty list gives 1 row holding only the custom button; a null list
            // throws here.
            int rows = (options.Length + 1) / 2 + (options.Length + 1) % 2;
            for (int i = 0; i < options.Length + 1; i++)
            {
                // Buttons fill column by column: column i / rows is placed at x = 150 + 250 per
                // column, and row i % rows at y = 150 + 80 per row. With 3 rows, index 4 lands in
                // column 1, row 1, at (400, 230).
                if (i == options.Length)
                {
                    btnCustom = new ucRadioButton();

                    btnCustom.Image = null;
                    btnCustom.Size = new Size(230, 70);
                    btnCustom.Location = new Point(150 + (i / rows) * 250, (i % rows) * 80 + 150);
                    btnCustom.Parent = this;
                    btnCustom.Tapped += new EventHandler(BtnCustom_Tapped);
                    btnCustom.Text = StringsManager.GetString("StepMode_Custom");
                }
                else
                {
                    ucRadioButton tmpBtn = new ucRadioButton();
                    tmpBtn.Image = null;
                    tmpBtn.Size = new Size(230, 70);
                    tmpBtn.Location = new Point(150 + (i / rows) * 250, (i % rows) * 80 + 150);
                    tmpBtn.Parent = this;
                    tmpBtn.Tag = options[i];
                    tmpBtn.Text = string.Format("{0}{1}", SelreFen.Conversion.TextConverter.Format(options[i], 3), unitName);
                    tmpBtn.Tapped += new EventHandler(Btn_Tapped);
                }
            }

            this.ResumeLayout(false);
        }

        private void Btn_Tapped(object sender, EventArgs e)
        {
            // Unboxes the Tag as float, so a Tag of any other type would throw. Rounding to 3
            // decimals matches the 3 digits shown on the button. Setting DialogResult closes the
            // modal dialog.
            this._accuracy = (float)Math.Round((float)((VALDENOR.Windows.Controls.ucRadioButton)sender).Tag, 3);
            this.DialogResult = DialogResult.OK;
        }

        private void BtnCustom_Tapped(object sender, EventArgs e)
        {
            // Custom entry is limited to 0.001–100 with 3 decimals, starts at the lower bound, and
            // shows that range as its message.
            NumericBox rangebox = new NumericBox();
            rangebox.LowLimit = 0.001;
            rangebox.HighLimit = 100;
            rangebox.Decimals = 3;
            rangebox.Value = 0.001;
            rangebox.Title = StringsManager.GetString("StepMode_Custom");
            rangebox.Message = string.Format("({0}~{1})", rangebox.LowLimit, rangebox.HighLimit);
            // The box is modeless, so the choice arrives in this callback. Declining unchecks the
            // custom button so that no option stays marked.
            rangebox.ModalessFormResult = delegate(object entity, bool result)
            {
                if (result)
                {
                    this._accuracy = (float)Math.Round(rangebox.Value, 3);
                    this.DialogResult = DialogResult.OK;
                }
                else
                    this.btnCustom.Checked = false;
            };
            rangebox.Show();
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            if (VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter != null)
                VALDENOR.UI.Components.ucTitleBar.OnCallControlCenter(this);
        }

        private void btnMenu()
        {
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            // Draws the background with black as the transparent color key; base.OnPaint is not
            // called.
            GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }


        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new VALDENOR.UI.Components.ucTitleBar();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new System.Drawing.Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // AccuracyEditForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(800, 800);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AccuracyEditForm";
            this.Text = "AccuracyEditForm";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
