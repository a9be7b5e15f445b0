using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace VALDENOR.Tests
{
    public class UpdaterTests
    {
        [Fact]
        public void AppliesAPackageToTheBackupSlotAndBootsFromIt()
        {
            string dir = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
            string root = Path.Combine(dir, "FlashDisk", "VALDENOR");
            Directory.CreateDirectory(Path.Combine(root, "boot_a"));
            Directory.CreateDirectory(Path.Combine(dir, "pkg", "Application"));
            File.WriteAllText(Path.Combine(root, "boot.dll"), "");
            File.WriteAllText(Path.Combine(root, "boot.data"), "{\"slotprefix\":\"boot_\",\"slots\":[{\"active\":\"True\"},{\"active\":\"False\"}]}");
            File.WriteAllText(Path.Combine(dir, "pkg", "Application", "VALDENOR.exe"), "new");
            Registry.LocalMachine.CreateSubKey(@"init\BootVars").Close();

            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"ServicePath=pkg;RootPath=FlashDisk\\VALDENOR;ShowResult=False;NeedComfirm=False\"",
                typeof(global::App.Updater.UpdateEntity).Assembly.Location));
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            using (Process updater = Process.Start(psi))
            {
                Assert.True(updater.WaitForExit(60000));
                Assert.Equal(0, updater.ExitCode);
            }
            Assert.Equal("new", File.ReadAllText(Path.Combine(root, "boot_b", "VALDENOR.exe")));
            JArray slots = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(root, "boot.data")))["slots"];
            Assert.Equal("False", (string)slots[0]["active"]);
            Assert.Equal("True", (string)slots[1]["active"]);
            Directory.Delete(dir, true);
        }
    }
}
