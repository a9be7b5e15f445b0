using VALDENOR.UI;
using Xunit;

namespace VALDENOR.Tests {
    public class StartingUpFormTests {
        [Fact]
        public void StandByHoldsTheStartAndWaitingReleasesIt() {
            StartingUpForm.StartintUpClosedEvent.Set();
            StartingUpForm.Entity.Style = StartupStyle.StandBy;
            Assert.False(StartingUpForm.StartintUpClosedEvent.WaitOne(0));
            StartingUpForm.Entity.Style = StartupStyle.Waiting;
            Assert.True(StartingUpForm.StartintUpClosedEvent.WaitOne(0));
        }
    }
}
