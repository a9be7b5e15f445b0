/*
 * Writes a quick-test result as a delimited text file, building the whole content in a
 * StringBuilder and writing it in a single call. SaveToCSVFile writes into the profile temp
 * folder, naming the file after the result name and execution time. SaveToCacheCSVFile writes into
 * the CSV temp directory, naming the file after the result ID, and inserts a device-settings block
 * from GetSettingString after the header rows. Both save methods write pressure switches as
 * contact-point rows and all other categories as process-point rows, and both store their target
 * path in the one shared static _filePath. DeleteTempFiles and DeleteCacheCsv remove the two
 * folders recursively.
 */
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Documenting.Base;
using VALDENOR.Documenting.Common;
using VALDENOR.Documenting.Error;
using VALDENOR.Documenting.Instruments;
using VALDENOR.Documenting.QuickTest;
using VALDENOR.Module.Common;
using VALDENOR.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.UI.QuickTest.Results
{
	/// <summary>
	/// Stateless apart from three static path fields, so every method can be called without an
	/// instance; the folder fields are read once, when the type is first used.
	/// </summary>
	public class TestExportHelper
	{
		/// <summary>
		/// Target folder of SaveToCSVFile and the folder removed by DeleteTempFiles; SaveToCSVFile
		/// recreates it on demand after deletion.
		/// </summary>
		private static string _fileFolder = FilePath.Profiles_QuickTestTemp;

		/// <summary>
		/// Overwritten by each save call with the path that call writes, so after two calls it
		/// holds the later one.
		/// </summary>
		private static string _filePath = string.Empty;

		/// <summary>
		/// Target folder of SaveToCacheCSVFile and the folder removed by DeleteCacheCsv.
		/// </summary>
		private static string _csvTempPath = FilePath.CsvTempDirectory;

		public static void SaveToCSVFile(QuickTestResult result)
		{
			StreamWriter streamWriter = null;
			// The folder may have been removed by DeleteTempFiles since the last export, so it is
			// recreated before any file is opened in it.
			if (!Directory.Exists(TestExportHelper._fileFolder))
			{
				Directory.CreateDirectory(TestExportHelper._fileFolder);
			}
			// The name combines the result name and the execution time down to the second, so
			// exporting the same result again yields the same path and replaces the earlier file;
			// the backslash separator is written into the format string.
			TestExportHelper._filePath = string.Format("{0}\\{1}.csv", TestExportHelper._fileFolder, result.Name + "_" + result.ExecuteDateTime.ToString("yyyy_MM_dd_HH_mm_ss"));
			// File.Delete does not throw when the file is absent, and the folder exists by now, so
			// this only clears an earlier export with the same name.
			File.Delete(TestExportHelper._filePath);
			// With a dot as the decimal symbol the file is UTF-8, with a byte order mark only when
			// SystemSettings.CSVWithBOM is set; any other decimal symbol selects UnicodeEncoding,
			// which writes little-endian UTF-16 with a byte order mark.
			if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
			{
				streamWriter = new StreamWriter(TestExportHelper._filePath, false, new UTF8Encoding(SystemSettings.CSVWithBOM));
			}
			else
			{
				streamWriter = new StreamWriter(TestExportHelper._filePath, false, new UnicodeEncoding());
			}
			streamWriter.AutoFlush = true;
			StringBuilder stringBuilder = new StringBuilder();
			// Argument 7 is the list separator placed between cells and argument 6 ends the row,
			// so this yields one row of six localized header cells.
			stringBuilder.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", new object[]
			{
				StringsManager.GetString("Name"),
				StringsManager.GetString("SN"),
				StringsManager.GetString("Operator"),
				StringsManager.GetString("ExecuteTime"),
				StringsManager.GetString("AmbientTemperature"),
				StringsManager.GetString("Humidity"),
				CsvFormatEx.LineBreak.Symbol,
				CsvFormatEx.ListSeparator.Symbol
			});
			// Temperature and its unit name share one cell because {4}{5} has no separator between
			// them, and humidity gets a literal %RH suffix; with a temperature of 23.5 and a unit
			// named C the cell reads 23.5C.
			stringBuilder.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{5}{8}{6}%RH{7}", new object[]
			{
				result.Name,
				result.Device.SN,
				result.Operator,
				((DateTimeEx)result.ExecuteDateTime).ToLongDateTimeString(),
				CsvFormatEx.FormatNumber(result.Temperature),
				result.TemperatureUnit.Name,
				CsvFormatEx.FormatNumber(result.Humidity),
				CsvFormatEx.LineBreak.Symbol,
				CsvFormatEx.ListSeparator.Symbol
			});
			// Pressure switches report switching points per contact, held in ContactPointLists;
			// every other category is exported from the single ProcessPointList in the else
			// branch.
			if (result.Device.InstrumentCategory == InstrumentCategory.pressure_switch)
			{
				List<TResultContactPointList> contactPointLists = result.ResultData.ContactPointLists;
				// Indexing element 0 requires at least one contact-point list, and the setpoint
				// and both switching averages come from that first list only.
				TValue setpointValue = contactPointLists[0].GetSetpointValue();
				// The category check is what lets this cast succeed; a device of that category
				// that is not a PressureSwitch would give null here and the property read would
				// throw.
				SwitchSetActionType setActionType = (result.Device as PressureSwitch).SetActionType;
				// maxRepeats is the largest repeat count across all lists and is never below 1. Every
				// list prints maxRepeats rows, so a shorter list leaves empty cells instead of shifting
				// columns.
				int maxRepeats = 1;
				foreach (TResultContactPointList contactPointList in contactPointLists)
				{
					if (maxRepeats < contactPointList.Count)
					{
						maxRepeats = contactPointList.Count;
					}
				}
				double value = 0.0;
				// FallingEdge averages the On points first and the Off points second, and every
				// other action type reverses the order; both calls write the same out variable, so
				// it ends up holding what the second call wrote.
				TValue switchingValueAvg = contactPointLists[0].GetSwitchingValueAvg((setActionType == SwitchSetActionType.FallingEdge) ? SwitchStatus.On : SwitchStatus.Off, out value);
				TValue switchingValueAvg2 = contactPointLists[0].GetSwitchingValueAvg((setActionType == SwitchSetActionType.FallingEdge) ? SwitchStatus.Off : SwitchStatus.On, out value);
				// Set-point deviation compares the setpoint with the average from the second call.
				ErrorResult errorResult = TErrorCalculation.CalculateSwitchSetPointDiviationError(result.Device, setpointValue, switchingValueAvg2);
				ErrorResult errorRepeatability = null;
				// Repeatability needs more than one repeat; when every list holds a single entry,
				// maxRepeats stays 1 and the Repeatability cell below stays empty.
				if (maxRepeats > 1)
				{
					errorRepeatability = TErrorCalculation.CalculateSwitchRepeatability(result.Device, setpointValue, value);
				}
				stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
				{
					StringsManager.GetString("Tolerance"),
					StringsManager.GetString("SetPointDeviation"),
					StringsManager.GetString("Repeatability"),
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				// Second of the three summary rows: tolerance, deviation and repeatability values
				// under the headers just written.
				stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
				{
					errorResult.ToleranceText,
					errorResult.RealErrorText,
					(errorRepeatability == null) ? string.Empty : errorRepeatability.RealErrorText,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				// Both point columns carry the input range unit, because action and reset points
				// are both measured on the input side.
				stringBuilder.AppendFormat("{0}{6}{1}({2}){6}{3}({4}){5}", new object[]
				{
					StringsManager.GetString("Task_Repeat"),
					StringsManager.GetString("Switch_ActionPoint"),
					result.Device.InputRange.UnitName,
					StringsManager.GetString("Switch_ResetPoint"),
					result.Device.InputRange.UnitName,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				// Rows are numbered from 1 again for each list. With two lists of counts 3 and 2,
				// maxRepeats is 3 and six rows are written, numbered 1, 2, 3, 1, 2, 3.
				foreach (TResultContactPointList contactPointList in contactPointLists)
				{
					for (int i = 0; i < maxRepeats; i++)
					{
						// For Rise the action point is the On transition and the reset point the
						// Off transition; any other action type swaps them, and a null point is
						// written as an empty cell.
						TResultContactPoint actionPoint = contactPointList[i, (SwitchSetActionType.Rise == setActionType) ? SwitchStatus.On : SwitchStatus.Off];
						TResultContactPoint resetPoint = contactPointList[i, (SwitchSetActionType.Rise == setActionType) ? SwitchStatus.Off : SwitchStatus.On];
						stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
						{
							(i + 1).ToString(),
							(actionPoint != null) ? CsvFormatEx.FormatNumberText(actionPoint.ActionValue.ToString()) : string.Empty,
							(resetPoint != null) ? CsvFormatEx.FormatNumberText(resetPoint.ActionValue.ToString()) : string.Empty,
							CsvFormatEx.LineBreak.Symbol,
							CsvFormatEx.ListSeparator.Symbol
						});
					}
				}
			}
			else
			{
				// Non-switch devices get a two-row summary for tolerance and maximum error,
				// followed by a table of input, output and error.
				TResultProcessPointList processPointList = result.ResultData.ProcessPointList;
				// The maximum error is computed over the whole process-point list before any row
				// is written, so the summary can precede the per-point rows.
				ErrorResult maxError = TErrorCalculation.CalculateMaxError(result.Device, processPointList);
				stringBuilder.AppendFormat("{0}{3}{1}{2}", new object[]
				{
					StringsManager.GetString("Tolerance"),
					StringsManager.GetString("MaxError"),
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{0}{3}{1}{2}", new object[]
				{
					maxError.ToleranceText,
					maxError.RealErrorText,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				// This header has no line break: the next call starts with a separator and ends
				// the row, so the input, output and error headings form one three-cell row.
				stringBuilder.AppendFormat("{0}({1}){4}{2}({3})", new object[]
				{
					StringsManager.GetString("Task_Input"),
					result.Device.InputRange.UnitName,
					StringsManager.GetString("Task_Output"),
					result.Device.OutputRange.UnitName,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{3}{0}({1}){2}", new object[]
				{
					StringsManager.GetString("Task_Error"),
					result.Device.TError.GetTErrorUnitName(),
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				// Each entry of processPointList is itself a set of points, and every point in it
				// becomes at least one row.
				for (int j = 0; j < processPointList.Count; j++)
				{
					foreach (TResultProcessPoint processPoint in processPointList[j])
					{
						// A point with several readings and both reading arrays present gets a
						// full row with its error, then two-cell rows for readings 1 to
						// ReadingCount-1. With ReadingCount 3 that is one three-cell row and two
						// two-cell rows, and both arrays need at least three entries.
						if (processPoint.ReadingCount > 1 && processPoint.InputProcessValue != null && processPoint.OutputProcessValue != null)
						{
							stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
							{
								CsvFormatEx.FormatNumberText(processPoint.InputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.OutputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.GetErrorResult(result.Device).RealErrorTextWithoutUnit),
								CsvFormatEx.LineBreak.Symbol,
								CsvFormatEx.ListSeparator.Symbol
							});
							// The loop starts at 1, so reading index 0 never gets a row of its
							// own; these rows leave the error column empty because each one holds
							// only two cells.
							for (int k = 1; k < processPoint.ReadingCount; k++)
							{
								stringBuilder.AppendFormat("{0}{3}{1}{2}", new object[]
								{
									CsvFormatEx.FormatNumberText(processPoint.InputProcessValue[k].ToString()),
									CsvFormatEx.FormatNumberText(processPoint.OutputProcessValue[k].ToString()),
									CsvFormatEx.LineBreak.Symbol,
									CsvFormatEx.ListSeparator.Symbol
								});
							}
						}
						else
						{
							// A point with one reading, or with either reading array null, gets
							// only the single three-cell row.
							stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
							{
								CsvFormatEx.FormatNumberText(processPoint.InputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.OutputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.GetErrorResult(result.Device).RealErrorTextWithoutUnit),
								CsvFormatEx.LineBreak.Symbol,
								CsvFormatEx.ListSeparator.Symbol
							});
						}
					}
				}
			}
			// The text already ends with a line break, so WriteLine adds one more at the end of
			// the file; the file is written only after the whole text has been built.
			streamWriter.WriteLine(stringBuilder.ToString());
			streamWriter.Flush();
			streamWriter.Close();
		}

		/// <summary>
		/// Returns a label row and a value row for the device settings, and the column set depends
		/// on the category: four columns for pressure and pressure_vacuum, five for transmitter and
		/// six for pressure_switch. Any other category returns an empty string, so nothing is
		/// inserted.
		/// </summary>
		private static string GetSettingString(QuickTestResult result)
		{
			string settingString = string.Empty;
			switch (result.Device.InstrumentCategory)
			{
			case InstrumentCategory.pressure:
			case InstrumentCategory.pressure_vacuum:
				// Argument 9 is the separator and argument 8 the line break, used both between the
				// label and value rows and at the end.
				settingString = string.Format("{0}{9}{1}{9}{2}{9}{3}{8}{4}{9}{5}{9}{6}{9}{7}{9}{8}", new object[]
				{
					StringsManager.GetString("Settings_PressureType"),
					StringsManager.GetString("Range"),
					StringsManager.GetString("Accuracy"),
					StringsManager.GetString("Resolution"),
					result.Device.Settings.PType,
					result.Device.Settings.RangeText,
					result.Device.Settings.Accuracy,
					result.Device.Settings.Resolution,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				break;
			case InstrumentCategory.transmitter:
				// Here the separator is argument 11 and the line break argument 10, because the
				// table has five label cells and five values.
				settingString = string.Format("{0}{11}{1}{11}{2}{11}{3}{11}{4}{10}{5}{11}{6}{11}{7}{11}{8}{11}{9}{10}", new object[]
				{
					StringsManager.GetString("Settings_PressureType"),
					StringsManager.GetString("Task_Input"),
					StringsManager.GetString("Task_Output"),
					StringsManager.GetString("Task_TransferFunction"),
					StringsManager.GetString("Accuracy"),
					result.Device.Settings.PType,
					result.Device.Settings.InputRangeText,
					result.Device.Settings.OutputRangeText,
					result.Device.Settings.Function,
					result.Device.Settings.Accuracy,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				break;
			case InstrumentCategory.pressure_switch:
				// Six label cells and six values, with the separator at index 13 and the line
				// break at index 12.
				settingString = string.Format("{0}{13}{1}{13}{2}{13}{3}{13}{4}{13}{5}{12}{6}{13}{7}{13}{8}{13}{9}{13}{10}{13}{11}{12}", new object[]
				{
					StringsManager.GetString("Settings_PressureType"),
					StringsManager.GetString("Range"),
					StringsManager.GetString("Setpoint"),
					StringsManager.GetString("SetActionType"),
					StringsManager.GetString("Task_SwitchCategory"),
					StringsManager.GetString("Accuracy"),
					result.Device.Settings.PType,
					result.Device.Settings.RangeText,
					result.Device.Settings.SetPoint,
					result.Device.Settings.SwitchAction,
					result.Device.Settings.SwitchCat,
					result.Device.Settings.Accuracy,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				break;
			}
			return settingString;
		}

		/// <summary>
		/// Produces the same layout as SaveToCSVFile, with the settings block from GetSettingString
		/// placed between the result header rows and the summary rows.
		/// </summary>
		public static void SaveToCacheCSVFile(QuickTestResult result)
		{
			StreamWriter streamWriter = null;
			if (!Directory.Exists(TestExportHelper._csvTempPath))
			{
				Directory.CreateDirectory(TestExportHelper._csvTempPath);
			}
			// Named by result ID alone, so saving the same result again replaces its cache file
			// whatever its execution time.
			TestExportHelper._filePath = string.Format("{0}\\{1}.csv", TestExportHelper._csvTempPath, result.ID);
			// The file's existence is checked here before deleting it, although File.Delete would
			// not throw on a missing file either.
			if (File.Exists(TestExportHelper._filePath))
			{
				File.Delete(TestExportHelper._filePath);
			}
			// Same encoding rule as SaveToCSVFile: a dot decimal symbol gives UTF-8 with an
			// optional byte order mark, and anything else gives UTF-16.
			if (CsvFormatEx.DecimalSymbol.AsciiIndex == iSymbolInfo.SIDot.AsciiIndex)
			{
				streamWriter = new StreamWriter(TestExportHelper._filePath, false, new UTF8Encoding(SystemSettings.CSVWithBOM));
			}
			else
			{
				streamWriter = new StreamWriter(TestExportHelper._filePath, false, new UnicodeEncoding());
			}
			streamWriter.AutoFlush = true;
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendFormat("{0}{7}{1}{7}{2}{7}{3}{7}{4}{7}{5}{6}", new object[]
			{
				StringsManager.GetString("Name"),
				StringsManager.GetString("SN"),
				StringsManager.GetString("Operator"),
				StringsManager.GetString("ExecuteTime"),
				StringsManager.GetString("AmbientTemperature"),
				StringsManager.GetString("Humidity"),
				CsvFormatEx.LineBreak.Symbol,
				CsvFormatEx.ListSeparator.Symbol
			});
			stringBuilder.AppendFormat("{0}{8}{1}{8}{2}{8}{3}{8}{4}{5}{8}{6}%RH{7}", new object[]
			{
				result.Name,
				result.Device.SN,
				result.Operator,
				((DateTimeEx)result.ExecuteDateTime).ToLongDateTimeString(),
				CsvFormatEx.FormatNumber(result.Temperature),
				result.TemperatureUnit.Name,
				CsvFormatEx.FormatNumber(result.Humidity),
				CsvFormatEx.LineBreak.Symbol,
				CsvFormatEx.ListSeparator.Symbol
			});
			// Comes after the two result header rows and before the category-specific rows, so the
			// settings stay near the top of the file.
			stringBuilder.Append(TestExportHelper.GetSettingString(result));
			if (result.Device.InstrumentCategory == InstrumentCategory.pressure_switch)
			{
				List<TResultContactPointList> contactPointLists = result.ResultData.ContactPointLists;
				TValue setpointValue = contactPointLists[0].GetSetpointValue();
				SwitchSetActionType setActionType = (result.Device as PressureSwitch).SetActionType;
				// Same rule as in SaveToCSVFile: the longest list sets the row count for every
				// list, and the count is never below 1.
				int maxRepeats = 1;
				foreach (TResultContactPointList contactPointList in contactPointLists)
				{
					if (maxRepeats < contactPointList.Count)
					{
						maxRepeats = contactPointList.Count;
					}
				}
				double value = 0.0;
				// As in SaveToCSVFile, the second call fixes the value later used for
				// repeatability, and the second average feeds the deviation.
				TValue switchingValueAvg = contactPointLists[0].GetSwitchingValueAvg((setActionType == SwitchSetActionType.FallingEdge) ? SwitchStatus.On : SwitchStatus.Off, out value);
				TValue switchingValueAvg2 = contactPointLists[0].GetSwitchingValueAvg((setActionType == SwitchSetActionType.FallingEdge) ? SwitchStatus.Off : SwitchStatus.On, out value);
				ErrorResult errorResult = TErrorCalculation.CalculateSwitchSetPointDiviationError(result.Device, setpointValue, switchingValueAvg2);
				ErrorResult errorRepeatability = null;
				if (maxRepeats > 1)
				{
					errorRepeatability = TErrorCalculation.CalculateSwitchRepeatability(result.Device, setpointValue, value);
				}
				stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
				{
					StringsManager.GetString("Tolerance"),
					StringsManager.GetString("SetPointDeviation"),
					StringsManager.GetString("Repeatability"),
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
				{
					errorResult.ToleranceText,
					errorResult.RealErrorText,
					(errorRepeatability == null) ? string.Empty : errorRepeatability.RealErrorText,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{0}{6}{1}({2}){6}{3}({4}){5}", new object[]
				{
					StringsManager.GetString("Task_Repeat"),
					StringsManager.GetString("Switch_ActionPoint"),
					result.Device.InputRange.UnitName,
					StringsManager.GetString("Switch_ResetPoint"),
					result.Device.InputRange.UnitName,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				foreach (TResultContactPointList contactPointList in contactPointLists)
				{
					for (int i = 0; i < maxRepeats; i++)
					{
						// Action and reset points are chosen by whether the action type is Rise,
						// the same as in SaveToCSVFile.
						TResultContactPoint actionPoint = contactPointList[i, (SwitchSetActionType.Rise == setActionType) ? SwitchStatus.On : SwitchStatus.Off];
						TResultContactPoint resetPoint = contactPointList[i, (SwitchSetActionType.Rise == setActionType) ? SwitchStatus.Off : SwitchStatus.On];
						stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
						{
							(i + 1).ToString(),
							(actionPoint != null) ? CsvFormatEx.FormatNumberText(actionPoint.ActionValue.ToString()) : string.Empty,
							(resetPoint != null) ? CsvFormatEx.FormatNumberText(resetPoint.ActionValue.ToString()) : string.Empty,
							CsvFormatEx.LineBreak.Symbol,
							CsvFormatEx.ListSeparator.Symbol
						});
					}
				}
			}
			else
			{
				TResultProcessPointList processPointList = result.ResultData.ProcessPointList;
				ErrorResult maxError = TErrorCalculation.CalculateMaxError(result.Device, processPointList);
				stringBuilder.AppendFormat("{0}{3}{1}{2}", new object[]
				{
					StringsManager.GetString("Tolerance"),
					StringsManager.GetString("MaxError"),
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{0}{3}{1}{2}", new object[]
				{
					maxError.ToleranceText,
					maxError.RealErrorText,
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{0}({1}){4}{2}({3})", new object[]
				{
					StringsManager.GetString("Task_Input"),
					result.Device.InputRange.UnitName,
					StringsManager.GetString("Task_Output"),
					result.Device.OutputRange.UnitName,
					CsvFormatEx.ListSeparator.Symbol
				});
				stringBuilder.AppendFormat("{3}{0}({1}){2}", new object[]
				{
					StringsManager.GetString("Task_Error"),
					result.Device.TError.GetTErrorUnitName(),
					CsvFormatEx.LineBreak.Symbol,
					CsvFormatEx.ListSeparator.Symbol
				});
				for (int j = 0; j < processPointList.Count; j++)
				{
					foreach (TResultProcessPoint processPoint in processPointList[j])
					{
						// Points with several readings get extra two-cell rows starting from
						// reading 1, following the same rule as SaveToCSVFile.
						if (processPoint.ReadingCount > 1 && processPoint.InputProcessValue != null && processPoint.OutputProcessValue != null)
						{
							stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
							{
								CsvFormatEx.FormatNumberText(processPoint.InputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.OutputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.GetErrorResult(result.Device).RealErrorTextWithoutUnit),
								CsvFormatEx.LineBreak.Symbol,
								CsvFormatEx.ListSeparator.Symbol
							});
							for (int k = 1; k < processPoint.ReadingCount; k++)
							{
								stringBuilder.AppendFormat("{0}{3}{1}{2}", new object[]
								{
									CsvFormatEx.FormatNumberText(processPoint.InputProcessValue[k].ToString()),
									CsvFormatEx.FormatNumberText(processPoint.OutputProcessValue[k].ToString()),
									CsvFormatEx.LineBreak.Symbol,
									CsvFormatEx.ListSeparator.Symbol
								});
							}
						}
						else
						{
							stringBuilder.AppendFormat("{0}{4}{1}{4}{2}{3}", new object[]
							{
								CsvFormatEx.FormatNumberText(processPoint.InputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.OutputValue.ToString()),
								CsvFormatEx.FormatNumberText(processPoint.GetErrorResult(result.Device).RealErrorTextWithoutUnit),
								CsvFormatEx.LineBreak.Symbol,
								CsvFormatEx.ListSeparator.Symbol
							});
						}
					}
				}
			}
			// Writes the buffered text in one call and closes the file; the next save call opens a
			// new writer.
			streamWriter.WriteLine(stringBuilder.ToString());
			streamWriter.Flush();
			streamWriter.Close();
		}

		/// <summary>
		/// Removes the whole cache directory with everything SaveToCacheCSVFile wrote into it; a
		/// later cache save recreates the directory.
		/// </summary>
		public static void DeleteCacheCsv()
		{
			if (Directory.Exists(TestExportHelper._csvTempPath))
			{
				Directory.Delete(TestExportHelper._csvTempPath, true);
			}
		}

		/// <summary>
		/// Removes the export folder recursively, including every file SaveToCSVFile wrote; the
		/// existence check skips the delete when the folder has never been created.
		/// </summary>
		public static void DeleteTempFiles()
		{
			if (Directory.Exists(TestExportHelper._fileFolder))
			{
				Directory.Delete(TestExportHelper._fileFolder, true);
			}
		}
	}
}
