using System;
using System.Drawing;
using SelreFen.OS;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// Where a pressure channel view stands on its screen.
    /// </summary>
    public enum ucPressureChannelStyle
    {
        /// <summary>Lower part of main screen 1, under the electric channel (y 385, 800x230).</summary>
        Main1Mode,
    }

    /// <summary>
    /// Pressure channel view: the channel's reading and unit, refreshed whenever the channel
    /// reports a new process value. Tapping the view raises Tapped.
    /// </summary>
    public class ucPressureChannel : ucUserControl
    {
        private readonly PressureChannel _channel;
        private ucPressureChannelStyle _style = ucPressureChannelStyle.Main1Mode;
        private ucLabel lblValue;
        private ucLabel lblUnit;

        /// <summary>
        /// The view of the instrument's internal pressure module.
        /// </summary>
        public ucPressureChannel()
            : this(IPM.Entity)
        {
        }

        public ucPressureChannel(PressureChannel channel)
        {
            _channel = channel;
            // SuspendLayout makes the view's window, so it is made at the view's size: under Mono a window
            // made at the default 150x150 and resized at once can keep a 150x150 client, when another
            // thread's message loop takes the first size's event in last.
            Style = ucPressureChannelStyle.Main1Mode;
            SuspendLayout();
            // The view paints the main screen's back colour, so nothing under it shows through.
            BackColor = ThemesManager.Theme.MainScreenBackColor;
            lblValue = new ucLabel();
            lblValue.Location = new Point(40, 40);
            lblValue.Size = new Size(560, 150);
            lblValue.Font = new Font("Arial", 72F, FontStyle.Bold);
            lblValue.Alignment = Alignment.MiddleRight;
            lblValue.IsForwardingClickToParent = true;
            lblValue.Transparent = false;
            lblValue.Parent = this;
            lblUnit = new ucLabel();
            lblUnit.Location = new Point(610, 40);
            lblUnit.Size = new Size(170, 150);
            lblUnit.Font = new Font("Arial", 28F, FontStyle.Bold);
            lblUnit.Alignment = Alignment.MiddleLeft;
            lblUnit.IsForwardingClickToParent = true;
            lblUnit.Transparent = false;
            lblUnit.Parent = this;
            ResumeLayout(false);
            ShowReading();
            _channel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
        }

        public ucPressureChannelStyle Style
        {
            get { return _style; }
            set
            {
                _style = value;
                Location = new Point(0, 385);
                Size = new Size(800, 230);
            }
        }

        private void channel_OnProcessValueChanged(IChannel sender)
        {
            if (IsDisposed) return;
            UIHelper.UIThread(this, ShowReading);
        }

        private void ShowReading()
        {
            lblValue.Text = _channel.PV == null ? "---" : _channel.PV.ValueText;
            lblUnit.Text = _channel.UnitName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _channel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
            base.Dispose(disposing);
        }
    }
}
