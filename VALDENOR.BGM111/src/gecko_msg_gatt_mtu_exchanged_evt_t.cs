/*
 * Parses a raw event payload into a connection byte and a 16-bit MTU, returning null for a null
 * payload or one shorter than three bytes.
 */
using System;

namespace VALDENOR.BGM111
{
    internal class gecko_msg_gatt_mtu_exchanged_evt_t
    {
        public byte connection { get; private set; }
        public ushort mtu { get; private set; }
        public static gecko_msg_gatt_mtu_exchanged_evt_t TryParse(byte[] data)
        {
            if (data == null || data.Length < 3) return null;
            gecko_msg_gatt_mtu_exchanged_evt_t returnValue = new gecko_msg_gatt_mtu_exchanged_evt_t();
            returnValue.connection = data[0];
            // Reads bytes 1–2 in host byte order, so on little-endian hosts F7 00 gives 247.
            returnValue.mtu = BitConverter.ToUInt16(data, 1);
            return returnValue;
        }
    }
}
