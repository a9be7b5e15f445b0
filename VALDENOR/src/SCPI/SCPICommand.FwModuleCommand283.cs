/*
 * Handles one colon-separated text command and sends one reply through ScpiListener.Entity. The
 * first two fields are uppercased into a switch key. Each recognized command either reads or
 * changes state of the pressure module (IPM.Entity), the electrical module (Electricity.Entity) or
 * the host, or it only acknowledges. Replies are built by FormatAsciiCommand with the caller's
 * address: ":F:<name>:..." on success, ":E:<name>:<code>" on error. W:OCONT starts or stops a
 * background output thread held in static members (AutoUpdataTh, bExitRunningThread,
 * suspendRunningEvent) that are shared with the streaming contexts. Because a start requires
 * AutoUpdataTh to be null, at most one such job runs at a time.
 */
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Channels;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.Application.ExceptionV2;
using SelreFen.Comm.Core;
using SelreFen.IO.Log;
using SelreFen.Protocols;
using SelreFen.Protocols.SCPI;
using VALDENOR.Module.Pressure;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Channels;
using System.Text;
using VALDENOR.Core;
using VALDENOR.BGM111;
using VALDENOR.UI.Base;
using SelreFen.OS;
using VALDENOR.Resources.Strings;

namespace VALDENOR.SCPI
{
    /// <summary>
    /// SCPI命令
    /// </summary>
    public partial class SCPICommand
    {
        #region 压力模块FW=2.09
        /// <summary>
        /// FW=2.09，Cmd=283的所有处理。
        /// SCPI3.0
        /// </summary>
        private static bool FwModuleCommand283(Byte address, bool isHexAddress, string cmd, IClient client)
        {
            // The context bundles the reply address and its hex flag. It is built for every
            // command but is only handed on by W:OCONT, so a streaming job addresses its output
            // the same way as this reply.
            ScpiAddressContext _request = new ScpiAddressContext();
            _request.address = address;
            _request.isHexAddress = isHexAddress;
            // _result is false only on the malformed-command path at the end. It is set true once
            // two fields exist, and each failing branch that assigns it sets it back to false.
            bool _result = false;

            // Trim then split on ':' turns "w:mrate:1" into ["w","mrate","1"]. The first field is
            // the read/write marker, the second is the command name, and an optional third is the
            // value.
            string[] _parameters = cmd.Trim().Split(':');
            if (_parameters.Length >= 2)
            {
                _result = true;
                // Only the key is uppercased, so "w:ozero" still matches W:OZERO. The echoed name
                // _parameters[1] keeps the sender's case, and value fields are compared
                // case-sensitively, so "p" for W:MZERO is not "P".
                switch ((_parameters[0] + ":" + _parameters[1]).ToUpper())
                {
                    // Replies OK with no other action.
                    case "W:OBEEP":
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                        break;
                    case "W:OMODE":
                        // SetMeasurementSpeedFor273 reports success as a bool. On false the error
                        // sound plays and 1006 is returned. The direction passed here differs from
                        // the two that W:MRATE uses.
                        if (SetMeasurementSpeedFor273(SCPIValueDirection.RECVtoSEND_SLOW))
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                        }
                        else
                        {
                            Core.Sound.Error();
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                            _result = false;
                        }
                        break;
                    // These four names are matched explicitly but answered with 1018, the same
                    // code the default branch gives to unknown keys; _result is left unchanged.
                    case "R:OMRSUM":
                    case "R:BMPAG":
                    case "W:OPFILT":
                    case "R:MRANEN":
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1018", _parameters[1]));
                        break;
                    case "W:MRATE":
                        // Only the exact strings "0" and "1" select a speed: "0" passes
                        // SEND485toSLOW and "1" passes SEND485toFAST. A missing value or any other
                        // text falls through to the last branch.
                        if (_parameters.Length >= 3 && _parameters[2] == "0")
                        {
                            if (SetMeasurementSpeedFor273(SCPIValueDirection.SEND485toSLOW))
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                            }
                            else
                            {
                                Core.Sound.Error();
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else if (_parameters.Length >= 3 && _parameters[2] == "1")
                        {
                            if (SetMeasurementSpeedFor273(SCPIValueDirection.SEND485toFAST))
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                            }
                            else
                            {
                                Core.Sound.Error();
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            // This bad-value reply plays no error sound and does not assign
                            // _result.
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                        }
                        break;
                    case "W:WRATE":
                        // Acknowledged without changing any state.
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                        break;

                    //主机相关命令，开始
                    case "R:OVER":
                        string _fw = VALDENORHost.AppVersion.ToString();
                        // The host version string follows a fixed "VALDENOR-HOST " prefix in the
                        // reply.
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:OVER:VALDENOR-HOST {0}", _fw));
                        break;
                    case "R:OCODE":
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:OCODE:{0}", VALDENORHost.SerialNumber));
                        break;
                    case "R:OTYPE":
                        // The reply field is VALDENORHost.SerialNumber, the same value R:OCODE
                        // sends.
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:OTYPE:{0}", VALDENORHost.SerialNumber));
                        break;
                    case "R:ODATE":
                        // The "yy:MM:dd" format gives three two-digit fields joined by colons, so
                        // the date adds three fields to the reply. It uses this machine's local
                        // clock.
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:{1}", _parameters[1], DateTime.Now.ToString("yy:MM:dd")));
                        break;
                    case "R:ORAN":
                        // Pressure commands check IPM.Entity.IsOnline first and answer 1005 when
                        // the module is offline.
                        if (IPM.Entity.IsOnline)
                        {
                            // LRV and URV are rounded to the range's Decimals; for example, an LRV
                            // of -0.12345 with Decimals 2 is sent as -0.12. The last field is "1"
                            // for gauge pressure and "0" for any other PressureType.
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:ORAN:{0}:{1}:{2}:{3}",
                               Math.Round(IPM.Entity.Range.LRV, IPM.Entity.Range.Decimals),
                               Math.Round(IPM.Entity.Range.URV, IPM.Entity.Range.Decimals),
                               IPM.Entity.PUnit.Alias,
                               IPM.Entity.PType == PressureType.Gauge ? "1" : "0"));
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1005", _parameters[1]));
                            _result = false;
                        }
                        break;
                    case "R:MRMD":
                        if (IPM.Entity.IsOnline)
                        {
                            // PVText is sent as the module already formats it, followed by the
                            // unit alias.
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:MRMD:{0}:{1}", IPM.Entity.PVText, IPM.Entity.PUnit.Alias));
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1005", _parameters[1]));
                            _result = false;
                        }
                        break;
                    case "R:OTEMP":
                        // Both an online module and a non-null TemperatureVar are required; if
                        // either is missing the reply is 1005.
                        if (IPM.Entity.IsOnline && IPM.Entity.TemperatureVar != null)
                        {

                            // The reading is converted from its own unit to Celsius, so this reply
                            // is in Celsius whatever unit the module reports.
                            double x = TemperatureUnit.ConvertToCelsius(IPM.Entity.TemperatureVar.Value, IPM.Entity.TemperatureVar.Unit as TemperatureUnit);

                            // The converted value is formatted with the variable's own Digits and
                            // Decimals settings.
                            string value = TextConverter.Format(x, IPM.Entity.TemperatureVar.Digits, IPM.Entity.TemperatureVar.Decimals);
                            // The reply is built as a byte array so that two fixed non-text bytes
                            // can be appended after the UTF-8 encoded text.
                            byte[] buffer = Encoding.UTF8.GetBytes(FormatAsciiCommand(address, isHexAddress, ":F:OTEMP:{0}:", value));
                            // Two slots are added after the text. A 20-byte encoded reply gives a
                            // 22-byte buf: the text fills indexes 0 to 19 and the fixed bytes go
                            // at 20 and 21.
                            int len = buffer.Length + 2;
                            Byte[] buf = new byte[len];
                            buffer.CopyTo(buf, 0);
                            buf[len - 2] = 0xa1;
                            buf[len - 1] = 0xe6;
                            ScpiListener.Entity.WriteToOutBuffer(buf);
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1005", _parameters[1]));
                            _result = false;
                        }
                        break;
                    case "W:OUNIT":
                        if (IPM.Entity.IsOnline)
                        {
                            if (_parameters.Length >= 3)
                            {
                                // The lookup uses the raw third field. A null result leads to 1006
                                // and the current unit is kept.
                                PressureUnit _unit = (PressureUnit)Units.GetUnitByName(_parameters[2]);

                                if (_unit != null)
                                {
                                    // Later R:MRMD and R:ORAN replies read IPM.Entity.PUnit.Alias,
                                    // so they report in the newly set unit.
                                    IPM.Entity.PUnit = _unit;
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                }
                                else
                                {
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                    _result = false;
                                }
                            }
                            else
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1005", _parameters[1]));
                            _result = false;
                        }
                        break;
                    //主机相关命令，结束

                    //电源相关命令，开始
                    case "W:O24V":
                        // Electrical commands check VALDENORHost.ElectricEnable and answer 1019
                        // when it is off.
                        if (VALDENORHost.ElectricEnable)
                        {
                            if (_parameters.Length >= 3)
                            {
                                // Only "1" enables the 24 V supply; any other value, such as "0"
                                // or "2", disables it.
                                bool _useExtPS = _parameters[2] == "1";
                                Electricity.Entity.Is24VEnable = _useExtPS;
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                            }
                            else
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1019", _parameters[1]));
                            _result = false;
                        }
                        break;
                    //电源相关命令，结束

                    //压力模块相关命令，开始
                    case "W:OZERO":
                        if (IPM.Entity.IsOnline)
                        {
                            // Zero() reports success as a bool; false becomes 1006.
                            if (IPM.Entity.Zero())
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                            else
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1005", _parameters[1]));
                            _result = false;
                        }
                        break;
                    case "W:MZERO":
                        // The third field selects what to un-zero: "P" for the pressure module,
                        // "I" for current and "V" for voltage. For "I" and "V" the active
                        // electrical channel must already be the matching meter.
                        if (_parameters.Length >= 3)
                        {
                            if (_parameters[2] == "P")
                            {
                                // CancelZero's bool result alone decides between OK and 1006.
                                if (IPM.Entity.CancelZero())
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                else
                                {
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                    _result = false;
                                }
                            }
                            else if (_parameters[2] == "I")
                            {
                                // The && short-circuits, so CancelZero runs only when the active
                                // channel is the ammeter. Otherwise the reply is 1006 and the
                                // channel is not touched.
                                if (Electricity.Entity.MeasurementChannel.FunctionType == ChannelFunctionType.AMETER && Electricity.Entity.CancelZero())
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                else
                                {
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                    _result = false;
                                }
                            }
                            else if (_parameters[2] == "V")
                            {
                                // Same rule as "I", but for the voltmeter channel.
                                if (Electricity.Entity.MeasurementChannel.FunctionType == ChannelFunctionType.VMETER && Electricity.Entity.CancelZero())
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                else
                                {
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                    _result = false;
                                }
                            }
                            else
                            {
                                // Any other value, including lowercase "p", "i" or "v", gives
                                // 1006.
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                            _result = false;
                        }
                        break;
                    //压力模块相关命令，结束

                    //外接EM相关命令，开始

                    case "W:MCONE":
                        if (VALDENORHost.ElectricEnable)
                        {
                            if (_parameters.Length >= 3)
                            {
                                // Each letter maps to one ChannelFunctionType: "I" to AMETER, "V"
                                // to VMETER, "S" to SWITCH and "H" to HART. That channel is taken
                                // from MeasurementChannelDic and loaded as the active channel,
                                // which R:MVAL, W:OVALZ and W:MZERO then read.
                                if (_parameters[2] == "I")
                                {
                                    ElectricChannel _mc = Electricity.MeasurementChannelDic[ChannelFunctionType.AMETER];
                                    Electricity.Entity.LoadChannel(_mc);
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                }
                                else if (_parameters[2] == "V")
                                {
                                    ElectricChannel _mc = Electricity.MeasurementChannelDic[ChannelFunctionType.VMETER];
                                    Electricity.Entity.LoadChannel(_mc);
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                }
                                else if (_parameters[2] == "S")
                                {
                                    ElectricChannel _mc = Electricity.MeasurementChannelDic[ChannelFunctionType.SWITCH];
                                    Electricity.Entity.LoadChannel(_mc);
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                }
                                else if (_parameters[2] == "H")
                                {
                                    ElectricChannel _mc = Electricity.MeasurementChannelDic[ChannelFunctionType.HART];
                                    Electricity.Entity.LoadChannel(_mc);
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                }
                                else
                                {
                                    ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                    _result = false;
                                }
                            }
                            else
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1019", _parameters[1]));
                            _result = false;
                        }
                        break;
                    case "R:MVAL":
                        if (VALDENORHost.ElectricEnable)
                        {
                            string _measureValue = string.Empty;
                            // The reply tail depends on the active channel. It is the value with
                            // "MA" or "V" for the meters, "ON" or "OFF" with "SW" for a switch, or
                            // the value with the HART range's unit name. If no case matches, the
                            // value stays empty and the reply ends after the command name.
                            switch (Electricity.Entity.MeasurementChannel.FunctionType)
                            {
                                case ChannelFunctionType.AMETER:
                                    _measureValue = string.Format("{0}:{1}", Electricity.Entity.MeasurementChannel.PVText, ElectricUnit.mA.Name.ToUpper());
                                    break;
                                case ChannelFunctionType.VMETER:
                                    _measureValue = string.Format("{0}:{1}", Electricity.Entity.MeasurementChannel.PVText, ElectricUnit.V.Name.ToUpper());
                                    break;
                                case ChannelFunctionType.SWITCH:
                                    // The switch case casts to EMSwitchChannel, and any status
                                    // other than Off is reported as ON.
                                    _measureValue = string.Format("{0}:SW", ((EMSwitchChannel)Electricity.Entity.MeasurementChannel).SwitchStatus == SwitchStatus.Off ? "OFF" : "ON");
                                    break;
                                case ChannelFunctionType.HART:
                                    _measureValue = string.Format("{0}:{1}", Electricity.Entity.MeasurementChannel.PVText, Electricity.Entity.MeasurementChannel.Range.Unit.Name.ToUpper());
                                    break;
                            }
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:{1}", _parameters[1], _measureValue));
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1019", _parameters[1]));
                            _result = false;
                        }
                        break;
                    case "W:OVALZ":
                        if (VALDENORHost.ElectricEnable)
                        {
                            // Zeroing is attempted only for ammeter or voltmeter channels. For
                            // switch or HART channels the short-circuit skips Zero() and the reply
                            // is 1006.
                            if (((Electricity.Entity.MeasurementChannel.FunctionType == ChannelFunctionType.AMETER || Electricity.Entity.MeasurementChannel.FunctionType == ChannelFunctionType.VMETER) && Electricity.Entity.Zero()))
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                            else
                            {
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1006", _parameters[1]));
                                _result = false;
                            }
                        }
                        else
                        {
                            ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1019", _parameters[1]));
                            _result = false;
                        }
                        break;

                    //外接EM相关命令，结束

                    //CPU控制通讯功能命令，开始

                    case "W:OCONT":
                        if (_parameters.Length >= 3)
                        {
                            // _cotinueRead ends up false only for "1" with no job running. That is
                            // the one condition that starts the forward output job.
                            bool _onOrOff = _parameters[2] == "1";

                            bool _cotinueRead = true;
                            if (_onOrOff)
                            {
                                if (AutoUpdataTh == null)
                                {
                                    _cotinueRead = false;
                                }
                            }

                            if (!_cotinueRead)
                            {
                                // The job context receives the shared request context and, below,
                                // the client, so the loop can send output with the same addressing
                                // as this reply.
                                ForwardOutputContext _scpiCon = new ForwardOutputContext();
                                _scpiCon.commandContext = _request;


                                // The OK reply is queued before the thread starts, so it comes
                                // ahead of anything the loop writes.
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                _scpiCon.Scpi = client;

                                // The exit flag and suspend event are static state read by the
                                // running loop. They are cleared before Start so the new job
                                // begins from a cleared state, not one left by an earlier job.
                                bExitRunningThread = false;
                                suspendRunningEvent.Reset();

                                // From here AutoUpdataTh is non-null, which blocks any further
                                // start until W:OCONT:0 clears it.
                                AutoUpdataTh = new Thread(_scpiCon.SendOutputLoop);
                                // The thread runs below normal priority, and as a background
                                // thread it does not keep the process alive on exit.
                                AutoUpdataTh.Priority = ThreadPriority.BelowNormal;
                                AutoUpdataTh.IsBackground = true;
                                AutoUpdataTh.Start();

                            }
                            else if (_parameters[2] == "3" && AutoUpdataTh == null)
                            {
                                // "3" starts the pressure stream, set up the same way as job 1.
                                PressureStreamContext _scpiCon = new PressureStreamContext();
                                _scpiCon.Context = _request;


                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                _scpiCon.Scpi = client;

                                bExitRunningThread = false;
                                suspendRunningEvent.Reset();

                                // Values "2" and "3" run the same SendPressureLoop with identical
                                // setup; only "1" uses ForwardOutputContext.
                                AutoUpdataTh = new Thread(_scpiCon.SendPressureLoop);
                                AutoUpdataTh.Priority = ThreadPriority.BelowNormal;
                                AutoUpdataTh.IsBackground = true;
                                AutoUpdataTh.Start();
                            }
                            else if (_parameters[2] == "2" && AutoUpdataTh == null)
                            {
                                // "2" starts the pressure stream, set up the same way as job 1.
                                PressureStreamContext _scpiCon = new PressureStreamContext();
                                _scpiCon.Context = _request;


                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                _scpiCon.Scpi = client;

                                bExitRunningThread = false;
                                suspendRunningEvent.Reset();

                                AutoUpdataTh = new Thread(_scpiCon.SendPressureLoop);
                                AutoUpdataTh.Priority = ThreadPriority.BelowNormal;
                                AutoUpdataTh.IsBackground = true;
                                AutoUpdataTh.Start();
                            }
                            else if (_parameters[2] == "0" && AutoUpdataTh != null)
                            {

                                // Stopping replies OK first, then sets the exit flag, aborts the
                                // thread and waits at most 100 ms for it to end.
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                                try
                                {
                                    bExitRunningThread = true;
                                    if (AutoUpdataTh != null)
                                    {
                                        AutoUpdataTh.Abort();
                                        AutoUpdataTh.Join(100);
                                    }
                                }
                                catch { }
                                finally
                                {
                                    // The catch swallows any exception from Abort or Join, and
                                    // clearing AutoUpdataTh in finally lets a later W:OCONT start
                                    // a new job.
                                    AutoUpdataTh = null;
                                }
                            }
                            else
                            {
                                // Every other combination, such as "1" while a job runs, "0" with
                                // no job, or an unknown value, is acknowledged with OK and changes
                                // nothing.
                                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:OK", _parameters[1]));
                            }
                        }
                        break;

                    //CPU控制通讯功能命令，结束

                    //Misc命令，开始
                    case "R:OUINF":

                        // Answers the fixed field 255.
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":F:{0}:255", _parameters[1]));
                        break;

                        //Misc命令，结束

                    default:
                        // Unknown keys get 1018, and _result keeps the true value set before the
                        // switch.
                        ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:{0}:1018", _parameters[1]));
                        break;
                }
            }
            else
            {
                // Fewer than two fields, such as "W" or an empty string, cannot form a key, so
                // this reply carries no command name.
                ScpiListener.Entity.WriteToOutBuffer(FormatAsciiCommand(address, isHexAddress, ":E:1019"));
                _result = false;
            }
            // Callers get false for each branch above that set it, and true otherwise.
            return _result;
        }       
        #endregion
    }
}
