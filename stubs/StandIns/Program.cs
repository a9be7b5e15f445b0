using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using VALDENOR.Core.Settings;
using VALDENOR.Stubs.BGM111;
using VALDENOR.Stubs.CloudService;
using VALDENOR.Stubs.HART;
using VALDENOR.Stubs.Module;
using VALDENOR.Stubs.UpdateServer;
using VALDENOR.Stubs.WGM110;

namespace VALDENOR.Stubs
{
    /// <summary>
    /// Stand-in for the devices at the device ends of the serial ports that stubs/start.sh makes in
    /// the working folder: the pressure module behind COM3, the HART field device behind COM2, the
    /// Bluetooth module behind COM4 and, when the Host profile's ExternalModule is 1 (WLAN), the Wi-Fi
    /// module behind COM1:. Their state
    /// is set by environment variables when it starts (see Main). It runs until it is ended.
    /// "DeviceStandIns.exe UpdateServer FOLDER [PORT]" runs the update server stand-in instead,
    /// "DeviceStandIns.exe WindowManager" the window activation of the device's OS (WindowManager.cs),
    /// "DeviceStandIns.exe CloudService [BROKER [PORT]]" the cloud service stand-in, taking commands on its input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "UpdateServer")
            {
                new UpdateServerStandIn(args[1], args.Length > 2 ? int.Parse(args[2]) : 80);
                Thread.Sleep(Timeout.Infinite);
            }
            if (args.Length > 0 && args[0] == "CloudService")
            {
                CloudServiceStandIn cloud = new CloudServiceStandIn(args.Length > 1 ? args[1] : "127.0.0.1", args.Length > 2 ? int.Parse(args[2]) : 1883);
                for (string line; (line = Console.ReadLine()) != null; ) cloud.Command(line);
                Thread.Sleep(Timeout.Infinite);
            }
            if (args.Length > 0 && args[0] == "WindowManager")
            {
                WindowManager.Run();
                return;
            }
            List<object> devices = new List<object>();

            // VALDENOR_PRESSURE_KPA, VALDENOR_PRESSURE_RATE (kPa/s): the pressure the module measures and how it moves.
            PressureModuleStandIn module = new PressureModuleStandIn { Terminator = "\0" };
            module.Pressure_kPa = Number("VALDENOR_PRESSURE_KPA", 0);
            module.Rate_kPa_s = Number("VALDENOR_PRESSURE_RATE", 0);
            devices.Add(module.Serve("COM3.device"));

            // VALDENOR_HART_TAG, VALDENOR_HART_PV (kPa): the field device on the HART loop.
            HartFieldDeviceStandIn hart = new HartFieldDeviceStandIn("COM2.device");
            hart.Tag = Environment.GetEnvironmentVariable("VALDENOR_HART_TAG") ?? hart.Tag;
            hart.PV = (float)Number("VALDENOR_HART_PV", hart.PV);
            // VALDENOR_HART_DEVICE="MMTT[/RR]" (hex): manufacturer, device type and device revision, as a description is filed (Devices/HART/0000MM/MMTT/RRxx.xml).
            string[] identity = (Environment.GetEnvironmentVariable("VALDENOR_HART_DEVICE") ?? string.Empty).Split('/');
            if (identity[0].Length > 0) { hart.ManufacturerId = Convert.ToByte(identity[0].Substring(0, 2), 16); hart.DeviceType = Convert.ToByte(identity[0].Substring(2), 16); }
            if (identity.Length > 1) hart.DeviceRevision = Convert.ToByte(identity[1], 16);
            devices.Add(hart);

            // VALDENOR_WIFI_NETWORKS="SSID[:RSSI],...": what the Wi-Fi module's scan finds and can join.
            if (VALDENORHost.ExternalModule == ExternalModuleType.WLAN)
            {
                Wgm110StandIn wifi = new Wgm110StandIn("COM1.device");
                string networks = Environment.GetEnvironmentVariable("VALDENOR_WIFI_NETWORKS") ?? "Lab-AP:-45";
                byte n = 0;
                foreach (string entry in networks.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] parts = entry.Split(':');
                    wifi.Networks.Add(new Wgm110StandIn.Network { Ssid = parts[0], Rssi = parts.Length > 1 ? short.Parse(parts[1]) : (short)-50,
                        Bssid = new byte[] { 2, 0, 0, 0, 0, ++n } });
                }
                devices.Add(wifi);
            }

            // The Bluetooth module behind COM4, with one phone at BLE.device.
            devices.Add(new Bgm111StandIn().Serve("COM4.device", "BLE"));

            // Further devices come here, each on the device end of its port.
            Console.WriteLine("Device stand-ins ready: " + devices.Count);
            Thread.Sleep(Timeout.Infinite);
        }

        private static double Number(string variable, double otherwise)
        {
            string text = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(text) ? otherwise : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
