/*
 * Checks FactoryReset.Reset. With the flag set, it deletes the config files on its list,
 * LeakTest.config among them, and leaves the others alone. It then clears the flag, so a second
 * call deletes nothing. Both files are removed in finally whatever the outcome.
 */
using System.IO;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using Xunit;

namespace VALDENOR.Tests {
    public class FactoryResetTests {
        [Fact]
        public void ResetDeletesTheListedConfigFilesOnceAndClearsItsFlag() {
            Directory.CreateDirectory(FilePath.Profiles_Config);
            string listed = FilePath.Profiles_Config + "\\LeakTest.config";
            string kept = FilePath.Profiles_Config + "\\NotListed.config";
            File.WriteAllText(listed, "[LeakTest]");
            File.WriteAllText(kept, "[Other]");
            try {
                FactoryResetConfig.FactoryReset = true;
                FactoryReset.FactoryReset.Reset();
                Assert.False(File.Exists(listed));
                Assert.True(File.Exists(kept));
                // Reset itself clears the flag.
                Assert.False(FactoryResetConfig.FactoryReset);

                File.WriteAllText(listed, "[LeakTest]");
                // The flag is now false, so the recreated file survives.
                FactoryReset.FactoryReset.Reset();
                Assert.True(File.Exists(listed));
            } finally {
                File.Delete(listed);
                File.Delete(kept);
            }
        }
    }
}
