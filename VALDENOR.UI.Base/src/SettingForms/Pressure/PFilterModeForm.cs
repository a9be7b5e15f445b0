/*
 * Lets the user pick a pressure filter type from two radio buttons, with the button matching the
 * constructor's type shown checked. Tapping a button stores its FilterType, closes the form and
 * reports the result through ModalessFormResult. Tapping the title bar closes the form without
 * reporting.
 */
using System;
using System.Text;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using System.Drawing;
using VALDENOR.Windows.Controls;
using VALDENOR.UI.Components;
using VALDENOR.Resources;
using VALDENOR.Module.Functions;

namespace VALDENOR.UI.Base.SettingForms.Pressure
{
    /// <summary>
    /// 压力右侧通道滤波方式选择窗体
    /// </summary>
    public class PFilterModeForm : ucModalessForm
    {
        private FilterType _selectedItem;
        private ucTitleBar titleBar;

        /// <summary>
        /// Until a radio button is tapped, this returns default(FilterType), not the type passed to
        /// the constructor.
        /// </summary>
        public FilterType SelectedItem
        {
            get { return _selectedItem; }
        }

        private Image _background = ImagesManager.MainScreen.HalfTopBackground;
        private System.ComponentModel.IContainer components = null;

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type">The type.</param>
        public PFilterModeForm(FilterType type)
        {
            InitializeComponent();
            SuspendLayout();

            BackColor = ThemesManager.Theme.FullScreenBackColor;

            titleBar.Style = TitleBarStyle.FormBackArrow;
            titleBar.Title = StringsManager.GetString("Filter_Type");
            titleBar.Tapped += new EventHandler(titleBar_Tapped);

            ucRadioButton rBtnAverage = new ucRadioButton();
            rBtnAverage.Size = new Size(450, 80);
            rBtnAverage.Location = new Point(175, 165);
            // Tag carries the FilterType that RadioButton_Tapped reads back, so each radio
            // button's Tag must hold a FilterType value.
            rBtnAverage.Tag = FilterType.Average;
            rBtnAverage.Text = StringsManager.GetString("Filter_Type_Average");
            rBtnAverage.Parent = this;
            rBtnAverage.Checked = type == FilterType.Average;
            rBtnAverage.Tapped += new EventHandler(RadioButton_Tapped);

            ucRadioButton rBtnFirstOrder = new ucRadioButton();
            rBtnFirstOrder.Size = new Size(450, 80);
            // Placed 85 pixels below the first button: its 80-pixel height plus a 5-pixel gap.
            rBtnFirstOrder.Location = new Point(175, 250);
            rBtnFirstOrder.Tag = FilterType.FirstOrder;
            rBtnFirstOrder.Text = StringsManager.GetString("Filter_Type_FirstOrder");
            rBtnFirstOrder.Parent = this;
            rBtnFirstOrder.Checked = type == FilterType.FirstOrder;
            rBtnFirstOrder.Tapped += new EventHandler(RadioButton_Tapped);

            
            ResumeLayout(false);
        }
        #endregion

        #region 事件处理
        /// <summary>
        /// 单选按钮触击
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">事件参数</param>
        private void RadioButton_Tapped(object sender, EventArgs e)
        {
            ucRadioButton rBtn = sender as ucRadioButton;
            if (rBtn != null)
            {
                // The cast unboxes the Tag and throws InvalidCastException if it holds anything
                // other than a FilterType.
                _selectedItem = (FilterType)rBtn.Tag;
                // The selection is stored before the form closes, and listeners get true only
                // after Close, so they can read SelectedItem from the closed form.
                Close();
                if (ModalessFormResult != null)
                    ModalessFormResult(this, true);
            }
        }

        /// <summary>
        /// 标题栏触击
        /// </summary>
        /// <param name="sender">事件来源</param>
        /// <param name="e">事件参数</param>
        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // Closing here raises no ModalessFormResult, so listeners are not told of the
            // dismissal.
            Close();
        }
        #endregion

        #region 自定义绘图过程/重绘
        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws the half-screen background over the whole client area with black as the color
            // key, then calls ArcForm.Entity.DrawAllBmp.
            VALDENOR.Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            titleBar = new ucTitleBar();
            SuspendLayout();
            titleBar.Location = new Point(0, 0);
            titleBar.Name = "titleBar";
            titleBar.TabIndex = 0;
            titleBar.Title = "";
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(800, 400);
            Controls.Add(titleBar);
            FormBorderStyle = FormBorderStyle.None;
            Name = "PFilterModeForm";
            Text = "PFilterModeForm";
            ResumeLayout(false);
        }
    }
}
