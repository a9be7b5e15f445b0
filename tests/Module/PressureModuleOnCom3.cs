using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using VALDENOR.Module.Pressure;
using VALDENOR.Stubs.Module;

namespace VALDENOR.Tests
{
    /// <summary>
    /// The pressure module on COM3 (the stand-in behind a socat pty), brought up by IPM's own
    /// start-up loop as the program starts it.
    /// </summary>
    public class PressureModuleOnCom3 : IDisposable
    {
        public readonly PressureModuleStandIn Device = new PressureModuleStandIn { Pressure_kPa = 100, Terminator = "\0" };
        private readonly Process socat;
        private readonly System.IO.Ports.SerialPort port;

        public PressureModuleOnCom3()
        {
            socat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=COM3 pty,raw,echo=0,link=COM3.device") { UseShellExecute = false });
            for (int i = 0; i < 50 && !(File.Exists("COM3") && File.Exists("COM3.device")); i++) Thread.Sleep(100);
            port = Device.Serve("COM3.device");
            IPM.StartInitializer();
            for (int i = 0; i < 600 && !IPM.IsIPMInitializedFinish; i++) Thread.Sleep(100);
        }

        public void Dispose()
        {
            IPM.Entity.Dispose();
            port.Close();
            socat.Kill();
            socat.WaitForExit();
            File.Delete("COM3");
            File.Delete("COM3.device");
        }
    }
}
