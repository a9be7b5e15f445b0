/*
 * Sets a pressure transmitter's lower and upper sensor trim points through HART commands 136 and
 * 137. Each command carries the primary variable unit code followed by the float value. The
 * constructor registers parsers for those two commands, and the setters turn any error from
 * SendCommand into a HartException.
 */
using System;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_002F : HartPresureTransmitterDevice
    {
        public VDD_002F(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // These keys pair with the commands the setters send: 137 for HighTrimPoint and 136
            // for LowTrimPoint.
            SensorTrimCommandParsers[137] = Command137_Parser;
            SensorTrimCommandParsers[136] = Command136_Parser;
        }

        /// <summary>
        /// Command#137 Parser
        /// </summary>
        /// <param name="rcvFrame">Frame to parse</param>
        /// <returns>FrameError</returns>
        public HartError Command137_Parser(HartFrame rcvFrame)
        {
            // The reply is accepted without reading rcvFrame, so any frame for this command yields
            // NoError.
            return HartError.NoError;
        }
        /// <summary>
        /// Command#136 Parser
        /// </summary>
        /// <param name="rcvFrame">Frame to parse</param>
        /// <returns>FrameError</returns>
        public HartError Command136_Parser(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// Enter lower sensor trim point
        /// </summary>
        public override float LowTrimPoint
        {
            set
            {
                // Byte 0 holds the unit code and bytes 1 to 4 hold the float from
                // Hart.FloatToBytes.
                byte[] d = new byte[5];
                d.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(
                    value), 0, d, 1, sizeof(float));
                HartError error = SendCommand(136, d);
                // Both a null result and NoError count as success.
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

        /// <summary>
        /// Enter upper sensor trim point
        /// </summary>
        public override float HighTrimPoint
        {
            set
            {
                byte[] d = new byte[5];
                d.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(Hart.FloatToBytes(
                    value), 0, d, 1, sizeof(float));
                HartError error = SendCommand(137, d);
                if (!HartError.IsNullOrNoError(error))
                    throw new HartException(error);
            }
        }

    }
}
