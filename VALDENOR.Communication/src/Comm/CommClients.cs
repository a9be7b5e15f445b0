/*
 * Routes command traffic from the USB serial port, an optional RS232 relay, a BGM111 Bluetooth
 * link and a WGM110 WLAN module into two shared sinks. A packet whose second byte is ':' goes to
 * HexThread, with its first byte as an address. Anything else goes to ScpiListener. Each packet is
 * tagged with the client that should receive the reply. Initialize wires up the transports that
 * the host settings select, ExitThread unwires them, and a USB device monitor re-initializes the
 * USB client when the port appears or vanishes. The Bluetooth and WLAN handlers keep static
 * reassembly buffers that persist between callbacks and split them into lines on CR, LF or NUL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using VALDENOR.Communication.Comm.Clients;
using VALDENOR.Wlan.WGM110;
using VALDENOR.BGM111;
using VALDENOR.Core;
using SelreFen.OS.Devices;
using SelreFen.IO.Log;

namespace VALDENOR.Communication.Comm
{
    public static class CommClients
    {
        /// <summary>
        /// Receives every hex-addressed command after HexThread takes it from its queue; while this
        /// stays null, those commands are still removed from the queue and simply dropped.
        /// </summary>
        public static Action<byte, string, IClient> ProcessForwardAsciiCommandWithHexAddressCommandHandle = null;
        static CEDeviceMonitor _DeviceMonitorInstance = null;

        /// <summary>
        /// Bluetooth bytes that do not yet end in a terminator, kept between BLE_OnDataReceived
        /// calls together with the index where the next scan resumes.
        /// </summary>
        static List<byte> bgmDataReceivedBytes = new List<byte>();
        static int lastBgmSearchedIndex = 0;
        #region 公有成员
        /// <summary>
        /// WLAN data arriving on this endpoint or either update endpoint is dropped before parsing;
        /// while all three keep the default of 255, only endpoint 255 is filtered.
        /// </summary>
        public static byte CloudEndpoint = 255;
        /// <summary>
        /// 升级服务Endpoint
        /// </summary>
        public static byte RUpdateInfoEndpoint = 255;

        /// <summary>
        /// 升级服务Endpoint
        /// </summary>
        public static byte RUpdateDownloadEndpoint = 255;
        #endregion 

        #region 静态构造函数
        /// <summary>
        /// 静态构造函数
        /// </summary>
        static CommClients()
        {
            // Watches USB serial-class devices only; the handler below narrows that further to the
            // single port named COM0:.
            _DeviceMonitorInstance = new SelreFen.OS.Devices.CEDeviceMonitor(new Guid[] {SelreFen.OS.Devices.CEDeviceMonitor.USBSER_CLASS_GUID }, false);
            _DeviceMonitorInstance.OnDeviceNotifications += DeviceMonitor_OnDeviceNotifications;
        }
        #endregion

        #region Usb设备通知事件
        private static void DeviceMonitor_OnDeviceNotifications(object sender, SelreFen.OS.Devices.CEDeviceNotificationEventArgs e)
        {
            LogHelper.WriteInfo(typeof(CommClients),e.Name +" "+ e.Attached);
            // Every notification is logged, but only COM0: drives the USB client. Attach sets up
            // the serial layer before opening the client, and detach closes the client first and
            // releases the serial layer last, mirroring that order. Failures are logged and
            // swallowed so the monitor keeps delivering later events.
            if (e.Name != "COM0:") return;
            try
            {
                if (e.Attached)
                {
                    iUsbClient.Entity.InitializeUSBSerial();
                    CommClients.InitializeUsbClient(true);
                }
                else
                {
                    CommClients.InitializeUsbClient(false);
                    iUsbClient.Entity.UnInitialUSBSerial();
                }
            }
            catch (Exception es)
            {
                LogHelper.WriteError( typeof(CommClients),"DeviceMonitor_OnDeviceNotifications");
                LogHelper.WriteError(typeof(CommClients),es.Message);
            }
        }
        #endregion
        #region 公有成员
        /// <summary>
        /// USB and Bluetooth are always started. The external module is either the RS232 relay or
        /// WLAN, and the serial setting is checked first. When neither is selected, the module's
        /// power is switched off.
        /// </summary>
        public static void Initialize()
        {
            InitializeUsbClient(true);
            InitializeBGM111(true);
            if (VALDENOR.Core.Settings.VALDENORHost.IsExternalModuleSerialport)
            {
                InitializeRS232Client(true);
            }
            else if (VALDENOR.Core.Settings.VALDENORHost.IsExternalModuleWLAN)
            {
                InitialWGM110(true);
            }
            else
            {
                VALDENOR.Core.Platform.Gpios.EnableExModulePower(false);
            }
        }
        #endregion

        #region USBSerialClient相关事件
        /// <summary>
        /// 初始化USBClient
        /// </summary>
        public static void InitializeUsbClient(bool enabled)
        {
            if (enabled)
            {
                LogHelper.WriteInfo(typeof(CommClients),"Local: Initialize USB SerialClient enabled = true");
                // Removing before adding keeps exactly one subscription when this runs again on
                // each USB reattach.
                iUsbClient.Entity.OnUsbCommandReceived -= iUsbClient_OnCommandReceived;
                iUsbClient.Entity.OnUsbCommandReceived += iUsbClient_OnCommandReceived;
                ushort VID = 0;
                ushort PID = 0;
                // The handler is attached in any case, but the port is opened only when the
                // reported product ID is 673; any other ID leaves it closed.
                SelreFen.OS.Platform.USBFn.GetVIDPID(out VID, out PID);
                if (PID == 673) iUsbClient.Entity.Open();
            }
            else
            {
                LogHelper.WriteInfo(typeof(CommClients),"Local: Initialize USB SerialClient enabled = false");
                iUsbClient.Entity.OnUsbCommandReceived -= iUsbClient_OnCommandReceived;
                iUsbClient.Entity.Close();
            }
        }

        /// <summary>
        /// A packet longer than two bytes with ':' at index 1 is a hex command: byte 0 is the
        /// address and the rest is decoded as ASCII. For example, bytes 0x05 ':' 'R' 'S' 'T' give
        /// address 5 and command "RST". Anything else, including null or short buffers, goes to the
        /// SCPI parser unchanged.
        /// </summary>
        static void iUsbClient_OnCommandReceived(byte[] buffer)
        {
            // 通过线程调用，异步方式
            if (buffer != null && buffer.Length > 2 && (char)buffer[1] == ':')
            {
                // 解析Hex字节包
                byte address = buffer[0];
                string command = Encoding.ASCII.GetString(buffer, 2, buffer.Length - 2);

                HexThread.Entity.AddCommand(address, command, iUsbClient.Entity);
            }
            else
            {
                ScpiListener.Entity.WriteToCommandBuffer(buffer, iUsbClient.Entity);
            }
        }
        #endregion


        #region RS232中继相关事件
        /// <summary>
        /// 初始化RS232Client
        /// </summary>
        public static void InitializeRS232Client(bool enabled)
        {
            if (enabled)
            {
                try
                {
                    // The external module is powered before its serial port is initialized and
                    // opened. Exceptions here are logged at info level and not rethrown.
                    VALDENOR.Core.Platform.Gpios.EnableExModulePower(true);
                    LogHelper.WriteInfo(typeof(CommClients),"Local: Initialize R232Client");
                    iRS232Client.Entity.OnUsbCommandReceived -= iRS232Client_OnCommandReceived;
                    iRS232Client.Entity.OnUsbCommandReceived += iRS232Client_OnCommandReceived;
                    iRS232Client.Entity.InitializeRS232Serial();
                    iRS232Client.Entity.Open();
                }
                catch (Exception ex)
                {
                    LogHelper.WriteInfo(typeof(CommClients),ex.Message);
                    LogHelper.WriteInfo(typeof(CommClients),ex.StackTrace);
                }
            }
            else
            {
                // Shutdown runs in reverse order: unsubscribe, close, release the port, then cut
                // module power.
                iRS232Client.Entity.OnUsbCommandReceived -= iRS232Client_OnCommandReceived;
                iRS232Client.Entity.Close();
                iRS232Client.Entity.UnInitialRS232Serial();
                VALDENOR.Core.Platform.Gpios.EnableExModulePower(false);
            }
        }

        /// <summary>
        /// R232串口数据接收事件
        /// </summary>
        /// <param name="buffer"></param>
        static void iRS232Client_OnCommandReceived(byte[] buffer)
        {
            // 解析Hex字节包
            if (buffer != null && buffer.Length > 2 && (char)buffer[1] == ':')
            {
                // Same hex/SCPI split as the USB handler, with the RS232 client as the reply
                // target.
                byte address = buffer[0];
                string command = Encoding.ASCII.GetString(buffer, 2, buffer.Length - 2);

                HexThread.Entity.AddCommand(address, command, iRS232Client.Entity);
            }
            else
            {
                ScpiListener.Entity.WriteToCommandBuffer(buffer, iRS232Client.Entity);
            }
        }
        #endregion

        #region Bluetooth BGM111相关事件

        #region BGM111（旧） 

        /// <summary>
        /// 初始化BGM111
        /// </summary>
        static void InitializeBGM111(bool enable)
        {
            // When Bluetooth is disabled in settings, both enabling and disabling do nothing, so
            // the handlers below are never attached.
            if (VALDENOR.Core.Settings.VALDENORHost.BTEnable)
            {
                if (enable)
                {
                    // Handlers are added without a prior removal, so each enable call must be
                    // matched by a disable before the next one, or events would be delivered
                    // twice.
                    BLEService.Instance.OnStatusChanged += BLE_OnStatusChanged;
                    BLEService.Instance.OnDataReceived += BLE_OnDataReceived;
                    BLEService.Instance.OnBLELiveDataReceived += BLELiveDataReceived;
                    BLEService.Instance.Start();
                }
                else
                {
                    BLEService.Instance.OnStatusChanged -= BLE_OnStatusChanged;
                    BLEService.Instance.OnDataReceived -= BLE_OnDataReceived;
                    BLEService.Instance.OnBLELiveDataReceived -= BLELiveDataReceived;
                    BLEService.Instance.Stop();
                }
            }
        }

        static void BLE_OnStatusChanged(BLEServiceStatus curStatus, BLEServiceStatus preStatus)
        {
            // Broadcasting starts on each change into Connected, and only when BLE is switched on
            // in the settings.
            if (curStatus == BLEServiceStatus.Connected && VALDENOR.Core.Settings.Configs.BLESettings.IsOpened)
                BLEService.Instance.StartBroadcasting();
        }

        /// <summary>
        /// Appends the new bytes and scans from where the previous call stopped, looking for CR, LF
        /// or NUL; a terminator followed by LF is taken as a pair. Each line, terminator included,
        /// is dispatched as in the USB handler with a fresh BGM111Client for this connection and
        /// attribute. Example: for buffer 0x01 ':' 'A' 'B' CR LF 'X', CR at index 4 with LF at 5
        /// yields bytes 0..5, address 1 and command "AB\r\n". 'X' stays buffered, and the next call
        /// resumes at index 1.
        /// </summary>
        static void BLE_OnDataReceived(byte connection, ushort attribute, ble_uint8array arrayValue)
        {
            //指令
            bool isFoundTerminalChar = false;
            int searchEndIndex = -1;
            bgmDataReceivedBytes.AddRange(arrayValue.data);
            int count = bgmDataReceivedBytes.Count;
            int lastStartIndex = 0;
            StringBuilder rebuiltString = new StringBuilder(2);
            for (int i = lastBgmSearchedIndex; i < count; i++)
            {
                if (bgmDataReceivedBytes[i] == '\r' || bgmDataReceivedBytes[i] == '\n' || bgmDataReceivedBytes[i] == 0)
                {
                    // Skips the LF at i + 1 that was already consumed as part of a pair, since
                    // lastStartIndex has moved past it.
                    if (i < lastStartIndex) continue;  //容错判断
                    isFoundTerminalChar = true;
                    rebuiltString.Append((char)bgmDataReceivedBytes[i]);
                    if (i+1 < count && bgmDataReceivedBytes[i + 1] == '\n')
                    {
                        searchEndIndex = i + 1;
                        rebuiltString.Append('\n');
                    }
                    else
                    {
                        searchEndIndex = i;
                    }
                    // The range runs from the start of the current line through its terminator, so
                    // dispatched commands keep their line ending.
                    byte[] dataBytes = bgmDataReceivedBytes.GetRange(lastStartIndex, searchEndIndex - lastStartIndex + 1).ToArray();
                    BGM111Client client = new BGM111Client(connection, attribute, "\r\n");
                    if (dataBytes != null && dataBytes.Length > 2 && (char)dataBytes[1] == ':')
                    {
                        // 解析Hex字节包
                        byte address = dataBytes[0];
                        string command = Encoding.ASCII.GetString(dataBytes, 2, dataBytes.Length - 2);

                        HexThread.Entity.AddCommand(address, command, client);
                    }
                    else
                    {
                        ScpiListener.Entity.WriteToCommandBuffer(dataBytes, client);
                    }
                    lastStartIndex = searchEndIndex + 1;
                    rebuiltString = new StringBuilder(2);
                }
            }
            if (isFoundTerminalChar)
            {
                // Only bytes up to the last terminator are dropped. The partial line that remains
                // is not rescanned; the next call starts at the first newly appended byte.
                bgmDataReceivedBytes.RemoveRange(0, searchEndIndex + 1);
                lastBgmSearchedIndex = bgmDataReceivedBytes.Count;
            }
            else
            {
                // With no terminator found, nothing is removed and the next scan starts at the
                // last byte already held, so only that byte is checked again.
                lastBgmSearchedIndex = count - 1;
            }
        }

        /// <summary>
        /// Treats each callback's bytes as one complete packet: there is no buffering or line
        /// splitting, only the hex/SCPI split.
        /// </summary>
        static void BLELiveDataReceived(byte connection, ushort attribute, byte[] bytes)
        {
            BGM111Client client = new BGM111Client(connection, attribute, "\r\n");
            if (bytes != null && bytes.Length > 2 && (char)bytes[1] == ':')
            {
                // 解析Hex字节包
                byte address = bytes[0];
                string command = Encoding.ASCII.GetString(bytes, 2, bytes.Length - 2);

                HexThread.Entity.AddCommand(address, command, client);
            }
            else
            {
                ScpiListener.Entity.WriteToCommandBuffer(bytes, client);
            }

        }
        #endregion

        #endregion

        #region WGM110相关事件
        /// <summary>
        /// Enabling reattaches both handlers exactly once and initializes the module with the DHCP
        /// setting. The module is opened only when initialization succeeds and WLAN is switched on
        /// in settings. Disabling unsubscribes, closes asynchronously and uninitializes, with no
        /// check of whether the module was opened.
        /// </summary>
        public static void InitialWGM110(bool enable)
        {
            if (enable)
            {
                LogHelper.WriteInfo(typeof(CommClients), "Local: Initialize WLANClient");
                WifiModule.Entity.OnWGM_WifiModuleEndpointClosed -= Entity_OnWGM_WifiModuleEndpointClosed;
                WifiModule.Entity.OnWGM_WifiModuleEndpointClosed += Entity_OnWGM_WifiModuleEndpointClosed;
                WifiModule.Entity.OnWGM_WifiModuleDataReceived -= Entity_OnWGM_WifiModuleDataReceived;
                WifiModule.Entity.OnWGM_WifiModuleDataReceived += Entity_OnWGM_WifiModuleDataReceived;
                if (WifiModule.Entity.Initial(VALDENOR.Core.Settings.Configs.WLANSettings.DHCP))
                {
                    if (VALDENOR.Core.Settings.Configs.WLANSettings.IsOpened)
                    {
                        WifiModule.Entity.AsyncOpen(null);
                    }
                }
            }
            else
            {
                WifiModule.Entity.OnWGM_WifiModuleEndpointClosed -= Entity_OnWGM_WifiModuleEndpointClosed;
                WifiModule.Entity.OnWGM_WifiModuleDataReceived -= Entity_OnWGM_WifiModuleDataReceived;
                WifiModule.Entity.AsyncClose(null);
                WifiModule.Entity.UnInitialize();
            }
        }

        static void Entity_OnWGM_WifiModuleEndpointClosed(byte endpoint)
        {
            // A closed endpoint reported by the module is answered by closing that same endpoint.
            WifiModule.Entity.CloseEndpoint(endpoint);
        }

        /// <summary>
        /// One reassembly buffer serves all WLAN endpoints; the client built for each line carries
        /// the endpoint of the packet that completed it.
        /// </summary>
        static List<byte> wgm110DataReceivedBytes = new List<byte>();
        static int lastWGM110SearchedIndex = 0;
        static void Entity_OnWGM_WifiModuleDataReceived(byte endpoint, byte[] data)
        {
            // 过滤云服务，升级服务数据
            if (endpoint == CloudEndpoint || endpoint == RUpdateInfoEndpoint || endpoint == RUpdateDownloadEndpoint) return;

            bool isFoundTerminalChar = false;
            int searchEndIndex = -1;
            wgm110DataReceivedBytes.AddRange(data);
            int count = wgm110DataReceivedBytes.Count;
            int lastStartIndex = 0;
            StringBuilder rebuiltString = new StringBuilder(2);
            // Same line splitting and resume logic as the Bluetooth handler.
            for (int i = lastWGM110SearchedIndex; i < count; i++)
            {
                if (wgm110DataReceivedBytes[i] == '\r' || wgm110DataReceivedBytes[i] == '\n' || wgm110DataReceivedBytes[i] == 0)
                {
                    if (i < lastStartIndex) continue;  //容错判断
                    isFoundTerminalChar = true;
                    rebuiltString.Append((char)wgm110DataReceivedBytes[i]);
                    if (i + 1 < count && wgm110DataReceivedBytes[i + 1] == '\n')
                    {
                        searchEndIndex = i + 1;
                        rebuiltString.Append('\n');
                    }
                    else
                    {
                        searchEndIndex = i;
                    }
                    byte[] dataBytes = wgm110DataReceivedBytes.GetRange(lastStartIndex, searchEndIndex - lastStartIndex + 1).ToArray();
                    // The terminator actually seen ("\r", "\n" or "\0", possibly followed by "\n")
                    // is passed to the client together with the endpoint.
                    WGMWlanClient client = new WGMWlanClient(endpoint, rebuiltString.ToString());
                    if (dataBytes != null && dataBytes.Length > 2 && (char)dataBytes[1] == ':')
                    {
                        // 解析Hex字节包
                        byte address = dataBytes[0];
                        string command = Encoding.ASCII.GetString(dataBytes, 2, dataBytes.Length - 2);

                        HexThread.Entity.AddCommand(address, command, client);
                    }
                    else
                    {
                        ScpiListener.Entity.WriteToCommandBuffer(dataBytes, client);
                    }
                    lastStartIndex = searchEndIndex + 1;
                    rebuiltString = new StringBuilder(2);
                }
            }
            if (isFoundTerminalChar)
            {
                wgm110DataReceivedBytes.RemoveRange(0, searchEndIndex + 1);
                lastWGM110SearchedIndex = wgm110DataReceivedBytes.Count;
            }
            else
            {
                lastWGM110SearchedIndex = count - 1;
            }
        }
        #endregion

        #region 退出线程
        /// <summary>
        /// 退出线程
        /// </summary>
        public static void ExitThread()
        {
            // Stops USB, Bluetooth and WLAN in that order; the RS232 relay and external module
            // power are left as they are.
            InitializeUsbClient(false);
            InitializeBGM111(false);
            InitialWGM110(false);
        }
        #endregion
    }
}
