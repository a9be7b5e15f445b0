/*
 * Writes calibration results for electric current and voltage, BMP and IPM as plain-text tables,
 * one file per calibration. Each public Save method builds a file name from a length-prefixed
 * label and the calibration time. It then writes a label row, a unit row and one row per point,
 * and hands path and text to WriteToFile, whose bool result it returns.
 */
using VALDENOR.Core;
using VALDENOR.Core.Platform.BMP;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Module;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using System;
using System.IO;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.Conversion;

namespace VALDENOR.UI.Setup.Service.Calibration
{
    public class CalibrationRecordManager
    {
        /// <summary>
        /// Each record kind gets its own subfolder under the calibration history folder, joined
        /// with Windows-style backslashes.
        /// </summary>
        public static readonly string ElectricCaliRecordFolder =
            string.Format(@"{0}\Electric", FilePath.CalibrationHistory);

        public static readonly string IPMCaliRecordFolder = string.Format(@"{0}\IPM", FilePath.CalibrationHistory);
        public static readonly string BMPCaliRecordFolder = string.Format(@"{0}\BMP", FilePath.CalibrationHistory);
        /// <summary>
        /// Five spaces used both as the row indent and as the gap between the two columns of every
        /// line written.
        /// </summary>
        private static string _placeholder = new string(' ', 5);

        /// <summary>
        /// Returns false without writing when the SD card folder is absent; otherwise it prepares
        /// the folder and overwrites the whole file with data in UTF-8.
        /// </summary>
        private static bool WriteToFile(string filePath, string data)
        {
            if (!Directory.Exists(FilePath.SDCard)) return false;
            var dir = Path.GetDirectoryName(filePath);
            // A plain file sitting at the folder's path would block CreateDirectory, so it is
            // deleted first.
            if (File.Exists(dir)) File.Delete(dir);
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            if (!File.Exists(filePath)) File.Create(filePath).Close();
            // Only the write itself is inside the try; an exception from the folder or file
            // preparation above reaches the caller instead of returning false.
            try
            {
                var writer = new StreamWriter(filePath, false, Encoding.UTF8);
                writer.Write(data);
                writer.Flush();
                writer.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool SaveElectricCaliRecord(CalibrationRole role, ECalibrationItem item,
            ElectricCalibrationData data)
        {
            // Any item other than Current or Voltage leaves rangeText empty, giving a file name
            // that starts with "00".
            var rangeText = string.Empty;
            switch (item)
            {
                case ECalibrationItem.Current:
                    rangeText = "(-30~30)mA";
                    break;
                case ECalibrationItem.Voltage:
                    rangeText = "(-30~30)V";
                    break;
            }
            // Underscores replace colons, which Windows forbids in file names; the time text is
            // always 19 characters, so its prefix is always "19".
            var time = data.CalibrationDate.ToString("yyyy-MM-dd HH_mm_ss");
            // Example: a user current calibration gives "10(-30~30)mA19" followed by the time and
            // ".ucal"; the voltage text has 9 characters, so its prefix is "09". Any role other
            // than USER gets "fcal".
            var filename = string.Format("{0}{1}{2}{3}.{4}", rangeText.Length.ToString("D2"), rangeText,
                time.Length.ToString("D2"), time, role == CalibrationRole.USER ? "ucal" : "fcal");
            var decimal_ = 4;
            var unit = Units.GetUnitById(data.UnitID).Name;
            var content = new StringBuilder();
            // The first pass also writes the label and unit rows, so an empty point list yields an
            // empty file; MeasurePoints must have at least as many entries as StandardPoints.
            for (var i = 0; i < data.StandardPoints.Count; i++)
            {
                if (i == 0)
                {
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_CalPoint"),
                        _placeholder, StringsManager.GetString("Calibration_AcutalValue"));
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, unit, _placeholder,
                        unit);
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder,
                        TextConverter.Format(data.StandardPoints[i].StandardValue, decimal_, false), _placeholder,
                        TextConverter.Format(data.MeasurePoints[i], decimal_, false));
                }
                else
                {
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder,
                        TextConverter.Format(data.StandardPoints[i].StandardValue, decimal_, false), _placeholder,
                        TextConverter.Format(data.MeasurePoints[i], decimal_, false));
                }
            }

