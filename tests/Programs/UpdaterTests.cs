/*
 * Runs the updater on package folders laid out in temporary working folders and checks the boot
 * slots it leaves. A good package is copied into the backup slot boot_b, and boot.data then marks
 * slot B active and slot A not; a failed copy or a damaged package must leave slot A active. The
 * updater runs either as a separate mono process with its argument string, or in-process by
 * invoking its private Main on a background thread with the current directory set to the working
 * folder. OpenForm and Tap find the updater's forms and press their buttons on the forms' own
 * thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using VALDENOR.UI.Components.PopupForms;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    public class UpdaterTests
    {
        /// <summary>A working folder whose slot A is active, with a package (folder pkg) whose application is "new".</summary>
        static string LayOutPackage(out string root)
        {
            // root is FlashDisk/VALDENOR under dir; boot.data lists two slots with prefix boot_,
            // the first active, and only boot_a exists so far.
            string dir = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
            root = Path.Combine(dir, "FlashDisk", "VALDENOR");
            Directory.CreateDirectory(Path.Combine(root, "boot_a"));
            Directory.CreateDirectory(Path.Combine(dir, "pkg", "Application"));
            File.WriteAllText(Path.Combine(root, "boot.dll"), "");
            File.WriteAllText(Path.Combine(root, "boot.data"), "{\"slotprefix\":\"boot_\",\"slots\":[{\"active\":\"True\"},{\"active\":\"False\"}]}");
            File.WriteAllText(Path.Combine(dir, "pkg", "Application", "VALDENOR.exe"), "new");
            return dir;
        }

        /// <summary>Runs the updater on the package in dir as the program starts it, and waits for it to end well.</summary>
        static void RunUpdater(string dir)
        {
            // Both paths in the argument are relative, so the working folder set below decides
            // where they point.
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("\"{0}\" \"ServicePath=pkg;RootPath=FlashDisk\\VALDENOR;ShowResult=False;NeedComfirm=False\"",
                typeof(global::App.Updater.UpdateEntity).Assembly.Location));
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            using (Process updater = Process.Start(psi))
            {
                // Exit code 0 is asserted even in the tests where the update fails; those check
                // boot.data instead.
                Assert.True(updater.WaitForExit(60000));
                Assert.Equal(0, updater.ExitCode);
            }
        }

        [Fact]
        public void AppliesAPackageToTheBackupSlotAndBootsFromIt()
        {
            string root;
            string dir = LayOutPackage(out root);
            RunUpdater(dir);
            Assert.Equal("new", File.ReadAllText(Path.Combine(root, "boot_b", "VALDENOR.exe")));
            JArray slots = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(root, "boot.data")))["slots"];
            // slots[0] is slot A and slots[1] slot B; after the update only B is active.
            Assert.Equal("False", (string)slots[0]["active"]);
            Assert.Equal("True", (string)slots[1]["active"]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AFileOfThePackagesListThatCannotBeCopiedFailsTheUpdate()
        {
            string root;
            string dir = LayOutPackage(out root);
            // The folder of the file list's target is taken by a file, so its copy fails.
            Directory.CreateDirectory(Path.Combine(root, "userdata"));
            // userdata/extra is a file, so no folder of that name can be made for extra.txt.
            File.WriteAllText(Path.Combine(root, "userdata", "extra"), "");
            File.WriteAllText(Path.Combine(dir, "pkg", "extra.txt"), "extra");
            // Update.ini lists one file to copy as source;target, both relative to the working
            // folder, with its Mode.
            File.WriteAllText(Path.Combine(dir, "pkg", "Update.ini"), "{\"FileOptions\":[{\"Path\":\"pkg\\\\extra.txt;FlashDisk\\\\VALDENOR\\\\userdata\\\\extra\\\\extra.txt\",\"Mode\":1}]}");
            RunUpdater(dir);
            // Not reported done: the device boots on from the slot it has.
            JArray slots = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(root, "boot.data")))["slots"];
            Assert.Equal("True", (string)slots[0]["active"]);
            Assert.Equal("False", (string)slots[1]["active"]);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void AnApplicationFileThatCannotBeCopiedFailsTheUpdate()
        {
            string root;
            string dir = LayOutPackage(out root);
            Directory.CreateDirectory(Path.Combine(root, "boot_b"));
            // The updater runs in this process because the lock below is held by this process; the
            // current directory is set because its paths are relative.
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                // The application in the backup slot is locked while the updater runs, so its copy fails.
                using (new FileStream(Path.Combine(root, "boot_b", "VALDENOR.exe"), FileMode.Create, FileAccess.ReadWrite, FileShare.None))
                {
                    MethodInfo main = typeof(global::App.Updater.UpdateEntity).Assembly.GetType("App.Updater.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                    // Background, so a hanging updater can't keep the test host alive; Join waits
                    // up to 60 seconds while the lock is still held.
                    Thread updater = new Thread(() => main.Invoke(null, new object[] { new[] { "ServicePath=pkg;RootPath=FlashDisk\\VALDENOR;ShowResult=False;NeedComfirm=False" } }));
                    updater.IsBackground = true;
                    updater.Start();
                    Assert.True(updater.Join(60000));
                }
                // Not reported done: the device boots on from the slot it has.
                JArray slots = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(root, "boot.data")))["slots"];
                Assert.Equal("True", (string)slots[0]["active"]);
                Assert.Equal("False", (string)slots[1]["active"]);
                Directory.Delete(dir, true);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        /// <summary>
        /// Polls Application.OpenForms every 20 ms, up to 500 times (about 10 seconds), and returns
        /// the first form of type T, or null if none opened.
        /// </summary>
        static T OpenForm<T>() where T : Form
        {
            for (int i = 0; i < 500; i++)
            {
                foreach (Form form in Application.OpenForms)
                    if (form is T) return (T)form;
                Thread.Sleep(20);
            }
            return null;
        }

        /// <summary>A touch on the form's button, as the touch panel reports it.</summary>
        static void Tap(Form form, string button)
        {
            // The button field is private and found by name; its OnTap runs through form.Invoke on
            // the thread that owns the form, which here is the updater's thread.
            object control = form.GetType().GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            form.Invoke((MethodInvoker)delegate {
                typeof(ucIconButton).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { new GestureEventArgs(20, 20) });
            });
        }

        [Fact]
        public void RecoveryReportsADamagedPackageAndAppliesNothing()
        {
            string dir = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
            string root = Path.Combine(dir, "FlashDisk", "VALDENOR");
            Directory.CreateDirectory(Path.Combine(root, "boot_a"));
            File.WriteAllText(Path.Combine(root, "boot.dll"), "");
            string bootData = "{\"slotprefix\":\"boot_\",\"slots\":[{\"active\":\"True\"},{\"active\":\"False\"}]}";
            File.WriteAllText(Path.Combine(root, "boot.data"), bootData);
            // A service package (zip, with the password the updater opens it with) whose copy was cut short.
            MemoryStream zip = new MemoryStream();
            using (ZipOutputStream output = new ZipOutputStream(zip))
            {
                output.Password = "<package-password>";
                output.PutNextEntry(new ZipEntry("Application/VALDENOR.exe") { AESKeySize = 256 });
                output.Write(new byte[4096], 0, 4096);
            }
            byte[] bytes = zip.ToArray();
            // Halving the zip's bytes cuts off its end, so the entry can't be read in full.
            Array.Resize(ref bytes, bytes.Length / 2);
            // Written to the start-up folder and removed in finally.
            string package = Path.Combine(SelreFen.OS.Utility.StartupPath, "service.pgcupdate");
            File.WriteAllBytes(package, bytes);

            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = dir;
            try
            {
                // Started without arguments, the updater recovers from the package beside it.
                MethodInfo main = typeof(global::App.Updater.UpdateEntity).Assembly.GetType("App.Updater.Program").GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
                Thread updater = new Thread(() => main.Invoke(null, new object[] { new string[0] }));
                updater.IsBackground = true;
                updater.Start();
                // OK on the tip form is what lets the updater go on to the popup checked next.
                Tap(OpenForm<global::App.Updater.RecoveryTipForm>(), "btnOK");

                IMessagePopup popup = OpenForm<IMessagePopup>();
                Assert.NotNull(popup);
                // The popup's private _message is compared with the updater's own resource string,
                // not a literal.
                Assert.Equal(global::App.Updater.Resources.GetString("Update_ServicePackUnavailableMessage"),
                    typeof(IMessagePopup).GetField("_message", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(popup));
                Tap(popup, "btnOK");
                Assert.True(updater.Join(10000));
                // No boot_b and an unchanged boot.data show nothing was applied.
                Assert.False(Directory.Exists(Path.Combine(root, "boot_b")));
                Assert.Equal(bootData, File.ReadAllText(Path.Combine(root, "boot.data")));
                Directory.Delete(dir, true);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                File.Delete(package);
            }
        }
    }
}
