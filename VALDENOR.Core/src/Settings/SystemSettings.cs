/*
 * Keeps device-wide settings in static fields, loads them once from a profile file in the static
 * constructor and writes each change back through the matching property setter. All reads and
 * writes go through the lazily created Profile and its "General" section. The backlight-off,
 * power-off and sleep settings are stored as option indexes into fixed tables of seconds, and each
 * option setter also refreshes a cached timeout. The public Get*Timeout methods look up the
 * current option's seconds and let ParseTimeout turn them into a value and a display unit.
 */
using System;
using Newtonsoft.Json;
using SelreFen.IO.Log;
using SelreFen.IO.Profile;
using SelreFen.Application.Core;
using SelreFen.OS;
using DMDO = SelreFen.OS.Native.DMDO;

namespace VALDENOR.Core.Settings
{
	/// <summary>
	/// All members are static, so every caller shares one set of values and one profile file for
	/// the whole process.
	/// </summary>
	public class SystemSettings
	{
		public static iProfile Profile
		{
			get
			{
				// Created on first use, which is normally the static constructor's first GetValue
				// call, so the file path is taken from FilePath.Profiles_Config at that moment.
				if (_profile == null)
				{
					_profile = new iProfile(string.Format("{0}\\SystemSettings.config", FilePath.Profiles_Config));
				}
				return _profile;
			}
		}
		
		/// <summary>
		/// Maps an option index to seconds from the backlight table; any index outside the table,
		/// such as 6 or a negative one, gives -1, which ParseTimeout reports as Never.
		/// </summary>
		private static int GetBacklightOffTimeout(int option)
		{
			if (option >= 0 && option < backlightOffTimeoutOptions.Length)
				return backlightOffTimeoutOptions [option];
			else
				return -1;
		}
		
		public static void GetBacklightOffTimeout(out int value, out TimeOutUnit timeOutUnit)
        {
            value = -1;
            timeOutUnit = TimeOutUnit.Never;
            // The assignments above are overwritten here, since ParseTimeout sets both out values
            // itself.
            ParseTimeout(GetBacklightOffTimeout(AutoBacklightOffOption), out value, out timeOutUnit);
        }
		
		private static int GetPowerOffTimeout(int option)
		{
			if (option >= 0 && option < powerOffTimeoutOptions.Length)
				return powerOffTimeoutOptions [option];
			else
				return -1;
		}
		
		public static void GetPowerOffTimeout(out int value, out TimeOutUnit timeOutUnit)
		{
			value = -1;
			timeOutUnit = TimeOutUnit.Never;
			ParseTimeout(GetPowerOffTimeout(PowerOffOption), out value, out timeOutUnit);
		}
		
		public static void GetSleepTimeout(out int value, out TimeOutUnit timeOutUnit)
        {
            value = -1;
            timeOutUnit = TimeOutUnit.Never;
            ParseTimeout(GetSleepTimeout(AutoSleepOption), out value, out timeOutUnit);
        }
		
		private static int GetSleepTimeout(int option)
		{
			if (option >= 0 && option < autoSleepOptions.Length)
				return autoSleepOptions [option];
			else
				return -1;
		}
		
		/// <summary>
		/// Converts a timeout in seconds into a displayable count and unit by integer division, so
		/// remainders are dropped: 30 gives 30 Seconds, 300 gives 5 Minutes, 90 gives 1 Minute,
		/// 7200 gives 2 Hours. Zero, negative values and anything from 216000 up keep the original
		/// number with unit Never.
		/// </summary>
		public static void ParseTimeout(int timeOut, out int value, out TimeOutUnit timeOutUnit)
		{
			value = timeOut;
			timeOutUnit = TimeOutUnit.Never;
			// A single second is kept apart from the plural case so the unit can be shown in
			// singular form; 60 and 3600 are split out the same way.
			if (timeOut == 1)
			{
				timeOutUnit = TimeOutUnit.Second;
			} else if (timeOut > 0 && timeOut < 60)
			{
				timeOutUnit = TimeOutUnit.Seconds;
			} else if (timeOut == 60)
			{
				value = value / 60;
				timeOutUnit = TimeOutUnit.Minute;
			} else if (timeOut > 60 && timeOut < 3600)
			{
				value = value / 60;
				timeOutUnit = TimeOutUnit.Minutes;
			} else if (timeOut == 3600)
			{
				value = value / 3600;
				timeOutUnit = TimeOutUnit.Hour;
			} else if (timeOut > 3600 && timeOut < 216000)
			{
				value = value / 3600;
				timeOutUnit = TimeOutUnit.Hours;
			}
		}
		
