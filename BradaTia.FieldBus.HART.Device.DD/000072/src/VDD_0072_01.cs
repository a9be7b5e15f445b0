/*
 * Adapts the pressure transmitter base class to a device whose sensor trim runs through commands
 * 196 and 200. Both trim-point setters send command 196 with a six-byte payload and differ only in
 * its last byte. TrimRestore sends command 200 with no data. The constructor registers a parser
 * for each command, and both parsers accept any reply. Every setter throws HartException when
 * SendCommand returns an error.
 */
using System;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0072_01 : HartPresureTransmitterDevice
    {
        public VDD_0072_01(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            SensorTrimCommandParsers[196] = new CommandParserHandler(Command196_Parser);
            SensorTrimCommandParsers[200] = new CommandParserHandler(Command200_Parser);
        }

        public HartError Command196_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command200_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override float LowTrimPoint
        {
            set
            {
                byte[] value_bytes = new byte[6];
                value_bytes[0] = iPV_Unit_Code.Value;
                Array.Copy(Hart.FloatToBytes(value), 0, value_bytes, 1, 4);
                // Byte 5 selects the point: 1 here for low, 2 in HighTrimPoint. Bytes 0 to 4 carry
                // the unit code followed by the four float bytes.
                value_bytes[5] = 1;
                HartError error = SendCommand(196, value_bytes);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint
        {
            set
            {
                byte[] value_bytes = new byte[6];
                value_bytes[0] = iPV_Unit_Code.Value;
                Array.Copy(Hart.FloatToBytes(value), 0, value_bytes, 1, 4);
                value_bytes[5] = 2;
                HartError error = SendCommand(196, value_bytes);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore
        {
            set
            {
                // The assigned byte is never read, so any assignment sends the restore command.
                HartError error = SendCommand(200, null);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }
    }
}
