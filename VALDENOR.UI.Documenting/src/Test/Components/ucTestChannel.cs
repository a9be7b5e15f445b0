/*
 * Shows one test channel's live reading in a control, choosing a layout by the channel's runtime
 * type when TestCH is assigned. The setter hides or shows the overlapping value, switch and
 * text-input labels, subscribes the matching private handlers to the channel's events and calls
 * them once, so the display starts from the current state. Each handler moves its update onto the
 * UI thread through lblValue before touching labels. UnRegisterEvents detaches this control's
 * handlers, and the tapped label can be updated from outside through SetTappedInfoText.
 */
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Windows.Helper;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Documenting.Common;
using VALDENOR.UI.Documenting.Test.Channels;
using VALDENOR.Resources;

namespace VALDENOR.UI.Documenting.Test.Components
{
    /// <summary>
    /// 测试项通道控件
    /// </summary>
    public partial class ucTestChannel : Windows.Controls.ucUserControl
    {
        /// <summary>
        /// Null until a non-null channel is assigned; the setter never clears it, so assigning null
        /// leaves the current channel and its subscriptions in place.
        /// </summary>
        private TestChannel _testCH = null;
        /// <summary>
        /// 对应的测试项通道对象
        /// </summary>
        public TestChannel TestCH
        {
            get { return _testCH; }
            set
            {
                if (value != null)
                {
                    //断开原测试项通道测量值变更事件的关联
                    // This control's handlers leave the old channel, whose own events stop only when another replaces it.
                    if (_testCH != null) { UnRegisterEvents(); if (!ReferenceEquals(_testCH, value)) _testCH.RegisterEvents(false); }
                    // Reassigning the same channel is harmless: UnRegisterEvents above removed
                    // this control's handlers, so the += lines below add each one once rather than
                    // twice.
                    _testCH = value;
                    // The type tests run in this order and the first match picks the layout;
                    // lblValue, lblSwitchInfo and lblTextInput share one rectangle, so each branch
                    // leaves only one of them visible.
                    if (_testCH is PressureTestChannel)
                    {
                        //初始界面
                        lblSwitchInfo.Visible = lblTapped.Visible = lblTextInput.Visible = false;
                        lblValue.Visible = lblUnit.Visible = true;
                        lblValue.Alignment = Alignment.MiddleCenter;
                        lblValue.Font = new Font("Arial Narrow", 70f, FontStyle.Bold);
                        lblUnit.Text = _testCH.UnitText;
                        //注册数据更新事件
                        _testCH.OnPVTextChanged += new TestChannel.OnPVTextChangeHandler(_testCH_OnPVTextChanged);
                        _testCH.OnStableChanged += new TestChannel.OnStableChangeHandler(_testCH_OnStableChanged);
                        _testCH.OnPVOverRanged += new TestChannel.OnPVOverRangeHandler(_testCH_OnPVOverRanged);
                        //根据量程状态及稳定状态更新显示颜色
                        _testCH_OnPVOverRanged(_testCH, (_testCH as PressureTestChannel).IsOverRange);
                        // Both calls set lblValue.ForeColor; the stable call, applied last, keeps the
                        // over-range colour at start.
                        _testCH_OnStableChanged(_testCH, (_testCH as PressureTestChannel).IsStabled);
                    }
                    else if (_testCH is ElectricTestChannel)
                    {
                        //初始界面
                        lblSwitchInfo.Visible = lblTapped.Visible = lblTextInput.Visible = false;
                        lblValue.Visible = lblUnit.Visible = true;
                        lblValue.Alignment = Alignment.MiddleCenter;
                        lblValue.Font = new Font("Arial Narrow", 70f, FontStyle.Bold);
                        lblUnit.Text = _testCH.UnitText;
                        //注册数据更新事件
                        _testCH.OnPVTextChanged += new TestChannel.OnPVTextChangeHandler(_testCH_OnPVTextChanged);
                        _testCH.OnStableChanged += new TestChannel.OnStableChangeHandler(_testCH_OnStableChanged);
                        _testCH.OnPVOverRanged += new TestChannel.OnPVOverRangeHandler(_testCH_OnPVOverRanged);
                        //根据量程状态及稳定状态更新显示颜色
                        _testCH_OnPVOverRanged(_testCH, (_testCH as ElectricTestChannel).IsOverRange);
                        _testCH_OnStableChanged(_testCH, (_testCH as ElectricTestChannel).IsStabled);
                    }
                    else if (_testCH is SwitchTestChannel)
                    {
                        // A switch shows no value or unit text; only the open or closed image on
                        // lblSwitchInfo changes.
                        lblValue.Visible = lblUnit.Visible = lblTapped.Visible = lblTextInput.Visible = false;
                        lblSwitchInfo.Visible = true;
                        _testCH.OnSwitchStatusChanged += new TestChannel.OnSwitchStatusChangeHandler(_testCH_OnSwitchStatusChanged);
                        // The starting image is taken from the global measurement channel's
                        // current status and last action, not from the assigned channel.
                        _testCH_OnSwitchStatusChanged(_testCH, (Module.Electricity.Electricity.Entity.MeasurementChannel as EMSwitchChannel).SwitchStatus,
                            (Module.Electricity.Electricity.Entity.MeasurementChannel as EMSwitchChannel).GetSwitchActionLast());
                    }
                    else if (_testCH is IndicationTestChannel)
                    {
                        lblValue.Visible = lblSwitchInfo.Visible = false;
                        lblTextInput.Visible = lblUnit.Visible = true;
                        //根据通道类型显示手动测试输入方式，若无法判断值，则需要确认
                        lblTapped.Visible = (_testCH as IndicationTestChannel).TappedEnable;
                        lblTextInput.Border = true;
                        lblTextInput.DashBorder = true;
                        lblTextInput.Alignment = Alignment.MiddleCenter;
                        lblTextInput.Font = new Font("Arial Narrow", 70f, FontStyle.Bold);
                        lblTapped.Text = StringsManager.GetString("Task_NotTapped");
                        // Only the Value format shows the channel unit; every other format shows
                        // the scale label.
                        lblUnit.Text = (_testCH as IndicationTestChannel).ReadoutFormat == ReadoutFormatType.Value ?
                            _testCH.UnitText : StringsManager.GetString("ReadoutFormat_Scale");
                        //注册数据更新事件
                        _testCH.OnPVTextChanged += new TestChannel.OnPVTextChangeHandler(_testCH_OnPVTextChanged);
                        // Called once so the input label shows the current reading before the
                        // first change event; no stable or over-range handlers are attached here,
                        // so lblValue's colour is left alone.
                        _testCH_OnPVTextChanged(_testCH, (_testCH as IndicationTestChannel).PVText, (_testCH as IndicationTestChannel).PV);
                    }
                }
            }
        }

