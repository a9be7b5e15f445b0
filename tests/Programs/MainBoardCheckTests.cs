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
    }
}
