/*
 * Handles SCPI commands for electric and barometer calibration, trace log files and the
 * backlight-off timeout. Each handler is a private static method that takes a CommandInfo and
 * reads its positional ParamInfo strings. On bad input or a failed device call, a handler queues
 * an error through AddMessageToErrorQueue and returns false. On success it writes any reply text
 * to ScpiListener.Entity's out buffer and returns true. The calibration handlers share one rule: a
 * first parameter equal to factorCalibrationCode selects the Factory role, and anything else keeps
 * the Customer role.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using VALDENOR.Core;
using VALDENOR.Core.Platform.Electric;
using VALDENOR.Core.Platform.BMP;
using VALDENOR.Core.Settings;
using VALDENOR.Core.Power;
using VALDENOR.Module.Pressure;
using SelreFen.Protocols.SCPI;
using SelreFen.OS;
using SelreFen.Application.Core;
using SelreFen.Conversion;
using SelreFen.IO.Log;

namespace VALDENOR.SCPI
{
    /// <summary>
    /// Contains all functions which can be called by SCPI commands
    /// </summary>
    public partial class SCPICommand
    {
        #region Private Constant

        /// <summary>
        /// Compared as an exact string with the first parameter of every calibration command; only
        /// an identical match switches the role to Factory, so formatting differences such as
        /// leading zeros or spaces leave the role at Customer.
        /// </summary>
        private const string factorCalibrationCode = "3721";

        /// <summary>
        /// Anchored pattern requiring the whole input to be four dot-separated groups of one to
        /// three digits, with the alternatives in each group keeping a three-digit group at or
        /// below 255.
        /// </summary>
        private const string IpAddressRegex = @"^(\d|\d\d|[0|1]\d\d|2[0-4]\d|25[0-5])\.(\d|\d\d|[0|1]\d\d|2[0-4]\d|25[0-5])\.(\d|\d\d|[0|1]\d\d|2[0-4]\d|25[0-5])\.(\d|\d\d|[0|1]\d\d|2[0-4]\d|25[0-5])$";

        /// <summary>
        /// File name used for an update package when no other name is given; it carries the same
        /// extension that UpdatePackage_SearchPattern matches.
        /// </summary>
        private const string UpdagePackage_Default_FileName = "VALDENOR.pgcupdate";

        /// <summary>
        /// Wildcard pattern for locating update package files by extension.
        /// </summary>
        private const string UpdatePackage_SearchPattern = "*.pgcupdate";
        #endregion
        #region Private Variable
        /// <summary>
        /// The write screenshot thread will run or not
        /// </summary>
        private static bool bExitRunningThread = false;
        #endregion

        #region Private UIThreadDelegate

        /// <summary>
        /// The m_ wifi connection setting
        /// </summary>
        private static UIThreadDelegate m_UIWiFiConnectionSetting;

        /// <summary>
        /// The set language
        /// </summary>
        private static UIThreadDelegate doSetLanguage;
        
        /// <summary>
        /// The set unit
        /// </summary>
        private static UIThreadDelegate doSetUnit;

        /// <summary>
        /// The fire key
        /// </summary>
        private static UIThreadDelegate doFireKey = null;

        #endregion

        /// <summary>
        /// Configures the electric calibration.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>CALibrate:SENSe ELECtricity { 0|1|2 },{0|1},{0|1|2},"ref1,ref2,ref3","meter1,meter2,meter3", yyyy,mm,dd</remarks>
        private static bool SetEelctricityCalibrationData(CommandInfo commandInfo)
        {
            // Customer is the default role, so a missing or different access code never selects
            // Factory.
            CalibrationRole role = CalibrationRole.Customer;

            // Mode 0 writes multi-point data and mode 1 writes linear data; the value is parsed
            // from the second parameter below.
            byte byCalibrationMode = 0;
            ECalibrationItem measureItem = ECalibrationItem.Electric_mA;

            // Derived only from measureItem: Electric_mA gives ElectricUnit.mA, and every other
            // item gives ElectricUnit.V.
            ElectricUnit unit;
            try
            {
                // The code check sits inside the try, so a missing first parameter is reported as
                // Invalid_Parameters rather than escaping as an exception.
                if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
                {
                    role = CalibrationRole.Factory;
                }
                byCalibrationMode = byte.Parse(commandInfo.ParamInfo[1].Value);
                // The third parameter is cast to ECalibrationItem without a range check, so any
                // byte value is accepted here and only the later unit choice and board calls
                // interpret it.
                measureItem = (ECalibrationItem)(byte.Parse(commandInfo.ParamInfo[2].Value));
                unit = (measureItem == ECalibrationItem.Electric_mA) ? ElectricUnit.mA : ElectricUnit.V;
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }

            List<float> meaPoints = new List<float>();
            // The fourth parameter is the measured-point list. Substring(1, Length - 2) drops the
            // first and last characters, which are the surrounding quotes, so "\"4,12,20\""
            // becomes "4,12,20" and splits into three strings.
            string[] strMeaPoints = commandInfo.ParamInfo[3].Value.Substring(1, commandInfo.ParamInfo[3].Value.Length - 2).Split(new char[] { ',' });

            List<float> refPoints = new List<float>();
            // The fifth parameter is the reference-point list, stripped of its quotes and split
            // the same way as the measured points.
            string[] strRefPoints = commandInfo.ParamInfo[4].Value.Substring(1, commandInfo.ParamInfo[4].Value.Length - 2).Split(new char[] { ','});

            // The two lists are paired by index below, so unequal counts are rejected before any
            // value is parsed.
            if (strMeaPoints.Length != strRefPoints.Length)
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }

            try
            {
                // Both lists are filled in the same loop, so index i in meaPoints always pairs
                // with index i in refPoints; a single unparsable entry rejects the whole command.
                for (int i = 0; i < strMeaPoints.Length; i++)
                {
                    meaPoints.Add(float.Parse(strMeaPoints[i]));
                    refPoints.Add(float.Parse(strRefPoints[i]));
                }
             }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }
            DateTime calibrationDate = new DateTime();
            try
            { 
                int pyear, pmonth, pday;
                // Year, month and day are parsed as floats and then passed through DecimalRound,
                // so a value such as 4.0 is accepted as the integer 4.
                pyear = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[5].Value));
                pmonth = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[6].Value));
                pday = ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[7].Value));

                // The date is joined as year-month-day followed by the current long time string
                // and then parsed; an impossible date such as month 13 or day 32 makes
                // DateTime.Parse throw, which is reported as Data_Out_Of_Range.
                string PCalibrationDate = string.Format("{0}-{1}-{2} {3}", pyear, pmonth, pday, DateTime.Now.ToLongTimeString());
                calibrationDate = DateTime.Parse(PCalibrationDate);
             }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Data_Out_Of_Range, commandInfo);
                return false;
            }

            //Multi-Poing Calibration
            if (byCalibrationMode == 0)
            {
                //Get default standard points
                ElectricCalibrationData defaultData;
                // The default data supplies the expected number of points and each point's allowed
                // range; the mA item uses the mA defaults and any other item uses the 30 V
                // defaults.
                if (measureItem == ECalibrationItem.Electric_mA)
                    defaultData = ElectricBoard.Get_mADefaultCalibrationData();
                else
                    defaultData = ElectricBoard.Get_30VDefaultCalibrationData();

                // Multi-point calibration needs exactly as many measured points as the default
                // data has standard points; any other count is rejected without writing.
                if (meaPoints.Count == defaultData.StandardPoints.Count)
                {
                    //Check the range of measured points
                    for (int i = 0; i < meaPoints.Count; i++)
                    {
                        // Each measured point is checked against the limits of the standard point
                        // at the same index, so the order of the values in the list matters.
                        if (meaPoints[i] > defaultData.StandardPoints[i].UpperLimit ||
                            meaPoints[i] < defaultData.StandardPoints[i].LowerLimit)
                        {
                            AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                            return false;
                        }
                    }

                    // Each standard point is built from one measured value passed three times, so
                    // the stored standard value equals the measured value.
                    List<EStandardPoint> stdPoints = new List<EStandardPoint>();
                    foreach (float standardvalue in meaPoints)
                    {
                        stdPoints.Add(new EStandardPoint(measureItem, standardvalue, standardvalue, standardvalue));
                    }

                    // The reference points go in as the second list, and unit.Id records whether
                    // the data is in mA or V.
                    ElectricCalibrationData data = new ElectricCalibrationData(stdPoints, refPoints, unit.Id, calibrationDate);
                    // Only the multi-point write takes the role, so Factory and Customer
                    // multi-point data are written separately.
                    ElectricBoard.WriteMultiCalibrationData(role, measureItem, data);
                }
                else
                {
                    AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                    return false;
                }
            }
            //Offset & Sensitivity calibration
            else if (byCalibrationMode == 1)
            {
                // Unlike mode 0, linear mode does no count or range check against default data
                // before it builds the points.
                List<EStandardPoint> stdPoints = new List<EStandardPoint>();
                foreach (float standardvalue in meaPoints)
                {
                    stdPoints.Add(new EStandardPoint(measureItem, standardvalue, standardvalue, standardvalue));
                }
                ElectricCalibrationData data = new ElectricCalibrationData(stdPoints, refPoints, unit.Id, calibrationDate);
                // The linear write takes no role argument, so this path stores the same data
                // whatever access code was given.
                ElectricBoard.WriteLinearCalibrationData(measureItem, data);
            }

            return true;
        }


        /// <summary>
        /// Queries the electric calibration data.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>CALibrate:SENSe ELECtricity? { 0|1|2 },{0|1},{0|1|2}</remarks>
        private static bool QueryEelctricityCalibrationData(CommandInfo commandInfo)
        {         
            // Stays empty until a mode branch sets it; every accepted mode sets it either to the
            // formatted data or to "No Data!".
            string strResult = "";
            CalibrationRole role = CalibrationRole.Customer;

            byte byCalibrationMode = 0;
            ECalibrationItem measureItem = ECalibrationItem.Electric_mA;

            try
            {
                // The role affects only the multi-point read below; the offset and linear reads
                // take no role.
                if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
                {
                    role = CalibrationRole.Factory;
                }
                byCalibrationMode = byte.Parse(commandInfo.ParamInfo[1].Value);
                measureItem = (ECalibrationItem)(byte.Parse(commandInfo.ParamInfo[2].Value));
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }

            string strStdVal = string.Empty;
            string strMeaVal = string.Empty;
            try
            {
                // Mode 0 reads multi-point data, mode 1 reads offset data, mode 2 reads linear
                // data, and any other value is rejected as Invalid_Parameters.
                if (byCalibrationMode == 0)
                {            
                    ElectricCalibrationData data = ElectricBoard.GetMultiCalibrationData(role, measureItem);
                    // A null result is answered with the text "No Data!" and still counts as
                    // success.
                    if (data == null)
                    {
                        strResult = "No Data!";
                    }
                    else
                    {

                        // Every value gets a trailing comma, so all standard values come first,
                        // then all measured values, then the date. For example, standard points 4
                        // and 20 measured as 4.01 and 19.98 give "4,20,4.01,19.98," followed by
                        // year,month,day.
                        for (int i = 0; i < data.StandardPoints.Count; i++)
                        {
                            strStdVal += data.StandardPoints[i].StandardValue.ToString() + ",";
                            // MeasurePoints is indexed with the StandardPoints count, which relies
                            // on both lists having the same length.
                            strMeaVal += data.MeasurePoints[i].ToString() + ",";
                        }

                        DateTime CalibrationDate = data.CalibrationDate;
                        // Only the date part of CalibrationDate is reported; the time stored with
                        // it when the data was written is not part of the reply.
                        strResult = string.Format("{0}{1}{2},{3},{4}", strStdVal, strMeaVal, CalibrationDate.Date.Year,CalibrationDate.Date.Month,CalibrationDate.Date.Day);
                    }
                }
                else if (byCalibrationMode == 1)
                {
                    ElectricCalibrationData data = ElectricBoard.GetOffsetCalibrationData(measureItem);

                    if (data == null)
                        strResult = "No Data!";
                    else
                    {
                        DateTime CalibrationDate = data.CalibrationDate;
                         // The offset reply holds only the first standard value and the date, with
                         // no measured values.
                         strResult = string.Format("{0},{1},{2},{3}", data.StandardPoints[0].StandardValue.ToString(),CalibrationDate.Date.Year,CalibrationDate.Date.Month,CalibrationDate.Date.Day);
                    }
                }
                else if (byCalibrationMode == 2)
                {
                    ElectricCalibrationData data = ElectricBoard.GetLinearCalibrationData(measureItem);

                    if (data == null)
                        strResult = "No Data!";
                    else
                    {
                        // Same layout as the multi-point reply: all standard values, then all
                        // measured values, each followed by a comma, then the date.
                        for (int i = 0; i < data.StandardPoints.Count; i++)
                        {
                            strStdVal += data.StandardPoints[i].StandardValue.ToString() + ",";
                            strMeaVal += data.MeasurePoints[i].ToString() + ",";
                        }

                        DateTime CalibrationDate = data.CalibrationDate;

                        strResult = string.Format("{0}{1}{2},{3},{4}", strStdVal, strMeaVal, CalibrationDate.Date.Year, CalibrationDate.Date.Month, CalibrationDate.Date.Day);
                    }
                }
                else
                {
                    AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                    return false;
                }

            }
            catch
            {
                // Any exception from the board reads or from indexing the point lists is reported
                // as Execution_Error rather than as a parameter error.
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }

            // The reply is written only after a branch has filled strResult and nothing has
            // thrown.
            ScpiListener.Entity.WriteToOutBuffer(strResult);
            return true;
        }

        /// <summary>
        /// Resets the electric calibration.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>CALibrate:SENSe ELECtricity:CLEAr { 0|1|2 },{0|1},{0|1}</remarks>
        private static bool ResetEelctricityCalibration(CommandInfo commandInfo)
        {
            CalibrationRole role = CalibrationRole.Customer;

            byte byCalibrationMode = 0;
            // The third parameter is compared with ECalibrationItem.mA below; the clear calls are
            // made with the Electric_mA and Electric_V items instead.
            ECalibrationItem clearType = ECalibrationItem.mA;

            try
            {  
                if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
                {
                    role = CalibrationRole.Factory;
                }
                byCalibrationMode = byte.Parse(commandInfo.ParamInfo[1].Value);
                // The parsed byte is cast without a range check; any value other than
                // ECalibrationItem.mA falls through to the voltage branches.
                clearType = (ECalibrationItem)byte.Parse(commandInfo.ParamInfo[2].Value);
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }

            if (byCalibrationMode == 0)
            {
                // Any clear type that is not mA clears the voltage data.
                if (clearType == ECalibrationItem.mA)
                {
                    // Only the multi-point clear takes the role, so Factory and Customer
                    // multi-point data are cleared separately.
                    ElectricBoard.ClearMultiCalibrationData(role, ECalibrationItem.Electric_mA);
                }
                else
                {
                    ElectricBoard.ClearMultiCalibrationData(role, ECalibrationItem.Electric_V);
                }
            }
            else if (byCalibrationMode == 1)
            {
                if (clearType == ECalibrationItem.mA)
                {
                    // The linear clear takes no role, so this path clears the same data whatever
                    // access code was given.
                    ElectricBoard.ClearLinearCalibrationData(ECalibrationItem.Electric_mA);
                }
                else
                {
                    ElectricBoard.ClearLinearCalibrationData(ECalibrationItem.Electric_V);
                }
            }
            else
            {
                // Only modes 0 and 1 are accepted here; any other mode clears nothing and reports
                // Invalid_Parameters.
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Queries the barometer calibration.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>CALibrate:SENSe BAROMeter? { 0|1|2 },{0|1|2|3}</remarks>
        private static bool QueryBarometerCalibration(CommandInfo commandInfo)
        {
            // The out parameter of the point reads in cases 0 and 1; it is tested for null before
            // IsNoData is read.
            BMPCalibrationPointData SP_Parm = default(BMPCalibrationPointData);
            // Stays "No Data!" unless a read succeeds and the record's Flag equals 0x3c, so an
            // empty or unflagged record is still answered with success.
            string strResult = "No Data!";
            CalibrationRole role = CalibrationRole.Customer;
            int pyear = 0;
            int pmonth = 0;
            int pday = 0;
            // Starts true and is combined with &= and each read's return value, so a failed read
            // keeps the formatted output from being produced.
            bool bResult = true;
            byte BType;
            bool bError = false;


            // Unlike the electric handlers, this check is outside any try block.
            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                role = CalibrationRole.Factory;
            }
            try
            { BType = byte.Parse(commandInfo.ParamInfo[1].Value); }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }
            BMPCalibrationProducePointData Pro_parm = default(BMPCalibrationProducePointData);
            try
            {
                // 0 reads two-point data, 1 reads single-point data, 2 reads the produce data, and
                // any other type is rejected as Invalid_Parameters.
                switch (BType)
                {
                    case 0:
                        // The date is read from SP_Parm right after the read, whatever the read
                        // returned; it is only used if the flag check passes.
                        bResult &= BMP388.ReadMultiPointCalibrationData(role, out SP_Parm);
                        BMP388.ReadCalibrationDate(SP_Parm, out pyear, out pmonth, out pday);
                        // On success the reply is ref1,meas1,ref2,meas2,year,month,day, with each
                        // value formatted to BPM.Entity.Decimals decimal places.
                        if (bResult && SP_Parm.Flag == 0x3c)
                        {
                            strResult = string.Format("{0},{1},{2},{3},{4},{5},{6}", TextConverter.Format(SP_Parm.RefValues[0], BPM.Entity.Decimals, false), TextConverter.Format(SP_Parm.MeaValues[0], BPM.Entity.Decimals, false)
                            , TextConverter.Format(SP_Parm.RefValues[1], BPM.Entity.Decimals, false), TextConverter.Format(SP_Parm.MeaValues[1], BPM.Entity.Decimals, false), pyear,pmonth, pday);
                        }
                        else if (SP_Parm != null)
                            if (SP_Parm.IsNoData)
                                bError = false;
                        break;
                    case 1:
                        // The single-point read uses the same record type and date read as case 0
                        // but reports only the first pair.
                        bResult &= BMP388.ReadSinglePointCalibrationData(role, out SP_Parm);
                        BMP388.ReadCalibrationDate(SP_Parm, out pyear, out pmonth, out pday);
                        // On success the reply is ref,meas,year,month,day.
                        if (bResult && SP_Parm.Flag == 0x3c)
                        {
                            strResult = string.Format("{0},{1},{2},{3},{4}", TextConverter.Format(SP_Parm.RefValues[0], BPM.Entity.Decimals, false), TextConverter.Format(SP_Parm.MeaValues[0], BPM.Entity.Decimals, false), pyear, pmonth, pday);
                        }
                        else if (SP_Parm != null)
                            if (SP_Parm.IsNoData)
                                bError = false;
                        break;
                    case 2:
                        // The produce read takes no role, so this type gives the same answer
                        // whatever access code was given.
                        bResult &= BMP388.ReadProduceCalibrationData(out Pro_parm);
                        // On success the reply holds three ref/meas pairs followed by pyear,
                        // pmonth and pday.
                        if (bResult && Pro_parm.Flag == 0x3c)
                        {
                            strResult = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", TextConverter.Format(Pro_parm.RefValues[0], BPM.Entity.Decimals, false), TextConverter.Format(Pro_parm.MeaValues[0], BPM.Entity.Decimals, false)
                            , TextConverter.Format(Pro_parm.RefValues[1], BPM.Entity.Decimals, false), TextConverter.Format(Pro_parm.MeaValues[1], BPM.Entity.Decimals, false), TextConverter.Format(Pro_parm.RefValues[2], BPM.Entity.Decimals, false), TextConverter.Format(Pro_parm.MeaValues[2], BPM.Entity.Decimals, false), pyear, pmonth, pday);
                        }
                        else if (Pro_parm != null)
                            if (Pro_parm.IsNoData)
                                bError = false;
                        break;
                    default:
                        AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                        return false;
                }

                // Checked after the switch so one error path covers all three read types.
                if (bError)
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                    return false;
                }
                // Written inside the try, so an exception from formatting or reading prevents any
                // partial reply.
                ScpiListener.Entity.WriteToOutBuffer(strResult);
            }
            catch
            {
                // Any exception from the device reads or from indexing RefValues or MeaValues ends
                // up here as Execution_Error.
                AddMessageToErrorQueue(ExecutionError.Execution_Error, commandInfo);
                return false;
            }
            return true;
        }


        /// <summary>
        /// Configures the barometer calibration.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>CALibrate:SENSe BAROMeter { 0|1|2 },{0|1|2},"ref1,ref2,ref3","meter1,meter2,meter3", yyyy,mm,dd</remarks>
        private static bool SetBarometerCalibration(CommandInfo commandInfo)
        {
            CalibrationRole role = CalibrationRole.Customer;

            // The role check is outside any try block, as in the barometer query.
            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                role = CalibrationRole.Factory;
            }

            byte byCalibrationMode;
            try
            {
                byCalibrationMode = byte.Parse(commandInfo.ParamInfo[1].Value);
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }
            
            List<float> RefPoints = new List<float>();
            // The third parameter is the reference list. Its quotes are stripped with Substring(1,
            // Length - 2) and the rest is split on commas, so "\"101.3,95.0\"" becomes two
            // strings.
            string[] strRefPoints = commandInfo.ParamInfo[2].Value.Substring(1, commandInfo.ParamInfo[2].Value.Length - 2).Split(new char[] { ',' });

            List<float> MeaPoints = new List<float>();
            // The fourth parameter is the measured list, stripped and split the same way.
            string[] strMeaPoints = commandInfo.ParamInfo[3].Value.Substring(1, commandInfo.ParamInfo[3].Value.Length - 2).Split(new char[] { ',' });

            try
            {
                foreach (string value in strRefPoints)
                {
                    RefPoints.Add(float.Parse(value));
                }
                foreach (string value in strMeaPoints)
                {
                    MeaPoints.Add(float.Parse(value));
                }

                // Throwing here sends a count mismatch to the same catch as a parse failure, so
                // both are reported as Invalid_Parameters.
                if (RefPoints.Count != MeaPoints.Count)
                    throw new Exception();
            }
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }

            // Parameters five to seven are parsed as plain integers with int.Parse, unlike the
            // electric handler's float parsing, and this happens outside any try block.
            DateTimeEx calibrationDate = new DateTimeEx(int.Parse(commandInfo.ParamInfo[4].Value),
                int.Parse(commandInfo.ParamInfo[5].Value), int.Parse(commandInfo.ParamInfo[6].Value));

            // The point count required depends on the mode; a wrong count in mode 0 or 1 leaves
            // the switch through break and reaches the Invalid_Parameters report at the end.
            switch (byCalibrationMode)
            {
                case 0:
                    // Two-point calibration needs exactly two ref/meas pairs.
                    if (RefPoints.Count == 2)
                    {
                        // The first constructor argument is true only for the Customer role; the
                        // date is converted from DateTimeEx with an explicit cast.
                        BMPCalibrationPointData point_data = new BMPCalibrationPointData
                            (role == CalibrationRole.Customer, RefPoints[0], MeaPoints[0], 
                            RefPoints[1], MeaPoints[1], (DateTime)calibrationDate);
                        if (BMP388.WriteMultiPointCalibrationData(role, point_data))
                        {
                            // BMP388.InitialCalibrationData is called after every successful write
                            // in this method, and also after a successful clear in
                            // ResetBarometerCalibration.
                            BMP388.InitialCalibrationData();
                            return true;
                        }
                        else
                        {
                            AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                            return false;
                        }
                    }
                    break;
                case 1:
                    // Single-point calibration needs exactly one ref/meas pair.
                    if (RefPoints.Count == 1)
                    {
                        BMPCalibrationPointData point_data = new BMPCalibrationPointData(role == CalibrationRole.Customer, 
                            RefPoints[0], MeaPoints[0], (DateTime)calibrationDate);
                        if (BMP388.WriteSinglePointCalibrationData(role, point_data))
                        {
                            BMP388.InitialCalibrationData();
                            return true;
                        }
                        else
                        {
                            AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                            return false;
                        }
                    }
                    break;
                case 2:
                    // Produce calibration is refused for the Customer role, so it can only be
                    // written with the factory access code.
                    if (role == CalibrationRole.Customer)
                    {
                        AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                        return false;
                    }
                    BMPCalibrationProducePointData Pro_parm;
                    // One or two pairs use the shorter constructors; any other count goes to the
                    // three-pair constructor, which reads only indexes 0 to 2.
                    if (RefPoints.Count == 1)
                        Pro_parm = new BMPCalibrationProducePointData(RefPoints[0], MeaPoints[0]);
                    else if (RefPoints.Count == 2)
                        Pro_parm = new BMPCalibrationProducePointData(RefPoints[0], MeaPoints[0], RefPoints[1], MeaPoints[1]);
                    else
                        Pro_parm = new BMPCalibrationProducePointData(RefPoints[0], MeaPoints[0], RefPoints[1], MeaPoints[1]
                            , RefPoints[2], MeaPoints[2]);
                    // The produce write takes no role; the role only decides above whether this
                    // case may run.
                    if (BMP388.WriteProduceCalibrationData(Pro_parm))
                    {
                        BMP388.InitialCalibrationData();
                        return true;
                    }
                    else
                    {
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                default:
                    AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                    return false;
            }

            // Reached only when mode 0 or 1 gets the wrong number of points and breaks out of the
            // switch.
            AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
            return false;
        }


        /// <summary>
        /// Resets the barometer calibration.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>CALibrate:SENSe BAROMeter:CLEAr { 0|1|2 },{0|1}</remarks>
        private static bool ResetBarometerCalibration(CommandInfo commandInfo)
        {
            CalibrationRole role = CalibrationRole.Customer;
            byte BType;
            // Despite its name, this holds the clear call's success result: true means the clear
            // worked and leads to the reinitialisation below.
            bool AnError = false;

            if (commandInfo.ParamInfo[0].Value == factorCalibrationCode)
            {
                role = CalibrationRole.Factory;
            }

            try
            {BType = byte.Parse(commandInfo.ParamInfo[1].Value);}
            catch
            {
                AddMessageToErrorQueue(CommandError.Invalid_Parameters, commandInfo);
                return false;
            }

            // Type 0 clears two-point data for the chosen role; type 1 clears single-point data,
            // whose clear call takes no role.
            if (BType == 0) AnError = BMP388.ClearMultiPointCalibrationData(role);
            else if (BType == 1) AnError = BMP388.ClearSinglePointCalibrationData();
            else
            {
                // An unknown clear type is reported as Execution_Error, not as Invalid_Parameters
                // as in the other handlers.
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            // A false result from the clear call is reported as Execution_Error and skips the
            // reinitialisation.
            if (!AnError)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            else
            {
                BMP388.InitialCalibrationData();
                return true;
            }
        }

        /// <summary>
        /// Queries the trace catalog.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>MMEMory:METadata? CATalog</remarks>
        private static bool QueryTraceCatalog(CommandInfo commandInfo)
        {
            // Trace logs are kept in the Log folder under FilePath.UserData, the same folder that
            // QueryTraceData reads from.
            string logDict = String.Format(@"{0}\Log", FilePath.UserData);
            // Only files with the .txt extension are listed.
            FileInfo[] fileInfos = SearchFiles("*.txt",logDict);
            StringBuilder stringBuilder = new StringBuilder();
            if (fileInfos != null)
            {
                // Every name is followed by a semicolon, so two files give "log.txt;log2.txt;",
                // and an empty array gives an empty reply that still counts as success.
                foreach (FileInfo fileInfo in fileInfos)
                {
                    stringBuilder.Append(fileInfo.Name);
                    stringBuilder.Append(";");
                }
                ScpiListener.Entity.WriteToOutBuffer(stringBuilder.ToString());
                return true;
            }
            else
            {
                // A null result from SearchFiles is reported as File_Name_Not_Found.
                AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
                return false;
            }
        }


        /// <summary>
        /// Queries the trace data. 
        /// QueryTraceData step numeric suffix, all the trace files will named with log[n].txt    [n>=2]
        /// The log.txt, the current trace file, numeric suffix = 1;
        /// log2.txt, the previous trace file, numeric suffix = 2;
        /// log3.txt, the previous 2 trace file, numeric suffix = 3;
        /// logn.txt, the previous n-1 trace file, numeric suffix = n;
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>MMEMory:METadata? LOG{n}.TXT</remarks>
        private static bool QueryTraceData(CommandInfo commandInfo)
        {
            string fileName = "";
            // Suffix 1 maps to log.txt. Any other suffix n maps to log{n-1}.txt, so suffix 3 reads
            // log2.txt and suffix 2 reads log1.txt.
            if (commandInfo.NumericSuffix[0] == 1)
            {
                fileName = String.Format(@"{0}\Log\log.txt", FilePath.UserData);
            }
            else
            {
                fileName = String.Format(@"{0}\Log\log{1}.txt", FilePath.UserData,commandInfo.NumericSuffix[0]-1);
            }

            // A missing file is reported as File_Name_Not_Found, and logging is not touched on
            // that path.
            if (File.Exists(fileName))
            {
                // Logging is stopped while the file is read, so the reader does not see a file
                // that is being written at the same time.
                LogHelper.Stop();
                StreamReader sr = new StreamReader(fileName);
                string content =  sr.ReadToEnd();
                // The whole file is read into one string and written as a single reply, so reply
                // size grows with the log file.
                ScpiListener.Entity.WriteToOutBuffer(content);
                sr.Close();
                // Logging is started again after the read even if it was stopped before the
                // command ran.
                LogHelper.Start();
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_Name_Not_Found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Traces the control start.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>TRACe:CONTRoltrace START
        /// Tips ,StopTrace and ReadTracceData should stop log, otherwise the file may corrupt.
        ///  </remarks>
        private static bool StartTrace(CommandInfo commandInfo)
        { 
            // Starts logging through LogHelper and always reports success; QueryTraceState reports
            // this state back through LogHelper.Run.
            LogHelper.Start();
            return true;
        }


        /// <summary>
        /// Traces the control stop.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>TRACE:CONTRoltrace STOP</remarks>
        private static bool StopTrace(CommandInfo commandInfo)
        {
            // Stops logging and always reports success; QueryTraceData also stops and restarts
            // logging around each file read.
            LogHelper.Stop();
            return true;        
        }

        /// <summary>
        /// Queries the trace state.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>TRACe:CONT? TEST</remarks>
        private static bool QueryTraceState(CommandInfo commandInfo)
        {
            // Reads LogHelper.Run at the moment of the query and answers with one of two fixed
            // words, RUNNING or STOPPED.
            if (LogHelper.Run)
            {
                ScpiListener.Entity.WriteToOutBuffer("RUNNING");
            }
            else
            {
                ScpiListener.Entity.WriteToOutBuffer("STOPPED");
            }
            return true;
        }

        /// <summary>
        /// Queries the backlight off time.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>SYSTem:BACKlight:OFF:TIMeout?</remarks>
        private static bool QueryBacklightOffTime(CommandInfo commandInfo)
        {
            // One display label is built per configured timeout option, in the same order as
            // BacklightOffTimeoutOptions, so an index into this array matches the stored option
            // index.
            string[] lstTimeOut = new string[SystemSettings.BacklightOffTimeoutOptions.Length];

            for (int t = 0; t < SystemSettings.BacklightOffTimeoutOptions.Length; t++)
            {
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.INFINITE;
                SystemSettings.ParseTimeout(SystemSettings.BacklightOffTimeoutOptions[t], out value, out unit);

                // An infinite option is shown as the localized "Never". Other options are shown as
                // the number, a space and the localized text looked up by the unit's enum name, so
                // a value of 5 gives "5 " followed by that text.
                if (unit == TimeOutUnit.INFINITE)
                    lstTimeOut[t] = Resources.StringsManager.GetString("Never");
                else
                    lstTimeOut[t] = string.Format("{0} {1}", value, Resources.StringsManager.GetString(unit.ToString()));
            }
            // AutoBacklightOffOption is used directly as an index into the labels, so it must lie
            // within the option list.
            string str = lstTimeOut[SystemSettings.AutoBacklightOffOption];
            ScpiListener.Entity.WriteToOutBuffer(str);

            return true;
        }

        /// <summary>
        /// Queries the backlight off time list.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>SYSTem:BACKlight:OFF:TIMeout:LIST?</remarks>
        private static bool QueryBacklightOffTimeList(CommandInfo commandInfo)
        {
            // Built the same way as in QueryBacklightOffTime, so the position of a label in this
            // list is the index that SetBacklightOffTime accepts.
            string[] lstTimeOut = new string[SystemSettings.BacklightOffTimeoutOptions.Length];

            for (int t = 0; t < SystemSettings.BacklightOffTimeoutOptions.Length; t++)
            {
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.INFINITE;
                SystemSettings.ParseTimeout(SystemSettings.BacklightOffTimeoutOptions[t], out value, out unit);

                if (unit == TimeOutUnit.INFINITE)
                    lstTimeOut[t] = Resources.StringsManager.GetString("Never");
                else
                    lstTimeOut[t] = string.Format("{0} {1}", value, Resources.StringsManager.GetString(unit.ToString()));
            }

            // The labels are joined with commas and no trailing separator, so with three options
            // the reply has exactly two commas.
            string strBacklightOffTimeOutOption = string.Join(",", lstTimeOut);
            ScpiListener.Entity.WriteToOutBuffer(strBacklightOffTimeOutOption);

            return true;
        }


        /// <summary>
        /// Sets the backlight off time.
        /// </summary>
        /// <param name="commandInfo">The command information.</param>
        /// <returns>The boolean result for execute this command</returns>
        /// <remarks>SYSTem:BACKlight:OFF:TIMeout {Value}</remarks>
        private static bool SetBacklightOffTime(CommandInfo commandInfo)
        {
            // Sized to the number of timeout options, and its Length sets the valid index range
            // checked below.
            string[] lstTimeOut = new string[SystemSettings.BacklightOffTimeoutOptions.Length];
            int iAutoBacklightOffOption = 0;
            try
            {
                // The value is an index into the option list, not a time; non-numeric input is
                // reported as Parameter_Error.
                iAutoBacklightOffOption = int.Parse(commandInfo.ParamInfo[0].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            // Only indexes from 0 to the option count minus one are accepted, so with four options
            // the values 0 to 3 pass and 4 or -1 are rejected.
            if (iAutoBacklightOffOption < 0 || iAutoBacklightOffOption >= lstTimeOut.Length)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_Error, commandInfo);
                return false;
            }

            for (int t = 0; t < SystemSettings.BacklightOffTimeoutOptions.Length; t++)
            {
                int value = -1;
                TimeOutUnit unit = TimeOutUnit.INFINITE;
                SystemSettings.ParseTimeout(SystemSettings.BacklightOffTimeoutOptions[t], out value, out unit);

                if (unit == TimeOutUnit.INFINITE)
                    lstTimeOut[t] = Resources.StringsManager.GetString("Never");
                else
                    lstTimeOut[t] = string.Format("{0} {1}", value, Resources.StringsManager.GetString(unit.ToString()));
            }

            // The option is stored before the standby timeout is reset, so the reset is done after
            // the new setting is in place.
            SystemSettings.AutoBacklightOffOption = iAutoBacklightOffOption;
            // Resets the standby timeout after the option changes, passing false.
            PowerManager.ResetStandByTimeout(false);

            return true;
        }
    }
}
