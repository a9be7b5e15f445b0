/*
 * Drives a Wi-Fi module over a serial port with a binary framed protocol. Each frame is a 4-byte
 * little-endian header followed by a payload: byte 1 and the low three bits of byte 0 give the
 * payload length, and bytes 2 and 3 select the command. One shared instance, reached through
 * Entity, owns the port and a background receive thread. That thread rebuilds frames, handles
 * event frames at once in OnEventPacket, and stores response frames by id for the command method
 * waiting on them. Every wifi_cmd_* method holds _sendCMDLocker, writes a frame, waits on a shared
 * signal and then checks the stored response, so commands run one at a time. Initial must run
 * before Open, Connect, Send or Close. AsyncOpen and AsyncClose pass open and close to a worker
 * thread, and a timer retries lost connections.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Core.Settings;
using VALDENOR.Core.Settings.Configs;
using SelreFen.IO;
using SelreFen.IO.Log;
using SelreFen.OS;

namespace VALDENOR.Wlan.WGM110
{
    public class WifiModule
    {
        #region

        #region 命令响应常数
        /// <summary>
        /// Full 32-bit frame headers as the receive loop builds them from the first four bytes of a
        /// response. They are used as keys into _cmd_rsp_packets. Several of them are also written
        /// back out unchanged as the header of a command that has no payload.
        /// </summary>
        private const UInt32 wifi_rsp_system_sync_id = 0x10008;

        private const UInt32 wifi_rsp_system_hello_id = 0x2010008;

        private const UInt32 wifi_rsp_config_get_mac_id = 0x20008;

        private const UInt32 wifi_rsp_sme_wifi_on_id = 0x30008;

        private const UInt32 wifi_rsp_sme_wifi_off_id = 0x1030008;

        private const UInt32 wifi_rsp_sme_set_operating_mode_id = 0xa030008;

        private const UInt32 wifi_rsp_sme_get_signal_quality_id = 0x13030008;

        private const UInt32 wifi_rsp_sme_start_scan_id = 0x3030008;

        private const UInt32 wifi_rsp_sme_stop_scan_id = 0x4030008;

        private const UInt32 wifi_rsp_sme_set_password_id = 0x5030008;

        private const UInt32 wifi_rsp_sme_connect_bssid_id = 0x6030008;

        private const UInt32 wifi_rsp_sme_connect_ssid_id = 0x7030008;

        private const UInt32 wifi_rsp_sme_disconnect_id = 0x8030008;

        private const UInt32 wifi_rsp_tcpip_start_tcp_server_id = 0x40008;

        private const UInt32 wifi_rsp_tcpip_start_udp_server_id = 0x2040008;

        private const UInt32 wifi_rsp_tcpip_udp_bind_id = 0x7040008;

        private const UInt32 wifi_rsp_endpoint_close_id = 0x4050008;

        private const UInt32 wifi_rsp_endpoint_send_id = 0x50008;

        private const UInt32 wifi_rsp_tcpip_configure_id = 0x4040008;

        private const UInt32 wifi_rsp_tcpip_tcp_connect_id = 0x1040008;

        private const UInt32 wifi_rsp_tcpip_dns_gethostbyname_id = 0x6040008;

        private const UInt32 wifi_rsp_tcpip_udp_connect_id = 0x3040008;

        private const UInt32 wifi_cmd_system_reset_id = 0x1010108;

        #endregion

        #region 事件响应常数

        /// <summary>
        /// Full 32-bit headers of frames that OnEventPacket handles through its switch. Event ids
        /// not listed here are read and then dropped.
        /// </summary>
        private const UInt32 wifi_evt_tcpip_udp_data_id = 0x4040088;


        private const UInt32 wifi_evt_system_boot_id = 0x10088;

        private const UInt32 wifi_evt_system_power_saving_state_id = 0x3010088;

        private const UInt32 wifi_evt_config_mac_address_id = 0x20088;

        private const UInt32 wifi_evt_sme_wifi_is_on_id = 0x30088;

        private const UInt32 wifi_evt_sme_wifi_is_off_id = 0x1030088;

        private const UInt32 wifi_evt_sme_signal_quality_id = 0x16030088;

        private const UInt32 wifi_evt_sme_scan_result_id = 0x2030088;

        private const UInt32 wifi_evt_sme_scan_result_drop_id = 0x3030088;

        private const UInt32 wifi_evt_sme_scanned_id = 0x4030088;

        private const UInt32 wifi_evt_sme_connected_id = 0x5030088;

        private const UInt32 wifi_evt_sme_disconnected_id = 0x6030088;

        private const UInt32 wifi_evt_sme_interface_status_id = 0x7030088;

        private const UInt32 wifi_evt_sme_connect_failed_id = 0x8030088;

        private const UInt32 wifi_evt_sme_connect_retry_id = 0x9030088;

        private const UInt32 wifi_evt_tcpip_configuration_id = 0x40088;

        private const UInt32 wifi_evt_tcpip_dns_configuration_id = 0x1040088;

        private const UInt32 wifi_evt_tcpip_endpoint_status_id = 0x2040088;

        private const UInt32 wifi_evt_endpoint_data_id = 0x1050088;

        private const UInt32 wifi_evt_endpoint_status_id = 0x2050088;

        private const UInt32 wifi_evt_endpoint_closing_id = 0x3050088;

        private const UInt32 wifi_evt_endpoint_syntax_error_id = 0x50088;

        private const UInt32 wifi_evt_endpoint_error_id = 0x4050088;

        private const UInt32 wifi_evt_tcpip_dns_gethostbyname_result_id = 0x3040088;

        #endregion

        #region 通用常数

        /// <summary>
        /// BGLIB constants
        /// </summary>
        private const int BGLIB_MSG_HEADER_LEN = 4;
        /// <summary>
        /// 2052 bytes. OnReceiving sizes its first read buffer to this value minus the header, 2048
        /// bytes. The parser reads an 11-bit length, so it never expects a payload longer than 2047
        /// bytes.
        /// </summary>
        private const int BGLIB_MSG_MAXLEN = (256 * 8 + 4);
        #endregion

        #region 发送超时时间
        /// <summary>
        /// Waits in milliseconds. They are used both as the longest wait for a command response and
        /// as fixed pauses after reset, wifi-on and DNS lookups.
        /// </summary>
        private const int TIMEOUT_SHORT = 500;
        private const int TIMEOUT_MEDIUM = 2000;
        private const int TIMEOUT_LONG = 4000;//4 Seconds
        #endregion

        #endregion

        #region 变量

        /// <summary>
        /// Queue of pending "open"/"close" requests for the worker thread started in Initial. Only
        /// the first entry is acted on, and the whole list is then cleared. Several requests queued
        /// before the worker wakes therefore collapse into one.
        /// </summary>
        List<string> WaitingList = new List<string>();

        /// <summary>
        /// Auto-reset, so each Set wakes the worker for one pass. Sets that come in while a pass is
        /// running merge into a single later wake-up.
        /// </summary>
        public EventWaitHandle _waitHandle = new AutoResetEvent(false);
        // -1 如果没有连接，否则小于0
        private sbyte _rssi;

        // 是否允许断开连接
        private bool allowDisconnect;

        /// <summary>
        /// One-shot result callback for the next async open or close. The worker calls it with the
        /// outcome and then sets it to null. A second AsyncOpen or AsyncClose before that replaces
        /// the first caller's callback.
        /// </summary>
        public WLANSwitchCallBackDelegate wlanSwitchCallback = null;

        /// <summary>
        /// WIFI open 与 close 的等待线程
        /// </summary>
        public Thread WifiWaitingThread = null;

        public bool needWaitConnect = false;

        /// <summary>
        /// 定时重连
        /// </summary>
        private System.Threading.Timer RetryConnectTimer;

        #endregion

        #region 事件

        /// <summary>
        /// IP 更改事件
        /// </summary>
        public event OnWGM_WifiModuleIPChangedEventHandler OnWGM_WifiModuleGetIPChanged = null;

        /// <summary>
        /// 模块状态事件
        /// </summary>
        public event OnWGM_WifiModuleStateChangedEventHandler OnWGM_WifiModuleStateChanged = null;

        /// <summary>
        /// 扫描结束事件
        /// </summary>
        public event OnWGM_WifiModuleScanFinishedEventHandler OnWGM_WifiModuleScanFinished = null;

        /// <summary>
        /// 收到数据事件
        /// </summary>
        public event OnWGM_WifiModuleDataReceivedEventHandler OnWGM_WifiModuleDataReceived = null;

        /// <summary>
        ///EndpointClosed 事件
        /// </summary>
        public event OnWGM_WifiModuleEndpointClosedEventHandler OnWGM_WifiModuleEndpointClosed = null;

        /// <summary>
        /// 信号强度更改事件
        /// </summary>
        public event OnWGM_WifiModuleSignalQualityChangedEventHandler OnWGM_WifiModuleSignalQualityChanged = null;

        #endregion

        #region 属性

        WifiModuleState _moduleState = WifiModuleState.None;

        ushort _hwVersion;

        ushort _loaderVersion;

        string _swVersion;

        string _mac;

        string _localIP;

        string _netmask;

        string _gateway;

        bool _dhcp;

        bool _opened;

        bool _connected;

        string _ssid;

        /// <summary>
        /// Endpoint handles the module returned when Open started the TCP and UDP servers on port
        /// 8000. Close uses them to shut the servers last.
        /// </summary>
        byte _tcpServerEndpoint;

        byte _udpServerEndpoint;

        /// <summary>
        /// True from the moment AsyncOpen or AsyncClose queues a request until the worker has
        /// finished that request and cleared the list.
        /// </summary>
        public bool isBusy
        {
            get
            {
                return (this.WaitingList != null && this.WaitingList.Count > 0);
            }
        }
        private static object syncObj = new object();
        /// <summary>
        /// Lazily builds the single instance at 115200 baud, 8 data bits, no parity and one stop
        /// bit. It uses double-checked locking, so concurrent first callers still create only one
        /// object. The port name is fixed when that first object is built; later changes to comName
        /// have no effect.
        /// </summary>
        public static WifiModule Entity
        {
            get
            {
                if (_entity == null)
                {

                    // The port name is taken from comName. It is set to COM1 only when the host
                    // reports a WLAN external module.
                    if (VALDENORHost.ExternalModule == ExternalModuleType.WLAN) comName = "COM1";
                    lock (syncObj)
                    {
                        if (_entity == null)
                        {
                            _entity = new WifiModule(comName, 115200, Parity.None, 8, StopBits.One);
                        }
                    }
                }
                return _entity;
            }
        }

        /// <summary>
        /// 模块详细状态
        /// </summary>
        public WifiModuleState ModuleState
        {
            get
            {
                return _moduleState;
            }
            set
            {
                // Handlers run only on a real change, and they run on the thread that set the
                // state. For events from the module that is the serial receive thread, so a slow
                // handler stops frame processing.
                if (_moduleState != value)
                {
                    _moduleState = value;
                    if (OnWGM_WifiModuleStateChanged != null)
                        OnWGM_WifiModuleStateChanged(_moduleState);
                }
            }
        }

        /// <summary>
        /// 硬件版本
        /// </summary>
        public ushort HWVersion { get => _hwVersion; private set => _hwVersion = value; }
        public ushort LoaderVersion { get => _loaderVersion; private set => _loaderVersion = value; }
        public string SWVersion { get => _swVersion; private set => _swVersion = value; }
        public string MAC { get => _mac; private set => _mac = value; }
        public string LocalIP { get => _localIP; private set => _localIP = value; }
        public string Netmask { get => _netmask; private set => _netmask = value; }
        public string Gateway { get => _gateway; private set => _gateway = value; }
        public bool DHCP { get => _dhcp; private set => _dhcp = value; }
        public bool Opened { get => _opened; private set => _opened = value; }

        /// <summary>
        /// 是否连接上了wifi 热点
        /// </summary>
        public bool Connected
        {
            // Set only by the connected and disconnected events and by UnInitialize. Connect uses
            // it to decide whether to send a disconnect first.
            get => _connected;
            private set
            {
                _connected = value;
            }
        }

        /// <summary>
        /// 当前连接的SSID
        /// </summary>
        public string SSID { get => _ssid; private set => _ssid = value; }

        /// <summary>
        /// 信号强度（-1，-99则为没有连接）
        /// </summary>
        public sbyte RSSI
        {
            get
            {
                return _rssi;
            }
            private set
            {
                _rssi = value;
            }
        }

        /// <summary>
        /// 与参考热点的信号强度
        /// </summary>
        public SignalStrengths WifiSignalStrength
        {
            // Recomputed from the last RSSI on every read. Its value is therefore only as fresh as
            // the last signal-quality event.
            get
            {
                return SignalConverter.DBToStrength(RSSI);
            }
        }

        /// <summary>
        /// TCP server
        /// </summary>
        public byte TcpServerEndpoint { get => _tcpServerEndpoint; private set => _tcpServerEndpoint = value; }

        /// <summary>
        /// UDP server
        /// </summary>
        public byte UdpServerEndpoint { get => _udpServerEndpoint; private set => _udpServerEndpoint = value; }

        /// <summary>
        /// 返回扫描到的Wifi信号列表
        /// </summary>
        public List<wifi_msg_sme_scan_sort_result_evt_t> AccessPoints
        {
            // Returns the live list, not a copy. StartScan clears it, and the receive thread adds
            // or removes entries while a scan runs. Callers iterating it during a scan can see it
            // change.
            get
            {
                return _accessPoints;
            }
        }

        public static bool LogEnable
        {
            get
            {
                return s_LogEnable;
            }
            set
            {
                s_LogEnable = value;
            }
        }
        #endregion

        #region 变量2

        /// <summary>
        /// Serialises every command. A command writes, waits and reads the shared response store,
        /// so two overlapping commands would clear each other's responses. The C# lock is
        /// re-entrant, so a command may call another command on the same thread, as udp_connect
        /// does with udp_bind.
        /// </summary>
        private object _sendCMDLocker = new object();

        private static WifiModule _entity = null;

        private CustomSerialPort _serialPort = null;

        //---接收处理
        private Thread _receviedThread = null;
        /// <summary>
        /// Bytes read from the port that do not yet form a complete frame. Only the receive thread
        /// touches it. A partial frame stays here until the rest arrives in a later read.
        /// </summary>
        private List<byte> _receiveBuffer = new List<byte>();

        //---cmd接收数据处理
        private ManualResetEvent _cmd_rsp_event = new ManualResetEvent(false);

        /// <summary>
        /// Responses received since the last Write, keyed by full header id. Write clears it before
        /// each command. A command can therefore only see a response that arrived after its own
        /// frame went out.
        /// </summary>
        private Dictionary<UInt32, wifi_cmd_packet> _cmd_rsp_packets = new Dictionary<UInt32, wifi_cmd_packet>();

        /// <summary>
        /// TCP endpoints the module has reported through endpoint-status events, including the TCP
        /// server. Close walks this list to shut them, and IsConnect searches it.
        /// </summary>
        private List<tcpip_endpoint> _endpoints = new List<tcpip_endpoint>();

        /// <summary>
        /// UDP endpoints opened by wifi_cmd_tcpip_udp_connect, keyed by remote IP and port. They
        /// are reused for later datagrams from the same peer.
        /// </summary>
        private List<udp_endpoint> udpEndpoints = new List<udp_endpoint>();

        private List<wifi_msg_sme_scan_sort_result_evt_t> _accessPoints = new List<wifi_msg_sme_scan_sort_result_evt_t>();

        //---gethost
        private string _ipAddressByDNS = string.Empty;

        //---信号强度循环变量
        private bool _isExitSignalQualityTh = false;
        /// <summary>
        /// Background thread that polls signal quality while a connection is up. It is null
        /// whenever no poller runs, so StartSignalQualityThread never starts a second one.
        /// </summary>
        private Thread _signalQualityTh = null;
        /// <summary>
        /// Lets StopSignalQualityThread cut the poller's 5-second wait short, so the thread sees
        /// the exit flag without delay.
        /// </summary>
        private AutoResetEvent _signalQualityEvent = new AutoResetEvent(false);


        /// <summary>
        /// Port name the Entity getter passes to the constructor. Unless the host reports a WLAN
        /// module, the getter does not set it to COM1.
        /// </summary>
        private static string comName = invalidName;

        private static string invalidName = "invalidWLAN";

        private static bool s_LogEnable = false;

        #endregion
        /// <summary>
        /// Only creates the port object. Nothing is opened here; Initial opens the port and starts
        /// the receive thread.
        /// </summary>
        private WifiModule(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            _serialPort = new CustomSerialPort(portName, baudRate, parity, dataBits, stopBits);
        }


        #region integrate with WLANSettings

        /// <summary>
        /// 模块初始化
        /// </summary>
        /// <param name="dhcp">是否DHCP</param>
        /// <returns></returns>
        public bool Initial(bool dhcp)
        {
            // The worker thread is created once per instance. UnInitialize aborts it and sets it
            // to null, so a later Initial creates a new one.
            if (_entity.WifiWaitingThread == null)
            {
                // Worker loop for AsyncOpen and AsyncClose. It sleeps on _waitHandle, runs the
                // first queued request, reports the outcome through the one-shot callback, and
                // then empties the queue.
                _entity.WifiWaitingThread = new Thread(() =>
                {
                    while (true)
                    {
                        // Wakes once per Set. A wake-up with an empty list, for example after
                        // UnInitialize, falls through and waits again.
                        _entity._waitHandle.WaitOne();
                        bool pass = false;
                        if (_entity.WaitingList.Count > 0)
                        {
                            // Opening uses the stored WLAN settings: the default static address,
                            // netmask and gateway, the DHCP flag, and the last SSID and password.
                            // IsOpened is stored only when Open reports success.
                            if (_entity.WaitingList.First() == "open")
                            {
                                if (Entity.Open(WLANSettings.DefaultStaticIP, WLANSettings.DefaultStaticNetmask, WLANSettings.DefaultStaticGateway, WLANSettings.DHCP, WLANSettings.LastSSIDName, WLANSettings.LastPassword))
                                {
                                    pass = true;
                                    WLANSettings.IsOpened = true;
                                }
                            }
                            else if (_entity.WaitingList.First() == "close")
                            {
                                // The disconnect runs first so that allowDisconnect is set before
                                // any link loss is reported. The resulting disconnected event then
                                // does not start the retry timer. The 50 ms pause lets the module
                                // handle it before the endpoints close.
                                Entity.DisConnect();
                                System.Threading.Thread.Sleep(50);
                                if (Entity.Close())
                                {
                                    pass = true;
                                    WLANSettings.IsOpened = false;
                                }
                            }

                            // The callback is cleared after one use, so a later request without a
                            // callback gets no stale report.
                            if (_entity.wlanSwitchCallback != null)
                            {
                                _entity.wlanSwitchCallback(pass);
                                _entity.wlanSwitchCallback = null;
                            }


                            // Cleared only after the callback has run, so isBusy stays true for
                            // the whole operation.
                            _entity.WaitingList.Clear();
                        }
                    }
                });
                // Background, so this never-ending loop does not keep the process alive.
                _entity.WifiWaitingThread.IsBackground = true;
                _entity.WifiWaitingThread.Start();
            }
            // The external module's power is switched off and on again, forcing a hardware restart
            // before the port is opened.
            Gpios.EnableExModulePower(false);
            Thread.Sleep(10);
            //开启电源
            Gpios.EnableExModulePower(true);

            //打开串口
            if (!SerialOpen()) return false;

            // Pause after power-up before the first command. The reset is sent without waiting for
            // a response, and the 4-second sleep afterwards gives the module time to reboot. The
            // boot event, which sets the version properties, arrives during that sleep.
            Thread.Sleep(200);
            //reset 模块
            if (!wifi_cmd_system_reset()) return false;
            //重置后等待 
            Thread.Sleep(TIMEOUT_LONG);
            //get mac地址
            if (!wifi_cmd_config_get_mac()) return false;

            // Only the DHCP property is stored. The module is not configured until Open sends the
            // TCP/IP settings. The MAC address itself arrives later as an event, not in the
            // response checked above.
            DHCP = dhcp;
            return true;
        }

        /// <summary>
        /// 模块销毁处理
        /// </summary>
        public void UnInitialize()
        {
            // 停止重连和信号质量线程
            this.IsRetryOn = false;
            // Both the retry timer and the signal poller stop before power is removed, so neither
            // sends commands to a dead port.
            StopSignalQualityThread();
            Connected = false;
            //去除电源
            Gpios.EnableExModulePower(false);
            //关闭串口
            SerialClose();
            // 停止线程
            try
            {
                // Abort stops the worker even while it is blocked on the wait handle. Join waits
                // up to 200 ms, and any exception is swallowed so the reference is always cleared.
                if (WifiWaitingThread != null)
                {
                    WifiWaitingThread.Abort();
                    WifiWaitingThread.Join(200);
                }
            }
            catch { }
            finally
            {
                WifiWaitingThread = null;
            }
        }
        /// <summary>
        /// Returns at once and always reports true. The real outcome comes later through the
        /// callback on the worker thread. The callback is stored before the request is queued, so
        /// the worker cannot run without it.
        /// </summary>
        public bool AsyncOpen(WLANSwitchCallBackDelegate callback)
        {
            wlanSwitchCallback = callback;
            Entity.WaitingList.Add("open");
            Entity._waitHandle.Set();
            return true;
        }

        /// <summary>
        /// Same pattern as AsyncOpen, queuing "close" instead. Because only the first queued entry
        /// is acted on, a close queued behind a pending open is dropped.
        /// </summary>
        public bool AsyncClose(WLANSwitchCallBackDelegate callback)
        {
            this.wlanSwitchCallback = callback;
            Entity.WaitingList.Add("close");
            Entity._waitHandle.Set();
            return true;
        }


        /// <summary>
        /// 打开wifi模块
        /// </summary>
        /// <param name="localIP"></param>静态ip地址
        /// <param name="netmask"></param>
        /// <param name="gateway"></param>
        /// <param name="dhcp"></param>是否DHCP动态分配ip地址
        /// <param name="ssid"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Open(
            string localIP, string netmask, string gateway, bool dhcp,
            string ssid, string password)
        {
            // 当传入的参数都不为空时，需要等待连接
            if (!string.IsNullOrEmpty(ssid) && !string.IsNullOrEmpty(password))
                needWaitConnect = true;
            // The steps run in a fixed order: client mode, wifi on, a 4-second settle, IP
            // settings, TCP server on port 8000, UDP server on port 8000, then optionally connect.
            // The first failure returns false and leaves the module partly set up; no undo is
            // done.
            ModuleState = WifiModuleState.WaitingForOpen;
            //设置client模式
            if (!wifi_cmd_sme_set_operating_mode(wifi_sme_mode.wifi_sme_mode_client)) return false;

            //开启wifi
            if (!wifi_cmd_sme_wifi_on()) return false;

            //开启后等待
            Thread.Sleep(TIMEOUT_LONG);

            //TCP IP 设置
            if (!wifi_cmd_tcpip_configure(localIP, netmask, gateway, dhcp)) return false;

            //设置tcp端口
            byte _endpoint;
            // Each command writes its own endpoint handle into the out value, so _endpoint is
            // reused for both servers.
            if (!wifi_cmd_tcpip_start_tcp_server(8000, out _endpoint)) return false;
            TcpServerEndpoint = _endpoint;

            //设置udp端口  从UTC动态切换软件版本时处于UTC状态 需要用到UDP连接
            if (!wifi_cmd_tcpip_start_udp_server(8000, out _endpoint)) return false;
            UdpServerEndpoint = _endpoint;

            // Without both an SSID and a password the module is left on but not associated. A true
            // result from Connect only means both commands were accepted; the association itself
            // is reported later by the connected event.
            if (!string.IsNullOrEmpty(ssid) && !string.IsNullOrEmpty(password))
                //连接AP
                return Connect(ssid, password);
            else
                return true;
        }

        /// <summary>
        /// 关闭wifi模块
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            // Setting allowDisconnect first means a disconnected event caused by this shutdown
            // does not turn the retry timer on.
            ModuleState = WifiModuleState.WaitingForClose;
            // Close results are ignored throughout, and the method always returns true.
            allowDisconnect = true;
            //关闭客户端
            for (int i = 0; i < _endpoints.Count; i++)
            {
                //TCP server 最后关闭
                if (_endpoints[i].Endpoint == TcpServerEndpoint)
                    continue;
                // Client endpoints close first and the TCP server last, so the server handle stays
                // valid while its accepted connections are shut.
                wifi_cmd_endpoint_close(_endpoints[i].Endpoint);
            }
            //关闭TCP server端
            wifi_cmd_endpoint_close(TcpServerEndpoint);
            // The list is emptied even when some close commands failed, so IsConnect reports
            // nothing afterwards.
            _endpoints.Clear();

            //关闭udp endpoint
            for (int i = 0; i < udpEndpoints.Count; i++)
            {
                if (udpEndpoints[i].Endpoint == UdpServerEndpoint)
                    continue;
                wifi_cmd_endpoint_close(udpEndpoints[i].Endpoint);
            }

            // 关闭udp server端
            wifi_cmd_endpoint_close(UdpServerEndpoint);

            udpEndpoints.Clear();

            // Short pauses around wifi-off give the module time to handle the endpoint closes and
            // the power-down. The wifi-off result is ignored; the wifi-off event sets Opened and
            // ModuleState.
            Thread.Sleep(50);
            //关闭wifi
            wifi_cmd_sme_wifi_off();
            Thread.Sleep(50);
            return true;
        }

        /// <summary>
        /// 连接AP
        /// </summary>
        /// <param name="ssid"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Connect(string ssid, string password)
        {
            // An existing association is dropped first. If that disconnect is refused, nothing
            // else is sent and the state does not change.
            if (this.Connected)
            {
                if (!wifi_cmd_sme_disconnect())
                {
                    return false;
                }
            }

            // The password is sent before the SSID because the connect command uses the password
            // already stored in the module. Connected and ModuleState change later, when the
            // connected or connect-failed event arrives.
            ModuleState = WifiModuleState.Connecting;

            //设置密码
            if (!wifi_cmd_sme_set_password(password))
            {
                return false;
            }
            else if (!wifi_cmd_sme_connect_ssid(ssid))
            {
                return false;
            }
            // SSID records what was requested, whether or not the association succeeds.
            SSID = ssid;
            return true;
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        public bool DisConnect()
        {
            // Marks the disconnect as intended, so the disconnected event that follows sets
            // IsRetryOn to false instead of starting reconnects.
            allowDisconnect = true;
            return wifi_cmd_sme_disconnect();
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool Send(byte endpoint, byte[] data)
        {
            // A null buffer returns false at once. An empty buffer goes out as a single frame
            // whose payload holds only the endpoint and a length of zero.
            if (data != null)
            {
                // The send frame carries the data length in one byte, so larger buffers are split
                // into 255-byte chunks.
                if (data.Length > 255)
                {
                    bool ok = true;

                    //分包发送
                    int i = 0;
                    List<byte> bytes = new List<byte>(data);
                    // For 600 bytes: chunks at 0 and 255 go out, and at i = 510 the test 765 <=
                    // 600 fails. The remaining 90 bytes are sent below. With exactly 510 bytes
                    // nothing remains. The first failed chunk stops the loop and the whole call
                    // returns false, even though earlier chunks were already sent.
                    while (i + 255 <= data.Length)
                    {
                        ok &= wifi_cmd_endpoint_send(endpoint, bytes.GetRange(i, 255).ToArray());
                        if (ok)
                            i += 255;
                        else
                            break;
                    }
                    // Sends the tail that is shorter than 255 bytes. It is skipped when an earlier
                    // chunk failed or the length was an exact multiple of 255.
                    if (ok && (data.Length > i))
                        ok &= wifi_cmd_endpoint_send(endpoint, bytes.GetRange(i, data.Length - i).ToArray());

                    return ok;
                }
                else
                    return wifi_cmd_endpoint_send(endpoint, data);
            }
            else
                return false;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        public bool CloseEndpoint(byte endpoint)
        {
            // The local lists change only when the module accepts the close. If it refuses, the
            // endpoint stays listed.
            if (wifi_cmd_endpoint_close(endpoint))
            {
                int ix = this._endpoints.FindIndex(x => x.Endpoint == endpoint);
                if (ix >= 0)
                {
                    this._endpoints.RemoveAt(ix);
                }

                // The same handle is also removed from the UDP list. A handle belongs to one list
                // or the other, so at most one removal has any effect.
                ix = this.udpEndpoints.FindIndex(x => x.Endpoint == endpoint);
                if (ix >= 0)
                {
                    this.udpEndpoints.RemoveAt(ix);
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 扫描Wifi设备
        /// </summary>
        /// <returns></returns>
        public bool StartScan()
        {
            //清空旧列表
            _accessPoints.Clear();
            // The list is cleared before the scan starts. Results then come in as scan-result
            // events, and OnWGM_WifiModuleScanFinished fires when the module reports the scan
            // done.
            return wifi_cmd_sme_start_scan();
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        /// <returns></returns>
        public bool StopScan()
        {
            return wifi_cmd_sme_stop_scan();
        }


        /// <summary>
        /// 设置网络
        /// </summary>
        /// <param name="localIP"></param>
        /// <param name="netmask"></param>
        /// <param name="gateway"></param>
        /// <param name="dhcp"></param>
        /// <returns></returns>
        public bool SetTCPIPConfig(string localIP, string netmask, string gateway, bool dhcp)
        {
            return wifi_cmd_tcpip_configure(localIP, netmask, gateway, dhcp);
        }

        /// <summary>
        /// On any failure the endpoint stays 0xFF. The port is cast to ushort, so values outside
        /// 0–65535 wrap rather than fail.
        /// </summary>
        public bool ConnectToServer(string serverIP, int serverPort, out Byte endpoint)
        {
            endpoint = 0xFF;
            //判断serverIP是否ip地址
            string ip = serverIP;
            string pattern_tcpip = "^((2(5[0-5]|[0-4]\\d))|[0-1]?\\d{1,2})(\\.((2(5[0-5]|[0-4]\\d))|[0-1]?\\d{1,2})){3}$";
            if (!Regex.IsMatch(ip, pattern_tcpip))
            {
                // GetHostByName can return true with an empty address when the DNS result has not
                // arrived within its 500 ms pause. The empty check below turns that case into
                // false.
                if (GetHostByName(serverIP, out ip))
                {
                    if (!string.IsNullOrEmpty(ip))
                        return wifi_cmd_tcpip_tcp_connect(ip, (ushort)serverPort, out endpoint);
                    return false;
                }
                else
                    return false;
            }
            else
                return wifi_cmd_tcpip_tcp_connect(ip, (ushort)serverPort, out endpoint);
        }

        /// <summary>
        /// 根据dns获取ip
        /// </summary>
        /// <param name="serverName">serverName：域名</param>
        /// <param name="ipAddress">ip地址</param>
        /// <returns></returns>
        public bool GetHostByName(string serverName, out string ipAddress)
        {
            // The lookup is two-step. The command only starts it, and the address arrives as a
            // separate event that writes _ipAddressByDNS on the receive thread.
            ipAddress = string.Empty;
            // The command clears _ipAddressByDNS under the lock first, so a result from an earlier
            // lookup cannot be returned.
            if (wifi_cmd_tcpip_dns_gethostbyname(serverName))
            {
                //延时获取IP
                Thread.Sleep(TIMEOUT_SHORT);
                // This is whatever the result event has stored by now: empty if it is late or if
                // the module reported an error. True here only means the lookup was accepted.
                ipAddress = _ipAddressByDNS;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否已经连接
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        public bool IsConnect(byte endpoint)
        {
            // Only endpoints reported by endpoint-status events are known here. UDP endpoints are
            // never listed, so this is always false for them.
            return (_endpoints.FindIndex(x => x.Endpoint == endpoint) >= 0);
        }

        /// <summary>
        /// 是否重连
        /// </summary>
        public bool IsRetryOn
        {
            get
            {
                return isRetryOn;
            }
            set
            {
                // Only a real change does anything. Turning retry on creates a timer whose first
                // tick is immediate and which repeats every RetryTime. Turning it off disposes the
                // timer and resets the attempt count.
                if (isRetryOn != value)
                {
                    isRetryOn = value;
                    // Set to false by the connected event and by UnInitialize, and by RetryConnect
                    // after 30 attempts.
                    if (!isRetryOn && RetryConnectTimer != null)
                    {
                        LogHelper.WriteInfo(typeof(string), "WIFI connectted");
                        RetryConnectTimer.Dispose();
                        RetryConnectTimer = null;
                        RetryCount = 0;
                    }

                    if (isRetryOn && RetryConnectTimer == null)
                    {
                        LogHelper.WriteInfo(typeof(string), "WIFI disconnect");
                        // A due time of 0 makes the first reconnect attempt happen at once on a
                        // thread-pool thread. Later attempts follow every 10 seconds.
                        RetryConnectTimer = new Timer(RetryConnect, null, 0, RetryTime);
                    }
                }

            }
        }

        /// <summary>
        /// 重连时间间隔
        /// </summary>
        private uint RetryTime = 10000;

        /// <summary>
        /// 重试次数
        /// </summary>
        private uint RetryCount = 0;

        /// <summary>
        /// Backing field read by RetryConnect on the timer thread. It is also written from the
        /// receive thread and from callers of UnInitialize.
        /// </summary>
        private bool isRetryOn = false;

        /// <summary>
        /// 重连
        /// </summary>
        /// <param name="obj"></param>
        private void RetryConnect(object obj)
        {
            // Timer callback. While retry is on, each tick tries to connect with the last saved
            // SSID and password and counts the attempt. After 30 attempts, about five minutes at
            // 10 seconds each, retrying stops.
            if (this.isRetryOn)
            {
                // The saved settings are read on every tick, so credentials changed while retrying
                // apply to the next attempt. If either value is empty, no connect is sent but the
                // attempt still counts.
                string ssid = WLANSettings.LastSSIDName;
                string psd = WLANSettings.LastPassword;

                // 认为是已经打开，且不在连接的情况下
                if (!(string.IsNullOrEmpty(ssid) || string.IsNullOrEmpty(psd)))
                    WifiModule.Entity.Connect(ssid, psd);

                // RetryCount is reset only when the timer is disposed. A later disconnect
                // therefore starts again with a full 30 attempts.
                RetryCount++;

                // 如果重试大于一定时间， 则不再重试
                if (RetryCount >= 30)
                {
                    this.IsRetryOn = false;
                }

                // At the 30th attempt the IsRetryOn setter has already disposed the timer and set
                // it to null, so this re-arm is skipped. Otherwise the timer is pushed back a full
                // interval from the end of this attempt.
                if (RetryConnectTimer != null)
                    RetryConnectTimer.Change(RetryTime, RetryTime);
            }
            else
            {
                // Reached when retry was turned off after this tick had already been queued. The
                // timer is disposed here in case the setter did not do it.
                if (RetryConnectTimer != null)
                {
                    RetryConnectTimer.Dispose();
                    RetryConnectTimer = null;
                    RetryCount = 0;
                }
            }
        }

        #endregion

        #region 内部函数

        /// <summary>
        /// 创建接收线程
        /// </summary>
        private bool SerialOpen()
        {
            // Any exception from opening the port, such as the port being in use or missing,
            // becomes false. The receive thread is started only once and is reused if the port is
            // reopened.
            try
            {
                _serialPort.Open();
                if (_serialPort.IsOpen)
                {
                    if (_receviedThread == null)
                    {
                        _receviedThread = new Thread(OnReceiving);
                        _receviedThread.IsBackground = true;
                        _receviedThread.Start();
                    }
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 关闭串口
        /// </summary>
        private bool SerialClose()
        {
            // The receive thread is aborted before the port closes, because it is blocked in
            // WaitCommEvent on the port handle. The reference is cleared even if abort or join
            // throws, so SerialOpen starts a new thread next time.
            try
            {
                if (_receviedThread != null)
                {
                    _receviedThread.Abort();
                    _receviedThread.Join(200);
                }
            }
            catch { }
            finally
            {
                _receviedThread = null;
            }
            _serialPort.Close();
            return true;
        }

        /// <summary>
        /// 串口数据写入
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="data"></param>
        private void Write(byte[] msg, byte[] data)
        {
            //重置事件
            _cmd_rsp_event.Reset();
            // The response store and signal are reset before writing. A response left over from an
            // earlier command cannot satisfy the coming wait. The signal is set by the first
            // response of any id, so each caller still checks the store for its own id.
            _cmd_rsp_packets.Clear();

            // Header and payload are written as two separate writes. Either part may be null or
            // empty and is then skipped.
            if (msg != null && msg.Length > 0)
                _serialPort.Write(msg, 0, msg.Length);
            if (data != null && data.Length > 0)
                _serialPort.Write(data, 0, data.Length);
        }

        /// <summary>
        /// 串口数据接收
        /// </summary>
        private void OnReceiving()
        {
            // Runs for as long as the port is open and only ends when SerialClose aborts it. All
            // frame parsing and every event handler run on this thread.
            UInt32 CommEvent = 0;
            // The read buffer starts at 2048 bytes and grows when more bytes are queued than it
            // holds. It never shrinks.
            UInt32 nBufferSize = BGLIB_MSG_MAXLEN - BGLIB_MSG_HEADER_LEN;
            byte[] szBuffer = new byte[nBufferSize];

            CustomSerialPort.COMSTAT cs = new CustomSerialPort.COMSTAT();
            UInt32 ErrorFlags = 0;
            UInt32 BytesRead = 0;
            Int32 read = 0;

            //创建读取线程以读取输入队列
            Int32 fd = _serialPort.Handle;

            // Only the received-character event is watched. The mask is set again after each wait.
            Boolean Result = CustomSerialPort.SetCommMask(fd, CustomSerialPort.EV_RXCHAR);

            while (true)
            {
                //挂起并等待事件发生
                if (Result = CustomSerialPort.WaitCommEvent(fd, out CommEvent, IntPtr.Zero))
                {
                    // If WaitCommEvent fails, the loop goes straight back to waiting without
                    // reading anything.
                    CustomSerialPort.SetCommMask(fd, CustomSerialPort.EV_RXCHAR);

                    if ((CommEvent & CustomSerialPort.EV_RXCHAR) != 0)
                    {
                        // ClearCommError reports both line errors and the number of queued input
                        // bytes. When an error flag is set, the transmit queue is purged and no
                        // input is read this round; the input stays queued for the next event.
                        if (CustomSerialPort.ClearCommError((IntPtr)fd, ref ErrorFlags, ref cs) == true && ErrorFlags != 0)
                            CustomSerialPort.PurgeComm(fd, CustomSerialPort.PURGE_TXABORT | CustomSerialPort.PURGE_TXCLEAR);
                        else
                        {
                            // The queue length comes from the COMSTAT filled in above. An empty
                            // queue skips the read.
                            BytesRead = cs.cbInQue;
                            if (BytesRead == 0) continue;
                            read = 0;
                            //必要时分配缓冲区
                            if (BytesRead > nBufferSize)
                            {
                                // Grows the buffer to the queued count, for example 3000 bytes, so
                                // the whole queue fits in one read.
                                nBufferSize = BytesRead;
                                szBuffer = new byte[nBufferSize];
                            }

                            // The read can return fewer bytes than requested. Only the returned
                            // count is copied into the frame buffer.
                            CustomSerialPort.ReadFile(fd, szBuffer, (int)BytesRead, ref read, 0);

                            if (read > 0)
                            {
                                //输入队列
                                for (int i = 0; i < read; i++)
                                    _receiveBuffer.Add(szBuffer[i]);

                                // Takes out as many complete frames as the buffer holds. A
                                // trailing partial frame stops the loop and waits for more bytes.
                                while (_receiveBuffer.Count >= BGLIB_MSG_HEADER_LEN)
                                {
                                    // The four header bytes are read little-endian, so byte 0 is
                                    // the lowest byte of the id.
                                    uint header = BitConverter.ToUInt32(_receiveBuffer.GetRange(0, BGLIB_MSG_HEADER_LEN).ToArray(), 0);
                                    // Length is bits 0–2 of byte 0 as the high part and byte 1 as
                                    // the low part. Header 08 04 03 05 gives (0 << 8) | 4 = 4, and
                                    // header 09 01 05 00 gives (1 << 8) | 1 = 257.
                                    uint payload_length = ((header & 0x07) << 8) | ((header & 0xff00) >> 8);
                                    // A frame is taken only once header and payload are both
                                    // present. Bytes are never skipped to find a new frame start,
                                    // so one corrupt header misaligns all the frames that follow
                                    // it.
                                    if (_receiveBuffer.Count >= BGLIB_MSG_HEADER_LEN + payload_length)
                                    {
                                        wifi_cmd_packet packet = new wifi_cmd_packet(_receiveBuffer[0], _receiveBuffer[1], _receiveBuffer[2], _receiveBuffer[3]);
                                        packet.Data = _receiveBuffer.GetRange(BGLIB_MSG_HEADER_LEN, (int)payload_length).ToArray();
                                        // The frame is removed before it is handled, so an
                                        // exception in a handler cannot cause the same frame to be
                                        // handled twice.
                                        _receiveBuffer.RemoveRange(0, BGLIB_MSG_HEADER_LEN + (int)payload_length);

                                        // Events are handled inline on this thread. An event
                                        // handler that blocks also delays every later response,
                                        // including the one a command method is waiting for.
                                        if (packet.IsEvent) OnEventPacket(packet);//处理事件
                                        else  //处理命令响应
                                        {
                                            // A repeated id replaces the earlier response, so the
                                            // waiter reads the newest one.
                                            if (_cmd_rsp_packets.ContainsKey(packet.ID))
                                                _cmd_rsp_packets[packet.ID] = packet;
                                            else
                                                _cmd_rsp_packets.Add(packet.ID, packet);
                                            //事件信号
                                            _cmd_rsp_event.Set();
                                        }
                                    }
                                    else
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理事件
        /// </summary>
        /// <param name="packet"></param>
        private void OnEventPacket(wifi_cmd_packet packet)
        {
            // Each case reads its fields at fixed byte offsets in the payload. The switch runs on
            // the receive thread, so handlers that wait for a command response must move to
            // another thread.
            switch (packet.ID)
            {
                #region 启动事件
                case wifi_evt_system_boot_id: //模块重新启动后得到的事件
                    // Boot payload: hardware and loader versions as ushorts at offsets 0 and 2,
                    // then three ushorts at 4, 6 and 8 joined as "a.b.c". A length-prefixed build
                    // string at offset 10 is added after one more dot when it is not empty.
                    HWVersion = BitConverter.ToUInt16(packet.Data, 0);
                    LoaderVersion = BitConverter.ToUInt16(packet.Data, 2);
                    string softVersion = string.Format("{0}.{1}.{2}",
                        BitConverter.ToUInt16(packet.Data, 4),
                        BitConverter.ToUInt16(packet.Data, 6),
                        BitConverter.ToUInt16(packet.Data, 8));
                    // The .len and .data pair returned here gives the byte count and bytes that
                    // are decoded as UTF-8.
                    var str_len = uint8array.TryParse(packet.Data, 10);
                    var build_string_str = Encoding.UTF8.GetString(str_len.data, 0, str_len.len);
                    if (!String.IsNullOrEmpty(build_string_str))
                        SWVersion = string.Format("{0}.{1}", softVersion, build_string_str);
                    else
                        SWVersion = softVersion;
                    break;
                #endregion
                #region 配置事件
                case wifi_evt_config_mac_address_id: //已得到mac地址
                    // MAC is built from payload bytes 1 to 6 as colon-separated hex; byte 0 is not
                    // part of it.
                    MAC = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                        packet.Data[1], packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5], packet.Data[6]);
                    break;
                #endregion
                #region 信号连接事件
                case wifi_evt_sme_wifi_is_on_id: //wifi已开启
                    // A result code of 0 at offset 0 marks success; any other value leaves Opened
                    // and ModuleState as they were.
                    if (BitConverter.ToUInt16(packet.Data, 0) == 0)
                    {
                        Opened = true;
                        // Sleeping here pauses the receive thread for 2 seconds, so no frame is
                        // handled until WifiOn is reported.
                        Thread.Sleep(TIMEOUT_MEDIUM);
                        ModuleState = WifiModuleState.WifiOn;
                    }
                    break;

                case wifi_evt_sme_wifi_is_off_id: //wifi已关闭
                    if (BitConverter.ToUInt16(packet.Data, 0) == 0)
                    {
                        Opened = false;
                        ModuleState = WifiModuleState.WifiOff;
                    }
                    break;
                case wifi_evt_sme_signal_quality_id: //信号质量好
                    //信号强度,-1 ,-99 则为没有连接
                    RSSI = (sbyte)packet.Data[0];
                    break;
                #endregion
                #region 扫描事件
                case wifi_evt_sme_scan_result_id://查询得到AP
                    // Scan-result payload: 6-byte BSSID, signed RSSI at 6, channel as Int16 at 7,
                    // signed SNR at 9, security byte at 10, and a length-prefixed SSID at 11.
                    // Results are appended in the order they come in, with no check for
                    // duplicates.
                    byte[] bssid = new byte[6];//AP地址
                    Array.Copy(packet.Data, 0, bssid, 0, 6);
                    sbyte rssi = (sbyte)packet.Data[6];//信号强度
                    Int16 channel_mhz = BitConverter.ToInt16(packet.Data, 7);
                    sbyte snr = (sbyte)packet.Data[9];
                    byte security = packet.Data[10];
                    var ssid_len = uint8array.TryParse(packet.Data, 11);
                    var ssid = Encoding.UTF8.GetString(ssid_len.data, 0, ssid_len.len);
                    wifi_msg_sme_scan_sort_result_evt_t item = new wifi_msg_sme_scan_sort_result_evt_t(bssid,rssi,channel_mhz, snr,security, ssid);
                    _accessPoints.Add(item);
                    break;
                case wifi_evt_sme_scan_result_drop_id://流量超载，部分得到AP未上报
                    // Only the first stored entry whose BSSID text matches is removed. BSSID_STR
                    // must use the same upper-case colon format for a match to be found.
                    var drop_bssid = string.Format("{0:X2}:{1:X2}:{2:X2}:{3:X2}:{4:X2}:{5:X2}",
                            packet.Data[0], packet.Data[1], packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5]);
                    int index = _accessPoints.FindIndex(x => x.BSSID_STR == drop_bssid);
                    if (index >= 0)
                        _accessPoints.RemoveAt(index);
                    break;
                case wifi_evt_sme_scanned_id://所有AP已扫描得到
                    // The handler runs on the receive thread. It may read AccessPoints there,
                    // since no more results are added once the scan is done.
                    if (OnWGM_WifiModuleScanFinished != null)
                        OnWGM_WifiModuleScanFinished();
                    break;
                #endregion

                #region 连接信号
                case wifi_evt_sme_connect_failed_id:
                    ModuleState = WifiModuleState.ConnectFailed;
                    break;
                case wifi_evt_sme_connect_retry_id:
                    break;
                case wifi_evt_sme_connected_id:
                    // A status of 0 means associated. The update runs only on the change from not
                    // connected to connected. RSSI is set to -1 until the poller gets a reading,
                    // polling starts, and both retrying and the intended-disconnect flag are
                    // cleared.
                    if (packet.Data[0] == 0)
                    {
                        // A repeated success event is ignored, so the signal poller is not
                        // restarted.
                        if (!Connected)
                        {
                            Connected = true;
                            RSSI = -1;
                            StartSignalQualityThread();
                            ModuleState = WifiModuleState.Connected;
                            this.IsRetryOn = false;
                            allowDisconnect = false;
                        }
                    }
                    else
                    {
                        // A non-zero status while connected is treated like a lost link. Polling
                        // stops and the retry timer starts, whatever allowDisconnect holds.
                        if (Connected)
                        {
                            Connected = false;
                            StopSignalQualityThread();
                            ModuleState = WifiModuleState.Disconnected;
                            this.IsRetryOn = true;
                        }
                    }
                    break;
                case wifi_evt_sme_disconnected_id:
                    Connected = false;
                    StopSignalQualityThread();
                    ModuleState = WifiModuleState.Disconnected;
                    // Retrying starts only for a disconnect that DisConnect or Close did not ask
                    // for. For example, after DisConnect, allowDisconnect is true and IsRetryOn
                    // becomes false.
                    this.IsRetryOn = !allowDisconnect;
                    break;

                #endregion

                #region 网络事件
                case wifi_evt_tcpip_endpoint_status_id:
                    // Endpoint-status payload: endpoint id at 0, local IPv4 at 1–4 and port at 5,
                    // remote IPv4 at 7–10 and port at 11. The ports are read little-endian.
                    tcpip_endpoint tcpip_Endpoint = new tcpip_endpoint(packet.Data[0],
                        string.Format("{0}.{1}.{2}.{3}", packet.Data[1], packet.Data[2], packet.Data[3], packet.Data[4]),
                        BitConverter.ToUInt16(packet.Data, 5),
                        string.Format("{0}.{1}.{2}.{3}", packet.Data[7], packet.Data[8], packet.Data[9], packet.Data[10]),
                        BitConverter.ToUInt16(packet.Data, 11));


                    // An endpoint is added only the first time it is reported. Later status events
                    // for the same id leave the stored addresses unchanged.
                    if (_endpoints.FindIndex(x => x.Endpoint == tcpip_Endpoint.Endpoint) < 0)
                        _endpoints.Add(tcpip_Endpoint);
                    if (LogEnable)
                    {
                        LogHelper.WriteInfo(typeof(WifiModule), string.Format("wifi_evt_tcpip_endpoint_status_id: {0},{1},{2},{3}, {4}", tcpip_Endpoint.LocalIP, tcpip_Endpoint.LocalPort, tcpip_Endpoint.RemoteIP, tcpip_Endpoint.RemotePort, tcpip_Endpoint.Endpoint));
                    }
                    break;
                #endregion

                #region 网络配置事件
                case wifi_evt_tcpip_configuration_id://配置改变
                    // Address, netmask and gateway are four bytes each at offsets 0, 4 and 8,
                    // written as dotted decimal. Byte 12 equal to 1 means DHCP.
                    LocalIP = string.Format("{0}.{1}.{2}.{3}",
                                    packet.Data[0], packet.Data[1], packet.Data[2], packet.Data[3]);
                    Netmask = string.Format("{0}.{1}.{2}.{3}",
                                    packet.Data[4], packet.Data[5], packet.Data[6], packet.Data[7]);
                    Gateway = string.Format("{0}.{1}.{2}.{3}",
                                    packet.Data[8], packet.Data[9], packet.Data[10], packet.Data[11]);
                    DHCP = packet.Data[12] == 1;

                    // The IP-changed event is raised only when the state is Connected. A
                    // configuration that arrives before association updates the properties
                    // silently.
                    if (ModuleState == WifiModuleState.Connected && OnWGM_WifiModuleGetIPChanged != null)
                        OnWGM_WifiModuleGetIPChanged();
                    break;
                #endregion

                #region 端口接收数据
                case wifi_evt_tcpip_udp_data_id:
                    byte endpoint = 0xFF;
                    // Handled on a thread-pool thread because udp_connect waits for a command
                    // response. That response is only stored by this receive thread, so waiting
                    // here would always time out.
                    ThreadPool.QueueUserWorkItem(delegate (object state)
                    {
                        // The sender's IPv4 is read from bytes 1–4 and its port from 5. That peer
                        // gets a UDP endpoint, either reused or newly connected, so that the
                        // handler receives a handle it can reply on. If connecting fails, the
                        // handle is 0xFF.
                        wifi_cmd_tcpip_udp_connect(string.Format("{0}.{1}.{2}.{3}", packet.Data[1],
                            packet.Data[2], packet.Data[3], packet.Data[4]),
                            BitConverter.ToUInt16(packet.Data, 5), out endpoint);

                        if (OnWGM_WifiModuleDataReceived != null)
                        {
                            // The datagram is the length-prefixed block at offset 7. It is
                            // delivered even when the endpoint could not be set up.
                            OnWGM_WifiModuleDataReceived(endpoint, uint8array.TryParse(packet.Data, 7).data);
                        }

                    });
                    break;

                case wifi_evt_endpoint_data_id://端口接收数据
                    // Endpoint id at offset 0, length-prefixed data from offset 1. The handler
                    // runs on the receive thread.
                    if (OnWGM_WifiModuleDataReceived != null)
                        OnWGM_WifiModuleDataReceived(packet.Data[0], (uint8array.TryParse(packet.Data, 1)).data);
                    break;
                case wifi_evt_endpoint_closing_id://端口关闭
                    // The closing endpoint is read from byte 2. Nothing is removed from _endpoints
                    // here; CloseEndpoint or Close does that.
                    if (OnWGM_WifiModuleEndpointClosed != null)
                        OnWGM_WifiModuleEndpointClosed(packet.Data[2]);
                    break;
                case wifi_evt_endpoint_error_id://端口发送异常
                    if (OnWGM_WifiModuleEndpointClosed != null)
                        OnWGM_WifiModuleEndpointClosed(packet.Data[2]);
                    break;
                case wifi_evt_endpoint_syntax_error_id://端口发送异常
                    break;
                case wifi_evt_endpoint_status_id://端口状态改变
                    break;
                #endregion
                #region TCPIP消息-dns
                case wifi_evt_tcpip_dns_configuration_id://DNS配置
                    break;
                case wifi_evt_tcpip_dns_gethostbyname_result_id://GetHostByName结果
                    // On result 0 the IPv4 address at bytes 2–5 is stored for GetHostByName to
                    // read. A failure leaves the field empty, as the lookup command left it.
                    if (BitConverter.ToUInt16(packet.Data, 0) == 0)
                    {
                        _ipAddressByDNS = string.Format("{0}.{1}.{2}.{3}", packet.Data[2], packet.Data[3], packet.Data[4], packet.Data[5]);
                    }
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// 启动信号质量循环更新线程
        /// </summary>
        private void StartSignalQualityThread()
        {
            // The exit flag is cleared first, so a poller whose stop has been asked for but has
            // not yet been seen keeps running instead of exiting.
            _isExitSignalQualityTh = false;
            // At most one poller exists. A second connected event while it runs only clears the
            // flag.
            if (_signalQualityTh == null)
            {
                _signalQualityTh = new Thread(SignalQualityOnGoing);
                _signalQualityTh.IsBackground = true;
                _signalQualityTh.Start();
            }
        }
        /// <summary>
        /// Every cycle reports the RSSI from the last cycle, then asks the module for a new
        /// reading. That reading arrives as an event, so the value reported lags one cycle, up to 5
        /// seconds.
        /// </summary>
        private void SignalQualityOnGoing()
        {
            while (!_isExitSignalQualityTh)
            {
                // The first report after connecting is the -1 set by the connected event.
                if (OnWGM_WifiModuleSignalQualityChanged != null)
                    OnWGM_WifiModuleSignalQualityChanged(_rssi);

                // A failed request or a zero reading is followed by a sync command, probably as a
                // check that the link is still up. The sync result is ignored.
                if (!wifi_cmd_sme_get_signal_quality() || _rssi == 0)
                    wifi_cmd_system_sync();

                // The wait ends early only when StopSignalQualityThread signals. Otherwise it
                // lasts 5 seconds.
                _signalQualityEvent.WaitOne(5000, false);
            }
        }

        /// <summary>
        /// 停止线程
        /// </summary>
        private void StopSignalQualityThread()
        {
            // Usually called from the receive thread inside the disconnected event. The 50 ms
            // pause gives the poller a chance to see the flag before it is aborted.
            if (_signalQualityTh != null)
            {
                // The flag is set before the signal, so the woken poller reads true and leaves its
                // loop.
                _isExitSignalQualityTh = true;
                _signalQualityEvent.Set();
                // Abort ends the poller even if it is blocked in a command wait of up to 4
                // seconds. The reference is cleared in finally, so a later connect starts a fresh
                // thread.
                Thread.Sleep(50);
                if (_signalQualityTh != null)
                {
                    try
                    {
                        _signalQualityTh.Abort();
                        _signalQualityTh.Join(100);
                    }
                    catch { }
                    finally
                    {
                        _signalQualityTh = null;
                    }
                }
            }
        }

        #endregion

        #region 命令-system
        /// <summary>
        /// 同步
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_system_sync()
        {
            // Sends a bare header with no payload. Success means a frame with the hello response
            // id came back within 500 ms.
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_system_sync_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                // The wait returns on the first response of any kind, or after 500 ms. The result
                // comes only from the id check below.
                Write(msg, null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_system_hello_id))
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 问候
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_system_hello()
        {
            // Same exchange as sync, with the hello id used both as the frame sent and as the
            // expected response.
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_system_hello_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                Write(msg, null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_system_hello_id))
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_system_reset()
        {
            // Frame with a one-byte payload of 0. It returns true without waiting, because the
            // module restarts instead of answering. Initial sleeps afterwards so the module can
            // reboot.
            lock (_sendCMDLocker)
            {
                UInt32 cmd_id = wifi_cmd_system_reset_id;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add(0);

                Write(msg.ToArray(), null);
                return true;
            }
        }
        #endregion

        #region 命令-config
        /// <summary>
        /// 获取mac地址
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_config_get_mac()
        {
            // The header carries a one-byte payload holding 0. Success needs a response with
            // result 0. The MAC itself arrives in a separate event that sets MAC.
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x20108;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add(0);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                // Result codes are the first two payload bytes read little-endian. 0 means success
                // here and in the other commands.
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_config_get_mac_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_config_get_mac_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }
        #endregion

        #region 命令-sme
        /// <summary>
        /// 打开WIFI
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_sme_wifi_on()
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_sme_wifi_on_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                Write(msg, null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_wifi_on_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_wifi_on_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 关闭WIFI
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_sme_wifi_off()
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_sme_wifi_off_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                Write(msg, null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_wifi_off_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_wifi_off_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 设置工作模式
        /// </summary>
        /// <param name="mode"></param>工作模式
        /// <returns></returns>
        private bool wifi_cmd_sme_set_operating_mode(wifi_sme_mode mode)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0xa030108;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                // The mode goes out as a single byte. Open sends client mode before turning wifi
                // on.
                msg.Add((byte)mode);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_set_operating_mode_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_set_operating_mode_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 获取信号质量
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_sme_get_signal_quality()
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_sme_get_signal_quality_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                Write(msg, null);
                // Uses the 4-second wait. The reading comes back as a signal-quality event that
                // updates RSSI.
                _cmd_rsp_event.WaitOne(TIMEOUT_LONG, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_get_signal_quality_id) &&
                    BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_get_signal_quality_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 开始扫描
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_sme_start_scan()
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x3030208;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                // Two zero bytes of payload. The header gives the payload length as 2, and the
                // response result must be 0.
                msg.Add(0);
                msg.Add(0);
                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_start_scan_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_start_scan_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_sme_stop_scan()
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_sme_stop_scan_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                Write(msg, null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_stop_scan_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_stop_scan_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 设置密码
        /// </summary>
        /// <param name="password"></param>
        /// <returns></returns>
        private bool wifi_cmd_sme_set_password(string password)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                // Password bytes are ASCII, so non-ASCII characters are sent as '?'. The header
                // length is 1 + byte count. For "abc" the header is 0x05030408, sent as 08 04 03
                // 05, and the payload is a length byte of 3 followed by the bytes. The length byte
                // wraps above 255.
                byte[] passwordBytes = System.Text.Encoding.ASCII.GetBytes(password);
                //包头
                UInt32 cmd_id = (UInt32)((0x08 | ((1 + passwordBytes.Length) >> 8)) | (((1 + passwordBytes.Length) & 0xFF) << 8) | (0x3 << 16) | (0x5 << 24));
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add((byte)passwordBytes.Length);

                Write(msg.ToArray(), passwordBytes);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_set_password_id) && _cmd_rsp_packets[wifi_rsp_sme_set_password_id].Data[0] == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 按照ssid连接
        /// </summary>
        /// <param name="ssid"></param>
        /// <returns></returns>
        private bool wifi_cmd_sme_connect_ssid(string ssid)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                // SSID bytes are UTF-8, so a non-ASCII name takes more bytes than characters. The
                // header is built as for the password, with method 7 in byte 3.
                byte[] ssidbytes = System.Text.Encoding.UTF8.GetBytes(ssid);
                //包头
                UInt32 cmd_id = (UInt32)((0x08 | ((1 + ssidbytes.Length) >> 8)) | (((1 + ssidbytes.Length) & 0xFF) << 8) | (0x3 << 16) | (0x7 << 24));
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add((byte)ssidbytes.Length);

                Write(msg.ToArray(), ssidbytes);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_connect_ssid_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_connect_ssid_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 按照bssid连接
        /// </summary>
        /// <param name="bssid"></param>
        /// <returns></returns>
        private bool wifi_cmd_sme_connect_bssid(byte[] bssid)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x6030608;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                // The payload is the BSSID bytes as given. The header fixes the payload length at
                // 6, so a bssid of any other length gives a frame whose length is wrong.
                msg.AddRange(bssid);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_connect_bssid_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_connect_bssid_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        /// <returns></returns>
        private bool wifi_cmd_sme_disconnect()
        {
            // A bare header. The resulting link loss is reported later by the disconnected event.
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = wifi_rsp_sme_disconnect_id;
                byte[] msg = BitConverter.GetBytes(cmd_id);

                Write(msg, null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_sme_disconnect_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_sme_disconnect_id].Data, 0) == 0)
                    ret = true;

                return ret;
            }
        }

        #endregion

        #region 命令-tcpip
        /// <summary>
        /// 启动服务器
        /// </summary>
        /// <param name="port"></param>端口
        /// <param name="endpoint"></param>端点
        /// <returns></returns>
        private bool wifi_cmd_tcpip_start_tcp_server(ushort port, out byte endpoint)
        {
            lock (_sendCMDLocker)
            {
                // On failure the out value stays 0xFF. On success the module's endpoint handle
                // comes from payload byte 2, after the two result bytes.
                endpoint = 0xFF;
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x40308;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.AddRange(BitConverter.GetBytes(port));
                msg.Add(0);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_start_tcp_server_id)
                    && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_tcpip_start_tcp_server_id].Data, 0) == 0)
                {
                    // This handle is what Open stores in TcpServerEndpoint and what Close shuts
                    // last.
                    endpoint = _cmd_rsp_packets[wifi_rsp_tcpip_start_tcp_server_id].Data[2];
                    ret = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// 启动UDP服务器
        /// </summary>
        /// <param name="port"></param>端口
        /// <param name="endpoint"></param>端点
        /// <returns></returns>
        private bool wifi_cmd_tcpip_start_udp_server(ushort port, out byte endpoint)
        {
            lock (_sendCMDLocker)
            {
                // Port little-endian, then a final 0xff byte. The handle is taken from byte 2 as
                // in the TCP version.
                endpoint = 0xFF;
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x2040308;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.AddRange(BitConverter.GetBytes(port));
                msg.Add(0xff);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_start_udp_server_id)
                    && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_tcpip_start_udp_server_id].Data, 0) == 0)
                {
                    endpoint = _cmd_rsp_packets[wifi_rsp_tcpip_start_udp_server_id].Data[2];
                    ret = true;
                }
                return ret;
            }
        }

        /// <summary>
        /// 关闭端口通道
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        private bool wifi_cmd_endpoint_close(byte endpoint)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x4050108;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add(endpoint);

                Write(msg.ToArray(), null);
                // Uses the 4-second wait. The endpoint lists are not touched here; callers such as
                // CloseEndpoint and Close keep them up to date.
                _cmd_rsp_event.WaitOne(TIMEOUT_LONG, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_endpoint_close_id)
                    && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_endpoint_close_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }


        /// <summary>
        /// 通道发送数据
        /// </summary>
        /// <param name="endpoint"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool wifi_cmd_endpoint_send(byte endpoint, byte[] data)
        {
            lock (_sendCMDLocker)
            {
                // The header length is data + 2, counting the endpoint byte and the length byte.
                // For 255 bytes, 257 splits into 0x09 in byte 0 (bit 0 = 257 >> 8) and 0x01 in
                // byte 1. The length byte only holds the data length up to 255, which Send
                // guarantees by chunking.
                bool ret = false;
                //包头
                UInt32 cmd_id = (UInt32)((0x08 | ((data.Length + 2) >> 8)) | (((data.Length + 2) & 0xFF) << 8) | (0x5 << 16));
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add(endpoint);
                msg.Add((byte)data.Length);

                Write(msg.ToArray(), data);
                _cmd_rsp_event.WaitOne(TIMEOUT_LONG, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_endpoint_send_id))
                {
                    var p = _cmd_rsp_packets[wifi_rsp_endpoint_send_id];
                    // Same little-endian result code as the other commands, assembled by hand. A
                    // failure is logged only when LogEnable is set.
                    ushort err_code = (ushort)(p.Data[1] << 8 | p.Data[0]);
                    if (err_code == 0)
                        ret = true;
                    else
                    {
                        if (LogEnable)
                        {
                            var str = string.Format("wifi_rsp_endpoint_send_id: {0}, {1}, 0x{2:X4}", endpoint, data.Length, err_code);
                            LogHelper.WriteError(typeof(WifiModule), str);
                        }

                    }
                }
                else
                {
                    // The 4-second wait ran out without a send response, or an earlier unrelated
                    // response woke the wait; both show up as "no resp".
                    if (LogEnable)
                    {
                        var str = string.Format("wifi_rsp_endpoint_send_id: no resp, {0}, {1}", endpoint, data.Length);
                        LogHelper.WriteError(typeof(WifiModule), str);
                    }
                }
                return ret;
            }
        }


        /// <summary>
        /// 设置TCPIP
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="netmask"></param>
        /// <param name="gateway"></param>
        /// <param name="dhcp"></param>
        /// <returns></returns>
        private bool wifi_cmd_tcpip_configure(string ip, string netmask, string gateway, bool dhcp)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x4040d08;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                // IPAddress.Parse throws on text that is not an address, and the exception leaves
                // the method uncaught. IPv4 strings give the 4 bytes per field that the 13-byte
                // payload length in the header expects.
                msg.AddRange(IPAddress.Parse(ip).GetAddressBytes());
                msg.AddRange(IPAddress.Parse(netmask).GetAddressBytes());
                msg.AddRange(IPAddress.Parse(gateway).GetAddressBytes());
                msg.Add(dhcp ? (byte)1 : (byte)0);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_MEDIUM, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_configure_id) && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_tcpip_configure_id].Data, 0) == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        /// 连接服务器
        /// </summary>
        /// <param name="serverIP"></param>服务器IP地址
        /// <param name="serverPort"></param>端口
        /// <param name="endpoint"></param>端点
        /// <returns></returns>
        private bool wifi_cmd_tcpip_tcp_connect(string serverIP, ushort serverPort, out Byte endpoint)
        {
            lock (_sendCMDLocker)
            {
                // On any failure the endpoint stays 0xFF, including the case where no response
                // came back.
                endpoint = 0xFF;
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x1040708;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.AddRange(IPAddress.Parse(serverIP).GetAddressBytes());
                msg.AddRange(BitConverter.GetBytes(serverPort));
                msg.Add(0xFF);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_MEDIUM, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_tcp_connect_id))
                {
                    // A response with a non-zero result is logged along with the 0xFF endpoint.
                    ushort result = BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_tcpip_tcp_connect_id].Data, 0);
                    if (result == 0)
                    {
                        endpoint = _cmd_rsp_packets[wifi_rsp_tcpip_tcp_connect_id].Data[2];
                        ret = true;
                    }

                    // The new endpoint is not added to _endpoints here; that happens when the
                    // module sends an endpoint-status event for it.
                    if (LogEnable)
                    {
                        LogHelper.WriteInfo(typeof(WifiModule), string.Format("ServerIP:{0}, ServerPort:{1}, endPoint:{2}", serverIP, serverPort, endpoint));
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// 根据dns获取ip地址
        /// </summary>
        /// <param name="serverName"></param>hostname：域名
        /// <returns></returns>
        private bool wifi_cmd_tcpip_dns_gethostbyname(string serverName)
        {
            lock (_sendCMDLocker)
            {
                // The previous result is cleared before sending. GetHostByName then only sees an
                // address that the result event for this lookup wrote.
                _ipAddressByDNS = string.Empty;
                bool ret = false;
                // An empty name returns false without sending a frame.
                if (string.IsNullOrEmpty(serverName))
                    return false;
                byte[] serverNameBytes = System.Text.UTF8Encoding.UTF8.GetBytes(serverName);

                //包头
                UInt32 cmd_id = (UInt32)((0x08 | ((1 + serverNameBytes.Length) >> 8)) | (((1 + serverNameBytes.Length) & 0xFF) << 8) | (0x4 << 16) | (0x6 << 24));
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                // The name length goes out as one byte ahead of the name. The header counts 1 +
                // byte count as in the SSID command.
                msg.Add((byte)(serverNameBytes.Length));

                Write(msg.ToArray(), serverNameBytes);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                // Only the low byte of the result is checked, as in set_password.
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_dns_gethostbyname_id) && _cmd_rsp_packets[wifi_rsp_tcpip_dns_gethostbyname_id].Data[0] == 0)
                    ret = true;
                return ret;
            }
        }

        /// <summary>
        ///  创建个UDP连接
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="serverPort"></param>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        private bool wifi_cmd_tcpip_udp_connect(string serverIP, ushort serverPort, out Byte endpoint)
        {
            lock (_sendCMDLocker)
            {
                // An endpoint already opened to the same remote IP and port is reused without
                // talking to the module. Each sender therefore gets only one UDP endpoint until
                // Close or CloseEndpoint removes it.
                foreach (udp_endpoint item in udpEndpoints)
                {
                    if (item.RemoteIP == serverIP && item.RemotePort == serverPort)
                    {
                        endpoint = item.Endpoint;
                        return true;
                    }
                }

                // Payload: remote IPv4, port little-endian, and a final 0x00 byte. The handle
                // comes from response byte 2, as for TCP.
                endpoint = 0xFF;
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x3040708;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.AddRange(IPAddress.Parse(serverIP).GetAddressBytes());
                msg.AddRange(BitConverter.GetBytes(serverPort));
                msg.Add(0x00);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_MEDIUM, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_udp_connect_id))
                {
                    ushort result = BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_tcpip_udp_connect_id].Data, 0);
                    if (result == 0)
                    {
                        endpoint = _cmd_rsp_packets[wifi_rsp_tcpip_udp_connect_id].Data[2];
                        ret = true;
                        // The endpoint is recorded before the bind. It stays in the list, and is
                        // reused, even if the bind fails, because the bind result is ignored.
                        udpEndpoints.Add(new udp_endpoint(endpoint, serverIP, serverPort));
                        //如果绑定失败 会引起模块崩溃重启
                        cmd_tcpip_udp_bind(8000, endpoint);
                    }

                    if (LogEnable)
                    {
                        LogHelper.WriteInfo(typeof(WifiModule), string.Format("ServerIP:{0}, ServerPort:{1}, endPoint:{2}", serverIP, serverPort, endpoint));
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Sends the endpoint, the local port little-endian and a final 0xff byte. Success needs
        /// result 0. It is called while the caller already holds the lock, which the re-entrant
        /// lock allows.
        /// </summary>
        private bool cmd_tcpip_udp_bind(ushort port, byte endpoint)
        {
            lock (_sendCMDLocker)
            {
                bool ret = false;
                //包头
                UInt32 cmd_id = 0x7040408;
                List<byte> msg = new List<byte>();
                msg.AddRange(BitConverter.GetBytes(cmd_id));
                msg.Add(endpoint);
                // The port is written little-endian after the endpoint byte, matching the 4-byte
                // payload length in the header.
                msg.AddRange(BitConverter.GetBytes(port));

                msg.Add(0xff);

                Write(msg.ToArray(), null);
                _cmd_rsp_event.WaitOne(TIMEOUT_SHORT, false);
                if (_cmd_rsp_packets.ContainsKey(wifi_rsp_tcpip_udp_bind_id)
                    && BitConverter.ToUInt16(_cmd_rsp_packets[wifi_rsp_tcpip_udp_bind_id].Data, 0) == 0)
                {
                    ret = true;
                }
                return ret;
            }
        }
        #endregion


        /// <summary>
        /// Receives true when the queued open or close succeeded. It runs on the worker thread
        /// started in Initial.
        /// </summary>
        public delegate void WLANSwitchCallBackDelegate(bool pass);

    }
}
