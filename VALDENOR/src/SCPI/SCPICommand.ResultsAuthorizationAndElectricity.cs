/*
 * Serves SCPI queries and settings for stored result files, diagnostic authorization dates, live
 * and device data, and the electric measurement channel. Each handler reads positional values from
 * commandInfo.ParamInfo and answers through ScpiListener.Entity.WriteToOutBuffer. On most failures
 * it queues an error with AddMessageToErrorQueue and returns false. Result files are fetched in
 * two steps: a size query, then offset/length reads returned as base64 with a CRC. Both steps
 * resolve the name inside a fixed folder checked by IsFileInFolder. Authorization handlers edit
 * the date slots of AuthorizationExpirationManager.Entity, and electric handlers act on
 * Electricity.Entity only while VALDENORHost.ElectricEnable is set.
 */
namespace VALDENOR.SCPI
{
    #region 引用命名空间

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SelreFen.Protocols.SCPI;
    using SelreFen.Application.Core;
    using VALDENOR.Module.Electricity;
    using VALDENOR.Module.Electricity.Channels;
    using VALDENOR.Module.Channels;
    using VALDENOR.UI.Base;
    using VALDENOR.UI.QuickTest;
    using VALDENOR.Module.Base;
    using System.IO;
    using VALDENOR.Core;
    using VALDENOR.Core.Settings;
    using VALDENOR.Documenting.DataAccess;
    using VALDENOR.Documenting.QuickTest;
    using VALDENOR.UI.QuickTest.Results;
    using VALDENOR.CloudClient.LinkToServer;
    using VALDENOR.CloudClient.MqttR.Serialization;
    using VALDENOR.BGM111;
    using VALDENOR.Module.Common;
    using VALDENOR.Marketing.Authoriaztion;

    #endregion 引用命名空间

    /// <summary>
    /// 使用SCPI协议控制和查询PGC设备
    /// </summary>
    public partial class SCPICommand
    {
        /// <summary>
        /// 获取结果文件的大小，目前支持的文件有三种 录像、历史趋势、快速测试结果
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetResultFileLength(CommandInfo commandInfo)
        {
            string fileName = string.Empty;
            string folder = string.Empty;
            // The mode in parameter 0 is matched on its first four upper-cased letters, so
            // SNAPSHOT becomes SNAP and QUICKTEST becomes QUIC. A value of three letters or fewer
            // is kept whole and can only reach the default branch.
            string modeString = commandInfo.ParamInfo[0].Value.ToUpper();
            if (modeString.Length > 3)
                modeString = modeString.Substring(0, 4);
            switch (modeString)
            {
                // Snapshots are PNG files named by parameter 2, directly in the snapshot folder;
                // parameter 1 is not consulted for this mode.
                case "SNAP":
                    folder = FilePath.Snapshots;
                    fileName = string.Format("{0}\\{1}.png", FilePath.Snapshots, commandInfo.ParamInfo[2].Value);
                    break;
                // For LEAK, DATA and PSVT, parameter 1 equal to DATA in any case selects the CSV
                // under the Data subfolder, and any other value selects the PNG under Image; e.g.
                // LEAK,IMAGE,run7 gives <LeakTest>\Image\run7.png.
                case "LEAK":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        // folder is kept separate from fileName so IsFileInFolder can confirm that
                        // the name taken from parameter 2 still resolves inside this subfolder.
                        folder = FilePath.LeakTest + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.LeakTest, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.LeakTest + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.LeakTest, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                case "DATA":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        folder = FilePath.DataLogger + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.DataLogger + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                case "PSVT":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        folder = FilePath.SafetyValveTest + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.SafetyValveTest, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.SafetyValveTest + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.SafetyValveTest, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                // The quick-test CSV is built on demand. The cache is cleared, the result whose
                // Guid is parameter 2 is loaded and rewritten as CSV, and the reported size is
                // that of the freshly written file in CsvTempDirectory. GetResultFileData's QUIC
                // branch only reads that CSV, so this query is what prepares it.
                case "QUIC":
                    TestExportHelper.DeleteCacheCsv();
                    QuickTestResult quicktestResult =
                        (QuickTestResult)QuickTestResultTableManager.Load(new Guid(commandInfo.ParamInfo[2].Value));
                    TestExportHelper.SaveToCacheCSVFile(quicktestResult);
                    folder = FilePath.CsvTempDirectory;
                    fileName = string.Format(@"{0}\{1}.csv",
                        FilePath.CsvTempDirectory, commandInfo.ParamInfo[2].Value);
                    break;
                // Unknown modes return false without queuing an error, unlike a missing file. This
                // includes HIGH, which has no branch in this method.
                default:
                    return false;
            }
            // Rejects a parameter 2 that resolves outside the chosen folder, for example one
            // containing ..\, before the size is read, reporting it as File_Not_Found.
            if (!IsFileInFolder(folder, fileName))
            {
                AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                return false;
            }
            string file = fileName;
            if (!string.IsNullOrEmpty(file))
            {
                // Second check against the disk itself, because the containment test above only
                // compares path strings.
                if (!File.Exists(file))
                {
                    AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                    return false;
                }
            }
            FileInfo fileInfo = new FileInfo(file);
            // The size is narrowed to int and written as plain decimal text, e.g. a 2048-byte file
            // answers 2048.
            int fileLen = (int)fileInfo.Length;
            ScpiListener.Entity.WriteToOutBuffer(fileLen.ToString());
            return true;
        }

