/*
 * Adds device-specific sensor-trim commands to a HART pressure transmitter. The constructor
 * registers reply parsers for commands 228, 229 and 223, and write-only properties send those
 * commands. Failed sends are turned into a HartException.
 */
using System;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;


namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_003F : HartPresureTransmitterDevice
    {
        /// <summary>
        /// Registering in the constructor routes replies to these commands to the parsers below,
        /// replacing any existing entries for those command numbers.
        /// </summary>
        public VDD_003F(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            base.SensorTrimCommandParsers[228] = new CommandParserHandler(Command228_Parser);//量程上限修正
            base.SensorTrimCommandParsers[229] = new CommandParserHandler(Command229_Parser);//量程下限修正
            base.SensorTrimCommandParsers[223] = new CommandParserHandler(Command223_Parser);//出厂数据恢复
        }

        /// <summary>
        /// The parsers ignore the frame contents and return NoError, so this class never checks
        /// reply data.
        /// </summary>
        public HartError Command228_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command229_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public HartError Command223_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        public override float LowTrimPoint
        {
            set
            {
                // The 5-byte payload is laid out as byte 0 for the PV unit code and bytes 1–4 for
                // the float from Hart.FloatToBytes.
                byte[] transData = new byte[5];
                transData.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, transData, 1, 4);
                HartError error = base.SendCommand(229, transData);
                // A null error or NoError counts as success; any other error is thrown.
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override float HighTrimPoint
        {
            set
            {
                byte[] transData = new byte[5];
                transData.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(value), 0, transData, 1, 4);
                // The payload layout matches LowTrimPoint, but it is sent as command 228.
                HartError error = base.SendCommand(228, transData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        public override byte TrimRestore
        {
            set
            {
                byte command = 223;
                HartError error;
                // The payload is one byte carrying the assigned value unchanged.
                byte[] transData = new byte[1] { value };

                error = base.SendCommand(command, transData);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }        
    }
}