            var filePath = string.Format(@"{0}\{1}", ElectricCaliRecordFolder, filename);
            return WriteToFile(filePath, content.ToString());
        }

        public static bool SaveBMPCaliRecord(CalibrationRole role, bool isMulti, BMPCalibrationPointData data, DateTime date)
        {
            // The point-type label comes from localized strings, so its length prefix depends on
            // the active language.
            var pointType = isMulti ? StringsManager.GetString("Calibration_TwoPoint") : StringsManager.GetString("Calibration_Single");
            var time = date.ToString("yyyy-MM-dd HH_mm_ss");
            var filename = string.Format("{0}{1}{2}{3}.{4}", pointType.Length.ToString("D2"), pointType,
                time.Length.ToString("D2"), time, role == CalibrationRole.USER ? "ucal" : "fcal");
            var decimal_ = 4;
            // BMP values are always written in kPa with four decimals, whatever unit setting is
            // active.
            var unit = PressureUnit.kPa.Name;
            var content = new StringBuilder();
            // MeaValues is read with the same index as RefValues and must be at least as long.
            for (var i = 0; i < data.RefValues.Length; i++)
            {
                if (i == 0)
                {
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_Reference"), _placeholder, StringsManager.GetString("Calibration_Pressure"));
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, unit, _placeholder,
                        unit);
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder,
                        TextConverter.Format(data.RefValues[i], decimal_, false), _placeholder,
                        TextConverter.Format(data.MeaValues[i], decimal_, false));
                }
                else
                {
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder,
                        TextConverter.Format(data.RefValues[i], decimal_, false), _placeholder,
                        TextConverter.Format(data.MeaValues[i], decimal_, false));
                }
            }

            var filePath = string.Format(@"{0}\{1}", BMPCaliRecordFolder, filename);
            return WriteToFile(filePath, content.ToString());
        }

        public static bool SaveIPMCaliRecord(CalibrationRole role, float[] standards, float[] measures,
            DateTime date)
        {
            var time = date.ToString("yyyy-MM-dd HH_mm_ss");
            // The IPM serial number takes the place of the range or point-type label in the file
            // name.
            var sn = IPM.Entity.SN;
            var filename = string.Format("{0}{1}{2}{3}.{4}", sn.Length.ToString("D2"), sn, time.Length.ToString("D2"), time, 
                role == CalibrationRole.USER ? "ucal" : "fcal");
            // Decimal places and unit follow the IPM's current settings, and absolute pressure
            // gets ".a" after the unit name.
            var decimal_ = IPM.Entity.Decimals;
            var unit = string.Format("{0}{1}", IPM.Entity.PUnit.Name,
                IPM.Entity.PType == PressureType.A ? ".a" : "");
            var content = new StringBuilder();
            // measures is indexed in parallel with standards; an empty standards array writes an
            // empty file.
            for (var i = 0; i < standards.Length; i++)
            {
                if (i == 0)
                {
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, StringsManager.GetString("Calibration_Reference"), _placeholder, StringsManager.GetString("Calibration_Pressure"));
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder, unit, _placeholder,
                        unit);
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder,
                        TextConverter.Format(standards[i], decimal_, false), _placeholder,
                        TextConverter.Format(measures[i], decimal_, false));
                }
                else
                {
                    content.AppendFormat("{0}{1}{2}{3}\r\n", _placeholder,
                        TextConverter.Format(standards[i], decimal_, false), _placeholder,
                        TextConverter.Format(measures[i], decimal_, false));
                }
            }

            var filePath = string.Format(@"{0}\{1}", IPMCaliRecordFolder, filename);
            return WriteToFile(filePath, content.ToString());
        }
    }
}
