using System;
using System.Reflection;
using Microsoft.Win32;
using Tool.MainBoardCheck.SCommandsCollection;
using Xunit;

namespace VALDENOR.Tests
{
    public class MainBoardCheckTests
    {
        [Fact]
        public void FramCheckWritesAndReadsBackThroughTheBoard()
        {
            Assert.Equal("OK", SCPICommand.CommandTest("255:W:TFRAM"));
        }

        [Fact]
        public void AnUnknownCheckAnswersNotAvailableAndABadLineError()
        {
            Assert.Equal("N/A", SCPICommand.CommandTest("255:W:NOPE"));
            Assert.Equal("ERROR", SCPICommand.CommandTest("TFRAM"));
        }

        [Fact]
        public void ToolButtonSetsTheToolToStartAtBoot()
        {
            using (Tool.MainBoardCheck.Main form = new Tool.MainBoardCheck.Main())
            {
                typeof(Tool.MainBoardCheck.Main).GetMethod("btnTool_Tapped", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { form, EventArgs.Empty });
            }
            using (RegistryKey init = Registry.LocalMachine.OpenSubKey("init"))
                Assert.EndsWith("Tool.MBoardCheck.exe", (string)init.GetValue("Launch51"));
        }
    }
}