        /// <summary>
        /// 获取结果文件的数据，目前支持的文件有三种 录像、历史趋势、快速测试结果 ，返回bash64编码以及crc16校验
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetResultFileData(CommandInfo commandInfo)
        {
            string fileName = string.Empty;
            string folder = string.Empty;
            // Mode parsing and path building follow GetResultFileLength, with the same four-letter
            // truncation and parameter 1 choosing the Data CSV or the Image PNG.
            string modeString = commandInfo.ParamInfo[0].Value.ToUpper();
            if (modeString.Length > 3)
                modeString = modeString.Substring(0, 4);
            switch (modeString)
            {
                case "SNAP":
                    folder = FilePath.Snapshots;
                    fileName = string.Format("{0}\\{1}.png", FilePath.Snapshots, commandInfo.ParamInfo[2].Value);
                    break;
                case "LEAK":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        folder = FilePath.LeakTest + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.LeakTest, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.LeakTest + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.LeakTest, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                case "DATA":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        folder = FilePath.DataLogger + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.DataLogger + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.DataLogger, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                case "PSVT":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        folder = FilePath.SafetyValveTest + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.SafetyValveTest, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.SafetyValveTest + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.SafetyValveTest, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                // HIGH selects files under FilePath.HighSpeedRecorder; it is accepted here
                // although GetResultFileLength returns false for it.
                case "HIGH":
                    if (commandInfo.ParamInfo[1].Value.ToUpper() == "DATA")
                    {
                        folder = FilePath.HighSpeedRecorder + "\\Data";
                        fileName = string.Format(@"{0}\Data\{1}.csv",
                            FilePath.HighSpeedRecorder, commandInfo.ParamInfo[2].Value);
                    }
                    else
                    {
                        folder = FilePath.HighSpeedRecorder + "\\Image";
                        fileName = string.Format("{0}\\Image\\{1}.png", FilePath.HighSpeedRecorder, commandInfo.ParamInfo[2].Value);
                    }
                    break;
                // No CSV is generated here. The file must already exist in CsvTempDirectory, as
                // written by GetResultFileLength's QUIC branch, or the checks below report
                // File_Not_Found.
                case "QUIC":
                    folder = FilePath.CsvTempDirectory;
                    fileName = string.Format(@"{0}\{1}.csv",
                        FilePath.CsvTempDirectory, commandInfo.ParamInfo[2].Value);
                    break;
                default:
                    return false;
            }

            // Same containment rule as the size query, so a chunk can only be read from a file
            // that resolves inside folder.
            if (!IsFileInFolder(folder, fileName))
            {
                AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                return false;
            }

            string file = fileName;
            // Parameters 3 and 4 are the byte offset and byte count of the chunk; either one
            // failing to parse as an integer is reported as File_Not_Found.
            int postion = 0;
            int size = 0;
            try
            {
                postion = int.Parse(commandInfo.ParamInfo[3].Value);
                size = int.Parse(commandInfo.ParamInfo[4].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                return false;
            }

            if (!string.IsNullOrEmpty(file))
            {
                if (File.Exists(file))
                {
                    try
                    {
                        FileStream fileStream = new FileStream(file, FileMode.Open);

                        // FileStream allows seeking beyond the end of the file; the read that
                        // follows then returns no bytes.
                        fileStream.Seek(postion, SeekOrigin.Begin);

                        // Create a BinaryReader on the file stream.
                        BinaryReader binaryReader = new BinaryReader(fileStream);

                        // The buffer is always size bytes long even if fewer bytes remain, so a
                        // short read leaves trailing zero bytes that are still encoded and
                        // included in the CRC. A negative size throws here and ends in the
                        // Execution_Error branch.
                        byte[] buffer = new byte[size];

                        binaryReader.Read(buffer, 0, size);

                        //发送字符串
                        string base64Str = Convert.ToBase64String(buffer);

                        // The reply is the base64 of the chunk, a comma, and the CRC16 X25 sum of
                        // the same bytes as a decimal number; e.g. the bytes 41 42 43 encode as
                        // QUJD, giving QUJD,<crc>.
                        SelreFen.CRC.CRCEntity crc16 = new SelreFen.CRC.CRCEntity(SelreFen.CRC.CRCCoding.CRC16_X25);
                        ushort crc = crc16.Sum(buffer);
                        ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", base64Str, crc));
                        binaryReader.Close();
                        fileStream.Close();
                        fileStream.Dispose();
                        return true;
                    }
                    catch (Exception)
                    {
                        // Any I/O or encoding failure after the file was found is reported as a
                        // general execution error rather than File_Not_Found.
                        AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                        return false;
                    }
                }
            }
            // Reached only when the path is empty or the file is not on disk.
            AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
            return false;
        }

        /// <summary>
        /// 判断文件的完整路径是否位于指定目录之内
        /// </summary>
        private static bool IsFileInFolder(string folder, string file)
        {
            try
            {
                // Appending a separator makes the prefix test match whole directory names: folder
                // C:\Res accepts C:\Res\a.csv but not C:\Results\a.csv. GetFullPath also resolves
                // .. segments, so a name that climbs out of folder fails the case-insensitive
                // ordinal comparison.
                string root = Path.GetFullPath((folder ?? string.Empty) + Path.DirectorySeparatorChar);
                // Guarantees the root ends in exactly one separator whatever form GetFullPath
                // returned it in.
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    root += Path.DirectorySeparatorChar;
                return Path.GetFullPath(file).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Invalid path characters, an over-long path or a null file make GetFullPath
                // throw, and every such case counts as outside the folder.
                return false;
            }
        }


        #region 诊断

        /// <summary>
        /// 设置诊断授权的状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetDiagnosticAuthoriaztionEnableState(CommandInfo commandInfo)
        {
            // Exactly one parameter is required, and it must be the literal 1 or 0; values such as
            // ON or 01 are rejected.
            if (commandInfo.ParamInfo.Length != 1)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }

            bool state;
            if (commandInfo.ParamInfo[0].Value == "1")
            {
                state = true;
            }
            else if (commandInfo.ParamInfo[0].Value == "0")
            {
                state = false;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }

            // The flag is stored on the shared AuthorizationExpirationManager.Entity, and
            // GetDiagnosticAuthoriaztionEnableState reports it back.
            AuthorizationExpirationManager.Entity.Enable = state;
            return true;
        }


