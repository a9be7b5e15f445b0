/*
 * Builds a static list of main-board health checks and registers it with DiagnosisManager the
 * first time MainBoardMapping is touched. Each check is a DiagnosisItem whose delegate reads the
 * shared LiveData object, compares a value with DiagnosisParams limits or tests a fault flag,
 * stores a result in item.DiagResult and returns true when the check passes. Checks are created
 * only for subsystems that report online or enabled at that moment: pressure, the electric board
 * and the battery. MainBoardLiveData holds the values the checks read; BmpOriginal comes straight
 * from the pressure module, and the other values are set from outside.
 */
using System;
using System.Collections.Generic;
using VALDENOR.Module.Pressure;
using VALDENOR.Core.Settings;
using SelreFen.Application.Core;
using SelreFen.Application.ExceptionV2;
using VALDENOR.Resources;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Core.Power;
using VALDENOR.Module.Electricity;

using SelreFen.Conversion;

namespace VALDENOR.Diagnosis
{
    public static class MainBoardMapping
    {
        /// <summary>
        /// Digits kept when measured values are rounded into exception messages.
        /// </summary>
        static int _decimals = 3;

        /// <summary>
        /// Filled once by InitialItems and then handed to DiagnosisManager.Register, so the list is
        /// built before registration.
        /// </summary>
        static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();

        /// <summary>
        /// Remaining tolerated out-of-range readings for the 24V check while 24V is disabled. It is
        /// shared by every run of that check and starts at 3.
        /// </summary>
        static int TryTimes = 3;

        /// <summary>
        /// Runs once, on first access to the class. Any module that comes online later gets no
        /// item.
        /// </summary>
        static MainBoardMapping()
        {
            InitialItems();
            DiagnosisManager.Register(_diagItems);
        }

        /// <summary>
        /// Each block adds its items only if its subsystem is present when this runs.
        /// </summary>
        static void InitialItems()
        {
            if (VALDENOR.Module.Pressure.BPM.Entity.IsOnline)
            {
                DiagnosisItem diag_24v = new DiagnosisItem(10 * 1000, item =>
                {
                    // The high limit is stored in kPa and converted into the sensor's current
                    // unit, so both sides of the comparison use the same unit.
                    var b = LiveData.BmpOriginal <= PressureUnit.ConvertFromKPa(DiagnosisParams.BMP_Original_HighLimit, VALDENOR.Module.Pressure.BPM.Entity.PUnit);
                    if (!b)
                        item.DiagResult = new SingleDiagnosisResult(new TException(108, RunningDiagnosisManager.DiagnosisOption, true, string.Format(StringsManager.GetString("Exception108"), 0, PressureUnit.ConvertFromKPa(DiagnosisParams.BMP_Original_HighLimit, VALDENOR.Module.Pressure.BPM.Entity.PUnit), Math.Round(LiveData.BmpOriginal, _decimals), VALDENOR.Module.Pressure.BPM.Entity.PUnit.Name), "", ""));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException(108, "", "", ""));

                    // True means healthy. On failure the message carries the limit, the rounded
                    // reading and the unit name.
                    return b;
                });

                _diagItems.Add(diag_24v);
            }


            if (VALDENORHost.ElectricEnable)
            {
                // Exception 115 covers the range check while 24V is enabled and 116 the range
                // check while it is disabled. Every result written here lists both codes, one with
                // a message and the other with empty strings.
                DiagnosisItem diag_MB24V = new DiagnosisItem(10 * 1000, item =>
                    {
                        // The first run after a 24V status change clears the flag and passes
                        // without checking or updating DiagResult. This gives the voltage one run
                        // to settle.
                        if (VALDENOR.Module.Electricity.Electricity.Is24VStatusChanged)
                        {
                            VALDENOR.Module.Electricity.Electricity.Is24VStatusChanged = false;
                            return true;
                        }
                        else if (!VALDENORHost.Is24VPowerOutput)
                        {
                            // With no 24V output there is nothing to measure, so the check passes
                            // and DiagResult keeps its earlier value.
                            return true;
                        }
                        else
                        {
                            bool b = false;
                            if (ElectricBoard.Is24VEnable)
                            {
                                // Both bounds are inclusive. A reading equal to MB24VOnLowLimit
                                // passes.
                                b = LiveData.Voltage_24V >= DiagnosisParams.MB24VOnLowLimit && LiveData.Voltage_24V <= DiagnosisParams.MB24VOnHighLimit;
                                if (!b)
                                    item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                                    {
                                        new TException(115, RunningDiagnosisManager.DiagnosisOption, true, string.Format(StringsManager.GetString("Exception115"), DiagnosisParams.MB24VOnLowLimit, DiagnosisParams.MB24VOnHighLimit, Math.Round(LiveData.Voltage_24V, _decimals)), "", ""),
                                        new TException(116, "", "", "")
                                    });
                                else
                                    item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                                    {
                                        new TException(115, "", "", ""),
                                        new TException(116, "", "", "")
                                    });
                            }
                            else
                            {
                                // While 24V is disabled the voltage must sit inside the separate
                                // Off limits.
                                b = LiveData.Voltage_24V >= DiagnosisParams.MB24VOffLowLimit && LiveData.Voltage_24V <= DiagnosisParams.MB24VOffHighLimit;
                                if (!b)
                                {
                                    // Post-decrement tests the old value. From 3, failing reads
                                    // turn TryTimes into 2, 1 and 0 and are each forced to pass.
                                    // On the fourth failing read, 0 > 0 is false and TryTimes
                                    // becomes -1, so the failure is reported.
                                    if (TryTimes-- > 0)
                                    {
                                        b = true;
                                    }
                                }
                                else
                                {
                                    // Any in-range reading restores the full allowance, so only
                                    // consecutive failures count.
                                    TryTimes = 3;
                                }

                                if (!b)
                                {
                                    // Reset after a reported failure, so the next failure again
                                    // gets three tolerated reads.
                                    TryTimes = 3;

                                    item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                                    {
                                        new TException(115, "", "", ""),
                                        new TException(116, RunningDiagnosisManager.DiagnosisOption, true, string.Format(StringsManager.GetString("Exception115"), DiagnosisParams.MB24VOffLowLimit, DiagnosisParams.MB24VOffHighLimit, Math.Round(LiveData.Voltage_24V, _decimals)), "", "")
                                    });
                                }
                                else
                                {
                                    item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                                    {
                                        new TException(115, "", "", ""),
                                        new TException(116, "", "", "")
                                    }
);
                                }
                            }