        public ucTestChannel()
        {
            InitializeComponent();
            // The border takes the main-screen background colour from the current theme.
            this.BorderColor = Resources.ThemesManager.Theme.MainScreenBackColor;
        }

        /// <summary>
        /// Replaces the tapped status text that is set to the not-tapped string when an indication
        /// channel is assigned; it does not change lblTapped's visibility.
        /// </summary>
        public void SetTappedInfoText(string text)
        {
            lblTapped.Text = text;
        }

        /// <summary>
        /// 断开测试项通道测量值变更事件的关联
        /// </summary>
        public void UnRegisterEvents()
        {
            // Removing with new delegates works because delegates compare by target and method;
            // removing one that was never added, such as the switch handler on a pressure channel,
            // does nothing.
            if (_testCH != null)
            {
                _testCH.OnPVTextChanged -= new TestChannel.OnPVTextChangeHandler(_testCH_OnPVTextChanged);
                _testCH.OnStableChanged -= new TestChannel.OnStableChangeHandler(_testCH_OnStableChanged);
                _testCH.OnPVOverRanged -= new TestChannel.OnPVOverRangeHandler(_testCH_OnPVOverRanged);
                _testCH.OnSwitchStatusChanged -= new TestChannel.OnSwitchStatusChangeHandler(_testCH_OnSwitchStatusChanged);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background into an offscreen bitmap first and copies it to the screen in
            // one DrawImage call; the Graphics and bitmap are both disposed after every paint.
            Bitmap bitmap = new Bitmap(this.Width, this.Height);
            Graphics gra = Graphics.FromImage(bitmap);
            gra.Clear(base.BackColor);
            // 绘制背景
            GraphicsHelper.DrawBackground(gra, this);
            e.Graphics.DrawImage(bitmap, 0, 0);
            gra.Dispose();
            bitmap.Dispose();
        }

        #region private methods

        private void _testCH_OnPVTextChanged(TestChannel testCh, string pvText, SelreFen.Application.Core.TValue pv)
        {
            // lblValue serves only as the control whose thread the update is sent to, even when
            // lblTextInput is the label written.
            SelreFen.OS.UIHelper.UIThread(lblValue, () => 
            {
                if (testCh is IndicationTestChannel)
                {
                    // In Scale format the input label shows ScaledValue instead of the pvText
                    // passed in; in any other format pvText is shown as is.
                    if ((testCh as IndicationTestChannel).ReadoutFormat == ReadoutFormatType.Scale)
                        lblTextInput.Text = (testCh as IndicationTestChannel).ScaledValue.ToString();
                    else
                        lblTextInput.Text = pvText;
                }
                else lblValue.Text = pvText;
            });
        }

        /// <summary>
        /// Colour precedence is over-range, then stable, then highlight: with IsOverRange false,
        /// stabled true gives StabledTextClr and stabled false gives HighlightTextClr.
        /// </summary>
        private void _testCH_OnStableChanged(TestChannel testCh, bool stabled)
        {
            // Stable and over-range events write the same ForeColor; an over-range reading keeps
            // the alarm colour whichever fires last.
            SelreFen.OS.UIHelper.UIThread(lblValue, () => { lblValue.ForeColor = (testCh.IsOverRange ? ThemesManager.Theme.AlarmTextClr : stabled ? ThemesManager.Theme.StabledTextClr : ThemesManager.Theme.HighlightTextClr); });
        }

        /// <summary>
        /// Ignores stability, so when a reading comes back into range the colour becomes the
        /// highlight colour even if the channel is stable, until the next stable event sets it
        /// again.
        /// </summary>
        private void _testCH_OnPVOverRanged(TestChannel testCh, bool isOverRange)
        {
            SelreFen.OS.UIHelper.UIThread(lblValue, () => { lblValue.ForeColor = (isOverRange ? ThemesManager.Theme.AlarmTextClr : Resources.ThemesManager.Theme.HighlightTextClr); });
        }

        /// <summary>
        /// Only OPEN maps to the open image; every other status shows the closed image, and the
        /// action argument is not read.
        /// </summary>
        private void _testCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status, SwitchAction action)
        {
            SelreFen.OS.UIHelper.UIThread(lblValue, () => { lblSwitchInfo.Image = status == SwitchStatus.OPEN ? 
                Resources.ImagesManager.MainScreen.SwitchOpen : Resources.ImagesManager.MainScreen.SwitchClosed; });
        }

        #endregion
    }
}
