/*
 * Shows one test channel's live reading on the run screen: a title, then either a large value or
 * text-entry label with its unit, or a switch image. Assigning TestCH detaches from the previous
 * channel, lays the labels out for the new channel's kind, subscribes to its events and calls the
 * handlers once, so the display starts out current. Each handler passes its label update to
 * UIHelper.UIThread instead of setting the labels directly. UnRegisterEvents drops all four
 * subscriptions when the control is reset.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Resources;
using VALDENOR.UI.QuickTest.Running.Channels;
using TestChannel = VALDENOR.UI.Documenting.Test.Channels.TestChannel;
using ElectricTestChannel = VALDENOR.UI.Documenting.Test.Channels.ElectricTestChannel;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using SelreFen.Application.Core;
using SelreFen.OS;

#endregion

namespace VALDENOR.UI.QuickTest.Running.Components
{
    public class ucTestChannel : ucUserControl
    {
        private ucLabel lblValue;
        private ucLabel lblUnit;
        private ucLabel lblSwitchInfo;

        private TestChannel _testCH = null;

        /// <summary>
        /// Handler for taps on the text-entry label, which is shown only for indication channels.
        /// </summary>
        private EventHandler _textBoxTapped = null;
        public EventHandler TextBoxTapped
        {
            get { return _textBoxTapped; }
            set
            {
                _textBoxTapped = value;

                // Removing before adding keeps the same delegate from being attached twice when
                // the property is set again with it.
                lblTextInput.Tapped -= this._textBoxTapped;
                lblTextInput.Tapped += this._textBoxTapped;
            }
        }

        public TestChannel TestCH
        {
            get { return _testCH; }
            set
            {
                // A null value is ignored, so the old channel and its subscriptions stay in place.
                if (value != null)
                {
                    //先反注册旧通道的相关事件（规避出现问题）
                    if (_testCH != null)
                    {
                        // Remove this control's handlers from the old channel, and stop the old
                        // channel's own source events only when a different channel replaces it.
                        UnRegisterEvents();
                        if (!ReferenceEquals(_testCH, value))
                            _testCH.RegisterEvents(false);
                    }

                    _testCH = value;

                    // Pressure and electric channels share one layout: a big, centred, bold value
                    // with the unit beside it, subscribed to all three reading events.
                    if (_testCH is PressureTestChannel)
                    {
                        lblSwitchInfo.Visible = lblTextInput.Visible = false;
                        lblValue.Visible = lblUnit.Visible = true;

                        lblValue.Alignment = Alignment.Center;
                        lblValue.Font = new Font("Arial Narrow", 70, FontStyle.Bold);
                        lblUnit.Text = _testCH.UnitText;

                        this._testCH.OnPVTextChanged += _testCH_OnPVTextChanged;
                        this._testCH.OnStableChanged += _testCH_OnStableChanged;
                        this._testCH.OnPVOverRanged += _testCH_OnPVOverRanged;

                        // Both calls set lblValue.ForeColor; the stable call, made last, keeps the
                        // alarm colour while the reading is over range.
                        this._testCH_OnPVOverRanged(_testCH, (_testCH as PressureTestChannel).IsOverRange);
                        this._testCH_OnStableChanged(_testCH,
                            (_testCH as PressureTestChannel).IsStabled);
                    }
                    else if (_testCH is ElectricTestChannel)
                    {
                        lblSwitchInfo.Visible = lblTextInput.Visible = false;
                        lblValue.Visible = lblUnit.Visible = true;

                        lblValue.Alignment = Alignment.Center;
                        lblValue.Font = new Font("Arial Narrow", 70, FontStyle.Bold);
                        lblUnit.Text = _testCH.UnitText;

                        this._testCH.OnPVTextChanged += _testCH_OnPVTextChanged;
                        this._testCH.OnStableChanged += _testCH_OnStableChanged;
                        this._testCH.OnPVOverRanged += _testCH_OnPVOverRanged;

                        this._testCH_OnPVOverRanged(_testCH, (_testCH as ElectricTestChannel).IsOverRange);
                        this._testCH_OnStableChanged(_testCH,
                            (_testCH as ElectricTestChannel).IsStabled);
                    }
                    else if (_testCH is SwitchTestChannel)
                    {
                        // Switch channels show only an image. Their starting state is read from
                        // the electricity module's measurement channel, not from _testCH.
                        lblValue.Visible = lblUnit.Visible = lblTextInput.Visible = false;
                        lblSwitchInfo.Visible = true;

                        this._testCH.OnSwitchStatusChanged += _testCH_OnSwitchStatusChanged;

                        this._testCH_OnSwitchStatusChanged(_testCH,
                            (Electricity.Entity.MeasurementChannel as EMSwitchChannel).SwitchStatus,
                            (Electricity.Entity.MeasurementChannel as EMSwitchChannel).GetSwitchActionLast());
                    }
                    else if (_testCH is IndicationTestChannel)
                    {
                        // Indication channels show their value in the dashed text-entry label,
                        // which sits where lblValue would, next to the unit. Only the PV-text
                        // event is subscribed.
                        lblSwitchInfo.Visible = lblValue.Visible = false;
                        lblUnit.Visible = lblTextInput.Visible = true;

                        lblTextInput.Border = true;
                        lblTextInput.DashBorder = true;
                        lblTextInput.Alignment = Alignment.Center;
                        lblTextInput.ForeColor = ThemesManager.Theme.HighlightTextClr;
                        lblTextInput.Font = new Font("Arial Narrow", 70, FontStyle.Bold);
                        lblUnit.Text = _testCH.UnitText;

                        this._testCH.OnPVTextChanged += _testCH_OnPVTextChanged;

                        // Pushes the current text once, so the label is filled before the first
                        // change event arrives.
                        this._testCH_OnPVTextChanged(_testCH, (_testCH as IndicationTestChannel).PVText,
                            (_testCH as IndicationTestChannel).PV);
                    }
                }
            }
        }

        #region 通道通讯相关的操作

        private void _testCH_OnPVTextChanged(TestChannel testCh, string pvText, TValue pv)
        {
            UIHelper.UIThread(this.lblValue, delegate
            {
                // One handler serves every kind of channel: indication text goes to the text-entry
                // label, and all other text goes to lblValue.
                if (testCh is IndicationTestChannel)
                    lblTextInput.Text = pvText;
                else
                    lblValue.Text = pvText;
            });
        }

        private void _testCH_OnStableChanged(TestChannel testCh, bool stabled)
        {
            // Colour precedence: over range gives the alarm colour; otherwise a stable reading
            // gives the stable colour; otherwise the plain label colour is used. For example,
            // stabled true while IsOverRange is true still gives the alarm colour.
            UIHelper.UIThread(lblValue, delegate
            {
                // This handler and the over-range handler write the same colour; an over-range
                // reading keeps the alarm colour whichever event arrives last.
                lblValue.ForeColor = testCh.IsOverRange
                    ? ThemesManager.Theme.AlarmTextClr
                    : stabled
                    ? ThemesManager.Theme.StabledTextClr
                    : ThemesManager.Theme.LabelForeClr;
            });
        }

        private void _testCH_OnPVOverRanged(TestChannel testCh, bool isOverRange)
        {
            UIHelper.UIThread(lblValue, delegate
            {
                // Clearing over-range returns to the plain label colour even for a stable reading.
                // The stable colour comes back only with the next stable-changed call.
                lblValue.ForeColor = isOverRange
                    ? ThemesManager.Theme.AlarmTextClr
                    : ThemesManager.Theme.LabelForeClr;
            });
        }

        private void _testCH_OnSwitchStatusChanged(TestChannel testCh, SwitchStatus status,
            SwitchAction action)
        {
            UIHelper.UIThread(lblValue, delegate
            {
                // Only the status picks the image; the action argument is not used here.
                lblSwitchInfo.Image = status == SwitchStatus.Open
                    ? ImagesManager.MainScreen.SwitchOpen
                    : ImagesManager.MainScreen.SwitchClosed;
            });
        }

        #endregion

        #region 设置通道交互相关的属性

        public string Title
        {
            get
            {
                return lblTitle.Text;
            }
            set
            {
                lblTitle.Text = value;
            }
        }

        #endregion

        //需要释放的必要组件
        private System.ComponentModel.IContainer components = null;

        public ucTestChannel()
        {
            InitializeComponent();

            // Set after InitializeComponent so that the title label exists. The border takes the
            // current theme's main-screen back colour.
            BorderColor = ThemesManager.Theme.MainScreenBackColor;
            lblTitle.Font = new Font("Lucida Sans Unicode", 18f, FontStyle.Regular);
        }

        //反注册相关通道事件,在重置控制时调用
        public void UnRegisterEvents()
        {
            // Detaches all four handlers whatever the channel's kind. The TestCH setter calls this
            // before switching to another channel.
            if (_testCH != null)
            {
                _testCH.OnPVTextChanged -= this._testCH_OnPVTextChanged;
                _testCH.OnStableChanged -= this._testCH_OnStableChanged;
                _testCH.OnPVOverRanged -= this._testCH_OnPVOverRanged;
                _testCH.OnSwitchStatusChanged -= this._testCH_OnSwitchStatusChanged;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background to an off-screen bitmap and copies it to the screen in one
            // draw. A new bitmap the size of the control is created and disposed on every paint.
            Bitmap offScreenBitmap = new Bitmap(Width, Height);
            Graphics offScreenGraphics = Graphics.FromImage(offScreenBitmap);
            offScreenGraphics.Clear(this.BackColor);

            //绘制背景色
            GraphicsHelper.DrawBackground(offScreenGraphics, this);

            //将画布中的内存位置截取出来，并填充到e.Graphics参数中
            e.Graphics.DrawImage(offScreenBitmap, 0, 0);
            offScreenGraphics.Dispose();
            offScreenBitmap.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 自动生成

        //用到的控件
        private ucLabel lblTextInput;
        private ucLabel lblTitle;

        /// <summary>
        /// lblValue and lblTextInput share the same place and size, and lblSwitchInfo overlaps
        /// them; the TestCH setter decides which of them is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblValue = new VALDENOR.Windows.Controls.ucLabel();
            this.lblUnit = new VALDENOR.Windows.Controls.ucLabel();
            this.lblSwitchInfo = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTextInput = new VALDENOR.Windows.Controls.ucLabel();
            this.lblTitle = new VALDENOR.Windows.Controls.ucLabel();
            this.SuspendLayout();
            // 
            // lblValue
            // 
            this.lblValue.DashBorder = false;
            this.lblValue.Location = new System.Drawing.Point(0, 30);
            this.lblValue.Name = "lblValue";
            this.lblValue.Size = new System.Drawing.Size(370, 90);
            this.lblValue.TabIndex = 0;
            this.lblValue.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TILeftTextRight;
            this.lblValue.Transparent = false;
            // 
            // lblUnit
            // 
            this.lblUnit.Alignment = VALDENOR.Windows.Helper.Alignment.Left;
            this.lblUnit.AutoAdjustmentFont = true;
            this.lblUnit.DashBorder = false;
            this.lblUnit.Location = new System.Drawing.Point(370, 30);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(180, 40);
            this.lblUnit.TabIndex = 1;
            this.lblUnit.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TILeftTextRight;
            this.lblUnit.Transparent = false;
            this.lblUnit.Wrapped = false;
            // 
            // lblSwitchInfo
            // 
            this.lblSwitchInfo.DashBorder = false;
            this.lblSwitchInfo.Location = new System.Drawing.Point(145, 30);
            this.lblSwitchInfo.Name = "lblSwitchInfo";
            this.lblSwitchInfo.Size = new System.Drawing.Size(260, 90);
            this.lblSwitchInfo.TabIndex = 3;
            this.lblSwitchInfo.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TILeftTextRight;
            this.lblSwitchInfo.Transparent = false;
            // 
            // lblTextInput
            // 
            this.lblTextInput.DashBorder = false;
            this.lblTextInput.Location = new System.Drawing.Point(0, 30);
            this.lblTextInput.Name = "lblTextInput";
            this.lblTextInput.Size = new System.Drawing.Size(370, 90);
            this.lblTextInput.TabIndex = 4;
            this.lblTextInput.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TILeftTextRight;
            this.lblTextInput.Transparent = false;
            // 
            // lblTitle
            // 
            this.lblTitle.Alignment = VALDENOR.Windows.Helper.Alignment.Left;
            this.lblTitle.DashBorder = false;
            this.lblTitle.Location = new System.Drawing.Point(0, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(88, 24);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.TextImageRelationStyle = VALDENOR.Windows.Helper.TextImageRelationStyle.TILeftTextRight;
            this.lblTitle.Transparent = false;
            // 
            // ucTestChannel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblTextInput);
            this.Controls.Add(this.lblSwitchInfo);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblValue);
            this.Name = "ucTestChannel";
            this.Size = new System.Drawing.Size(550, 132);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