        /// <summary>
        /// 查询诊断授权的状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetDiagnosticAuthoriaztionEnableState(CommandInfo commandInfo)
        {
            // Reports the same shared flag as 1 or 0, with no parameters checked.
            string state = AuthorizationExpirationManager.Entity.Enable ? "1" : "0";
            ScpiListener.Entity.WriteToOutBuffer(state);
            return true;
        }
       


        /// <summary>
        /// 设置诊断授权
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetDiagnosticAuthoriaztion(CommandInfo commandInfo)
        {
            // Parameters are password, slot number and date string. The password is checked first,
            // so a wrong password is refused before the other values are parsed.
            if (commandInfo.ParamInfo.Length != 3)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            string password = commandInfo.ParamInfo[0].Value;
            // Compared ordinally ignoring case; a mismatch raises the same error as a malformed
            // parameter, so the reply does not distinguish the two.
            if (!commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.AuthorizationPassword, StringComparison.OrdinalIgnoreCase))
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            // Slot 0 addresses all five slots at once; 1 to 5 address one slot each, stored at
            // index number-1.
            int number = int.Parse(commandInfo.ParamInfo[1].Value);
            if (number > 5 || number < 0)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            string dateString = commandInfo.ParamInfo[2].Value;
            // The first and last characters of the date string are dropped, as with surrounding
            // quotes, so "Y,M,D" becomes Y,M,D. A value of two characters or fewer is rejected.
            if (dateString.Length > 2)
            {
                dateString = dateString.Substring(1, dateString.Length-2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }

            // Both branches require year, month and day as three comma-separated integers.
            if (number==0)
            {
                // In all-slots mode the text is split on &, and piece i goes to slot i: an empty
                // piece clears that slot and a Y,M,D piece sets it.
                var dateStrings =  dateString.Split('&');
                if (dateStrings.Length > 0)
                {
                    for (int i = 0; i < dateStrings.Length; i++)
                    {
                        // Each piece is trimmed before splitting on commas, but the emptiness test
                        // uses the untrimmed piece. A piece of only spaces therefore fails the
                        // three-field check and is rejected instead of clearing the slot.
                        var dateAndTime = dateStrings[i].Trim(' ').Split(',');
                        if (String.IsNullOrEmpty(dateStrings[i]))
                        {
                            AuthorizationExpirationManager.Entity.ResetSingleDate(i);
                        }
                        else if(dateAndTime.Length==3)
                        {
                            try
                            {
                                int year = int.Parse(dateAndTime[0]);
                                int month = int.Parse(dateAndTime[1]);
                                int day = int.Parse(dateAndTime[2]);
                                // new DateTime throws for impossible values such as month 13, and
                                // the catch turns that into a parameter error. Slots before the
                                // failing piece have already been written by then.
                                AuthorizationExpirationManager.Entity.SetSingleDate(i, new DateTime(year, month, day));
                            }
                            catch
                            {
                                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                                return false;
                            }
                        }
                        else
                        {
                            AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                            return false;
                        }
                    }
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                    return false;
                }
            }
            else
            {
                // A single slot takes one Y,M,D value and writes it at index number-1, e.g. number
                // 3 sets index 2.
                var dateAndTime =dateString.Trim(' ').Split(',');
                if (String.IsNullOrEmpty(dateString))
                {
                    AuthorizationExpirationManager.Entity.ResetSingleDate(number);
                }
                else if (dateAndTime.Length == 3)
                {
                    try
                    {
                        int year = int.Parse(dateAndTime[0]);
                        int month = int.Parse(dateAndTime[1]);
                        int day = int.Parse(dateAndTime[2]);
                        AuthorizationExpirationManager.Entity.SetSingleDate(number-1, new DateTime(year, month, day));
                    }
                    catch
                    {
                        AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                        return false;
                    }
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 查询诊断授权
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetDiagnosticAuthoriaztion(CommandInfo commandInfo)
        {
            // Parameters are the password and the slot number, validated as in
            // SetDiagnosticAuthoriaztion.
            if (commandInfo.ParamInfo.Length != 2)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            string password = commandInfo.ParamInfo[0].Value;
            if (!commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.AuthorizationPassword, StringComparison.OrdinalIgnoreCase))
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            int number = int.Parse(commandInfo.ParamInfo[1].Value);
            if (number > 5 || number < 0)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            string dateString = "";
            if (number==0)
            {
                // Slot 0 lists all five slots in order, Y,M,D each, separated by &, with an empty
                // field for each date that IsInvalidDateTime flags. E.g. only index 1 set gives
                // &Y,M,D&&&, and no dates set gives &&&&.
                for (int i = 0; i < 5; i++)
                {
                    var datetime = AuthorizationExpirationManager.Entity.GetDateByNumber(i);
                    if (AuthorizationExpirationManager.Entity.IsInvalidDateTime(datetime))
                    {
                        dateString += "&";
                    }
                    else
                    {
                        dateString = dateString + datetime.Year.ToString() + ",";
                        dateString = dateString + datetime.Month.ToString() + ",";
                        dateString = dateString + datetime.Day.ToString() + "&";
                    }
                }
                // Every iteration adds exactly one &, so the last one is always present; removing
                // it leaves five fields separated by four &.
                dateString = dateString.Remove(dateString.LastIndexOf("&"),1);
                ScpiListener.Entity.WriteToOutBuffer(dateString);
            }
            else
            {
                // A single slot answers Y,M,D without leading zeros, or an empty string when the
                // stored date is flagged invalid.
                var datetime = AuthorizationExpirationManager.Entity.GetDateByNumber(number-1);
                if (!AuthorizationExpirationManager.Entity.IsInvalidDateTime(datetime))
                {
                    dateString = dateString + datetime.Year.ToString() + ",";
                    dateString = dateString + datetime.Month.ToString() + ",";
                    dateString = dateString + datetime.Day.ToString();
                }
                ScpiListener.Entity.WriteToOutBuffer(dateString);
            }
            return true;
        }

        /// <summary>
        /// 重置诊断授权
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool ResetDiagnosticAuthoriaztion(CommandInfo commandInfo)
        {
            // Password and slot checks match the other authorization commands.
            if (commandInfo.ParamInfo.Length != 2)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            string password = commandInfo.ParamInfo[0].Value;
            if (!commandInfo.ParamInfo[0].Value.Equals(AuthorityManager.AuthorizationPassword, StringComparison.OrdinalIgnoreCase))
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            int number = int.Parse(commandInfo.ParamInfo[1].Value);
            if (number > 5 || number < 0)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }

            // 0 clears every slot; 1 to 5 clear index number-1.
            if (number==0)
            {
                AuthorizationExpirationManager.Entity.ResetAllDate();
            }
            else
            {
                AuthorizationExpirationManager.Entity.ResetSingleDate(number-1);
            }
            return true;
        }

        #endregion


        /// <summary> 查询某一时刻仪表的实时数据 </summary>
        private static bool GetLiveData(CommandInfo commandInfo)
        {
            // A new LiveData is built for each query and serialized with protobuf. The reply is
            // its Version text, a comma, then the base64 of the bytes.
            LiveData liveData = new LiveData();
            string version = liveData.Version;
            byte[] protoBytes = new ProtobufSerializer().Serialize(liveData);
            string base64Str = Convert.ToBase64String(protoBytes);
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", version, base64Str));
            return true;
        }

        /// <summary> 设置当前链接状态下的实时数据是否开启自动上传和上传的数据频率</summary>
        private static bool SetUpLoadLiveData(CommandInfo commandInfo)
        {
            // Defaults: upload stays off unless parameter 0 is exactly 1, and the rate is 1000
            // when parameter 1 is absent or empty.
            bool status = false;
            int rate = 1000;
            try
            {
                status = commandInfo.ParamInfo[0].Value.Equals("1");
                if (commandInfo.ParamInfo.Length > 1 && !string.IsNullOrEmpty(commandInfo.ParamInfo[1].Value))
                {
                    rate = int.Parse(commandInfo.ParamInfo[1].Value);
                    // An explicit rate must lie in 1000..100000 inclusive; e.g. 500 is rejected
                    // while 1000 and 100000 pass.
                    if (rate < 1000 || rate > 100000)
                    {
                        AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                        return false;
                    }
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                return false;
            }
            // The BLE service decides whether the change is accepted; a false result is reported
            // as a parameter error.
            bool result = BLEService.Instance.DataLiveUpLoadStatusChanged(status, rate);
            if (result)
                return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
        }

        /// <summary> 获取设备的型号(serialnumber) </summary>
        private static bool GetDeviceInfo(CommandInfo commandInfo)
        {
            // _deviceInfo is a shared field of the class, refreshed by InitialData before each
            // serialization. The reply is only the base64 protobuf bytes, with no version prefix,
            // unlike GetLiveData.
            _deviceInfo.InitialData();
            ProtobufSerializer serialize = new ProtobufSerializer();
            byte[] protoBytes = serialize.Serialize(_deviceInfo);
            string base64Str = Convert.ToBase64String(protoBytes);
            ScpiListener.Entity.WriteToOutBuffer(base64Str);
            return true;
        }

        /// <summary>
        /// 查询电测的测量值
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryEMeasure(CommandInfo commandInfo)
        {
            // Every electric handler starts with this gate, returning a parameter error while the
            // electric function is disabled on the host.
            if (! VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            bool isCalMode = false;
            // Parameter 0 equal to CAL in any case adds calibration values to voltage and current
            // replies; switch and resistance replies ignore it.
            if (0 == string.Compare(commandInfo.ParamInfo[0].Value, "CAL",StringComparison.InvariantCultureIgnoreCase))
            {
                isCalMode = true;
            }
            string queryResult = string.Empty;
            // Reads the currently loaded channel, which SetEMeasureFunction replaces through
            // LoadChannel.
            ElectricChannel electricChannel = Module.Electricity.Electricity.Entity.MeasurementChannel;
            // The reply starts with a type code shared with QueryEMeasureFunction and
            // SetEMeasureFunction: 0 none or unknown, 1 current in mA, 2 Power in V, 3 switch, 4
            // resistance.
            switch (electricChannel.FunctionType)
            {
                case ChannelFunctionType.None:
                default:
                    queryResult = "0";
                    break;
                case ChannelFunctionType.Power:
                   
                    // Calibration form appends FV, TV, then the trimmed and raw sensor text, e.g.
                    // 2,<PV>,V,<FV>,<TV>,<trimmed>,<raw>; the normal form is 2,<PV>,V.
                    if (isCalMode)
                    {
                        queryResult = string.Format("2,{0},{1},{2},{3},{4},{5}",
                            electricChannel.PVText, ElectricUnit.V.Name, electricChannel.FV.ValueText, electricChannel.TV.ValueText, electricChannel.SensorTrimmedVarText, electricChannel.SensorRawVarText);
                    }
                    else
                    {
                        queryResult = string.Format("2,{0},{1}",
                                     electricChannel.PVText, ElectricUnit.V.Name);
                    }
                    break;
                case ChannelFunctionType.Current:
                    
                    if (isCalMode)
                    {
                        queryResult = string.Format("1,{0},{1},{2},{3},{4},{5}",
                            electricChannel.PVText, ElectricUnit.mA.Name, electricChannel.FV.ValueText, electricChannel.TV.ValueText, electricChannel.SensorTrimmedVarText, electricChannel.SensorRawVarText);
                    }
                    else
                    {
                        queryResult = string.Format("1,{0},{1}",
                                     electricChannel.PVText, ElectricUnit.mA.Name);
                    }
                    break;
                case ChannelFunctionType.Switch:
                    // Switch replies carry the channel's SwitchStatus instead of a value and unit.
                    queryResult = string.Format("3,{0}",
                        ((EMSwitchChannel)electricChannel).SwitchStatus);
                    break;
                case ChannelFunctionType.Resistance:
                    // Resistance takes its unit from the current range rather than a fixed unit.
                    queryResult = string.Format("4,{0},{1}",
                        electricChannel.PVText, electricChannel.Range.Unit.Name);
                    break;
            }
            ScpiListener.Entity.WriteToOutBuffer(queryResult);
            return true;
        }

        /// <summary>
        /// 查询电测的测量类型
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryEMeasureFunction(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            string queryResult = string.Empty;
            // Returns only the code, except for switch, which adds the switch category cast to
            // int, e.g. 3,<category>.
            ChannelFunctionType electricChannel = Module.Electricity.Electricity.Entity.MeasurementChannel.FunctionType;
            switch (electricChannel)
            {
                case ChannelFunctionType.None:
                default:
                    queryResult = "0";
                    break;
                case ChannelFunctionType.Power:
                    queryResult = "2";
                    break;
                case ChannelFunctionType.Current:
                    queryResult = "1";
                    break;
                case ChannelFunctionType.Switch:
                    queryResult = string.Format("3,{0}",
                        (int)((EMSwitchChannel)Module.Electricity.Electricity.Entity.MeasurementChannel).GetSwitchCategory());
                    break;
                case ChannelFunctionType.Resistance:
                    queryResult = "4"; 
                    break;
            }
            ScpiListener.Entity.WriteToOutBuffer(queryResult);
            return true;
        }

        /// <summary>
        /// 设置电测的测量类型
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetEMeasureFunction(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            // One parameter selects the type; a second is read only for switch and is ignored
            // otherwise.
            if (commandInfo.ParamInfo.Length < 1 || commandInfo.ParamInfo.Length > 2)
            {
                AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                return false;
            }
            int queryFunction = -1;
            try
            {
                // Codes are 1 current, 2 Power, 3 switch and 4 resistance. A value outside 1..4,
                // or one that is not an integer, is rejected before any channel changes.
                queryFunction = int.Parse(commandInfo.ParamInfo[0].Value);
                if (queryFunction < 1 || queryFunction > 4)
                {
                    AddMessageToErrorQueue(ExecutionError.File_Not_Found,commandInfo);
                    return false;
                }
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                return false;
            }
            if (queryFunction == 1)
            {
                // Each code looks up its channel in the static MeasurementChannelDic by function
                // type and hands it to LoadChannel.
                Module.Electricity.Electricity.Entity.LoadChannel(Module.Electricity.Electricity.MeasurementChannelDic[ChannelFunctionType.Current]);
                return true;
            }
            else if (queryFunction == 2)
            {
                Module.Electricity.Electricity.Entity.LoadChannel(Module.Electricity.Electricity.MeasurementChannelDic[ChannelFunctionType.Power]);
                return true;
            }
            else if (queryFunction == 3)
            {
                // Switch needs a sub-type: 0 dry contact, 1 current, 2 voltage, mapped to the
                // EInternalChannelCode values below.
                if (commandInfo.ParamInfo.Length!=2)
                {
                    AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                    return false;
                }
                int queryParam2 = -1;
                try
                {
                    queryParam2 = int.Parse(commandInfo.ParamInfo[1].Value);
                    if (queryParam2 < 0 || queryParam2 > 2)
                    {
                        AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                        return false;
                    }
                }
                catch
                {
                    AddMessageToErrorQueue(ExecutionError.File_Not_Found, commandInfo);
                    return false;
                }
                // The switch channel is loaded before its sub-type. If the sub-type Load returns
                // false, the switch channel stays loaded while an error is reported.
                Module.Electricity.Electricity.Entity.LoadChannel(Module.Electricity.Electricity.MeasurementChannelDic[ChannelFunctionType.Switch]);
                bool resultLoad = false;
                if (queryParam2 == 0)
                    resultLoad = ((EMSwitchChannel)Module.Electricity.Electricity.Entity.MeasurementChannel).Load(Core.Platform.Electric.EInternalChannelCode.TestSW_DryContact);
                else if (queryParam2 == 1)
                    resultLoad = ((EMSwitchChannel)Module.Electricity.Electricity.Entity.MeasurementChannel).Load(Core.Platform.Electric.EInternalChannelCode.TestSW_Current);
                else
                    resultLoad = ((EMSwitchChannel)Module.Electricity.Electricity.Entity.MeasurementChannel).Load(Core.Platform.Electric.EInternalChannelCode.TestSW_Voltage);
                if (resultLoad)
                    return true;
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                    return false;
                }
            }
            else
            {
                // Only code 4 reaches here, since 1..4 was enforced above.
                Module.Electricity.Electricity.Entity.LoadChannel(Module.Electricity.Electricity.MeasurementChannelDic[ChannelFunctionType.Resistance]);
                return true;
            }
        }

        /// <summary>
        /// 查询当前电测提供四的线制电源是否开启
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetEMeasure24VEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            // Answers 1 or 0 from the shared Is24VEnable flag.
            ScpiListener.Entity.WriteToOutBuffer(Module.Electricity.Electricity.Entity.Is24VEnable ? "1" : "0");
            return true;
        }

        /// <summary>
        /// 设置电测提供四线制乙方电源是否开启
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool SetEMeasure24VEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            // Only the literal 0 turns the supply off; any other value, such as 1 or OFF, turns it
            // on.
            if (commandInfo.ParamInfo[0].Value == "0")
                Module.Electricity.Electricity.Entity.Is24VEnable = false;
            else
                Module.Electricity.Electricity.Entity.Is24VEnable = true;
            return true;
        }


