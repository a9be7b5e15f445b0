/*
 * Holds the data logger's settings, stores them as JSON in DataLogger.config under the profile
 * config folder, and applies them to the measuring hardware. When the file is missing, LoadProfile
 * writes the defaults and returns them; SaveProfile overwrites the whole file. SaveConfigCMD
 * handles a received LoggerConfigPB command. It saves the settings, then loads the electrical
 * channel chosen by EFuncType, taking the HART and switch details from the command. Finally it
 * pushes pressure type and unit to the pressure module.
 */
using System.Text;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using Newtonsoft.Json;
using System.IO;
using SelreFen.Application.Core;
using VALDENOR.Module.Common;
using VALDENOR.Module.ChannelSettings;

namespace VALDENOR.UI.DataLogger
{
    /// <summary>
    /// 保存/读取记录仪配置的类
    /// </summary>
    public class LoggerConfig
    {
        /// <summary>
        /// Static and shared by every instance; the folder comes from FilePath.Profiles_Config when
        /// the type is initialised.
        /// </summary>
        private static string filePath = string.Format("{0}\\DataLogger.config", FilePath.Profiles_Config);
        private bool _needRecordAtm = false;
        /// <summary>
        /// 记录时，是否更新当前的大气压值
        /// </summary>
        public bool NeedRecordAtm
        {
            get { return _needRecordAtm; }
            set { _needRecordAtm = value; }
        }

