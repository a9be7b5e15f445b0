/*
 * Wraps the module's advertiser commands: each method packs its arguments into a payload, sends it
 * through NcpHostCommon.SendCommand with class 0x04 and its own message id, and returns the
 * response status. CreateSet yields the handle that SetData, StartAdvertising and StopAdvertising
 * take, so it runs first.
 */
using BGM111V2.Common;
using BGM111V2.System;

namespace BGM111V2.Advertiser
{
    /// <summary>
    /// Advertiser commands of the module (class 0x04).
    /// </summary>
    public static class Advertiser
    {
        private const byte ClassAdvertiser = 0x04;

        public static StatusCode CreateSet(ref byte handle)
        {
            byte[] rsp;
            // Minimum length 3 covers the 2-byte status plus the handle byte, so rsp[2] exists
            // whenever the status is OK.
            StatusCode status = NcpHostCommon.SendCommand(ClassAdvertiser, 0x01, null, 3, out rsp);
            // On any failure the caller's handle is left unchanged.
            if (status == StatusCode.SL_STATUS_OK) handle = rsp[2];
            return status;
        }

        /// <summary>
        /// Sets the advertising (packetType 0) or scan response (1) data from the first length bytes
        /// of data.
        /// </summary>
        public static StatusCode SetData(byte handle, byte packetType, uint length, byte[] data)
        {
            byte[] payload = new byte[3 + length];
            payload[0] = handle;
            payload[1] = packetType;
            // The length travels as one byte; for example, length 5 gives an 8-byte payload with 5
            // in byte 2.
            payload[2] = (byte)length;
            // data must hold at least length bytes.
            global::System.Array.Copy(data, 0, payload, 3, length);
            byte[] rsp;
            return NcpHostCommon.SendCommand(ClassAdvertiser, 0x0f, payload, 2, out rsp);
        }

        public static StatusCode StartAdvertising(byte handle, AdvertiseStruct.AdvertiserDiscoverableMode discover, AdvertiseStruct.AdvertiserConnectableMode connect)
        {
            byte[] rsp;
            // Payload order is handle, discoverable mode, connectable mode.
            return NcpHostCommon.SendCommand(ClassAdvertiser, 0x14, new byte[] { handle, (byte)discover, (byte)connect }, 2, out rsp);
        }

        public static StatusCode StopAdvertising(byte handle)
        {
            byte[] rsp;
            return NcpHostCommon.SendCommand(ClassAdvertiser, 0x05, new byte[] { handle }, 2, out rsp);
        }
    }

    public static class AdvertiseStruct
    {
        public enum AdvertiserDiscoverableMode : byte
        {
            /// <summary>
            /// Advertise the data given by Advertiser.SetData.
            /// </summary>
            UserData = 4,
        }

        public enum AdvertiserConnectableMode : byte
        {
            UndirectedConnectable = 2,
        }
    }
}
