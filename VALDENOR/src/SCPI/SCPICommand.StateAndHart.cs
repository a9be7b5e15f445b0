using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using SelreFen.Application.Core;
using SelreFen.Comm.Core;
using SelreFen.Protocols.SCPI;
using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD.Parser.Common;
using VALDENOR.Module.Base;
using VALDENOR.Module.Electricity;
using VALDENOR.Module.Electricity.Hart;

namespace VALDENOR.SCPI
{
    /// <summary>
    /// The state and the HART handlers that the other parts of SCPICommand use and register.
    /// </summary>
    public partial class SCPICommand
    {
        #region State

        /// <summary>
        /// The one continuous-read job that runs at a time (W:OCONT, the module upload); null when
        /// none runs.
        /// </summary>
        private static Thread AutoUpdataTh = null;

        /// <summary>
        /// Paces the continuous-read jobs; setting it ends a job's wait early.
        /// </summary>
        private static ManualResetEvent suspendRunningEvent = new ManualResetEvent(false);

        /// <summary>
        /// The program last started by SYSTem:PROGram, which stop and state queries without a name
        /// refer to.
        /// </summary>
        private static string programName = string.Empty;

        /// <summary>
        /// The GUIDs of the last remote data-logger commands that were carried out.
        /// </summary>
        private static Queue<string> ExecuteResults = new Queue<string>();

        /// <summary>
        /// The text that the output-buffer test command sends, grown in steps of testBuffer.
        /// </summary>
        private static string valueBuffer = string.Empty;
        private static string test = string.Empty;

        /// <summary>
        /// The device information sent to the cloud client.
        /// </summary>
        private static VALDENOR.CloudClient.LinkToServer.DeviceInfo _deviceInfo = new VALDENOR.CloudClient.LinkToServer.DeviceInfo();

        /// <summary>
        /// A block of an update package forwarded to the host: "aaa:HEADER data,crc", with a name
        /// before the data or the final position after the crc.
        /// </summary>
        private static readonly Regex _ForwardToUpdateCommandRegex = new Regex(@"^\d{3}:\S+ [^,\s]+(,[^,\s]+){1,3}$", RegexOptions.Singleline);

        /// <summary>
        /// The module address a forwarded command came with, so that continuous replies are
        /// framed like the direct ones.
        /// </summary>
        private sealed class ScpiAddressContext
        {
            public byte address;
            public bool isHexAddress;
        }

        /// <summary>
        /// Measurement rates of the 273 command set: the slow rate and the fast rate, which
        /// SetMeasurementSpeedFor273 lowers for older module firmware.
        /// </summary>
        private static class SCPIValueDirection
        {
            public const int RECVtoSEND_SLOW = 15;
            public const int SEND485toSLOW = 15;
            public const int SEND485toFAST = 60;
        }

        private sealed partial class PressureStreamContext
        {
            public ScpiAddressContext Context;
            public IClient Scpi;
        }

        #endregion

        #region HART checks

