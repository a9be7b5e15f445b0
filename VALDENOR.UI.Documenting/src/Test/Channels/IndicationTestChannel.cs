/*
 * Adapts an IndicationChannel to the TestChannel interface used by the documenting test screens.
 * Most display and capability properties forward straight to the wrapped channel. The tapped flag,
 * readout format and scaled value are held locally instead. The constructor subscribes to the
 * channel's tared-value change event. Each such change re-reads PVText and PV from the channel and
 * raises the base class's PV text event with them, and RegisterEvents(false) removes that
 * subscription.
 */
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;
using VALDENOR.Documenting.Common;

namespace VALDENOR.UI.Documenting.Test.Channels
{
    public class IndicationTestChannel : TestChannel
    {
        #region Field

        /// <summary>
        /// Wrapped channel. The constructor reads its TaredVar, so it must be non-null at
        /// construction, and every forwarding property below dereferences it.
        /// </summary>
        private IndicationChannel _channel = null;
        private bool _tappedEnable = false;
        private ReadoutFormatType _readoutFormat;

        /// <summary>
        /// Only stored and returned through ScaledValue; nothing in this class reads it.
        /// </summary>
        private int _scaledValue;

        #endregion

        #region Constructor

        public IndicationTestChannel(IndicationChannel channel, 
                                    bool tapped,
                                    ReadoutFormatType readoutFormat)
        {
            _channel = channel;
            _tappedEnable = tapped;
            _readoutFormat = readoutFormat;

            // Subscribes before the call below, so tare changes after construction are picked up.
            RegisterEvents(true);

            // Runs the change handler once with the current tared value, taking the same path a
            // real change takes.
            _channel_OnTaredVarChanged(_channel, _channel.TaredVar);
        }

        #endregion

        #region TestChannel

        public override void RegisterEvents(bool initial)
        {
            if (null == _channel)
                return;
            
            if (initial)
            {
                // Removing first means repeated calls with true leave exactly one handler
                // attached, since removing a delegate that was never added does nothing.
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
                _channel.OnTaredVarChanged += new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
            }
            else
            {
                // Detaches the same handler; the null check above makes both branches a no-op when
                // there is no channel.
                _channel.OnTaredVarChanged -= new OnTaredVarChangedEventHandler(_channel_OnTaredVarChanged);
            }
        }

        #endregion

        #region Private Event

        /// <summary>
        /// Ignores both arguments and re-reads the text and value from the channel, so subscribers
        /// get the channel's PVText and PV rather than the raw tared value.
        /// </summary>
        void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            TriggerPVTextChangedEvent(PVText, PV);
        }

        #endregion

        #region Public Property

        public IndicationChannel Channel
        {
            get { return _channel; }
        }

        public bool TappedEnable
        {
            get { return _tappedEnable; }
        }

        public ReadoutFormatType ReadoutFormat
        {
            get { return _readoutFormat; }
        }

        public override System.Drawing.Image Image
        {
            get
            {
                return _channel.Image;
            }
        }

        public override System.Drawing.Image ActiveImage
        {
            get
            {
                return _channel.ActiveImage;
            }
        }

        public override string RangeTextWithoutUnit
        {
            get
            {
                return _channel.Range.RangeTextWithoutUnit;
            }
        }

        public override string RangeText
        {
            get
            {
                return _channel.Range.RangeText;
            }
        }

        public override string UnitText
        {
            get
            {
                return _channel.UnitName;
            }
        }

        public override string PVText
        {
            get
            {
                return _channel.PVText;
            }
        }

        public override SelreFen.Application.Core.TValue PV
        {
            // Builds a new TValue on every read from the channel's PV value and decimals, so each
            // read returns a fresh object.
            get { return new SelreFen.Application.Core.TValue(_channel.PV.Value, _channel.PV.Decimals); }
        }

        public override bool IsOverRange
        {
            // Fixed at false, so this channel never reports over-range whatever the channel's
            // reading.
            get { return false; }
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
            get
            {
                return _channel.IsIndication;
            }
        }

        public int ScaledValue
        {
            get { return _scaledValue; }
            set { _scaledValue = value; }
        }

        #endregion
    }
}
