/*
 * Checks the screen saver's form against the 64-byte shared memory block the main program fills:
 * byte 0 holds the text length and the next bytes hold UTF-8 text of the form value,unit. The
 * first test fills the block before creating the form and reads the label texts; the second starts
 * with an empty block, shows the form, then writes a reading and counts lit screen pixels to see
 * it drawn. The third starts the saver as a process and signals the system-wide user activity
 * event, which must make it exit with code 0.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using SelreFen.OS;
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
            // For "12.345,kPa" the text is 10 bytes, so data[0] is 10, the text fills bytes 1 to
            // 10 and the rest stays zero.
            data[0] = (byte)text.Length;
            text.CopyTo(data, 1);
            // The mapping is created under the name the form opens and filled before the form is
            // constructed, since the labels are checked right after construction.
            using (MemoryMappedFile file = new MemoryMappedFile(global::App.ScreenSaver.MainForm.ScreenSaverMemoryMappedFileName, 64))
            using (MemoryMappedWriter writer = new MemoryMappedWriter(file, 0, 64))
            {
                writer.Write(data);
                using (Form form = new global::App.ScreenSaver.MainForm())
                {
                    Assert.Equal("12.345", form.Controls["lblValue"].Text);
                    Assert.Equal("kPa", form.Controls["lblUnit"].Text);
                    // Its thread would wait on user activity past the end of the run.
                    typeof(global::App.ScreenSaver.MainForm).GetField("hEventUserActive", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, IntPtr.Zero);
                }
            }
        }

        /// <summary>
        /// Same layout as above; a text longer than 63 bytes would make CopyTo throw.
        /// </summary>
        static byte[] Shared(string reading)
        {
            byte[] text = Encoding.UTF8.GetBytes(reading);
            byte[] data = new byte[64];
            data[0] = (byte)text.Length;
            text.CopyTo(data, 1);
            return data;
        }

        /// <summary> The lit pixels of the control on the screen. </summary>
        static int LitPixels(Control control)
        {
            // Screen coordinates of the client area; the capture reads what is actually on the
            // screen, so the form must be shown and uncovered.
            Rectangle at = control.RectangleToScreen(control.ClientRectangle);
            using (Bitmap shot = new Bitmap(at.Width, at.Height))
            {
                using (Graphics g = Graphics.FromImage(shot))
                    g.CopyFromScreen(at.Location, Point.Empty, at.Size);
                int lit = 0;
                for (int x = 0; x < shot.Width; x++)
                    for (int y = 0; y < shot.Height; y++)
                        if (shot.GetPixel(x, y).GetBrightness() > 0.5f) lit++;
                return lit;
            }
        }

        static void Pump(int ms)
        {
            // Processes window messages, including timer ticks and painting, for the given time,
            // checking every 20 ms.
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
        }

        [Fact]
        public void AReadingSharedAfterTheStartShowsWithinTheTimersPeriod()
        {
            using (MemoryMappedFile file = new MemoryMappedFile(global::App.ScreenSaver.MainForm.ScreenSaverMemoryMappedFileName, 64))
            using (MemoryMappedWriter writer = new MemoryMappedWriter(file, 0, 64))
            {
                // A zero length byte gives the form no reading to show.
                writer.Write(new byte[64]);
                using (Form form = new global::App.ScreenSaver.MainForm())
                {
                    form.Show();
                    // 1.5 s lets the form paint its empty state before the baseline count.
                    Pump(1500);
                    Control value = form.Controls["lblValue"];
                    int dashes = LitPixels(value);
                    writer.Write(Shared("123.45,kPa"));
                    Pump(1200);
                    // Digits light far more pixels than the dashes, so over three times the
                    // baseline shows the reading was drawn within the 1.2 s pumped.
                    Assert.True(LitPixels(value) > 3 * dashes);
                    typeof(global::App.ScreenSaver.MainForm).GetField("hEventUserActive", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, IntPtr.Zero);
                }
            }
        }

        [Fact]
        public void ClosesWhenThePowerManagerSignalsUserActivity()
        {
            string dir = Path.Combine(Path.GetTempPath(), "saver-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + typeof(global::App.ScreenSaver.MainForm).Assembly.Location + "\"");
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            // On the device the power manager sets this event (of the whole system) when the user touches the screen.
            IntPtr active = Native.OpenEvent(Native.EVENT_ALL_ACCESS, false, "PowerManager/UserActivity_Active");
            using (Process saver = Process.Start(psi))
            {
                // Still running after 5 s shows the saver waits instead of exiting at once.
                Assert.False(saver.WaitForExit(5000));
                Native.SetEvent(active);
                Assert.True(saver.WaitForExit(20000));
                Assert.Equal(0, saver.ExitCode);
            }
            // The power manager's watch in this process keeps the event: the next saver starts with the user idle.
            Native.ResetEvent(active);
            Native.CloseHandle(active);
            Directory.Delete(dir, true);
        }
    }
}
