/*
 * Builds the first main screen: a menu bar, an electric-signal channel panel and a pressure
 * channel panel, each attached as a child of this control. Tapping either channel opens that
 * channel's settings window without blocking, while the menu bar's button opens the main menu
 * modally.
 */
using System;
using System.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Forms;
using VALDENOR.UI.Components;
using VALDENOR.Module;
using VALDENOR.Module.Electricity;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// 主界面1
    /// </summary>
    public class MainScreen1 : ucUserControl
    {
        private ElectricMenuForm _electricMenu;
        private PressureMenuForm _pressureMenu;
        private ucMainMenuBar _mainMenuBar;
        private ucElectricChannel _electricChannel;
        private ucPressureChannel _pressureChannel;
        private System.ComponentModel.IContainer components = null;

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
            SuspendLayout();
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "MainScreen1";
            Size = new System.Drawing.Size(800, 800);
            ResumeLayout(false);
        }

        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public MainScreen1()
        {
            InitializeComponent();
            // Layout is suspended while the children are created and attached, then resumed at the
            // end without forcing a layout pass.
            SuspendLayout();
            BackgroundImage = ImagesManager.MainScreen.BackGround_1;
            IsVacateArc = true;
            KeyColor = System.Drawing.Color.Black;

            // 添加菜单条
            _mainMenuBar = new ucMainMenuBar(3, 0, ImagesManager.Menu.MainMenu);
            // The menu bar calls btnMenu directly through its own delegate type rather than
            // through an EventHandler.
            _mainMenuBar.OnbtnMenuTapped = new ucMainMenuBar.OnbtnMenuTappedHandler(btnMenu);
            _mainMenuBar.Parent = this;

            // 电信号通道
            _electricChannel = new ucElectricChannel();
            // Fills the full 800-pixel width of the screen, from y 155 down to y 385.
            _electricChannel.Location = new System.Drawing.Point(0, 155);
            _electricChannel.Size = new System.Drawing.Size(800, 230);
            _electricChannel.Parent = this;
            _electricChannel.Tapped += new EventHandler(_electricChannel_Tapped);

            // 压力通道
            _pressureChannel = new ucPressureChannel();
            // The pressure channel gets only a style here; its position and size come from the
            // control itself.
            _pressureChannel.Style = ucPressureChannelStyle.Main1Mode;
            _pressureChannel.Parent = this;
            _pressureChannel.Tapped += new EventHandler(_pressureChannel_Tapped);

            ResumeLayout(false);
        }
        private void _pressureChannel_Tapped(object sender, EventArgs e)
        {
            // Each tap creates a new form, and the field keeps only the most recent one.
            _pressureMenu = new PressureMenuForm();
            _pressureMenu.Show();
        }

        private void _electricChannel_Tapped(object sender, EventArgs e)
        {
                _electricMenu = new ElectricMenuForm();
                _electricMenu.Show();
        }

        private void btnMenu()
        {
            // ShowDialog blocks until the menu closes, and the using block disposes the form right
            // after that.
            using (MainMenuForm menu = new MainMenuForm())
            {
                menu.ShowDialog();
            }
        }


        #endregion
    }
}