        /// <summary>
        /// HART commands need the electric function and the HART channel as the measurement
        /// channel; otherwise the error is queued.
        /// </summary>
        private static bool IsHartChannel(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_INVALID, commandInfo);
                return false;
            }
            if (Electricity.Entity.MeasurementChannel == null || Electricity.Entity.MeasurementChannel.FunctionType != ChannelFunctionType.HART)
            {
                AddMessageToErrorQueue(ExecutionError.Settings_Conflict, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Device operations also need a connected device with its description loaded.
        /// </summary>
        private static bool HartOperationEnabled(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;
            if (!HartService.Entity.IsHartConnected || HartService.Entity.HART == null || HartService.Entity.HART.OnlineHartDDDevice == null)
            {
                AddMessageToErrorQueue(ExecutionError.RequestDeviceNotRunning, commandInfo);
                return false;
            }
            return true;
        }

        /// <summary>
        /// As IsHartChannel, for the commands that answer "0,\"message\"" instead of queueing the
        /// error.
        /// </summary>
        private static bool IsInHartChannel(CommandInfo commandInfo)
        {
            if (VALDENORHost.ElectricEnable && Electricity.Entity.MeasurementChannel != null
                && Electricity.Entity.MeasurementChannel.FunctionType == ChannelFunctionType.HART)
                return true;
            ScpiListener.Entity.WriteToOutBuffer("0,\"" + ExecutionError.Settings_conflict.ToString().Replace("_", " ") + "\"");
            return false;
        }

        #endregion

        #region HART device queries

        /// <summary>
        /// HART:ONLDEVice:PARameter "name","value": writes one parameter of the online device.
        /// </summary>
        private static bool SetHartDeviceParameters(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;
            if (commandInfo.ParamInfo.Length != 2 || commandInfo.ParamInfo[0].Value.Length < 2 || commandInfo.ParamInfo[1].Value.Length < 2)
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }
            string word = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string value = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            Param param = HartService.Entity.HART.OnlineHartDDDevice.FindParam(word);
            if (param == null || !param.IsCanWrite || param.WriteCommand == null)
            {
                AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
                return false;
            }
            try
            {
                param.SetValue(value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.PARAMETER_TYPE_INCORRECT, commandInfo);
                return false;
            }
            HartError err = HartService.Entity.HART.OnlineHartDDDevice.SendCommand(param.WriteCommand, param.WriteCommand.GetRequestData());
            if (!HartError.IsNullOrNoError(err))
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo, err.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// HART:ONLDEVice:INFO? [name]: the identity of the online device.
        /// </summary>
        private static bool QueryHartDeviceInfo(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;
            HartUniversalDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            UniqueIdentifier id = device.IdentifierInfo;
            // Read from the device now (commands 12 and 13).
            string tag, descriptor, message;
            DateTime date;
            device.ReadTag(true, out tag);
            device.ReadDescriptor(false, out descriptor);
            device.ReadMessage(true, out message);
            device.ReadDate(false, out date);
            return WriteHartItems(commandInfo, new string[] { "Tag", "Descriptor", "Message", "Date", "Manufacture_ID", "Device_Type", "Device_Revision", "Device_ID" },
                new object[] { tag, descriptor, message, date.ToString("yyyy-MM-dd"),
                    id.Manufacture_ID, id.Device_Type, id.Device_Revision, id.Device_ID });
        }

        /// <summary>
        /// HART:ONLDEVice:SENSor? [name]: the sensor of the online device.
        /// </summary>
        private static bool QueryHartDeviceSensorInfo(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;
            HartUniversalDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            // Read from the device now (command 14).
            uint sn;
            float lower, upper, minSpan;
            device.ReadSensorSN(true, out sn);
            device.ReadSensorLowerLimit(false, out lower);
            device.ReadSensorUpperLimit(false, out upper);
            device.ReadSensorMinSpan(false, out minSpan);
            return WriteHartItems(commandInfo, new string[] { "Sensor_SN", "Sensor_Lower_Limit", "Sensor_Upper_Limit", "Sensor_Min_Span", "Sensor_Unit" },
                new object[] { sn, lower, upper, minSpan,
                    HartService.Entity.SensorRangeUnit.Name });
        }

        /// <summary>
        /// HART:ONLDEVice:OUTput? [name]: the output range of the online device.
        /// </summary>
        private static bool QueryHartDeviceOutputInfo(CommandInfo commandInfo)
        {
            if (!HartOperationEnabled(commandInfo))
                return false;
            HartUniversalDevice device = HartService.Entity.HART.OnlineHartDDDevice;
            // Read from the device now (command 15).
            float damping;
            device.ReadDamping(true, out damping);
            return WriteHartItems(commandInfo, new string[] { "LRV", "URV", "Unit", "Transfer_Function", "Damping" },
                new object[] { HartService.Entity.HartLRV, HartService.Entity.HartURV, HartService.Entity.PVUnit.Name,
                    HartService.Entity.TransferFunction, damping });
        }

        /// <summary>
        /// HART:ONLDEVice:CONNected?: 1 when a device is connected, else 0.
        /// </summary>
        private static bool QueryHartDeviceConnected(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;
            ScpiListener.Entity.WriteToOutBuffer(HartService.Entity.IsHartConnected ? "1" : "0");
            return true;
        }

        /// <summary>
        /// HART:LoopCurrent?: the measured loop current and its unit, e.g. "12.000,mA".
        /// </summary>
        private static bool QueryLoopCurrent(CommandInfo commandInfo)
        {
            if (!IsHartChannel(commandInfo))
                return false;
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", Electricity.Entity.HARTChannel.LoopCurrentText.Trim(), ElectricUnit.mA.Name));
            return true;
        }

        /// <summary>
        /// Without a name all values go out comma-separated in the order given; with a name (any
        /// case) only that value. An unknown name is an error.
        /// </summary>
        private static bool WriteHartItems(CommandInfo commandInfo, string[] names, object[] values)
        {
            string name = commandInfo.ParamInfo.Length > 0 ? commandInfo.ParamInfo[0].Value : string.Empty;
            if (string.IsNullOrEmpty(name))
            {
                StringBuilder all = new StringBuilder();
                for (int i = 0; i < values.Length; i++)
                {
                    if (i > 0) all.Append(",");
                    all.Append(Convert.ToString(values[i]).Trim());
                }
                ScpiListener.Entity.WriteToOutBuffer(all.ToString());
                return true;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (string.Equals(names[i], name, StringComparison.OrdinalIgnoreCase))
                {
                    ScpiListener.Entity.WriteToOutBuffer(Convert.ToString(values[i]).Trim());
                    return true;
                }
            }
            AddMessageToErrorQueue(ExecutionError.Wrong_Parameter_Name, commandInfo);
            return false;
        }

        #endregion
    }
}
