using BGM111V2.Common;
using BGM111V2.System;

namespace BGM111V2.Gatt
{
    /// <summary>
    /// GATT server commands of the module (class 0x0a).
    /// </summary>
    public static class GattServer
    {
        private const byte ClassGattServer = 0x0a;

        /// <summary>
        /// Notifies the peer of a new value of the characteristic: the first length bytes of value.
        /// </summary>
        public static StatusCode SendNotification(byte connection, ushort characteristic, byte length, byte[] value)
        {
            byte[] payload = new byte[4 + length];
            payload[0] = connection;
            payload[1] = (byte)characteristic;
            payload[2] = (byte)(characteristic >> 8);
            payload[3] = length;
            global::System.Array.Copy(value, 0, payload, 4, length);
            byte[] rsp;
            return NcpHostCommon.SendCommand(ClassGattServer, 0x0f, payload, 2, out rsp);
        }
    }
}
