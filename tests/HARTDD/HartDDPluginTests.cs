using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SelreFen.OS;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD;
using VALDENOR.Stubs.HART;
using Xunit;

namespace VALDENOR.Tests {
    public class HartDDPluginTests {
        /// <summary>Lays a manufacturer's plug-in out beside the program, as the build does in out\.</summary>
        static void LayOutPlugin(string manufacturer = "000026", string deviceType = "263B", string description = "0201.xml") {
            // The build leaves out two levels above the startup folder; the copies overwrite, so
            // repeated runs and several revisions of one type can share the target folder.
            string from = Path.Combine(Utility.StartupPath, "..", "..", "out", "Devices", "HART", manufacturer);
            string to = Path.Combine(Utility.StartupPath, "Devices", "HART", manufacturer);
            // Creating the type folder also creates the manufacturer folder that the dll is copied
            // into.
            Directory.CreateDirectory(Path.Combine(to, deviceType));
            File.Copy(Path.Combine(from, manufacturer + ".dll"), Path.Combine(to, manufacturer + ".dll"), true);
            File.Copy(Path.Combine(from, deviceType, description), Path.Combine(to, deviceType, description), true);
        }

        /// <summary>
        /// Connects to the field device stand-in at polling address 1 over a pseudo-terminal pair, with the
        /// identity that setUp gives it, and hands the connected device description object to test.
        /// </summary>
        static void WithConnectedDevice(Action<HartFieldDeviceStandIn> setUp, Action<HartFieldDeviceStandIn, HartDDDevice> test) {
            // OnlineHartDDDevice is the description object chosen when the master connected to the
            // device.
            WithConnectedHart(setUp, (standIn, hart) => test(standIn, hart.OnlineHartDDDevice));
        }

