/*
 * Three variants of the pressure-transmitter base each register parsers for their sensor-trim
 * command numbers in SensorTrimCommandParsers and override trim setters that build request bytes
 * and send them through SendCommand. Each registered parser ignores the received frame and returns
 * NoError. Each setter throws HartException when SendCommand returns anything other than null or
 * NoError. VDD_0037 restores the trim with command 133 and no data. The other two classes send
 * command 172 with the assigned byte, and VDD_0037_3 also sets the low and high trim points with
 * command 165.
 */
using System;

namespace BradaTia.FieldBus.HART.Device.DD
{
    using VALDENOR.FieldBus.HART;
    using VALDENOR.FieldBus.HART.Device;

    public class VDD_0037 : HartPresureTransmitterDevice
    {
        public VDD_0037(Hart hart, UniqueIdentifier uniqIdentifier)
            :
            base(hart, uniqIdentifier)
        {
            // Command 133 is keyed to its parser in the table that the base class exposes.
            SensorTrimCommandParsers[(byte)133] = Command133_Parser;
        }

        #region Command 133

        /// <summary>
        /// The frame is not inspected, so any reply to command 133 counts as success.
        /// </summary>
        public HartError Command133_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override Byte TrimRestore
        {
            set
            {
                // No data bytes are sent, so the value being assigned is ignored.
                HartError err = SendCommand((byte)133, null);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        #endregion Command 133
    }

    public class VDD_0037_2 : HartPresureTransmitterDevice
    {
        public VDD_0037_2(Hart hart, UniqueIdentifier uniqIdentifier)
            :
            base(hart, uniqIdentifier)
        {
            SensorTrimCommandParsers[(byte)172] = Command172_Parser;
        }

        #region Command 172

        public HartError Command172_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override Byte TrimRestore
        {
            set
            {
                int cmdId = 172;
                byte[] dataReq = new byte[1];
                // The one-byte request carries the assigned value unchanged; for example,
                // assigning 3 sends {0x03}.
                dataReq[0] = value;
                // A failed transmission throws, as the trim-restore of VDD_0037 does.
                HartError err = SendCommand((byte)cmdId, dataReq);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        #endregion Command 172
    }

    //*cmd165/172/0x37
    public class VDD_0037_3 : HartPresureTransmitterDevice
    {
        public VDD_0037_3(Hart hart, UniqueIdentifier uniqIdentifier)
            :
            base(hart, uniqIdentifier)
        {
            SensorTrimCommandParsers[(byte)165] = Command165_Parser;
            // Both commands that this class's trim setters send are registered.
            SensorTrimCommandParsers[(byte)172] = Command172_Parser;
        }

        #region Command 165

        public HartError Command165_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        #endregion Command 165

        #region Command 172

        public HartError Command172_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        #endregion Command 172

        public override float LowTrimPoint
        {
            // The getter returns LRV rather than a value read back through command 165, so it need
            // not equal the last value set.
            get { return LRV; }
            set
            {
                // The request holds 5 bytes: byte 0 selects the point (0x01 low, 0x02 high) and
                // bytes 1 to 4 hold the float from Hart.FloatToBytes.
                Byte[] dataReq = new Byte[5];
                dataReq[0] = 0x01;
                Array.Copy(Hart.FloatToBytes(value), 0, dataReq, 1, 4);
                HartError err = SendCommand((byte)165, dataReq);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
        public override float HighTrimPoint
        {
            // The getter reads URV, not the trimmed value last sent.
            get { return URV; }
            set
            {
                Byte[] dataReq = new Byte[5];
                // Only this selector byte differs from the LowTrimPoint request.
                dataReq[0] = 0x02;
                Array.Copy(Hart.FloatToBytes(value), 0, dataReq, 1, 4);

                HartError err = SendCommand((byte)165, dataReq);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }

        public override Byte TrimRestore
        {
            set
            {
                int cmdId = 172;
                byte[] dataReq = new byte[1];
                dataReq[0] = value;
                // A failed trim-restore throws here, as the low and high trim points of this
                // class do.
                HartError err = SendCommand((byte)cmdId, dataReq);
                if (!HartError.IsNullOrNoError(err))
                    throw new HartException(err);
            }
        }
    }
}
