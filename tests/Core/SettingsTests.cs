/*
 * Checks that assigning SerialPortSettings writes straight through to SerialSettings.Config in the
 * profiles folder. Each value is flipped from its current one, 115200 to 57600 or back and Even to
 * Odd or back, so the write shows whatever was stored. Parity is stored as its enum number.
 */
using System.IO.Ports;
using SelreFen.IO.Profile;
using VALDENOR.Core;
using VALDENOR.Core.Settings.Configs;
using Xunit;

namespace VALDENOR.Tests {
    public class SettingsTests {
        [Fact]
        public void SerialSettingsAreWrittenToTheirProfileAndReadBack() {
            int baudRate = SerialPortSettings.BaudRate == 115200 ? 57600 : 115200;
            Parity parity = SerialPortSettings.Parity == Parity.Even ? Parity.Odd : Parity.Even;
            SerialPortSettings.BaudRate = baudRate;
            SerialPortSettings.Parity = parity;
            iProfile file = new iProfile(string.Format(@"{0}\SerialSettings.Config", FilePath.Profiles_Config));
            Assert.Equal(baudRate.ToString(), file.GetValue("Serial", "BaudRate", ""));
            Assert.Equal(((int)parity).ToString(), file.GetValue("Serial", "Parity", ""));
        }
    }
}
