/*
 * Nested SCPICommand contexts: two streaming loops and one update dialog. Each loop keeps
 * formatting IPM readings and sending them through an IClient until the outer bExitRunningThread
 * flag is set. The loops pace themselves on the outer suspendRunningEvent, so signalling it cuts
 * the current wait short. UpdateContext copies its fields onto an UpdateForm and shows it modally.
 */
using VALDENOR.Module.Channels;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Pressure;
using System;
using System.Linq;
using System.Text;
using VALDENOR.Core;
using SelreFen.Comm.Core;
using SelreFen.IO.Profile;
using VALDENOR.UI;
using VALDENOR.Module.Base;
using VALDENOR.Module.Common;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Zip;
using VALDENOR.CloudClient;
using VALDENOR.UI.Setup.Service.Update;
using VALDENOR.BGM111;
using VALDENOR.Wlan.WGM110;

namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// Sends the trimmed sensor pressure to a SCPI client until the running state is exited
        /// </summary>
        private sealed partial class PressureStreamContext
        {
            /// <summary>
            /// Each line has the form "*P", then the value right-aligned in 8 characters, then the
            /// upper-case unit right-aligned in 6.
            /// </summary>
            public void SendPressureLoop()
            {
                while (!bExitRunningThread)
                {
                    StringBuilder sendStr = new StringBuilder(32);
                    sendStr.Append("*P");
                    string strValue = string.Empty;
                    // Starts from the trimmed sensor value, converted into the unit of the
                    // channel's PV.
                    var channel = (PressureChannel)IPM.Entity;
                    TVar trimmedVar = channel.SensorTrimmedVar;
                    double value = Unit.Convert(trimmedVar.Value, trimmedVar.Unit, channel.PV.Unit);
                    double barometerValue;
                    // Aligns the reference: an absolute channel over a non-absolute sensor range
                    // adds the barometer reading, and the reverse case subtracts it. For example,
                    // 10 kPa from the sensor with 101.3 kPa barometric pressure gives 111.3 kPa.
                    if (channel.PType == PressureType.Absolute && channel.InnerRange.PType != PressureType.Absolute)
                    {
                        var barometer = (PressureChannel)IPM.Entity.BarotemerModule;
                        barometerValue = Unit.Convert(barometer.PV.Value, barometer.PV.Unit, channel.PV.Unit);
                        value += barometerValue;
                    }
                    else if (channel.PType != PressureType.Absolute && channel.InnerRange.PType == PressureType.Absolute)
                    {
                        var barometer = (PressureChannel)IPM.Entity.BarotemerModule;
                        barometerValue = Unit.Convert(barometer.PV.Value, barometer.PV.Unit, channel.PV.Unit);
                        value -= barometerValue;
                    }

                    if (double.IsNegativeInfinity(value))
                    {
                        strValue = "-OL";
                    }
                    else if (double.IsPositiveInfinity(value))
                    {
                        strValue = "+OL";
                    }
                    else if (trimmedVar.Integerbits > 7)
                    {
                        strValue = string.Format("{0}{1}", value > 0d ? "+" : "-", "OL");
                    }
                    else
                        strValue = TextConverter.Format(value, trimmedVar.Digits, trimmedVar.Decimals);

                    // PadLeft only widens and never truncates: "-OL" becomes five spaces followed
                    // by "-OL".
                    sendStr.Append(strValue.PadLeft(8));
                    sendStr.Append(channel.PV.Unit.Name.ToUpper().PadLeft(6));
                    Scpi.Send(sendStr.ToString());
                    // The wait is 50 ms minus the line's byte count. For a 16-byte line (2 + 8 +
                    // 6) it waits 34 ms.
                    suspendRunningEvent.WaitOne(50 - Encoding.UTF8.GetByteCount(sendStr.ToString()), false);
                }
            }
        }

        /// <summary>
        /// Sends the forward output of pressure and electrical readings to a SCPI client until the running state is exited
        /// </summary>
        private sealed class ForwardOutputContext
        {
            /// <summary>
            /// Supplies the address, in hex or not, that prefixes every output line.
            /// </summary>
            public ScpiAddressContext commandContext;
            public IClient Scpi;

            /// <summary>
            /// Each line is the address, then ":F:OCONT:", then the value, ":", the pressure unit,
            /// ":", the electrical value, ":" and the electrical unit.
            /// </summary>
            public void SendOutputLoop()
            {
                while (!bExitRunningThread)
                {
                    StringBuilder sendStr = new StringBuilder(32);
                    sendStr.Append(FormatAsciiCommandAddress(commandContext.address, commandContext.isHexAddress));
                    sendStr.Append(":F:OCONT:");
                    string strValue = string.Empty;
                    var channel = (PressureChannel)IPM.Entity;
                    TVar pv = channel.PV;
                    // When PV is null, the value field stays empty.
                    if (pv != null)
                    {
                        // Decimals are 6 minus the channel's integer digits, floored at 0. Digits
                        // 7 with Decimals 3 gives 4 integer digits and 2 decimals.
                        int integerDigits = channel.Digits - channel.Decimals;
                        int decimals = 6 - integerDigits;
                        if (decimals < 0)
                            decimals = 0;
                        if (double.IsNegativeInfinity(pv.Value))
                        {
                            strValue = "-OL";
                        }
                        else if (double.IsPositiveInfinity(pv.Value))
                        {
                            strValue = "+OL";
                        }
                        else if (pv.Integerbits > 7)
                        {
                            strValue = string.Format("{0}{1}", pv.Value > 0d ? "+" : "-", "OL");
                        }
                        else
                            strValue = TextConverter.Format(pv.Value, 6, decimals);
                    }
                    sendStr.Append(strValue);
                    sendStr.Append(":");
                    sendStr.Append(channel.PV.Unit.Name.ToUpper());
                    sendStr.Append(":");
                    if (VALDENOR.Core.Settings.VALDENORHost.ElectricEnable)
                    {
                        var measurement = VALDENOR.Module.Electricity.Electricity.Entity.MeasurementChannel;
                        sendStr.Append(measurement.PVText);
                        sendStr.Append(":");
                        // A current unit follows directly, a voltage unit follows a space, and any
                        // other function type is sent as "SW".
                        if (measurement.FunctionType == ChannelFunctionType.Current)
                        {
                            sendStr.Append(measurement.PV.Unit.Name);
                        }
                        else if (measurement.FunctionType == ChannelFunctionType.Voltage)
                        {
                            sendStr.Append(" ");
                            sendStr.Append(measurement.PV.Unit.Name);
                        }
                        else
                        {
                            sendStr.Append("SW");
                        }
                        Scpi.Send(sendStr.ToString());
                    }
                    else
                    {
                        // Without the electric function, the fixed text "0.0000:mA" fills the
                        // electrical fields.
                        sendStr.Append("0.0000");
                        sendStr.Append(":");
                        sendStr.Append("mA");
                        Scpi.Send(sendStr.ToString());
                    }
                    // The pacing here is 155 ms minus the line's byte count.
                    suspendRunningEvent.WaitOne(155 - Encoding.UTF8.GetByteCount(sendStr.ToString()), false);
                }
            }
        }

        /// <summary>
        /// Shows the update form for a package file
        /// </summary>
        private sealed class UpdateContext
        {
            /// <summary>
            /// These three fields are copied onto the form before it is shown in Remote mode; the
            /// form is disposed when the dialog closes.
            /// </summary>
            public string packageFilePath;
            public bool isNeedConfirm;
            public bool isShowResult;

            public void ShowUpdateForm()
            {
                using (UpdateForm updateForm = new UpdateForm(UpdateMode.Remote, packageFilePath))
                {
                    updateForm.IsNeedConfirm = isNeedConfirm;
                    updateForm.IsShowResult = isShowResult;
                    updateForm.ShowDialog();
                }
            }
        }
    }
}
