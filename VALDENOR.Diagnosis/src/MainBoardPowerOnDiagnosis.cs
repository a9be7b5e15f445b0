/*
 * Runs the main board's power-on self-check. On the first call it builds a list of diagnosis
 * items, each a closure that turns a reading into one or more TException entries. On every call it
 * refreshes a snapshot of hardware readings and then executes the items in order. The closures
 * read the shared _liveData snapshot, and the pressure-module items read a SEL reply parsed at
 * build time, so RefreshLivedata must run before the items execute. Each resulting exception is
 * added to ExceptionManager when its Active flag is set and removed by error code otherwise, which
 * lets a later pass clear a fault reported earlier.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Application.ExceptionV2;
using VALDENOR.Core.Platform;
using VALDENOR.Wlan.WGM110;
using VALDENOR.BGM111;
using VALDENOR.Module.Pressure;
using VALDENOR.Core.Platform.BMP;
using VALDENOR.Core.Platform.Electric;
using System.IO;
using VALDENOR.Core;
using VALDENOR.Diagnosis.Item;
using VALDENOR.Core.Settings;
using ErrCode = VALDENOR.Diagnosis.ExceptionCode;
using VALDENOR.Resources;
using VALDENOR.Module.Channels;
using SelreFen.Application;
using System.Security.Cryptography;
namespace VALDENOR.Diagnosis
{
    /// <summary>
    /// Holds all its state in static fields, so every caller in the process shares one item list
    /// and one reading snapshot.
    /// </summary>
    public class MainBoardPowerOnDiagnosis
    {
        /// <summary>
        /// Guards InitialItems so the item list is built on the first PowerOnDiagnosis call only;
        /// it is set before building, so later calls reuse whatever list that first call produced.
        /// </summary>
        private static bool _initialed = false;
        /// <summary>
        /// Items in the order InitialItems adds them; PowerOnDiagnosis runs them in this order on
        /// each pass.
        /// </summary>
        private static List<IDiagnosisable> _diagItems = new List<IDiagnosisable>();
        /// <summary>
        /// Snapshot filled by RefreshLivedata; the item closures read it when they run, not when
        /// they are created, so each pass sees the values refreshed for that pass.
        /// </summary>
        private static MainBoardPowerOnLiveData _liveData;
        /// <summary>
        /// Parsed SEL reply from the pressure module. It is assigned only inside InitialItems, so
        /// the pressure-module items judge the reply read during the first pass rather than a new
        /// one each pass; it stays null when IsFake(400) is set at that time.
        /// </summary>
        private static PressureDiagnosisItems PressureDiagnosisItems;
        /// <summary>
        /// Decimal places used when rounding measured voltages into error messages; the range tests
        /// themselves use the unrounded value.
        /// </summary>
        private static int _decimals = 3;
        /// <summary>
        /// Runs one diagnosis pass: build the items once, refresh the readings, then execute the
        /// items in list order and push each reported exception into ExceptionManager.
        /// </summary>
        public static void PowerOnDiagnosis()
        {
            if (!_initialed)
            {
                _initialed = true;
                InitialItems();
            }
            // Must come before the loop: the closures read _liveData, and on the first pass it is
            // only created here, so running the items first would read a null snapshot.
            RefreshLivedata();

            // Any exception thrown by an item or by ExceptionManager ends the loop and the empty
            // catch discards it, so items after the failing one are not run on this pass; the next
            // pass starts again from the first item.
            try
            {                
                foreach (var item in _diagItems)
                {
                    var diagResult = item.Execute();
                    // A single result carries one exception for one error code; when its Exception
                    // is null, ExceptionManager is left untouched for that item.
                    if (diagResult is SingleDiagnosisResult)
                    {
                        SingleDiagnosisResult singleDiagnosisResult = diagResult as SingleDiagnosisResult;
                        if (singleDiagnosisResult.Exception != null)
                        {
                            // Active exceptions are registered; inactive ones remove any earlier
                            // entry with the same ErrorCode, so a fault raised on a previous pass
                            // clears once the check passes.
                            if (singleDiagnosisResult.Exception.Active)
                                ExceptionManager.Add(singleDiagnosisResult.Exception);
                            else
                                ExceptionManager.Remove(singleDiagnosisResult.Exception.ErrorCode);
                        }

                    }
                    else if (diagResult is MultiDiagnosisResult)
                    {
                        // The lists built in InitialItems name all codes of a related family, such
                        // as SDCardAbsent with SDCardAbnormal; applying the same Add/Remove rule
                        // to each entry means moving from one failure to another raises the new
                        // code and clears the old one in the same pass.
                        MultiDiagnosisResult multiDiagnosisResult = diagResult as MultiDiagnosisResult;
                        if (multiDiagnosisResult.Exceptions != null)
                        {
                            foreach (var exception in multiDiagnosisResult.Exceptions)
                            {
                                // Null entries are skipped rather than treated as a clear.
                                if (exception != null)
                                {
                                    if (exception.Active)
                                        ExceptionManager.Add(exception);
                                    else
                                        ExceptionManager.Remove(exception.ErrorCode);
                                }

                            }
                        }
                    }


                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds the diagnosis items. Each closure sets item.DiagResult and returns true when its
        /// check passes. On failure the TException gets the code,
        /// RunningDiagnosisManager.DiagnosisOption, true and a localized message; on success it
        /// gets the same code with three empty strings. Which items exist depends on host flags and
        /// on whether the pressure module is online when this runs, and since it runs once, later
        /// changes to those do not add or drop items.
        /// </summary>
        private static void InitialItems()
        {
            // Starts from an empty list so the items reflect only this build.
            _diagItems.Clear();

            #region 相关模块存在性诊断
            // The WiFi check is registered only when the host's external module is the WiFi
            // module.
            if (VALDENORHost.ExternalModule == ExternalModuleType.WiFi_Module)
            {
                DiagnosisItem diagItem = new DiagnosisItem(10000, (item) =>
                {
                   
                    // IsWifiNormal treats any non-empty version string as working; RefreshLivedata
                    // stores an empty string when IsFake(101) is set, which forces the failing
                    // branch.
                    bool result = IsWifiNormal(_liveData.WifiSDK);

                    if (!result)
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.WiFiAbnormal, RunningDiagnosisManager.DiagnosisOption, true,  StringsManager.GetString("Exception101")));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.WiFiAbnormal, "","",""));
                    return result;
                });
                _diagItems.Add(diagItem);
            }

            // Bluetooth uses the same version-string test, registered only when BTEnable is set.
            if (VALDENORHost.BTEnable)
            {
                var diagItem = new DiagnosisItem(10000, (item) =>
                {
                    bool result = IsBluetoothNormal(_liveData.BleVersion);

                    if (!result)
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.BlueToothAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception102")));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.BlueToothAbnormal, "", "", ""));

                    return result;
                });
                _diagItems.Add(diagItem);
            }

            // SD card check, registered regardless of host flags. It gives three outcomes over two
            // codes: a missing card raises SDCardAbsent, a present card that fails the read/write
            // test raises SDCardAbnormal, and a healthy card clears both.
            var diagItem3 = new DiagnosisItem(10000, (item) =>
              {
                  bool result = false;

                  if (!_liveData.SdCardExist)
                  {
                      result = false;
                      item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.SDCardAbsent, RunningDiagnosisManager.DiagnosisOption,true, StringsManager.GetString("Exception103")),
                          new TException((ushort)ErrCode.SDCardAbnormal, "" ,"","")
                      });
                  }
                  else
                  {
                      // SdCardNormal is consulted only once SdCardExist is true, because
                      // RefreshLivedata leaves it at its previous value when the card is missing.
                      result = _liveData.SdCardNormal;
                      if (!result)
                      {
                          item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.SDCardAbsent, "","",""),
                              new TException((ushort)ErrCode.SDCardAbnormal, RunningDiagnosisManager.DiagnosisOption,true, StringsManager.GetString("Exception104"))
                          });
                      }
                      else
                      {
                          item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.SDCardAbsent, "","",""),
                              new TException((ushort)ErrCode.SDCardAbnormal, "","","")
                          });
                      }
                  }
                  return result;
              });
            _diagItems.Add(diagItem3);

            // BMP388 checks, gated on ATMEnable, form a chain: absence first, then missing
            // calibration data, then abnormal calibration data. Only the first failing level is
            // raised and the other two codes are cleared; a sensor that is online with no
            // calibration data raises BMP388CaliAbsent and clears BMP388Absent and
            // BMP388CaliAbnormal.
            if (VALDENORHost.ATMEnable)
            {
                var diagItem4 = new DiagnosisItem(10000, (item) =>
                {
                    bool result = false;
                    if (!_liveData.Bmp388Exist)
                    {
                        result = false;
                        item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.BMP388Absent, RunningDiagnosisManager.DiagnosisOption ,true, StringsManager.GetString("Exception105")),
                          new TException((ushort)ErrCode.BMP388CaliAbsent,"","",""),
                          new TException((ushort)ErrCode.BMP388CaliAbnormal, "","","")
                      });
                    }
                    else
                    {
                        if (!_liveData.Bmp388CaliExist)
                        {
                            result = false;
                            item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.BMP388Absent, "","",""),
                          new TException((ushort)ErrCode.BMP388CaliAbsent,RunningDiagnosisManager.DiagnosisOption ,true, StringsManager.GetString("Exception106")),
                          new TException((ushort)ErrCode.BMP388CaliAbnormal,  "","","")
                      });
                        }
                        else
                        {

                            // Reached only with the sensor online and calibration data present, so
                            // the result now depends on Bmp388CaliNormal alone.
                            result = _liveData.Bmp388CaliNormal;
                            if (!result)
                            {
                                item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.BMP388Absent,  "","",""),
                              new TException((ushort)ErrCode.BMP388CaliAbsent, "","",""),
                              new TException((ushort)ErrCode.BMP388CaliAbnormal, RunningDiagnosisManager.DiagnosisOption ,true, StringsManager.GetString("Exception107"))
                          });
                            }
                            else
                            {
                                item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.BMP388Absent,  "","",""),
                              new TException((ushort)ErrCode.BMP388CaliAbsent,  "","",""),
                              new TException((ushort)ErrCode.BMP388CaliAbnormal, "","","")
                          });
                            }
                        }
                    }

                    return result;
                });
                _diagItems.Add(diagItem4);
            }


            // Pressure module online check, registered regardless of host flags and driven by
            // PmOnline from each refresh.
            DiagnosisItem pmDiagItem = new DiagnosisItem(10000, (item) =>
            {
                bool result = _liveData.PmOnline;

                if (!result)
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.PressureModuleIsOffline, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception109")));
                else
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.PressureModuleIsOffline, "", "", ""));
                return result;
            });
            _diagItems.Add(pmDiagItem);
         
            // This online test is made once, when the items are built; if the module is offline
            // then, none of the SEL-based items below exist for the rest of the process, even if
            // it comes online later.
            if (VALDENOR.Module.Pressure.IPM.Entity.IsOnline)
            {
                // With IsFake(400) set the SEL reply is not read, PressureDiagnosisItems stays
                // null and the block below is skipped.
                if (!RunningDiagnosisManager.IsFake(400))
                {
                    string SELMessage;
                    // The reply text from ReadSELACK is handed to PressureDiagnosisItems; each
                    // field used below exposes an ErrorCode where 0 means pass.
                    VALDENOR.Module.Pressure.IPM.Entity.PMCommand.ReadSELACK(out SELMessage);
                    PressureDiagnosisItems = new PressureDiagnosisItems(SELMessage);
                }
                // IsOk gates all SEL-based items, so a reply that is not accepted adds none of
                // them.
                if (PressureDiagnosisItems != null && PressureDiagnosisItems.IsOk)
                {
                   

                    var diagItem2 = new DiagnosisItem(10000, (item) =>
                                              {
                                                  // Supply voltage reading from the SEL reply, mapped
                                                  // onto three codes: ErrorCode 1 raises
                                                  // LowVoltageWarn, 2 raises HighVoltageWarn and 3
                                                  // raises PowerAbsent, each case clearing the other
                                                  // two; ErrorCode 0 clears all three.
                                                  bool result = PressureDiagnosisItems.Voltage.ErrorCode == 0;
                                                  if (!result)
                                                  {
                                                      switch (PressureDiagnosisItems.Voltage.ErrorCode)
                                                      {
                                                          case 1:
                                                              item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.LowVoltageWarn,RunningDiagnosisManager.DiagnosisOption  ,true,  StringsManager.GetString("Exception1001")),
                              new TException((ushort)ErrCode.HighVoltageWarn, "","",""),
                              new TException((ushort)ErrCode.PowerAbsent,  "","","")
                          });
                                                              break;
                                                          case 2:
                                                              item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.LowVoltageWarn, "","",""),
                              new TException((ushort)ErrCode.HighVoltageWarn, RunningDiagnosisManager.DiagnosisOption ,true, StringsManager.GetString("Exception1002")),
                              new TException((ushort)ErrCode.PowerAbsent,  "","","")
                          });
                                                              break;
                                                          case 3:
                                                              item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                          {
                              new TException((ushort)ErrCode.LowVoltageWarn,  "","",""),
                              new TException((ushort)ErrCode.HighVoltageWarn,  "","",""),
                              new TException((ushort)ErrCode.PowerAbsent,RunningDiagnosisManager.DiagnosisOption ,true, StringsManager.GetString("Exception1003"))
                          });
                                                              break;

                                                      }

                                                  }
                                                  else
                                                  {
                                                      item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.LowVoltageWarn,"", "",""),
                          new TException((ushort)ErrCode.HighVoltageWarn,"", "",""),
                          new TException((ushort)ErrCode.PowerAbsent, "", "","")
                      });
                                                  }
                                                  return result;
                                              });
                    _diagItems.Add(diagItem2);




                    // The items from here on each map one SEL field onto one error code: a nonzero
                    // ErrorCode raises that code and zero clears it.
                    var diagItem4 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.STM32VCCVolt.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MCUVolAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1011")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MCUVolAbnormal, "","",""));
                        return result;
                    });
                    _diagItems.Add(diagItem4);

                    var diagItem5 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.STM32MCUTemp.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MCUTempAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1021")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MCUTempAbnormal, "","",""));
                        return result;
                    });
                    _diagItems.Add(diagItem5);

                    // The AD7124 checks cover CRC, analog LDO, digital LDO, temperature and
                    // reference, each under its own error code, so several can be active at once.
                    var diagItem6 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.AD7124CRC.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADCRCError, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1031")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADCRCError, "","",""));
                        return result;
                    });
                    _diagItems.Add(diagItem6);

                    var diagItem7 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.AD7124ALDO.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADAnaAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1041")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADAnaAbnormal, "","",""));
                        return result;
                    });
                    _diagItems.Add(diagItem7);

                    var diagItem8 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.AD7124DLDO.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADDigAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1051")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADDigAbnormal, "", "", ""));
                        return result;
                    });
                    _diagItems.Add(diagItem8);

                    var diagItem9 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.AD7124Temp.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADTempAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1061")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADTempAbnormal, "", "", ""));
                        return result;
                    });
                    _diagItems.Add(diagItem9);

                    var diagItem10 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.AD7124REF.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADReferenceAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1071")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADReferenceAbnormal, "", "", ""));
                        return result;
                    });
                    _diagItems.Add(diagItem10);
                    _diagItems.Add(diagItem9);

                    var diagItem11 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.TMP117Temp.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MBTempAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1081")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MBTempAbnormal, "","",""));
                        return result;
                    });
                    _diagItems.Add(diagItem11);

                    var diagItem12 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.PSensorImpedance.ErrorCode == 0;
                        // Impedance uses two codes: ErrorCode 1 raises PressureSensorCap1 and 2
                        // raises PressureSensorCap2, each clearing the other, while 0 clears both.
                        switch (PressureDiagnosisItems.PSensorImpedance.ErrorCode)
                        {
                            case 0:
                                item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.PressureSensorCap1,"","",""),
                          new TException((ushort)ErrCode.PressureSensorCap2,"","","")
                      });
                                break;
                            case 1:
                                item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.PressureSensorCap1, RunningDiagnosisManager.DiagnosisOption,true, StringsManager.GetString("Exception212")),
                          new TException((ushort)ErrCode.PressureSensorCap2,"","","")
                      });
                                break;
                            case 2:
                                item.DiagResult = new MultiDiagnosisResult(new List<TException>()
                      {
                          new TException((ushort)ErrCode.PressureSensorCap1,"","",""),
                          new TException((ushort)ErrCode.PressureSensorCap2,RunningDiagnosisManager.DiagnosisOption,true, StringsManager.GetString("Exception213"))
                      });
                                break;
                        }

                        return result;
                    });
                    _diagItems.Add(diagItem12);

                    var diagItem13 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.PSensorConstantE.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.PSensorConstE, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1101")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.PSensorConstE, "","",""));
                        return result;
                    });
                    _diagItems.Add(diagItem13);

                    var diagItem14 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.PSensorConstVolt.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.PSensorConstV, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1111")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.PSensorConstV, "", "", ""));
                        return result;
                    });
                    _diagItems.Add(diagItem14);

                    // Internal and external EEPROM results use separate codes, InnerEEPROMWrong
                    // and ExternEEPROMWrong, so both can be reported together.
                    var diagItem15 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.MemInEEPROM.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.InnerEEPROMWrong, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1121")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.InnerEEPROMWrong, "", "", ""));
                        return result;
                    });
                    _diagItems.Add(diagItem15);

                    var diagItem16 = new DiagnosisItem(10000, (item) =>
                    {
                        bool result = PressureDiagnosisItems.MemExEEPROM.ErrorCode == 0;
                        if (!result)
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ExternEEPROMWrong, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception1131")));
                        else
                            item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ExternEEPROMWrong, "", "", ""));
                        return result;
                    });
                    _diagItems.Add(diagItem16);

                
                }
            }

            #endregion

            #region 主板诊断
            // Main board checks that read the electric board and its ADC are registered only when
            // ElectricEnable is set.
            if (VALDENORHost.ElectricEnable)
            {
                var caliMemoryDiagItem = new DiagnosisItem(10000, (item) =>
                {
                    // ElectricCaliMemoryNormal comes from ElectricBoard.IsMemoryNormal, or is
                    // false when IsFake(111) is set.
                    bool result = _liveData.ElectricCaliMemoryNormal;

                    if (!result)
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ElecrticCaliMemoryAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception111")));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ElecrticCaliMemoryAbnormal, "", "", ""));
                    return result;
                });
                _diagItems.Add(caliMemoryDiagItem);
            }

            //判分体AD是否初始化成功
            if (VALDENORHost.ElectricEnable)
            {
                var diagItem2 = new DiagnosisItem(10000, (item) =>
                {
                    // AdInitalNormal is the bit test on the AD719X chip id made in
                    // RefreshLivedata.
                    bool result = _liveData.AdInitalNormal;
                    if (!result)
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADProcError, RunningDiagnosisManager.DiagnosisOption ,true,StringsManager.GetString("Exception112")));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADProcError, "","",""));
                    return result;
                });

                _diagItems.Add(diagItem2);
            }
            if (VALDENORHost.ElectricEnable)
            {
                var diagItem4 = new DiagnosisItem(10000, (item) =>
                {
                    // Both limits are inclusive: with limits of, say, 2.40 and 2.70, a reading of
                    // exactly 2.70 passes while 2.7001 fails.
                    bool result = _liveData.Voltage_2_55V >= DiagnosisParams.MB2_55VLowLimit && _liveData.Voltage_2_55V <= DiagnosisParams.MB2_55VHighLimit;
                    // The message is built on every run, even when the check passes; the reading
                    // is rounded to _decimals places for display only, so 2.71849 is shown as
                    // 2.718 while the comparison above used the full value.
                    string errorDescription = string.Format(StringsManager.GetString("Exception114"), DiagnosisParams.MB2_55VLowLimit, DiagnosisParams.MB2_55VHighLimit, System.Math.Round(_liveData.Voltage_2_55V, _decimals));

                   
                    if (!result)
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADCIsolationAbnormal, RunningDiagnosisManager.DiagnosisOption, true, errorDescription));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADCIsolationAbnormal,"","",""));

                    return result;

                });
                _diagItems.Add(diagItem4);
            }

            if (VALDENORHost.ElectricEnable)
            {
                var diagItem6 = new DiagnosisItem(10000, (item) =>
                {
                    // Same inclusive window test for the negative rail reading, using its own pair
                    // of limits.
                    bool result = _liveData.Voltage_N2_55V >= DiagnosisParams.MBN2_55VLowLimit && _liveData.Voltage_N2_55V <= DiagnosisParams.MBN2_55VHighLimit;
                    string strDesc = string.Format(StringsManager.GetString("Exception118"), DiagnosisParams.MBN2_55VLowLimit, DiagnosisParams.MBN2_55VHighLimit, System.Math.Round(_liveData.Voltage_N2_55V, _decimals));
                    if (!result)
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADCPole2Abnormal, RunningDiagnosisManager.DiagnosisOption, true, strDesc));
                    else
                        item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.ADCPole2Abnormal, "","",""));
                    
                    return result;
                });
                _diagItems.Add(diagItem6);
            }


            // The 5 V, 3.3 V and 1.2 V rail checks are registered regardless of host flags and use
            // the GPIO good signals sampled in RefreshLivedata.
            var diagItem19 = new DiagnosisItem(10000, (item) =>
            {
                bool result = _liveData.Is5VNormal;
                if (!result)
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MainBoard5VAbnormal,RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception119")));
                else
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MainBoard5VAbnormal, "","",""));
                
                return result;
            });
            _diagItems.Add(diagItem19);

            var diagItem20 = new DiagnosisItem(10000, (item) =>
            {
                bool result = _liveData.Is3_3VNormal;
                if (!result)
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MainBoard3P3VAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception120")));
                else
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MainBoard3P3VAbnormal, "","",""));

               
                return result;
            });
            _diagItems.Add(diagItem20);
            var diagItem21 = new DiagnosisItem(10000, (item) =>
            {
                bool result = _liveData.Is1_2VNormal;
                if (!result)
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MainBoard1P2VAbnormal, RunningDiagnosisManager.DiagnosisOption, true, StringsManager.GetString("Exception121")));
                else
                    item.DiagResult = new SingleDiagnosisResult(new TException((ushort)ErrCode.MainBoard1P2VAbnormal,"","",""));
                return result;
            });
            _diagItems.Add(diagItem21);
            #endregion
        }

        /// <summary>
        /// Fills the snapshot the closures read. Each reading goes through
        /// RunningDiagnosisManager.IsFake with a number that matches the resource key of the
        /// message raised for it, for example 103 pairs with Exception103. When IsFake returns
        /// true, a value that fails the check is stored instead of the real reading.
        /// </summary>
        private static void RefreshLivedata()
        {
            // Created on the first pass and reused afterwards, so any field not written during a
            // pass keeps its earlier value.
            if (_liveData == null)
                _liveData = new MainBoardPowerOnLiveData();

            // An empty string is the failing value for both version checks.
            _liveData.WifiSDK = RunningDiagnosisManager.IsFake(101) ? "" : WifiModule.Entity.SWVersion;
            _liveData.BleVersion = RunningDiagnosisManager.IsFake(102) ? "" : BLEService.Instance.FirmwareVersion;
            _liveData.SdCardExist = RunningDiagnosisManager.IsFake(103) ? false : Directory.Exists(FilePath.SDCard);

            // The read/write test runs only when the card directory exists; otherwise SdCardNormal
            // is not rewritten.
            if (_liveData.SdCardExist)
                _liveData.SdCardNormal = RunningDiagnosisManager.IsFake(104) ? false : IsSDCardNormal();

            // The three BMP388 flags are sampled on every pass, even when the sensor is offline;
            // the BMP388 item looks at the calibration flags only once Bmp388Exist is true.
            _liveData.Bmp388Exist = RunningDiagnosisManager.IsFake(105) ? false : BMP388.IsOnline;
            _liveData.Bmp388CaliExist = RunningDiagnosisManager.IsFake(106) ? false : BMP388.CaliDataExist;
            _liveData.Bmp388CaliNormal = RunningDiagnosisManager.IsFake(107) ? false : BMP388.CaliDataNormal;

            // PmOnline is sampled on each pass, unlike the online test in InitialItems that
            // decides whether the SEL items exist at all.
            _liveData.PmOnline = RunningDiagnosisManager.IsFake(109) ? false : VALDENOR.Module.Pressure.IPM.Entity.IsOnline;

            _liveData.ElectricCaliMemoryNormal = RunningDiagnosisManager.IsFake(111) ? false : ElectricBoard.IsMemoryNormal;

            // Passes when the bit with value 4 is set in ChipId: a chip id of 0x06 gives 6 & 4 = 4
            // and passes, while 0x03 gives 0 and fails.
            _liveData.AdInitalNormal = RunningDiagnosisManager.IsFake(112) ? false : (AD719X.Entity.ChipId & 4) == 4;


            float voltage, sysVolt, voltage2, voltage3;


            // Of the four outputs, voltage feeds the 2.55 V check, voltage3 the negative rail
            // check and sysVolt the system supply value.
            PlatformHelper.GetADCVoltage(out voltage,out voltage2,out sysVolt,out voltage3);
            // sysVolt is passed by reference after the ADC call, so the value stored below is
            // whatever GetSYSVoltage leaves in it.
            ChargerChipManager.GetSYSVoltage(ref sysVolt);

            // Forcing stores the high limit plus 1, which lies above the inclusive window and
            // fails the range test: with a high limit of 2.70 the stored value is 3.70.
            _liveData.Voltage_2_55V = RunningDiagnosisManager.IsFake(114) ? DiagnosisParams.MB2_55VHighLimit + 1 : voltage;
            _liveData.Voltage_USBPower = RunningDiagnosisManager.IsFake(117) ? DiagnosisParams.MBUSBVHighLimit + 1 : sysVolt;
            _liveData.Voltage_N2_55V = RunningDiagnosisManager.IsFake(118) ? DiagnosisParams.MBN2_55VHighLimit + 1 : voltage3;

            // GPIO good signals for the three main board rails.
            _liveData.Is5VNormal = RunningDiagnosisManager.IsFake(119) ? false : Gpios.Is5VGood;
            _liveData.Is3_3VNormal = RunningDiagnosisManager.IsFake(120) ? false : Gpios.Is3P3VGood;
            _liveData.Is1_2VNormal = RunningDiagnosisManager.IsFake(121) ? false : Gpios.Is1P2VGood;
        }


        #region 一些检测算法
        /// <summary>
        /// 获取文件MD5字符串
        /// </summary>
        /// <param name="path">文件绝对路径</param>
        /// <param name="eachReadLength">每次读取长度</param>
        /// <returns></returns>
        static string GetMD5String(string path, int eachReadLength)
        {
            // Hashes a file with MD5 in chunks of eachReadLength bytes and returns the digest as
            // uppercase hex without separators.
            HashAlgorithm hashAlgorithm = new MD5CryptoServiceProvider();
            //长度
            int length = 0;

            Stream reader = System.IO.File.Open(path, FileMode.Open);
            // Files longer than one chunk are fed through TransformBlock chunk by chunk and
            // finished with TransformFinalBlock; files no longer than one chunk are hashed in a
            // single final block.
            if (eachReadLength < reader.Length)
            {
                byte[] buffer = new byte[eachReadLength];
                long pos = 0;
                // Trace with a 2,500,000 byte file and 1,048,576 byte chunks: the loop runs while
                // pos <= 1,451,424, so it reads at pos 0 and at pos 1,048,576, leaving pos at
                // 2,097,152 and 402,848 bytes for the final block.
                while (pos <= reader.Length - eachReadLength)//碰到最后一次读取时，采用另外操作
                {
                    byte[] output = new byte[buffer.Length];
                    //读取数据
                    length = reader.Read(buffer, 0, eachReadLength);
                    //返回转换的对象
                    hashAlgorithm.TransformBlock(buffer, 0, length, output, 0);

                    pos += length;
                }

                // When the length is an exact multiple of the chunk, for example 2,097,152 bytes,
                // the loop consumes everything, getlen is 0 and TransformFinalBlock runs on zero
                // bytes, which still completes the hash.
                int getlen = (int)(reader.Length - pos);
                length = reader.Read(buffer, 0, getlen);
                hashAlgorithm.TransformFinalBlock(buffer, 0, length);

            }
            else
            {
                // The SD test file is a few dozen bytes, far below the 1 MB chunk, so this is the
                // branch it takes.
                byte[] buffer = new byte[reader.Length];
                int getlen = (int)reader.Length;
                length = reader.Read(buffer, 0, getlen);
                hashAlgorithm.TransformFinalBlock(buffer, 0, getlen);
            }
            // BitConverter.ToString separates bytes with dashes, as in AB-CD-...; removing them
            // leaves the 32 hex characters of the 16-byte digest.
            string md5 = BitConverter.ToString(hashAlgorithm.Hash).Replace("-", "");
            reader.Close();
            return md5;
        }

        /// <summary>
        /// 复制文件方法
        /// </summary>
        /// <param name="srcPath">源文件完整路径</param>
        /// <param name="destPath">复制文件完整路径</param>
        /// <param name="eachReadLength">每次读取长度</param>
        static void FileCopy(string srcPath, string destPath, int eachReadLength)
        {
            // Copies srcPath to destPath in chunks of eachReadLength bytes, with the same
            // chunk-then-remainder split as GetMD5String.
            FileStream sourceFileStream = new FileStream(srcPath, FileMode.Open, FileAccess.Read);
            // FileMode.Create replaces any existing destination file with an empty one before
            // writing.
            FileStream destFileStream = new FileStream(destPath, FileMode.Create, FileAccess.Write);
            //长度
            int length = 0;

            if (eachReadLength < sourceFileStream.Length)
            {
                byte[] buffer = new byte[eachReadLength];
                long pos = 0;

                while (pos <= sourceFileStream.Length - eachReadLength)//碰到最后一次读取时，采用另外操作
                {

                    length = sourceFileStream.Read(buffer, 0, eachReadLength);
                    destFileStream.Write(buffer, 0, eachReadLength);
                    destFileStream.Flush();
                    // Keeps the destination position equal to the source position, so each chunk
                    // lands at the same offset it was read from.
                    destFileStream.Position = sourceFileStream.Position;
                    pos += length;
                }


                // Remainder after the loop; it is 0 when the source length is a multiple of
                // eachReadLength, and the write then adds nothing.
                int getlen = (int)(sourceFileStream.Length - pos);
                length = sourceFileStream.Read(buffer, 0, getlen);
                destFileStream.Write(buffer, 0, getlen);
                destFileStream.Flush();


            }
            else
            {
                // A source no longer than one chunk is read and written in a single call each.
                byte[] buffer = new byte[sourceFileStream.Length];
                //读取
                sourceFileStream.Read(buffer, 0, buffer.Length);
                //写入
                destFileStream.Write(buffer, 0, buffer.Length);
                destFileStream.Flush();
            }
            sourceFileStream.Close();
            destFileStream.Close();
        }



        /// <summary>
        /// Any non-null, non-empty firmware version string counts as a working WiFi module.
        /// </summary>
        private static bool IsWifiNormal(string version)
        {
            return !string.IsNullOrEmpty(version);
        }

        /// <summary>
        /// 检查蓝牙是否正常
        /// </summary>
        /// <returns></returns>
        private static bool IsBluetoothNormal(string SDKVersion)
        {
            // Same rule as IsWifiNormal, applied to the BLE firmware version.
            return !string.IsNullOrEmpty(SDKVersion);
        }

        //通过文件读写,检测SD卡是否正常
        private static bool IsSDCardNormal()
        {
            // Writes a small file from the local Temp folder onto the card and reads it back,
            // comparing MD5 hashes at each step; returns true only when both the write and the
            // read-back match. 1 MB is the chunk size for hashing and copying, larger than the
            // test file.
            int fileBytes = 1024 * 1024;//1M

            bool isSDReadOk = false;
            bool isSDWriteOk = false;
            bool result = false;

            // Without the card directory the method returns false without touching any file.
            if (Directory.Exists(FilePath.SDCard))
            {
                // A fresh GUID name keeps the test file apart from existing files; the local copy
                // is \Temp\<guid>.txt.
                var guid = Guid.NewGuid().ToString();
                var tempFile = string.Format("{0}\\{1}.txt", "\\Temp", guid);

                if (!System.IO.File.Exists(tempFile))
                {
                    using (FileStream fs = new FileStream(tempFile, FileMode.CreateNew))
                    {
                        var str = "SDMemory测试";
                        // Encoding.Unicode stores the text as UTF-16 little-endian, two bytes per
                        // character.
                        var bytes = System.Text.Encoding.Unicode.GetBytes(str);
                        fs.Write(bytes, 0, bytes.Length);
                        fs.Close();
                    }
                }

                // Reference hash of the local original.
                var tempFileMD5 = GetMD5String(tempFile, fileBytes);

                // The same file name, placed in the SD card directory.
                var targetFile = string.Format("{0}\\{1}", FilePath.SDCard, Path.GetFileName(tempFile));

                // Removes a leftover target so the copy starts from an empty file.
                if (System.IO.File.Exists(targetFile))
                    System.IO.File.Delete(targetFile);
                // Stays null if the copy or its hash throws, which makes the comparison below
                // unequal and marks the write as failed.
                string tempTargetMD5 = null;
                try
                {
                    FileCopy(tempFile, targetFile, fileBytes);
                    tempTargetMD5 = GetMD5String(targetFile, fileBytes);
                }
                catch
                {
                    isSDWriteOk = false;
                }

                // Write check: the card copy must hash the same as the original.
                if (tempFileMD5 != tempTargetMD5)
                    isSDWriteOk = false;
                else
                    isSDWriteOk = true;

                // The local original is deleted so the read-back below has to recreate it from the
                // card.
                if (System.IO.File.Exists(tempFile))
                    System.IO.File.Delete(tempFile);

                try
                {
                    // Read check: copy the card file back to the local path and hash the result.
                    FileCopy(targetFile, tempFile, fileBytes);
                    tempFileMD5 = GetMD5String(tempFile, fileBytes);
                }
                catch
                {
                    isSDReadOk = false;
                    // null marks a failed read-back so that the original's hash still held in
                    // tempFileMD5 is not compared by mistake.
                    tempFileMD5 = null;
                }

                // Compared with the card file's hash; when the write check passed that hash equals
                // the original, so both passing means the round trip kept the bytes intact.
                if (tempFileMD5 != tempTargetMD5)
                    isSDReadOk = false;
                else
                    isSDReadOk = true;

                // Both test files are removed whatever the outcome of the checks.
                if (System.IO.File.Exists(tempFile))
                    System.IO.File.Delete(tempFile);

                if (System.IO.File.Exists(targetFile))
                    System.IO.File.Delete(targetFile);

                result = isSDWriteOk && isSDReadOk ? true : false;
            }
            return result;
        }
        #endregion
   
    }
}
