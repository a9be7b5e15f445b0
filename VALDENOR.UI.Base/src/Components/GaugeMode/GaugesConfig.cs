using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using VALDENOR.Core;

namespace VALDENOR.UI.Base.Components.GaugeMode
{
    /// <summary>
    /// The stored dial gauges and the one selected (-1 for none), read and written as one JSON file.
    /// </summary>
    public class GaugesConfig
    {
        private static string filePath = string.Format(@"{0}\GaugeMode_Gauges.config", FilePath.Profiles_Config);

        private List<DialGauge> _gaugeList = new List<DialGauge>();
        private int _selectedIndex = -1;

        public List<DialGauge> GaugeList
        {
            get { return _gaugeList; }
            set { _gaugeList = value; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        public static bool SaveProfile(GaugesConfig jsonProfile)
        {
            try
            {
                string dir = Path.GetDirectoryName(filePath);
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                string buffer = JsonConvert.SerializeObject(jsonProfile, Formatting.Indented);
                File.WriteAllText(filePath, buffer, Encoding.UTF8);
                return true;
            }
            catch (Exception) { return false; }
        }

        /// <summary>
        /// A missing file is created with an empty list; a broken one loads as an empty list and
        /// returns false.
        /// </summary>
        public static bool LoadProfile(out GaugesConfig jsonProfile)
        {
            jsonProfile = new GaugesConfig();
            try
            {
                if (!File.Exists(filePath))
                    return SaveProfile(jsonProfile);
                GaugesConfig loaded = JsonConvert.DeserializeObject<GaugesConfig>(File.ReadAllText(filePath, Encoding.UTF8));
                if (loaded == null) return false;
                if (loaded.GaugeList == null) loaded.GaugeList = new List<DialGauge>();
                jsonProfile = loaded;
                return true;
            }
            catch (Exception) { return false; }
        }
    }
}