		/// <summary>
		/// Stays null until the Profile getter first runs.
		/// </summary>
		private static iProfile _profile = null;
		/// <summary>
		/// Section name under which every setting of this class is read and written.
		/// </summary>
		static readonly string GeneralSection = "General";
		
		private static bool _MultiCPU = true;
		public static bool MultiCPU
		{
			get
			{
				return _MultiCPU;
			}
			set
			{
				// Writing only on change avoids rewriting the profile file when the same value is
				// set again.
				if (_MultiCPU != value)
				{
					_MultiCPU = value;
					Profile.SetValue(GeneralSection, "MultiCPU", value);
				}
			}
		}
		/// <summary>
		/// This initial value is used only at design time or when loading fails before this field
		/// is read; otherwise the constructor loads it with "1001" as the default when the key is
		/// missing.
		/// </summary>
		private static int _tempUnitID = TemperatureUnit.C.Id;
		public static int TempUnitID
		{
			get
			{
				return _tempUnitID;
			}
			set
			{
				// Unlike most setters here, this one saves to the profile even when the value has
				// not changed.
				_tempUnitID = value;
				Profile.SetValue(GeneralSection, "TempUnitID", _tempUnitID);
			}
		}
		private static string _SelectedThemeName = "Dark";
		public static string SelectedThemeName
		{
			get
			{
				return _SelectedThemeName;
			}
			set
			{
				if (_SelectedThemeName != value)
				{
					_SelectedThemeName = value;
					Profile.SetValue(GeneralSection, "Theme", value);
				}
			}
		}
		
		private static bool _TouchBeepEnable = false;
		public static bool TouchBeepEnable
		{
			get
			{
				return _TouchBeepEnable;
			}
			set
			{
				if (_TouchBeepEnable != value)
				{
					_TouchBeepEnable = value;
					Profile.SetValue(GeneralSection, "TouchBeep", _TouchBeepEnable);
				}
			}
		}
		
		private static bool _PromptBeepEnable = true;
		public static bool PromptBeepEnable
		{
			get
			{
				return _PromptBeepEnable;
			}
			set
			{
				if (_PromptBeepEnable != value)
				{
					_PromptBeepEnable = value;
					Profile.SetValue(GeneralSection, "PromptBeep", _PromptBeepEnable);
				}
			}
		}
		
		private static bool _StableBeepEnable = true;
		public static bool StableBeepEnable
		{
			get
			{
				return _StableBeepEnable;
			}
			set
			{
				if (_StableBeepEnable != value)
				{
					_StableBeepEnable = value;
					Profile.SetValue(GeneralSection, "StableBeepEnable", _StableBeepEnable);
				}
			}
		}
		
		private static bool _OverRangeBeepEnable = false;
		public static bool OverRangeBeepEnable
		{
			get
			{
				return _OverRangeBeepEnable;
			}
			set
			{
				if (_OverRangeBeepEnable != value)
				{
					_OverRangeBeepEnable = value;
					Profile.SetValue(GeneralSection, "OverRangeBeep", _OverRangeBeepEnable);
				}
			}
		}
		
		private static bool _cameraBeepEnable = true;
		public static bool CameraBeepEnable
		{
			get
			{
				return _cameraBeepEnable;
			}
			set
			{
				if (_cameraBeepEnable != value)
				{
					_cameraBeepEnable = value;
					Profile.SetValue(GeneralSection, "CameraBeepEnable", _cameraBeepEnable);
				}
			}
		}
		
		private static uint _brightness = 20;
		public static uint Brightness
		{
			get
			{
				return _brightness;
			}
			set
			{
				if (_brightness != value)
				{
					_brightness = value;
					Profile.SetValue(GeneralSection, "Brightness", value);
				}
			}
		}
		
