/*
 * Provides the separate steps of a device update run. These are: stopping the running application,
 * recording the update arguments in the update log profile, wiping user data on factory restore,
 * copying application files and a logo from the service path, loading CDP module firmware with
 * progress on the splash screen, applying profile values filtered by serial number, setting USB
 * IDs, and rebooting. Reboot reads info.AppUpdateResult and switches the boot slot only on
 * Success. MatchSerialNumber and MatchCategory return 1 for a match, 0 for a miss and -1 when
 * there is nothing to test, so callers can tell "no filter" apart from "filtered out".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SelreFen.OS;
using SelreFen.OS.Platform;
using SelreFen.Diagnostics;
using SelreFen.IO;
using SelreFen.IO.Profile;
using SelreFen.Protocols;
using VALDENOR.Resources;


namespace App.Updater
{
    public class UpdateEntity
    {
        /// <summary>
        /// Returns None and touches nothing when the service application folder or the target
        /// startup folder is missing. It returns Success when the copy finishes and Fail when the
        /// copy throws. Before copying, it kills each running .exe found under the current startup
        /// folder so the files are not held by a process, then runs the optional factory restore.
        /// </summary>
        public static UpdateResult UpdateApplication(bool factoryRestore, string userdataPath, string applicationStartup, string targetApplicationStartup, string servicePath)
        {
            UpdateResult updateResult = UpdateResult.None;
            if (Directory.Exists(string.Format(@"{0}\{1}", servicePath, FilePathHelper.ServiceApp)))
            {
                if (Directory.Exists(targetApplicationStartup))
                {
                    Log.WriteLine("Program", "Uppdate Application Start.");

                    // SearchFiles returns null when applicationStartup does not exist, hence the
                    // null check.
                    FileInfo[] appFiles = SearchFiles("*.exe",applicationStartup);
                    if (appFiles != null)
                    {
                        foreach (FileInfo appFile in appFiles)
                        {
                            if (CEProcess.IsRunning(appFile.FullName))
                            {
                                Log.WriteLine("Program", "Killing " + appFile.FullName);

                                CEProcess.Kill(appFile.FullName);

                                Log.WriteLine("Program", "Killed.");
                            }
                        }
                    }


                    FactoryRestore(factoryRestore, userdataPath);

                    Splash.Entity.ShowMessage(Resources.GetString("AppUpdater_UpdatingApplicationMessage"));

                    Log.WriteLine("Program", "Copy Files.");

                    try
                    {
                        // Copies the whole service application folder into the target startup
                        // folder; any exception from the copy turns the result into Fail.
                        DirectoryEx.Copy(string.Format(@"{0}\{1}", servicePath, FilePathHelper.ServiceApp), targetApplicationStartup);

                        updateResult = UpdateResult.Success;

                        Log.WriteLine("Program", "Uppdate Application Commpleted.");
                    }
                    catch (Exception)
                    {
                        // A file of the application could not be copied: the update is reported
                        // failed and the device boots on from the slot it has.
                        updateResult = UpdateResult.Fail;
                    }


                }
            }
            return updateResult;
        }


        /// <summary>
        /// When restore is true, deletes every entry in userdataPath except the updatelog folder
        /// and the two host profile files named below, comparing names in lower case; folders are
        /// removed with their contents. An exception stops the loop silently, so part of the data
        /// may already be gone and no error reaches the caller.
        /// </summary>
        private static void FactoryRestore(bool restore, string userdataPath)
        {
            if (!restore)
                return;
            try
            {
                Splash.Entity.ShowMessage(Resources.GetString("Update_FactoryRestore"));
                string appHostIni = string.Format(@"{0}\{1}", userdataPath, FilePathHelper.AppHostProfile);
                string appConfigIni = string.Format(@"{0}\{1}", userdataPath, FilePathHelper.AppConfigProfile);
                string[] files = Directory.GetFileSystemEntries(userdataPath);
                foreach (string file in files)
                {
                    if (Directory.Exists(file))
                    {
                        DirectoryInfo di = new DirectoryInfo(file);
                        if (di.Name.ToLower() != "updatelog")
                            di.Delete(true);
                    }
                    else
                    {
                        FileInfo fi = new FileInfo(file);
                        if (fi.Name.ToLower() != "valdenor.host" && fi.Name.ToLower() != "valdenor.configuration.host")
                            File.Delete(file);
                    }
                }
                Log.WriteLine("Program", "Factory Reset!");
            }
            catch
            {
            }
        }


        /// <summary>
        /// Loads the file named by FullFileNameFirmwareCDPMoule into the module; a null, empty or
        /// missing file gives None. The second LoadFirmware argument is true when
        /// CDPModuleResetType is 0. A false return or an exception gives Fail. An exception also
        /// leaves an ErrorMessage on CDP_CSTLoader.Entity.Message, carrying the IWareException
        /// code, or 100 for any other exception.
        /// </summary>
        public static UpdateResult UpdateCDPModule(UpdateInfo updateInfo)
        {
            bool matchFirmware = updateInfo.Options.MatchFirmware;
            string fullFileName = updateInfo.FullFileNameFirmwareCDPMoule;

            UpdateResult result = UpdateResult.None;
            try
            {
                if (!string.IsNullOrEmpty(fullFileName) && File.Exists(fullFileName))
                {
                    // Subscribing before LoadFirmware lets the splash show progress during the
                    // load. The finally block removes the handler again; a new delegate for the
                    // same static method compares equal, so repeated calls do not stack
                    // subscriptions.
                    CDP_CSTLoader.Entity.OnPMLoadingProgressChanged += new OnPMLoadingProgressChangedEventHandler(Entity_OnPMLoadingProgressChanged);
                    Splash.Entity.ShowMessage(Resources.GetString("Update_CDP"));
                    if (CDP_CSTLoader.Entity.LoadFirmware(fullFileName, updateInfo.CDPModuleResetType == 0))
                        result = UpdateResult.Success;
                    else
                        result = UpdateResult.Fail;
                }
            }
            catch (IWareException ex)
            {
                ErrorMessage em = new ErrorMessage();
                em.ErrorCode = ex.ExceptionCode;
                em.Message = ex.Message;
                CDP_CSTLoader.Entity.Message = em;
                result = UpdateResult.Fail;
            }
            catch (Exception ex)
            {
                ErrorMessage em = new ErrorMessage();
                em.ErrorCode = 100;
                em.Message = ex.Message;
                CDP_CSTLoader.Entity.Message = em;
                result = UpdateResult.Fail;
            }
            finally
            {
                CDP_CSTLoader.Entity.OnPMLoadingProgressChanged -= new OnPMLoadingProgressChangedEventHandler(Entity_OnPMLoadingProgressChanged);
            }
            return result;
        }

        /// <summary>
        /// Routes the splash update through UIHelper.UIThreadSafe so the form is touched on its own
        /// thread; the percent shows with two decimals, so 42.5 appears as 42.50%.
        /// </summary>
        static void Entity_OnPMLoadingProgressChanged(float percent)
        {
            UIHelper.UIThreadSafe(Splash.Entity, () =>
            {
                Splash.Entity.ShowMessage(string.Format("{1}\r\n\r\n{0:F2}%", percent, Resources.GetString("Update_CDP")));
            });
        }

        /// <summary>
        /// Asks the main application window to exit by sending WM_COPYDATA with the text in
        /// strSend, encoded in the default code page without a terminating zero. Nothing happens
        /// when no window with that class and title exists.
        /// </summary>
        public static void KillApp()
        {
            IntPtr hWnd = Native.FindWindow("#NETCF_AGL_BASE_", FilePathHelper.AppMainFormText);
            if (hWnd != IntPtr.Zero)
            {
                string strSend = "EXIT_VALDENOR_EXE_NOTIFY";
                byte[] arrSend = Encoding.Default.GetBytes(strSend);
                int len = arrSend.Length;
                // The payload must live in unmanaged memory so its address can go into
                // COPYDATASTRUCT; SendMessage returns only after the receiver has handled the
                // message, which is why the buffer can be freed right after the send.
                IntPtr ptrSend = Marshal.AllocHGlobal(len);
                Marshal.Copy(arrSend, 0, ptrSend, len);
                COPYDATASTRUCT data;
                data = new COPYDATASTRUCT();
                //WM_COPYDATA.dwData标识数据包人一个32位值，供收发双方识别数据之用
                data.dwData = IntPtr.Zero;
                data.cbData = len;
                data.lpData = ptrSend;
                //使用COPYDATASTRUCT类发送消息时,需要使用SendMessage函数发送消息
                Native.SendMessage(hWnd, WM.WM_COPYDATA, IntPtr.Zero, ref data);
                Marshal.FreeHGlobal(ptrSend);
            }

        }

        /// <summary>
        /// Flushes pending messages and waits a second. If the application executable is running
        /// from the startup folder, it kills it and waits again. It then records Args, ServicePath
        /// and UpdateType under UpdateArgs in the update log profile, the same file DeleteTempLog
        /// removes later.
        /// </summary>
        public static void Initialize(UpdateInfo updateInfo)
        {
            //清理上次的消息队列
            Application.DoEvents();

            Log.WriteLine("Program","GPIO Initialize");
            Log.WriteLine("Program", "GPIO Initialize Completed");

            OSThread.Sleep(1000);
            //Kill 已启动的AP
            if (CEProcess.IsRunning(string.Format(@"{0}\{1}", updateInfo.ApplicationStartup, FilePathHelper.AppExe)))
            {
                Log.WriteLine("Program",string.Format("killing {0}", FilePathHelper.AppExe));
                CEProcess.Kill(string.Format(@"{0}\{1}", updateInfo.ApplicationStartup, FilePathHelper.AppExe));
                OSThread.Sleep(1000);
                Log.WriteLine("Program", string.Format("{0} Killed", FilePathHelper.AppExe));
            }

            //更新UpdateLog.ini
            iProfile ini = new iProfile(string.Format(@"{0}\{1}", updateInfo.AppUserDataPath, FilePathHelper.UpdateLogIni));
            ini.SetValue("UpdateArgs", "Args", updateInfo.Args);
            ini.SetValue("UpdateArgs", "ServicePath", updateInfo.ServicePath);
            ini.SetValue("UpdateArgs", "UpdatedBy", updateInfo.UpdateType);
            //Log
            Log.WriteLine("UpdateArgs", updateInfo.Args);
            Log.WriteLine("ServicePath", updateInfo.ServicePath);
            Log.WriteLine("UpdateBy", updateInfo.UpdateType);
            Log.WriteLine("ApplicationStartup", updateInfo.ApplicationStartup);
            Log.WriteLine("TargetApplicationStartup", updateInfo.TargetApplicationStartup);
        }

        /// <summary>
        /// Deletes every .lnk file in the startup folder without checking where it points. An
        /// exception ends the loop and is only logged, so links after a failing one stay.
        /// </summary>
        public static void DeleteStartupLinks()
        {
            //一键更新后弹出"跳转应用程序"Text已经被改变，导致所有使用文本进行匹配删除的方法均无法找到待删除的启动列
            
            //删除启动lnk
            try
            { 
              if (Directory.Exists(FilePathHelper.StartupPath))
              {
                  string[] lnks = Directory.GetFiles(FilePathHelper.StartupPath, "*.lnk");
                  foreach (string lnk in lnks)
                  {
                    Log.WriteLine("Program", "Delete startup link:" + lnk);
                      File.Delete(lnk);
                  }
              }
            }
            catch (Exception ex)
            {
                Log.WriteLine("Program", "Delete startup link:" + ex.Message);
            }
        }

        /// <summary>
        /// 升级过程中，个别应用会更改VID,PID。需要重置为已知值
        /// </summary>
        public static void UpdateDeviceId(ushort vid, ushort pid)
        {
            // Zero for both values means no IDs were given. In that case the current pair is read,
            // and the fixed default pair is written only when either value differs. Any other
            // input, including one zero and one non-zero value, is written as given.
            if (vid == 0 && pid == 0)
            {
                ushort oldVID;
                ushort oldPID;
                USBFn.GetVIDPID(out oldVID, out oldPID);
                if (oldVID != 11801 || oldPID != 673)
                {
                    Log.WriteLine("Program", "Uppdate  Vid:" + 11801.ToString() + " Pid:" + 673.ToString());
                    USBFn.SetVIDPID(11801, 673);
                }
            }
            else
            {
                Log.WriteLine("Program", "Uppdate  Vid:" + vid.ToString() + " Pid:" + pid.ToString());
                USBFn.SetVIDPID(vid, pid);
            }
        }
        /// <summary>
        /// 更新Logo 需要重启以更新splash
        /// </summary>
        /// <param name="servicePath">IP路径</param>
        public static void CopyLogo(string servicePath)
        {
            // Runs only when both the service logo folder and the flash disk exist; the logo
            // folder's contents are copied onto the flash disk.
            if (Directory.Exists(string.Format(@"{0}\{1}", servicePath, FilePathHelper.LogoPath)))
            {
                if (Directory.Exists(FilePathHelper.FlashDisk))
                {
                    Splash.Entity.ShowMessage(Resources.GetString("Update_CopyLogo"));
                    Log.WriteLine("Program", "Uppdate Logo Start.");

                    Log.WriteLine("Program", "Copy Files.");

                    try
                    {
                        DirectoryEx.Copy(string.Format(@"{0}\{1}", servicePath, FilePathHelper.LogoPath), FilePathHelper.FlashDisk);

                        Log.WriteLine("Program", "Uppdate Logo Commpleted.");
                    }
                    catch (Exception)
                    {
                        // The old logo stays; the rest of the update goes on.
                    }


                }
            }
        }

        /// <summary>
        /// 根据更新配置文件Update.ini的设置更新各ini文件
        /// </summary>
        /// <param name="userdataPath"></param>
        /// <param name="updateOptions"></param>
        public static void UpdateProfiles(string userdataPath, UpdateOptions updateOptions)
        {
            // Applies each ProfileOption to the ini file at its Path. An entry is skipped when its
            // section, key or value is missing, or when the device's serial number fails its list.
            // It is also skipped, when OverWrite is false, if the file is absent or the key
            // already has a value. An exception from any entry ends the whole loop and is only
            // logged.
            try
            {
                List<ProfileOption> proOptions = updateOptions.ProfileOptions;
                if (proOptions == null || proOptions.Count == 0)
                    return;
                Log.WriteLine("Program", "Update Profiles.");

                iProfile host = new iProfile(string.Format(@"{0}\{1}", userdataPath, FilePathHelper.AppHostProfile));
                // A missing serial number becomes "?". MatchSerialNumber answers -1 for that, and
                // since only 0 skips an entry, such a device still receives every entry.
                string serialNumber = host.GetValue("General", "SerialNumber", "?").Trim();

                foreach (ProfileOption po in proOptions)
                {
                    if (string.IsNullOrEmpty(po.Section) || string.IsNullOrEmpty(po.Key) || po.Value == null)
                    {
                        continue;
                    }
                    //sn匹配失败
                    if (MatchSerialNumber(updateOptions.SNLists, po.SNListName, serialNumber) == 0)
                    {
                        continue;
                    }
                    //文件不存在并且bOverWrite ＝false则不更新
                    if ((!File.Exists(po.Path) && po.OverWrite == false))
                    {
                        continue;
                    }
                    //不重写情况下，Key存在则不更新
                    iProfile ini = new iProfile(po.Path);
                    // An existing but empty value counts as absent, so it is filled even without
                    // OverWrite.
                    if (po.OverWrite == false && !string.IsNullOrEmpty(ini.GetValue(po.Section, po.Key)))
                    {
                        continue;
                    }

                    ini.SetValue(po.Section, po.Key, po.Value);



                }
            }
            catch (Exception ex)
            {
                Log.WriteLine("Program", "UpdateProfiles Exception:" + ex.Message);
            }
        }


        /// <summary>
        /// Removes the update log profile that Initialize writes; any error while deleting is
        /// ignored.
        /// </summary>
        public static void DeleteTempLog(string userdataPath)
        {
            try
            {
                if (File.Exists(string.Format(@"{0}\{1}", userdataPath, FilePathHelper.UpdateLogIni)))
                {
                    File.Delete(string.Format(@"{0}\{1}", userdataPath, FilePathHelper.UpdateLogIni));
                    Log.WriteLine("Program", "UpdateLog Deleted.");
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Shows the result form modally and on top only when Options.ShowResult is set; Dispose
        /// frees the form once the dialog has closed.
        /// </summary>
        public static void ShowResult(UpdateInfo updateInfo)
        {
            if (updateInfo.Options.ShowResult)
            {
                UpdateInfomationNew form = new UpdateInfomationNew (updateInfo);
                form.TopMost = true;
                form.ShowDialog();
                form.Dispose();
            }
        }

        /// <summary>
        /// Sets the reboot_by_update DWORD to 1 under init\BootVars before anything else. Only a
        /// successful application update moves the current boot slot to the backup slot index. It
        /// then either starts the registry initializer with reboot arguments when LinkStart is set,
        /// or waits another second and reboots through PlatformHelper.
        /// </summary>
        public static void Reboot(UpdateInfo info)
        {
            Splash.Entity.ShowMessage(Resources.GetString("Update_Reboot"));

            //设置自定义Reboot标志
            RegistryKey init = Registry.LocalMachine;
            RegistryKey bootVars = init.OpenSubKey("init\\BootVars", true);
            bootVars.SetValue("reboot_by_update", 1, RegistryValueKind.DWord);

            //更新系统
            if (info.AppUpdateResult == UpdateResult.Success)
                BootDll.SetCurrentSlot(BootDll.GetBackupSlotIndex());//没有升级程序文件不进行备份，避免造成启动序号混乱
            //延时应当在备份之后
            Thread.Sleep(1000);
            if (info.Options.LinkStart)
            {
                Log.WriteLine("UpdateEntity", "Reboot by App.InitialRegistry.exe");
                Process.Start(@"FlashDisk\VALDENOR\registry\App.InitialRegistry.exe", "InitialRegistry=True;Reboot=True;");
            }
            else
            {
                Log.WriteLine("UpdateEntity", "Reboot by PlatformHelper.ReBoot()");
                Thread.Sleep(1000);
                VALDENOR.Core.Platform.PlatformHelper.ReBoot();
            }
        }

        /// <summary>
        /// update.ini中的各参数匹配UpdateLog.ini中机器序列号
        /// </summary>
        /// <param name="SNLists"></param>
        /// <param name="SNListName"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static int MatchSerialNumber(string SNLists, string SNListName, string serialNumber)
        {
            // Returns -1 when there is no list source, no list name or the serial number is "?";
            // otherwise it reads the value named SNListName from SNLists. A value containing Regex
            // uses the text inside Regex{...} as an unanchored pattern. Otherwise the value is a
            // comma list, compared trimmed and case-insensitively: with list "A1, b2", serial B2
            // gives 1 and serial C3 gives 0.
            if (!string.IsNullOrEmpty(SNLists) && !string.IsNullOrEmpty(SNListName) && serialNumber != "?")//new machine
            {
                string snList = iProfile.GetValueFrom(SNLists, SNListName);
                if (snList.IndexOf("Regex", StringComparison.OrdinalIgnoreCase) != -1)
                {
                    // The pattern group is greedy, so if the value has several closing braces the
                    // pattern runs up to the last one.
                    Regex re = new Regex(@"Regex\s*\{(?<pattern>.+)\}\s*", RegexOptions.IgnoreCase);
                    Match match = re.Match(snList);
                    string pattern = match.Groups["pattern"].Value;
                    return Regex.IsMatch(serialNumber, pattern) ? 1 : 0;
                }
                else
                {
                    string[] arySN = snList.Split(',');
                    // An empty list value still splits into one empty item; the IsNullOrEmpty
                    // check keeps it from matching, so the answer is 0.
                    if (arySN.Length > 0 && !string.IsNullOrEmpty(snList))
                    {
                        foreach (string SNWhite in arySN)
                        {
                            if (serialNumber.Equals(SNWhite.Trim(), StringComparison.OrdinalIgnoreCase))
                            {
                                return 1;
                            }
                        }
                    }
                    return 0;
                }
            }
            else
                return -1;
        }

        /// <summary>
        /// Tests category as a case-insensitive, unanchored regex against version; -1 if either is
        /// null or empty. Example: category APP and version "APP V01.02" gives 1.
        /// </summary>
        public static int MatchCategory(string category, string version)
        {
            if (string.IsNullOrEmpty(category) || string.IsNullOrEmpty(version))
                return -1;
            else 
                return Regex.IsMatch(version, category, RegexOptions.IgnoreCase)? 1 : 0;
        }


        /// <summary>
        /// Recursively collects the files under path whose names match searchPattern, matching
        /// case-insensitively and unanchored. Each * becomes \S*, and other characters keep their
        /// regex meaning. A missing folder gives null; an existing tree with no matches gives an
        /// empty array.
        /// </summary>
        public static FileInfo[] SearchFiles(string searchPattern, string path)
        {
            List<FileInfo> result = new List<FileInfo>();
            DirectoryInfo di = new DirectoryInfo(path);
            if (!di.Exists)
            {
                return null;
            }
            FileSystemInfo[] sources = di.GetFileSystemInfos();
            if (sources == null)
            {
                return null;
            }
            string regexPattern = searchPattern.Replace("*", @"\S*");
            foreach (FileSystemInfo fsi in sources)
            {
                if (fsi is DirectoryInfo)
                {
                    FileInfo[] fileInfos = SearchFiles(searchPattern, fsi.FullName);
                    result.AddRange(fileInfos);
                }
                else if (fsi is FileInfo)
                {
                    if (Regex.Match(fsi.Name, regexPattern, RegexOptions.IgnoreCase).Success)
                    {
                        result.Add((FileInfo)fsi);
                    }
                    continue;
                }
            }
            return result.ToArray();
        }

    }
}