        /// <summary>As WithConnectedDevice, handing test the HART master that is connected to the device.</summary>
        static void WithConnectedHart(Action<HartFieldDeviceStandIn> setUp, Action<HartFieldDeviceStandIn, Hart> test) {
            // A new folder for each call keeps the link names of different runs from colliding.
            string dir = Path.Combine(Path.GetTempPath(), "hartdd-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string modemEnd = Path.Combine(dir, "modem"), deviceEnd = Path.Combine(dir, "device");
            Process socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + modemEnd + " pty,raw,echo=0,link=" + deviceEnd) { UseShellExecute = false });
            try {
                for (int i = 0; i < 50 && !(File.Exists(modemEnd) && File.Exists(deviceEnd)); i++) Thread.Sleep(100);
                using (HartFieldDeviceStandIn standIn = new HartFieldDeviceStandIn(deviceEnd))
                using (Hart hart = new Hart(new SerialPDUDataLink(modemEnd))) {
                    // Set before setUp so that a test can still change it; the poll below asks for
                    // address 1.
                    standIn.PollingAddress = 1;
                    setUp(standIn);
                    Assert.True(hart.Initialize());
                    HartUniversalDevice device = hart.StartPolling(1);
                    // A null result means nothing answered at address 1, and the test stops here.
                    Assert.NotNull(device);

                    Assert.True(hart.ConnectToDevice(device));
                    test(standIn, hart);
                }
            } finally {
                // socat is killed and the folder deleted even when an assertion inside test fails.
                socat.Kill();
                socat.WaitForExit();
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void IdentifiedDeviceGetsItsClassWhoseTrimRestoreSendsCommand83() {
            LayOutPlugin();
            WithConnectedDevice(standIn => {
                standIn.DeviceType = 0x3B;
                standIn.DeviceRevision = 2;
            }, (standIn, dd) => {
                // The class name joins manufacturer, type and revision, so a wrong identity shows
                // up here as a different name.
                Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_0026_263B_02", dd.GetType().FullName);

                // The stand-in answers "not implemented", so the class reports the error.
                HartTemperatureTransmitterDevice tt = (HartTemperatureTransmitterDevice)dd;
                Assert.ThrowsAny<Exception>(() => tt.SensorTrimRestore01 = 1);
                // The request is sent before the error comes back, so the last command and data
                // still show what the setter sent.
                Assert.Equal(83, standIn.LastCommand);
                Assert.Equal(new byte[] { 0x02 }, standIn.LastData);
            });
        }

        [Fact]
        public void TrimRangeShowsTheSensorLimitsUpperFirst() {
            LayOutPlugin("000026", "2618", "0401.xml");
            WithConnectedDevice(standIn => {
                standIn.DeviceType = 0x18;
                standIn.DeviceRevision = 4;
            }, (standIn, dd) => {
                Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_0026_2618_3And4", dd.GetType().FullName);
                string[] trimInfo;
                float lrv, urv;
                // Asks for channel 1; lrv and urv are filled but not checked here.
                Assert.True(((HartTemperatureTransmitterDevice)dd).GetTrimInfo(1, out trimInfo, out lrv, out urv));
                // The trim screen shows "(trimInfo[1] ~ trimInfo[0])".
                Assert.Equal(new[] { "1000", "-100" }, trimInfo);
            });
        }

        [Fact]
        public void TrimRangeIsReportedOnlyWhileTheDeviceAnswers() {
            LayOutPlugin("00006B", "6BEF", "0301.xml");
            WithConnectedDevice(standIn => {
                standIn.ManufacturerId = 0x6B;
                standIn.DeviceType = 0xEF;
                standIn.DeviceRevision = 3;
            }, (standIn, dd) => {
                Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_006B_EF_03", dd.GetType().FullName);
                HartTemperatureTransmitterDevice tt = (HartTemperatureTransmitterDevice)dd;
                string[] trimInfo;
                float lrv, urv;
                Assert.True(tt.GetTrimInfo(1, out trimInfo, out lrv, out urv));
                Assert.Equal(new[] { "500", "0" }, trimInfo);

                standIn.Silent = true;
                Assert.False(tt.GetTrimInfo(1, out trimInfo, out lrv, out urv));
            });
        }

        [Fact]
        public void TrimRestoreDoesNotSendATemperatureUnitThatWasNotRead() {
            LayOutPlugin("00006B", "6BEF", "0201.xml");
            WithConnectedDevice(standIn => {
                standIn.ManufacturerId = 0x6B;
                standIn.DeviceType = 0xEF;
                standIn.DeviceRevision = 2;
            }, (standIn, dd) => {
                Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_006B_EF_02", dd.GetType().FullName);
                // The unit read (command 130) is answered "not implemented": the restore (command 132,
                // which also writes the unit) is not sent.
                Assert.ThrowsAny<Exception>(() => ((HartTemperatureTransmitterDevice)dd).SensorTrimRestore01 = 1);
                // Because 130 is the last command received, the exception was raised on the unit
                // read, before command 132 could be sent.
                Assert.Equal(130, standIn.LastCommand);
            });
        }

        [Fact]
        public void TrimPointsOfType1107Revision1SendSelectors116And117() {
            LayOutPlugin("000011", "1107", "0101.xml");
            WithConnectedHart(standIn => {
                standIn.ManufacturerId = 0x11;
                standIn.DeviceType = 0x07;
                standIn.DeviceRevision = 1;
            }, (standIn, hart) => {
                // This device is reached through ConnectToDeviceDescription(1) on the master, not
                // through OnlineHartDDDevice.
                HartPresureTransmitterDevice pt = (HartPresureTransmitterDevice)hart.ConnectToDeviceDescription(1);
                Assert.Equal("BradaTia.FieldBus.HART.Device.DD.VDD_0011_1107_0101", pt.GetType().FullName);
                // The stand-in answers command 145 "not implemented"; the request is what counts.
                Assert.ThrowsAny<Exception>(() => pt.LowTrimPoint = 0f);
                Assert.Equal(145, standIn.LastCommand);
                // Both trim points use command 145; the first data byte is the selector that tells
                // them apart.
                Assert.Equal(116, standIn.LastData[0]);
                Assert.ThrowsAny<Exception>(() => pt.HighTrimPoint = 100f);
                Assert.Equal(117, standIn.LastData[0]);
            });
        }

        /// <summary>
        /// A device description class from the built plug-in of a manufacturer, on a HART port that is never opened,
        /// with the reply data of one command handed to the class's own parser for that reply.
        /// </summary>
        static HartTemperatureTransmitterDevice DeviceWithReply(string manufacturer, string className, string parser, byte command, byte[] data) {
            // The plug-in is loaded straight from out, so these tests do not need LayOutPlugin.
            string dll = Path.Combine(Utility.StartupPath, "..", "..", "out", "Devices", "HART", manufacturer, manufacturer + ".dll");
            Type type = System.Reflection.Assembly.LoadFrom(dll).GetType("BradaTia.FieldBus.HART.Device.DD." + className);
            UniqueIdentifier id = new UniqueIdentifier(1, new byte[] { 254, 0, 0, 5, 5, 1, 1, 8, 0, 1, 2, 3 });
            HartTemperatureTransmitterDevice device = (HartTemperatureTransmitterDevice)Activator.CreateInstance(type,
                new Hart(new SerialPDUDataLink("unopened")), id);
            // The parsers are private instance methods, found by name and called with a frame that
            // carries the given command and data.
            type.GetMethod(parser, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(device, new object[] { new HartFrame(5, new byte[5], command, data) });
            return device;
        }

        [Fact]
        public void OhmInputIsResistanceClassAndMillivoltInputIsVoltageClass() {
            // Command 214 reply: sensor 1 type, linear mode, sensor 2 wiring, meter option, break detection.
            Assert.Equal(SensorClass.Ohm, DeviceWithReply("00003F", "VDD_003F_03", "Command214_ParseData", 214,
                new byte[] { 0, 0, 3, 0, 0 }).SensorClassType01);
            Assert.Equal(SensorClass.mV_V, DeviceWithReply("00003F", "VDD_003F_03", "Command214_ParseData", 214,
                new byte[] { 64, 0, 0, 0, 0 }).SensorClassType01);
        }

        [Fact]
        public void StaticConfigReplyGivesTheSecondTwoWireOffset() {
            // Command 170 reply: the two 2-wire offsets at 8 and 12, then the CJC type, value and unit.
            byte[] reply = new byte[22];
            Array.Copy(Hart.FloatToBytes(0.25f), 0, reply, 8, 4);
            Array.Copy(Hart.FloatToBytes(1.5f), 0, reply, 12, 4);
            // Byte 21 is the CJC unit; every other byte that is not set stays zero.
            reply[21] = 32;
            // Both classes of this manufacturer parse the command 170 reply with the same layout.
            foreach (string className in new[] { "VDD_002A_2A1F", "VDD_002A_2A13" }) {
                HartTemperatureTransmitterDevice tt = DeviceWithReply("00002A", className, "Command170_ParseData", 170, reply);
                Assert.Equal(0.25f, tt.Sensor2WireOffset01);
                Assert.Equal(1.5f, tt.Sensor2WireOffset02);
            }
        }

        [Fact]
        public void ThreeWiresForAThermocoupleSensor2AreNotWritten() {
            // Command 190 reply for sensor 2 (channel 1): a type K thermocouple on 2 wires; sensor 1 is not read.
            HartTemperatureTransmitterDevice tt = DeviceWithReply("00001A", "VDD_001A_0B", "Command190_ParseData", 190,
                new byte[] { 0x01, 0x89, 0x02 });
            // Three wires are refused for a thermocouple, so the value read from the reply, 2, is
            // kept.
            tt.Wires02 = 3;
            Assert.Equal(2, tt.Wires02);
        }
    }
}
