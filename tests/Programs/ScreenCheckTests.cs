/*
 * Checks the screen-test menu and its check forms: results go both to a 9-byte shared-memory block
 * and to the captions of the menu buttons, and a verdict or a close brings the menu back on
 * screen. The on-screen tests show the menu, open a check by invoking its private tap handler by
 * reflection, pump the message loop so the forms paint, and sample real screen pixels. Others
 * drive the backlight, the USB memory check and the key check directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SelreFen.OS.IPC;
using VALDENOR.Core.Platform;
using Tools.ScreenCheck;
using VALDENOR.Core;
using VALDENOR.Windows.Controls;
using VALDENOR.Windows.Helper;
using Xunit;

namespace VALDENOR.Tests
{
    public class ScreenCheckTests
    {
        [Fact]
        public void PublishesEachCheckResultToSharedMemoryAndItsButton()
        {
            // The reader maps the same named 9-byte block the menu writes to.
            using (MainForm menu = new MainForm())
            using (MemoryMappedFile file = new MemoryMappedFile("APC_Screen_Audio_Check_Memory", 9))
            using (MemoryMappedReader reader = new MemoryMappedReader(file, 0, 9))
            {
                menu.WriterTestStatus((int)MenuIndex.AudioTest, true);
                menu.WriterTestStatus((int)MenuIndex.LightTest, false);
                byte[] status = reader.Read();
                // Expects a pass written as 1 and a fail as 2, every unwritten byte still 0; the
                // captions show PASS and Fail.
                Assert.Equal(new byte[] { 0, 0, 1, 2, 0, 0, 0, 0, 0 }, status);
                Assert.Equal("Audio(PASS)", menu.Controls["btnAudio"].Text);
                Assert.Equal("Light(Fail)", menu.Controls["btnLight"].Text);
            }
        }

        /// <summary>
        /// Runs the message loop for about ms milliseconds in 20 ms steps, so shown forms are
        /// painted before the screen is sampled.
        /// </summary>
        static void Pump(int ms)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; System.Threading.Thread.Sleep(20))
                Application.DoEvents();
        }

        /// <summary>
        /// Copies one screen pixel into a 1x1 bitmap and returns its ARGB colour, so it sees
        /// whichever form is on top there.
        /// </summary>
        static int ScreenColor(Point at)
        {
            using (Bitmap pixel = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(pixel))
                    g.CopyFromScreen(at, Point.Empty, new Size(1, 1));
                return pixel.GetPixel(0, 0).ToArgb();
            }
        }

        [Fact]
        public void ATestsVerdictBringsTheMenuBackOverIt()
        {
            MainForm menu = MainForm.Entity;
            menu.Show();
            typeof(MainForm).GetMethod("btnLight_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { menu, EventArgs.Empty });
            Pump(400);
            // White at (40, 40) means the light check's form covers the menu; after the verdict
            // the same pixel must be black, as the menu shows it.
            Assert.Equal(Color.White.ToArgb(), ScreenColor(new Point(40, 40)));
            LightForm.Entity.ReceiveSCPI("SUCCUSS");
            Pump(400);
            Assert.Equal(Color.Black.ToArgb(), ScreenColor(new Point(40, 40)));
            LightForm.Entity.Dispose();
            menu.Dispose();
        }

        [Fact]
        public void TheWiFiChecksCloseBringsTheMenuBackOverIt()
        {
            MainForm menu = MainForm.Entity;
            menu.Show();
            Pump(400);
            // On the border of the menu's DeadPixels button, which the check's form covers.
            Point onButton = new Point(206, 150);
            // Sampled before the check opens, as the colour the menu shows there.
            int menuColor = ScreenColor(onButton);
            typeof(MainForm).GetMethod("btnWiFi_Tapped", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, new object[] { menu, EventArgs.Empty });
            Pump(400);
            Assert.NotEqual(menuColor, ScreenColor(onButton));
            object close = typeof(WiFiTestForm).GetField("btnSucceed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(WiFiTestForm.Entity);
            // A tap at (20, 20) through the button's private OnTap, as a touch would arrive.
            typeof(ucIconButton).GetMethod("OnTap", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(close, new object[] { new GestureEventArgs(20, 20) });
            Pump(400);
            Assert.Equal(menuColor, ScreenColor(onButton));
            WiFiTestForm.Entity.Dispose();
            menu.Dispose();
        }

        [Fact]
        public void LightsMinusSetsTheBacklightOneStepLower()
        {
            BackLight.SetBackLightPercent(50);
            using (LightForm light = new LightForm())
            {
                light.ReceiveSCPI("DOWN");
                // From 50 percent, one step down gives 40.
                Assert.Equal(40, BackLight.GetBackLightPercent());
            }
        }

        [Fact]
        public void UsbMemoryTestThatCannotWriteItsFileReportsAFail()
        {
            // The drive is there, but its test file can't be opened for writing (a folder holds
            // its name).
            bool madeDrive = !Directory.Exists(FilePath.UDisk);
            // madeDrive lets the cleanup remove the drive folder only when the test made it; the
            // folder named TUSB.txt takes the test file's name.
            string file = FilePath.UDisk + "\\TUSB.txt";
            Directory.CreateDirectory(file);
            try
            {
                // MemoryTest is private and called directly, so its result is on the menu's button
                // once it returns.
                using (USBMemoryTestForm usb = new USBMemoryTestForm())
                    typeof(USBMemoryTestForm).GetMethod("MemoryTest", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(usb, null);
                Assert.Equal("USBMemory(Fail)", MainForm.Entity.Controls["btnUSBMenory"].Text);
            }
            finally
            {
                Directory.Delete(file);
                if (madeDrive) Directory.Delete(FilePath.UDisk);
                MainForm.Entity.Dispose();
            }
        }

        [Fact]
        public void KeyTestReportsAPressOfThePowerButton()
        {
            // The board stand-in holds the power button while the file PowerButton exists.
            KeyTestForm.Entity.Show();
            File.WriteAllText("PowerButton", "");
            try { Pump(600); }
            finally { File.Delete("PowerButton"); }
            // A second pump after the file is gone gives the key check time after the button is
            // let go, before the caption is read.
            Pump(600);
            Assert.Equal("KeyTest(PASS)", MainForm.Entity.Controls["btnKey"].Text);
            MainForm.Entity.Dispose();
        }
    }
}