        private bool _isRelativeTime = true;
        /// <summary>
        /// 显示数据时的时间是相对值还是本地时间
        /// </summary>
        public bool IsRelativeTime
        {
            get { return _isRelativeTime; }
            set { _isRelativeTime = value; }
        }
        int _triggerMode;
        public int TriggerMode
        {
            get { return _triggerMode; }
            set { _triggerMode = value; }
        }
        /// <summary>
        /// 记录间隔，单位ms
        /// </summary>
        int _intervalMilliSeconds;
        public int IntervalMilliSeconds
        {
            get { return _intervalMilliSeconds; }
            set { _intervalMilliSeconds = value; }
        }
        /// <summary>
        /// 总共测试时间，单位s
        /// </summary>
        int _totalSeconds;
        public int TotalSeconds
        {
            get { return _totalSeconds; }
            set { _totalSeconds = value; }
        }
        /// <summary>
        /// 采样数量
        /// </summary>
        int _samples;
        public int Samples
        {
            get { return _samples; }
            set { _samples = value; }
        }
        /// <summary>
        /// 压力单位
        /// </summary>
        int _unitID;
        public int UnitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }
        /// <summary>
        /// 压力测量类型
        /// </summary>
        PressureType _pType;
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }
        /// <summary>
        /// 记录仪电采集类型
        /// </summary>
        ChannelFunctionType _EFuncType;
        public ChannelFunctionType EFuncType
        {
            get { return _EFuncType; }
            set { _EFuncType = value; }
        }

        /// <summary>
        /// These defaults serve both for a new profile file and as the fallback object from
        /// LoadProfile: a 500 ms interval over 60 s, with Samples 120 matching 60 s / 0.5 s.
        /// </summary>
        public LoggerConfig()
        {
            _triggerMode = 0;
            _intervalMilliSeconds = 500;
            _totalSeconds = 60;
            _samples = 120;
            _unitID = 1133;//psi
            _pType = PressureType.Gauge;
            _EFuncType = ChannelFunctionType.ECurrent;
        }

        /// <summary>
        /// 保存当前的配置文件
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool SaveProfile(LoggerConfig config)
        {
            // The empty file created here is then fully overwritten, since the writer opens with
            // append set to false.
            if (!File.Exists(filePath))
                File.Create(filePath).Close();
            try
            {
                StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);
                JsonSerializerSettings settings = new JsonSerializerSettings();
                // TypeNameHandling.All writes $type entries into the file, and LoadProfile reads
                // with the same setting, so the two must change together.
                settings.TypeNameHandling = TypeNameHandling.All;
                string str = JsonConvert.SerializeObject(config, Newtonsoft.Json.Formatting.Indented, settings);
                sw.Write(str);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool LoadProfile(out LoggerConfig config)
        {
            // config is assigned before any I/O, so if reading or deserializing throws, the caller
            // gets false together with these defaults.
            config = new LoggerConfig();
            try
            {
                // On a first run this creates the folder and file, writes the defaults and reports
                // success without reading anything back.
                if (!File.Exists(filePath))
                {
                    string directory = Path.GetDirectoryName(filePath);
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);
                    File.Create(filePath).Close();
                    SaveProfile(config);
                    return true;
                }
                JsonSerializerSettings settings = new JsonSerializerSettings();
                settings.TypeNameHandling = TypeNameHandling.All;
                // The file's $type names may only name the program's own types, as for the channel settings.
                settings.SerializationBinder = new ElectricChannelSettings.ChannelSettingsBinder();
                StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8);
                string json = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                // When deserialization returns null, for example from an empty file, config ends
                // up null and false is returned.
                config = JsonConvert.DeserializeObject(json, typeof(LoggerConfig), settings) as LoggerConfig;
                if (config == null)
                    return false;
                else
                    return true;
            }
            catch { return false; }
        }


        /// <summary>
        /// 保存当前配置。
        /// </summary>
        /// <param name="_config"></param>
        /// <param name="_configCmd"></param>
        public static void SaveConfigCMD(LoggerConfig _config, LoggerConfigPB _configCmd)
        {
            // The settings are written before any hardware is touched, so they are stored even
            // when a channel fails to load.
            SaveProfile(_config);
            bool isSuccess = true;
            // With electrical measurement disabled, no channel is loaded and only the pressure
            // settings below are applied.
            if (VALDENORHost.ElectricEnable)
            {
                // Function types not listed here load no channel.
                switch (_config.EFuncType)
                {
                    case ChannelFunctionType.ECurrent:
                        {
                            isSuccess = Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ECurrent]);
                            break;
                        }
                    case ChannelFunctionType.EVoltage:
                        {
                            isSuccess = Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.EVoltage]);
                            break;
                        }
                    case ChannelFunctionType.ESwitch:
                        {
                            // SwitchCat comes from the command, not from the saved config: NPN and
                            // PNP pick their own range, and any other value keeps SwitchNormal.
                            SwitchCategory swCat = _configCmd.SwitchCat;
                            if (isSuccess)
                            {
                                VALDENOR.Module.Electricity.Channels.EMSwitchChannel ec = (Electricity.MeasurementChannelDic[ChannelFunctionType.ESwitch] as VALDENOR.Module.Electricity.Channels.EMSwitchChannel);
                                var range = ec.SwitchNormal;
                                if (swCat == SwitchCategory.NPN)
                                    range = ec.SwitchNPN;
                                else if (swCat == SwitchCategory.PNP)
                                    range = ec.SwitchPNP;
                                isSuccess = Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ESwitch], range);
                            }
                            break;
                        }
                    case ChannelFunctionType.ElectrionHart:
                        {
                            // HART settings are sent only once the HART channel itself has loaded.
                            isSuccess = Electricity.Entity.LoadChannel(Electricity.MeasurementChannelDic[ChannelFunctionType.ElectrionHart]);
                            if (isSuccess)
                                isSuccess = ConfigHARTCMD(_configCmd);
                            break;
                        }
                }
            }
            else
            {
                // This runs after SaveProfile, so the file keeps the previous value and only the
                // passed-in object is marked -1.
                _config.EFuncType = (ChannelFunctionType)(-1); // 屏蔽电测量的时候，直接把配置信息恢复-1，保证以前配置的UI不会恢复出来.
            }
            
            // The pressure type is pushed only when the module reports that it can change it.
            if (IPM.Entity.IsSupportPressureTypeChange)
            {
                IPM.Entity.PType = _config.PType;
            }
            
            // UnitID is looked up in the shared unit table and cast to PressureUnit; this happens
            // whatever the electrical outcome was.
            IPM.Entity.PUnit = (PressureUnit)SelreFen.Application.Core.Units.GetUnitById(_config.UnitID);
        }

        /// <summary>
        /// 保存hart参数。
        /// </summary>
        /// <param name="_configCmd"></param>
        /// <returns></returns>
        public static bool ConfigHARTCMD(LoggerConfigPB _configCmd)
        {
            // Without a HART connection nothing is sent and false is returned.
            if (!HartService.Entity.IsHartConnected)
                return false;
            // Each listed HART process type selects one process item; an unlisted value sends
            // nothing yet still returns true.
            switch (_configCmd.HARTType)
            {
                case HARTProcessType.Electrion:
                    {
                        HartService.Entity.SetProccessItem(HartProcessItem.LoopCurrent, false);
                        break;
                    }
                case HARTProcessType.PV_PERCENT:
                    {
                        HartService.Entity.SetProccessItem(HartProcessItem.PercentOfRange, false);
                        break;
                    }
                case HARTProcessType.SV:
                    {
                        HartService.Entity.SetProccessItem(HartProcessItem.SV, false);
                        break;
                    }
                case HARTProcessType.TV:
                    {
                        HartService.Entity.SetProccessItem(HartProcessItem.TV, false);
                        break;
                    }
            }
            return true;
        }
    }
}
