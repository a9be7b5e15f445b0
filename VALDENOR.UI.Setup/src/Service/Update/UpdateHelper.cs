/*
 * Unpacks an update package into a new GUID-named folder under FilePath.ExtractPath and then
 * starts an updater program found inside it. There are three entry points: the application update,
 * the DD library and the language pack. Each one wipes the extract root, extracts the package,
 * logs whether the path points at the USB disk, and hands off to its DoUpdate method. The DoUpdate
 * methods build semicolon-joined key=value arguments and start the updater process without waiting
 * for it. Progress goes through the static ShowUpdateMessage delegate, which is called with no
 * null check, so it must be assigned before any entry point runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using VALDENOR.Core;
using Settings = VALDENOR.Core.Settings;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Pressure;
using VALDENOR.Resources;
using VALDENOR.Resources.Themes;
using VALDENOR.UI.Components.PopupForms;
using SelreFen.IO.Log;
using SelreFen.IO.Zip;
using SelreFen.OS;

namespace VALDENOR.UI.Setup.Service.Update
{
    public class UpdateHelper
    {
        #region 应用程序属性

        /// <summary>
        /// Within this class these extensions only fill the "not found" popup text; the file that
        /// is passed in is never checked against them.
        /// </summary>
        public const string AppExtension = ".pgcupdate";
        public const string DDLibraryExtension = ".PGCDDLib";
        public const string LanguagePackExtension = ".VALDENORLangPack";

	    /// <summary>
        /// 设置升级的消息事件
        /// </summary>
        public static UpdateMessageEventHandler ShowUpdateMessage = null;

        /// <summary>
        /// Passed to Extract as an extra argument by UpdateDDLibrary only.
        /// </summary>
        private const string DDLibraryUpdaterPath = "\\app.ddlibraryupdater\\";
        /// <summary>
        /// Appended straight to the extract folder; the leading backslash supplies the separator,
        /// so the updater is looked for at
        /// &lt;extract&gt;\app.ddlibraryupdater\app.ddlibraryupdater.exe.
        /// </summary>
        private const string DDLibraryUpdaterAppPath = "\\app.ddlibraryupdater\\app.ddlibraryupdater.exe";

        private const string LanguageUpdaterPath = "\\app.languageupdater\\";
        /// <summary>
        /// Appended to the extract folder the same way as the DD library updater path.
        /// </summary>
        private const string LanguageUpdaterAppPath = "\\app.languageupdater\\app.languageupdater.exe";

        #endregion

        #region 处理事件

        /// <summary>
        ///  升级
        /// </summary>
        /// <param name="SoureServicePack">升级包路径</param>
        public static void Update(string SoureServicePack)
        {
            // Defaults to asking for confirmation and showing the result.
            Update(SoureServicePack, true, true);
        }

        /// <summary>
        /// needComfirm and showResult are not acted on here; they are passed through to
        /// App.Updater.exe as NeedComfirm=True/False and ShowResult=True/False.
        /// </summary>
        public static void Update(string SoureServicePack, bool needComfirm, bool showResult)
        {
            try
            {
                // A null path also lands in the not-found branch, because null differs from
                // string.Empty and File.Exists(null) returns false.
                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {
                    //发送解压缩事件
                    ShowUpdateMessage(StringsManager.GetString("Update_ExtractingMessage"));
                    // Pumps pending messages so the extracting text can be painted before the
                    // extraction blocks this thread.
                    Application.DoEvents();

                    //解压到临时目录
                    if (Directory.Exists((FilePath.ExtractPath)))
                        Directory.Delete(FilePath.ExtractPath, true);
                    // Because the extract root was just deleted, the new GUID folder (for example
                    // <ExtractPath>\<guid>) is the only package there.
                    string extractPath =
                        string.Format("{0}\\{1}",
                            FilePath.ExtractPath, Guid.NewGuid().ToString());

                    string localServicePack = SoureServicePack;
                    LogHelper.WriteInfo(typeof(UpdateHelper), "LocalServicePack:" + localServicePack);
                    ZipHelper zipHelper = new ZipHelper();

                    // A false result takes the unavailable-package popup branch and no updater is
                    // started.
                    bool isSuccess = zipHelper.Extract(localServicePack, "ZIP_PASSWORD_PLACEHOLDER", extractPath);

                    Application.DoEvents();

                    //发送解压缩事件
                    ShowUpdateMessage(string.Empty);

                    //解压成功，则执行升级程序
                    if (isSuccess)
                    {
                        // A path that contains FilePath.UDiskName is treated as a USB update; any
                        // other path is treated as a network update. The chosen type reaches the
                        // updater as UpdateType=USB or UpdateType=NET.
                        UpdateType updateType = UpdateType.USB;
                        if (SoureServicePack.IndexOf(FilePath.UDiskName) != -1)
                        {
                            updateType = UpdateType.USB;
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
                        }
                        else
                        {
                            updateType = UpdateType.NET;
                            LogHelper.WriteInfo(typeof (UpdateHelper), "Local: Update By Network");
                        }
                        // Returns as soon as the process is started. If App.Updater.exe is not in
                        // the extracted folder, nothing further happens and no message is shown.
                        DoUpdate(extractPath, updateType, needComfirm, showResult);
                    }
                    else
                    {
                        // The handler receives null here and again after the branch, so it gets
                        // null twice on this path.
                        ShowUpdateMessage(null);
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_ServicePackUnavailableMessage"),
                                                                                StringsManager.GetString(
                                                                                    "Update_Service_Update"),
                                                                                MessageBoxButtons.OK,
                                                                                MessageBoxIcon.Warning);
                    }

                    //发送解压缩事件
                    ShowUpdateMessage(null);
                }
                else
                {
                    // The extension is uppercased in this message, so it reads "*.PGCUPDATE"; the
                    // DD library and language versions show theirs as written.
                    GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("Update_NotFoundServicePackMessage"), "*" + AppExtension.ToUpper()),
                                                               StringsManager.GetString("Update_Service_Update"),
                                                               MessageBoxButtons.OK,
                                                               MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the updater launch, ends with the message
                // cleared, a popup and a fatal log entry that includes the stack trace; it is not
                // rethrown.
                ShowUpdateMessage(null);
                GlobalPopupManager.ShowMessagePopup(ex.Message,
                                                          "Exception",
                                                          MessageBoxButtons.OK,
                                                          MessageBoxIcon.Information);
                LogHelper.WriteFatal(typeof (UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));
            }
        }

		//升级DDLibrary
        public static void UpdateDDLibrary(string SoureServicePack)
		{
			try
			{
				// Same null and missing-file handling as in Update.
				if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
				{
					//发送解压缩事件
					ShowUpdateMessage(StringsManager.GetString("Update_ExtractingMessage"));
					Application.DoEvents();

					//解压到临时目录
					if (Directory.Exists((FilePath.ExtractPath)))
					{
						// Clears packages left by earlier runs of any of the three entry points,
						// since they all share FilePath.ExtractPath.
						Directory.Delete(FilePath.ExtractPath, true);
					}
					string packageGuid = Guid.NewGuid().ToString();
					string extractPath =
						string.Format("{0}\\{1}",
							FilePath.ExtractPath, packageGuid);

					string localServicePack = SoureServicePack;
					LogHelper.WriteInfo(typeof(UpdateHelper), "LocalServicePack:" + localServicePack);
					ZipHelper zipHelper = new ZipHelper();

                    // Differs from the other entry points only by the extra DDLibraryUpdaterPath
                    // argument.
                    bool isSuccess = zipHelper.Extract(localServicePack, "ZIP_PASSWORD_PLACEHOLDER", extractPath, DDLibraryUpdaterPath);

					Application.DoEvents();

					//发送解压缩事件
					ShowUpdateMessage(string.Empty);

					//解压成功，则执行升级程序
					if (isSuccess)
					{
						// Here the source check only decides the log line; no update type is
						// passed on.
						if (SoureServicePack.IndexOf(FilePath.UDiskName) != -1)
						{
							LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
						}
						else
						{
							LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Network");
						}
						// Passes the original package path as well, because the DD library updater
						// receives it as DDLibraryPackagePath.
						DoUpdateDDLibrary(extractPath, SoureServicePack);
						// Blocks the calling thread for two seconds after the updater is started,
						// before the message is cleared with null.
						Thread.Sleep(2000);
					}
					else
					{
						ShowUpdateMessage(null);
						GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_ServicePackUnavailableMessage"),
																				StringsManager.GetString(
																					"Update_Service_Update"),
																				MessageBoxButtons.OK,
																				MessageBoxIcon.Warning);
					}

					//发送解压缩事件
					ShowUpdateMessage(null);
				}
				else
				{
					// Shows "*.PGCDDLib" in the not-found text.
					GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("Update_NotFoundServicePackMessage"), "*" + DDLibraryExtension),
															   StringsManager.GetString("Update_Service_Update"),
															   MessageBoxButtons.OK,
															   MessageBoxIcon.Warning);
				}
			}
			catch (Exception ex)
			{
				ShowUpdateMessage(null);
				GlobalPopupManager.ShowMessagePopup(ex.Message,
														  "Exception",
														  MessageBoxButtons.OK,
														  MessageBoxIcon.Information);
				LogHelper.WriteFatal(typeof(UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));
			}
        }

		//升级langauge
        public static void UpdateLanguage(string SoureServicePack)
        {
            try
            {
                // Same null and missing-file handling as in Update.
                if (SoureServicePack != string.Empty && File.Exists(SoureServicePack))
                {
                    //发送解压缩事件
                    ShowUpdateMessage(StringsManager.GetString("Update_ExtractingMessage"));
                    Application.DoEvents();

                    //解压到临时目录
                    if (Directory.Exists((FilePath.ExtractPath)))
                    {
                        Directory.Delete(FilePath.ExtractPath, true);
                    }
                    string packageGuid = Guid.NewGuid().ToString();
                    string extractPath =
                        string.Format("{0}\\{1}",
                            FilePath.ExtractPath, packageGuid);

                    string localServicePack = SoureServicePack;
                    LogHelper.WriteInfo(typeof(UpdateHelper), "LocalServicePack:" + localServicePack);
                    ZipHelper zipHelper = new ZipHelper();

                    bool isSuccess = zipHelper.Extract(localServicePack, "ZIP_PASSWORD_PLACEHOLDER", extractPath);

                    // Unlike the other two entry points, the empty message is sent before messages
                    // are pumped.
                    ShowUpdateMessage(string.Empty);
                    Application.DoEvents();

                    //解压成功，则执行升级程序
                    if (isSuccess)
                    {
                        if (SoureServicePack.IndexOf(FilePath.UDiskName) != -1)
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Usb");
                        }
                        else
                        {
                            LogHelper.WriteInfo(typeof(UpdateHelper), "Local: Update By Network");
                        }
                        // The language updater gets no package path; it only gets the local
                        // application, user data and theme.
                        DoUpdateLanguages(extractPath);
                        // Same two-second block as in the DD library update.
                        Thread.Sleep(2000);
                    }
                    else
                    {
                        ShowUpdateMessage(null);
                        GlobalPopupManager.ShowMessagePopup(StringsManager.GetString("Update_ServicePackUnavailableMessage"),
                                                                                StringsManager.GetString(
                                                                                    "Update_Service_Update"),
                                                                                MessageBoxButtons.OK,
                                                                                MessageBoxIcon.Warning);
                    }

                    //发送解压缩事件
                    ShowUpdateMessage(null);
                }
                else
                {
                    // Shows "*.VALDENORLangPack" in the not-found text.
                    GlobalPopupManager.ShowMessagePopup(String.Format(StringsManager.GetString("Update_NotFoundServicePackMessage"), "*" + LanguagePackExtension),
                                                               StringsManager.GetString("Update_Service_Update"),
                                                               MessageBoxButtons.OK,
                                                               MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                ShowUpdateMessage(null);
                GlobalPopupManager.ShowMessagePopup(ex.Message,
                                                          "Exception",
                                                          MessageBoxButtons.OK,
                                                          MessageBoxIcon.Information);
                LogHelper.WriteFatal(typeof(UpdateHelper), string.Format("{0}\r\n{1}\r\n", ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 升级
        /// </summary>
        /// <param name="servicePath">升级程序路径</param>
        public static void DoUpdate(string servicePath, UpdateType updateType, bool NeedComfirm, bool ShowResult)
        {
            //升级程序
            string fileName = String.Format("{0}\\App.Updater.exe", servicePath);

            // A missing updater is skipped silently; the caller's flow still goes on to clear the
            // message.
            if (File.Exists(fileName))
            {
                List<string> argsList = new List<string>();
                argsList.Add(string.Format("ServicePath={0}", servicePath));
                // RootPath and ApplicationVersion describe the installation being updated.
                argsList.Add(string.Format("RootPath={0}", FilePath.Root));
                argsList.Add(string.Format("ApplicationVersion={0}", Settings.VALDENORHost.AppVersion));
                // Always passes the fixed value 1.
                argsList.Add(string.Format("CDPModuleResetType={0}", 1));
                // Reads the firmware version from IPM.Entity while the arguments are built, so
                // that object must be available at this point.
                argsList.Add(string.Format("CDPModuleFWVersion={0}", IPM.Entity.SWVersion));
                argsList.Add(ShowResult ? "ShowResult=True" : "ShowResult=False");
                argsList.Add(NeedComfirm ? "NeedComfirm=True" : "NeedComfirm=False");
                argsList.Add(string.Format("UpdateType={0}", updateType.ToString()));

                // All pairs become one double-quoted argument, for example
                // "ServicePath=X\g;RootPath=R;...;UpdateType=USB", so paths that contain spaces do
                // not split it. The updater reads the pairs by splitting on ';'.
                string startArg = string.Format("\"{0}\"", string.Join(";", argsList.ToArray()));

                // The updater runs as its own process, and this application keeps running
                // alongside it.
                Process.Start(fileName, startArg);
            }
        }

		//执行升级的方法
        public static void DoUpdateDDLibrary(string servicePath, string ddLibraryPackagePath)
		{
			//启动升级程序
			string fileName = servicePath + DDLibraryUpdaterAppPath;

			if (File.Exists(fileName))
			{
				// Tells the updater which executable it is updating; the path is built from
				// Utility.StartupPath.
				string localAppFilePath = string.Format("{0}\\VALDENOR.exe", Utility.StartupPath);
				List<String> argsList = new List<String>();
				argsList.Add(string.Format("LocalAppFilePath={0}", localAppFilePath));
				argsList.Add(string.Format("DDLibraryPackagePath={0}", ddLibraryPackagePath));
				// The current theme name is passed so the updater can use the same theme.
				argsList.Add(string.Format("ThemeOption={0}", ThemeResourceManager.CurrentThemeName));
				argsList.Add(string.Format("UserDataPath={0}", VALDENOR.Core.FilePath.UserData));
				string startArg = string.Format("\"{0}\"", string.Join(";", argsList.ToArray()));
				// Started without waiting, in the same way as DoUpdate.
				Process.Start(fileName, startArg);
			}
		}

		//执行languagepack升级的方法
        public static void DoUpdateLanguages(string servicePath)
        {
            //启动升级程序
            string fileName = servicePath + LanguageUpdaterAppPath;
            // The path is logged before the existence check, so the log shows it even when the
            // updater is missing.
            LogHelper.WriteDebug(typeof(UpdateHelper), string.Format("Update FilePath is {0}", fileName));

            if (File.Exists(fileName))
            {
                // Uses the same local executable path and argument format as DoUpdateDDLibrary,
                // without the package path.
                string localAppFilePath = string.Format("{0}\\VALDENOR.exe", Utility.StartupPath);
                List<String> argsList = new List<String>();
                argsList.Add(string.Format("LocalAppFilePath={0}", localAppFilePath));
                argsList.Add(string.Format("UserDataPath={0}", VALDENOR.Core.FilePath.UserData));
                argsList.Add(string.Format("ThemeOption={0}", ThemeResourceManager.CurrentThemeName));
                string startArg = string.Format("\"{0}\"", string.Join(";", argsList.ToArray()));
                // Logs the exact command line before the updater starts, which helps trace what
                // the updater received.
                LogHelper.WriteDebug(typeof(UpdateHelper), string.Format("DoUpdateLanguage will execute App {0} with args:{1}", fileName, startArg));
                Process.Start(fileName, startArg);
            }
        }
        #endregion
    }
}
