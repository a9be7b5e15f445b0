/*
 * Keeps per-device pressure channel settings (resolution, unit, pressure type and the config of
 * each channel function) and stores them as indented JSON in a file named after the serial number.
 * GetPressureChSettings goes through LoadProfile. LoadProfile first builds defaults from the
 * channel and writes them if no file exists; otherwise it deserializes the file and lets Check
 * fill any part left empty from the channel. The function config setters call
 * OnChFuncItemConfigChanged with the matching ChFuncItem, so a listener learns which single
 * function changed.
 */
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Functions.CustomAlarm;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;
using SelreFen.Application.Core;

namespace VALDENOR.Module.ChannelSettings
{
	public class PressureChannelSettings
	{
		/// <summary>
		/// Check treats zero in Digits or UnitID as not set and replaces it from the channel.
		/// </summary>
		private int _digits;
		private int _unitID;
		private PressureType _pType = 0;
		private double absDelta_kPa = 0;
		private FilterConfig _filterConfig;
		private StableConfig _stableConfig;
		private TareConfig _tareConfig;
		private DataStatisticsConfig _dataStatisticsConfig;
		private CustomAlarmConfig _CustomAlarmConfig;

		public int Digits
		{
			get { return _digits; }
			set { _digits = value; }
		}

		public int UnitID
		{
			get { return _unitID; }
			set { _unitID = value; }
		}

		public PressureType PType
		{
			get { return _pType; }
			set
			{
				// None is ignored, so once set the type only moves between concrete values.
				if (value != PressureType.None && value != this._pType)
				{
					this._pType = value;
				}
			}
		}

		public double AbsDelta_kPa
		{
			get { return absDelta_kPa; }
			set
			{
				absDelta_kPa = value;
			}
		}

		public FilterConfig FilterConfig
		{
			get { return _filterConfig; }
			set
			{
				// Null and a value that compares equal to the current one are ignored and raise no
				// event; the other config setters follow the same rule.
				if (value != null &&
					this._filterConfig != value)
				{
					this._filterConfig = value;
					if (OnChFuncItemConfigChanged != null)
						OnChFuncItemConfigChanged(ChFuncItem.DataFiltering);
				}
			}
		}

		public StableConfig StableConfig
		{
			get { return _stableConfig; }
			set
			{
				if (value != null &&
					this._stableConfig != value)
				{
					this._stableConfig = value;
					if (OnChFuncItemConfigChanged != null)
						OnChFuncItemConfigChanged(ChFuncItem.Stabilize);
				}
			}
		}

		public TareConfig TareConfig
		{
			get { return _tareConfig; }
			set
			{
				if (value != null && value != _tareConfig)
				{
					this._tareConfig = value;
					if (OnChFuncItemConfigChanged != null)
						OnChFuncItemConfigChanged(ChFuncItem.Tare);
				}
			}
		}

		public DataStatisticsConfig DataStatisticsConfig
		{
			get { return _dataStatisticsConfig; }
			set
			{
				if (value != null && value != _dataStatisticsConfig)
				{
					this._dataStatisticsConfig = value;
					if (this.OnChFuncItemConfigChanged != null)
						this.OnChFuncItemConfigChanged(ChFuncItem.Statistic);
				}
			}
		}

		public CustomAlarmConfig CustomAlarmConfig
		{
			get { return this._CustomAlarmConfig; }
			set
			{
				if (value != null && value != this._CustomAlarmConfig)
				{
					this._CustomAlarmConfig = value;
					if (this.OnChFuncItemConfigChanged != null)
						this.OnChFuncItemConfigChanged(ChFuncItem.CustomAlarm);
				}
			}
		}

		/// <summary>
		/// Kept out of the JSON so only settings are saved; the constructors leave it null, so the
		/// setter calls they make raise no events.
		/// </summary>
		[JsonIgnore]
		public OnChFuncItemConfigChangedEventHandler OnChFuncItemConfigChanged = null;

		public PressureChannelSettings()
		{

		}

		public PressureChannelSettings(PressureChannel channel)
		{
			//精度设置默认为推荐精度即通道的精度设置
			this.Digits = channel.Digits;

			this.UnitID = channel.PUnit.Id;

			this.PType = channel.PType;

			this.AbsDelta_kPa = channel.AbsDelta_kPa;

			// Alarm limits are kept in kPa. If lower and upper nearly match, the upper limit is
			// widened: LRV = URV = 0 kPa gives limits 0 and 0.001.
			var lrv = PressureUnit.ConverttoKPa(channel.LRV, channel.PUnit);
			var urv = PressureUnit.ConverttoKPa(channel.URV, channel.PUnit);
			if (Math.Abs(lrv - urv) <= 0.0001)
				urv = lrv + 0.001;
			// Only gauge channels use the converted range as it is; any other pressure type has
			// 100 added to both limits.
			if (channel.PType == PressureType.Gauge)
			{
				CustomAlarmConfig = new CustomAlarmConfig(false, lrv, urv);
			}
			else
			{
				CustomAlarmConfig = new CustomAlarmConfig(false, lrv + 100, urv + 100);
			}

			// A function config is created only when the channel supports that function, so
			// configs for unsupported functions stay null.
			if (channel.FilterSupport)
				FilterConfig = new FilterConfig(FilterType.Average);
			if (channel.TareSupport)
				TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
			if (channel.StableSupport)
				StableConfig = new StableConfig(true, PressureUnit.kPa.Id, 5, 0.005);

			if (channel.StatisticSupport)
				DataStatisticsConfig = new DataStatisticsConfig(false);
		}

