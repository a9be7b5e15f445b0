/*
 * Builds a password-protected, AES-256 zip with SharpZipLib and checks ZipHelper.Extract three
 * ways: full extraction with the right password, a false result rather than an exception with a
 * wrong one, and extraction limited to one folder.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SelreFen.IO.Zip;
using Xunit;

namespace VALDENOR.Tests {
    public class ZipHelperTests {
        [Fact]
        public void ExtractUnpacksAPasswordPackageOrOnlyTheNamedFolder() {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string zip = Path.Combine(dir, "pack.zip");
            // Disposing the output stream finishes the archive before Extract reads it.
            using (ZipOutputStream output = new ZipOutputStream(File.Create(zip))) {
                output.Password = "secret";
                foreach (string name in new[] { "app.ddlibraryupdater/App.exe", "lib/dd.bin" }) {
                    output.PutNextEntry(new ZipEntry(name) { AESKeySize = 256 });
                    output.Write(new byte[] { 1, 2, 3 }, 0, 3);
                }
            }
            ZipHelper helper = new ZipHelper();
            Assert.True(helper.Extract(zip, "secret", Path.Combine(dir, "all")));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(dir, "all", "lib", "dd.bin")));
            // A wrong password gives false. The test does not look at what the "bad" folder holds.
            Assert.False(helper.Extract(zip, "wrong", Path.Combine(dir, "bad")));

            // The folder filter uses backslashes with leading and trailing separators, while the
            // entries use forward slashes. It still matches, and the folder name stays in the
            // output path while "lib" is skipped.
            Assert.True(helper.Extract(zip, "secret", Path.Combine(dir, "one"), "\\app.ddlibraryupdater\\"));
            Assert.True(File.Exists(Path.Combine(dir, "one", "app.ddlibraryupdater", "App.exe")));
            Assert.False(Directory.Exists(Path.Combine(dir, "one", "lib")));
        }
    }
}
