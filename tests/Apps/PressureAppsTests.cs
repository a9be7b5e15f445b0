using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using VALDENOR.App.Base;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Pressure;
using VALDENOR.Stubs.Module;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>The pressure module on COM3, and the apps loaded from the Apps folder.</summary>
    public class PressureAppsOnCom3 : PressureModuleOnCom3
    {
        public PressureAppsOnCom3()
        {
            // Without data storage the apps open their test set-up at once.
            VALDENORHost.DLEnable = false;
            string built = Path.Combine(Path.Combine(Path.Combine(SelreFen.OS.Utility.StartupPath, ".."), ".."), Path.Combine("out", "Apps"));
            Directory.CreateDirectory(FilePath.Apps);
            foreach (string file in Directory.GetFiles(built))
                File.Copy(file, Path.Combine(FilePath.Apps, Path.GetFileName(file)), true);
        }
    }

    public class PressureAppsTests : IClassFixture<PressureAppsOnCom3>
    {
        private readonly PressureModuleStandIn device;

        public PressureAppsTests(PressureAppsOnCom3 module)
        {
            Assert.True(IPM.IsIPMInitializedOk);
            device = module.Device;
        }

        static object Get(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
        }

        /// <summary>A CE tap on the form's button: its Tapped handler, run from the form's message loop.</summary>
        static void Tap(Form form, string handler)
        {
            form.BeginInvoke((MethodInvoker)(() => form.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(form, new object[] { null, EventArgs.Empty })));
        }

        static Form Open(string typeName)
        {
            foreach (Form form in Application.OpenForms)
                if (form.GetType().Name == typeName && form.Visible) return form;
            return null;
        }

        /// <summary>
        /// Opens the app as the main menu does and, while its forms are up, taps through set-up
        /// (setUp enters the times as its keypads would, then OK), the running form (Start, and its
        /// right button once finished) and back out.
        /// watch sees the running form on each step; it returns true once it has what it needs.
        /// </summary>
        static void Run(string appType, string configForm, Action<Form> setUp, string runningForm, Func<Form, bool> watch)
        {
            IApplication app = Applications.LoadApps().Find(a => a.GetType().FullName == appType);
            int step = 0;
            DateTime until = DateTime.Now.AddSeconds(90);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate {
                Form running = Open(runningForm), config = Open(configForm);
                if (DateTime.Now > until) {
                    timer.Stop();
                    foreach (Form f in new[] { running, config }) if (f != null) f.DialogResult = DialogResult.Abort;
                } else if (running != null) {
                    string state = Get(running, "_RunningState").ToString();
                    if (state == "Ready" && step == 1) { step = 2; Tap(running, "btnMenu_Tapped"); }
                    else if (state == "Finished" && step == 2 && watch(running)) { step = 3; Tap(running, "btnMenu_Tapped"); }
                    else if (state == "Running") watch(running);
                } else if (config != null) {
                    if (step == 0) { step = 1; setUp(config); Tap(config, "btnMenu_Tapped"); }
                    else if (step == 3) { step = 4; timer.Stop(); Tap(config, "btnBack_Tapped"); }
                }
            };
            timer.Start();
            app.Open();
            timer.Dispose();
            Assert.Equal(4, step);
        }

        [Fact]
        public void LeakTestReportsTheLeakOfAFallingPressure()
        {
            device.Pressure_kPa = 500;
            device.Rate_kPa_s = -0.6;
            double leakage = double.NaN, perSecond = double.NaN, perMinute = double.NaN, start = 0, end = 0;
            int samples = 0;
            string shown = null;
            Run("VALDENOR.App.LeakTest.LeakTestApp", "LeakTestConfigForm", config => {
                Set(config, "_waitTimeSeconds", 2);
                Set(config, "_testTimeSeconds", 10);
            }, "LeakTestRunningForm", running => {
                if (Get(running, "_RunningState").ToString() != "Finished") return false;
                leakage = (double)Get(running, "_leakage");
                perSecond = (double)Get(running, "_leakratePerSecond");
                perMinute = (double)Get(running, "_leakratePerMinite");
                start = (double)Get(running, "_startP");
                end = (double)Get(running, "_endP");
                samples = (int)Get(running, "_realCount");
                shown = ((VALDENOR.Windows.Controls.ucTable)Get(running, "_detailDataTable"))[5][1].Text;
                return true;
            });

            // One reading a second; about 0.6 kPa lost each second between the first and the last.
            Assert.Equal(10, samples);
            Assert.Equal(end - start, leakage, 6);
            Assert.InRange(leakage, -0.6 * 9 - 0.5, -0.6 * 9 + 0.5);
            Assert.Equal(leakage / samples, perSecond, 6);
            Assert.Equal(perSecond * 60, perMinute, 6);
            Assert.Equal(perSecond, double.Parse(shown), 2);
        }

        [Fact]
        public void PsvTestRecordsThePopPressure()
        {
            double peak = double.NaN, recorded = double.NaN;
            string shown = null;
            bool pumping = false;
            device.Rate_kPa_s = 0;
            device.Pressure_kPa = 100;
            Run("VALDENOR.App.PSVTest.PressureSafetyValveTestApp", "ConfigrationForm", config => {
                Set(config, "_testTimeSeconds", 5);
            }, "RunningForm", running => {
                if (Get(running, "_RunningState").ToString() == "Running") {
                    // The pump raises the pressure until the valve pops at 180 kPa and lets it fall.
                    if (!pumping) { pumping = true; device.Rate_kPa_s = 40; }
                    else if (device.Rate_kPa_s > 0 && device.Pressure_kPa >= 180) { device.Rate_kPa_s = 0; peak = device.Pressure_kPa; device.Rate_kPa_s = -30; }
                    return false;
                }
                recorded = (double)Get(running, "_maxP");
                shown = ((VALDENOR.Windows.Controls.ucLabel)Get(running, "lblMaxValue")).Text;
                return true;
            });

            // The highest of the readings, ten a second: at most 4 kPa short of the peak.
            Assert.InRange(recorded, peak - 4.5, peak + 0.01);
            // The label shows it to its three decimals.
            Assert.Equal(recorded, double.Parse(shown), 0.001);
        }
    }
}
