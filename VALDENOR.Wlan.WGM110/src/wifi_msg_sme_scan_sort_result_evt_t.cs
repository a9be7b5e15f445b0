/*
 * Holds one sorted scan result for an access point: its BSSID bytes, channel, signal readings, a
 * security flag byte and the SSID, all set once by the constructor. BSSID_STR and the boolean
 * properties work their values out from the stored fields on each read.
 */
namespace VALDENOR.Wlan.WGM110
{
    public class wifi_msg_sme_scan_sort_result_evt_t
    {
        private byte[] _BSSID;
        public byte[] BSSID
        {
            get => _BSSID;
            private set => _BSSID = value;
        }
        public string BSSID_STR
        {
            get
            {
                // Only the first six bytes are read, each as two-digit uppercase hex, so 00 1A 2B
                // 3C 4D 5E gives "00:1A:2B:3C:4D:5E"; an array shorter than six throws.
                return string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}", BSSID[0], BSSID[1], BSSID[2], BSSID[3], BSSID[4], BSSID[5]);
            }
        }

        private sbyte _Channel;
        public sbyte Channel
        {
            get => _Channel;
            private set => _Channel = value;
        }

        private short _RSSI;
        public short RSSI
        {
            get => _RSSI;
            private set => _RSSI = value;
        }

        private sbyte _SNR;
        public sbyte SNR
        {
            get => _SNR;
            private set => _SNR = value;
        }

        private byte _SecureBitmask;
        public byte SecureBitmask
        {
            get => _SecureBitmask;
            private set => _SecureBitmask = value;
        }
        /// <summary>
        /// The four flags test bits 0 to 3 of SecureBitmask, so a mask of 0x05 reads as secure with
        /// WPA, without WPS and with a visible SSID.
        /// </summary>
        public bool IsSecure
        {
            get
            {
                return (SecureBitmask & 0x1) == 0x1;
            }
        }
        public bool IsSupportWPS
        {
            get
            {
                return (SecureBitmask & 0x2) == 0x2;
            }
        }
        public bool IsSupportWPA
        {
            get
            {
                return (SecureBitmask & 0x4) == 0x4;
            }
        }
        public bool IsSSIDHidden
        {
            get
            {
                return (SecureBitmask & 0x8) == 0x8;
            }
        }

        private string _SSID;
        public string SSID
        {
            get => _SSID;
            private set => _SSID = value;
        }

        /// <summary>
        /// The bssid array reference is stored as passed, so later changes to that array show
        /// through BSSID.
        /// </summary>
        public wifi_msg_sme_scan_sort_result_evt_t(byte[] bssid, sbyte channel, short rssi, sbyte snr, byte secureMask, string ssid)
        {
            BSSID = bssid;
            Channel = channel;
            RSSI = rssi;
            SNR = snr;
            SecureBitmask = secureMask;
            SSID = ssid;
        }
    }
}
