/*
 * Drives the power-on and running diagnosis: a level set through Gpio_SetLevel is read back by
 * MainBoardPowerOnDiagnosis, and checks registered with DiagnosisManager run repeatedly and report
 * faults to the shared ExceptionManager. Each Fact clears what it raised or registered, since both
 * managers are static.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using SelreFen.Application.ExceptionV2;
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Diagnosis;
using VALDENOR.Resources;
using Xunit;

namespace VALDENOR.Tests {
    public class PowerOnDiagnosisTests {
        /// <summary>
        /// Two ushort fields, passed by value to the native call, name the pin by number and type.
        /// </summary>
        struct Io { public ushort Number; public ushort Type; }

        // The board stand-in reads back a level set on a pin: here the 1.2 V good input, extended GPIO 101.
        [DllImport("TdxAllLibrariesDll.dll")]
        static extern int Gpio_SetLevel(IntPtr gpio, Io io, int level);

        [Fact]
        public void LowOnePointTwoVoltGoodPinRaisesCode121AndHighPinClearsIt() {
            // As the program starts: the language (the items' messages come from it), then the GPIOs.
            StringsManager.SetCurrentLanguage(Helper.GetCurrentLanguageName());
            Assert.True(Gpios.Initialize());
            var pin = new Io { Number = 101, Type = 1 };
            // Driving the 1.2 V good input low makes the diagnosis raise code 121 with the current
            // language's Exception121 text.
            Gpio_SetLevel(IntPtr.Zero, pin, 0);
            MainBoardPowerOnDiagnosis.PowerOnDiagnosis();
            var fault = ExceptionManager.Find((ushort)ExceptionCode.MainBoard1P2VAbnormal);
            Assert.True(fault != null && fault.Active && fault.Option.Diagnosable);
            Assert.Equal(StringsManager.GetString("Exception121"), fault.Message);
            // Only that pin was driven, so the 3.3 V fault stays absent.
            Assert.Null(ExceptionManager.Find((ushort)ExceptionCode.MainBoard3P3VAbnormal));

            // Driving the pin high and rerunning the diagnosis removes the fault.
            Gpio_SetLevel(IntPtr.Zero, pin, 1);
            MainBoardPowerOnDiagnosis.PowerOnDiagnosis();
            Assert.Null(ExceptionManager.Find((ushort)ExceptionCode.MainBoard1P2VAbnormal));
        }

        [Fact]
        public void ChecksRunAgainAfterResumeThatFollowsTwoSuspends() {
            int runs = 0;
            // The check only counts its runs.
            var checks = new List<IDiagnosisable> { new DiagnosisItem(0, item => Interlocked.Increment(ref runs) > 0) };
            DiagnosisManager.Register(checks);
            DiagnosisManager.Initialize(300);
            try {
                // Two Suspend calls and a single Resume must still restart the checks, so suspends
                // are not counted against resumes.
                DiagnosisManager.Suspend();
                DiagnosisManager.Suspend();
                Thread.Sleep(500);
                DiagnosisManager.Resume();
                Thread.Sleep(200);
                // The count is taken 200 ms after Resume; at least three more runs are expected in
                // the next 1.5 s.
                int resumed = Volatile.Read(ref runs);
                Thread.Sleep(1500);
                Assert.True(Volatile.Read(ref runs) >= resumed + 3);
            } finally {
                DiagnosisManager.UnRegister(checks);
                DiagnosisManager.Uninitialize();
            }
        }

        [Fact]
        public void CheckAfterOneThatThrowsStillReportsItsFault() {
            var fault = new TException(950, RunningDiagnosisManager.DiagnosisOption, true, "fault");
            var checks = new List<IDiagnosisable> {
                new DiagnosisItem(1000, item => { throw new InvalidOperationException(); }),
                new DiagnosisItem(1000, item => { item.DiagResult = new SingleDiagnosisResult(fault); return false; })
            };
            DiagnosisManager.Register(checks);
            DiagnosisManager.Initialize(300);
            try {
                // Polls up to 3 s for fault 950, which only the second check raises; the first
                // throws on every run.
                for (int i = 0; i < 30 && ExceptionManager.Find(950) == null; i++)
                    Thread.Sleep(100);
                // Same instance: the first check's exception did not stop the second from
                // reporting through DiagResult.
                Assert.Same(fault, ExceptionManager.Find(950));
            } finally {
                DiagnosisManager.UnRegister(checks);
                DiagnosisManager.Uninitialize();
                // 950 is removed from the shared ExceptionManager so later Facts don't see it.
                ExceptionManager.Remove(950);
            }
        }
    }
}