                            // Reports the forced pass during the tolerance window and the real
                            // result otherwise.
                            return b;
                        }
                    }
                );

                _diagItems.Add(diag_MB24V);
            }



            //电池过电压
            if (PowerManager.IsBatteryOnline)
            {
                // The four battery checks share one pattern: a fault flag in LiveData is inverted,
                // so the check passes while the flag is false. Code 122 is used here.
                DiagnosisItem diag_BatteryOverVoltage = new DiagnosisItem(10 * 1000, item =>
                    {
                        var b = !LiveData.BatteryOverVoltage;

                        if (!b)
                            item.DiagResult = new SingleDiagnosisResult(new TException(122, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception122"), "", ""));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException(122, "", "", ""));

                        return b;
                    }
                );

                _diagItems.Add(diag_BatteryOverVoltage);

                //电池过温                          
                DiagnosisItem diag_BatteryOverTemperature = new DiagnosisItem(10 * 1000, item =>
                {
                    // Same pattern as the over-voltage item, on the over-temperature flag with
                    // code 123.
                    var b = !LiveData.BatteryOverTemperature;

                    if (!b)
                        item.DiagResult = new SingleDiagnosisResult(new TException(123, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception123"), "", ""));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException(123, "", "", ""));

                    return b;
                }
                );

                _diagItems.Add(diag_BatteryOverTemperature);

                //充电异常

                DiagnosisItem diag_BatteryChargingError = new DiagnosisItem(10 * 1000, item =>
                {
                    // Same pattern, on the charging error flag with code 124.
                    var b = !LiveData.BatteryChargingError;

                    if (!b)
                        item.DiagResult = new SingleDiagnosisResult(new TException(124, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception124"), "", ""));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException(124, "", "", ""));

                    return b;
                }
                );

                _diagItems.Add(diag_BatteryChargingError);
                //USB连接线松动
                DiagnosisItem diag_UsbChargingError = new DiagnosisItem(10 * 1000, item =>
                {
                    // Same pattern, on the USB error flag with code 125.
                    var b = !LiveData.UsbError;

                    if (!b)
                        item.DiagResult = new SingleDiagnosisResult(new TException(125, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception125"), "", ""));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException(125, "", "", ""));

                    return b;
                }
                );

                _diagItems.Add(diag_UsbChargingError);
            }
        }

        /// <summary>
        /// Every item delegate reads through this property, so it must be assigned before any item
        /// runs, or the reads throw NullReferenceException.
        /// </summary>
        public static MainBoardLiveData LiveData { get; set; }
    }


    /// <summary>
    /// Values read by the main-board checks. Only BmpOriginal is computed; the other properties
    /// simply store what the caller sets.
    /// </summary>
    public class MainBoardLiveData
    {
        public float BmpOriginal
        {
            get
            {
                // When code 108 is faked, or the sensor is offline, this returns 126 kPa converted
                // into the sensor's unit instead of the live PV value. The returned value is then
                // in the same unit as the limit used in the check.
                return RunningDiagnosisManager.IsFake(108) || !VALDENOR.Module.Pressure.BPM.Entity.IsOnline
                    ? (float)PressureUnit.ConvertFromKPa(126f, VALDENOR.Module.Pressure.BPM.Entity.PUnit)
                    : (float)VALDENOR.Module.Pressure.BPM.Entity.PV.Value;
            }
        }

        private float _voltage_24V;
        /// <summary>
        /// The other properties follow the same pattern: a private field with a plain getter and
        /// setter and no validation.
        /// </summary>
        public float Voltage_24V
        {
            get { return _voltage_24V; }
            set { _voltage_24V = value; }
        }

        private bool _batteryOverVoltage;
        public bool BatteryOverVoltage
        {
            get { return _batteryOverVoltage; }
            set { _batteryOverVoltage = value; }
        }

        private bool _batteryOverTemperature;
        public bool BatteryOverTemperature
        {
            get { return _batteryOverTemperature; }
            set { _batteryOverTemperature = value; }
        }

        private bool _batteryChargingError;
        public bool BatteryChargingError
        {
            get { return _batteryChargingError; }
            set { _batteryChargingError = value; }
        }

        private bool _usbError;
        public bool UsbError
        {
            get { return _usbError; }
            set { _usbError = value; }
        }
    }
}