		/// <summary>
		/// Seconds for each backlight-off option, with index 0 (-1) meaning never; the public
		/// property hands out this same array, so changes made by a caller alter later lookups.
		/// </summary>
		private static int[] backlightOffTimeoutOptions = {-1, 30, 60, 300, 900, 1800};
		public static int[] BacklightOffTimeoutOptions
		{
			get
			{
				return backlightOffTimeoutOptions;
			}
		}
		
		/// <summary>
		/// Cached seconds for the current backlight option, refreshed whenever the option is set or
		/// loaded; -1 means never.
		/// </summary>
		private static int _standByTimeout = -1;
		
		public static int StandByTimeout
		{
			get
			{
				return _standByTimeout;
			}
		}
		
		private static int _autoBacklightOffOption = 0;
		public static int AutoBacklightOffOption
		{
			get
			{
				return _autoBacklightOffOption;
			}
			set
			{
				// Out-of-range input is reset to option 0 rather than rejected, and values up to 6
				// are accepted even though the table has six entries, so 6 maps to -1.
				if (value < 0 || value > 6)
					value = 0;
				_autoBacklightOffOption = value;
				// The cached timeout must be recomputed here because StandByTimeout has no setter
				// of its own.
				_standByTimeout = GetBacklightOffTimeout(_autoBacklightOffOption);
				Profile.SetValue(GeneralSection, "AutoBacklightOffOption", _autoBacklightOffOption);
			}
		}
		private static int _backLightOffMilliSeconds = 3000;
		public static int BackLightOffMilliSeconds
		{
			get
			{
				return _backLightOffMilliSeconds;
			}
			set
			{
				if (_backLightOffMilliSeconds != value)
				{
					_backLightOffMilliSeconds = value;
					Profile.SetValue(GeneralSection, "BackLightOffMilliSeconds", value);
				}
			}
		}
		private static int _backLightOnMilliSeconds = 2000;
		public static int BackLightOnMilliSeconds
		{
			get
			{
				return _backLightOnMilliSeconds;
			}
			set
			{
				if (_backLightOnMilliSeconds != value)
				{
					_backLightOnMilliSeconds = value;
					Profile.SetValue(GeneralSection, "BackLightOnMilliSeconds", value);
				}
			}
		}
		
		/// <summary>
		/// Seconds for each power-off option; for example option 4 is 3600, which ParseTimeout
		/// shows as 1 Hour.
		/// </summary>
		private static int[] powerOffTimeoutOptions = {-1, 300, 900, 1800, 3600, 7200};
		public static int[] PowerOffTimeoutOptions
		{
			get
			{
				return powerOffTimeoutOptions;
			}
		}
		private static int _powerOffTimeout = -1;
		public static int PowerOffTimeout
		{
			get
			{
				return _powerOffTimeout;
			}
		}
		private static int _powerOffOption = 0;
		public static int PowerOffOption
		{
			get
			{
				return _powerOffOption;
			}
			set
			{
				// Values outside 0 to 5 fall back to 0, which matches the six table entries.
				if (value < 0 || value > 5)
					value = 0;
				_powerOffOption = value;
				_powerOffTimeout = GetPowerOffTimeout(_powerOffOption);
				// The profile key differs from the property name, so the file is read back in the
				// constructor under "PowerOffAfterBacklightOffOption".
				Profile.SetValue(GeneralSection, "PowerOffAfterBacklightOffOption", _powerOffOption);
			}
		}
		
		/// <summary>
		/// Five sleep choices in seconds, from never up to 1800; the constructor's default option 4
		/// selects 1800, shown as 30 Minutes.
		/// </summary>
		private static int[] autoSleepOptions = {-1 /*Never*/, 60, 300, 900, 1800};
		public static int[] AutoSleepOptions
		{
			get
			{
				return autoSleepOptions;
			}
		}
		private static int _sleepTimeout = -1;
		public static int SleepTimeout
		{
			get
			{
				return _sleepTimeout;
			}
		}
		private static int _autoSleepOption = 0;
		public static int AutoSleepOption
		{
			get
			{
				return _autoSleepOption;
			}
			set
			{
				// Values up to 8 are accepted though the table has five entries, so options 5 to 8
				// map to a timeout of -1.
				if (value < 0 || value > 8)
					value = 0;
				_autoSleepOption = value;
				_sleepTimeout = GetSleepTimeout(_autoSleepOption);
				Profile.SetValue(GeneralSection, "AutoSleepOption", _autoSleepOption);
			}
		}

