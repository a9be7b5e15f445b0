/*
 * Stores and loads a list of setpoint definitions as an indented JSON file under the task profile
 * folder. LoadProfile is the entry point: when the file is missing it creates the folder and file
 * and writes an empty configuration through SaveProfile. When the file exists it deserializes it
 * and repairs a missing list. Both methods share the static filePath, and each SetPoints entry
 * carries one instrument's range, unit, accuracy and ordered point values.
 */
using System;
using System.Collections.Generic;
using System.Text;

using SelreFen.Application.Core;
using VALDENOR.Documenting.Common;
using VALDENOR.Core;

namespace VALDENOR.UI.Documenting.RunInfo
{
    /// <summary>
    /// Root object that is serialized. Its only persisted content is SetpointsList.
    /// </summary>
    public class SetpointsConfig
    {
        public List<SetPoints> SetpointsList
        {
            get { return _setpointsList; }
            set { _setpointsList = value; }
        }
        /// <summary>
        /// Starts as an empty list, so a new config saves as an empty array rather than null.
        /// </summary>
        List<SetPoints> _setpointsList = new List<SetPoints>();

        public SetpointsConfig()
        {

        }

        // Load the setpoints configuration
        public static Boolean LoadProfile(out SetpointsConfig jsonProfile)
        {
            jsonProfile = new SetpointsConfig();
            try
            {
                if (!System.IO.File.Exists(filePath))
                {
                    // If a plain file sits where the folder should be, it is deleted so that
                    // CreateDirectory can succeed.
                    string rootPath = System.IO.Path.GetDirectoryName(filePath);
                    if (System.IO.File.Exists(rootPath))
                    {
                        System.IO.File.Delete(rootPath);
                    }
                    if (!System.IO.Directory.Exists(rootPath))
                    {
                        System.IO.Directory.CreateDirectory(rootPath);
                    }
                    // The file is created and closed first, then filled with the empty default,
                    // and true is returned without reading anything back.
                    System.IO.File.Create(filePath).Close();
                    SaveProfile(jsonProfile);
                    return true;
                }
                Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.None;
                //New Stream read the config file
                System.IO.StreamReader reader = new System.IO.StreamReader(filePath, System.Text.Encoding.UTF8);
                string json = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
                // Content that deserializes to null, such as a literal null, makes jsonProfile
                // null and the method return false.
                jsonProfile = Newtonsoft.Json.JsonConvert.DeserializeObject(json, typeof(SetpointsConfig), settings) as SetpointsConfig;
                if (jsonProfile != null)
                {
                    // A file holding "SetpointsList": null is repaired in memory and written back,
                    // so callers can always enumerate the list.
                    if (jsonProfile.SetpointsList == null)
                    {
                        jsonProfile.SetpointsList = new List<SetPoints>();
                        SaveProfile(jsonProfile);
                    }
                }
                return jsonProfile == null ? false : true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static Boolean SaveProfile(SetpointsConfig jsonProfile)
        {
            // This check sits outside the try, so an exception while creating the file reaches the
            // caller instead of producing false.
            if (!System.IO.File.Exists(filePath)) System.IO.File.Create(filePath).Close();
            try
            {
                // Passing false for append overwrites the whole file on each save.
                System.IO.StreamWriter writer = new System.IO.StreamWriter(filePath, false, System.Text.Encoding.UTF8);
                Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings();
                // Type names are written into the JSON on save, while LoadProfile reads with
                // type-name handling off.
                settings.TypeNameHandling = Newtonsoft.Json.TypeNameHandling.All;
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(jsonProfile, Newtonsoft.Json.Formatting.Indented, settings);

                writer.Write(json);
                writer.Flush();
                writer.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the path from FilePath.Profiles_Task plus "RunInfo\setpoints.config" using
        /// backslash separators.
        /// </summary>
        private static string filePath = string.Format("{0}\\RunInfo\\setpoints.config", FilePath.Profiles_Task);
    }

    public class SetPoints
    {
        //分类
        InstrumentCategory _category;
        public InstrumentCategory Category
        {
            get { return _category; }
            set { _category = value; }
        }
        //单位ID
        int _unitID;
        public int UnitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }

        //压力类型
        PressureType _pType;
        public PressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }

        //单位小数点
        int _rangeDecimals;
        public int RangeDecimals
        {
            get { return _rangeDecimals; }
            set { _rangeDecimals = value; }
        }
        //量程Lrv
        double _rangeLrv;
        public double RangeLrv
        {
            get { return _rangeLrv; }
            set { _rangeLrv = value; }
        }
        //量程Urv
        double _rangeUrv;
        public double RangeUrv
        {
            get { return _rangeUrv; }
            set { _rangeUrv = value; }
        }

        //精度
        double _accuracy;
        public double Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        //设定点集
        List<double> _points = new List<double>();
        public List<double> Points
        {
            get { return _points; }
            set { _points = value; }
        }

        public SetPoints()
        {

        }

        /// <summary>
        /// The Points list already exists, so it is cleared and refilled rather than replaced.
        /// Later edits to the caller's list therefore don't show up here, and a null points
        /// argument throws from AddRange.
        /// </summary>
        public SetPoints(InstrumentCategory category, int unitID, PressureType pType, int rangeDecimals, double lrv, double urv, double accuracy, List<double> points)
        {
            Category = category;
            UnitID = unitID;
            PType = pType;
            RangeDecimals = rangeDecimals;
            RangeLrv = lrv;
            RangeUrv = urv;
            Accuracy = accuracy;
            Points.Clear();
            Points.AddRange(points);
        }
    }
}
