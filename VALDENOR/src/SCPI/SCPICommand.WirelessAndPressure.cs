/*
 * Handles SCPI commands for wireless links (WLAN and BLE) and for pressure, temperature and
 * electrical measurements, plus pressure-channel settings. Each handler receives the parsed
 * CommandInfo, checks module availability and parameter count or format, and then either writes a
 * reply through ScpiListener.Entity.WriteToOutBuffer or changes shared state. That shared state is
 * the IPM, BPM and Electricity entities, VALDENORHost flags, Configs settings and IPMProfile. When
 * a handler rejects a command, it pushes an error code with AddMessageToErrorQueue and returns
 * false. A true result means the command was carried out or the reply was queued.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SelreFen.Protocols.SCPI;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;
using SelreFen.Conversion;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using Configs = VALDENOR.Core.Settings.Configs;
using VALDENOR.UI.Base;
using VALDENOR.UI.Setup.Communication;
using VALDENOR.Module.Pressure;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Common;
using VALDENOR.Diagnosis;
using VALDENOR.BGM111;
using VALDENOR.Wlan.WGM110;

namespace VALDENOR.SCPI
{
    /// <summary>
    /// Implements the commands for Pressure Gauge Controller
    /// </summary>
    public partial class SCPICommand
    {
        #region Settings Commands Implementation

        #region Local Communcation

        /// <summary>
        /// Implements the "CONNect:WLAN <ssid>,<password>" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool ConnectWLAN(CommandInfo commandInfo)
        {
            // Every WLAN handler first checks that the host's external module is WIFI; with any
            // other module type the command reports Function_Not_Support and does nothing else.
            if (VALDENORHost.ExternalModule != ExternalModuleType.WIFI)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            // The SSID is the parameter text with its first and last characters removed. For
            // example, a 5-character value "Lab" wrapped in quotes becomes Lab, while a value of 2
            // characters or fewer leaves the SSID empty.
            string ssid = string.Empty;
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                ssid = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }

            string password;
            password = string.Empty;
            // The password uses the same trimming as the SSID, so an empty or 2-character
            // parameter gives an empty password.
            if (commandInfo.ParamInfo[1].Value != string.Empty && commandInfo.ParamInfo[1].Value.Length > 2)
            {
                password = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            }

            // If the module is already connected to the same SSID, the command succeeds at once,
            // without reconnecting and without touching the saved settings or profile. Any other
            // current connection is dropped before the new attempt.
            if (WifiModule.Entity.Connected)
            {
                if (WifiModule.Entity.SSID == ssid)
                {
                    return true;
                }
                else
                {
                    WifiModule.Entity.DisConnect();
                }
            }

            // A failed connect reports Execution_Error and returns before the settings and profile
            // are written, so stored credentials only ever describe a successful connection.
            if (!WifiModule.Entity.Connect(ssid, password))
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            // The last-used SSID and password are stored in the WLAN settings on every successful
            // connect, including when the access point is already known.
            Configs.WLANSettings.LastSSIDName = ssid;
            Configs.WLANSettings.LastPassword = password;
            AccessPointsConfig cfg;
            // The access point profile is loaded, and a new entry is appended and saved only when
            // no entry has the same SSID; an existing entry keeps whatever password it already
            // had.
            AccessPointsConfig.LoadProfile(out cfg);
            int count = cfg.AccessPoints.FindIndex(p => p.SSIDName == ssid);
            if (count < 0)
            {
                cfg.AccessPoints.Add(new AccessPoint(ssid, password));
                AccessPointsConfig.SaveProfile(cfg);
            }


            return true;
        }

        /// <summary>
        /// Implements the "CONNect:WLAN?" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryWLANConnectState(CommandInfo commandInfo)
        {
            if (VALDENORHost.ExternalModule != ExternalModuleType.WIFI)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            // The reply is "1" when the WiFi module reports a live connection and "0" otherwise.
            if (WifiModule.Entity.Connected)
            {
                ScpiListener.Entity.WriteToOutBuffer("1");
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer("0");
            }

            return true;
        }

        /// <summary>
        /// Implements the "NETConfigure:DHCP <enable|disable>"
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetWLANDHCPState(CommandInfo commandInfo)
        {
            if (VALDENORHost.ExternalModule != ExternalModuleType.WIFI)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            // Only the exact values "1" and "ON" enable DHCP; every other value, including "0",
            // "OFF" or lowercase "on", disables it. Only the setting is stored here; the module is
            // not called.
            if (commandInfo.ParamInfo[0].Value == "1" || commandInfo.ParamInfo[0].Value == "ON")
            {
                Configs.WLANSettings.DHCP = true;
            }
            else
            {
                Configs.WLANSettings.DHCP = false;
            }

            return true;
        }

        /// <summary>
        /// Implements the "NETConfigure:DHCP?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryWLANDHCPState(CommandInfo commandInfo)
        {
            if (VALDENORHost.ExternalModule != ExternalModuleType.WIFI)
            {
                AddMessageToErrorQueue(CustomError.Function_Not_Support, commandInfo);
                return false;
            }

            // Reports the stored DHCP setting as "1" or "0", not a state read back from the
            // module.
            if (Configs.WLANSettings.DHCP)
            {
                ScpiListener.Entity.WriteToOutBuffer("1");
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer("0");
            }

            return true;
        }

        #endregion

        #region BLE Commands

        /// <summary>
        /// Set BLE state(open or close).
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetBleState(CommandInfo commandInfo)
        {
            // BLE commands are gated on the host's BTEnable flag; when it is off, the command
            // reports Wrong_Parameter_Name.
            if (!VALDENORHost.BTEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            bool open = false;
            // Only "1" or "ON" opens the BLE service; any other value falls through with open
            // still false and closes it.
            switch (commandInfo.ParamInfo[0].Value)
            {
                case "1":
                case "ON":
                    open = true;
                    break;
            }

            if (open) BLEService.Instance.Open();
            else BLEService.Instance.Close();

            return true;
        }

        /// <summary>
        /// Get the BLE state(open or close).
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool GetBleState(CommandInfo commandInfo)
        {
            if (!VALDENORHost.BTEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // The status enum is sent as its integer value, not as its name.
            ScpiListener.Entity.WriteToOutBuffer(((int)BLEService.Instance.Status).ToString());

            return true;
        }

        /// <summary>
        /// Get information about the BLE(name, MAC address, version).
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool GetBleInfo(CommandInfo commandInfo)
        {
            if (!VALDENORHost.BTEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // The selector is upper-cased, so matching is case-insensitive; "VERSION" and "VER"
            // are aliases.
            string type = commandInfo.ParamInfo[0].Value.ToUpper();
            string text = string.Empty;
            switch (type)
            {
                case "NAME":
                    text = BLEService.Instance.BLEName;
                    break;
                case "MAC":
                    text = BLEService.Instance.MACAddressText;
                    break;
                case "VERSION":
                case "VER":
                    text = BLEService.Instance.FirmwareVersion;
                    break;
                default:
                    // Null marks an unrecognised selector so the check below can tell it apart
                    // from an empty reply. A BLE property that is itself null takes the same
                    // Program_Error path.
                    text = null;
                    break;
            }

            if (null == text)
            {
                AddMessageToErrorQueue(ExecutionError.Program_Error, commandInfo);
                return false;
            }

            ScpiListener.Entity.WriteToOutBuffer(text);
            return true;
        }

        #endregion

        #endregion

        #region Measurement Commands Implementation

        /// <summary>
        /// Implements the ":MEASure:VALue?" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryMeasure(CommandInfo commandInfo)
        {
            // The reply lists online channels in a fixed order, as channel number, value and unit
            // id, separated by colons; channel 1 also carries the pressure type. An offline
            // channel is left out entirely. With everything online, the reply looks like
            // "1:v:u:t,2:v:u,3:v:u,4:v:u".
            string result = string.Empty;
            StringBuilder sb = new StringBuilder();
            // the 1 pressure channel action.
            if (IPM.Entity.IsOnline)
            {
                sb.AppendFormat(@"1:{0}:{1}:{2}", IPM.Entity.PVText, IPM.Entity.PUnit.Id, IPM.Entity.PType.ToString());
            }

            // the 2 pressure channel action.
            if (BPM.Entity.IsOnline && IPM.Entity.IsSupportPressureTypeChange)
            {
                sb.AppendFormat(@",2:{0}:{1}", BPM.Entity.PVText, BPM.Entity.PUnit.Id);
            }

            // the internal temperature sensor.
            if (IPM.Entity.IsOnline)
            {
                // The temperature reading comes from the IPM entity, so it is reported only while
                // the IPM is online, under the same condition as channel 1.
                sb.AppendFormat(@",3:{0}:{1}", IPM.Entity.TemperatureVar.ValueText, IPM.Entity.TemperatureVar.Unit.Id);
            }

            // the measurement unit.
            if (Electricity.Entity.IsOnline)
            {
                // Channel 4 is the electrical measurement channel, reported as its present value
                // text and the id of its unit.
                sb.AppendFormat(@",4:{0}:{1}",
                    Electricity.Entity.MeasurementChannel.PVText,
                    Electricity.Entity.MeasurementChannel.PV.Unit.Id);
            }

            result = sb.ToString();
            ScpiListener.Entity.WriteToOutBuffer(result);
            return true;
        }

        #endregion

        #region Sensor Information Command Implementation

        #region Pressure Commands

        /// <summary>
        /// Implements the ":PRESsure?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryPressure(CommandInfo commandInfo)
        {
            bool ok = true;
            string text = string.Empty;
            // "ALL" is matched case-insensitively. Any other parameter value returns only the IPM
            // reading, as value, unit name and type.
            if (commandInfo.ParamInfo[0].Value.ToUpper() == "ALL")
            {
                StringBuilder sb = new StringBuilder();
                if (IPM.Entity.IsOnline)
                {
                    sb.AppendFormat(@"{0},{1},{2}", IPM.Entity.PVText, IPM.Entity.PUnit.Id, IPM.Entity.PType.ToString());
                }
                else
                {
                    // When the IPM is offline, the three IPM fields are replaced by dashes, so the
                    // field positions in the reply do not shift.
                    sb.Append(@"--,--,--");
                }

                if (BPM.Entity.IsOnline && IPM.Entity.IsSupportPressureTypeChange)
                {
                    // In the ALL form, the barometric reading is appended as value and unit name,
                    // while the IPM fields above use the unit id.
                    sb.AppendFormat(@",{0},{1}", BPM.Entity.PVText, BPM.Entity.PUnit.Name);
                }
                else
                {
                    sb.Append(@",--,--,--");
                }

                text = sb.ToString();
            }
            else
            {
                // In the single form the unit is given by name. If the IPM is offline, ok becomes
                // false and the query reports Wrong_Parameter_Name instead of a reply.
                if (IPM.Entity.IsOnline) text = string.Format("{0},{1},{2}", IPM.Entity.PVText, IPM.Entity.PUnit.Name, IPM.Entity.PType.ToString());
                else ok = false;
            }

            if (ok)
            {
                ScpiListener.Entity.WriteToOutBuffer(text);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
        }

        #endregion

        #region Barometric Pressure Sensor Action

        /// <summary>
        /// Implements the ":ATM?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryATM(CommandInfo commandInfo)
        {
            bool ok = true;
            // The default reply is a dash placeholder. With BPM online, it becomes the value and
            // the unit separated by a space, and the unit is written through its own ToString
            // formatting.
            string text = @"--,--,--";
            if (BPM.Entity.IsOnline)
                text = string.Format(@"{0} {1}", BPM.Entity.PVText, BPM.Entity.PUnit);

            // "ALL" is matched case-insensitively and replaces the short reply with seven BPM
            // fields: raw, trimmed, tared and filtered values, present value, unit name and
            // pressure type.
            if (commandInfo.ParamInfo[0].Value.ToUpper() == "ALL")
            {
                StringBuilder sb = new StringBuilder();
                if (BPM.Entity.IsOnline)
                {
                    sb.AppendFormat(@"{0},{1},{2},{3},{4},{5},{6}",
                        BPM.Entity.SensorRawVar.ValueText,
                        BPM.Entity.SensorTrimmedVar.ValueText,
                        BPM.Entity.TaredVar.ValueText,
                        BPM.Entity.FilterVar.ValueText,
                        BPM.Entity.PVText,
                        BPM.Entity.PUnit.Name,
                        BPM.Entity.PType.ToString());
                }
                else
                {
                    sb.Append("--,--,--");
                }

                // The pressure type is appended once more whenever BPM supports type change,
                // whether or not the sensor is online.
                if (BPM.Entity.IsSupportPressureTypeChange)
                {
                    sb.AppendFormat(@",{0}", BPM.Entity.PType.ToString());
                }

                text = sb.ToString();
            }

            // ok is not changed after its initialisation in this method, so this query always
            // replies; with BPM offline, the reply is the dash placeholder.
            if (ok)
            {
                ScpiListener.Entity.WriteToOutBuffer(text);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
        }

        #endregion

        #region Measurement Pressure Sensor Action

        /// <summary>
        /// Implements the ":PRESsure:UNIT?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryPressureUnit(CommandInfo commandInfo)
        {
            // Replies with the IPM unit name; an offline module reports Wrong_Parameter_Name.
            if (IPM.Entity.IsOnline)
            {
                ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.PUnit.Name);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Implements the "PRESsure:UNIT" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetPressureUnit(CommandInfo commandInfo)
        {
            // Exactly one parameter is required; any other count reports Wrong_Parameter.
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            PressureUnit unit = null;
            try
            {
                // A numeric parameter is looked up as a unit id, and a string parameter as a unit
                // name. A failed int.Parse, or a looked-up unit that is not a PressureUnit (the
                // cast throws), is caught and reported as Wrong_Parameter_Name. Any other
                // parameter type leaves unit null.
                if (commandInfo.ParamInfo[0].Type == ParameterType.NDIG) unit = (PressureUnit)Units.GetUnitById(int.Parse(commandInfo.ParamInfo[0].Value));
                else if (commandInfo.ParamInfo[0].Type == ParameterType.STRL) unit = (PressureUnit)Units.GetUnitByName(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
            // A null unit, from a failed lookup or an unsupported parameter type, is reported as
            // Wrong_Parameter.
            if (unit != null)
            {
                // The unit is assigned to the IPM without an online check, unlike the query above.
                IPM.Entity.PUnit = unit;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Implements the ":PRESsure:TYPE?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryPressureType(CommandInfo commandInfo)
        {
            // Replies with the enum name of the IPM pressure type, such as Gauge; an offline
            // module reports Wrong_Parameter_Name.
            if (IPM.Entity.IsOnline)
            {
                ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.PType.ToString());
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Implements the ":PRESsure:TYPE" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetPressureType(CommandInfo commandInfo)
        {
            // Changing the type is refused with Settings_Conflict unless the host supports
            // pressure-type change. The count check comes after this, so an unsupported host
            // reports the conflict whatever the parameters are.
            if (!VALDENORHost.IsSupportPTypeChange)
            {
                AddMessageToErrorQueue(ExecutionError.Settings_Conflict, commandInfo);
                return false;
            }

            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            // The cast of -1 is only an initial value; every branch below either assigns a real
            // type or returns.
            PressureType refType = (PressureType)(-1);
            // The letters are matched exactly and case-sensitively, so only "A", "G" and "D" are
            // accepted; for example, "g" is rejected with Wrong_Parameter.
            if (commandInfo.ParamInfo[0].Value == "A") refType = PressureType.Absolute;
            else if (commandInfo.ParamInfo[0].Value == "G") refType = PressureType.Gauge;
            else if (commandInfo.ParamInfo[0].Value == "D") refType = PressureType.Differential;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            IPM.Entity.PType = refType;
            return true;
        }

        /// <summary>
        /// Implements the "PRESsure:TYPe:MANUF" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetManufacturerPressureType(CommandInfo commandInfo)
        {
            // Unlike SetPressureType, this handler skips the host's type-change support check and
            // accepts any of the three letters.
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            PressureType refType = (PressureType)(-1);
            if (commandInfo.ParamInfo[0].Value == "A") refType = PressureType.Absolute;
            else if (commandInfo.ParamInfo[0].Value == "G") refType = PressureType.Gauge;
            else if (commandInfo.ParamInfo[0].Value == "D") refType = PressureType.Differential;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            // The live module type and the host's factory type are both set to the same value, in
            // that order.
            IPM.Entity.PType = refType;
            VALDENORHost.FactoryPtype = refType;
            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:AUTO:ZERO" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetAutoZeroParameters(CommandInfo commandInfo)
        {
            // 4 parameters
            if (IPM.Entity.InnerRange.PType == PressureType.Absolute)
            {
                // Auto-zero is refused with Wrong_Parameter_Name when the module's inner range is
                // absolute; the parameters are not examined in that case.
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            #region Check Parameters

            // The four parameters are, in order, the enable flag, the auto-zero limit, the stable
            // limit and the interval in seconds; any parameters after the fourth are ignored.
            if (commandInfo.ParamInfo.Length < 4)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            #endregion

            try
            {
                // The enable flag is true only for the exact value "1" and is assigned before any
                // parsing. If a later parse throws, the flag has already changed while the three
                // limits keep their old values.
                VALDENORHost.AutoZeroEnable = commandInfo.ParamInfo[0].Value == "1";
                // double.Parse without a format provider follows the current culture's decimal
                // separator.
                double azl = double.Parse(commandInfo.ParamInfo[1].Value);
                double sl = double.Parse(commandInfo.ParamInfo[2].Value);
                int interval = int.Parse(commandInfo.ParamInfo[3].Value);
                // The three limits are written only after all three values have parsed, so none of
                // them is left partly updated.
                Configs.AutoZeroSettings.AutoZeroLimit = azl;
                Configs.AutoZeroSettings.StableLimit = sl;
                Configs.AutoZeroSettings.IntervalSecond = interval;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:AUTO:ZERO?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool GetAutoZeroParameters(CommandInfo commandInfo)
        {
            // The four values come back in the same order as the setter's parameters, with enable
            // written as 1 or 0 and the numbers in default formatting, so the reply can be sent
            // back unchanged as a set command.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3}", VALDENORHost.AutoZeroEnable ? 1 : 0, Configs.AutoZeroSettings.AutoZeroLimit, Configs.AutoZeroSettings.StableLimit, Configs.AutoZeroSettings.IntervalSecond));
            return true;
        }

        /// <summary>
        /// Queries whether the pressure module is online.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryPressureModuleOnline(CommandInfo commandInfo)
        {
            // Always succeeds, replying "1" or "0" for the IPM online state.
            ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.IsOnline ? "1" : "0");
            return true;
        }

        /// <summary>
        /// Queries the range of the pressure module (lower value, upper value, unit, pressure type).
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryModuleRange(CommandInfo commandInfo)
        {
            // The range query needs the IPM to be online; otherwise it reports
            // Wrong_Parameter_Name.
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // The optional parameter selects the unit format: empty or "0" gives the unit id and
            // "1" gives the unit name; any other value reports Wrong_Parameter.
            string unitFormat = commandInfo.ParamInfo[0].Value;
            if (!string.IsNullOrEmpty(unitFormat) && unitFormat != "0" && unitFormat != "1")
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            TRange range = IPM.Entity.PRange;
            // Both range bounds are formatted with the range's own number of decimals.
            string lower = TextConverter.Format(range.LRV, range.Decimals, false);
            string upper = TextConverter.Format(range.URV, range.Decimals, false);
            // "1" returns the unit name, otherwise the unit id.
            string unit = unitFormat == "1" ? range.UnitName : (range.Unit != null ? range.Unit.Id : 0).ToString();
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3}", lower, upper, unit, IPM.Entity.PType.ToString()));
            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:ZERO" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetModuleZero(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // A false result from Zero is reported as Wrong_Parameter_Name, the same code used for
            // an offline module.
            bool ok = IPM.Entity.Zero();
            if (ok) return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
        }

        #region Pressure Measurement Configure

        /// <summary>
        /// Implements the ":PRESsure:RESolution?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryModuleResolution(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // Replies with the IPM Digits value as the resolution.
            ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.Digits.ToString());
            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:RESolution" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetModuleResolution(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            // The value is parsed before the online check, so a malformed value reports
            // Wrong_Parameter even when the module is offline.
            int value = 0;
            try
            {
                value = int.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // Only 4, 5 or 6 is accepted; for example, 7 or 3 reports Wrong_Parameter and leaves
            // Digits unchanged.
            if (value >= 4 && value <= 6)
            {
                IPM.Entity.Digits = value;
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Implements the ":PRESsure:RATE?" query.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryIPMRate(CommandInfo commandInfo)
        {
            // The reading rate comes from the stored profile, not from the module, so this query
            // needs no online check.
            ScpiListener.Entity.WriteToOutBuffer(IPMProfile.IPMReadingRate.ToString());
            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:RATE" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        public static bool SetIPMRate(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            // The initial 3 is always overwritten by the parse or discarded when the handler
            // returns on a parse failure.
            int value = 3;
            try
            {
                value = int.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            // The rate must be between 1 and 10 inclusive; for example, 0 or 11 is rejected.
            if (value < 1 || value > 10)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            // The speed is sent to the module before it is saved to the profile, so if the module
            // call throws, the stored rate is left unchanged. No online check is made here.
            IPM.Entity.PMCommand.SetMeasurementSpeed(value);
            IPMProfile.IPMReadingRate = value;
            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:DAMP?" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool QueryModuleFilterEnable(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // Reports whether the IPM filter is currently running, not the stored Enable flag, as
            // "1" or "0".
            ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.Filter.IsRunning ? "1" : "0");
            return true;
        }

        /// <summary>
        /// Implements the ":PRESsure:DAMP" command.
        /// </summary>
        /// <param name="commandInfo">Contains the detail information of command.</param>
        private static bool SetModuleFilterEnable(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }

            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }

            // A non-numeric value makes int.Parse throw, which is caught and reported as
            // Wrong_Parameter; only 0 and 1 are accepted.
            try
            {
                int value = int.Parse(commandInfo.ParamInfo[0].Value);
                if (value == 0 || value == 1)
                {
                    // A new FilterConfig is built from the current one and only Enable is changed.
                    // A further new instance is then assigned back through the ChannelSettings
                    // setter, so the current object is never changed in place and the other filter
                    // settings carry over.
                    VALDENOR.Module.Functions.FilterConfig cfg = new VALDENOR.Module.Functions.FilterConfig(IPM.Entity.ChannelSettings.FilterConfig);
                    cfg.Enable = value == 1;
                    IPM.Entity.ChannelSettings.FilterConfig = new VALDENOR.Module.Functions.FilterConfig(cfg);
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter, commandInfo);
                return false;
            }
        }

        #endregion

        #endregion

        #endregion
    }
}
