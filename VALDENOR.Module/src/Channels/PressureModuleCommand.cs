/*
 * Wraps a pressure module's colon-separated ASCII command set. Each public method formats a
 * command string for Address, runs it through Dispatcher, casts the returned object to
 * AsciiResponse, and reduces it to a bool plus any parsed out values. Address, Dispatcher and
 * IsProxied are set once in the constructor and shared by every call, and no other state is kept.
 * Calibration steps (start, points, submit or abort, restore) are therefore separate calls whose
 * order is left to the caller. Calibration commands vary across three model groups
 * (CDP/PMK/DPS_EX, Unkown, all others) and by whether the role is User.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Comm.Dispatcher;
using SelreFen.Protocols.Ascii;
using SelreFen.Conversion;
using VALDENOR.Module.Common;
using SelreFen.Application.Core;
using SelreFen.IO.Log;
using VALDENOR.Module.Base;

namespace VALDENOR.Module.Channels
{
    /// <summary>
    /// Holds nothing beyond the three properties, so one instance serves every command for a single
    /// module address. Each `as AsciiResponse` cast yields null when the dispatcher returns another
    /// response type, and that null is what the static AsciiResponse check helpers then receive.
    /// </summary>
    public class PressureModuleCommand
    {
        #region Command

        #region BaudRate
        /// <summary>
        /// Sends OBAUQ with the integer baud rate exactly as given. It differs from SetBaudRate
        /// only in the command name. Neither method range-checks the value, so zero or negative
        /// numbers are formatted and sent like any other.
        /// </summary>
        public bool SetBaudRateRelated(int baudrate)
        {
            // An explicit AsciiPolicy built with 2000 is passed here, whereas calls that omit the
            // policy argument get whatever Execute uses by default.
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, String.Format("W:OBAUQ:{0}", baudrate), IsProxied), new AsciiPolicy(2000)) as AsciiResponse;
            return (AsciiResponse.ResponsedDataIsOK(response)) ? true : false;
        }

        /// <summary>
        /// Writes OBAUDR with the given rate and reports whether ResponsedDataIsOK accepts the
        /// reply.
        /// </summary>
        public bool SetBaudRate(int baudrate)
        {
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, String.Format("W:OBAUDR:{0}", baudrate), IsProxied), new AsciiPolicy(2000)) as AsciiResponse;
            return (AsciiResponse.ResponsedDataIsOK(response)) ? true : false;
        }
        #endregion

        #region Burst
        /// <summary>
        /// Writes OCONT with argument 1, and SetBurstStop writes the same command with 0, so the
        /// pair toggles one module setting.
        /// </summary>
        public bool SetBurstStart()
        {
            AsciiResponse asciiResponse = Dispatcher.Execute(new AsciiCommand(Address, "W:OCONT:1", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(asciiResponse))
            {
                return true;
            }
            else
            {
                // Only the start path logs a failure. It records the raw Response text, or the
                // word null when no AsciiResponse came back, so a refused start can be traced from
                // the log.
                LogHelper.WriteInfo(typeof(PressureModuleCommand), String.Format("SetBurstStart resp: {0}", asciiResponse != null ? asciiResponse.Response : "null"));
                return false;
            }
        }

        /// <summary>
        /// Unlike SetBurstStart, a refused stop returns false without writing anything to the log.
        /// </summary>
        public bool SetBurstStop()
        {
            AsciiResponse asciiResponse = Dispatcher.Execute(new AsciiCommand(Address, "W:OCONT:0", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(asciiResponse))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region MeasurementSpeed

        /// <summary>
        /// Accepts 1 to 10 inclusive and forwards as NormalMode with seconds = 1; for example, rate
        /// 5 becomes SetMeasurementSpeed(NormalMode, 1, 5). Values outside the range, such as 0 or
        /// 11, return false and send nothing.
        /// </summary>
        public bool SetMeasurementSpeed(int rate)
        {
            if (rate >= 1 && rate <= 10)
                return SetMeasurementSpeed(IPMReadingRate.NormalMode, 1, rate);
            else return false;
        }

        public bool SetMeasurementSpeed(IPMReadingRate rateMode, int seconds, int frequency)
        {
            // The enum is written as its integer value, giving
            // W:MTYPE:<mode>:<seconds>:<frequency>. This overload checks neither seconds nor
            // frequency, so any integers go out.
            string cmd = String.Format("W:MTYPE:{0}:{1}:{2}", (int)rateMode, seconds, frequency);
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, cmd, IsProxied), new AsciiPolicy(2000)) as AsciiResponse;

            // The explicit null test runs before the helper call, so a missing reply is rejected
            // here whatever ResponsedDataIsOK does with null.
            if (response != null && AsciiResponse.ResponsedDataIsOK(response))
                return true;
            else return false;
        }

        /// <summary>
        /// Reads back the three fields that SetMeasurementSpeed writes, in the same order. The
        /// outputs start as NormalMode, 1 and 3, and these remain on a false return unless parsing
        /// stopped partway.
        /// </summary>
        public bool GetMeasurementSpeed(out IPMReadingRate rateMode, out int seconds, out int frequency)
        {
            rateMode = IPMReadingRate.NormalMode;
            seconds = 1;
            frequency = 3;

            // No policy argument is passed, so this read uses the dispatcher's default, unlike the
            // 2000 used by the write.
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:MTYPE", IsProxied)) as AsciiResponse;

            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // Trailing spaces and colons are stripped before splitting, so a reply ending in
                // ':' adds no empty last field. For a reply '0:1:5:', the split gives exactly
                // three fields. Any fields after the third are ignored.
                string[] splits = response.Data.TrimEnd(' ', ':').Split(':');
                if (splits.Length >= 3)
                {
                    // The fields are parsed in turn. If the second or third is not an integer, the
                    // earlier outputs are already overwritten when the exception is swallowed and
                    // false is returned. An integer that names no IPMReadingRate member is cast
                    // without error.
                    try
                    {
                        rateMode = (IPMReadingRate)int.Parse(splits[0]);
                        seconds = int.Parse(splits[1]);
                        frequency = int.Parse(splits[2]);
                        return true;
                    }
                    catch
                    { }
                }
            }

            return false;
        }
        #endregion

        #region Zero
        /// <summary>
        /// Sends MZERO with the default policy. This is a different command from the one Zero sends
        /// (OZERO with two trailing colons).
        /// </summary>
        public bool CancelZero()
        {
            AsciiResponse asciiResponse = Dispatcher.Execute(new AsciiCommand(Address, "W:MZERO", IsProxied)) as AsciiResponse;

            if (AsciiResponse.ResponsedDataIsOK(asciiResponse))
            {
                return true;
            }

            return false;
        }
        #endregion

        #region Calibration

        /// <summary>
        /// Restores calibration according to role. For User, the command depends on the model
        /// group: bare OFALT for CDP/PMK/DPS_EX, OFALT with two trailing colons for Unkown, and
        /// OFALT:0 for all other models. Any non-User role sends OCFCL:0 regardless of model.
        /// </summary>
        public bool Restore(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role)
        {
            // Exactly one command is sent on any path, and flag becomes true only if that
            // command's reply passes ResponsedDataIsOK.
            bool flag = false;

            AsciiResponse response;
            if (role == CalibrationRole.User)
            {
                if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
                {
                    //新版本仪表
                    response = Dispatcher.Execute(new AsciiCommand(Address, "W:OFALT", IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
                else if (model == PressureModelCategory.Unkown)
                {
                    // The Unkown branch passes no policy and so uses the dispatcher default, while
                    // the first group passes 1500.
                    response = Dispatcher.Execute(new AsciiCommand(Address, "W:OFALT::", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
                else
                {
                    response = Dispatcher.Execute(new AsciiCommand(Address, "W:OFALT:0", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
            }
            else
            {
                // Non-User roles ignore the model entirely and always use this command with the
                // 1500 policy.
                response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFCL:0", IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    flag = true;
                }
            }
            return flag;
        }

        /// <summary>
        /// Opens a calibration session. For User, CDP/PMK/DPS_EX send OCS, Unkown sends OCS with
        /// '::', and all other models send OCPS. Any other role sends OCFS, with '::' added for
        /// Unkown. The point, submit and abort methods derive their commands from the model and
        /// role they receive, so passing different values there selects a different command family
        /// from the one started here.
        /// </summary>
        public bool CalStart(PressureModelCategory model, CalibrationRole role)
        {
            if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCS", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFS", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else if (model == PressureModelCategory.Unkown)
            {
                if (role == CalibrationRole.User)
                {
                    // Unkown variants append extra colons to the same command names used by the
                    // first group.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCS::", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFS::", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else
            {
                if (role == CalibrationRole.User)
                {
                    // Only this group uses OCPS for User. The User branches of the other two
                    // groups use OCS.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCPS", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        return true;
                    }
                }
                else
                {  //新版本仪表
                    // For non-User roles, the CDP/PMK/DPS_EX group and all remaining models share
                    // the same OCFS command.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFS", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Sends the low calibration point, given in kPa. In the first two groups, the User role
        /// sends the kPa value in an MCPAZ command with an R prefix. Other roles in those groups
        /// first convert the value to the module's inner unit and send OCF:Z with no unit text. For
        /// all remaining models, both roles send the kPa value followed by ':KPA' (OCP:Z for User,
        /// OCF:Z otherwise), and innerModulePressureUnit is not used.
        /// </summary>
        public bool CalLowpoint(PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float value_kpa)
        {
            if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
            {
                if (role == CalibrationRole.User)
                {
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:MCPAZ:{0:F5}", value_kpa), IsProxied)) as AsciiResponse;
                    // Five decimals are always written, so 0.5 kPa goes out as '0.50000'.
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    // Conversion is needed because this command carries no unit suffix. A null
                    // unit returns false before anything is sent.
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    // ConvertFromKPa maps the kPa input into pUnit, and the result is formatted
                    // with five decimals; for example, 12.5 becomes 'W:OCF:Z:12.50000'.
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:Z:{0:F5}", value), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else if (model == PressureModelCategory.Unkown)
            {
                if (role == CalibrationRole.User)
                {
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:MCPAZ:{0:F5}:", value_kpa), IsProxied)) as AsciiResponse;
                    // The Unkown group adds a trailing colon and judges success with
                    // ResponseDataIsNormalResponse rather than ResponsedDataIsOK. The midpoint and
                    // high-point Unkown branches use the same pairing.
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    { return true; }
                }
                else
                {
                    // Same null-unit guard as the first group: false is returned with nothing
                    // sent.
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:Z:{0:F5}", value), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    { return true; }
                }
            }
            else
            {
                if (role == CalibrationRole.User)
                {
                    // No conversion happens here. The value goes out in kPa, followed by the
                    // literal ':KPA' suffix, so 0 becomes 'W:OCP:Z:0.00000:KPA'.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCP:Z:{0:F5}:KPA", value_kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:Z:{0:F5}:KPA", value_kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Follows CalLowpoint with M in place of Z (MCPAM, OCF:M, OCP:M). The group, role,
        /// unit-conversion and success-check rules are the same. The three point methods share one
        /// structure and differ only in that point letter.
        /// </summary>
        public bool CalMidpoint(PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float value_kpa)
        {
            if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:MCPAM:{0:F5}", value_kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    // The converted value goes out with five decimals and no unit suffix, just as
                    // in the low-point method.
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:M:{0:F5}", value), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else if (model == PressureModelCategory.Unkown)
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:MCPAM:{0:F5}:", value_kpa), IsProxied)) as AsciiResponse;
                    // Uses ResponseDataIsNormalResponse and a trailing colon, like the other
                    // Unkown point branches.
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    { return true; }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(value_kpa, pUnit);
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:M:{0:F5}", value), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    { return true; }
                }
            }
            else
            {
                if (role == CalibrationRole.User)
                {
                    // The kPa value is sent unconverted with the ':KPA' suffix, so
                    // innerModulePressureUnit is ignored for these models.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCP:M:{0:F5}:KPA", value_kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:M:{0:F5}:KPA", value_kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Same pattern with F as the point letter (MCPAF, OCF:F, OCP:F). The parameter is named
        /// kpa here, but it is handled exactly like value_kpa in the other two point methods.
        /// </summary>
        public bool CalHighpoint(PressureModelCategory model, CalibrationRole role, PressureUnit innerModulePressureUnit, float kpa)
        {
            if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:MCPAF:{0:F5}", kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    // Converted into the inner unit because OCF:F in this group carries no unit
                    // text.
                    float value = PressureUnit.ConvertFromKPa(kpa, pUnit);
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:F:{0:F5}", value), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else if (model == PressureModelCategory.Unkown)
            {
                if (role == CalibrationRole.User)
                {
                    // Unkown User reads carry a trailing colon after the five-decimal value.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:MCPAF:{0:F5}:", kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    { return true; }
                }
                else
                {
                    PressureUnit pUnit = innerModulePressureUnit;
                    if (pUnit == null)
                        return false;
                    float value = PressureUnit.ConvertFromKPa(kpa, pUnit);
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:F:{0:F5}", value), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponseDataIsNormalResponse(response))
                    { return true; }
                }
            }
            else
            {
                if (role == CalibrationRole.User)
                {
                    // Remaining models always send kPa with the suffix, whatever the inner unit.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCP:F:{0:F5}:KPA", kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCF:F:{0:F5}:KPA", kpa), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Abandons a session. For User, the first group sends OCNO, Unkown sends OCNO with '::',
        /// and all other models send OCPOK:0. Non-User roles send OCFOK:0, with a trailing colon
        /// for Unkown. OCFOK and OCPOK take 0 here and 1 in CalSubmit, so on those branches abort
        /// and submit differ only in that argument.
        /// </summary>
        public bool CalAbort(PressureModelCategory model, CalibrationRole role)
        {
            if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCNO", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFOK:0", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else if (model == PressureModelCategory.Unkown)
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCNO::", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFOK:0:", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else
            {
                if (role == CalibrationRole.User)
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCPOK:0", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFOK:0", IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Commits a session using the same command families as CalAbort with argument 1, and OCOK
        /// in place of OCNO for User. The first and third groups record success in flag and fall
        /// through to the single return. The Unkown branch returns true directly and passes 500
        /// rather than 1000 as the policy. The resulting bool follows the same rule either way.
        /// </summary>
        public bool CalSubmit(PressureModelCategory model, CalibrationRole role)
        {
            bool flag = false;

            if (model == PressureModelCategory.CDP || model == PressureModelCategory.PMK || model == PressureModelCategory.DPS_EX)
            {
                if (role == CalibrationRole.User)
                {
                    // Passes a 1000 policy, unlike CalStart and the point methods, which use the
                    // default.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCOK", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFOK:1", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
            }
            else if (model == PressureModelCategory.Unkown)
            {
                if (role == CalibrationRole.User)
                {
                    // Unkown submit passes 500, half the value used in the other groups.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCOK::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
                else
                {
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFOK:1:", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    { return true; }
                }
            }
            else
            {
                if (role == CalibrationRole.User)
                {
                    // OCPOK:1 is the counterpart of the OCPOK:0 sent by CalAbort for these models.
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCPOK:1", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
                else
                {
                    //新版本仪表
                    AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:OCFOK:1", IsProxied), new AsciiPolicy(1000)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        flag = true;
                    }
                }
            }
            return flag;
        }
        #endregion

        #region Calibration Date
        /// <summary>
        /// Returns 0, 1 or 2. A 0 means CalSubmitWithDate writes no date and GetCalDate returns
        /// false; 1 selects the OCDATE read; 2 selects the role-specific ODCAL/OFDCAL read. Both
        /// nonzero values write through SetCalDate. Only CDP depends on the version. DPS_EX always
        /// gives 2, and DPS, PMK, DPG and any other model give 0.
        /// </summary>
        public int IsCalDateSupport(PressureModelCategory model, iVersion moduleSWVersion)
        {
            int flag;

            switch (model)
            {
                case PressureModelCategory.CDP:
                    // CDP examples: major 1, 4 or 5 gives 0. Major 2 with minor below 3 gives 0,
                    // but minor 3 or higher falls through. Major 3 or 6, or exactly 8.1, gives 1.
                    // Anything else, such as 2.3, 7.0 or 8.2, gives 2. moduleSWVersion is
                    // dereferenced only in this case.
                    if (moduleSWVersion.Major == 1 || moduleSWVersion.Major == 4 || moduleSWVersion.Major == 5 ||
                        (moduleSWVersion.Major == 2 && moduleSWVersion.Minor < 3))
                    {
                        flag = 0;
                    }
                    else
                    {
                        if (moduleSWVersion.Major == 3 || moduleSWVersion.Major == 6 ||
                            (moduleSWVersion.Major == 8 && moduleSWVersion.Minor == 1))
                        {
                            flag = 1;
                        }
                        else
                        {
                            flag = 2;
                        }
                    }
                    break;
                case PressureModelCategory.DPS:
                case PressureModelCategory.PMK:
                case PressureModelCategory.DPG:
                    flag = 0;
                    break;
                case PressureModelCategory.DPS_EX:
                    flag = 2;
                    break;
                default:
                    flag = 0;
                    break;
            }
            return flag;
        }

        /// <summary>
        /// Runs CalSubmit first. Only if the submit succeeds does it write the date, and only when
        /// IsCalDateSupport is nonzero. When dates are unsupported, a successful submit alone
        /// returns true. When they are supported, the result is SetCalDate's result, so false can
        /// mean the submit was accepted but the date write was refused.
        /// </summary>
        public bool CalSubmitWithDate(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role, string date)
        {
            bool flag = false;

            if (CalSubmit(model, role))
            {
                if (IsCalDateSupport(model, moduleSWVersion) != 0)
                {
                    // The date string is passed through unchanged; SetCalDate does no formatting
                    // or checking.
                    flag = SetCalDate(role, date);//设置校准日期
                }
                else
                    flag = true;
            }
            return flag;
        }

        /// <summary>
        /// Reads the stored calibration date, choosing the command from IsCalDateSupport: 1 uses
        /// OCDATE for both roles, and 2 uses ODCAL for User or OFDCAL otherwise. A 0 returns false
        /// without sending anything and leaves date empty.
        /// </summary>
        public bool GetCalDate(PressureModelCategory model, iVersion moduleSWVersion, CalibrationRole role, out string date)
        {
            date = String.Empty;
            int value = IsCalDateSupport(model, moduleSWVersion);
            if (value != 0)
            {
                AsciiResponse response;
                if (value == 1)
                {
                    response = Dispatcher.Execute(new AsciiCommand(Address, "R:OCDATE", IsProxied)) as AsciiResponse;
                    if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                    {
                        // Only trailing spaces and colons are removed. The date text is returned
                        // as sent, with no parsing into DateTime.
                        date = response.Data.TrimEnd(' ', ':');
                        return true;
                    }
                }
                else
                {
                    // The role picks the command name, and two trailing colons follow it.
                    response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:{0}::", role == CalibrationRole.User ? "ODCAL" : "OFDCAL"), IsProxied)) as AsciiResponse;
                    if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                    {
                        date = response.Data.TrimEnd(' ', ':');
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the date string verbatim between the role-selected command name and a trailing
        /// colon, for example 'W:ODCAL:&lt;date&gt;:' for User. No formatting or validation is
        /// applied to date.
        /// </summary>
        public bool SetCalDate(CalibrationRole role, string date)
        {
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:{0}:{1}:", role == CalibrationRole.User ? "ODCAL" : "OFDCAL", date), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            else return false;
        }
        #endregion

        #region CDP-M 自定义对点
        /// <summary>
        /// Reads OCALI. The first two fields are flags that count as true only when they equal '1'
        /// after trimming, and the third is an integer point count. The defaults are false, false
        /// and 2. They stay in place when a normal reply has fewer than three fields, and the
        /// method still returns true in that case.
        /// </summary>
        public bool GetCalState(out bool manufacturer, out bool user, out int pointCount)
        {
            manufacturer = user = false;
            pointCount = 2;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:OCALI", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                // The reply is split on ':' without trimming trailing colons first, so a trailing
                // ':' adds an empty last field that is never read.
                string[] values = response.Data.Split(':');
                if (values != null && values.Length >= 3)
                {
                    manufacturer = (values[0].Trim() == "1" ? true : false);
                    user = (values[1].Trim() == "1" ? true : false);
                    // int.Parse sits outside any try block here, so a non-integer count propagates
                    // as an exception to the caller.
                    pointCount = int.Parse(values[2].Trim());
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// 低点对点
        /// </summary>
        public bool CDPM_CalLowpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            // Writes point 1 of the custom point table. The role chooses OCRAM for User or OFRAM
            // otherwise, and both reference and calibrated kPa are written with five decimals; for
            // example, ref 0 and cal 0.012 give 'W:OCRAM:1:0.00000:0.01200'.
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:{0}:1:{1:F5}:{2:F5}", (role == CalibrationRole.User) ? "OCRAM" : "OFRAM", ref_kPa, cal_kPa), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            else
                return false;
        }
        public bool CDPM_GetCalLowpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            ref_kPa = cal_kPa = 0;
            // Reads point 1 back. The reply is split on ':' and needs at least four fields. The
            // second and third fields are parsed as reference and calibrated kPa; the first field
            // and any later fields are not used.
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:{0}:1", (role == CalibrationRole.User) ? "OCRAM" : "OFRAM"), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                if (values != null && values.Length >= 4)
                {
                    // A parse failure returns false, but ref_kPa may already hold its parsed value
                    // when cal_kPa is the field that failed. Both outputs start at zero.
                    try
                    {
                        ref_kPa = float.Parse(values[1].Trim());
                        cal_kPa = float.Parse(values[2].Trim());
                    }
                    catch
                    {
                        return false;
                    }
                }

                // A normal reply with fewer than four fields also reaches this point and returns
                // true, with both outputs still zero.
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Same as CDPM_CalLowpoint, with point index 2 in the command.
        /// </summary>
        public bool CDPM_CalMidpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:{0}:2:{1:F5}:{2:F5}", (role == CalibrationRole.User) ? "OCRAM" : "OFRAM", ref_kPa, cal_kPa), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Reads point 2 using the same field layout, four-field minimum and parse rules as
        /// CDPM_GetCalLowpoint.
        /// </summary>
        public bool CDPM_GetCalMidpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            ref_kPa = cal_kPa = 0;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:{0}:2", (role == CalibrationRole.User) ? "OCRAM" : "OFRAM"), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                if (values != null && values.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(values[1].Trim());
                        cal_kPa = float.Parse(values[2].Trim());
                    }
                    catch
                    {
                        return false;
                    }
                }

                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Same as CDPM_CalLowpoint, with point index 3 in the command.
        /// </summary>
        public bool CDPM_CalHighpoint(CalibrationRole role, float ref_kPa, float cal_kPa)
        {
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:{0}:3:{1:F5}:{2:F5}", (role == CalibrationRole.User) ? "OCRAM" : "OFRAM", ref_kPa, cal_kPa), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Reads point 3 using the same field layout and rules as the other two getters.
        /// </summary>
        public bool CDPM_GetCalHighpoint(CalibrationRole role, out float ref_kPa, out float cal_kPa)
        {
            ref_kPa = cal_kPa = 0;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("R:{0}:3", (role == CalibrationRole.User) ? "OCRAM" : "OFRAM"), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                string[] values = response.Data.Split(':');
                if (values != null && values.Length >= 4)
                {
                    try
                    {
                        ref_kPa = float.Parse(values[1].Trim());
                        cal_kPa = float.Parse(values[2].Trim());
                    }
                    catch
                    {
                        return false;
                    }
                }

                return true;
            }
            else
                return false;
        }
        #endregion

        #endregion
        #region Property

        /// <summary>
        /// Module address placed in every AsciiCommand. The private setter means it is fixed once
        /// the constructor runs.
        /// </summary>
        public byte Address { get; private set; }
        /// <summary>
        /// Executes every command. Only ReadSELACK checks it for null before use.
        /// </summary>
        public IDispatcher Dispatcher { get; private set; }
        /// <summary>
        /// Passed unchanged into every AsciiCommand. What it changes is decided by AsciiCommand and
        /// the dispatcher.
        /// </summary>
        public bool IsProxied { get; private set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the three values that every command uses. None is checked, so a null dispatcher
        /// raises NullReferenceException on the first command other than ReadSELACK.
        /// </summary>
        public PressureModuleCommand(byte address, IDispatcher dispatcher, bool isProxied)
        {
            Address = address;
            Dispatcher = dispatcher;
            IsProxied = isProxied;
        }
        #endregion

        #region Method

        /// <summary>
        /// Sends caller-built command text unchanged to this module, with a 1500 policy. data is
        /// filled from any returned AsciiResponse even when the reply is not normal, so a false
        /// result can still carry the module's reply text. data stays empty only when no
        /// AsciiResponse came back.
        /// </summary>
        public bool ForwardCommand(string cmd, out string data)
        {
            data = string.Empty;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, cmd, IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (response != null)
            {
                data = response.Data;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Works like the two-argument overload but also returns the Response property alongside
        /// Data, with the same success rule.
        /// </summary>
        public bool ForwardCommand(string cmd, out string data, out string responseData)
        {
            data = string.Empty;
            responseData = string.Empty;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, cmd, IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (response != null)
            {
                data = response.Data;
                responseData = response.Response;
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads OVER and rewrites every ':' in the data as '.', so colon-separated fields come
        /// back dot-separated. Nothing is trimmed first, so a trailing colon becomes a trailing
        /// dot.
        /// </summary>
        public bool GetFirmwareVersion(out string value)
        {
            value = String.Empty;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:OVER::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                value = response.Data;
                if (value != null && value.Contains(":"))
                    value = value.Replace(':', '.');

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads OTEMP and parses the data with its last two characters removed. value stays 0 when
        /// TextConverter.TryParse rejects the text.
        /// </summary>
        public bool GetModuleTemperature(out float value)
        {
            value = 0;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:OTEMP", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // The two-character cut assumes the data is at least two characters long; a
                // shorter string makes Substring throw.
                if (TextConverter.TryParse(response.Data.Substring(0, response.Data.Length - 2), out value))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// DPG and DPS read OCODE, and every other model reads OTYPE. The data is returned with
        /// trailing spaces and colons removed.
        /// </summary>
        public bool GetSerialNumber(PressureModelCategory model, out string value)
        {
            value = String.Empty;
            string cmd;
            if (model == PressureModelCategory.DPG || model == PressureModelCategory.DPS)
            {
                cmd = "R:OCODE::";
            }
            else
            {
                cmd = "R:OTYPE::";
            }
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, cmd, IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                value = response.Data.TrimEnd(' ', ':');
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads ORAN and fills the range, unit id, pressure type and accuracy. The outputs default
        /// to NaN, NaN, 0, Absolute and an empty string. A true result needs at least two fields
        /// and a unit name that Units.GetUnitByName resolves to a PressureUnit. Any exception is
        /// caught and reported as false, and outputs may be partly filled when that happens.
        /// </summary>
        public bool GetRange(out float lower, out float upper, out int pressureUnitId, out PressureType type, out string accuracy)
        {
            lower = upper = float.NaN;
            pressureUnitId = 0;
            type = PressureType.Absolute;
            accuracy = String.Empty;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:ORAN::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            try
            {
                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    // Colons separate lower, upper, type and accuracy. Only the first two are
                    // required.
                    string[] values = response.Data.Split(':');
                    if (values != null)
                    {
                        if (values.Length >= 2)
                        {
                            //过滤单位
                            string unitName = string.Empty;
                            // The unit is taken from the first field only, as everything from its
                            // first ASCII letter onward. For '-100kPa', unitName is 'kPa' and the
                            // remaining text parses as lower -100. The same name is removed from
                            // the second field before upper is parsed.
                            for (int i = 0; i < values[0].Length; i++)
                            {
                                if ((values[0][i] >= 'A' && values[0][i] <= 'Z') || (values[0][i] >= 'a' && values[0][i] <= 'z'))
                                {
                                    unitName = values[0].Substring(i, values[0].Length - i);
                                    break;
                                }
                            }

                            // If the name does not resolve to a PressureUnit, the method returns
                            // false and the outputs keep their defaults.
                            PressureUnit pUnit = Units.GetUnitByName(unitName) as PressureUnit;
                            if (pUnit != null)
                            {
                                pressureUnitId = pUnit.Id;
                                lower = float.Parse(values[0].Trim().Replace(unitName, string.Empty));
                                upper = float.Parse(values[1].Trim().Replace(unitName, string.Empty));
                                // A third field, when present, goes through PressureTypeConverter;
                                // otherwise type stays Absolute.
                                if (values.Length >= 3)
                                    type = PressureTypeConverter.Convert(values[2].Trim());
                                if (values.Length >= 4)
                                {
                                    string accValue = values[3].Trim();
                                    // Accuracy codes 1 to 5 map to fixed strings. Codes 101 to 255
                                    // give (b-100)/100 percent, so 125 gives 0.25 and the text
                                    // '0.25%' (the decimal separator follows the current culture).
                                    // Codes 0 and 6 to 100 give '----'. Non-numeric text leaves
                                    // accuracy empty, and a number above 255 makes byte.Parse
                                    // throw, which the outer catch turns into false.
                                    if (TextConverter.IsNumber(accValue))
                                    {
                                        byte b = byte.Parse(accValue);
                                        if (b == 1)
                                            accuracy = "0.2%";
                                        else if (b == 2)
                                            accuracy = "0.1%";
                                        else if (b == 3)
                                            accuracy = "0.05%";
                                        else if (b == 4)
                                            accuracy = "0.02%";
                                        else if (b == 5)
                                            accuracy = "0.025%";
                                        else if (b > 100 && b <= 255)
                                        {
                                            // The float cast keeps the fraction, and {0:f} prints
                                            // two decimals, so 150 gives '0.50%'.
                                            accuracy = string.Format("{0:f}%", ((float)(b - 100)) / 100);
                                        }
                                        else
                                            accuracy = "----";
                                    }
                                }
                                return true;
                            }
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Sends OZERO with two trailing colons and the default policy. The result depends only on
        /// ResponsedDataIsOK.
        /// </summary>
        public bool Zero()
        {
            AsciiResponse asciiResponse = Dispatcher.Execute(new AsciiCommand(Address, "W:OZERO::", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(asciiResponse))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends the given absolute reference in kPa with four decimals, unlike the five used by
        /// the calibration points, so 101.325 becomes 'W:ABSZ:101.3250:KPA'.
        /// </summary>
        public bool ABSZero(float kPa)
        {
            AsciiResponse asciiResponse = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:ABSZ:{0:F4}:KPA", kPa), IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(asciiResponse))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// For every model except DPS, the new range is written in three gated steps: OSRAN:0, then
        /// OCRAN with lower, upper and the unit alias in upper case, then OSRAN:1. Each step runs
        /// only if the previous one was accepted, so a failure partway leaves the earlier commands
        /// already sent. DPS sends only the OCRAN step.
        /// </summary>
        public bool ReRange(PressureModelCategory model, float lower, float upper, PressureUnit pUnit, out string errorMessage)
        {
            errorMessage = string.Empty;
            AsciiResponse response = null;

            if (model != PressureModelCategory.DPS)
            {
                // If this first step is refused, errorMessage is taken from its reply.
                response = Dispatcher.Execute(new AsciiCommand(Address, "W:OSRAN:0", IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    // lower and upper use default float formatting under the current culture, not
                    // the fixed five-decimal form used elsewhere, so 0 and 700 appear as '0' and
                    // '700'. pUnit is dereferenced for its Alias, so a null unit throws.
                    response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCRAN:{0}:{1}:{2}", lower, upper, pUnit.Alias.ToUpper()), IsProxied)) as AsciiResponse;
                    if (AsciiResponse.ResponsedDataIsOK(response))
                    {
                        response = Dispatcher.Execute(new AsciiCommand(Address, "W:OSRAN:1", IsProxied)) as AsciiResponse;
                        if (AsciiResponse.ResponsedDataIsOK(response))
                        { return true; }
                    }
                }
            }
            else//新增DPS重量程标定方式
            {
                // DPS skips both OSRAN steps and sends the same OCRAN text directly.
                response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:OCRAN:{0}:{1}:{2}", lower, upper, pUnit.Alias.ToUpper()), IsProxied)) as AsciiResponse;

                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
            }
            // errorMessage comes from whichever reply was refused last, or stays empty when no
            // response object came back.
            errorMessage = response != null ? response.Data : string.Empty;
            return false;
        }

        /// <summary>
        /// Reads ODATE and returns the data with trailing spaces and colons trimmed; the date is
        /// not parsed.
        /// </summary>
        public bool GetMFRDate(out string mfrDate)
        {
            mfrDate = string.Empty;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:ODATE::", IsProxied), new AsciiPolicy(500)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                mfrDate = response.Data.TrimEnd(' ', ':');
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads MRMD into a five-slot array preset to NaN. The first field is the primary value,
        /// and the second is returned as unit. Only when at least five fields arrive are fields 1
        /// to 4 parsed into slots 1 to 4, each becoming NaN unless TextConverter.IsNumber accepts
        /// it. With two to four fields, slots 1 to 4 stay NaN and the method still returns true.
        /// </summary>
        public bool ReadPV(out float[] value, out string unit)
        {
            value = new float[5] { float.NaN, float.NaN, float.NaN, float.NaN, float.NaN };
            unit = String.Empty;

            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:MRMD::", IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // No trimming happens before the split, so a trailing colon counts as an extra
                // empty field toward the five-field threshold.
                string[] values = response.Data.Split(':');
                if (values.Length >= 2)
                {
                    // The IsNumber check guards Single.Parse, so a non-numeric reading becomes NaN
                    // instead of raising an exception.
                    if (TextConverter.IsNumber(values[0]))
                        value[0] = Single.Parse(values[0]);
                    else
                        value[0] = float.NaN;
                    unit = values[1];
                    if (values.Length >= 5)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            if (TextConverter.IsNumber(values[i]))
                                value[i] = Single.Parse(values[i]);
                            else
                                value[i] = float.NaN;
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads RTC as two fields after trimming trailing spaces and colons. The first holds eight
        /// digits for year, month and day, and the second holds six for hours, minutes and seconds,
        /// which is the layout SetRTC writes. A short field, a non-digit or an impossible date
        /// throws inside the try, producing false with dateTime left at DateTime.MinValue.
        /// </summary>
        public bool GetRTC(out DateTime dateTime)
        {
            dateTime = DateTime.MinValue;
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:RTC", IsProxied)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                // Fields beyond the second are ignored; only date and time are used.
                string[] values = response.Data.TrimEnd(' ', ':').Split(':');
                if (values.Length >= 2)
                {
                    try
                    {
                        int year = int.Parse(values[0].Trim(' ').Substring(0, 4));
                        int month = int.Parse(values[0].Trim(' ').Substring(4, 2));
                        int day = int.Parse(values[0].Trim(' ').Substring(6, 2));
                        int hours = int.Parse(values[1].Trim(' ').Substring(0, 2));
                        int minutes = int.Parse(values[1].Trim(' ').Substring(2, 2));
                        int seconds = int.Parse(values[1].Trim(' ').Substring(4, 2));

                        dateTime = new DateTime(year, month, day, hours, minutes, seconds);
                        return true;
                    }
                    catch
                    { }
                }
            }
            return false;
        }

        /// <summary>
        /// Formats the clock as yyyyMMdd and HHmmss, the layout GetRTC parses. DateTime.Kind is not
        /// examined, so the value is sent exactly as passed.
        /// </summary>
        public bool SetRTC(DateTime dateTime)
        {
            string date = dateTime.ToString("yyyyMMdd");
            string time = dateTime.ToString("HHmmss");

            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, String.Format("W:RTC:{0}:{1}", date, time), IsProxied)) as AsciiResponse;

            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;
            else return false;
        }

        /// <summary>
        /// Writes DANGP, the command name that GetOverPItems reads, and reports ResponsedDataIsOK.
        /// </summary>
        public bool ClearOverPItems()
        {
            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "W:DANGP", IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponsedDataIsOK(response))
                return true;

            return false;
        }

        /// <summary>
        /// Reads DANGP as comma-separated entries, each holding a pressure value, an eight-digit
        /// date and a six-digit time. Entries with fewer than three parts, or entries that fail to
        /// parse, are skipped silently. A normal reply therefore always returns true, even when the
        /// list ends up empty.
        /// </summary>
        public bool GetOverPItems(out List<OverPItem> items)
        {
            items = new List<OverPItem>();

            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:DANGP", IsProxied), new AsciiPolicy(1500)) as AsciiResponse;
            if (AsciiResponse.ResponseDataIsNormalResponse(response))
            {
                // Leading and trailing spaces and colons are trimmed from the whole reply before
                // it is split on commas.
                var splitVals = response.Data.Trim(' ', ':').Split(',');
                for (int i = 0; i < splitVals.Length; i++)
                {
                    // Each entry is trimmed and then split on single spaces, so its three parts
                    // must be separated by exactly one space each.
                    var args1 = splitVals[i].Trim(' ').Split(' ');
                    if (args1.Length >= 3)
                    {
                        try
                        {
                            float pValue = float.Parse(args1[0]);
                            int ryear = int.Parse(args1[1].Substring(0, 4));
                            int rmth = int.Parse(args1[1].Substring(4, 2));
                            int rday = int.Parse(args1[1].Substring(6, 2));
                            int rhour = int.Parse(args1[2].Substring(0, 2));
                            int rminute = int.Parse(args1[2].Substring(2, 2));
                            int rsecond = int.Parse(args1[2].Substring(4, 2));
                            // The date and time digits follow the same positions GetRTC uses, and
                            // an impossible value throws and drops only this entry.
                            items.Add(new OverPItem(pValue, new DateTime(ryear, rmth, rday, rhour, rminute, rsecond)));
                        }
                        catch
                        { }
                    }
                }

                return true;
            }
            return false;
        }

        //解锁情况
        public bool ReadSELACK(out String str)
        {
            // Returns the raw SELACK data, without trimming or parsing. Unlike the other methods,
            // it returns false without sending when Dispatcher is null.
            str = String.Empty;
            if (Dispatcher != null)
            {
                AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:SELACK", IsProxied)) as AsciiResponse;

                if (!AsciiResponse.IsNullOrNotNormalResponse(response))
                {
                    str = response.Data;
                    return true;
                }
            }
            return false;
        }

        //设置石英工作模式
        public bool SetQuartzSensorWorkMode(PressureType pType)
        {
            // Only Gauge and Absolute are accepted, written as 0 and 1 respectively. Any other
            // PressureType returns false with nothing sent.
            if (pType == PressureType.Gauge || pType == PressureType.Absolute)
            {
                AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, string.Format("W:BMPAG:{0}", pType == PressureType.Absolute ? 1 : 0), IsProxied)) as AsciiResponse;
                if (AsciiResponse.ResponsedDataIsOK(response))
                {
                    return true;
                }
            }

            return false;
        }

        //获取石英工作模式
        public bool GetQuartzSensorWorkMode(out PressureType pType)
        {
            // The -1 cast marks the no-result case. It is replaced only by a reply of exactly '1'
            // (Absolute) or '0' (Gauge) after trimming spaces and colons, which are the values
            // SetQuartzSensorWorkMode writes.
            pType = (PressureType)(-1);

            AsciiResponse response = Dispatcher.Execute(new AsciiCommand(Address, "R:BMPAG", IsProxied)) as AsciiResponse;
            if (!AsciiResponse.IsNullOrNotNormalResponse(response))
            {
                // Spaces and colons are trimmed from both ends, so replies such as ':1:' still
                // match.
                string type = response.Data.Trim(' ', ':');
                if (!String.IsNullOrEmpty(type))
                {
                    if (type.Equals("1"))
                    {
                        pType = PressureType.Absolute;
                        return true;
                    }
                    else if (type.Equals("0"))
                    {
                        pType = PressureType.Gauge;
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
