/*
 * Builds the full state of one update run from an argument string, an optional Update.ini in the
 * service folder and the boot slot data. The constructor reads keys from the arguments and loads
 * UpdateOptions from Update.ini if that file is present. Four argument keys then override those
 * options, and only after that is VersionHelper asked for versions with the final match flags. The
 * constructor also writes the local versions into static ServiceVersionInfo fields that
 * UpdateInfomationNew reads. It derives the current and target application folders from the
 * current and backup boot slots.
 */
using System;
using System.Windows.Forms;
using SelreFen.IO.Profile;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Forms;
using System.Resources;
using SelreFen.JSON;
using System.IO;
namespace App.Updater
{
    /// <summary>
    /// A plain holder of three language strings with no logic of its own; UpdateOptions carries one
    /// through its LanguageOption property.
    /// </summary>
    public class LanguageOption
    {
        string _Language;
        public string Language
        {
            get { return _Language; }
            set { _Language = value; }
        }
        string _LanguageAppend;
        public string LanguageAppend
        {
            get { return _LanguageAppend; }
            set { _LanguageAppend = value; }
        }
        private string _LanguageOrder;

        public string LanguageOrder
        {
            get { return _LanguageOrder; }
            set { _LanguageOrder = value; }
        }
        public LanguageOption()
        {
        }
    }
    /// <summary>
    /// Because this is a struct, each assignment copies it, so result fields set on one copy are
    /// not seen through another.
    /// </summary>
    public struct UpdateInfo
    {
        /// <summary>
        /// 更新服务端参数
        /// </summary>
        public string Args;
        /// <summary>
        /// 更新包根目录
        /// </summary>
        public string RootPath;
        /// <summary>
        /// 更新服务所在目录
        /// </summary>
        public string ServicePath;
        /// <summary>
        /// 机器当前的APP版本
        /// </summary>
        public ServiceVersionInfo VersionInfo;
        ///<summary>
        ///VALDENOR8000前台更新类型
        ///</summary>
        public string UpdateType;
        /// <summary>
        /// 重启仪器
        /// </summary>
        public string RebootHardware;
        /// <summary>
        /// 更新选项
        /// </summary>
        public UpdateOptions Options;
        /// <summary>
        /// 更新包system目录
        /// </summary>
        public string AppSystemPath;
        /// <summary>
        /// 更新包userdata目录
        /// </summary>
        public string AppUserDataPath;
        /// <summary>
        /// 应用程序在磁盘的当前目录
        /// </summary>
        public string ApplicationStartup;
        /// <summary>
        /// 更新程序在磁盘的目录
        /// </summary>
        public string TargetApplicationStartup;
        /// <summary>
        /// 更新包路径中CDP模块固件全名（含文件名）
        /// </summary>
        public string FullFileNameFirmwareCDPMoule;
        public int CDPModuleResetType;
        /// <summary>
        /// APP升级结果
        /// </summary>
        public UpdateResult AppUpdateResult;
        /// <summary>
        /// CDPModule升级结果
        /// </summary>
        public UpdateResult CDPModuleUpdateResult;
        /// <summary>
        /// Update.ini解析时出现的错误信息
        /// </summary>
        public string Message;
        public UpdateInfo(string args)
        {
            Args = args;
            Options = new UpdateOptions();
            RootPath = iProfile.GetValueFrom(args, "RootPath");
            ServicePath = iProfile.GetValueFrom(args, "ServicePath");
            // These fields are static, so they are shared across all UpdateInfo values, and
            // UpdateInfomationNew reads them later to show the instrument's versions.
            ServiceVersionInfo.LocalAppVersion = iProfile.GetValueFrom(args, "ApplicationVersion");
            ServiceVersionInfo.LocalCDPModuleVersion = iProfile.GetValueFrom(args, "CDPModuleFWVersion");
            CDPModuleResetType = 1;//默认使用手动复位

            // int.Parse sits outside the try below, so a non-numeric CDPModuleResetType value
            // throws FormatException out of the constructor.
            if (!string.IsNullOrEmpty(iProfile.GetValueFrom(args, "CDPModuleResetType")))
                CDPModuleResetType = int.Parse(iProfile.GetValueFrom(args, "CDPModuleResetType"));

            UpdateType = iProfile.GetValueFrom(args, "UpdateType");
            RebootHardware = "True";
            AppUpdateResult = UpdateResult.None;
            CDPModuleUpdateResult = UpdateResult.None;
            Message = string.Empty;

            try
            {
                // If Update.ini is missing, Options keeps the defaults from new UpdateOptions().
                // If reading it throws, the exception text goes to Message and to the log instead
                // of escaping the constructor.
                if (File.Exists(string.Format("{0}\\Update.ini", ServicePath)))
                {
                    FileStream fs = new FileStream(string.Format("{0}\\Update.ini", ServicePath), FileMode.Open);
                    Options = Converter.Deserialize<UpdateOptions>(fs, "_");
                    Log.WriteLine("UpdateInfo", "Update.ini parse success.");
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                Message = ex.Message;
                Log.WriteLine("UpdateInfo", Message);
            }

            //一些外部参数的解析将作为Args的补充，优先级高
            if (!string.IsNullOrEmpty(iProfile.GetValueFrom(args, "ShowResult")))
                Options.ShowResult = !iProfile.GetValueFrom(args, "ShowResult").Equals("False", StringComparison.OrdinalIgnoreCase);
            // Like ShowResult above, each override applies only when its key is present. Any value
            // except False, in any case, means true: "false" gives false, but "0" or "no" gives
            // true. The confirm key is read under the name NeedComfirm.
            if (!string.IsNullOrEmpty(iProfile.GetValueFrom(args, "NeedComfirm")))
                Options.NeedConfirm = !iProfile.GetValueFrom(args, "NeedComfirm").Equals("False", StringComparison.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(iProfile.GetValueFrom(args, "MatchFirmware")))
                Options.MatchFirmware = !iProfile.GetValueFrom(args, "MatchFirmware").Equals("False", StringComparison.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(iProfile.GetValueFrom(args, "MatchHardware")))
                Options.MatchHardware = !iProfile.GetValueFrom(args, "MatchHardware").Equals("False", StringComparison.OrdinalIgnoreCase);
            // This call must follow the overrides, so that the MatchFirmware and MatchHardware
            // values passed in are the final ones.
            VersionInfo = VersionHelper.GetVersions(ServicePath, Options.MatchFirmware, Options.MatchHardware);

            AppSystemPath = string.Format("{0}\\system", RootPath);
            AppUserDataPath = string.Format("{0}\\userdata", RootPath);
            // Each folder is RootPath joined with a slot name read through BootDll. With RootPath
            // R and a backup slot named B, TargetApplicationStartup is R\B, and it is created if
            // absent.
            ApplicationStartup = string.Format("{0}\\{1}", RootPath, BootDll.GetSlotName(BootDll.GetCurrentSlotIndex()));
            TargetApplicationStartup = string.Format("{0}\\{1}", RootPath, BootDll.GetSlotName(BootDll.GetBackupSlotIndex()));
            if (!Directory.Exists(TargetApplicationStartup))
                Directory.CreateDirectory(TargetApplicationStartup);

            FullFileNameFirmwareCDPMoule = string.Empty;
            // The CDP firmware file path is set only when VersionHelper reports a CDP module
            // update; otherwise it stays empty.
            if (VersionInfo.IsCDPModuleUpdate)
                FullFileNameFirmwareCDPMoule = VersionInfo.CDPModuleFilePath;
        }
    }
    class IWareException:Exception
    {
        private int exceptionCode;

        public int ExceptionCode
        {
            get { return exceptionCode; }
            set { exceptionCode = value; }
        }

        /// <summary>
        /// This constructor leaves ExceptionCode at 0.
        /// </summary>
        public IWareException(string message) : base(message)
        {
 
        }
        public IWareException(int code, string message):base(message)
        {
            this.exceptionCode = code;
        }
    }
}
