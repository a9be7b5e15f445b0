/*
 * Sends sensor trim settings for one device variant, all on Cmd175. Each payload opens with a
 * two-byte selector, high byte first. Trim points add four float bytes for a six-byte payload, and
 * restore adds a fixed word for a four-byte payload. The constructor registers a Cmd175 reply
 * parser, and any SendCommand result other than null or NoError is raised as a HartException.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    /// Predefined code for DD: tip (dev_type, dev_rev, rs_rev), OD_REV:0x0
    public class VDD_0011_2 : HartPresureTransmitterDevice {

        public VDD_0011_2(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) {
            // Cmd175 is the only command this class sends, so it is the only parser registered.
            this.SensorTrimCommandParsers[HartCommand.Cmd175_LssrTrim] = this.Command175_Parser;
        }

        public HartError Command175_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }

        public override float LowTrimPoint {
            get {
                return base.LowTrimPoint;
            }
            set {
                // Selector 0x0048 becomes bytes 0x00 and 0x48, and the float then fills indices 2
                // to 5.
                ushort tNo = 0x0048; // 72 = TRIM_LOWER_TRIM_PT
                byte[] cmdData = new byte[6];
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 2, 4);
                HartError tError = this.SendCommand(HartCommand.Cmd175_LssrTrim, cmdData);
                // A failing write surfaces as a HartException rather than a return value, because
                // a property setter cannot return one.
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
        /// The assigned byte is ignored; the payload is always 00 9D 1E B8.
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