		private static bool _EnabledDataSecurity = false;
		public static bool EnabledDataSecurity
		{
			get
			{
				return _EnabledDataSecurity;
			}
			set
			{
				if (_EnabledDataSecurity != value)
				{
					_EnabledDataSecurity = value;
					Profile.SetValue(GeneralSection, "EnabledDataSecurity",value);
				}
			}
		}
		private static bool _EnabledTaskDataSecurity = false;
		public static bool EnabledTaskDataSecurity
		{
			get
			{
				return _EnabledTaskDataSecurity;
			}
			set
			{
				if (_EnabledTaskDataSecurity != value)
				{
					_EnabledTaskDataSecurity = value;
					Profile.SetValue(GeneralSection, "EnabledTaskDataSecurity",value);
				}
			}
		}
		private static bool _EnabledSensorDataSecurity = false;
		public static bool EnabledSensorDataSecurity
		{
			get
			{
				return _EnabledSensorDataSecurity;
			}
			set
			{
				if (_EnabledSensorDataSecurity != value)
				{
					_EnabledSensorDataSecurity = value;
					Profile.SetValue(GeneralSection, "EnabledSensorDataSecurity",value);
				}
			}
		}
		private static bool _EnabledBlockDataSecurity = false;
		public static bool EnabledBlockDataSecurity
		{
			get
			{
				return _EnabledBlockDataSecurity;
			}
			set
			{
				if (_EnabledBlockDataSecurity != value)
				{
					_EnabledBlockDataSecurity = value;
					Profile.SetValue(GeneralSection, "EnabledBlockDataSecurity",value);
				}
			}
		}

		/// <summary>
		/// Holds an MD5 string of the admin password rather than the password itself, as produced
		/// by AuthorityManager.GetPasswordMD5.
		/// </summary>
		private static string _DataPassword = AuthorityManager.GetPasswordMD5(AuthorityManager.UserAdminPassword);
		public static string DataPassword
		{
			get
			{
				return _DataPassword;
			}
			set
			{
				if (_DataPassword != value)
				{
					_DataPassword = value;
					Profile.SetValue(GeneralSection, "DataPassword", value);
				}
			}
		}

		private static bool _CSVWithBOM = true;
		public static bool CSVWithBOM
        {
			get
			{
				return _CSVWithBOM;
			}
			set
			{
				if (_CSVWithBOM != value)
				{
					_CSVWithBOM = value;
					Profile.SetValue(GeneralSection, "CSVWithBOM", value);
				}
			}
        }

		private static DMDO _DisplayOrientation = DMDO.DEFAULT;
		public static DMDO DisplayOrientation
        {
			get
			{
				return _DisplayOrientation;
			}
			set
			{
				if (_DisplayOrientation != value)
				{
					_DisplayOrientation = value;
					Profile.SetValue(GeneralSection, "DisplayOrientation", (int)_DisplayOrientation);					
					// After saving, the new orientation is applied to the display straight away
					// through the native Rotate call.
					SelreFen.OS.Native.Rotate(_DisplayOrientation);					
				}
			}
        }

