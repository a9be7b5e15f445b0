/*
 * Writes sensor trim settings for one device variant that routes the low point, the high point and
 * restore through Cmd171. Each payload starts with a two-byte selector sent high byte first. The
 * trim-point setters append four float bytes to make six bytes, while restore appends a fixed
 * two-byte word to make four. The constructor registers a Cmd171 reply parser, and any result
 * other than null or NoError is thrown as a HartException.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    /// Predefined code for DD: tip (dev_type, dev_rev, rs_rev), OD_REV:0x1
    public class VDD_0011_1121 : HartPresureTransmitterDevice {

        public VDD_0011_1121(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) {
                this.SensorTrimCommandParsers[HartCommand.Cmd171_AnalogtrimAdjustment] = this.Command171_Parser;
        }

        /// <summary>
        /// Treats every Cmd171 reply as success without reading rcvFrame.
        /// </summary>
        public HartError Command171_Parser(HartFrame rcvFrame) {
            return HartError.NoError;
        }

        public override float LowTrimPoint {
            get {
                return base.LowTrimPoint;
            }
            set {
                ushort tNo = 0x004C; // 76 = CAL_LOWER_CAL_PT
                byte[] cmdData = new byte[6];
                // 0x004C splits into 0x00 at index 0 and 0x4C at index 1, and the float goes to
                // indices 2 to 5.
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 2, 4);
                HartError tError = this.SendCommand(HartCommand.Cmd171_AnalogtrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(tError))
                    throw new HartException(tError);
            }
        }

        public override float HighTrimPoint {
            get {
                return base.HighTrimPoint;
            }
            set {
                ushort tNo = 0x0053; // 83 = CAL_UPPER_CAL_PT
                byte[] cmdData = new byte[6];
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                Array.Copy(Hart.FloatToBytes(value), 0, cmdData, 2, 4);
                HartError tError = this.SendCommand(HartCommand.Cmd171_AnalogtrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(tError))
                    throw new HartException(tError);
            }
        }

        public override byte TrimRestore {
            set {
                // The two words split into 0x00, 0x81 and then 0x1E, 0xB8, giving the payload 00
                // 81 1E B8; the assigned byte is not used.
                ushort tNo = 0x0081; //129
                ushort subkind = 0x1EB8;
                byte[] cmdData = new byte[4];
                cmdData[0] = (byte)(tNo >> 8);
                cmdData[1] = (byte)tNo;
                cmdData[2] = (byte)(subkind >> 8);
                cmdData[3] = (byte)subkind;
                HartError tError = this.SendCommand(HartCommand.Cmd171_AnalogtrimAdjustment, cmdData);
                if (!HartError.IsNullOrNoError(tError))
                    throw new HartException(tError);
            }
        }

    }
}
