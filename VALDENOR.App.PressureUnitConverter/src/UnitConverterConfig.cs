/*
 * Keeps the converter's persisted state (the base row index, the entered value and the four row
 * unit ids) in static fields backed by one profile file. The static constructor loads every value
 * once from the General section, falling back to built-in defaults. Each setter updates its field
 * and writes the new value to the profile in the same step. The profile object is created lazily,
 * so the constructor's first read is what opens it.
 */
using SelreFen.IO.Profile;
using VALDENOR.Core;

namespace VALDENOR.App.PressureUnitConverter
{
	public class UnitConverterConfig
	{
		#region Profile
		private static iProfile _profile = null;

		public static iProfile Profile
		{
			// On the first read this creates the profile and caches it in _profile. Every later
			// read returns that same instance.
			get { return UnitConverterConfig._profile = 
				UnitConverterConfig._profile == null ? 
				new iProfile(string.Format("{0}\\UnitConverterSettings.config", FilePath.Profiles_Config))
				: _profile;}
		}

		private static readonly string GeneralSection = "General";
		private static int _currentIndex = 0;
		public static int CurrentIndex
		{
			get { return UnitConverterConfig._currentIndex; }
			set { 
				// The assignment inside the call runs before SetValue, so the field and the
				// profile always receive the same new value.
				UnitConverterConfig.Profile.SetValue(UnitConverterConfig.GeneralSection, "CurrentIndex", 
					(UnitConverterConfig._currentIndex = value)); }
		}
		private static double _currentValue = 1;
		public static double CurrentValue
		{
			get { return UnitConverterConfig._currentValue; }
			set
			{
				UnitConverterConfig.Profile.SetValue(UnitConverterConfig.GeneralSection, "CurrentValue", 
				(UnitConverterConfig._currentValue = value));
			}
		}
		/// <summary>
		/// Field initializers run before the static constructor and match the fallback strings
		/// passed to GetValue. They are the values that remain for any field the constructor does
		/// not reach.
		/// </summary>
		private static int _unitID1 = 1133;
		public static int UnitID1
		{
			get { return UnitConverterConfig._unitID1; }
			set
			{
				UnitConverterConfig.Profile.SetValue(UnitConverterConfig.GeneralSection, "UnitID1",
				(UnitConverterConfig._unitID1 = value));
			}
		}
		private static int _unitID2 = 1132;
		public static int UnitID2
		{
			get { return UnitConverterConfig._unitID2; }
			set
			{
				UnitConverterConfig.Profile.SetValue(UnitConverterConfig.GeneralSection, "UnitID2",
				(UnitConverterConfig._unitID2 = value));
			}
		}
		private static int _unitID3 = 1137;
		public static int UnitID3
		{
			get { return UnitConverterConfig._unitID3; }
			set
			{
				UnitConverterConfig.Profile.SetValue(UnitConverterConfig.GeneralSection, "UnitID3",
				(UnitConverterConfig._unitID3 = value));
			}
		}
		private static int _unitID4 = 1141;
		public static int UnitID4
		{
			get { return UnitConverterConfig._unitID4; }
			set
			{
				UnitConverterConfig.Profile.SetValue(UnitConverterConfig.GeneralSection, "UnitID4",
				(UnitConverterConfig._unitID4 = value));
			}
		}

		#endregion

		static UnitConverterConfig()
		{
			// All six reads share one try and run in order. If a stored entry fails to parse, that
			// field and every later one keep their initializer defaults, fields read before it
			// keep their parsed values, and the exception is discarded.
			try
			{
				UnitConverterConfig._currentIndex = int.Parse(UnitConverterConfig.Profile.GetValue(
					UnitConverterConfig.GeneralSection, "CurrentIndex", "0"));
				UnitConverterConfig._currentValue = double.Parse(UnitConverterConfig.Profile.GetValue(
					UnitConverterConfig.GeneralSection, "CurrentValue", "1"));
				UnitConverterConfig._unitID1 = int.Parse(UnitConverterConfig.Profile.GetValue(
					UnitConverterConfig.GeneralSection, "UnitID1", "1133"));
				UnitConverterConfig._unitID2 = int.Parse(UnitConverterConfig.Profile.GetValue(
					UnitConverterConfig.GeneralSection, "UnitID2", "1132"));
				UnitConverterConfig._unitID3 = int.Parse(UnitConverterConfig.Profile.GetValue(
					UnitConverterConfig.GeneralSection, "UnitID3", "1137"));
				UnitConverterConfig._unitID4 = int.Parse(UnitConverterConfig.Profile.GetValue(
					UnitConverterConfig.GeneralSection, "UnitID4", "1141"));
			}
			catch
			{
			}
		}
	}
}
