/*
 * Sets sensor trim points on one device variant using Cmd145 alone. Selector 116 picks the low
 * point and 117 the high point, and each is followed by the four bytes of the float. The
 * constructor registers a Cmd145 reply parser, and restore sends Cmd145 with null data. Any result
 * that is neither null nor NoError is thrown as a HartException.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    /// Predefined code for DD 11/285/110E
    public class VDD_0011_110E : HartPresureTransmitterDevice {

        public VDD_0011_110E(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) {
            this.SensorTrimCommandParsers[HartCommand.Cmd145_SensorTrimAdjustment] = this.Command145_Parser;
        }

        public HartError Command145_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }


        /// <summary>
        /// Reads come from the base class; writes only go to the device.
        /// </summary>
        public override float LowTrimPoint {
            get {
                return base.LowTrimPoint;
            }
            set {
                // This NoError start value is always replaced by the SendCommand result before it
                // is tested.
                HartError error = HartError.NoError;
                byte[] cmdData = new byte[5];
                cmdData[0] = 116; // SetLowTrimmingPoint
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 1, 4);
                error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint {
            get {
                return base.HighTrimPoint;
            }
            set {
                byte[] cmdData = new byte[5];
                cmdData[0] = 117; // SetHighTrimmingPoint
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 1, 4);
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore {
            set {
                // Unlike the trim-point setters, restore sends no selector, and it ignores the
                // assigned byte.
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, null);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

    }
}
