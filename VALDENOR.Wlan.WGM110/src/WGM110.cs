/*
 * Declares the event delegate signatures, module states and message header codes shared by the
 * WGM110 Wi-Fi module code.
 */
using System.IO.Ports;
using SelreFen.IO.Log;


namespace VALDENOR.Wlan.WGM110
{
    public delegate void OnWGM_WifiModuleStateChangedEventHandler(WifiModuleState state);

    public delegate void OnWGM_WifiModuleIPChangedEventHandler();

    public delegate void OnWGM_WifiModuleDataReceivedEventHandler(byte endpoint, byte[] data);

    public delegate void OnWGM_WifiModuleEndpointClosedEventHandler(byte endpoint);

    public delegate void OnWGM_WifiModuleScanFinishedEventHandler();

    public delegate void OnWGM_WifiModuleSignalQualityChangedEventHandler(sbyte rssi);

    public enum WifiModuleState
    {
        None,
        GotMAC,
        WifiOn,
        Connecting,
        Connected,
        ConnectFailed,
        GotIP,
        WifiOff,
        /// <summary>
        /// Explicit values start at 101 after WifiOff = 7, leaving 8 to 100 unassigned.
        /// </summary>
        WaitingForOpen = 101,
        WaitingForClose = 102,
        Disconnected = 103

    }

    public enum wifi_msg_types
    {
        /// <summary>
        /// cmd and rsp share 0x00, so this value separates only events (0x80) from commands or
        /// responses. Converting 0x00 back to a name may give either one.
        /// </summary>
        wifi_msg_type_cmd = 0x00,
        wifi_msg_type_rsp = 0x00,
        wifi_msg_type_evt = 0x80,
    }

    public enum wifi_dev_types
    {
        wifi_dev_type_ble = 0x00,
        wifi_dev_type_wifi = 0x08,
        wifi_dev_type_iwrap = 0x10,
        /// <summary>
        /// dumo, test and gecko all share 0x20 and cannot be told apart once converted to a number.
        /// </summary>
        wifi_dev_type_dumo = 0x20,
        wifi_dev_type_test = 0x20,
        wifi_dev_type_gecko = 0x20,
    };

    public enum wifi_sme_mode
    {
        wifi_sme_mode_client = 0x01,
        wifi_sme_mode_ap = 0x02,
        wifi_sme_mode_p2p = 0x04,
    };
}
