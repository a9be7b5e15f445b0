using SelreFen.OS.IPC;
using Tools.ScreenCheck;
using Xunit;

namespace VALDENOR.Tests
{
    public class ScreenCheckTests
    {
        [Fact]
        public void PublishesEachCheckResultToSharedMemoryAndItsButton()
        {
            using (MainForm menu = new MainForm())
            using (MemoryMappedFile file = new MemoryMappedFile("APC_Screen_Audio_Check_Memory", 9))
            using (MemoryMappedReader reader = new MemoryMappedReader(file, 0, 9))
            {
                menu.WriterTestStatus((int)MenuIndex.AudioTest, true);
                menu.WriterTestStatus((int)MenuIndex.LightTest, false);
                byte[] status = reader.Read();
                Assert.Equal(new byte[] { 0, 0, 1, 2, 0, 0, 0, 0, 0 }, status);
                Assert.Equal("Audio(PASS)", menu.Controls["btnAudio"].Text);
                Assert.Equal("Light(Fail)", menu.Controls["btnLight"].Text);
            }
        }
    }
}
