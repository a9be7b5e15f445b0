/*
 * Wraps an EMSwitchChannel as a TestChannel, forwarding range limits, images, range name and
 * capability flags straight to the wrapped channel. Switch status changes arrive through the
 * static EMSwitchChannel.OnSwitchStatusChanged event and are passed on through the base class's
 * TriggerSwitchStatusChangedEvent.
 */
using System;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.Module.Channels;
using System.Drawing;
using VALDENOR.Module.Common;
using VALDENOR.UI.Documenting.Test.Channels;

namespace VALDENOR.UI.QuickTest.Running.Channels
{
    public class SwitchTestChannel : TestChannel
    {
        private EMSwitchChannel _channel = null;
        private SwitchStatus _switchStatus;
        public EMSwitchChannel Channel
        {
            get { return _channel; }
        }
        public override double Lrv
        {
            get { return _channel.LRV; }
        }
        public override double Urv
        {
            get { return _channel.URV; }
        }
        public SwitchStatus SwitchStatus
        {
            get { return _switchStatus; }
        }
        public override Image Image
        {
            get { return _channel.Image; }
        }

        public override Image ActiveImage
        {
            get { return _channel.ActiveImage; }
        }

        public override string RangeTextWithoutUnit
        {
            get { return _channel.Range.Name; }
        }       

        /// <summary>
        /// Returns the same value as RangeTextWithoutUnit, the bare range name.
        /// </summary>
        public override string RangeText
        {
            get { return _channel.Range.Name; }
        }

        public override bool IsOverRange
        {
            get { return _channel.IsOverRange; }
        } 

        public override bool IsCanMeasure
        {
            get { return _channel.IsCanMeasure; }
        }

        public override bool IsCanSource
        {
            get { return _channel.IsCanSource; }
        }

        public override bool IsCanAutoSource
        {
            get { return _channel.IsCanAutoSource; }
        }

        public override bool ZeroEnable
        {
            get { return _channel.ZeroEnable; }
        }

        public override bool IsIndication
        {
            get { return _channel.IsIndication; }
        }

        public SwitchTestChannel(EMSwitchChannel channel)
        {
            _channel = channel;
            // Subscribing in the constructor means each new instance is already listening when the
            // caller gets it; a null channel skips this.
            RegisterEvents(true);
        }
        /// <summary>
        /// Pass true to subscribe and false to unsubscribe; nothing happens when the wrapped
        /// channel is null.
        /// </summary>
        public override void RegisterEvents(bool initial)
        {
            if (Channel == null) return;
            if (initial)
            {
                // Removing before adding keeps exactly one subscription per instance even if
                // RegisterEvents(true) runs again.
                EMSwitchChannel.OnSwitchStatusChanged -= EMSwitchChannel_OnSwitchStatusChanged;
                EMSwitchChannel.OnSwitchStatusChanged += EMSwitchChannel_OnSwitchStatusChanged;
            }
            else
            {
                // The event is static and keeps its subscribers reachable, so an instance no
                // longer in use should be unregistered by passing false.
                EMSwitchChannel.OnSwitchStatusChanged -= EMSwitchChannel_OnSwitchStatusChanged;
            }
        }

        private void EMSwitchChannel_OnSwitchStatusChanged(object sender, ref SwitchAction swAction)
        {
            // The handler does not check sender, so it relays status changes from whichever switch
            // channel raises the static event.
            TriggerSwitchStatusChangedEvent(swAction.Status, swAction);
        }
    }
}