        /// <summary>
        /// 电测功能的归零
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool EMeasureFunctionZero(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            bool resultZero = false;
            // Zeroing is attempted only when the current channel allows it. A disallowed channel
            // and a failed Zero both end in the same parameter error.
            if (Module.Electricity.Electricity.Entity.MeasurementChannel.ZeroEnable)
            {
                resultZero = Module.Electricity.Electricity.Entity.Zero();
            }
            if (resultZero)
                return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// 电测功能的取消归零
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool EMeasureFunctionCancelZero(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            bool resultZero = false;
            // Same rule as zeroing: CancelZero runs only on a channel with ZeroEnable, and false
            // from either step is reported as a parameter error.
            if (Module.Electricity.Electricity.Entity.MeasurementChannel.ZeroEnable)
            {
                resultZero = Module.Electricity.Electricity.Entity.CancelZero();
            }
            if (resultZero)
                return true;
            else
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
        }



        /// <summary>
        /// 获取电测模式无源开关量的状态
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool GetEMeasureSwitchActions(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            // Outside switch mode the method returns false without queuing an error.
            if (Module.Electricity.Electricity.Entity.MeasurementChannel.FunctionType == ChannelFunctionType.Switch)
            {
                string switch_Break = string.Empty;
                string switch_Make = string.Empty;
                EMSwitchChannel emSwitchChannel = 
                    ((EMSwitchChannel)Module.Electricity.Electricity.Entity.MeasurementChannel);
                // Each action overwrites the string for its status, and any status other than
                // Break counts as Make. The reply holds the last Break action as "0, <action>; "
                // followed by the last Make action as "1, <action>", and a part is empty when no
                // such action exists.
                for (int i = 0; i < emSwitchChannel.GetSwitchValueCount();i++ )
                {
                    SwitchAction switchAction = emSwitchChannel.GetSwitchAction(i);
                    if (switchAction.Status == SwitchStatus.Break)
                    {
                        switch_Break = string.Format("0, {0}", switchAction.ToString()) + "; ";
                    }
                    else
                    {
                        switch_Make = string.Format("1, {0}", switchAction.ToString());
                    }
                }
                ScpiListener.Entity.WriteToOutBuffer(switch_Break + switch_Make);
                return true;
               
            }
            return false;
        }

        /// <summary>
        /// 查询当前电测是否支持滤波，滤波是否开启
        /// </summary>
        /// <param name="commandInfo"></param>
        private static bool QueryEMeasureFilterEnable(CommandInfo commandInfo)
        {
            if (!VALDENORHost.ElectricEnable)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            // Channels without filter support are refused rather than answered, so 0 always means
            // supported but not running.
            if (!Module.Electricity.Electricity.Entity.MeasurementChannel.FilterSupport)
            {
                AddMessageToErrorQueue(ExecutionError.Command_Parameter_Not_Allowed, commandInfo);
                return false;
            }
            int queryResult = 0;
            // 1 when the channel's filter is running, otherwise 0.
            if (Module.Electricity.Electricity.Entity.MeasurementChannel.Filter.IsRunning)
                queryResult = 1;
            ScpiListener.Entity.WriteToOutBuffer(queryResult.ToString());
            return true;
        }
    }
}
