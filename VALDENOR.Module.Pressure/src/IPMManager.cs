/*
 * Keeps a history of modules as a list of records, each holding a serial number, range text,
 * firmware version and online time. The list is stored as indented JSON in PModuleHistory.config
 * under FilePath.Profiles_Config. LoadProfile creates the folder, the file and an empty history
 * when the file is missing. It repairs a null result or a null list by writing the file again.
 * Every object is written with its type name, and loading accepts only the three history types,
 * rejecting any other name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using SelreFen.OS;
using SelreFen.Comm.Dispatcher;
using SelreFen.Application.Core;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

using VALDENOR.Core;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Channels;

namespace VALDENOR.Module.Pressure
{
    /// <summary>
    /// Receives the new online state as a single flag.
    /// </summary>
    public delegate void OnIPMOnlineStateChangedEventHandler(bool online);

    /// <summary>
    /// PModuleHistoryInfo
    /// </summary>
    public class PModuleHistoryInfo
    {
        private string _sn;
        public string SN
        {
            get { return _sn; }
            set { _sn = value; }
        }

        private string _rangeText;
        public string RangeText
        {
            get { return _rangeText; }
            set { _rangeText = value; }
        }

        private string _firmwareVersion;
        public string FirmwareVersion
        {
            get { return _firmwareVersion; }
            set { _firmwareVersion = value; }
        }

        private DateTime _onlineTime;
        public DateTime OnlineTime
        {
            get { return _onlineTime; }
            set { _onlineTime = value; }
        }

        /// <summary>
        /// Public parameterless constructor that Json.NET can use to build records while reading
        /// the file.
        /// </summary>
        public PModuleHistoryInfo()
        { }

        public PModuleHistoryInfo(string sn, string range, string version, DateTime onlineTime)
            : this()
        {
            _sn = sn;
            _rangeText = range;
            _firmwareVersion = version;
            _onlineTime = onlineTime;
        }
    }

    /// <summary>
    /// PModuleHistoryConfig
    /// </summary>
    public class PModuleHistoryConfig
    {
        /// <summary>
        /// Computed once when the type is first used, from Profiles_Config at that moment.
        /// </summary>
        static string filePath = string.Format(@"{0}\PModuleHistory.config", FilePath.Profiles_Config);//全平台统一写到Profiles_Config

        /// <summary>
        /// Starts as an empty list, so a new config never has a null History; a file can still set
        /// it to null, which LoadProfile handles.
        /// </summary>
        private List<PModuleHistoryInfo> _history = new List<PModuleHistoryInfo>();
        public List<PModuleHistoryInfo> History
        {
            get { return _history; }
            set { _history = value; }
        }

        public PModuleHistoryConfig()
        { }

        /// <summary>
        /// With TypeNameHandling.All the file names each object's type; this binder resolves the
        /// name and allows only the config, the record and the record list, throwing
        /// JsonSerializationException for anything else, which LoadProfile turns into false.
        /// </summary>
        private class HistoryTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = base.BindToType(assemblyName, typeName);
                if (type == typeof(PModuleHistoryConfig) || type == typeof(PModuleHistoryInfo) || type == typeof(List<PModuleHistoryInfo>))
                    return type;
                throw new JsonSerializationException("Type not allowed in history file: " + typeName);
            }
        }

        /// <summary>
        /// 从JSON文件加载设置
        /// </summary>
        /// <returns>true if successful</returns>
        public static bool LoadProfile(out PModuleHistoryConfig jsonProfile)
        {
            // Assigned first so the out parameter has a value on every path, including the catch.
            jsonProfile = new PModuleHistoryConfig();
            try
            {
                //如果文件不存在，创建一个新的模板
                if (!System.IO.File.Exists(filePath))
                {
                    // A plain file sitting at the folder's path is deleted so the folder can be
                    // created; the new empty file is then filled by SaveProfile.
                    string parent = Path.GetDirectoryName(filePath);
                    if (System.IO.File.Exists(parent)) System.IO.File.Delete(parent);
                    if (!Directory.Exists(parent)) Directory.CreateDirectory(parent);
                    System.IO.File.Create(filePath).Close();
                    SaveProfile(jsonProfile);
                    return true;
                }

                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All,
                    SerializationBinder = new HistoryTypeBinder()
                };

                StreamReader sr = new StreamReader(filePath, System.Text.Encoding.UTF8);
                string json = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                // A JSON value of null deserializes to null, and is replaced by a fresh config so
                // callers always get an object.
                jsonProfile = JsonConvert.DeserializeObject(json, typeof(PModuleHistoryConfig), settings) as PModuleHistoryConfig;
                if (jsonProfile == null)
                    jsonProfile = new PModuleHistoryConfig();
                if (jsonProfile != null)
                {
                    // A file whose History is null is written back with an empty list, so the next
                    // load finds it repaired.
                    if (jsonProfile.History == null)
                    {
                        jsonProfile.History = new List<PModuleHistoryInfo>();
                        SaveProfile(jsonProfile);
                    }
                }
            }
            catch
            {
                return false;
            }

            // Always true on this path, since a null result was replaced above.
            return jsonProfile != null;
        }


        /// <summary>
        /// 保存设置到JSON文件
        /// </summary>
        /// <param name="jsonProfile">设置对象</param>
        /// <returns>true if successful</returns>
        public static bool SaveProfile(PModuleHistoryConfig jsonProfile)
        {
            //如果文件不存在，创建一个新的模板
            if (!File.Exists(filePath))
            {
                // This file creation sits outside the try, so an exception here reaches the caller
                // instead of becoming false.
                File.Create(filePath).Close();
            }
            try
            {
                // Opens with append set to false, so the whole file is replaced by the new JSON.
                StreamWriter sw = new StreamWriter(filePath, false, System.Text.Encoding.UTF8);
                JsonSerializerSettings settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.All
                };

                // Type names are written for every object, which is the form LoadProfile reads
                // with its binder.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(jsonProfile, Formatting.Indented, settings);
                sw.Write(json);
                sw.Flush();
                sw.Close();
                return true;
            }
            catch
            {
            }
            return false;
        }
    }
}//namespace
