using System;
using System.Text;
using VALDENOR.Wlan.WGM110;
using Xunit;

namespace VALDENOR.Tests
{
    public class WGM110Tests
    {
        [Fact]
        public void GetMacResponseAndMacEventAreKnownByTheirIds()
        {
            // config_get_mac is sent as the little-endian id 0x20108 and one payload byte; the module
            // answers with a 2-byte result (0 = ok), then reports the address in an event.
            wifi_cmd_packet response = new wifi_cmd_packet(0x08, 0x02, 0x02, 0x00);
            response.Data = new byte[] { 0, 0 };
            Assert.False(response.IsEvent);
            Assert.Equal(2u, response.MsgLen);
            Assert.Equal(0x20008u, response.ID);                         // wifi_rsp_config_get_mac_id

            wifi_cmd_packet evt = new wifi_cmd_packet(0x88, 0x07, 0x02, 0x00);
            Assert.True(evt.IsEvent);
            Assert.Equal(0x20088u, evt.ID);                              // wifi_evt_config_mac_address_id
        }

        [Fact]
        public void LengthPrefixedFieldShorterThanItsLengthGivesEmpty()
        {
            byte[] data = { 9, 3, (byte)'a', (byte)'p', (byte)'1' };
            uint8array ssid = uint8array.TryParse(data, 1);
            Assert.Equal("ap1", Encoding.UTF8.GetString(ssid.data, 0, ssid.len));
            Assert.Same(uint8array.Empty, uint8array.TryParse(new byte[] { 4, 1, 2 }, 0));
        }
    }
}
