/*
 * Drives sensor trim on two pressure transmitter device types over HART. Each constructor
 * registers response parsers for its trim command numbers in the base class's
 * SensorTrimCommandParsers table. Each trim setter builds a request payload, sends it through the
 * base SendCommand and throws a HartException if an error comes back. Both classes use the same
 * five-byte trim payload: the primary variable unit code followed by the trim value as four float
 * bytes. The registered parsers accept any response frame without reading it.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_007F : VALDENOR.FieldBus.HART.Device.HartPresureTransmitterDevice
    {
        public VDD_007F(VALDENOR.FieldBus.HART.Hart hart, VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            // Keys are command numbers. The setters below send 131 for the high point and 132 for
            // the low point, so these entries must stay in step with those numbers.
            base.SensorTrimCommandParsers[131] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(Command131_Parser);
            base.SensorTrimCommandParsers[132] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(Command132_Parser);
        }

        public VALDENOR.FieldBus.HART.HartError Command131_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            // Returns NoError without reading rcvFrame, so a response to command 131 passes no
            // data back into this object.
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        public VALDENOR.FieldBus.HART.HartError Command132_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        public override float LowTrimPoint
        {
            set
            {
                // Byte 0 takes the current unit code from iPV_Unit_Code, and bytes 1 to 4 take the
                // four bytes returned by Hart.FloatToBytes(value), giving five bytes in all.
                byte[] data = new byte[5];
                data[0] = base.iPV_Unit_Code.Value;
                System.Array.Copy(Hart.FloatToBytes(value), 0, data, 1, 4);
                HartError rslt = base.SendCommand(132, data);
                // A null or NoError result counts as success. Any other HartError is thrown, so
                // callers see a failure only as an exception.
                if(!HartError.IsNullOrNoError(rslt)) throw new VALDENOR.FieldBus.HART.HartException(rslt);
            }
        }

        public override float HighTrimPoint
        {
            set
            {
                byte[] data = new byte[5];
                data[0] = base.iPV_Unit_Code.Value;
                System.Array.Copy(Hart.FloatToBytes(value), 0, data, 1, 4);
                // The high trim point is sent as command 131, which matches the parser registered
                // for 131 in the constructor.
                HartError rslt = base.SendCommand(131, data);
                if(!HartError.IsNullOrNoError(rslt)) throw new VALDENOR.FieldBus.HART.HartException(rslt);
            }
        }
    }

    public class VDD_007F_01 : VALDENOR.FieldBus.HART.Device.HartPresureTransmitterDevice
    {
        public VDD_007F_01(VALDENOR.FieldBus.HART.Hart hart, VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            // This device type uses 160 for the low point, 161 for the high point and 164 for
            // restore, instead of the 131 and 132 used by VDD_007F.
            base.SensorTrimCommandParsers[161] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(Command161_Parser);
            base.SensorTrimCommandParsers[160] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(Command160_Parser);
            base.SensorTrimCommandParsers[164] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(Command164_Parser);
        }

        public VALDENOR.FieldBus.HART.HartError Command161_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        public VALDENOR.FieldBus.HART.HartError Command160_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        public VALDENOR.FieldBus.HART.HartError Command164_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        public override float LowTrimPoint
        {
            set
            {
                byte[] data = new byte[5];
                data[0] = base.iPV_Unit_Code.Value;
                System.Array.Copy(Hart.FloatToBytes(value), 0, data, 1, 4);
                // Same payload layout as VDD_007F, but the low trim point is sent as command 160.
                HartError rslt = base.SendCommand(160, data);
                if(!HartError.IsNullOrNoError(rslt)) throw new VALDENOR.FieldBus.HART.HartException(rslt);
            }
        }

        public override float HighTrimPoint
        {
            set
            {
                byte[] data = new byte[5];
                data[0] = base.iPV_Unit_Code.Value;
                System.Array.Copy(Hart.FloatToBytes(value), 0, data, 1, 4);
                HartError rslt = base.SendCommand(161, data);
                if(!HartError.IsNullOrNoError(rslt)) throw new VALDENOR.FieldBus.HART.HartException(rslt);
            }
        }

        public override byte TrimRestore
        {
            set
            {
                // Sends command 164 with a null payload. The assigned byte is never used, so any
                // assignment triggers the restore.
                HartError rslt = base.SendCommand(164, null);
                if(!HartError.IsNullOrNoError(rslt)) throw new VALDENOR.FieldBus.HART.HartException(rslt);
            }
        }
    }
}
