/*
 * Checks that LogHelper appends error lines to FlashDisk/VALDENOR/userdata/Log/log.txt, under the
 * working folder, only between Start and Stop. Each run writes fresh GUID texts, so the test can
 * find its own lines among any already in the file.
 */
using System;
using System.IO;
using SelreFen.IO.Log;
using Xunit;

namespace VALDENOR.Tests {
    public class LogHelperTests {
        [Fact]
        public void LinesGoToLogTxtOnlyWhileStarted() {
            string file = Path.Combine(Path.Combine(Path.Combine(Path.Combine("FlashDisk", "VALDENOR"), "userdata"), "Log"), "log.txt");
            string running = Guid.NewGuid().ToString("N"), stopped = Guid.NewGuid().ToString("N");
            LogHelper.Start();
            Assert.True(LogHelper.Run);
            LogHelper.WriteError(typeof(LogHelperTests), running);
            LogHelper.Stop();
            LogHelper.WriteError(typeof(LogHelperTests), stopped);
            string text = File.ReadAllText(file);
            // A logged line holds the level tag, the full type name, a dash and then the text.
            Assert.Contains("[ERROR] VALDENOR.Tests.LogHelperTests - " + running, text);
            Assert.DoesNotContain(stopped, text);
        }
    }
}
