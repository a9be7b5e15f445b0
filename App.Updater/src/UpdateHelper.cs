/*
 * Runs one update in a fixed order. It starts the update log and stops the running app, then
 * prepares UpdateEntity from updateInfo. Startup-link, device-id, logo, language and file-list
 * changes come next, ahead of the profile, application and CDP module updates. Results are written
 * back into updateInfo, which ShowResult and Reboot then read.
 */
namespace App.Updater
{
    public class UpdateHelper
    {
        public static void Update(UpdateInfo updateInfo)
        {
            Log.Initial(string.Format(@"{0}\{1}", updateInfo.AppUserDataPath, FilePathHelper.UpdateLog));
            Log.WriteLine("Program", "======Update Start!======");
            //首先关闭应用程序，释放文件名柄，
            UpdateEntity.KillApp();
            UpdateEntity.Initialize(updateInfo); 
            UpdateEntity.DeleteStartupLinks();
            UpdateEntity.UpdateDeviceId(updateInfo.Options.VID, updateInfo.Options.PID);
            UpdateEntity.CopyLogo(updateInfo.ServicePath);
            LanguageHelper.UpdateLanguage(updateInfo.Options.LanguageOption, updateInfo.AppUserDataPath);//语言处理
            try
            {
                FileOptionHelper.UpdateFileOptions(updateInfo.AppUserDataPath, updateInfo.Options, updateInfo.ServicePath);
            }
            catch (System.Exception)
            {
                // A file of the package's file list could not be copied: nothing more is applied,
                // and the update is reported failed.
                updateInfo.AppUpdateResult = UpdateResult.Fail;
            }
            // A failed file list skips the profiles, application and CDP module, but temp-log
            // cleanup, the result display and the reboot still run.
            if (updateInfo.AppUpdateResult != UpdateResult.Fail)
            {
                UpdateEntity.UpdateProfiles(updateInfo.AppUserDataPath, updateInfo.Options);
            
                // Overwrites AppUpdateResult, so from here on it holds only UpdateApplication's
                // outcome.
                updateInfo.AppUpdateResult = UpdateEntity.UpdateApplication(updateInfo.Options.FactoryRestore, updateInfo.AppUserDataPath, updateInfo.ApplicationStartup, updateInfo.TargetApplicationStartup,updateInfo.ServicePath);

                updateInfo.CDPModuleUpdateResult = UpdateEntity.UpdateCDPModule(updateInfo);
            }
             UpdateEntity.DeleteTempLog(updateInfo.AppUserDataPath);
            UpdateEntity.ShowResult(updateInfo);
              Log.WriteLine("Program", "======Update Completed!======");
            UpdateEntity.Reboot(updateInfo);

        }

    }
}
