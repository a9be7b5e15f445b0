/*
 * Runs one BGM111 Bluetooth module over a serial port as a single shared instance. Start opens the
 * port, hands it to NcpHostCommon through BGM111SerialPort, starts a background thread that feeds
 * module events to HandleEvent, and then queries the module; Stop undoes these in reverse. The
 * status moves between the four BLEServiceStatus values through the Status setter, which raises
 * OnStatusChanged on each real change. Events store the connection handle, attribute and MTU in
 * fields that SendData and the live data timer reuse later, so output goes to the last connection
 * and attribute the module reported.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Threading;
using BGM111V2.Common;
using BGM111V2.System;
using SelreFen.Comm.Core;
using SelreFen.IO.Log;
using VALBERA.BGM111;
using VALDENOR.Core.Settings.Configs;

namespace VALDENOR.BGM111
{
    /// <summary>
    /// Link state of the BLE service; its integer value is what the SCPI status query returns.
    /// </summary>
    public enum BLEServiceStatus
    {
        /// <summary>
        /// Holds from construction and after Stop, and again when the module reports a boot, until
        /// ConnectModule gets an answer.
        /// </summary>
        Disconnected,
        Connected,
        Broadcasting,
        PeerConnected
    }

    public delegate void BLEStatusChangedEventHandler(BLEServiceStatus curStatus, BLEServiceStatus preStatus);

    public delegate void BLEDataReceivedEventHandler(byte connection, ushort attribute, ble_uint8array arrayValue);

    public delegate void BLELiveDataReceivedEventHandler(byte connection, ushort attribute, byte[] bytes);

    /// <summary>
    /// Drives the BGM111 Bluetooth module on its UART: Connected once the module answers, Broadcasting
    /// while it advertises, PeerConnected while a phone is connected. What the phone writes comes out
    /// as OnDataReceived; SendData notifies the phone on the attribute it wrote last.
    /// </summary>
    public class BLEService
    {
        private const string PortName = "COM4";
        private const int BaudRate = 115200;

        /// <summary>
        /// Event ids that HandleEvent compares with the id that NcpHostCommon.ReadEvent returns;
        /// ids not listed here are read and ignored.
        /// </summary>
        private const uint evt_system_boot_id = 0x000100a0;
        private const uint evt_connection_opened_id = 0x000600a0;
        private const uint evt_connection_closed_id = 0x010600a0;
        private const uint evt_gatt_mtu_exchanged_id = 0x000900a0;
        private const uint evt_gatt_server_attribute_value_id = 0x000a00a0;

        /// <summary>
        /// Sent in as if the phone had asked, at each tick of the live data upload.
        /// </summary>
        private static readonly byte[] LiveDataCommand = Encoding.ASCII.GetBytes("DATA:LIV?\r\n");

        private static readonly BLEService _instance = new BLEService();

        public static BLEService Instance
        {
            get { return _instance; }
        }

        private readonly iSerialPort _port = new iSerialPort();
        /// <summary>
        /// Serializes Start and Stop; the event thread and the timer callback do not take it.
        /// </summary>
        private readonly object _locker = new object();
        private Thread _eventThread = null;
        /// <summary>
        /// Volatile because the event thread reads it in its loop condition while Stop clears it
        /// from another thread.
        /// </summary>
        private volatile bool _running = false;
        private Timer _liveDataTimer = null;
        private BLEServiceStatus _status = BLEServiceStatus.Disconnected;
        private bool _hasAdvertiseSet = false;
        private byte _advertiseHandle = 0;
        private byte[] _address = new byte[0];
        private byte _connection = 0;
        private ushort _attribute = 0;
        /// <summary>
        /// The starting MTU, which each new connection restores until an MTU exchange event
        /// replaces it.
        /// </summary>
        private int _mtu = 23;

        public event BLEStatusChangedEventHandler OnStatusChanged = null;
        public event BLEDataReceivedEventHandler OnDataReceived = null;
        public event BLELiveDataReceivedEventHandler OnBLELiveDataReceived = null;

        private BLEService()
        {
            FirmwareVersion = string.Empty;
        }

        public BLEServiceStatus Status
        {
            get { return _status; }
            // Raises the event only when the value really changes, with the new value first and
            // the previous one second, so setting Connected twice notifies once.
            private set
            {
                BLEServiceStatus pre = _status;
                if (pre == value) return;
                _status = value;
                if (OnStatusChanged != null) OnStatusChanged(value, pre);
            }
        }

        public string FirmwareVersion { get; private set; }

        public string BLEName
        {
            get { return BLESettings.Name; }
        }

        /// <summary>
        /// The module's address, most significant byte first; empty until the module answered.
        /// </summary>
        public string MACAddressText
        {
            // The bytes are written in reverse order; for example, the stored bytes 01 02 03 04 05
            // 06 give "06:05:04:03:02:01".
            get
            {
                string[] parts = new string[_address.Length];
                for (int i = 0; i < _address.Length; i++)
                    parts[i] = _address[_address.Length - 1 - i].ToString("X2");
                return string.Join(":", parts);
            }
        }

        public void Start()
        {
            lock (_locker)
            {
                // A second Start while running does nothing.
                if (_running) return;
                try
                {
                    _port.PortName = PortName;
                    _port.BaudRate = BaudRate;
                    _port.Parity = Parity.None;
                    _port.DataBits = 8;
                    _port.StopBits = StopBits.One;
                    // When the port does not open, Start returns without logging and with _running
                    // still false.
                    if (!_port.Open()) return;
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(typeof(BLEService), "Start: " + ex.Message);
                    return;
                }
                // NcpHostCommon must have the port before the thread starts, and _running must be
                // true first, or EventLoop would end at once.
                NcpHostCommon.Initialize(new BGM111SerialPort(_port));
                _running = true;
                _eventThread = new Thread(EventLoop);
                _eventThread.IsBackground = true;
                _eventThread.Start();
            }
            // Runs outside the lock, after the event thread is already reading.
            ConnectModule();
        }

        public void Stop()
        {
            lock (_locker)
            {
                if (!_running) return;
                StopLiveData();
                // The broadcast is stopped while the port is still open, before the event thread
                // and the port are shut down.
                if (Status == BLEServiceStatus.Broadcasting) BGM111DllV2.ble_stopBroadcast(_advertiseHandle);
                _running = false;
                // Waits at most 500 ms for EventLoop to see _running false.
                if (_eventThread != null) _eventThread.Join(500);
                _eventThread = null;
                NcpHostCommon.Initialize(null);
                _port.Close();
                // The next Start must create a new advertising set.
                _hasAdvertiseSet = false;
                Status = BLEServiceStatus.Disconnected;
            }
        }

        /// <summary>
        /// Turns BLE reading on: the choice is kept, and advertising starts once the module is there.
        /// </summary>
        public void Open()
        {
            BLESettings.IsOpened = true;
            // In any status other than Connected, only the setting is stored.
            if (Status == BLEServiceStatus.Connected) StartBroadcasting();
        }

        public void Close()
        {
            BLESettings.IsOpened = false;
            StopLiveData();
            // The phone is disconnected before advertising stops, and the status falls back to
            // Connected from both states.
            if (Status == BLEServiceStatus.PeerConnected) BGM111DllV2.ble_stopConnection(_connection);
            if (Status == BLEServiceStatus.Broadcasting || Status == BLEServiceStatus.PeerConnected)
            {
                BGM111DllV2.ble_stopBroadcast(_advertiseHandle);
                Status = BLEServiceStatus.Connected;
            }
        }

        public bool StartBroadcasting()
        {
            if (Status != BLEServiceStatus.Connected) return false;
            // The set is created once and reused; when creating it fails, a later call tries
            // again.
            if (!_hasAdvertiseSet) _hasAdvertiseSet = BGM111DllV2.ble_createBroadcast(ref _advertiseHandle);
            if (!_hasAdvertiseSet) return false;
            ushort vid = 0;
            ushort pid = 0;
            // The USB VID and PID go into the advertisement along with the name and address.
            SelreFen.OS.Platform.USBFn.GetVIDPID(out vid, out pid);
            if (!BGM111DllV2.ble_startBroadcast(BLEName, vid, pid, _address, _advertiseHandle)) return false;
            Status = BLEServiceStatus.Broadcasting;
            LogHelper.WriteInfo(typeof(BLEService), "Broadcasting as " + BLEName + " from " + MACAddressText);
            return true;
        }

        /// <summary>
        /// Notifies the connected phone, in pieces that fit the exchanged MTU; nothing is sent without
        /// a phone.
        /// </summary>
        public void SendData(byte[] bytes)
        {
            if (Status != BLEServiceStatus.PeerConnected || bytes == null) return;
            // The payload is capped at MTU minus 3 and at 255, because count is cast to a byte.
            // With the starting MTU of 23, a 50-byte message goes out as 20, 20 and 10 bytes.
            int size = Math.Min(_mtu - 3, 255);
            for (int offset = 0; offset < bytes.Length; offset += size)
            {
                int count = Math.Min(size, bytes.Length - offset);
                byte[] chunk = new byte[count];
                Array.Copy(bytes, offset, chunk, 0, count);
                // When one piece fails, the remaining pieces are dropped.
                if (!BGM111DllV2.ble_sendData(_connection, _attribute, chunk, (byte)count)) return;
            }
        }

        /// <summary>
        /// Starts (every rate milliseconds) or stops sending the live data to the connected phone;
        /// starting needs a phone.
        /// </summary>
        public bool DataLiveUpLoadStatusChanged(bool status, int rate)
        {
            // Any earlier timer is stopped first, so at most one runs; stopping always returns
            // true.
            StopLiveData();
            if (!status) return true;
            if (Status != BLEServiceStatus.PeerConnected) return false;
            // The first tick comes after rate milliseconds and then repeats every rate
            // milliseconds; with a rate of 1000 that is once a second.
            _liveDataTimer = new Timer(LiveDataTick, null, rate, rate);
            return true;
        }

        private void LiveDataTick(object state)
        {
            // Runs on a timer thread and passes the last connection and attribute, so handlers can
            // answer the command as if the phone had sent it.
            if (OnBLELiveDataReceived != null) OnBLELiveDataReceived(_connection, _attribute, LiveDataCommand);
        }

        private void StopLiveData()
        {
            // The field is cleared before the dispose, so the later steps see no timer.
            Timer timer = _liveDataTimer;
            _liveDataTimer = null;
            if (timer != null) timer.Dispose();
        }

        /// <summary>
        /// Asks the module for its firmware version and address; Connected when it answers.
        /// </summary>
        private void ConnectModule()
        {
            string version;
            byte[] addr;
            int addrType;
            // Both queries must succeed; otherwise the status is left unchanged and only a log
            // line is written.
            if (BGM111DllV2.ble_getFirmwareVersion(out version) && BGM111DllV2.ble_getAddress(out addr, out addrType))
            {
                FirmwareVersion = version.Trim();
                _address = addr;
                Status = BLEServiceStatus.Connected;
            }
            else
            {
                LogHelper.WriteInfo(typeof(BLEService), "BGM111 does not answer on " + PortName);
            }
        }

        private void EventLoop()
        {
            // An exception is logged and the loop goes on; it ends only when Stop clears _running.
            while (_running)
            {
                try
                {
                    uint id;
                    byte[] data;
                    if (NcpHostCommon.ReadEvent(out id, out data))
                        HandleEvent(id, data);
                    else
                        Thread.Sleep(20);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteError(typeof(BLEService), "EventLoop: " + ex.Message);
                }
            }
        }

        private void HandleEvent(uint id, byte[] data)
        {
            switch (id)
            {
                case evt_system_boot_id:
                    // The module restarted: its advertising set is gone.
                    _hasAdvertiseSet = false;
                    // The status drops to Disconnected first, so listeners see the restart before
                    // ConnectModule sets Connected again.
                    Status = BLEServiceStatus.Disconnected;
                    ConnectModule();
                    break;
                case evt_connection_opened_id:
                    // Events shorter than 9 bytes are ignored; otherwise the byte at index 8 is
                    // kept as the connection handle.
                    if (data.Length < 9) break;
                    _connection = data[8];
                    _mtu = 23;
                    Status = BLEServiceStatus.PeerConnected;
                    break;
                case evt_connection_closed_id:
                    StopLiveData();
                    // From Broadcasting or Connected the status stays as it is; only PeerConnected
                    // falls back to Connected.
                    if (Status == BLEServiceStatus.PeerConnected) Status = BLEServiceStatus.Connected;
                    break;
                case evt_gatt_mtu_exchanged_id:
                    gecko_msg_gatt_mtu_exchanged_evt_t mtu = gecko_msg_gatt_mtu_exchanged_evt_t.TryParse(data);
                    // An event that does not parse leaves the current MTU in place.
                    if (mtu != null) _mtu = mtu.mtu;
                    break;
                case evt_gatt_server_attribute_value_id:
                    // The value starts at index 6. The connection is byte 0 and the attribute is
                    // bytes 1 and 2, read in machine byte order; both are kept so that SendData
                    // later notifies on this attribute.
                    byte[] value = uint8array.Parse(data, 6);
                    if (value == null) break;
                    _connection = data[0];
                    _attribute = BitConverter.ToUInt16(data, 1);
                    if (OnDataReceived != null) OnDataReceived(_connection, _attribute, new ble_uint8array(value));
                    break;
            }
        }
    }
}
