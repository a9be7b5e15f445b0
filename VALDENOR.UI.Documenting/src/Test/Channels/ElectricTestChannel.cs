/*
 * Wraps an ElectricChannel so it can be used as a TestChannel. Most members simply pass through to
 * the channel. The channel's tared-value and over-range events are re-raised as the TestChannel PV
 * text and over-range events. The constructor subscribes and then raises the current over-range
 * state right away, so listeners start in step with the channel. Calling RegisterEvents(false)
 * detaches the handlers.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using VALDENOR.Module.Channels;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Module;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;

using SelreFen.Conversion;
using SelreFen.Application.Core;

namespace VALDENOR.UI.Documenting.Test.Channels
{
    public class ElectricTestChannel : TestChannel
    {
        private ElectricChannel _channel = null;
        public ElectricChannel Channel { get { return _channel; } }

        public ElectricTestChannel(ElectricChannel channel)
        {
            _channel = channel;
            RegisterEvents(true);

            // Raising the state once here tells listeners about an over-range that already existed
            // before any change event fires.
            _channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        public override double Lrv
        {
            get { return _channel.LRV; }
        }

        public override double Urv
        {
            get { return _channel.URV; }
        }

        public override Image Image
        {
            get { return _channel.Image; }
        }

        public override Image ActiveImage
        {
            get { return _channel.ActiveImage; }
        }

        /// <summary>
        /// Both range texts return the same DisplayRangeText, so this one is not stripped of its
        /// unit here.
        /// </summary>
        public override string RangeTextWithoutUnit
        {
            get { return _channel.DisplayRangeText; }
        }

        public override string RangeText
        {
            get { return _channel.DisplayRangeText; }
        }

        public override string UnitText
        {
            get { return _channel.Range.UnitName; }
        }

        public override string PVText
        {
            get { return _channel.PVText; }
        }

        public override TValue PV
        {
            // The raw value is paired with the channel's Decimals, so PV carries the same
            // precision as the channel shows.
            get { return new TValue(_channel.PV.Value, _channel.Decimals); }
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

        public override bool Zero()
        {
            // Zeroing goes through the shared Electricity entity rather than the wrapped channel.
            // It is attempted only when the channel reports ZeroEnable; otherwise the method
            // returns false.
            if (ZeroEnable) return Electricity.Entity.Zero();
            return false;
        }

        public override void RegisterEvents(bool initial)
        {
            // With no channel there is nothing to subscribe to, so the call does nothing.
            if (_channel == null) return;
            if (initial)
            {
                // The handlers are removed before they are added. A delegate built from the same
                // target and method compares equal, so calling this twice with true still leaves
                // one subscription each.
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);

                _channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);
            }
            else
            {
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);

            }
        }

        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            // The state is read again from the channel through IsOverRange, and the isOverrange
            // argument is not used.
            TriggerPVOverRangedEvent(IsOverRange);
        }

        private void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            // PVText and PV are read again from the channel, and the tared value passed in is not
            // used.
            TriggerPVTextChangedEvent(PVText, PV);
        }
    }
}
