/*
 * Adapts a pressure channel to the generic TestChannel interface used by the test screens. Most
 * members forward straight to the wrapped PressureChannel. Three channel events are translated
 * into base-class state and events: stability, over-range and tared-value changes. The constructor
 * subscribes first and then replays the current stable and over-range values, so the base state
 * matches the hardware before any event fires.
 */
using SelreFen.Application.Core;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using System.Drawing;

namespace VALDENOR.UI.Documenting.Test.Channels
{
    public class PressureTestChannel : TestChannel
    {
        public PressureChannel Channel { 
            get { return _channel; } }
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

        /// <summary>
        /// A new TValue is built on every read from the channel's current value and decimals, so
        /// callers get a snapshot.
        /// </summary>
        public override TValue PV
        {
            get
            {
                return new TValue(_channel.PV.Value, _channel.PV.Decimals);
            }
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

        public override bool ZeroEnable { get { return _channel.ZeroEnable; } }

        public override bool IsIndication
        {
            get { return _channel.IsIndication; }
        }

        private PressureChannel _channel = null;

        /// <summary>
        /// channel must not be null. RegisterEvents returns early on null, but the next line reads
        /// _channel.Stabled and would throw.
        /// </summary>
        public PressureTestChannel(PressureChannel channel)
        {
            _channel = channel;
            
            RegisterEvents(true);
            _channel_OnStabledStatusChanged(_channel, _channel.Stabled);
            _channel_OnOverrangeChanged(_channel, _channel.IsOverRange);
        }

        /// <summary>
        /// Zeroing goes through the module-level Module.Pressure.IPM.Entity, not through the
        /// wrapped _channel.
        /// </summary>
        public override bool Zero()
        {
            return Module.Pressure.IPM.Entity.Zero();
        }

        public override void RegisterEvents(bool initial)
        {
            if (_channel == null) return;
            // With initial true, handlers are removed before they are added. Calling this
            // repeatedly therefore leaves exactly one subscription per event instead of stacking
            // duplicates. With initial false, they are only removed.
            if (initial)
            {
                // Removing with a new delegate instance still works, because delegates compare
                // equal by target object and method.
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnStabledStatusChanged -= _channel_OnStabledStatusChanged;
                _channel.OnOverrangeChanged -= _channel_OnOverrangeChanged;

                _channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnStabledStatusChanged += _channel_OnStabledStatusChanged;
                _channel.OnOverrangeChanged += _channel_OnOverrangeChanged;
            }
            else
            {
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnStabledStatusChanged -= _channel_OnStabledStatusChanged;
                _channel.OnOverrangeChanged -= _channel_OnOverrangeChanged;
            }
        }

        private void _channel_OnOverrangeChanged(IChannel sender, bool isOverrange)
        {
            // The event argument is ignored and IsOverRange is read again from the channel.
            TriggerPVOverRangedEvent(IsOverRange);
        }

        private void _channel_OnStabledStatusChanged(IChannel sender, bool stabled)
        {
            
            // Setting the base IsStabled property is how stability changes reach TestChannel
            // consumers.
            IsStabled = stabled;
        }

        private void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            // The tared value itself is unused. The handler re-reads the formatted text and a
            // fresh PV snapshot so the raised event matches what the properties return.
            TriggerPVTextChangedEvent(PVText, PV);
        }
    }
}
