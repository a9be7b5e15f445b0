/*
 * Inspects a service package folder and reports what it would update. The application is marked
 * when an Application subfolder exists, with the version read from its VALDENOR.exe. The CDP
 * module firmware comes from the files in a CDP subfolder. The match flags decide how one firmware
 * file is chosen: by version comparison, by taking a lone file, or by asking the user in a dialog.
 */
using System;
using System.IO;
using SelreFen.OS;
namespace App.Updater
{
    public class VersionHelper
    {
        /// <param name="matchFirmware">是否严格匹配Firmware，如果是，如果当前Firmware匹配则不进行升级，如果没有匹配的选择最高版本的Firmware</param>
        public static ServiceVersionInfo GetVersions(string servicePath, bool matchFirmware, bool matchHardware)
        {
            ServiceVersionInfo info = new ServiceVersionInfo();
            info.ServicePath = servicePath;
            // Either flag selects the version-comparison branch below.
            bool matchVersion = matchFirmware || matchHardware;
            if (!matchHardware && matchFirmware) matchHardware = true;
            string appPath = string.Format(@"{0}\Application", servicePath);
            if (Directory.Exists(appPath))
            {
                string filePath = string.Format(@"{0}\VALDENOR.exe", appPath);
                if (File.Exists(filePath))
                {
                    try
                    {
                        Version version = Native.GetProductVersionCe(filePath);
                        info.AppVersion = version.ToString();
                    }
                    catch
                    {
                        info.AppVersion = string.Empty;
                    }
                }
                else
                    info.AppVersion = "N/A";
                // The Application folder alone marks the app for update, even when VALDENOR.exe is
                // absent ("N/A") or its version can't be read (empty).
                info.IsAppUpdate = true;
            }
            else
                info.IsAppUpdate = false;
             
            string cdpPath = string.Format(@"{0}\CDP\", servicePath);
            if (Directory.Exists(cdpPath))
            {
                // Every file in the CDP folder is a candidate firmware; an empty folder leaves the
                // CDP fields unset and logs nothing.
                string[] cdpFirmwares = Directory.GetFiles(cdpPath);
                if (cdpFirmwares.Length > 0)
                {
                    if (matchVersion)
                    {
                         
                        info.CDPModuleFWVersion = string.Empty;
                        info.CDPModuleFilePath = string.Empty;
                        // The running module's version, later compared with the package's chosen
                        // version.
                        iVersion currentVersion = new iVersion(ServiceVersionInfo.LocalCDPModuleVersion);
                         // The search starts from the first file, so when no later file is
                         // strictly newer, the first file is the one chosen.
                         iVersion maxVersion = new iVersion(CDP_CSTLoader.GetServicePackVersion(cdpFirmwares[0]));
                        string destFWFilePath="";
                        destFWFilePath = cdpFirmwares[0];
                        for (int index = 0; index < cdpFirmwares.Length; index++)
                        {
                            iVersion newVersion = new iVersion(CDP_CSTLoader.GetServicePackVersion(cdpFirmwares[index]));
                            // With matchFirmware the loop keeps the highest version, e.g. files at
                            // 1.2, 1.5 and 1.3 give 1.5, and a tie keeps the earlier file since
                            // the test is strictly greater; without it the first file is taken at
                            // index 0 and the loop stops.
                            if (!matchFirmware || newVersion > maxVersion)
                            {
                                maxVersion = newVersion;
                                destFWFilePath = cdpFirmwares[index];
                            }
                            if (!matchFirmware)
                                break;
                        }
                        info.CDPModuleFWVersion = maxVersion.Text;
                        info.CDPModuleFilePath = destFWFilePath;
                        // Without matchFirmware the chosen file is always marked for install; with
                        // it, only when strictly newer than the running module, so an equal
                        // version is not reinstalled.
                        if (!matchFirmware || maxVersion > currentVersion)
                            info.IsCDPModuleUpdate = true;
                     
                    }
                    else if (cdpFirmwares.Length == 1)
                    {
                        // With no match flags, a lone firmware file is taken without asking.
                        info.CDPModuleFWVersion = CDP_CSTLoader.GetServicePackVersion(cdpFirmwares[0]);      
                        info.CDPModuleFilePath = cdpFirmwares[0];
                        info.IsCDPModuleUpdate = true;
                    }
                    else
                    {
                        // Several files and no match flags: the user picks in a topmost dialog,
                        // and closing it with nothing selected sets no CDP fields here.
                        using (FirmwareSelect frmselect = new FirmwareSelect(cdpFirmwares))
                        {
                            frmselect.TopMost = true;
                            frmselect.ShowDialog();
                            if (!string.IsNullOrEmpty(frmselect.SelectedItem))
                            {
                                info.CDPModuleFWVersion = CDP_CSTLoader.GetServicePackVersion(frmselect.SelectedItem);
                                info.CDPModuleFilePath = frmselect.SelectedItem;
                                info.IsCDPModuleUpdate = true;
                            }
                        }

                    }
                    // Logged whenever the folder has files, even when no file was chosen.
                    Log.WriteLine("UpdateHelper", "CDPMouleFilePath: " + info.CDPModuleFilePath);
                }
            }
            return info;
        }
    }
}
