using System;
using System.Drawing;
using SelreFen.OS;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Resources;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;

namespace VALDENOR.UI.Base
{
    /// <summary>
    /// Electric channel view: the measuring channel's reading and unit, refreshed whenever the
    /// channel reports a new process value, and following Electricity to the channel it loads.
    /// The switch channel shows its state instead (Open or Closed, with the switch image),
    /// following its status changes.
    /// Tapping the view raises Tapped.
    /// </summary>
    public class ucElectricChannel : ucUserControl
    {
        private ucLabel lblValue;
        private ucLabel lblUnit;
        private ElectricChannel _channel;

        public ucElectricChannel()
        {
            // SuspendLayout makes the view's window, so it is made at the size main screen 1 gives the
            // view (as the pressure channel's view does).
            Size = new Size(800, 230);
            SuspendLayout();
            // The view paints the main screen's back colour, so nothing under it shows through.
            BackColor = VALDENOR.Resources.ThemesManager.Theme.MainScreenBackColor;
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
            Electricity.Entity.OnMeasureChannelChanged += new OnMeasureChannelChangedEventHandler(Electricity_OnMeasureChannelChanged);
            EMSwitchChannel.OnSwitchStatusChanged += new OnSwitchStatusChangedEventHandler(EMSwitchChannel_OnSwitchStatusChanged);
            BindChannel(Electricity.Entity.MeasurementChannel);
        }

        private void BindChannel(ElectricChannel channel)
        {
            if (_channel != null)
                _channel.OnProcessValueChanged -= new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
            _channel = channel;
            if (_channel != null)
            {
                ShowReading();
                _channel.OnProcessValueChanged += new OnProcessValueChangedEventHandler(channel_OnProcessValueChanged);
            }
        }

        private void Electricity_OnMeasureChannelChanged(Electricity electricity)
        {
            if (IsDisposed) return;
            UIHelper.UIThread(this, delegate { BindChannel(electricity.MeasurementChannel); });
        }

        private void channel_OnProcessValueChanged(IChannel sender)
        {
            if (IsDisposed) return;
            UIHelper.UIThread(this, ShowReading);
        }

        private void EMSwitchChannel_OnSwitchStatusChanged(object sender, ref SwitchAction swAction)
        {
            if (IsDisposed || sender != _channel) return;
            UIHelper.UIThread(this, ShowReading);
        }

        private void ShowReading()
        {
            EMSwitchChannel switchChannel = _channel as EMSwitchChannel;
            if (switchChannel != null)
            {
                bool open = switchChannel.SwitchStatus == SwitchStatus.Open;
                lblValue.Image = open ? ImagesManager.MainScreen.SwitchOpen : ImagesManager.MainScreen.SwitchClosed;
                lblValue.Text = StringsManager.GetString(open ? "Open" : "Closed");
                lblUnit.Text = string.Empty;
                return;
            }
            lblValue.Image = null;
            lblValue.Text = _channel.PV == null ? "---" : _channel.PV.ValueText;
            lblUnit.Text = _channel.PV == null ? string.Empty : _channel.PV.UnitName;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Electricity.Entity.OnMeasureChannelChanged -= new OnMeasureChannelChangedEventHandler(Electricity_OnMeasureChannelChanged);
                EMSwitchChannel.OnSwitchStatusChanged -= new OnSwitchStatusChangedEventHandler(EMSwitchChannel_OnSwitchStatusChanged);
                BindChannel(null);
            }
            base.Dispose(disposing);
        }
    }
}
