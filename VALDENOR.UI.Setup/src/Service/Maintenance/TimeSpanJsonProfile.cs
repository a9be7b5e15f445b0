/*
 * Stores lists of T as JSON files, one file per year, month or day. Add and Delete turn a folder,
 * base name, period type and time into a file path. They load the whole list from that file,
 * change it in memory and write it all back. A missing file is created holding an empty list.
 * Failures are reported as false rather than thrown, except where file creation happens outside a
 * try block.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VALDENOR.UI.Setup.Service.Maintenance
{
    /// <summary>
    /// The only serialized state is Data. The static methods do all the file work, and an instance
    /// is just the loaded contents of one file.
    /// </summary>
    public class TimeSpanJsonProfile<T>
    {
        private List<T> _data = new List<T>();
        public List<T> Data
        {
            get
            {
                return this._data;
            }
            set
            {
                this._data = value;
            }
        }

        public TimeSpanJsonProfile()
        {
           
        }

        #region check-实例化List避免空引用异常 

        /// <summary>
        /// Called after deserialization. JSON holding "Data": null leaves the list null, so it is
        /// replaced with an empty one and the file is rewritten at once.
        /// </summary>
        private void Check(string filePath)
        {
            bool have = true;
            if (Data == null)
            {
                Data = new List<T>();
                have = false;
            }
            if (!have)
            {
                SaveProfile(filePath, this);
            } 
        }

        #endregion

        /// <summary>
        /// The period picks how much of the date goes into the name. For example, base name
        /// "repair" with Month gives "repair_yyyy-MM.json", so all entries from one calendar month
        /// share a file. Any other period value leaves the suffix empty and gives "repair_.json".
        /// </summary>
        private static string GetFileNameByDateTime(string fileName, PeriodType periodType, DateTime date)
        {
            string periodString = string.Empty;
            switch (periodType)
            {
                case PeriodType.Year:
                    periodString = date.ToString("yyyy");
                    break;
                case PeriodType.Month:
                    periodString = date.ToString("yyyy-MM");
                    break;
                case PeriodType.Day:
                    periodString = date.ToString("yyyy-MM-dd");
                    break;
                default:
                    break;
            }

            return string.Format("{0}_{1}.json", fileName, periodString);
        }

        #region 增\删\查\改

        /// <summary>
        /// Returns true with an empty profile when the file did not exist and was created. It
        /// returns false if the content deserializes to null, which includes an empty file, or if
        /// anything throws. On failure the out value may be null or an empty instance, so callers
        /// should check the result before using it.
        /// </summary>
        public static bool LoadProfile(string filePath, out TimeSpanJsonProfile<T> jsonProfile)
        {
            jsonProfile = new TimeSpanJsonProfile<T>();

            try
            {
                if (!File.Exists(filePath))
                {
                    var folder = Path.GetDirectoryName(filePath);
                    // A plain file sitting at the folder's path would block CreateDirectory, so it
                    // is deleted first.
                    if (File.Exists(folder)) File.Delete(folder);
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                    File.Create(filePath).Close();

                    SaveProfile(filePath, jsonProfile);

                    return true;
                }

                JsonSerializerSettings settings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.None
                };
                StreamReader streamReader = new StreamReader(filePath, Encoding.UTF8);
                var source = streamReader.ReadToEnd();
                streamReader.Close();
                streamReader.Dispose();

                // The file is read without type-name handling, so the object is built from the
                // declared TimeSpanJsonProfile<T> type.
                jsonProfile = JsonConvert.DeserializeObject(source, typeof(TimeSpanJsonProfile<T>), settings) as TimeSpanJsonProfile<T>;
                if (jsonProfile != null)
                {
                    jsonProfile.Check(filePath);
                }

                return jsonProfile != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Rewrites the whole file, not appending, as indented JSON with type names included. The
        /// File.Create call is outside the try, so errors there propagate to the caller instead of
        /// returning false.
        /// </summary>
        public static bool SaveProfile(string filePath, TimeSpanJsonProfile<T> jsonProfile)
        {
            if (!File.Exists(filePath)) File.Create(filePath).Close();
            try
            {
                StreamWriter txtWriter = new StreamWriter(filePath, false, Encoding.UTF8);
                JsonSerializerSettings settings = new JsonSerializerSettings()
                {
                    TypeNameHandling = TypeNameHandling.All
                };
                string source = JsonConvert.SerializeObject(jsonProfile, Newtonsoft.Json.Formatting.Indented, settings);
                txtWriter.Write(source);
                txtWriter.Flush();
                txtWriter.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool Add(T value, string folder, string fileName, PeriodType periodType, DateTime time)
        {
            // The path joins folder and name with a backslash. A null or empty folder still yields
            // a path, which starts with the separator.
            var filePath = string.Format("{0}\\{1}", folder, GetFileNameByDateTime(fileName, periodType, time));
            TimeSpanJsonProfile<T> jsonProfile;
            if (LoadProfile(filePath, out jsonProfile))
            {
                // Each Add loads, appends and saves the complete list. Cost grows with the number
                // of entries already in that period's file.
                jsonProfile.Data.Add(value);
                return SaveProfile(filePath, jsonProfile);
            }
            return false;
        }

        public static bool Delete(T value, string folder, string fileName, PeriodType periodType, DateTime time)
        {
            var filePath = string.Format("{0}\\{1}", folder, GetFileNameByDateTime(fileName, periodType, time));
            TimeSpanJsonProfile<T> jsonProfile;
            if (LoadProfile(filePath, out jsonProfile))
            {
                // Only the first item whose ToString equals the value's is removed. When nothing
                // matches, false is returned and the file is left unchanged.
                int index = jsonProfile.Data.FindIndex(t => t.ToString() == value.ToString());
                if (index < 0) return false;
                jsonProfile.Data.RemoveAt(index);
                return SaveProfile(filePath, jsonProfile);
            }
            return false;
        }
        #endregion
    }
}
