/*
 * Adapts the pressure-transmitter base class to one device variant whose trim points are written
 * with device-specific commands, each payload opening with a two-byte selector sent high byte
 * first. The constructor registers reply parsers for Cmd173 and Cmd175. Each property setter
 * builds its byte payload and hands it to SendCommand.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    /// Predefined code for HART XMTR_INTERFACE for XMTR(11/71) and formal DD (11)
    public class VDD_0011 : HartPresureTransmitterDevice {

        public VDD_0011(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) {
                // Registers a parser for each command this class sends: the low point uses Cmd173,
                // while the high point and restore both use Cmd175.
                this.SensorTrimCommandParsers[HartCommand.Cmd173_MeasurementTrim] = this.Command173_Parser;
                this.SensorTrimCommandParsers[HartCommand.Cmd175_LssrTrim] = this.Command175_Parser;
        }

        /// <summary>
        /// Returns NoError without reading rcvFrame, so any reply to this command is accepted.
        /// </summary>
        public HartError Command173_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }

        public HartError Command175_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }

        /// <summary>
        /// The getter returns the base value; the setter does not call the base setter and only
        /// writes the value to the device.
        /// </summary>
        public override float LowTrimPoint {
            get {
                return base.LowTrimPoint;
            }
            set {
                // The selector is split high byte first, so 0x004D gives cmdData[0] = 0x00 and
                // cmdData[1] = 0x4D, and the four float bytes then fill indices 2 to 5.
                ushort tNo = 0x004D; // 77 = TRIM_LOWER_TRIM_PT
                byte[] cmdData = new byte[6];
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 2, 4);
                HartError tError = this.SendCommand(HartCommand.Cmd173_MeasurementTrim, cmdData);
                // A null result counts as success, just like NoError; any other error is raised as
                // a HartException, because a property setter cannot return it.
                if (!HartError.IsNullOrNoError(tError))
                    throw new HartException(tError);
            }
        }

        public override float HighTrimPoint {
            get {
                return base.HighTrimPoint;
            }
            set {
                ushort tNo = 0x004A; // 74 = TRIM_UPPER_TRIM_PT
                byte[] cmdData = new byte[6];
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 2, 4);
                HartError tError = this.SendCommand(HartCommand.Cmd175_LssrTrim, cmdData);
                if (!HartError.IsNullOrNoError(tError))
                    throw new HartException(tError);
            }
        }

        /// <summary>
        /// The assigned byte is never placed in the payload, which is always the four fixed bytes
        /// 00 9D 1E B8 sent on Cmd175.
        /// </summary>
        public override byte TrimRestore {
            set {
                ushort tNo = 0x009D;
                ushort subkind = 0x1EB8;
                byte[] cmdData = new byte[4];
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                cmdData[2] = (byte)(subkind >> 8);
                cmdData[3] = (byte)subkind;
                HartError tError = this.SendCommand(HartCommand.Cmd175_LssrTrim, cmdData);
                if (!HartError.IsNullOrNoError(tError))
                    throw new HartException(tError);
            }
        }

    }
}
