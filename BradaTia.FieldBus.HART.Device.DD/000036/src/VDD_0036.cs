/*
 * Pressure transmitter whose trim setters ignore the assigned value and send a fixed command with
 * no data, throwing HartException when the returned error is neither null nor NoError.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;


namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0036 : HartPresureTransmitterDevice
    {
        public VDD_0036(Hart hart, UniqueIdentifier uniqIdentifier)
              : base(hart, uniqIdentifier)
        {
			// Command 192 replies get a parser in the inherited table that reads nothing from the
			// frame and always reports NoError.
			SensorTrimCommandParsers[192] = new CommandParserHandler(Command192_Parser);
        }

          
		public HartError Command192_Parser(HartFrame rcvFrame)
		{
			return (HartError.NoError);
		}




		public override float LowTrimPoint
		{
			set
			{
				// The assigned value is never sent; only command 0x83 goes out.
				HartError hartError = SendCommand(0x83, null);
				if (!HartError.IsNullOrNoError(hartError)) throw new HartException(hartError);
			}
		}

		public override float HighTrimPoint
		{
			set
			{
				HartError hartError = SendCommand(0x82, null);
				if (!HartError.IsNullOrNoError(hartError)) throw new HartException(hartError);
			}
		}

		public override byte TrimRestore
		{
			set
			{
				HartError hartError = SendCommand(0xC0, null);
				if (!HartError.IsNullOrNoError(hartError)) throw new HartException(hartError);
			}
		}



    };
}
