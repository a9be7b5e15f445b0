/*
 * Implements SCPI command handlers that read and change the pressure module reached through
 * IPM.Entity, the product identity fields kept on VALDENORHost, profile-file keys and software
 * versions. Each handler takes a parsed CommandInfo and reads its ParamInfo values. It writes any
 * reply through ScpiListener.Entity.WriteToOutBuffer and returns true on success. Failures go to
 * AddMessageToErrorQueue and return false: InvalidFormat for bad parameters, HardwareInvalid for
 * module or write problems, and DataNotSaved for missing files. Module settings are changed by
 * building a new config object and assigning it to IPM.Entity.ChannelSettings. SetUploadFrequency
 * also starts a background thread and coordinates with later calls through the shared AutoUpdataTh
 * and bExitRunningThread fields.
 */
#region Using Directives

using VALDENOR.Core;
using VALDENOR.Core.Settings;
using VALDENOR.FieldBus.HART;
using VALDENOR.Module.Channels;
using VALDENOR.Module.Common;
using VALDENOR.Module.Pressure;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using SelreFen.Protocols.SCPI;
using SelreFen.Conversion;
using SelreFen.IO.Profile;

using VALDENOR.Module.Electricity;
using VALDENOR.UI.Base;
using VALDENOR.Wlan.WGM110;
using SelreFen.OS;

using System.Linq;
using SelreFen.IO.Zip;
using VALDENOR.CloudClient;
using VALDENOR.Module.Functions;

#endregion

namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        #region 设置模块自动上传开关

        /// <summary>
        /// 设置模块自动上传开关
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetUploadFrequency(CommandInfo commandInfo)
        {
            // Parameters are mode, frequency and an optional write rate. The second and third
            // positions are read unconditionally, so a missing ParamInfo entry or an unparsable
            // number throws and ends in the catch below as InvalidFormat.
            try
            {
                int iMode = int.Parse(commandInfo.ParamInfo[0].Value);
                int iFrequency = 0;
                // eFrequency is the rate at which the upload thread writes readings. By default it
                // is twice iFrequency, so 10 gives 20 writes per second.
                int eFrequency = 0;
                if (!string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                {
                    iFrequency = int.Parse(commandInfo.ParamInfo[1].Value);
                    eFrequency = iFrequency * 2;
                }
                // A third parameter replaces that doubled rate whatever the second parameter was.
                // It only matters when mode is 1 and iFrequency is non-zero.
                if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
                {
                    eFrequency = int.Parse(commandInfo.ParamInfo[2].Value) ;
                }

                // Mode 0 stops a running upload. With no thread running, mode 0 does nothing and
                // still returns true. The stop reply is written before the thread is actually
                // stopped.
                if (iMode == 0 && AutoUpdataTh != null)
                {
                    ScpiListener.Entity.WriteToOutBuffer("Upload Stop:OK");
                    try
                    {
                        try
                        {
                            // RunMode goes back to 0, undoing the 1 that mode 1 sets, before the
                            // loop's exit flag is raised.
                            IPM.Entity.RunMode = 0;
                            // 终结线程
                            bExitRunningThread = true;

                            // The flag lets the loop end by itself at its next check. Abort and a
                            // Join of at most 100 ms then deal with a thread still inside
                            // Thread.Sleep.
                            if (AutoUpdataTh != null)
                            {
                                AutoUpdataTh.Abort();
                                AutoUpdataTh.Join(100);
                            }
                        }
                        catch
                        {
                            // A failure while stopping returns false without an error-queue entry.
                            // The finally block still clears AutoUpdataTh, so a later mode-1 call
                            // can start a new thread.
                            return false;
                        }
                    }
                    finally
                    {
                        AutoUpdataTh = null;
                    }

                }
                else if (iMode == 1 && iFrequency !=0)
                {
                    // Mode 1 needs a non-zero frequency. Mode 1 with iFrequency 0, and any mode
                    // other than 0 or 1, falls through and returns true without doing anything.
                    IPM.Entity.RunMode = 1;
                    // iFrequency goes to the module as its measurement speed, separately from the
                    // upload period computed next.
                    IPM.Entity.PMCommand.SetMeasurementSpeed(IPMReadingRate.Faster, 1, iFrequency);
                    // Period in milliseconds by integer division: a rate of 20 gives 50 ms and 3
                    // gives 333 ms. Rates above 1000 give 0. A rate of 0 from the third parameter
                    // throws DivideByZeroException, which the catch reports as InvalidFormat.
                    var period = 1000 / eFrequency;
                    // When a thread already runs, the measurement speed still changes. The thread,
                    // however, keeps the period captured when it was started, and no Start reply
                    // is written.
                    if (AutoUpdataTh == null)
                    {
                        ScpiListener.Entity.WriteToOutBuffer("Upload Start:OK");
                        // 清除终结标志
                        bExitRunningThread = false;
                        // The shared suspendRunningEvent is reset before the new thread is
                        // created.
                        suspendRunningEvent.Reset();

                        // The lambda captures this call's period and reads bExitRunningThread on
                        // every pass, which is how a mode-0 call ends it.
                        AutoUpdataTh = new Thread(() =>
                        {
                            while (!bExitRunningThread)
                            {
                                if (IPM.Entity.IsOnline)
                                {
                                    // Each reading is written as "AA " followed by the ToString
                                    // text of the PV value.
                                    ScpiListener.Entity.WriteToOutBuffer("AA " + IPM.Entity.PV.Value.ToString());
                                }
                                else
                                {
                                    // When the module goes offline the thread writes "!OFFLINE!"
                                    // and ends, but AutoUpdataTh stays set. Mode 1 therefore
                                    // starts no new thread until a mode-0 call clears the field.
                                    ScpiListener.Entity.WriteToOutBuffer("!OFFLINE!");
                                    break;
                                }

                                Thread.Sleep(period);
                            }
                        });
                        AutoUpdataTh.Priority = ThreadPriority.BelowNormal;
                        // As a background thread it does not keep the process running at exit.
                        AutoUpdataTh.IsBackground = true;
                        AutoUpdataTh.Start();
                    }
                }
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }

        #endregion

        #region 查询模块滤波配置信息

        /// <summary>
        /// 查询模块滤波配置信息。
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool QueryModuleFilterConfig(CommandInfo commandInfo)
        {

            // This is the only module query here that also checks IPM.Entity for null. Replies
            // begin with the filter type 0 or 1, followed by the same values in the same order
            // that SetModuleFilterConfig accepts.
            if (IPM.Entity != null && IPM.Entity.IsOnline && IPM.Entity.FilterSupport)
            {
                var queryResult = new System.Text.StringBuilder();
                // "0" and "1" select a filter type explicitly. Any other text reports the type
                // currently selected in ChannelSettings.
                var parameter = commandInfo.ParamInfo[0].Value.ToLower();
                switch (parameter.ToString())
                {
                    case "0"://Query Desired Level Filter Config
                        // Values come from IPM.Entity.Filter.Config, while the default case takes
                        // the type from ChannelSettings.FilterConfig.
                        queryResult.AppendFormat("0,{0}", TextConverter.Format(IPM.Entity.Filter.Config.FirstOrderFilterFactor, 2, false));
                        break;
                    case "1"://Query Level Filter Config
                        queryResult.AppendFormat("1,{0},{1}", IPM.Entity.Filter.Config.ExtremumNumber.ToString(), IPM.Entity.Filter.Config.FilterWindow.ToString());
                        break;
                    default://Query Current Module Filter Config
                        // Any FilterMode other than FirstOrderFilter is reported in the
                        // three-field form.
                        if (IPM.Entity.ChannelSettings.FilterConfig.FilterMode == FilterType.FirstOrderFilter)
                            queryResult.AppendFormat("0,{0}", TextConverter.Format(IPM.Entity.Filter.Config.FirstOrderFilterFactor, 2, false));
                        else
                            queryResult.AppendFormat("1,{0},{1}", IPM.Entity.Filter.Config.ExtremumNumber.ToString(), IPM.Entity.Filter.Config.FilterWindow.ToString());
                        break;
                }
                ScpiListener.Entity.WriteToOutBuffer(queryResult.ToString());
                return true;
            }
            else
            {
                // A null module, an offline module and a module without filter support all give
                // HardwareInvalid.
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
        }
        #endregion

        #region 设置模块滤波配置信息

        /// <summary>
        /// SCPI模块设置滤波器配置信息
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool SetModuleFilterConfig(CommandInfo commandInfo)
        {
            /*
             * 参数格式：
             *     一阶滤波：param1 = 0, param2 = ‘滤波系数’；
             *     中值滤波：param1 = 1, param2 = extremumNumber, param3 = filterWindow;
             */

            if (commandInfo.ParamInfo.Length < 2 || commandInfo.ParamInfo.Length > 3)
            {
                // Two or three parameters are accepted. A first-order request may carry a third
                // value, which is ignored. A median request with only two values fails below when
                // ParamInfo[2] is read.
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }

            int iFilterType = 0;
            double firstOrderFactor = 0;
            int extremumNumber = 0;
            int filterWindow = 0;

            try
            {
                // All parsing and range checks run before the online check, so bad input is
                // reported as InvalidFormat even when the module is offline.
                iFilterType = int.Parse(commandInfo.ParamInfo[0].Value);
                if (iFilterType == 0)
                {
                    firstOrderFactor = double.Parse(commandInfo.ParamInfo[1].Value);
                    // The factor must lie between 0.01 and 1 inclusive before rounding. For
                    // example, 0.014 passes and is later stored as 0.01.
                    if (firstOrderFactor < 0.01 || firstOrderFactor > 1)
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                        return false;
                    }
                }
                else if (iFilterType == 1)
                {
                    extremumNumber = int.Parse(commandInfo.ParamInfo[1].Value);
                    filterWindow = int.Parse(commandInfo.ParamInfo[2].Value);
                    // Extremum count must be 0 to 10 and window 1 to 100, both inclusive.
                    if (extremumNumber < 0 || extremumNumber > 10 || filterWindow < 1 || filterWindow > 100)
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                        return false;
                    }
                    // The window must be larger than twice the extremum count. Extremum 3 needs a
                    // window of at least 7, so window 6 is rejected.
                    if (filterWindow <= 2 * extremumNumber)
                    {
                        AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                        return false;
                    }
                }
                else
                {
                    // Filter types other than 0 and 1 are rejected.
                    AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }

            if (IPM.Entity.IsOnline && IPM.Entity.FilterSupport)
            {
                // The edit starts from a FilterConfig built from the module's live Filter.Config,
                // not from ChannelSettings.FilterConfig.
                FilterConfig filterConfig = new FilterConfig(IPM.Entity.Filter.Config);

                if (iFilterType == 0)
                {
                    // Rounded to two decimals, so 0.456 becomes 0.46.
                    firstOrderFactor = Math.Round(firstOrderFactor, 2);
                    filterConfig.FilterMode = FilterType.FirstOrderFilter;
                    filterConfig.FirstOrderFilterFactor = firstOrderFactor;
                }
                else if (iFilterType == 1)
                {
                    filterConfig.FilterMode = FilterType.MaxMinFilter;
                    filterConfig.FilterWindow = filterWindow;
                    filterConfig.ExtremumNumber = extremumNumber;
                }

                // Only this assignment passes the edited settings to ChannelSettings; before it,
                // only the local filterConfig was changed. The field set here depends on the type:
                // a type-0 request sets only the factor, a type-1 request only window and
                // extremum.
                IPM.Entity.ChannelSettings.FilterConfig = new FilterConfig(filterConfig);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
        }

        #endregion

        #region 查询模块稳定信息

        /// <summary>
        /// 查询模块稳定信息
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleStable(CommandInfo commandInfo)
        {
            // Replies "1" when Stabled is set and "0" otherwise. StableSupport is not checked. An
            // offline module gives HardwareInvalid and no reply.
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer( IPM.Entity.Stabled ? "1" : "0");

                return true;
            }
        }


        /// <summary>
        /// 查询模块稳定使能。
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleStableEnable(CommandInfo commandInfo)
        {
            // Reports IsStableRunning rather than the Enable value that SetModuleStableEnable
            // stores.
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.IsStableRunning ? "1" : "0");
                return true;
            }
        }

        #endregion

        #region 设置模块稳定开关、稳定配置信息

        /// <summary>
        /// 设置模块稳定开关。并返回设置状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetModuleStableEnable(CommandInfo commandInfo)
        {
            // Exactly one parameter, 0 or 1, is accepted.
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
            try
            {
                int start = int.Parse(commandInfo.ParamInfo[0].Value);
                // The value is checked before the hardware. So 2 on an offline module gives
                // InvalidFormat, while 1 on a module without StableSupport gives HardwareInvalid.
                if (start == 0 || start == 1)
                {
                    if (IPM.Entity.IsOnline && IPM.Entity.StableSupport)
                    {
                        // Only Enable is set on a config built from the current
                        // ChannelSettings.StableConfig, and a new StableConfig built from that is
                        // assigned back.
                        StableConfig stableConfig = new StableConfig(IPM.Entity.ChannelSettings.StableConfig);
                        stableConfig.Enable = (start == 1);
                        IPM.Entity.ChannelSettings.StableConfig = new StableConfig(stableConfig);
                        return true;
                    }
                    AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                    return false;
                }
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// 查询模块稳定配置信息。
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleStableConfig(CommandInfo commandInfo)
        {
            // The reply is tolerance and seconds joined by a comma in default ToString form, for
            // example "0.05,10". This is the parameter order SetModuleStableConfig takes.
            if (!IPM.Entity.IsOnline || !IPM.Entity.StableSupport)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            else
            {
                string configStr = String.Format("{0},{1}",
                    IPM.Entity.ChannelSettings.StableConfig.StableTolerance,
                    IPM.Entity.ChannelSettings.StableConfig.StableTimeSeconds);

                ScpiListener.Entity.WriteToOutBuffer(configStr);

                return true;
            }
        }

        /// <summary>
        /// 设置模块稳定配置信息。并返回设置状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetModuleStableConfig(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo.Length != 2)
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
            // After the count check, the hardware is checked before the values are parsed, the
            // reverse of SetModuleStableEnable. An offline module therefore reports
            // HardwareInvalid even for unparsable input.
            if (!IPM.Entity.IsOnline || !IPM.Entity.StableSupport)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }

            double tolerance = 0;
            int timeSeconds = 0;
            try
            {
                tolerance = double.Parse(commandInfo.ParamInfo[0].Value);
                timeSeconds = int.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }

            // Tolerance must be 0.005 to 1 and time 1 to 60 seconds, all inclusive. "0.004,10" and
            // "0.5,61" are both rejected.
            const double toleranceMin = 0.005;
            const double toleranceMax = 1;
            if (tolerance < toleranceMin || tolerance > toleranceMax || timeSeconds < 1 || timeSeconds > 60)
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }

            // Enable is not touched here; only time and tolerance are set before the new
            // StableConfig is assigned.
            StableConfig stableConfig =
                new StableConfig(IPM.Entity.ChannelSettings.StableConfig);
            stableConfig.StableTimeSeconds = timeSeconds;
            stableConfig.StableTolerance = tolerance;
            IPM.Entity.ChannelSettings.StableConfig =
                new StableConfig(stableConfig);

            return true;
        }

        #endregion

        #region 查询模块峰值谷值数据使能开关
        /// <summary>
        /// 查询模块峰值谷值数据使能开关
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModulePeakEnable(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            else
            {
                // Replies "1" or "0" from DataStatisticFunc.IsRunning.
                ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.DataStatisticFunc.IsRunning ? "1" : "0");

                return true;
            }
        }
        #endregion

        #region 设置模块峰值谷值数据使能开关
        /// <summary>
        /// 设置模块峰值谷值数据使能开关。并返回设置状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetModulePeakEnable(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            try
            {
                // A missing or unparsable parameter ends in the catch as InvalidFormat.
                int start = int.Parse(commandInfo.ParamInfo[0].Value);
                if (start == 0 || start == 1)
                {
                    // Unlike the stable and tare setters, this builds the statistics config from
                    // the flag alone, not from the current config.
                    IPM.Entity.ChannelSettings.DataStatisticsConfig = new DataStatisticsConfig(start == 1);
                    return true;
                }
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }
        #endregion

        #region 查询模块清零使能状态
        /// <summary>
        /// 查询模块清零使能状态.
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleTareEnable(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            else
            {
                // Reports TareFunc.IsRunning rather than the Enable value stored by
                // SetModuleTareEnable.
                ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.TareFunc.IsRunning ? "1" : "0");

                return true;
            }
        }
        #endregion

        #region 设置模块清零使能开关
        /// <summary>
        /// 设置模块清零使能开关.并返回设置状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetModuleTareEnable(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            try
            {
                // Online is checked first, then the value must be 0 or 1.
                int start = int.Parse(commandInfo.ParamInfo[0].Value);
                if (start == 0 || start == 1)
                {
                    // Only Enable is set on a config built from the current
                    // ChannelSettings.TareConfig.
                    TareConfig tareConfig = new TareConfig(IPM.Entity.ChannelSettings.TareConfig);
                    tareConfig.Enable = (start == 1);
                    IPM.Entity.ChannelSettings.TareConfig = new TareConfig(tareConfig);
                    return true;
                }

                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }
        #endregion

        #region 查询模块清零时的值
        /// <summary>
        /// 查询模块清零时的值.
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleTareConfig(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            else
            {
                // Reads the tare value from TareFunc.TareConfig, while SetModuleTareConfig writes
                // to ChannelSettings.TareConfig.
                ScpiListener.Entity.WriteToOutBuffer(IPM.Entity.TareFunc.TareConfig.TareValue.ToString());

                return true;
            }
        }

        /// <summary>
        /// 设置模块清零时的值。先返回："OK"
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetModuleTareConfig(CommandInfo commandInfo)
        {
            // OK is written before any check. An offline module or an unparsable value therefore
            // still produces OK, followed by an error-queue entry.
            ScpiListener.Entity.WriteToOutBuffer("OK");
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            try
            {
                // Parsed as float, so TareValue is stored in single precision. No other tare field
                // changes.
                float tare = float.Parse(commandInfo.ParamInfo[0].Value);
                TareConfig tareConfig = new TareConfig(IPM.Entity.ChannelSettings.TareConfig);
                tareConfig.TareValue = tare;
                IPM.Entity.ChannelSettings.TareConfig = new TareConfig(tareConfig);
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }
        #endregion

        #region 获取最近10次超压情况
        /// <summary>
        /// 获取最近10次超压情况
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryModuleOverPressure(CommandInfo commandInfo)
        {
            List<OverPItem> overPItems = null;
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            try
            {
                // GetOverPItems fills the list through an out parameter. A null list throws on the
                // Capacity check, and the catch reports that as InvalidFormat, as it does any
                // failure of the module call.
                IPM.Entity.PMCommand.GetOverPItems(out overPItems);

                System.Text.StringBuilder receipt = new System.Text.StringBuilder();

                // An empty list leaves the reply empty, but an empty string is still written.
                if (overPItems.Capacity > 0)
                {
                    foreach (var overPItem in overPItems)
                    {
                        // Each record is the kPa value, a comma, the DateTime text and a trailing
                        // space. Two records give "v1,d1 v2,d2 ", so the reply always ends in a
                        // space when it has records.
                        receipt.AppendFormat("{0},{1} ", overPItem.Value_kPa, overPItem.DateTime.ToString());
                    }
                }

                ScpiListener.Entity.WriteToOutBuffer(receipt.ToString());
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }
        #endregion

        #region 清除超压查询
        /// <summary>
        /// Asks the module to clear its stored over-pressure records. Offline gives
        /// HardwareInvalid, and any exception from the clear call is reported as InvalidFormat.
        /// </summary>
        private static bool ClearModuleOverPressure(CommandInfo commandInfo)
        {
            if (!IPM.Entity.IsOnline)
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
            try
            {
                IPM.Entity.PMCommand.ClearOverPItems();
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
        }
        #endregion

        #region 通讯质量测试

        /// <summary>
        /// 通讯质量测试
        /// </summary>
        private static bool CommunicationQualityTest(CommandInfo commandInfo)
        {
            // Replies with the parameter's length minus two, leaving out the two enclosing
            // characters that other handlers here strip with Substring. An 8-character value gives
            // "6".
            ScpiListener.Entity.WriteToOutBuffer((commandInfo.ParamInfo[0].Value.Length - 2).ToString());
            return true;
        }

        #endregion

        #region 产品公用


        #region 其它设备序列号

        /// <summary>
        /// 获取其它设备序列号
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool GetSerialNumber(CommandInfo commandInfo)
        {
            // The product getters in this region write the stored value as is and never add an
            // error.
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.SerialNumber);
            return true;
        }

        /// <summary>
        /// 设置其它设备序列号
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool SetSerialNumber(CommandInfo commandInfo)
        {
            // Stored without any check, so an empty value is accepted.
            VALDENORHost.SerialNumber = commandInfo.ParamInfo[0].Value;
            return true;
        }

        #endregion

        #region 设备型号信息

        /// <summary>
        /// 获取设备型号信息
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool GetModel(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.Model);
            return true;
        }

        /// <summary>
        /// 设置设备型号信息。
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool SetModel(CommandInfo commandInfo)
        {
            bool result = false;
            string model = String.Empty;
            model = commandInfo.ParamInfo[0].Value;
            // Model is the only identity field here that rejects a null or empty value. On
            // rejection, result stays false and the stored model is unchanged.
            if (String.IsNullOrEmpty(model))
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
            else
            {
                VALDENORHost.Model = model;
                result = true;
            }
            return result;
        }

        #endregion

        #region Tag信息

        /// <summary>
        /// 获取Tag信息
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetTag(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.Tag);

            return true;
        }

        /// <summary>
        /// 设置Tag信息
        /// </summary>
        private static bool SetTag(CommandInfo commandInfo)
        {
            // OK is written before the tag is stored.
            ScpiListener.Entity.WriteToOutBuffer("OK");
            VALDENORHost.Tag = commandInfo.ParamInfo[0].Value;
            return true;
        }

        #endregion

        #region 产品名称

        /// <summary>
        /// 获取产品名称
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool GetName(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.Name);
            return true;
        }


        /// <summary>
        /// 设置产品名称
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool SetName(CommandInfo commandInfo)
        {
            // Stored without any check, like the serial number.
            VALDENORHost.Name = commandInfo.ParamInfo[0].Value;
            return true;
        }

        #endregion

        #region 获取产品唯一表示符

        /// <summary>
        /// 获取产品唯一表示符
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool GetGuid(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.Guid);
            return true;
        }

        /// <summary>
        /// 设置产品唯一表示符
        /// </summary>
        /// <param name="commandInfo">The command info.</param>
        /// <returns></returns>
        private static bool SetGuid(CommandInfo commandInfo)
        {
            // Stored as received, with no format check on the identifier.
            VALDENORHost.Guid = commandInfo.ParamInfo[0].Value;
            return true;
        }

        #endregion

        #region 获取上位机当前组件序列号

        /// <summary>
        /// 获取上位机当前组件序列号
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetHostComponentSN(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(VALDENORHost.HostComponentSN);
            return true;
        }
        /// <summary>
        /// 设置上位机当前组件序列号
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetHostComponentSN(CommandInfo commandInfo)
        {
            // Stored as received, like the other identity setters.
            VALDENORHost.HostComponentSN = commandInfo.ParamInfo[0].Value;
            return true;
        }

        #endregion

        /// <summary>
        /// 从.Profile配置文件读取特定键值信息
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryProfileFieldValue(CommandInfo commandInfo)
        {
            string filePath = string.Empty;

            // The path must be longer than two characters because its first and last characters
            // are stripped. For example, the five-character value "abc" with its quotes becomes
            // abc.
            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }

            filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            // Section and key are used as received, without stripping.
            string section = commandInfo.ParamInfo[1].Value;
            string line = commandInfo.ParamInfo[2].Value;

            // A missing file is reported as DataNotSaved, not InvalidFormat.
            if (!File.Exists(filePath))
            {
                AddMessageToErrorQueue(ExecutionError.DataNotSaved, commandInfo);
                return false;
            }

            // There is no try block here, so an exception from iProfile reaches the caller instead
            // of the error queue.
            iProfile profile = new iProfile(filePath);
            string result = profile.GetValue(section, line);

            ScpiListener.Entity.WriteToOutBuffer(result);
            return true;
        }

        /// <summary>
        /// 设置.Profile配置文件特定键值信息
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetProfileFieldValue(CommandInfo commandInfo)
        {
            // Both path and value must be longer than two characters. A value made of the two
            // enclosing characters alone is rejected, so a key cannot be set to an empty string
            // this way.
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[3].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.InvalidFormat, commandInfo);
                return false;
            }
            string filePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string section = commandInfo.ParamInfo[1].Value;
            string line = commandInfo.ParamInfo[2].Value;
            string value = commandInfo.ParamInfo[3].Value.Substring(1, commandInfo.ParamInfo[3].Value.Length - 2);

            if (!File.Exists(filePath))
            {
                AddMessageToErrorQueue(ExecutionError.DataNotSaved, commandInfo);
                return false;
            }
            bool setResult = false;
            try
            {
                iProfile profile = new iProfile(filePath);
                // Any exception from iProfile is swallowed and leaves setResult false.
                setResult = profile.SetValue(section, line, value);
            }
            catch (Exception) { }

            // A false result from SetValue and an exception are both reported as HardwareInvalid.
            if (setResult)
                return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.HardwareInvalid, commandInfo);
                return false;
            }
        }
        #region 查询软件版本
        /// <summary>
        /// 查询软件版本。
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QureyAppVersion(CommandInfo commandInfo)
        {
            // An empty parameter replies "VALDENOR-HOST " followed by AppVersion. "ALL" lists the
            // files in the startup folder. Anything else is taken as an enclosed file name.
            if (commandInfo.ParamInfo[0].Value == String.Empty)
            {
                string productVersion = VALDENORHost.AppVersion.ToString();
                ScpiListener.Entity.WriteToOutBuffer(String.Format("VALDENOR-HOST {0}", productVersion));
            }
            else
            {
                // The ALL comparison is exact and case-sensitive.
                if (commandInfo.ParamInfo[0].Value == "ALL")
                {
                    string path = Utility.StartupPath;
                    string result = "";

                    FileInfo[] files = SearchFiles("*.dll", path);
                    foreach (FileInfo info in files)
                    {
                        // Only DLLs whose DirectoryName equals the startup path are listed. The
                        // EXE loop below has no such check.
                        if (info.DirectoryName == path)
                        {
                            try
                            {
                                // BadImageFormatException from the load is ignored, so files that
                                // are not managed assemblies are still listed. Other load
                                // exceptions leave this method.
                                var assembly = System.Reflection.Assembly.LoadFrom(info.FullName);
                            }
                            catch (BadImageFormatException)
                            {
                            }
                            // Version text comes from Native.GetProductVersionCe; a null result is
                            // written as Null.
                            var version = Native.GetProductVersionCe(info.FullName);
                            // One line per file: the quoted name, a comma, the version and a
                            // newline.
                            result += String.Format("\"{0}\",{1}\n", info.Name, version == null ? "Null" : version.ToString());
                        }
                    }
                    FileInfo[] exeFiles = SearchFiles("*.exe", path);
                    foreach (FileInfo info in exeFiles)
                    {
                        try
                        {
                            var assembly = System.Reflection.Assembly.LoadFrom(info.FullName);
                        }
                        catch (BadImageFormatException)
                        {
                        }
                        var version = Native.GetProductVersionCe(info.FullName);
                        result += String.Format("\"{0}\",{1}\n", info.Name, version == null ? "Null" : version.ToString());
                    }
                    // The reply uses the IEEE 488.2 definite-length block form: "#", the digit
                    // count of the length, the length, a newline, then the list. A 39-character
                    // list gives length 40 and header "#240". The length counts characters, not
                    // bytes.
                    string fileLength = String.Format("{0}", result.Length + 1);
                    ScpiListener.Entity.WriteToOutBuffer(String.Format("#{0}{1}\n{2}", fileLength.Length, fileLength, result));
                }
                else
                {
                    // The enclosing characters are stripped and existence is tested on that name.
                    // A leading backslash is then added before GetProductVersionCe is called. A
                    // missing file gives DataNotSaved.
                    String fileName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                    if (File.Exists(fileName))
                    {
                        if (!fileName.StartsWith("\\"))
                        {
                            fileName = "\\" + fileName;
                        }

                        var version = Native.GetProductVersionCe(fileName);
                        ScpiListener.Entity.WriteToOutBuffer(version == null ? "Null" : version.ToString());
                    }
                    else
                    {
                        AddMessageToErrorQueue(ExecutionError.DataNotSaved, commandInfo);
                        return false;
                    }
                }


            }
            return true;
        }
        #endregion


        #endregion
    }
}
