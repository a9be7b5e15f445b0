/*
 * Handles SCPI commands for the electrical measurement channel (filter, scale conversion and
 * min/max statistics) and for the HART channel (loop supply mode, device polling and connection,
 * process-variable selection and parameter reads). Each handler takes a parsed CommandInfo and
 * first checks that its module or feature is available. It then validates ParamInfo and either
 * writes a reply with ScpiListener.Entity.WriteToOutBuffer or queues an error with
 * AddMessageToErrorQueue, returning false after any queued error. Channel settings are changed by
 * copying the stored config, editing the copy and assigning a fresh copy back through the
 * ChannelSettings property. The HART handlers share HartService.Entity state: a search fills
 * HART.Devices, connecting picks a device from that list, and the process-item handlers act on the
 * connected device.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using SelreFen.Protocols.SCPI;
using VALDENOR.Core.Settings;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Functions;
using VALDENOR.Module.Channels;
using VALDENOR.Core.Platform.Electric;
using SelreFen.Conversion;
using VALDENOR.Module.Electricity.Hart;
using VALDENOR.Module.Electricity.Channels;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.Module.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        #region 电测模块状态滤波
        /// <summary>
        /// Turns the measurement filter on or off from the first parameter. Only the integers 0 and
        /// 1 are accepted: 1 enables and 0 disables, while 2 is rejected. Module and filter support
        /// are checked before any parameter is read.
        /// </summary>
        private static bool SetEMeasureFilterEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            if (!Electricity.Entity.MeasurementChannel.FilterSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            try
            {
                // A missing parameter (index out of range) or non-numeric text makes int.Parse or
                // the indexer throw, and the catch below reports PARAMETER_TYPE_INCORRECT.
                int state = int.Parse(commandInfo.ParamInfo[0].Value);
                if (state == 0 || state == 1)
                {
                    // Copying the stored config and changing only Enable keeps the mode, factor,
                    // window and extremum count as they were. The result is assigned as a new
                    // object through the setter rather than edited in place.
                    FilterConfig filterCfg = new FilterConfig(Electricity.Entity.MeasurementChannel.ChannelSettings.FilterConfig);
                    filterCfg.Enable = (state == 1);
                    Electricity.Entity.MeasurementChannel.ChannelSettings.FilterConfig = new FilterConfig(filterCfg);
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                    return false;
                }

            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Reports the filter settings, reading them from Filter.Config of the running filter and
        /// not from ChannelSettings.FilterConfig, which the setters below write.
        /// </summary>
        private static bool QueryEMeasureFilter(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            if (!Electricity.Entity.MeasurementChannel.FilterSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            string result = string.Empty;
            int type = -1;
            double firstOrderFilterFactor = 0.0;
            int filterWindow = 0;
            int numberExtreme = 0;

            // Any mode other than FIRST_ORDER_FILTER is reported as type 1, so the reply always
            // starts with 0 or 1.
            if (Electricity.Entity.MeasurementChannel.Filter.Config.FilterMode == FilterType.FIRST_ORDER_FILTER)
                type = 0;
            else
                type = 1;

            if (type == 0)
            {
                firstOrderFilterFactor = Electricity.Entity.MeasurementChannel.Filter.Config.FirstOrderFilterFactor;
                // First-order reply has two fields: a factor of 0.5 gives "0,0.5".
                result = string.Format("{0},{1}", type, firstOrderFilterFactor);
            }
            else
            {
                filterWindow = Electricity.Entity.MeasurementChannel.Filter.Config.FilterWindow;
                numberExtreme = Electricity.Entity.MeasurementChannel.Filter.Config.ExtremumNumber;
                // Sliding-average reply has three fields: a window of 10 with 2 extremes gives
                // "1,10,2".
                result = string.Format("{0},{1},{2}", type, filterWindow, numberExtreme);
            }

            ScpiListener.Entity.WriteToOutBuffer(result);

            return true;
        }

        /// <summary>
        /// Sets the filter mode and its values. The form is either "0,factor" for first-order, or
        /// "mode,window,extremes" for any other first parameter, which selects sliding average.
        /// </summary>
        private static bool SetEMeasureFilter(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            if (!Electricity.Entity.MeasurementChannel.FilterSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            // Only two or three parameters pass. With two parameters and a non-zero mode, reading
            // ParamInfo[2] below throws and the catch reports PARAMETER_TYPE_INCORRECT.
            if (commandInfo.ParamInfo.Length < 2 || commandInfo.ParamInfo.Length > 3)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            double firstOrderFilterFactor = 0.0;
            int filterWindow = 0;
            int numberExtreme = 0;

            try
            {
                // Only the exact text "0" selects first-order. Any other text, such as "1" or
                // "abc", takes the sliding-average branch and must carry two integers.
                if (commandInfo.ParamInfo[0].Value == "0")
                {
                    firstOrderFilterFactor = double.Parse(commandInfo.ParamInfo[1].Value);
                    // The factor must lie in 0.01 to 1 inclusive: 0.005 is rejected and 1 is
                    // accepted.
                    if (firstOrderFilterFactor < 0.01 || firstOrderFilterFactor > 1)
                    {
                        AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                        return false;
                    }
                }
                else
                {
                    filterWindow = int.Parse(commandInfo.ParamInfo[1].Value);
                    numberExtreme = int.Parse(commandInfo.ParamInfo[2].Value);
                    // The window must be 1 to 100 and the extremum count 0 to 10, both inclusive.
                    if (filterWindow < 1 || filterWindow > 100 || numberExtreme < 0 || numberExtreme > 10)
                    {
                        AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                        return false;
                    }
                    // The window must be larger than twice the extremum count. A window of 10 with
                    // 5 extremes fails (10 <= 10), and 10 with 4 passes (10 > 8). A window of 1
                    // with 0 extremes passes.
                    if (filterWindow <= (2 * numberExtreme))
                    {
                        AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                        return false;
                    }
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            // FilterSupport was already checked at entry, so the PARAMETER_INVALID at the end is
            // reached only if the flag reads false this second time.
            if (Electricity.Entity.MeasurementChannel.FilterSupport)
            {
                FilterConfig filterCfg = new FilterConfig(Electricity.Entity.MeasurementChannel.ChannelSettings.FilterConfig);
                // The mode comes from the raw text again, using the same "0" test as above. Only
                // the fields of the chosen mode are written, so the stored values of the other
                // mode are kept.
                filterCfg.FilterMode = commandInfo.ParamInfo[0].Value == "0" ? FilterType.FIRST_ORDER_FILTER : FilterType.SLIDING_AVERAGE_FILTER;
                if (filterCfg.FilterMode == FilterType.FIRST_ORDER_FILTER)
                    filterCfg.FirstOrderFilterFactor = firstOrderFilterFactor;
                else
                {
                    filterCfg.FilterWindow = filterWindow;
                    filterCfg.ExtremumNumber = numberExtreme;
                }

                Electricity.Entity.MeasurementChannel.ChannelSettings.FilterConfig = new FilterConfig(filterCfg);

                return true;
            }

            AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
            return false;            
        }
        #endregion

        #region 电测模块标度转换

        /// <summary>
        /// Replies "1" or "0" for the scale enable flag. Unlike the other handlers here, an
        /// unsupported scale is reported as PARAMETER_TYPE_INCORRECT.
        /// </summary>
        private static bool QueryEMeasureScaleEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            if (!Electricity.Entity.MeasurementChannel.ScaleSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            ScpiListener.Entity.WriteToOutBuffer(Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig.ScaleEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// Turns scale conversion on or off. It follows the filter-enable pattern: only 0 or 1 is
        /// accepted, and the config is copied, edited and assigned back.
        /// </summary>
        private static bool SetEMeasureScaleEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            if (!Electricity.Entity.MeasurementChannel.ScaleSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            try
            {
                int state = int.Parse(commandInfo.ParamInfo[0].Value);
                if (state == 0 || state == 1)
                {
                    ScaleConfig scaleCfg = new ScaleConfig(Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig);
                    scaleCfg.ScaleEnable = (state == 1);
                    Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(scaleCfg);
                    return true;
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                    return false;
                }

            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Replies with four comma-separated fields: the transfer-function number, the input range,
        /// the output range and the output decimals, shaped like "0,(lo~hi)unit,(lo~hi)unit,2".
        /// </summary>
        private static bool QueryEMeasureScale(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            if (!Electricity.Entity.MeasurementChannel.ScaleSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }  

            // Takes a copy so that formatting never touches the stored config object.
            ScaleConfig scaleConfig = new ScaleConfig(Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig);
            // Input endpoints use the decimals and unit of the channel's inner range, while output
            // endpoints use the scale's own OutputDecimals and OutputUnitName.
            int decimals = Electricity.Entity.MeasurementChannel.InnerRange.Decimals;
            string inRange = string.Format("({0}~{1}){2}", TextConverter.Format(scaleConfig.InputLrv, decimals, false), TextConverter.Format(scaleConfig.InputUrv, decimals, false), Electricity.Entity.MeasurementChannel.InnerRange.UnitName);
            string outRange = string.Format("({0}~{1}){2}", TextConverter.Format(scaleConfig.OutputLrv, scaleConfig.OutputDecimals, false), TextConverter.Format(scaleConfig.OutputUrv, scaleConfig.OutputDecimals, false), scaleConfig.OutputUnitName);

            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1},{2},{3}", (int)scaleConfig.XferFuncType, inRange, outRange, scaleConfig.OutputDecimals));
            return true;
        }

        /// <summary>
        /// Sets the scale from seven parameters in this order: type, input LRV, input URV, output
        /// LRV, output URV, unit name and decimals.
        /// </summary>
        private static bool SetEMeasureScale(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            if (!Electricity.Entity.MeasurementChannel.ScaleSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            XferFunType type = XferFunType.LINEAR;
            double inLrv, inUrv, outLrv, outUrv;
            string unitName;
            int decimals = 0;
            try
            {
                // "0", "1" and "2" select LINEAR, SQUARE and EXTRACT. Any other text leaves LINEAR
                // set, without an error.
                if (commandInfo.ParamInfo[0].Value == "0")
                    type = XferFunType.LINEAR;
                else if (commandInfo.ParamInfo[0].Value == "1")
                    type = XferFunType.SQUARE;
                else if (commandInfo.ParamInfo[0].Value == "2")
                    type = XferFunType.EXTRACT;

                // Fewer than seven parameters, or non-numeric values, throw here or on the next
                // lines, and the catch reports PARAMETER_TYPE_INCORRECT.
                inLrv = double.Parse(commandInfo.ParamInfo[1].Value);
                inUrv = double.Parse(commandInfo.ParamInfo[2].Value);
                outLrv = double.Parse(commandInfo.ParamInfo[3].Value);
                outUrv = double.Parse(commandInfo.ParamInfo[4].Value);
                unitName = commandInfo.ParamInfo[5].Value;
                decimals = int.Parse(commandInfo.ParamInfo[6].Value);
                // Each input endpoint must lie within the inner range, bounds included. For a 0–20
                // range, 4 and 20 pass and 25 fails. Output endpoints are accepted as given.
                if (inLrv < Electricity.Entity.MeasurementChannel.InnerRange.LRV || inLrv > Electricity.Entity.MeasurementChannel.InnerRange.URV || inUrv < Electricity.Entity.MeasurementChannel.InnerRange.LRV || inUrv > Electricity.Entity.MeasurementChannel.InnerRange.URV)
                {
                    AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                    return false;
                }

                // Output decimals must be 0 to 5 inclusive.
                if (decimals < 0 || decimals > 5)
                {
                    AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                    return false;
                }

                // Unit names longer than ten characters are cut to their first ten. A
                // twelve-character name keeps characters 0 through 9.
                if (unitName.Length > 10)
                    unitName = unitName.Substring(0, 10);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            ScaleConfig scaleCfg = new ScaleConfig(Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig);
            scaleCfg.XferFuncType = type;
            scaleCfg.InputLrv = inLrv;
            scaleCfg.InputUrv = inUrv;
            scaleCfg.OutputLrv = outLrv;
            scaleCfg.OutputUrv = outUrv;
            scaleCfg.OutputUnitName = unitName;
            scaleCfg.OutputDecimals = decimals;
            Electricity.Entity.MeasurementChannel.ChannelSettings.ScaleConfig = new ScaleConfig(scaleCfg);
            // Unlike the other setters in this file, this handler also calls SaveMeasureCHSettings
            // after assigning the new config.
            Electricity.Entity.SaveMeasureCHSettings();

            return true;
        }
        #endregion

        #region 电测模块统计功能

        /// <summary>
        /// Replies "1" or "0" for the data-statistics enable flag, after the module and
        /// statistics-support checks.
        /// </summary>
        private static bool QueryEMeasureMinMaxEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            if (!Electricity.Entity.MeasurementChannel.StatisticSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            ScpiListener.Entity.WriteToOutBuffer(Electricity.Entity.MeasurementChannel.ChannelSettings.DataStatisticsConfig.Enable ? "1" : "0");

            return true;
        }

        private static bool SetEMeasureMinMaxEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            if (!Electricity.Entity.MeasurementChannel.StatisticSupport)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }

            // Only the exact text "1" enables, so "0", "ON" or any other text disables. A new
            // DataStatisticsConfig built from just this flag replaces the stored one.
            Electricity.Entity.MeasurementChannel.ChannelSettings.DataStatisticsConfig = new DataStatisticsConfig(commandInfo.ParamInfo[0].Value=="1");

            return true;
        }
        #endregion

        #region HART模块与环路相关
        /// <summary>
        /// Reports the HART loop supply mode as a number taken from the channel's internal code:
        /// PIR gives 0, EPIR gives 1 and EPER gives 2. Any other code leaves 0.
        /// </summary>
        private static bool QueryHartSupplyMode(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;

            int mode = 0;
            EMHartChannel hartChannel = Electricity.Entity.HARTChannel;
            switch (hartChannel.InternalElectricItemCode)
            {
                case EInternalChannelCode.PIR:
                    mode = 0;
                    break;
                case EInternalChannelCode.EPIR:
                    mode = 1;
                    break;
                case EInternalChannelCode.EPER:
                    mode = 2;
                    break;
            }
            ScpiListener.Entity.WriteToOutBuffer(mode.ToString());

            return true;
        }
        /// <summary>
        /// Switches the HART loop supply by loading the range that matches the requested mode.
        /// </summary>
        private static bool SetHartSupplyMode(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;

            byte sense = 0;
            // Accepts "IPIR", "EPIR" or "EPER", or a number. Numeric text goes through byte.Parse,
            // so "1" is the same as "EPIR".
            if (commandInfo.ParamInfo[0].Value == "IPIR")
                sense = 0;
            else if (commandInfo.ParamInfo[0].Value == "EPIR")
                sense = 1;
            else if (commandInfo.ParamInfo[0].Value == "EPER")
                sense = 2;
            else
                sense = byte.Parse(commandInfo.ParamInfo[0].Value);

            // Values above 2 are rejected: "3" fails and "EPER" (2) passes.
            if (sense < 0 || sense > 2)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            EMHartChannel hartChannel = Electricity.Entity.HARTChannel;
            TRange range;
            switch(sense)
            {
                case 0:
                    range = hartChannel.HartIPIR;
                    break;
                case 1:
                    range = hartChannel.HartEPIR;
                    break;
                case 2:
                    range = hartChannel.HartEPER;
                    break;
                default:
                    range = hartChannel.HartIPIR;
                    break;
            }

            // Load returning false is reported as PARAMETER_INVALID. On success no reply is
            // written.
            bool ok = hartChannel.Load(range);
            if (ok)
                return true;

            AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
            return false;
        }
        #endregion

        #region HART地址与设备搜索
        /// <summary>
        /// Controls HART device polling. "Start" takes optional start and end addresses, "Stop"
        /// ends a ranged search, and "Zero" polls address 0 only.
        /// </summary>
        private static bool SetHartToSearch(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;

            byte startAddress = 0;
            // Defaults cover addresses 0 through 15 and apply whenever the matching parameter is
            // empty.
            byte endAddress = 15;
            bool start = true;

            if (commandInfo.ParamInfo[0].Value == "Start")
            {
                // ParamInfo[1] and ParamInfo[2] are indexed directly, so "Start" needs both slots
                // present, even if empty.
                if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                {
                    try
                    {
                        startAddress = byte.Parse(commandInfo.ParamInfo[1].Value);
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                        return false;
                    }
                }
                if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
                {
                    try
                    {
                        endAddress = byte.Parse(commandInfo.ParamInfo[2].Value);
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                        return false;
                    }
                }

                // Addresses above 15 are rejected. Text byte.Parse cannot read, such as "-1" or
                // "300", is already rejected by the catch blocks above.
                if (startAddress > 15 || endAddress > 15)
                {
                    AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                    return false;
                }

                // Reversed bounds are swapped rather than rejected: "Start,9,3" polls 3 through 9.
                if (startAddress > endAddress)
                {
                    byte temp = startAddress;
                    startAddress = endAddress;
                    endAddress = temp;
                }
            }
            else if (commandInfo.ParamInfo[0].Value == "Stop")
                start = false;
            else if (commandInfo.ParamInfo[0].Value == "Zero")
            {
                startAddress = 0;
                endAddress = 0;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            // Both paths clear the queued async work, wait one second, stop HART reading and then
            // start polling. "Stop" calls the parameterless StartToPollDevice instead of the
            // ranged overload.
            if (start)
            {
                HartService.Entity.AsyncWorker.ClearList();
                // This blocks the command-handling thread for 1000 ms on every call.
                Thread.Sleep(1000);
                HartService.Entity.StopToReadHart();
                HartService.Entity.StartToPollDevice(startAddress, endAddress);
            }
            else
            {
                HartService.Entity.AsyncWorker.ClearList();
                Thread.Sleep(1000);
                HartService.Entity.StopToReadHart();
                HartService.Entity.StartToPollDevice();
            }
            return true;
        }

        /// <summary>
        /// Lists found devices as "address,type;" entries. Two devices at addresses 0 and 3 give
        /// "0,t0;3,t3;", and an empty list gives an empty reply.
        /// </summary>
        private static bool QueryHartDevices(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;

            // The list read here is the one filled by polling started from SetHartToSearch.
            List<HartUniversalDevice> devices = HartService.Entity.HART.Devices;
            StringBuilder result = new StringBuilder();
            for (int i = 0, n = devices.Count; i < n; i++)
            {
                result.Append(devices[i].IdentifierInfo.Polling_Address);
                result.Append(",");
                result.Append(devices[i].DeviceType);
                result.Append(";");
            }

            ScpiListener.Entity.WriteToOutBuffer(result.ToString());
            return true;
        }

        /// <summary>
        /// Connects to a found device by polling address. Exactly one parameter is required, and
        /// this count is checked before the HART channel gate.
        /// </summary>
        private static bool SetHartToConnectDevice(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            if (!IsHartChannel(commandInfo))
                return false;

            byte address = 0;
            try
            {
                address = byte.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }
            // Only polling addresses 0 to 15 are accepted, matching the search range.
            if (address > 15)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }

            HartUniversalDevice connectDevice = null;
            List<HartUniversalDevice> devices = HartService.Entity.HART.Devices;
            // The first device in HART.Devices with this polling address is chosen. If no search
            // has found one, nothing matches and PARAMETER_INVALID is reported below.
            foreach (HartUniversalDevice device in devices)
            {
                if (device.IdentifierInfo.Polling_Address == address)
                {
                    connectDevice = device;
                    break;
                }
            }

            if (connectDevice != null)
            {
                // Pending async work is cleared before connecting. Reading starts only after
                // ConnectToHartDevice succeeds, and any failure falls through to
                // PARAMETER_INVALID.
                HartService.Entity.AsyncWorker.ClearList();
                bool ok = HartService.Entity.ConnectToHartDevice(connectDevice, false);
                if (ok)
                {
                    HartService.Entity.StartToReadHart(true);
                    return true;
                }
            }

            AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
            return false;
        }
        #endregion

        #region HART设备操作
        /// <summary>
        /// Reports the currently selected process item as a token: "PV", "AO", "%", "SV", "TV",
        /// "FV" or "LoopCurrent". These are the same tokens SetHartDeviceProcessVariable accepts.
        /// An item not listed gives an empty reply.
        /// </summary>
        private static bool QueryHartDeviceProcessVariable(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;

            string val = string.Empty;
            switch (HartService.Entity.ProccessItem)
            {
                case HartProcessItem.PV:
                    val = "PV";
                    break;
                case HartProcessItem.PVAO:
                    val = "AO";
                    break;
                case HartProcessItem.PercentOfRange:
                    val = "%";
                    break;
                case HartProcessItem.SV:
                    val = "SV";
                    break;
                case HartProcessItem.TV:
                    val = "TV";
                    break;
                case HartProcessItem.FV:
                    val = "FV";
                    break;
                case HartProcessItem.LoopCurrent:
                    val = "LoopCurrent";
                    break;

            }
            ScpiListener.Entity.WriteToOutBuffer(val);

            return true;
        }

        /// <summary>
        /// Selects the named process item on the service and replies "value,unit". An unknown token
        /// replies with the channel's PVText and unit without changing the selection.
        /// </summary>
        private static bool QueryHartDeviceProcessValue(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;

            HartProcessItem item = HartProcessItem.PV;
            switch (commandInfo.ParamInfo[0].Value)
            {
                case "PV":
                    item = HartProcessItem.PV;
                    break;
                case "AO":
                    item = HartProcessItem.PVAO;
                    break;
                case "%":
                    item = HartProcessItem.PercentOfRange;
                    break;
                case "SV":
                    item = HartProcessItem.SV;
                    break;
                case "TV":
                    item = HartProcessItem.TV;
                    break;
                case "FV":
                    item = HartProcessItem.FV;
                    break;
                case "LoopCurrent":
                    item = HartProcessItem.LoopCurrent;
                    break;
                default:
                    ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", Electricity.Entity.HARTChannel.PVText, Electricity.Entity.HARTChannel.Unit.Name));
                    return true;
            }

            // This changes HartService.Entity's selected item as a side effect, so a query also
            // switches what QueryHartDeviceProcessVariable reports. Failure is queued as
            // CustomError.Execution_Error.
            bool ok = HartService.Entity.SetProccessItem(item, false);
            if (!ok)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            // LoopCurrent is answered from the channel's PVText rather than from a
            // device-description parameter.
            if (item == HartProcessItem.LoopCurrent)
            {
                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", Electricity.Entity.HARTChannel.PVText, Electricity.Entity.HARTChannel.Unit.Name));
                return true;
            }

            // The parameter is looked up by the enum name, so AO searches for "PVAO" and % for
            // "PercentOfRange". If no parameter is found, the reply falls back to PVText.
            Param param = HartService.Entity.HART.OnlineHartDDDevice.FindParam(item.ToString());
            if (param == null)
            {
                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", Electricity.Entity.HARTChannel.PVText, Electricity.Entity.HARTChannel.Unit.Name));
                return true;
            }
            // Sends the parameter's read command. On success the parameter's text is parsed as a
            // float and reformatted with the channel's Digits and Decimals. On a HART error the
            // reply falls back to PVText.
            HartError err = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.ReadCommand, null);
            if (err.IsNoError)
            {
                float value = float.Parse(param.ToString());
                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", TextConverter.Format(value, Electricity.Entity.HARTChannel.Digits, Electricity.Entity.HARTChannel.Decimals), Electricity.Entity.HARTChannel.Unit.Name));
                return true;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", Electricity.Entity.HARTChannel.PVText, Electricity.Entity.HARTChannel.Unit.Name));
                return true;
            }
        }

        /// <summary>
        /// Selects the process item from the same tokens as the query. Unknown tokens give
        /// PARAMETER_TYPE_INCORRECT. SetProccessItem is called only when the item differs, so
        /// repeating the current choice succeeds without a device call.
        /// </summary>
        private static bool SetHartDeviceProcessVariable(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;

            HartProcessItem item = HartProcessItem.PV;
            switch (commandInfo.ParamInfo[0].Value)
            {
                case "PV":
                    item = HartProcessItem.PV;
                    break;
                case "AO":
                    item = HartProcessItem.PVAO;
                    break;
                case "%":
                    item = HartProcessItem.PercentOfRange;
                    break;
                case "SV":
                    item = HartProcessItem.SV;
                    break;
                case "TV":
                    item = HartProcessItem.TV;
                    break;
                case "FV":
                    item = HartProcessItem.FV;
                    break;
                case "LoopCurrent":
                    item = HartProcessItem.LoopCurrent;
                    break;
                default:
                    AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                    return false;
            }
            if (HartService.Entity.ProccessItem != item)
            {
                bool ok = HartService.Entity.SetProccessItem(item, false);
                if (!ok)
                {
                    AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Looks up a device parameter by name. The first and last characters of the first
        /// parameter are stripped, so "\"tag\"" becomes tag.
        /// </summary>
        private static bool QueryHartDeviceParameters(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;

            string word = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            Param param = HartService.Entity.HART.OnlineHartDDDevice.FindParam(word);
            // With a second parameter of exactly "1" the reply is prefixed with the name, as
            // "tag:value". A parameter that is not found replies "NULL".
            if (commandInfo.ParamInfo.Length == 2 && commandInfo.ParamInfo[1].Value == "1")
            {
                // No read command is sent here, unlike QueryHartDeviceProcessValue, so the reply
                // is whatever param.ToString returns at this moment.
                ScpiListener.Entity.WriteToOutBuffer(word + ":" + (param == null ? "NULL" : param.ToString()));
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer(param == null ? "NULL" : param.ToString());
            }
            return true;
        }        
        #endregion
    }
}
