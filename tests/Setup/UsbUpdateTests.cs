using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using VALDENOR.Core;
using VALDENOR.UI.Setup.Service.Update;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// Update from USB Disk (UpdateSettingsForm opens UpdateForm in USB mode) with a disk plugged in: the
    /// coredll stand-in reports one while the folder \USB HD stands for it. Runs under Xvfb.
    /// </summary>
    public class UsbUpdateTests
    {
        [Fact]
        public void PackageOnThePluggedInDiskIsFoundAndUnpackedForTheUpdater()
        {
            Directory.CreateDirectory(FilePath.UDisk);
            try
            {
                // A service package: a zip with the password the program opens it with.
                using (ZipOutputStream output = new ZipOutputStream(File.Create(FilePath.UDisk + "\\VALDENOR_9.9.9.pgcupdate")))
                {
                    output.Password = "ZIP_PASSWORD_PLACEHOLDER";
                    output.PutNextEntry(new ZipEntry("Application/VALDENOR.exe"));
                    output.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
                using (UpdateForm form = new UpdateForm(UpdateMode.UDisk, string.Empty))
                {
                    form.Show();
                    string unpacked = null;
                    for (int i = 0; i < 300 && unpacked == null; i++)
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                        if (Directory.Exists(FilePath.ExtractPath))
                            unpacked = Directory.GetFiles(FilePath.ExtractPath, "VALDENOR.exe", SearchOption.AllDirectories).FirstOrDefault();
                    }
                    Assert.NotNull(unpacked);
                    Thread.Sleep(500);
                    Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(unpacked));
                }
            }
            finally
            {
                Directory.Delete(FilePath.UDisk, true);
            }
        }
    }
}
