/*
 * Adapts a PressureChannel to the TestChannel interface used by running tests. Range, images,
 * texts, PV and capability flags are read through from the wrapped channel on each access. Three
 * channel events are relayed: stability updates IsStabled, over-range raises the PV over-range
 * event, and tared-value changes raise the PV text event. The constructor subscribes first and
 * then pushes the current stability and over-range state, so listeners start in sync.
 */
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;
using System.Drawing;
using SelreFen.Application.Core;
using VALDENOR.UI.Documenting.Test.Channels;

namespace VALDENOR.UI.QuickTest.Running.Channels
{
    public class PressureTestChannel : TestChannel
    {
        public PressureChannel Channel { get { return _channel; } }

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

        public override string RangeTextWithoutUnit
        {
            get { return _channel.RangeTextWithoutUnit; }
        }

        public override string RangeText
        {
            get { return _channel.RangeText; }
        }

        public override string UnitText
        {
            get { return _channel.UnitName; }
        }

        public override string PVText
        {
            get { return _channel.PVText; }
        }

        public override TValue PV
        {
            // Each read returns a new TValue built from the channel's current value and decimals.
            get { return new TValue(_channel.PV.Value, _channel.PV.Decimals); }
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

        private PressureChannel _channel = null;

        /// <summary>
        /// The channel must be non-null and must also be a PressureModule, since the as-cast result
        /// is dereferenced for Stabled. The two handler calls seed the state before any event
        /// fires.
        /// </summary>
        public PressureTestChannel(PressureChannel channel)
        {
            _channel = channel;
            this.RegisterEvents(true);
            this._channel_OnStabledStatusChanged(_channel, (_channel as PressureModule).Stabled);
            this._channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        public override bool Zero()
        {
            // Zeroing goes to IPM.Entity, not to the wrapped channel.
            return IPM.Entity.Zero();
        }

        /// <summary>
        /// With initial true, the handlers are first removed and then added. Delegate removal
        /// matches by target and method, so repeated calls leave exactly one subscription each.
        /// With false, the handlers are only detached.
        /// </summary>
        public override void RegisterEvents(bool initial)
        {
            if (_channel == null)
                return;

            if (initial)
            {
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(_channel_OnStabledStatusChanged);
                _channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);

                _channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnStabledStatusChanged += new OnStabledStatusChangedEventHandler(_channel_OnStabledStatusChanged);
                _channel.OnOverrangeChanged += new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);
            }
            else
            {
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnStabledStatusChanged -= new OnStabledStatusChangedEventHandler(_channel_OnStabledStatusChanged);
                _channel.OnOverrangeChanged -= new OnOverrangeChangedEventHandler(_channel_OnOverrangeChanged);
            }
        }

        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            // The event argument is ignored, and the flag is reread through IsOverRange from the
            // same channel.
            this.TriggerPVOverRangedEvent(this.IsOverRange);
        }

        private void _channel_OnStabledStatusChanged(IChannel sender, bool stabled)
        {
            this.IsStabled = stabled;
        }

        private void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            // A tared-value change republishes both the formatted text and a fresh PV copy.
            this.TriggerPVTextChangedEvent(this.PVText, this.PV);
        }

    }
}
