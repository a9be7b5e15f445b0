/*
 * Holds four float readings that can be set only through the four-argument constructor; the
 * parameterless constructor leaves all four at zero.
 */
using System.Windows.Forms;
using SelreFen.IO.Log;
using VALDENOR.Core.Platform;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;

namespace VALDENOR.Module.Electricity
{
	public class ElectricLiveData 
	{
		public float RawValue { get; private set; }
		public float LinearValue { get; private set; }
		public float MultiCaliValue { get; private set; }
		public float OffsetValue { get; private set; }

		public ElectricLiveData()
		{
		}

		public ElectricLiveData(float rawValue, float linearValue, float multiValue, float offsetValue)
		{
			RawValue = rawValue;
			LinearValue = linearValue;
			MultiCaliValue = multiValue;
			OffsetValue = offsetValue;
		}
	}
}
