/*
 * Defines a fixed ±30 V voltage-measurement channel with one circuit code, VInternal, to which
 * every range maps. The constructor builds matching inner and displayed ranges, enables tare,
 * scale, statistics and filtering, and points Range at MeasureV. Both Load overloads switch the
 * electric board to VInternal and refresh the range only when the board accepts. IsSameChannel
 * checks whether an incoming code belongs here, and with auto-range on it resyncs the stored code.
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
    /// Voltage channel
    /// </summary>
    public class EMVoltageChannel : MeasureChannel
    {
        /// <summary>
        /// Inner measure(V)
        /// </summary>
        public TRange InnerMeasureV { get; private set; }
        /// <summary>
        /// MeasureV
        /// </summary>
        public TRange MeasureV { get; private set; }


        /// <summary>
        /// Constructs an instance of EMVoltageChannel.
        /// </summary>
        public EMVoltageChannel()
            : base("Voltage", ChannelFunctionType.Voltage,
            EInternalChannelCode.VInternal, ImagesManager.Channel.VIn, ImagesManager.Channel.VIn_Active)
        {
            // The span is -30 to 30 V with hard limits of -31 and 31 V and 6 digits. Only MeasureV
            // is later given the channel's digit count.
            InnerMeasureV = new TRange("(-30 ~ 30)V", 6, -30, 30, -31, 31, ElectricUnit.V, "±(0.008%RD + 200uV)");
            MeasureV = new TRange("(-30 ~ 30)V", 6, -30, 30, -31, 31, ElectricUnit.V, "±(0.008%RD + 200uV)");

            DisplayRangeText = "(-30 ~ 30)V";

            // InnerRange takes the inner copy, while Range is set to MeasureV by
            // UpdateRangeByInternalItemCode.
            this.InnerRange = InnerMeasureV;

            TareSupport = ScaleSupport = StatisticSupport = FilterSupport = true;
            StableSupport = false;

            // Calling this here means Range is MeasureV before any Load.
            UpdateRangeByInternalItemCode(EInternalChannelCode.VInternal);
        }


        protected override void SetInternalDigit()
        {
            // MeasureV is updated before the base class applies its own digit handling.
            TRange.SetDigits(MeasureV, Digits);
            base.SetInternalDigit();
        }

        public override void UpdateRangeByInternalItemCode(EInternalChannelCode itemCode)
        {
            // Range is reassigned on every call since one range serves every code.
            this.Range = MeasureV;
            base.UpdateRangeByInternalItemCode(itemCode);
        }

        protected override EInternalChannelCode GetInternalCodeByRange(TRange range)
        {
            // Any range yields VInternal, so Load(range) always targets the same circuit.
            return EInternalChannelCode.VInternal;
        }

        /// <summary>
        /// Loads a electric channel.
        /// </summary>
        /// <returns><c>true</c> if the electric channel was loaded.</returns>
        public override bool Load()
        {
            EInternalChannelCode itemCode = EInternalChannelCode.VInternal;
            if (ElectricBoard.SetChannel(itemCode)) {
                // This refreshes with the stored InternalElectricItemCode rather than itemCode,
                // and the assigned Range is MeasureV in both cases.
                UpdateRangeByInternalItemCode(InternalElectricItemCode);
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
                // The code is stored only after a successful switch, so a refused switch keeps the
                // previous code.
                InternalElectricItemCode = itemCode;
                UpdateRangeByInternalItemCode(InternalElectricItemCode);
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
            // With auto-range on, only VInternal matches, and a differing stored code is updated
            // along with the range. With auto-range off, the code must equal the stored one
            // exactly.
            if (IsAutoRange) {
                bool result = channelCode == EInternalChannelCode.VInternal;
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
