/*
 * Extends VDD_0037_3709_02, passing hart and uniqIdentifier straight to its constructor, and
 * reports IsCJCFixedValueEnable01 as false regardless of any device state.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
	public class VDD_0037_3709_01 : VDD_0037_3709_02
	{
		public VDD_0037_3709_01(Hart hart, UniqueIdentifier uniqIdentifier )
			: base(hart, uniqIdentifier)
		{
		}

		#region IQDD
		public override bool IsCJCFixedValueEnable01
		{
			get
			{
				return false;
			}
		}
		#endregion
	}
}
