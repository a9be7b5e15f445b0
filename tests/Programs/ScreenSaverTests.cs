using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SelreFen.OS.IPC;
using Xunit;

namespace VALDENOR.Tests
{
    public class ScreenSaverTests
    {
        [Fact]
        public void ShowsTheReadingAndUnitTheMainProgramShares()
        {
            byte[] text = Encoding.UTF8.GetBytes("12.345,kPa");
            byte[] data = new byte[64];
            data[0] = (byte)text.Length;
            text.CopyTo(data, 1);
            using (MemoryMappedFile file = new MemoryMappedFile(global::App.ScreenSaver.MainForm.ScreenSaverMemoryMappedFileName, 64))
            using (MemoryMappedWriter writer = new MemoryMappedWriter(file, 0, 64))
            {
                writer.Write(data);
                using (Form form = new global::App.ScreenSaver.MainForm())
                {
                    Assert.Equal("12.345", form.Controls["lblValue"].Text);
                    Assert.Equal("kPa", form.Controls["lblUnit"].Text);
                    // Its thread would wait on user activity past the end of the run (the event stand-in is this process's own).
                    typeof(global::App.ScreenSaver.MainForm).GetField("hEventUserActive", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, IntPtr.Zero);
                }
            }
        }
    }
}
