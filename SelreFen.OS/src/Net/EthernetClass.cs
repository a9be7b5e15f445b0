using System;
using System.Net.NetworkInformation;
using Microsoft.Win32;

namespace SelreFen.OS.Net
{
    public delegate void OnIPAddressChangedEventHandler();

    /// <summary>
    /// One wired network adapter, found by name among the system's adapters: its DHCP setting
    /// and the notice that some adapter's IP address changed.
    /// </summary>
    public class EthernetClass
    {
        private static OnIPAddressChangedEventHandler _OnIPAddressChanged;

        /// <summary> Raised when an IP address of any adapter changes. </summary>
        public static event OnIPAddressChangedEventHandler OnIPAddressChanged
        {
            add
            {
                lock (typeof(EthernetClass))
                {
                    if (_OnIPAddressChanged == null)
                        NetworkChange.NetworkAddressChanged += NetworkAddressChanged;
                    _OnIPAddressChanged += value;
                }
            }
            remove
            {
                lock (typeof(EthernetClass))
                {
                    _OnIPAddressChanged -= value;
                    if (_OnIPAddressChanged == null)
                        NetworkChange.NetworkAddressChanged -= NetworkAddressChanged;
                }
            }
        }

        private static void NetworkAddressChanged(object sender, EventArgs e)
        {
            OnIPAddressChangedEventHandler handler = _OnIPAddressChanged;
            if (handler != null) handler();
        }

        /// <summary> Opens the adapter; throws when the system has no adapter of that name. </summary>
        public EthernetClass(string adapterName)
        {
            IP_ADAPTER_INFO info = Native.GetAdapterInfo(adapterName);
            if (info == null)
                throw new ArgumentException(string.Format("No network adapter {0}", adapterName), "adapterName");
            AdapterName = info.AdapterName;
        }

        public string AdapterName { get; private set; }

        private string TcpIpKey
        {
            get { return string.Format(@"Comm\{0}\Parms\TcpIp", AdapterName); }
        }

        /// <summary> Whether the adapter gets its address from a DHCP server. </summary>
        public bool DhcpEnabled
        {
            get
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(TcpIpKey))
                {
                    if (key != null && key.GetValue("EnableDHCP") != null)
                        return Convert.ToInt32(key.GetValue("EnableDHCP")) != 0;
                }
                IP_ADAPTER_INFO info = Native.GetAdapterInfo(AdapterName);
                return info != null && info.DhcpEnabled != 0;
            }
        }

        public void SetDHCPEnabled(bool enabled)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(TcpIpKey))
            {
                key.SetValue("EnableDHCP", enabled ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }

    /// <summary> Whether the named adapter's cable is connected (its link is up). </summary>
    public class NICMediaStateMonitor
    {
        private readonly string _AdapterName;

        public NICMediaStateMonitor(string adapterName)
        {
            _AdapterName = adapterName;
        }

        public bool IsMediaStateConnected
        {
            get
            {
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (string.Equals(nic.Name, _AdapterName, StringComparison.OrdinalIgnoreCase))
                        return nic.OperationalStatus == OperationalStatus.Up;
                }
                return false;
            }
        }
    }
}
