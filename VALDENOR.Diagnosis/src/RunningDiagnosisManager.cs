/*
 * Samples mainboard voltage and charger-chip fault states on a timer and publishes them to
 * MainBoardMapping.LiveData, where any reading can be replaced by a forced fault value chosen
 * through a 64-bit mask of error codes. The static constructor creates two loggers and hooks
 * ExceptionLog into ExceptionManager, so each added exception is written to both the diagnosis and
 * the factory log. InitialRunningDiagnosis starts the managers and the sampling, and
 * StartRunningDiagnosis and SuspendRunningDiagnosis resume or halt all three together. All state
 * is static and shared.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VALDENOR.Core;
using VALDENOR.Core.Platform;
using VALDENOR.Diagnosis.Log;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;

namespace VALDENOR.Diagnosis
{
    public class RunningDiagnosisManager
    {
        public const int INTERVAL_FIRSTLEVEL = 1000;
        public const int INTERVAL_SECONDLEVEL = 10000;

        public static TExceptionOption LogOption = new TExceptionOption(true, false, false);
        public static TExceptionOption DiagnosisOption = new TExceptionOption(true, true, false);
        public static TExceptionOption ProptOption = new TExceptionOption(true, true, true);

        /// <summary>
        /// Bit n forces the fault with error code 101 + n; code 115, for example, is bit 14.
        /// </summary>
        private static ulong FakeErrorMask = 0;

        private static Timer _mainboardTimer = null;
        private static int _selfTestInterval = INTERVAL_FIRSTLEVEL;

        private static DiagnosisLogger _diagnosisLogger = null;
        public static string LogDirectoryPath = string.Format(@"{0}\Log", FilePath.Profiles_Diagnosis);

        private static DiagnosisLogger _factoryLogger = null;
        public static string FactoryLogDirectoryPath = string.Format(@"{0}\FactoryLog", FilePath.Profiles_Diagnosis);

        static RunningDiagnosisManager()
        {
            // A due time and period of -1 leave the timer stopped until one of the public methods
            // calls Change.
            _mainboardTimer = new Timer(MainboardTimerCallback, null, -1, -1);
            // 100 << 10 is 102400.
            _diagnosisLogger = DiagnosisLogManager.GetLogger(LogDirectoryPath, 3, 100 << 10, true);
            _factoryLogger = DiagnosisLogManager.GetLogger(FactoryLogDirectoryPath, 3, 100 << 10, true);

            // Registered here, on first use of the class, so that exceptions reported from then on
            // reach ExceptionLog.
            ExceptionManager.LogException = ExceptionLog;
        }
     
        /// <summary>
        /// Runs on a thread-pool thread each period; it reads every source first, then overwrites
        /// the live data fields.
        /// </summary>
        private static void MainboardTimerCallback(object value)
        {
            float _24V, bat, sys, usb;
            PlatformHelper.GetADCVoltage(out bat, out _24V, out sys, out usb);

            bool isOverChargeFault = false;
            ChargerChipManager.GetBatteryFaultStatus(out isOverChargeFault);

            byte ntcFaultStatus = 0;
            ChargerChipManager.GetNTCFaultStatus(out ntcFaultStatus);
            // Only the NTC status values 0x05 and 0x06 count as over temperature, while any
            // nonzero charge fault status below counts as a charging error.
            bool isOverTemp = ntcFaultStatus == 0x05 || ntcFaultStatus == 0x06;

            byte chargeFaultStatus = 0;
            ChargerChipManager.GetChargeFaultStatus(out chargeFaultStatus);
            bool isChargingError = chargeFaultStatus != 0x00;

            bool isBoostModeFaultStatus = false;
            ChargerChipManager.GetBoostModeFaultStatus(out isBoostModeFaultStatus);

            // Created on first need so the assignments below always have a target.
            if (MainBoardMapping.LiveData == null)
                MainBoardMapping.LiveData = new MainBoardLiveData();
            // A forced 24 V fault reports a value one above DiagnosisParams.MB24VOnHighLimit
            // instead of the measured voltage.
            MainBoardMapping.LiveData.Voltage_24V = IsFake(115) ? DiagnosisParams.MB24VOnHighLimit + 1 : _24V;
            MainBoardMapping.LiveData.BatteryOverVoltage = IsFake(122) ? true : !isOverChargeFault;
            MainBoardMapping.LiveData.BatteryOverTemperature = IsFake(123) ? true : isOverTemp;
            MainBoardMapping.LiveData.BatteryChargingError = IsFake(124) ? true : isChargingError;
            MainBoardMapping.LiveData.UsbError = IsFake(125) ? true : !isBoostModeFaultStatus;          
        }

        public static void InitialRunningDiagnosis()
        {
            ExceptionManager.Initialize(INTERVAL_FIRSTLEVEL);
            DiagnosisManager.Initialize(_selfTestInterval);

            // Samples immediately, then every 5000 ms.
            _mainboardTimer.Change(0, 5000);
        }

        private static void ExceptionLog(List<TException> exceptions, bool isAdded)
        {
  
            // Only additions are logged; a call with isAdded false writes nothing. Each exception
            // goes to both logs, each entry stamped by its own DateTime.Now call.
            if (isAdded)
            {
                foreach (TException item in exceptions)
                {
                    _diagnosisLogger.LogFunc(new DiagnosisLog(DateTime.Now,
                                                             item.ErrorCode,
                                                             item.Message,
                                                             item.Causes,
                                                             item.Solution));
                    _factoryLogger.LogFunc(new DiagnosisLog(DateTime.Now,
                                                             item.ErrorCode,
                                                             item.Message,
                                                             item.Causes,
                                                             item.Solution));
                }                
            }
        }
        public static void StartRunningDiagnosis()
        {
            DiagnosisManager.Resume();
            ExceptionManager.Resume();

            // On resume the first sample waits 10000 ms, then repeats every 5000 ms.
            _mainboardTimer.Change(INTERVAL_SECONDLEVEL, 5000);
        }

        public static void SuspendRunningDiagnosis()
        {
            DiagnosisManager.Suspend();
            ExceptionManager.Suspend();

            // Stops further callbacks; one already running may still finish.
            _mainboardTimer.Change(-1, -1);
        }

        public static void FactoryClearLog(bool factory)
        {
            // true clears only the factory log, false only the diagnosis log.
            if (factory)
                _factoryLogger.Clear();
            else
                _diagnosisLogger.Clear();
        }
        public static void SetFakeErrorMask(int errorCode, bool enable)
        {
            // The range 101 to 164 holds exactly 64 codes, mapping to bits 0 to 63; codes outside
            // it are ignored.
            if (errorCode >= 101 && errorCode <= 164)
            {
                if (enable)
                    SetBit(ref FakeErrorMask, errorCode - 101);
                else
                    ClearBit(ref FakeErrorMask, errorCode - 101);
            }
        }
        public static void SetBit(ref ulong value, int bits)
        {
            // Shift binds tighter than |, so this ORs in 1 << bits; bit 14, for example, adds
            // 16384.
            value = value | (ulong)1 << bits;
        }

        public static void ClearBit(ref ulong value, int bits)
        {
            value = value & ~((ulong)1 << bits);
        }

        public static bool IsFake(int errorCode)
        {
            int bits = errorCode - 101;
            // No range check here; the callers in this class pass 115 and 122 to 125, so code 122
            // tests bit 21.
            return (FakeErrorMask >> bits & 1) == 1;
        }

    }
}
