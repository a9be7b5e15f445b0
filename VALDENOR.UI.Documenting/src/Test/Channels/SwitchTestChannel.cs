/*
 * Wraps an EMSwitchChannel as a test channel, with range, image and capability properties read
 * straight from the wrapped channel, while switch status arrives through a static EMSwitchChannel
 * event. The constructor subscribes at once. Each status change is cached in _switchStatus and
 * then re-raised through the base class trigger, so listeners such as the test channel control see
 * it.
 */
using System;
using System.Drawing;

using VALDENOR.Module.Common;
using VALDENOR.FieldBus.HART;
using VALDENOR.Resources;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity.Channels;

namespace VALDENOR.UI.Documenting.Test.Channels
{
    /// <summary>
    /// 开关量测试项通道（功能模块通道）
    /// </summary>
    public class SwitchTestChannel : TestChannel
    {
        private EMSwitchChannel _channel = null;
        public EMSwitchChannel Channel { get { return _channel; } }
        public override double Lrv { get { return _channel.LRV; } }
        public override double Urv { get { return _channel.URV; } }
        /// <summary>
        /// Holds the last status received from the event, and keeps its default until the first
        /// status change arrives.
        /// </summary>
        private SwitchStatus _switchStatus;
        public SwitchStatus SwitchStatus { get { return _switchStatus; } }
        public override Image Image { get { return Channel.Image; } }
        public override Image ActiveImage { get { return Channel.ActiveImage; } }
        public override string RangeTextWithoutUnit { get { return Channel.Range.Name; } }
        public override string RangeText { get { return Channel.Range.Name; } }
        public override bool IsOverRange { get { return Channel.IsOverRange; } }
        public override bool IsCanMeasure { get { return Channel.IsCanMeasure; } }
        public override bool IsCanSource { get { return Channel.IsCanSource; } }
        public override bool IsCanAutoSource { get { return Channel.IsCanAutoSource; } }
        public override bool ZeroEnable { get { return Channel.ZeroEnable; } }
        public override bool IsIndication { get { return Channel.IsIndication; } }

        public SwitchTestChannel(EMSwitchChannel channel)
        {
            _channel = channel;
            RegisterEvents(true);
        }

        public override void RegisterEvents(bool initial)
        {
            if (Channel == null) return;
            if (initial)
            {
                // Removing before adding keeps a single subscription even if RegisterEvents(true)
                // runs more than once.
                EMSwitchChannel.OnSwitchStatusChanged -= EMSwitchChannel_OnSwitchStatusChanged;
                EMSwitchChannel.OnSwitchStatusChanged += EMSwitchChannel_OnSwitchStatusChanged;
            }
            else
            {
                EMSwitchChannel.OnSwitchStatusChanged -= EMSwitchChannel_OnSwitchStatusChanged;
            }
        }

        /// <summary>
        /// The event is static and sender is not checked, so any switch channel's status change
        /// updates this instance.
        /// </summary>
        private void EMSwitchChannel_OnSwitchStatusChanged(object sender, ref SwitchAction swAction)
        {
            _switchStatus = swAction.Status;
            TriggerSwitchStatusChangedEvent(swAction.Status, swAction);
        }
    }
}
