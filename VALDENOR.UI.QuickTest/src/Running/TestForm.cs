/*
 * Base screen for running a test. Built from a TRunningInfo, it puts the task name in the title
 * bar, sets the back and menu button images and paints a full-window background. The button Tapped
 * handlers wired in the designer only forward to the virtual Back_Tapped and Menu_Tapped, which
 * derived screens override. GetTestCh wraps a module channel in the matching test channel by
 * checking its type. The channel, panel and table fields start as null here.
 */
using VALDENOR.Documenting.Base;
using VALDENOR.UI.Components;
using VALDENOR.UI.QuickTest.Running.Channels;
using TestChannel = VALDENOR.UI.Documenting.Test.Channels.TestChannel;
using ElectricTestChannel = VALDENOR.UI.Documenting.Test.Channels.ElectricTestChannel;
using VALDENOR.UI.QuickTest.Running.Components;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Base;
using VALDENOR.Windows.Forms;
using VALDENOR.Windows.Controls;
using VALDENOR.Resources;
using VALDENOR.Windows.Helper;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALDENOR.UI.QuickTest.Running
{
    public partial class TestForm : ucForm
    {
        protected const int ROW_HEIGHT = 50;
        protected const int ROW_HEIGHT_H = 60;
        TRunningInfo _runningInfo;
        public TRunningInfo RunningInfo
        {
            get { return _runningInfo; }
            protected set { _runningInfo = value; }
        }
        /// <summary>
        /// Reads through RunningInfo, so it needs the public constructor to have run. The protected
        /// constructor leaves RunningInfo null.
        /// </summary>
        protected VALDENOR.Documenting.Instruments.Instrument UUT
        {
            get { return RunningInfo.Task.Instrument; }
        }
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
        protected Font _activedFont = new Font("Arial", 16F, System.Drawing.FontStyle.Bold);
        protected Color _stabledColor = ThemesManager.Theme.StabledTextClr;
        protected Color _alarmColor = ThemesManager.Theme.AlarmTextClr;
        protected bool _isPassed = false;

        /// <summary>
        /// Only builds the designer controls. The public constructor chains here so titleBar,
        /// btnBack and btnMenu exist before it configures them.
        /// </summary>
        protected TestForm()
        {
            InitializeComponent();
        }

        public TestForm(TRunningInfo runningInfo)
            : this()
        {
            // Batches the property changes below. ResumeLayout(false) ends the batch without
            // forcing an immediate layout pass.
            SuspendLayout();

            RunningInfo = runningInfo;

            titleBar.Title = RunningInfo.Task.Name;
            titleBar.Style = TitleBarStyle.Alone;
            titleBar.Tapped += titleBar_Tapped;

            btnBack.Image = ImagesManager.General.Back;
            btnBack.BackgroundImage = ImagesManager.General.LeftButtonBackGround;
            btnBack.BackgroundImageActive = ImagesManager.General.LeftButtonBackGroundActive;
            btnBack.IsUseLocationDrawBackbmp = false;
            // The 40x40 icon sits at x=290 in the 395-wide left button (screen x 290–330), next to
            // the centre gap at 395–405.
            btnBack.ImageRec = new Rectangle(290, 35, 40, 40);

            btnMenu.Image = ImagesManager.General.More;
            btnMenu.BackgroundImage = ImagesManager.General.RightButtonBackGround;
            btnMenu.BackgroundImageActive = ImagesManager.General.RightButtonBackGroundActive;
            btnMenu.IsUseLocationDrawBackbmp = false;
            // The menu button starts at x=405, so x=65 puts its icon at screen x 470–510,
            // mirroring the back icon across the gap.
            btnMenu.ImageRec = new Rectangle(65, 35, 40, 40);
            
            ResumeLayout(false);
        }

        /// <summary>
        /// Returns null for any channel that is not a pressure, electric or indication channel. A
        /// pressure channel ignores the passed object and wraps Module.Pressure.IPM.Entity.
        /// </summary>
        protected TestChannel GetTestCh(IChannel channel)
        {
            TestChannel resTestCh = null;
            if(channel is Module.Channels.PressureChannel)
            {
                resTestCh = new PressureTestChannel(Module.Pressure.IPM.Entity);
            }
            else if(channel is ElectricChannel)
            {
                // EMSwitchChannel is tested inside the ElectricChannel branch, so switch channels
                // get SwitchTestChannel rather than the general ElectricTestChannel.
                if (channel is Module.Electricity.Channels.EMSwitchChannel) resTestCh = new SwitchTestChannel(channel as Module.Electricity.Channels.EMSwitchChannel);
                else resTestCh = new ElectricTestChannel(channel as ElectricChannel);
            } else if(channel is IndicationChannel)
            {
                resTestCh = new IndicationTestChannel(channel as IndicationChannel);
            }
            return resTestCh;
        }
        private void btnBack_Tapped(object sender, EventArgs e)
        {
            Back_Tapped();
        }

        protected virtual void Back_Tapped()
        {
            // For a form shown modally, setting DialogResult closes it and returns Cancel to the
            // caller.
            base.DialogResult = DialogResult.Cancel;
        }

        private void btnMenu_Tapped(object sender, EventArgs e)
        {
            Menu_Tapped();
        }

        /// <summary>
        /// Does nothing by default. Derived screens override it to act on the menu button.
        /// </summary>
        protected virtual void Menu_Tapped()
        {
        }

        void titleBar_Tapped(object sender, EventArgs e)
        {
            // Calls the shared static callback only when one is registered, passing this form.
            if (ucTitleBar.OnCallControlCenter != null) ucTitleBar.OnCallControlCenter(this);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draws _background over the whole client area, with the same rectangle as source and
            // destination.
            Windows.Helper.GraphicsHelper.DrawImageWithDefaultColorKey(e.Graphics, _background, ClientRectangle, ClientRectangle, Color.Black);
            ArcForm.Entity.DrawAllBmp();
        }
    }
}
