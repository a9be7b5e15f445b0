/*
 * Drives sensor trim for a device variant that sends every trim action on Cmd145, choosing the
 * action with a one-byte selector rather than a two-byte number. The constructor registers a reply
 * parser for Cmd145. The low and high setters send the selector plus four float bytes, and restore
 * sends Cmd145 with null data. Any result other than null or NoError is raised as a HartException.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    /// Predefined code for HART/EJA-E_11/1/107, same AS 11/285/107/101
    public class VDD_0011_1107 : HartPresureTransmitterDevice {

        public VDD_0011_1107(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) {
                // Only Cmd145 is registered, because it is the single command every setter here
                // uses.
                this.SensorTrimCommandParsers[HartCommand.Cmd145_SensorTrimAdjustment] = this.Command145_Parser;
        }

        /// <summary>
        /// Returns NoError without inspecting rcvFrame.
        /// </summary>
        public HartError Command145_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }

        public override float LowTrimPoint {
            get {
                return base.LowTrimPoint;
            }
            set {
                // The payload is five bytes: selector 116 at index 0, then the float at indices 1
                // to 4.
                byte lowCalPoint = 116;  // SetLowTrimmingPoint
                byte[] cmdData = new byte[5];
                cmdData[0] = lowCalPoint;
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
                cmdData[0] = highCalpoint;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 1, 4);
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore {
            set {
                // Passes null instead of a selector or value, so restore carries no data, and the
                // assigned byte is not used.
                HartError error = this.SendCommand(HartCommand.Cmd145_SensorTrimAdjustment, null);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

    }
}
