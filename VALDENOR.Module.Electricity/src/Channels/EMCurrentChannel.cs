/*
 * Defines a fixed ±30 mA current-measurement channel that has only one circuit code, IInternal, so
 * every range and every load maps to that code. The constructor builds an inner range and a
 * displayed range with the same limits. It also enables tare, scale, statistics and filtering, and
 * points Range at MeasureMA. Both Load overloads ask the electric board to switch to IInternal.
 * Only if the board accepts do they turn HART off when it is open and refresh the range.
 * IsSameChannel checks whether an incoming circuit code belongs here, and with auto-range on it
 * resyncs the stored code as a side effect.
 */
using System;
using VALDENOR.Core;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module.Base;
using VALDENOR.Module.ChannelSettings;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using SelreFen.Application.Core;

namespace VALDENOR.Module.Electricity.Channels
{
    /// <summary>
    /// Current channel
    /// </summary>
    public class EMCurrentChannel : MeasureChannel
    {
        /// <summary>
        /// Inner measure(mA)
        /// </summary>
        public TRange InnerMeasureMA { get; private set; }
        /// <summary>
        /// MeasureMA
        /// </summary>
        public TRange MeasureMA { get; private set; }


        /// <summary>
        /// Constructs an instance of EMCurrentChannel.
        /// </summary>
        public EMCurrentChannel()
            : base("Current", ChannelFunctionType.Current,
            EInternalChannelCode.IInternal, ImagesManager.Channel.mAIn, ImagesManager.Channel.mAIn_Active)
        {
            // Arguments follow the order used elsewhere for TRange: name, digits, lower and upper
            // range values, then lower and upper limits, unit and a text column. The result is a
            // nominal span of -30 to 30 mA with hard limits of -31 and 31 mA.
            InnerMeasureMA = new TRange("(-30 ~ 30)mA", 6, -30, 30, -31, 31, ElectricUnit.mA, "±(0.008%RD + 0.6uA)");
            MeasureMA = new TRange("(-30 ~ 30)mA", 6, -30, 30, -31, 31, ElectricUnit.mA, "±(0.008%RD + 0.6uA)");

            DisplayRangeText = "(-30 ~ 30)mA";

            // InnerRange gets the inner copy, while Range is always set to MeasureMA in
            // UpdateRangeByInternalItemCode. Digit changes made in SetInternalDigit therefore
            // reach only MeasureMA.
            this.InnerRange = InnerMeasureMA;

            // Chained assignment sets all four flags to true in one statement.
            TareSupport = ScaleSupport = StatisticSupport = FilterSupport = true;
            StableSupport = false;

            // Calling this in the constructor means Range is already MeasureMA before any Load
            // runs.
            UpdateRangeByInternalItemCode(EInternalChannelCode.IInternal);
        }


        protected override void SetInternalDigit()
        {
            // MeasureMA receives the new digit count first, and only then does the base class
            // apply its own digit handling.
            TRange.SetDigits(MeasureMA, Digits);
            base.SetInternalDigit();
        }

        public override void UpdateRangeByInternalItemCode(EInternalChannelCode itemCode)
        {
            // Range is reassigned on every call because this channel has one range whatever code
            // is passed. The base call then handles the code itself.
            this.Range = MeasureMA;
            base.UpdateRangeByInternalItemCode(itemCode);
        }

        protected override EInternalChannelCode GetInternalCodeByRange(TRange range)
        {
            // Any range, including one from another channel, yields IInternal, so Load(range)
            // always targets the same circuit.
            return EInternalChannelCode.IInternal;
        }

        /// <summary>
        /// Loads a electric channel.
        /// </summary>
        /// <returns><c>true</c> if the electric channel was loaded.</returns>
        public override bool Load()
        {
            EInternalChannelCode itemCode = EInternalChannelCode.IInternal;
            // If the board refuses the switch, nothing else is touched and false is returned.
            if (ElectricBoard.SetChannel(itemCode)) {
                //关闭HART
                if (VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.HARTFunctionOpened)
                    VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.EnableHARTFunction(false);
                // HART is disabled only when it reports itself open, and only after the board
                // switch succeeded.
                UpdateRangeByInternalItemCode(itemCode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loads the electric channel by the specified range.
        /// </summary>
        /// <param name="range">TRange object.</param>
        /// <returns><c>true</c> if the electric channel was loaded.</returns>
        public override bool Load(TRange range)
        {
            EInternalChannelCode itemCode = GetInternalCodeByRange(range);
            //切换电路
            if (ElectricBoard.SetChannel(itemCode)) {
                //关闭HART
                if (VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.HARTFunctionOpened)
                    VALDENOR.Module.Electricity.Hart.HartService.Entity.HART.EnableHARTFunction(false);
                // The code is stored only after the board accepted the switch, so a failed switch
                // leaves the previous code in place.
                InternalElectricItemCode = itemCode;
                UpdateRangeByInternalItemCode(itemCode);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether the specified channel code is the same as channel.
        /// </summary>
        /// <param name="channelCode">EInternalChannelCode object.</param>
        /// <returns></returns>
        public override bool IsSameChannel(EInternalChannelCode channelCode)
        {
            // With auto-range on, only IInternal matches, and a match that differs from the stored
            // code also updates that code and the range. With auto-range off, the code must equal
            // the stored InternalElectricItemCode exactly.
            if (IsAutoRange) {
                bool result = channelCode == EInternalChannelCode.IInternal;
                if (result && InternalElectricItemCode != channelCode) {
                    InternalElectricItemCode = channelCode;
                    UpdateRangeByInternalItemCode(InternalElectricItemCode);
                }
                return result;
            }
            return channelCode == InternalElectricItemCode;
        }
    }
}
