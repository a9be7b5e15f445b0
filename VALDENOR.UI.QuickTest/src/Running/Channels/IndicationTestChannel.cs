/*
 * Adapts an IndicationChannel to the TestChannel shape used by the test screens, passing most
 * properties straight through to the wrapped channel. The constructor subscribes to the channel's
 * tared-value event and calls the handler once, so listeners get the current reading at once. Each
 * later tared change raises the PV-text event again with fresh text and value.
 */
using System;
using System.Drawing;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using SelreFen.Application.Core;
using VALDENOR.UI.Documenting.Test.Channels;
using Res = VALDENOR.Resources.StringsManager;

namespace VALDENOR.UI.QuickTest.Running.Channels
{
    public class IndicationTestChannel: TestChannel
    {
        private IndicationChannel _channel = null;
        public IndicationChannel Channel { get { return _channel; } }

        //显示转换后的值
        private int _scaledValue = 0;
        public int ScaledValue
        {
            get { return _scaledValue; }
            set { _scaledValue = value; }
        }

        #region 数据通讯相关

        public IndicationTestChannel(IndicationChannel channel)
        {
            _channel = channel;

            RegisterEvents(true);

            // Called directly to push the starting text and value; the handler does not use the
            // tared value passed to it.
            _channel_OnTaredVarChanged(_channel, _channel.TaredVar);
        }

        //将需要管理的事件进行注册与反注册
        public override void RegisterEvents(bool initial)
        {
            if (_channel == null) return;

            // Passing false only detaches, which lets an owner silence this channel's events when
            // it is replaced by another one.
            if (initial)
            {
                _channel.OnTaredVarChanged -= this._channel_OnTaredVarChanged; //先反注册一次，避免重复注册
                _channel.OnTaredVarChanged += this._channel_OnTaredVarChanged;
            }
            else
            {
                _channel.OnTaredVarChanged -= this._channel_OnTaredVarChanged;
            }
        }

        //有归零状态发生变化时 更改归零信息相关数据
        private void _channel_OnTaredVarChanged(IChannel sender, TVar value)
        {
            // Ignores the tared value and sends the channel's current text and a newly built
            // value, so a zeroing change shows at once.
            TriggerPVTextChangedEvent(this.PVText, this.PV);
        }

        #endregion

        #region 通道性能相关

        public override Image Image
        {
            get { return _channel.Image; }
        }

        public override Image ActiveImage
        {
            get
            {
                return _channel.ActiveImage;
            }
        }

        public override string RangeTextWithoutUnit
        {
            get { return _channel.Range.RangeTextWithoutUnit; }
        }

        public override string RangeText
        {
            get { return _channel.Range.RangeText; }
        }

        public override string UnitText
        {
            get { return _channel.UnitName; }
        }

        public override string PVText
        {
            get
            {
                return _channel.PVText;
            }
        }

        public override TValue PV
        {
            get
            {
                // Builds a new TValue from the channel's value and decimal count on each read,
                // rather than returning the channel's own PV object.
                return new TValue(_channel.PV.Value, _channel.PV.Decimals);
            }
        }

        public override bool IsOverRange
        {
            // Always false: this wrapper never reports an over-range reading.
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
            get { return _channel.IsIndication; }
        }
        #endregion
    }
}
