/*
 * Pressure transmitter device that ties command 140 to its TrimRestore setter and registers a
 * reply parser for it that reports success without reading the frame.
 */
using VALDENOR.FieldBus.HART;

namespace BradaTia.FieldBus.HART.Device.DD
{
	public class VDD_002A : VALDENOR.FieldBus.HART.Device.HartPresureTransmitterDevice 
	{
		public VDD_002A(VALDENOR.FieldBus.HART.Hart hart,VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
		{
			this.SensorTrimCommandParsers[140] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command140_Parser);
		}

		public VALDENOR.FieldBus.HART.HartError Command140_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
		{
			return VALDENOR.FieldBus.HART.HartError.NoError;
		}

		public override byte TrimRestore
		{
			set
			{
				HartError error;
				const int CMD_ZERO = 140;

				error = SendCommand((byte)CMD_ZERO, new byte[] { value });				
				// Null or NoError counts as success; any other result is thrown, since a setter
				// cannot return it.
				if(!HartError.IsNullOrNoError(error))
					throw new HartException(error);
			}
		}
	}
}
