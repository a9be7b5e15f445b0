/*
 * Persists a list of access points as indented UTF-8 JSON in AccessPoints.config under the
 * profiles config folder. LoadProfile hands back a new empty config and writes it out when the
 * file is missing; otherwise it reads and deserializes the whole file, and Check replaces a null
 * list with an empty one and saves that back. SaveProfile overwrites the file on each call and
 * reports any failure as false instead of throwing.
 */
using Newtonsoft.Json;
using VALDENOR.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VALDENOR.UI.Setup.Communication
{
    public class AccessPointsConfig
    {
        /// <summary>
        /// Set once when the class is first used; both static methods read and write only this
        /// file.
        /// </summary>
        private static string filePath = string.Format(@"{0}\AccessPoints.config", FilePath.Profiles_Config);

        private List<AccessPoint> _points = new List<AccessPoint>();

        public List<AccessPoint> AccessPoints { get => _points; set => _points = value; }

        public AccessPointsConfig()
        {
        }

        /// <summary>
        /// Runs after deserialization, because JSON holding a null list leaves AccessPoints null;
        /// the repaired config is saved at once.
        /// </summary>
        private void Check()
        {
            bool isChecked = true;
            if (AccessPoints == null)
            {
                AccessPoints = new List<AccessPoint>();
                isChecked = false;
            }

            if (!isChecked)
            {
                SaveProfile(this);
            }
        }

        /// <summary>
        /// Save Profile to JSON
        /// </summary>
        public static bool SaveProfile(AccessPointsConfig jsonProfile)
        {
            if (!File.Exists(filePath))
                File.Create(filePath).Close();

            try
            {
                StreamWriter writer = new StreamWriter(filePath, false, Encoding.UTF8);
                var jsonSerializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };

                string buffer = JsonConvert.SerializeObject(jsonProfile, Formatting.Indented, jsonSerializerSettings);
                writer.Write(buffer);
                writer.Flush();
                writer.Close();
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Load Profile from JSON
        /// </summary>
        public static bool LoadProfile(out AccessPointsConfig jsonProfile)
        {
            jsonProfile = new AccessPointsConfig();

            try
            {
                if (!File.Exists(filePath))
                {
                    var dir = Path.GetDirectoryName(filePath);
                    // A plain file sitting where the directory should be is deleted so the
                    // directory can be created.
                    if (File.Exists(dir)) File.Delete(dir);
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    File.Create(filePath).Close();//创建文件
                    if (jsonProfile.AccessPoints == null) jsonProfile.AccessPoints = new List<AccessPoint>();
                    SaveProfile(jsonProfile);
                    // A freshly created file counts as success, and the caller receives the new
                    // empty config.
                    return true;//重新创建完成
                }

                var jsonSerializerSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };
                StreamReader reader = new StreamReader(filePath, Encoding.UTF8);
                string buffer = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
                jsonProfile = JsonConvert.DeserializeObject(buffer, typeof(AccessPointsConfig), jsonSerializerSettings) as AccessPointsConfig;
                if (jsonProfile != null)
                {
                    jsonProfile.Check();
                }
                // False when the content deserializes to null, for example an empty file.
                return (jsonProfile != null);
            }
            catch (Exception) { return false; }
        }
    }
}
