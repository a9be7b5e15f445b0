/*
 * Wraps calls to a Bluetooth module's host library as static methods that return true only when
 * the library reports StatusCode.Ok, passing results back through out or ref parameters.
 * ble_createBroadcast fills in an advertiser handle, which ble_startBroadcast and
 * ble_stopBroadcast then take. ble_startBroadcast builds the advertising payload by hand before
 * setting it and starting advertising. The connection methods take a connection byte supplied by
 * the caller.
 */
using System;
using System.Text;

using SelreFen.Comm;
using SelreFen.IO.Log;
using BGM111V2.Advertiser;
using BGM111V2.Common;
using BGM111V2.Connection;
using BGM111V2.System;
using BGM111V2.Gatt;


namespace VALBERA.BGM111
{
    public class BGM111DllV2
    {
        private static UInt32 MAX_RESPONSE_LENGTH = 255;


        private static bool IsOk(StatusCode statusCode)
        {
            return statusCode == StatusCode.Ok;
        }



        public static bool ble_getFirmwareVersion(out string version)
        {
            // The out parameter stays empty on failure, so callers should check the return value
            // before using it.
            version = string.Empty;
            UInt16 major = 0;
            UInt16 minor = 0;
            UInt16 patch = 0;
            UInt16 build = 0;
            UInt32 bootloader = 0;
            UInt32 hash = 0;

            StatusCode status = NcpHostCommon.SystemGetVersion(ref major, ref minor, ref patch, ref build, ref bootloader, ref hash);
            if (IsOk(status))
            {
                version = string.Format("version:{0}.{1}.{2}.{3}, bootloader:{4}, hash:{5}  \r\n", major, minor, patch, build, bootloader, hash);
                return true;
            }
            return false;
        }

        public static bool ble_getAddress(out byte[] addr, out int addrType)
        {
            // Empty array and zero type are what callers get when the address query fails.
            addr = new byte[] { };
            addrType = 0;
            bd_addr address = new bd_addr();
            BGM111V2.Common.AddressType addressType = new BGM111V2.Common.AddressType();
            if (IsOk(NcpHostCommon.GetIdentityAddress(ref address, ref addressType)))
            {
                addr = address.GetData();
                addrType = (int)addressType;
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool ble_createBroadcast(ref byte handle)
        {
            return IsOk(Advertiser.CreateSet(ref handle));
        }

        public static bool ble_startBroadcast(String bleName, UInt16 vid, UInt16 pid, byte[] btAddr, byte handle)
        {
            // A null or empty name is replaced so the name record always holds at least one byte.
            if (string.IsNullOrEmpty(bleName))
            {
                bleName = "?";
            }
            char[] chars = bleName.ToCharArray();
            int nameLength = bleName.Length;
            // Eighteen bytes beyond the name covers five header bytes, seven fixed bytes after the
            // name and a six-byte address; for name "Dev", offset reaches 15 before the address
            // and dataLength becomes 21.
            int bufferLength = nameLength + 18;
            byte[] advData = new byte[bufferLength];
            int offset = 0;
            advData[offset++] = 2;
            advData[offset++] = 1;
            advData[offset++] = 6;
            // The length counts the type byte that follows plus the name bytes, so "Dev" gives 4.
            advData[offset++] = (byte)(1 + nameLength);
            advData[offset++] = 9;
            Array.Copy(Encoding.UTF8.GetBytes(chars), 0, advData, offset, nameLength);
            offset += nameLength;
            // Twelve covers the byte after it, the four id bytes, the zero byte and a six-byte
            // address.
            advData[offset++] = 12;
            advData[offset++] = 255;
            // Vendor and product ids are written low byte first.
            advData[offset++] = (byte)vid;
            advData[offset++] = (byte)(vid >> 8);
            advData[offset++] = (byte)pid;
            advData[offset++] = (byte)(pid >> 8);
            advData[offset++] = 0;
            Array.Copy(btAddr, 0, advData, offset, btAddr.Length);
            uint dataLength = (uint)(offset + btAddr.Length);
            // Data must be set before advertising starts, so a failure here returns false without
            // starting.
            StatusCode statusCode = Advertiser.SetData(handle, 0, dataLength, advData);
            LogHelper.WriteInfo(typeof(int), "StartBroadcast:SetData: " + statusCode.ToString());
            if (!IsOk(statusCode))
            {
                return false;
            }
            else
            {
                return IsOk(Advertiser.StartAdvertising(handle, AdvertiseStruct.AdvertiserDiscoverableMode.UserData, AdvertiseStruct.AdvertiserConnectableMode.UndirectedConnectable));
            }
        }

        public static bool ble_stopConnection(byte connection)
        {
            return IsOk(Connection.ConnectionClose(connection));
        }

        public static bool ble_stopBroadcast(byte broadcasthandle)
        {
            return IsOk(Advertiser.StopAdvertising(broadcasthandle));
        }

        public static bool ble_sendData(byte connection, UInt16 attribute, byte[] data, byte dataLength)
        {
            StatusCode statusCode = GattServer.SendNotification(connection, attribute, dataLength, data);
            return IsOk(statusCode);
        }
    }
}
