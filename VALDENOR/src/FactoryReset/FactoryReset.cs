/*
 * Runs a factory reset only when FactoryResetConfig.FactoryReset is set. It clears the diagnosis
 * log, deletes listed config files from Profiles_Config, and removes the remote-update folder and
 * the ChannelSettings folder. A manufacture reset also deletes history folders, the task database
 * and PModuleHistory.config, and clears the diagnosis log with true. Both flags are cleared in a
 * finally block, so a failed reset is not retried on the next call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using VALDENOR.Core;
using SelreFen.IO.Log;
using VALDENOR.Resources;
using VALDENOR.Diagnosis;

namespace VALDENOR.FactoryReset
{
    public class FactoryReset
    {
        /// <summary>
        /// waiting for the release version as the reset action maybe impact the develping
        /// </summary>
        public static void Reset()
        {
            if (VALDENOR.Core.Settings.FactoryResetConfig.FactoryReset)
            {
                // An exception at any step is logged by the inner catch and skips all later
                // deletions; the outer finally still clears both flags.
                try
                {
                    // Only the following items are reset:
                    // a. All configuration values are reset to factory settings
                    //      List of configuration files to reset -> please refer to the list under file ProfileSettings.cs
                    // b. Diagnostic Log should be reset
                    try
                    {
                        // Entries are file names relative to Profiles_Config. An entry is removed
                        // only if a file of exactly that path exists.
                        List<string> resetFilesList = new List<string>();
                        resetFilesList.Add("AccessPoints.config");
                        resetFilesList.Add("BLESettings.Config");
                        resetFilesList.Add("CustomUnit.config");
                        resetFilesList.Add("DataLogger.config");
                        resetFilesList.Add("GaugeMode_Gauges.config");
                        resetFilesList.Add("IPMSettings.config");
                        resetFilesList.Add("LeakTest.config");
                        resetFilesList.Add("LinkSettings.config");
                        resetFilesList.Add("OverRange.Config");
                        resetFilesList.Add("PSVTest.Config");
                        resetFilesList.Add("QuickTestSaveInfo.config");
                        resetFilesList.Add("RemoteUpdateSettings.config");
                        resetFilesList.Add("StringUnits");
                        resetFilesList.Add("SystemSettings.config");
                        resetFilesList.Add("UnitConverterSettings.config");
                        resetFilesList.Add("WLANSettings.Config");
                        resetFilesList.Add("SerialSettings.Config");
                        // Delete following files/dir if Manufacture reset action is executed
                        if (Core.Settings.FactoryResetConfig.ManufactureReset)
                        {
                            // Delete PModule Management history data
                            resetFilesList.Add("PModuleHistory.config");

                            // Delete task history data
                            if (System.IO.Directory.Exists(VALDENOR.Core.FilePath.Profiles_Task))
                                System.IO.Directory.Delete(VALDENOR.Core.FilePath.Profiles_Task, true);
                            // Delete QT history data
                            if (System.IO.Directory.Exists(VALDENOR.Core.FilePath.Profiles_QuickTest))
                                System.IO.Directory.Delete(VALDENOR.Core.FilePath.Profiles_QuickTest, true);
                            // Delete Report files
                            if (System.IO.Directory.Exists(VALDENOR.Core.FilePath.DataManagement))
                                System.IO.Directory.Delete(VALDENOR.Core.FilePath.DataManagement, true);
                            // Delete maintenance history data
                            if (System.IO.Directory.Exists(VALDENOR.Core.FilePath.Maintenance))
                                System.IO.Directory.Delete(VALDENOR.Core.FilePath.Maintenance, true);
                            // Delete task database
                            string taskHistoryPath = string.Format(@"{0}\TaskData.db", VALDENOR.Core.FilePath.SDCard);
                            // The task database lives on the SD card, not under Profiles_Config.
                            if (System.IO.File.Exists(taskHistoryPath))
                                System.IO.File.Delete(taskHistoryPath);

                            LogHelper.WriteInfo(typeof(FactoryReset), "Manufacture factory reset executed.");

                            // clear diagnosis log
                            VALDENOR.Diagnosis.RunningDiagnosisManager.FactoryClearLog(true);
                        }
                        // This runs on every reset, so a manufacture reset calls FactoryClearLog
                        // twice, first with true and then with false.
                        VALDENOR.Diagnosis.RunningDiagnosisManager.FactoryClearLog(false);
                        LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset cleared diagnosisManager log.");

                        // A trailing backslash is appended so that plain concatenation with each
                        // file name gives a full path.
                        string baseConfigFilePath = VALDENOR.Core.FilePath.Profiles_Config + @"\";
                        string resetFileName;
                        foreach (string fileName in resetFilesList)
                        {
                            resetFileName = baseConfigFilePath + fileName;
                            // Missing files are skipped silently.
                            if (File.Exists(resetFileName))
                            {
                                File.Delete(resetFileName);
                            }
                        }
                        LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset deleted config files.");

                        // delete auto update download files in %installdir%\Profiles\RemoteUpdate
                        if (System.IO.Directory.Exists(VALDENOR.Core.FilePath.RemoteUpdate))
                        {
                            // Deletion is recursive, removing the whole RemoteUpdate tree.
                            System.IO.Directory.Delete(VALDENOR.Core.FilePath.RemoteUpdate, true);
                            LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset deleted auto update files.");
                        }

						// delete ChannelSettings files for 1.0.5 release + 
						if (System.IO.Directory.Exists(string.Format(@"{0}\ChannelSettings", VALDENOR.Core.FilePath.Profiles_Config)))
						{
							// Removes the ChannelSettings folder under Profiles_Config with
							// everything in it.
							System.IO.Directory.Delete(string.Format(@"{0}\ChannelSettings", VALDENOR.Core.FilePath.Profiles_Config), true);
							LogHelper.WriteInfo(typeof(FactoryReset), "Factory reset deleted ChannelSettings files.");
						}
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and swallowed, so Reset returns normally after a
                        // failure.
                        LogHelper.WriteError(typeof(VALDENOR.Program), string.Format("Factory reset got exception: {0}", ex.ToString()));
                    }
                }
                finally
                {
                    // clear FactoryReset Flag
                    VALDENOR.Core.Settings.FactoryResetConfig.FactoryReset = false;
                    VALDENOR.Core.Settings.FactoryResetConfig.ManufactureReset = false;
                }
            }
        }

    }
}
