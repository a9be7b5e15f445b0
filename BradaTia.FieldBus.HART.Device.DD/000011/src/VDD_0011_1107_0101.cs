/*
 * Handles sensor trim for one device variant whose command layout matches VDD_0011_1107: each trim
 * action goes out as Cmd145, with a one-byte selector in front of any float value. The constructor
 * registers a Cmd145 reply parser. The two trim-point setters each build a five-byte payload, and
 * restore sends no data. Failures other than null or NoError become a HartException, so callers
 * see errors as exceptions rather than as return values.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    /// Predefined code for DD 11/285/107/101
    public class VDD_0011_1107_0101 : HartPresureTransmitterDevice {

        public VDD_0011_1107_0101(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) {
            this.SensorTrimCommandParsers[HartCommand.Cmd145_SensorTrimAdjustment] = this.Command145_Parser;
        }

        /// <summary>
        /// Returns NoError without looking at rcvFrame, so any Cmd145 reply is accepted.
        /// </summary>
        public HartError Command145_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }

        public override float LowTrimPoint {
            get {
                return base.LowTrimPoint;
            }
            set {
                byte lowCalPoint = 116;  // SetLowTrimmingPoint
                byte[] cmdData = new byte[5];
                // Selector 116 picks the low point, as in VDD_0011_1107; the payload is the
                // selector then four float bytes.
                cmdData[0] = lowCalPoint;
                // Copies exactly four bytes from FloatToBytes into indices 1 to 4, which fills the
                // array.
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 1, 4);
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint {
            get {
                return base.HighTrimPoint;
            }
            set {
                byte highCalpoint = 117;  // SetHighTrimmingPoint
                byte[] cmdData = new byte[5];
                // Selector 117 picks the high point.
                cmdData[0] = highCalpoint;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 1, 4);
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore {
            set {
                // Sends a null payload, so the assigned byte never reaches the device.
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, null);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

    }
}
