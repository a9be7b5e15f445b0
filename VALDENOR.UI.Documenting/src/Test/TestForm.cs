/*
 * Serves as the base screen for a test: InitializeComponent builds a title bar and two 800-wide
 * bottom buttons, and the TRunningInfo constructor fills the title from the task name and sets the
 * button images. Back and menu taps reach protected virtual methods. Back_Tapped returns Cancel,
 * and Menu_Tapped does nothing here. GetTestCh wraps a module channel in the matching TestChannel
 * type. For indication channels it reads dial-gauge settings through UUT, so RunningInfo must be
 * set first. OnPaint draws the main-screen background with a black colour key, then lets ArcForm
 * draw its bitmaps.
 */
using System;
using System.Windows.Forms;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using System.Drawing;
using VALDENOR.UI.Components;
using VALDENOR.Windows.Helper;
using VALDENOR.Documenting;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Instruments;
using VALDENOR.UI.Documenting.Test.Channels;
using VALDENOR.UI.Documenting.Test.Components;
using VALDENOR.Resources.Themes;
using VALDENOR.UI.Documenting.Helper;
using VALDENOR.UI.Documenting.Creation;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Test
{
    /// <summary>
    /// 測試窗體
    /// </summary>
    public class TestForm : ucForm
    {
        protected const int ROW_HEIGHT = 50;
        /// <summary>
        /// Works out to 60.
        /// </summary>
        protected const int ROW_HEIGHT_H = ROW_HEIGHT + 10;

        protected ucTitleBar titleBar;
        protected ucIconButton btnMenu;
        protected ucIconButton btnBack;

        public TRunningInfo RunningInfo
        {
            get { return _runningInfo; }
            protected set
            {
                _runningInfo = value;
            }
        }

        /// <summary>
        /// Reads through RunningInfo.Task. This is null on forms built with the parameterless
        /// constructor.
        /// </summary>
        protected Instrument UUT
        {
            get { return RunningInfo.Task.Instrument; }
        }
        /// <summary>
        /// Read from ImagesManager when the form is created and drawn over the whole client area in
        /// OnPaint.
        /// </summary>
        protected Image _background = ImagesManager.MainScreen.BackGround;

        protected ucTestChannel _inputChControl = null;
        protected ucTestChannel _outputChControl = null;
        protected TestChannel _inputCH = null;
        protected TestChannel _outputCH = null;

        protected ucPanel _runningPanel = null;
        protected ucPanel pnlResultGeneral = null;
        protected ucPanel pnlResultGraph = null;
        protected ucPanel pnlResultData = null;

        protected ucTable _dataTable = null;

        /// <summary>
        /// The font and both theme colours are fixed when the form is built, so a theme change
        /// after that does not reach this form.
        /// </summary>
        protected Font _activedFont = new Font("Arial", 16, FontStyle.Bold);
        protected Color _stabledColor = ThemesManager.Theme.StabledTextClr;
        protected Color _alarmColor = ThemesManager.Theme.AlarmTextClr;
        protected bool _isPassed = false;

        private TRunningInfo _runningInfo;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the controls only. RunningInfo, the title and the button images stay unset.
        /// </summary>
        protected TestForm() 
        {
            // Creates titleBar, btnMenu and btnBack and wires both button handlers. The
            // TRunningInfo constructor chains here with this(), so these controls exist before it
            // sets their images.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="runningInfo">運行信息</param>
        public TestForm(TRunningInfo runningInfo) : this()
        {
            // Paired with ResumeLayout(false) at the end, which resumes without forcing an
            // immediate layout pass.
            this.SuspendLayout();

            // Must be set before the title is filled, because the title reads
            // RunningInfo.Task.Name.
            RunningInfo = runningInfo;

            //titleBar
            titleBar.Title = RunningInfo.Task.Name;
            titleBar.Style = TitleBarStyle.TitleBarCustomStyleShowTime;
            // The title tap is wired only in this constructor, so a form built without running
            // info does not react to title taps.
            titleBar.Tapped += new EventHandler(titleBar_Tapped);            

            //btnBack
            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // The back button spans x 0..395, so an icon at 290..330 sits toward the screen
            // centre. The menu icon at 65..105 inside a button starting at x 405 mirrors it.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            //btnMenu
            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);

            this.ResumeLayout(false);
        }

        #region Method

        /// <summary>
        /// 获取测试通道
        /// </summary>
        /// <param name="channel"></param>
        /// <returns></returns>
        protected TestChannel GetTestCh(VALDENOR.Module.Base.IChannel channel)
        {
            // Stays null for any channel type not matched below, so callers get null back.
            TestChannel testCh = null;

            //压力通道
            if (channel is VALDENOR.Module.Channels.PressureChannel)
            {
                // The passed channel is not used. A pressure test always wraps IPM.Entity.
                testCh = new PressureTestChannel(VALDENOR.Module.Pressure.IPM.Entity);
            }
            //电通道
            else if (channel is VALDENOR.Module.Channels.ElectricChannel)
            {
                // This check sits inside the electric branch, so a switch channel is reached only
                // if it is also an ElectricChannel.
                if (channel is VALDENOR.Module.Electricity.Channels.EMSwitchChannel)
                    testCh = new SwitchTestChannel(channel as VALDENOR.Module.Electricity.Channels.EMSwitchChannel);
                else
                    testCh = new ElectricTestChannel(channel as VALDENOR.Module.Channels.ElectricChannel);
            }
            //色環通道
            else if (channel is VALDENOR.Module.Channels.IndicationChannel)
            {
                // Without dial-gauge process settings, tapping is off and the readout is digital.
                bool tap = false;
                ReadoutFormatType readoutFormat = ReadoutFormatType.Value;
                // Only this branch reads UUT, so only indication channels need RunningInfo and its
                // task to be set.
                if (this.UUT.TestInfo.ProcessSetting is TDialGaugeProcessTestSettings)
                {
                    tap = (this.UUT.TestInfo.ProcessSetting as TDialGaugeProcessTestSettings).TapEnable;
                    readoutFormat = (this.UUT.TestInfo.ProcessSetting as TDialGaugeProcessTestSettings).ReadoutFormat;
                }

                testCh = new IndicationTestChannel(channel as VALDENOR.Module.Channels.IndicationChannel, tap, readoutFormat);
            }
            return testCh;
        }

        #endregion
        #region Events

        private void btnBack_Tapped(object sender, EventArgs e)
        {
            // Forwards to the virtual method so a derived form can change the behaviour without
            // rewiring the event.
            Back_Tapped();
        }

        /// <summary>
        /// 返回
        /// </summary>
        protected virtual void Back_Tapped()
        {
            // Setting DialogResult closes a modally shown form, and the caller's ShowDialog
            // returns Cancel.
            this.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            Menu_Tapped();
        }

        /// <summary>
        /// 菜单
        /// </summary>
        protected virtual void Menu_Tapped()
        {
        }

        private void titleBar_Tapped(object sender, EventArgs e)
        {
            // The callback is static and may be unset, so it is checked before it is invoked.
            if (ucTitleBar.OnCallControlCenter != null)
                ucTitleBar.OnCallControlCenter(this);
        }

        #endregion


        protected override void OnPaint(PaintEventArgs e)
        {
            // The client rectangle is both source and destination, so the image is drawn unscaled
            // from its top-left corner.
            GraphicsHelper.DrawImageWithDefaultColorKey(
                e.Graphics, _background, this.ClientRectangle, this.ClientRectangle, Color.Black);
            // Runs after the background so its bitmaps are painted on top.
            VALDENOR.Windows.Forms.ArcForm.Entity.DrawAllBmp();
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the container only on an explicit Dispose and only when it exists. The base
            // class then releases the form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer

        /// <summary>
        /// Lays out an 800×800 borderless form with the title at the top and two 395×136 buttons at
        /// y 664, so 664 + 136 = 800 reaches the bottom edge. The 10-pixel gap from 395 to 405
        /// separates them.
        /// </summary>
        private void InitializeComponent()
        {
            this.titleBar = new ucTitleBar();
            this.btnMenu = new ucIconButton();
            this.btnBack = new ucIconButton();
            this.SuspendLayout();
            // 
            // titleBar
            // 
            this.titleBar.Location = new Point(0, 0);
            this.titleBar.Name = "titleBar";
            this.titleBar.TabIndex = 0;
            this.titleBar.Title = "";
            // 
            // btnMenu
            // 
            this.btnMenu.Location = new Point(405, 664);
            this.btnMenu.Name = "btnMenu";
            this.btnMenu.Size = new Size(395, 136);
            this.btnMenu.TabIndex = 5;
            this.btnMenu.TransParent = false;
            this.btnMenu.Tapped += new EventHandler(this.btnMenu_Tapped);
            // 
            // btnBack
            // 
            this.btnBack.Location = new Point(0, 664);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(395, 136);
            this.btnBack.TabIndex = 4;
            this.btnBack.TransParent = false;
            this.btnBack.Tapped += new EventHandler(this.btnBack_Tapped);
            // 
            // TestForm
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(800, 800);
            this.Controls.Add(this.btnMenu);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.titleBar);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "TestForm";
            this.Text = "TestForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