		private bool Check(PressureChannel channel, string sn)
		{
			// Returns false if any part had to be filled in, and true if the loaded settings were
			// already complete.
			bool result = true;

			if (Digits == 0)
			{
				Digits = channel.Digits;
				result = false;
			}

			if (UnitID == 0)
			{
				UnitID = channel.PUnit.Id;
				result = false;
			}

			if (channel.FilterSupport && FilterConfig == null)
			{
				FilterConfig = new FilterConfig(FilterType.Average);
				result = false;
			}

			if (channel.StableSupport && StableConfig == null)
			{
				StableConfig = new StableConfig(PressureUnit.kPa.Id, 5, 0.005);
				result = false;
			}

			if (channel.TareSupport && this.TareConfig == null)
			{
				TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
				result = false;
			}

			if (channel.StatisticSupport && this.DataStatisticsConfig == null)
			{
				DataStatisticsConfig = new DataStatisticsConfig(false);
				result = false;
			}

			if (this.CustomAlarmConfig == null)
			{
				// Here the alarm limits come from LRVLimit/URVLimit rather than LRV/URV, converted
				// to kPa and shifted as in the constructor.
				var lrvLimit = PressureUnit.ConverttoKPa(channel.LRVLimit, channel.PUnit);
				var urvLimit = PressureUnit.ConverttoKPa(channel.URVLimit, channel.PUnit);
				if (channel.PType != PressureType.Gauge)
				{
					lrvLimit += 100;
					urvLimit += 100;
				}
				this.CustomAlarmConfig = new CustomAlarmConfig(false, lrvLimit, urvLimit);
				result = false;
			}

			return result;
		}

		/// <summary>
		/// config starts as the channel defaults and is replaced only by a non-null deserialized
		/// object; on any exception the method returns false and config keeps whatever was last
		/// assigned to it.
		/// </summary>
		private static bool LoadProfile(PressureChannel channel, string sn, out PressureChannelSettings config)
		{
			string profileFile = string.Format("{0}\\ChannelSettings\\Internal\\{1}.config", FilePath.Profiles_Config, sn);
			config = new PressureChannelSettings(channel);
			try
			{
				// A missing file is created along with its folder and filled with the defaults,
				// and those defaults are returned.
				if (!File.Exists(profileFile))
				{
					#region 新建文件

					String dir = Path.GetDirectoryName(profileFile);
					if (!Directory.Exists(dir))
						Directory.CreateDirectory(dir);
					File.Create(profileFile).Close();
					SaveProfile(channel.FunctionType, sn, config);
					return true;

					#endregion
				}

				#region 读取数据

				JsonSerializerSettings settings = new JsonSerializerSettings();
				// Type names are not read back here, although SaveProfile writes them with
				// TypeNameHandling.All.
				settings.TypeNameHandling = TypeNameHandling.None;

				StreamReader sr = new StreamReader(profileFile, Encoding.UTF8);
				string json = sr.ReadToEnd();
				sr.Close(); sr.Dispose();

				config = JsonConvert.DeserializeObject(json, typeof(PressureChannelSettings), settings) as PressureChannelSettings;
				// Check fills any gaps from the channel before the config is returned.
				if (config != null)
					config.Check(channel, sn);
				else
					config = new PressureChannelSettings(channel);

				return config != null;

				#endregion
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Overwrites the serial number's file with the whole config as indented JSON that includes
		/// type names; returns false if writing throws.
		/// </summary>
		public static bool SaveProfile(ChannelFunctionType funcType, string sn, PressureChannelSettings config)
		{
			string profileFile = string.Format("{0}\\ChannelSettings\\Internal\\{1}.config", FilePath.Profiles_Config, sn);
			if (!File.Exists(profileFile))
				File.Create(profileFile).Close();
			try
			{
				StreamWriter writer = new StreamWriter(profileFile, false, Encoding.UTF8);

				#region 写入JSON数据

				JsonSerializerSettings settings = new JsonSerializerSettings();
				settings.TypeNameHandling = TypeNameHandling.All;

				string json = JsonConvert.SerializeObject(config, Formatting.Indented, settings);

				writer.Write(json);
				writer.Flush();
				writer.Close();

				#endregion

				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the config that LoadProfile produced, whether or not it reported success.
		/// </summary>
		public static PressureChannelSettings GetPressureChSettings(PressureChannel channel, string sn)
		{
			PressureChannelSettings config = null;
			LoadProfile(channel, sn, out config);
			return config;
		}
	}
}
