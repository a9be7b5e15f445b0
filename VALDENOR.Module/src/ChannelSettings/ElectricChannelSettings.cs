/*
 * Keeps a channel's per-function settings: digits, internal code, and the filter, tare, stability,
 * scale and statistics configs. It saves them as indented JSON with type names, one file per
 * channel function type. GetElectricChSettings calls LoadProfile. LoadProfile builds defaults from
 * the channel's support flags and writes them when the file is missing. Otherwise it deserializes
 * the file through ChannelSettingsBinder and runs Check, which fills in absent values and rewrites
 * the file if anything was filled. Assigning a new non-null config raises
 * OnChFuncItemConfigChanged with the matching ChFuncItem, and that handler is kept out of the
 * JSON.
 */
using Newtonsoft.Json;
using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Functions;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Serialization;
using SelreFen.Application.Core;

namespace VALDENOR.Module.ChannelSettings
{
    /// <summary>
    /// OptOut serializes every public member unless it is marked JsonIgnore, which is why the
    /// handler field below carries that attribute.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class ElectricChannelSettings
    {
        #region Variables
        private int _digits;
        private int _internalCode;
        private FilterConfig _filterConfig;
        private TareConfig _tareConfig;
        private StableConfig _stableConfig;
        private ScaleConfig _scaleConfig;
        private DataStatisticsConfig _dataStatisticsConfig;
        #endregion
        #region Properties
        /// <summary>
        /// 位数
        /// </summary>
        public int Digits
        {
            get { return _digits; }
            set { _digits = value; }
        }
        /// <summary>
        /// 内部代码
        /// </summary>
        public int InternalCode
        {
            get { return _internalCode; }
            set { _internalCode = value; }
        }
        /// <summary>
        /// 过滤配置
        /// </summary>
        public FilterConfig FilterConfig
        {
            get { return _filterConfig; }
            set
            {
                // A null value is ignored and the old config is kept. The event fires only when
                // the value differs from the current one, so assigning the same instance again
                // raises nothing.
                if (value != null && _filterConfig != value)
                {
                    _filterConfig = value;
                    if (OnChFuncItemConfigChanged != null)
                        OnChFuncItemConfigChanged(ChFuncItem.DataFiltering);
                }
            }
        }
        /// <summary>
        /// 去皮配置
        /// </summary>
        public TareConfig TareConfig
        {
            get { return _tareConfig; }
            set
            {
                // Same rule as FilterConfig, reporting ChFuncItem.Tare.
                if (value != null && value != _tareConfig)
                {
                    _tareConfig = value;
                    if (OnChFuncItemConfigChanged != null)
                        OnChFuncItemConfigChanged(ChFuncItem.Tare);
                }
            }
        }
        /// <summary>
        /// 稳定性配置
        /// </summary>
        public StableConfig StableConfig
        {
            get { return _stableConfig; }
            set
            {
                if (value != null && _stableConfig != value)
                {
                    _stableConfig = value;
                    if (OnChFuncItemConfigChanged != null)
                        OnChFuncItemConfigChanged(ChFuncItem.Stabilize);
                }
            }
        }
        /// <summary>
        /// 设标度配置
        /// </summary>
        public ScaleConfig ScaleConfig
        {
            get { return _scaleConfig; }
            set
            {
                if (value != null && _scaleConfig != value)
                {
                    _scaleConfig = value;
                    if (OnChFuncItemConfigChanged != null)
                        OnChFuncItemConfigChanged(ChFuncItem.Scale);
                }
            }
        }
        /// <summary>
        /// 数据统计配置
        /// </summary>
        public DataStatisticsConfig DataStatisticsConfig
        {
            get { return _dataStatisticsConfig; }
            set
            {
                if (value != null && _dataStatisticsConfig != value)
                {
                    _dataStatisticsConfig = value;
                    if (OnChFuncItemConfigChanged != null)
                        OnChFuncItemConfigChanged(ChFuncItem.Statistic);
                }
            }
        }
        #endregion
        /// <summary>
        /// The field starts as null and is never serialized, so a freshly built or deserialized
        /// instance raises no events while its setters run.
        /// </summary>
        [JsonIgnore]
        public OnChFuncItemConfigChangedEventHandler OnChFuncItemConfigChanged = null;
        //默认构造函数
        public ElectricChannelSettings()
        { }
        /// <summary>
        /// Only functions the channel flags as supported get a default config. The others stay
        /// null, and Check uses that null to decide what to add later.
        /// </summary>
        public ElectricChannelSettings(ElectricChannel channel)
        {
            Digits = channel.Digits;
            InternalCode = (int)channel.InternalElectricItemCode;
            if (channel.FilterSupport)
                FilterConfig = new FilterConfig(FilterType.Average);
            if (channel.StableSupport)
                StableConfig = new StableConfig(false, channel.InnerRange.Unit.Id, 2, 0.005);
            if (channel.ScaleSupport)
                ScaleConfig = new ScaleConfig(false, XferFunType.Linear, channel.InnerRange,
                new TRange("output", 6, 0, 100, double.NegativeInfinity, double.PositiveInfinity, new TextualUnit("UNIT"), ""));
            if (channel.TareSupport)
                TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
            if (channel.StatisticSupport)
                DataStatisticsConfig = new DataStatisticsConfig(false);
        }
        /// <summary>
        /// Repairs a loaded instance against the channel and returns true only when nothing had to
        /// change. Each repair sets result to false: a zero Digits, a zero InternalCode while the
        /// channel's code is non-zero, or a null config for a supported function.
        /// </summary>
        private bool Check(ElectricChannel channel)
        {
            bool result = true;
            if (Digits == 0)
            {
                Digits = channel.Digits; 
                result = false; 
            }
            // Both conditions must hold, so a stored non-zero code is never overwritten. For
            // example, a stored 0 with a channel code of 5 becomes 5.
            if (InternalCode == 0 && InternalCode != (int)channel.InternalElectricItemCode)
            {
                InternalCode = (int)channel.InternalElectricItemCode; 
                result = false; 
            }
            if (channel.FilterSupport && FilterConfig == null)
            { 
                FilterConfig = new FilterConfig(FilterType.Average); 
                result = false; 
            }
            if (channel.StableSupport && StableConfig == null)
            {
                StableConfig = new StableConfig(channel.Range.Unit.Id, 2, 0.005);
                result = false;
            }
            if (channel.ScaleSupport && ScaleConfig == null)
            {
                ScaleConfig = new ScaleConfig(false,XferFunType.Linear, channel.InnerRange,
                new TRange("output", 6, 0, 100, double.NegativeInfinity, double.PositiveInfinity, new TextualUnit("UNIT"), ""));
                result = false;
            }

            if (channel.TareSupport && TareConfig == null)
            {
                TareConfig = new TareConfig(false, 0.1f, channel.Range.Unit.Id);
                result = false;
            }
            if (channel.StatisticSupport && DataStatisticsConfig == null)
            {
                DataStatisticsConfig = new DataStatisticsConfig(false);
                result = false;
            }
            // Writing the repaired instance back means the next load finds a complete file and
            // Check returns true.
            if (!result)
            {
                SaveProfile(channel.FunctionType, this);
            }
            return result;
        }
        /// <summary>
        /// 加载用户配置信息
        /// </summary>
        /// <returns></returns>
        protected static bool LoadProfile(ElectricChannel channel, out ElectricChannelSettings config)
        {
            // The path is the profile config folder, then ChannelSettings, then the function type
            // name with a .config extension. SaveProfile builds the same pattern, so both must
            // change together.
            string file = string.Format(@"{0}\ChannelSettings\{1}.config",
                                                                FilePath.Profiles_Config,
                                                                 channel.FunctionType.ToString());
            // Defaults are assigned first, so config already holds them if reading or
            // deserializing throws and the method returns false.
            config = new ElectricChannelSettings(channel);
            try
            {
                // For a missing file, its directory and an empty file are created, the defaults
                // are written into it, and the defaults are returned without being read back.
                if (!File.Exists(file))
                {
                    var directory = Path.GetDirectoryName(file);
                    if (!Directory.Exists(directory))
                        Directory.CreateDirectory(directory);
                    File.Create(file).Close();
                    SaveProfile(channel.FunctionType, config);
                    return true;
                }
                // 反序列化
                JsonSerializerSettings set = new JsonSerializerSettings();
                // TypeNameHandling.All makes Json.NET honour the type names that SaveProfile
                // writes. The binder limits which names may be turned into types, and a rejected
                // name throws into the catch, leaving the defaults in config.
                set.TypeNameHandling = TypeNameHandling.All;
                set.Binder = new ChannelSettingsBinder();

                //反序列化
                StreamReader sr = new StreamReader(file, Encoding.UTF8);

                string jsonString = sr.ReadToEnd();

                sr.Close();
                sr.Dispose();
                // The as cast yields null when deserialization produces no
                // ElectricChannelSettings, and fresh defaults are then used instead.
                config = JsonConvert.DeserializeObject(jsonString, typeof(ElectricChannelSettings), set) as ElectricChannelSettings;
                if (config != null)
                    config.Check(channel);
                else
                    config = new ElectricChannelSettings(channel);
                // config is non-null on this path, so it returns true; only the catch returns
                // false.
                return config != null ? true : false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// 保存用户配置信息
        /// </summary>
        /// <returns></returns>
        public static bool SaveProfile(ChannelFunctionType funcType, ElectricChannelSettings config)
        {
            string file = string.Format(@"{0}\ChannelSettings\{1}.config",
                                                                FilePath.Profiles_Config,
                                                                 funcType.ToString());
            // This runs outside the try, so if creating the file throws (for example when the
            // ChannelSettings folder does not exist), the exception reaches the caller instead of
            // producing false.
            if (!File.Exists(file))
                File.Create(file).Close();

            try
            {
                // Passing append false truncates the file, so each save replaces the whole
                // previous content.
                StreamWriter sw = new StreamWriter(file, false, Encoding.UTF8);
                //序列化设置
                JsonSerializerSettings set = new JsonSerializerSettings();
                set.TypeNameHandling = TypeNameHandling.All;//把类型名作为的值的键名一起输出。

                //序列化
                string jsonString = JsonConvert.SerializeObject(config, Formatting.Indented, set);

                sw.Write(jsonString);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// LoadProfile's result flag is ignored. After a failed load the caller still receives
        /// whatever config held: the defaults if reading or deserializing threw.
        /// </summary>
        public static ElectricChannelSettings GetElectricChSettings(ElectricChannel channel)
        {
            ElectricChannelSettings chsettings = null;
            LoadProfile(channel, out chsettings);
            return chsettings;
        }

        /// <summary>
        /// Applied only when loading. Each type name is resolved by the default binder, then
        /// rejected with a JsonSerializationException unless IsAllowed accepts it.
        /// </summary>
        internal sealed class ChannelSettingsBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = base.BindToType(assemblyName, typeName);
                if (type == null || !IsAllowed(type))
                    throw new JsonSerializationException("Type not allowed in channel settings: " + typeName);
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type. A generic type passes only if every type
            /// argument passes; if its definition lives in System.Collections.Generic it is then
            /// accepted, and otherwise the definition falls through to the checks below. For
            /// example, List&lt;FilterConfig&gt; passes because FilterConfig's assembly is listed.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                        if (!IsAllowed(arg))
                            return false;
                    // From here on the open generic definition is checked, so its own assembly
                    // must be one of the listed ones.
                    type = type.GetGenericTypeDefinition();
                    if (type.Namespace == "System.Collections.Generic")
                        return true;
                }
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime))
                    return true;
                // Any other type is accepted only when it is declared in the same assembly as one
                // of the listed settings, channel or range types.
                Assembly a = type.Assembly;
                return a == typeof(ElectricChannelSettings).Assembly || a == typeof(ElectricChannel).Assembly
                    || a == typeof(FilterConfig).Assembly || a == typeof(TareConfig).Assembly
                    || a == typeof(StableConfig).Assembly || a == typeof(ScaleConfig).Assembly
                    || a == typeof(DataStatisticsConfig).Assembly || a == typeof(TRange).Assembly
                    || a == typeof(TextualUnit).Assembly;
            }
        }
    }

}
