/*
 * Extends VDD_0037_3709_03 and overrides WriteSensorTrimMode so that it ignores mode, performs no
 * write, and always returns HartError.NoError.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
	public class VDD_0037_3709_02 : VDD_0037_3709_03
	{
		public VDD_0037_3709_02(Hart hart, UniqueIdentifier uniqIdentifier )
			: base(hart, uniqIdentifier)
		{
		}

		protected override HartError WriteSensorTrimMode( byte mode )
		{
			return HartError.NoError;
		}

	}
}
