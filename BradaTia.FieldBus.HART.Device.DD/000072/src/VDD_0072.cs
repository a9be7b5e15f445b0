/*
 * Adapts the pressure transmitter base class to a device that trims its sensor through commands
 * 131 and 132. The constructor registers a reply parser for each command in
 * SensorTrimCommandParsers. Each trim-point setter builds a five-byte request, sends it with
 * SendCommand and turns any returned error into a HartException. Both parsers accept every reply
 * by returning NoError.
 */
using System;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0072 : HartPresureTransmitterDevice
    {
        public VDD_0072(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            SensorTrimCommandParsers[131] = new CommandParserHandler(Command131_Parser);
            SensorTrimCommandParsers[132] = new CommandParserHandler(Command132_Parser);
        }

        public HartError Command131_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command132_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override float LowTrimPoint
        {
            set {
                // Request layout: byte 0 holds the current PV unit code, and bytes 1 to 4 hold the
                // first four bytes of Hart.FloatToBytes(value).
                byte[] value_bytes = new byte[5];
                value_bytes[0] = iPV_Unit_Code.Value;
                Array.Copy(Hart.FloatToBytes(value), 0, value_bytes, 1, 4);

                HartError error = SendCommand(132, value_bytes);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint
        {
            set
            {
                byte[] value_bytes = new byte[5];
                value_bytes[0] = iPV_Unit_Code.Value;
                Array.Copy(Hart.FloatToBytes(value), 0, value_bytes, 1, 4);

                // The high point goes out as command 131, while LowTrimPoint uses 132.
                HartError error = SendCommand(131, value_bytes);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }
    }
}