		/// <summary>
		/// Runs once, before the first use of any static member, and overwrites the field
		/// initializers with values read from the profile.
		/// </summary>
		static SystemSettings()
		{
			// At design time nothing is read, so the field initializers stay in effect and the
			// profile file is never opened.
			if (!Utility.IsDesignTime)
			{
				// Every value is parsed in sequence inside one try, so if any parse fails, the
				// empty catch leaves the fields already read with loaded values and all later ones
				// with their initializers; that includes the final rotation call, which is then
				// skipped.
				try
				{
					_MultiCPU = bool.Parse(Profile.GetValue(GeneralSection, "MultiCPU", "true"));
					_tempUnitID = int.Parse(Profile.GetValue(GeneralSection, "TempUnitID", "1001"));
					_SelectedThemeName = Profile.GetValue(GeneralSection, "Theme", "Dark");
					_TouchBeepEnable = bool.Parse(Profile.GetValue(GeneralSection, "TouchBeep", "true"));
					_PromptBeepEnable = bool.Parse(Profile.GetValue(GeneralSection, "PromptBeep", "true"));
					_StableBeepEnable = bool.Parse(Profile.GetValue(GeneralSection, "StableBeepEnable", "true"));
					_OverRangeBeepEnable = bool.Parse(Profile.GetValue(GeneralSection, "OverRangeBeep", "true"));
					_cameraBeepEnable = bool.Parse(Profile.GetValue(GeneralSection, "CameraBeepEnable", "true"));
					_brightness = uint.Parse(Profile.GetValue(GeneralSection, "Brightness", "20"));
					// When the key is missing, option 5 is used, which is 1800 seconds in the
					// backlight table; only negative values are clamped here, and larger ones go
					// on to GetBacklightOffTimeout, which returns -1 for them.
					_autoBacklightOffOption = int.Parse(Profile.GetValue(GeneralSection, "AutoBacklightOffOption", "5"));
					if (_autoBacklightOffOption < 0)
						_autoBacklightOffOption = 0;
					// Loaded options write the field directly rather than going through the
					// setter, so the cached timeout has to be computed here; this also avoids
					// saving back to the profile during loading.
					_standByTimeout = GetBacklightOffTimeout(_autoBacklightOffOption);
					_backLightOffMilliSeconds = int.Parse(Profile.GetValue(GeneralSection, "BackLightOffMilliSeconds", "3000"));
					_backLightOnMilliSeconds = int.Parse(Profile.GetValue(GeneralSection, "BackLightOnMilliSeconds", "2000"));
					_powerOffOption = int.Parse(Profile.GetValue(GeneralSection, "PowerOffAfterBacklightOffOption", "0"));
					if (_powerOffOption < 0)
						_powerOffOption = 0;
					_powerOffTimeout = GetPowerOffTimeout(_powerOffOption);
					_autoSleepOption = int.Parse(Profile.GetValue(GeneralSection, "AutoSleepOption", "4"));
					if (_autoSleepOption < 0)
						_autoSleepOption = 0;
					_sleepTimeout = GetSleepTimeout(_autoSleepOption);
					_EnabledSensorDataSecurity = bool.Parse(Profile.GetValue(GeneralSection, "EnabledSensorDataSecurity","False"));
					_EnabledBlockDataSecurity = bool.Parse(Profile.GetValue(GeneralSection, "EnabledBlockDataSecurity","False"));
					_EnabledTaskDataSecurity = bool.Parse(Profile.GetValue(GeneralSection, "EnabledTaskDataSecurity","False"));
					// If no password is stored, the MD5 form of the admin password becomes the
					// default.
					_DataPassword = Profile.GetValue(GeneralSection, "DataPassword", AuthorityManager.GetPasswordMD5(AuthorityManager.UserAdminPassword));
					// A stored value equal to the plain admin password is replaced by its MD5 form
					// through the setter, so the converted value is also written back to the
					// profile.
					if (_DataPassword.Equals(AuthorityManager.UserAdminPassword))
						DataPassword = AuthorityManager.GetPasswordMD5(AuthorityManager.UserAdminPassword);
					_CSVWithBOM = bool.Parse(Profile.GetValue(GeneralSection, "CSVWithBOM", "true"));
					// Stored as an integer in the profile and cast back to the enum without a
					// range check.
					_DisplayOrientation = (DMDO)int.Parse(Profile.GetValue(GeneralSection, "DisplayOrientation", "0"));

					// Applies the loaded orientation once at startup, because assigning the field
					// directly does not run the setter's rotation.
					SelreFen.OS.Native.Rotate(DisplayOrientation);
				}
				catch { }
			}
		}
	}
}
