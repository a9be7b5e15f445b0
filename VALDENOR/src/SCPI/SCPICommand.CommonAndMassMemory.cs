/*
 * Implements the SCPI common and mass-memory handlers on the shared SCPICommand class: forwarding
 * commands to addressed modules, building SCPI error-queue entries, and querying or changing
 * files, directories, setting files and stored results. Each handler receives a parsed CommandInfo
 * and returns true when it succeeds. A handler's reply goes into the ScpiListener.Entity out
 * buffer. On failure, a handler calls one of the AddMessageToErrorQueue overloads, which beeps,
 * logs and queues a formatted error, and returns false. Path parameters arrive wrapped in one
 * character at each end, so handlers drop the first and last characters and reject values of two
 * characters or fewer. The forwarding methods differ: they read the out buffer themselves right
 * after FwModuleCommand and send the reply straight to the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelreFen.Protocols.SCPI;
using VALDENOR.Core;
using VALDENOR.Resources;
using SelreFen.Comm.Core;
using VALDENOR.Diagnosis;
using VALDENOR.Core.DataManager;
using VALDENOR.Documenting;
using VALDENOR.Documenting.DataAccess;
using System.IO;
using System.Runtime.InteropServices;
using VALDENOR.UI.Base;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Application.Core;
using SelreFen.IO.Profile;

namespace VALDENOR.SCPI
{
    /// <summary>
    /// VALDENOR SCPI command
    /// </summary>
    public partial class SCPICommand
    {
        #region SCPI Common Command
        /// <summary>
        /// Request forward SCPI command with hex format address
        /// </summary>
        /// <param name="address">The specified module address</param>
        /// <param name="command">The command content</param>
        /// <param name="client">The communication client</param>
        public static void ProcessForwardAsciiCommandWithHexAddress(byte address, string command, IClient client)
        {
            // The module's reply is read back from the shared out buffer straight after this call,
            // so nothing may write to that buffer between the call and the read.
            FwModuleCommand(address, true, command, client);

            // A byte reply is sent exactly as the buffer holds it, without the address prefix that
            // the text branch adds.
            if (ScpiListener.Entity.OutBufferDataIsByte)
            {
                byte[] data = ScpiListener.Entity.ReadBytesFromOutBuffer();
                client.Send(data);
            }
            else
            {
                // A text reply is UTF-8 encoded and sent as one frame whose first byte is the
                // module address, followed by the text. For example, address 5 and reply "OK" give
                // the three bytes 5, 'O', 'K'.
                byte[] data = Encoding.UTF8.GetBytes(ScpiListener.Entity.ReadStringFromOutBuffer());

                byte[] result = new byte[data.Length + 1];

                result[0] = address;
                data.CopyTo(result, 1);
                client.Send(result);
            }
        }

        /// <summary>
        /// Process SCPI command forward
        /// </summary>
        /// <param name="fullCommandText">The full command text string</param>
        /// <returns>Whether is foward command or not</returns>
        private static bool ProcessForwardModuleCommand(string fullCommandText, IClient client)
        {
            // Returning false means the text is not a forward or update command, so it is left for
            // normal command handling.
            if(string.IsNullOrEmpty(fullCommandText))
              return false;

            // Matches a three-digit address followed by a colon, where the third digit must be 1-9
            // and the string must continue past the colon. For example, "012:MEAS?" matches with
            // address 12 and command "MEAS?", but "010:X" and "012:" do not.
            if (fullCommandText.Length > 4 
                && fullCommandText[3] == ':'
                && fullCommandText[0] >= '0' && fullCommandText[0] <= '9'
                && fullCommandText[1] >= '0' && fullCommandText[1] <= '9'
                && fullCommandText[2] >= '1' && fullCommandText[2] <= '9')
            {
                // The first three characters are digits, so the first colon is always at index 3
                // and the address text is exactly those three digits.
                int addr = fullCommandText.IndexOf(':');
                byte address = byte.Parse(fullCommandText.Substring(0, addr));
                string command = fullCommandText.Substring(addr + 1);

                // Unlike the hex-address path, this call passes false as the second argument, and
                // the reply below is sent without an address byte.
                FwModuleCommand(address, false, command, client);

                if (ScpiListener.Entity.OutBufferDataIsByte)
                {
                    byte[] data = ScpiListener.Entity.ReadBytesFromOutBuffer();
                    client.Send(data);
                }
                else
                {
                    string data = ScpiListener.Entity.ReadStringFromOutBuffer();
                    client.Send(data);
                }

                return true;
            }
            else if (_ForwardToUpdateCommandRegex.IsMatch(fullCommandText))
            {
                int addr = fullCommandText.IndexOf(':');
                string command = fullCommandText.Substring(addr + 1);

                if (DownloadUpdateZip(command))
                {
                    client.Send("1");
                }
                else
                {
                    client.Send("0");
                }
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Add error message to queue
        /// </summary>
        /// <param name="error">The VALDENOR error type </param>
        /// <param name="commandInfo">The command info</param>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo)
        {
            // Every AddMessageToErrorQueue overload beeps first, so each queued error is also
            // audible on the device.
            BeepError();
            string command = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            // Builds the SCPI error string as the signed code, then a quoted text made of the enum
            // name with underscores turned into spaces, a semicolon and the trimmed command. For
            // example, value -200 named A_B with header "X" and parameter "Y" gives -200,"A B;X
            // Y".
            string errmsg = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), command.Trim());

            LogHelper.WriteError(typeof(SCPICommand), errmsg);

            // The queue category is chosen from the absolute code: 200-299 goes to execution
            // errors and 300-399 to device-specific errors. Any other code is only logged and
            // never reaches the error queue.
            if (Math.Abs((int)error) >= 200 && Math.Abs((int)error) <= 299)
            {
                ScpiListener.Entity.AddItemToErrorQueue(errmsg, ErrorType.ExecutionError);
            }
            else if (Math.Abs((int)error) >= 300 && Math.Abs((int)error) <= 399)
            {
                ScpiListener.Entity.AddItemToErrorQueue(errmsg, ErrorType.DeviceSpecificError);
            }
        }

        /// <summary>
        /// Add error message to queue
        /// </summary>
        /// <param name="error">The ScpiListener error type</param>
        /// <param name="commandInfo">The command info</param>
        private static void AddMessageToErrorQueue(ExecutionError error, CommandInfo commandInfo)
        {
            BeepError();
            string commandInfoStr = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string errmsg = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), commandInfoStr.Trim());

            LogHelper.WriteError(typeof(SCPICommand), errmsg);

            // Errors of this enum always go to the execution-error queue, whatever their numeric
            // value.
            ScpiListener.Entity.AddItemToErrorQueue(errmsg, ErrorType.ExecutionError);
        }

        /// <summary>
        /// Add error message to queue
        /// </summary>
        /// <param name="error">The ScpiListener error type</param>
        /// <param name="commandInfo">The command info</param>
        private static void AddMessageToErrorQueue(DeviceSpecificError error, CommandInfo commandInfo)
        {
            BeepError();
            string commandInfoStr = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string errmsg = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), commandInfoStr.Trim());

            LogHelper.WriteError(typeof(SCPICommand), errmsg);

            // Errors of this enum always go to the device-specific queue.
            ScpiListener.Entity.AddItemToErrorQueue(errmsg, ErrorType.DeviceSpecificError);
        }

        /// <summary>
        /// Add error message to queue
        /// </summary>
        /// <param name="error">The ScpiListener error type</param>
        /// <param name="commandInfo">The command info</param>
        private static void AddMessageToErrorQueue(CommandError error, CommandInfo commandInfo)
        {
            BeepError();
            string commandInfoStr = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string errmsg = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), commandInfoStr.Trim());

            LogHelper.WriteError(typeof(SCPICommand), errmsg);

            // Errors of this enum always go to the command-error queue.
            ScpiListener.Entity.AddItemToErrorQueue(errmsg, ErrorType.CommandError);
        }

        /// <summary>
        /// Add custom error message to queue, it contain the detailed message content
        /// </summary>
        /// <param name="error">The ScpiListener error type</param>
        /// <param name="commandInfo">The command info</param>
        /// <param name="detailMessage">The detailed message</param>
        private static void AddMessageToErrorQueue(CustomError error, CommandInfo commandInfo, string detailMessage)
        {
            BeepError();
            string commandInfoStr = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            // Unlike the other overloads, this string does not close the quote here. The log line
            // is written before any detail is added, so the log never contains the detail message.
            string errmsg = string.Format("{0},\"{1};{2}", (int)error, error.ToString().Replace("_", " "), commandInfoStr.Trim());

            LogHelper.WriteError(typeof(SCPICommand), errmsg);

            if (detailMessage != null)
            {
                // With a detail, the queued text becomes code,"Name;command;detail" with the
                // closing quote added after the detail.
                errmsg += ";" + detailMessage.Trim() + "\"";
            }

            // This overload queues every code as an execution error, with no range check on the
            // value.
            ScpiListener.Entity.AddItemToErrorQueue(errmsg, ErrorType.ExecutionError);
        }

        /// <summary>
        /// Shared by all error-queue overloads so that every reported error plays the same error
        /// sound.
        /// </summary>
        private static void BeepError()
        {
            Sound.Error();
        }

        /// <summary>
        /// Query mass memory free size
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool QueryMMemoryFreeSize(CommandInfo commandInfo)
        {
            // The struct's length field is set to its marshaled size before the native call, as
            // the memory-status API expects.
            OSMemoryStatus ms = new OSMemoryStatus();
            ms.dwLength = Marshal.SizeOf(ms);
            Native.GlobalMemoryStatusCE(out ms);

            // The reply is "available,used", where used is total physical memory minus available.
            // For example, total 64000 and available 24000 give "24000,40000".
            string result = string.Format("{0},{1}", ms.dwAvailPhys, ms.dwTotalPhys - ms.dwAvailPhys);
            ScpiListener.Entity.WriteToOutBuffer(result);
            return true;
        }

        /// <summary>
        /// Query flash disk free size
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool QueryDiskFreeSize(CommandInfo commandInfo)
        {
            // The parameter is taken as quoted, so its first and last characters are dropped to
            // get the disk path. There is no length check here.
            string diskName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);

            ulong pdwFreeBytesForCaller = 0;
            ulong pdwTotalNumberOfBytes = 0;
            ulong pdwFreeBytes = 0;
            // A failed native query is reported as an execution error with no reply written.
            if (!Native.GetDiskFreeSpaceEx(diskName, ref pdwFreeBytesForCaller, ref pdwTotalNumberOfBytes, ref pdwFreeBytes))
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            // The reply reports total free bytes and total capacity, not the free bytes available
            // to the calling user.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0},{1}", pdwFreeBytes, pdwTotalNumberOfBytes));
            return true;
        }

        /// <summary>
        /// Query file/directory in directory
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool QueryMMemoryCatalog(CommandInfo commandInfo)
        {
            // An empty parameter lists the default FlashDisk directory. A non-empty parameter of
            // two characters or fewer counts as corrupt string data.
            string path = "FlashDisk";
            if (commandInfo.ParamInfo[0].Value != "")
            {
                if (commandInfo.ParamInfo[0].Value.Length > 2)
                {
                    path = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.String_data_corrupt_or_stale, commandInfo);
                    return false;
                }
            }

            DirectoryInfo di = new DirectoryInfo(path);

            if (!di.Exists)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            // Files and subdirectories are listed in the order the file system returns them.
            FileSystemInfo[] fsInfos = di.GetFileSystemInfos();

            string result = string.Empty;
            long totalSize = 0;

            foreach (var fsInfo in fsInfos)
            {
                if (fsInfo is DirectoryInfo)
                {
                    // A directory's size is computed recursively, so its size counts everything
                    // beneath it.
                    long tempSize = DirSize((DirectoryInfo)fsInfo);
                    result += string.Format(",\"{0}\",\"DIRECTORY\",{1}", fsInfo.Name, tempSize);
                    totalSize += tempSize;
                }
                else
                {
                    result += string.Format(",\"{0}\",\"FILE\",{1}", fsInfo.Name, ((FileInfo)fsInfo).Length);
                    totalSize += ((FileInfo)fsInfo).Length;
                }
            }

            // The total is put in front of the entries. For example, a file a.txt of 10 bytes and
            // a folder b holding 5 bytes give 15,"a.txt","FILE",10,"b","DIRECTORY",5, and an empty
            // directory gives just 0.
            result = totalSize.ToString() + result;

            ScpiListener.Entity.WriteToOutBuffer(result);


            return true;
        }

        /// <summary>
        /// Query file is exist or not
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool QueryFileIsExist(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.String_data_corrupt_or_stale, commandInfo);
                return false;
            }

            // The boolean is upper-cased, so the reply is always "TRUE" or "FALSE".
            ScpiListener.Entity.WriteToOutBuffer( File.Exists(file).ToString().ToUpper());

            return true;
        }

        /// <summary>
        /// Query directory is exist or not
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool QueryDirectoryIsExist(CommandInfo commandInfo)
        {
            string dir = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                dir = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.String_data_corrupt_or_stale, commandInfo);
                return false;
            }

            // Like the file query, the reply is "TRUE" or "FALSE". An existing file at this path
            // does not count as a directory.
            ScpiListener.Entity.WriteToOutBuffer(Directory.Exists(dir).ToString().ToUpper());

            return true;
        }

        /// <summary>
        /// Write file data
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool WriteFile(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            // Only existing files can be written here. A missing file is reported as not found
            // rather than created; WriteFileWiCheck is the handler that creates files.
            if (File.Exists(file))
            {
                string data = commandInfo.ParamInfo[1].Value;
                // An empty payload is refused before any file is opened, so the file is not
                // truncated by an empty write.
                if (string.IsNullOrEmpty(data))
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                    return false;
                }

                // The mode text must equal "APPend" exactly, including case. Any other value
                // truncates the file before writing.
                FileMode fm = commandInfo.ParamInfo[2].Value == "APPend" ? FileMode.Append : FileMode.Truncate;

                byte[] buf;
                try
                {
                    // The payload is Base64, so "SGk=" writes the two bytes 'H','i'. An invalid
                    // encoding is refused before the file is opened, leaving it unchanged.
                    buf = Convert.FromBase64String(data);
                }
                catch (FormatException)
                {
                    AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                    return false;
                }

                using (FileStream fs = new FileStream(file, fm, FileAccess.Write))
                {
                    fs.Write(buf, 0, buf.Length);
                }
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Read file data
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool ReadFile(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (File.Exists(file))
            {
                string txt = string.Empty;
                // The whole file is decoded as UTF-8 and returned as one string, so this suits
                // text files and holds the full content in memory.
                using (FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {
                        txt = sr.ReadToEnd();
                    }
                }
                ScpiListener.Entity.WriteToOutBuffer(txt);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Extracting file
        /// </summary
        /// <param name="commandInfo>The command info</param>
        /// <returns>true/false</returns>
        private static bool UnpackFile(CommandInfo commandInfo)
        {
            string sourceFile = string.Empty;
            string toDirectory = string.Empty;
            string fileType = string.Empty;
            //パラメータのダブルクォーテーション検査
            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            //解凍ファイルタイプ
            if (!string.IsNullOrEmpty(commandInfo.ParamInfo[2].Value))
            {
                fileType = commandInfo.ParamInfo[2].Value;
            }

            sourceFile = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);

            if (commandInfo.ParamInfo[1].Value.Length > 2)
            {
                toDirectory = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            }

            if (File.Exists(sourceFile))
            {
                // A missing target directory is created before extraction. It stays in place even
                // if extraction then fails.
                if (!Directory.Exists(toDirectory))
                {
                    Directory.CreateDirectory(toDirectory);
                }

                SelreFen.IO.Zip.ZipHelper zipHelper = new SelreFen.IO.Zip.ZipHelper();
                bool success = zipHelper.Extract(sourceFile,fileType, toDirectory);
                // A false result from the zip helper becomes an execution error. A missing source
                // file is reported as not found instead.
                if (success) return true;
                else
                {
                    AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                    return false;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Delete file
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool DeleteFile(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);


            // Only files are deleted here. A directory path fails File.Exists and is reported as
            // not found.
            if (File.Exists(file))
            {
                File.Delete(file);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Delete directory
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool DeleteDirectory(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }

            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (Directory.Exists(file))
            {
                // Only the exact text "0" gives a non-recursive delete, which requires the
                // directory to be empty. Any other value deletes its contents too.
                bool recursive = commandInfo.ParamInfo[1].Value == "0" ? false : true;
                Directory.Delete(file, recursive);
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Write to local setting file 
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool WriteToConfigFile(CommandInfo commandInfo)
        {
            string file = string.Empty;

            // Both the file path and the section/key/value descriptor must be longer than two
            // characters, so that stripping the wrapping characters leaves something.
            if (commandInfo.ParamInfo[0].Value.Length <= 2
                || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            
            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string inputValue = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);

            iProfile ip = new iProfile(file);
            // The section, value and key are all pulled from the single descriptor parameter
            // through iProfile.GetValueFrom, using the names Section, Value and Key.
            string section = iProfile.GetValueFrom(inputValue, "Section");
            string value = iProfile.GetValueFrom(inputValue, "Value");
            string key = iProfile.GetValueFrom(inputValue, "Key");

            // A false return from SetValue is the only failure reported here; the file is not
            // checked for existence first.
            if (!ip.SetValue(section, key, value))
            {
                AddMessageToErrorQueue(ExecutionError.Execution_error, commandInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Read from local setting file 
        /// </summary>
        /// <param name="commandInfo"></param>
        /// <returns></returns>
        private static bool ReadFromConfigFile(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2 || commandInfo.ParamInfo[1].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }

            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            string inputValue = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);

            // Unlike the write path, a missing setting file is refused before it is parsed.
            if (!File.Exists(file))
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
            string section = iProfile.GetValueFrom(inputValue, "Section");
            string key = iProfile.GetValueFrom(inputValue, "key");
            iProfile ip = new iProfile(file);
            // The file is scanned before the value is read, so a missing section or key gives a
            // specific error instead of an empty reply. A result of 1 means the section is missing
            // and 2 means the key is missing.
            int result = CheckSectionKey( file,  section, key);
            if (result == 1)
            {
                AddMessageToErrorQueue(CustomError.Setion_name_not_found, commandInfo);
                return false;
            }
            else if (result == 2)
            {
                AddMessageToErrorQueue(CustomError.Key_name_not_found, commandInfo);
                return false;
            }

            string returnValue = ip.GetValue(section, key);

            // The value is wrapped in double quotes, so an empty value replies as "".
            ScpiListener.Entity.WriteToOutBuffer(string.Format("\"{0}\"", returnValue) );

            return true;
        }


        /// <summary>
        /// Write file data with check
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool WriteFileWiCheck(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);

            // The stream is declared outside the try block so that the finally block can close it
            // on every path, including the early returns for CRC and USB errors.
            var fs = default(FileStream);
            try
            {
                // The payload is Base64-decoded, and the expected CRC is parsed as a decimal
                // ushort. Bad encoding or a bad number throws and ends in the generic
                // Execution_Error handler below.
                byte[] datas = Convert.FromBase64String(commandInfo.ParamInfo[1].Value);
                ushort receivedCRC = ushort.Parse(commandInfo.ParamInfo[2].Value);
                SelreFen.Protocols.UWP.CRCEntity crcEntity = new SelreFen.Protocols.UWP.CRCEntity(SelreFen.Protocols.UWP.CRCCoding.CCITT);
                ushort crc = (ushort)crcEntity.Sum(datas);

                // A CRC mismatch rejects the chunk before the file is touched, so a corrupted
                // chunk is never written.
                if (receivedCRC != crc)
                {
                    AddMessageToErrorQueue(CustomError.Data_CRC_Error, commandInfo);
                    return false;
                }

                // Existing files are always appended to, so a transfer can be sent as a series of
                // checked chunks.
                FileMode fm = FileMode.Append;

                if(!File.Exists(file))
                {
                    var directory = Path.GetDirectoryName(file);

                    if (directory.Length > 0)
                    {
                        //需要写入的是 USB 磁盘中
                        if (directory.Split('\\').First() == FilePath.UDiskName)
                        {
                            if (!Directory.Exists(FilePath.UDiskName))
                            {
                                AddMessageToErrorQueue(CustomError.USBMemory_not_found, commandInfo);
                                return false;
                            }
                        }

                        Directory.CreateDirectory(directory);
                    }

                    // A new file is created with its parent directories, so the first chunk can
                    // target a path that does not exist yet.
                    fs = new FileStream(file, FileMode.Create);
                }
                else
                {
                     fs = new FileStream(file, fm);
                }
                
                fs.Write(datas, 0, datas.Length);

                return true;
            }
            catch
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
            }
        }

        /// <summary>
        /// Query the file md5 value
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool QueryFileMD5(CommandInfo commandInfo)
        {
            string file = string.Empty;

            if (commandInfo.ParamInfo[0].Value.Length <= 2)
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
            file = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            if (File.Exists(file))
            {
                // The whole file is read into memory at once before hashing, so memory use grows
                // with file size.
                FileStream fs = new FileStream(file, FileMode.Open);
                byte[] datas = new byte[fs.Length];
                fs.Read(datas, 0, datas.Length);
                fs.Close();

                // The algorithm name is compared case-insensitively. "MD5" gives the raw 16-byte
                // hash through the byte overload of WriteToOutBuffer, not a hex string.
                if (commandInfo.ParamInfo[1].Value.ToUpper() == "MD5")
                {
                    var md5 = System.Security.Cryptography.MD5.Create();
                    byte[] result = md5.ComputeHash(datas, 0, datas.Length);

                    ScpiListener.Entity.WriteToOutBuffer(result);
                }
                else
                {
                    // Any algorithm value other than MD5 falls back to the CCITT CRC, which is
                    // replied as a decimal number. This is the same checksum that WriteFileWiCheck
                    // verifies.
                    SelreFen.Protocols.UWP.CRCEntity crcEntity = new SelreFen.Protocols.UWP.CRCEntity(SelreFen.Protocols.UWP.CRCCoding.CCITT);
                    ushort crc = (ushort)crcEntity.Sum(datas);
                    ScpiListener.Entity.WriteToOutBuffer(crc.ToString());
                }

                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.File_name_not_found, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Query USB directory path
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool QueryUsbDirectory(CommandInfo commandInfo)
        {
            int usbCount = Native.GetUsbDiskCount();
            string[] usbVolumes = Native.GetUsbDiskVolumes();

            StringBuilder strBuilder = new StringBuilder();
            // The reply is the count, then each volume, each followed by ';'. For example, two
            // volumes A and B give "2;A;B;". The count and the volume list come from separate
            // native calls.
            strBuilder.Append(usbCount.ToString() + ";");
            foreach (string vol in usbVolumes)
            {
                strBuilder.Append(vol + ";");
            }
            ScpiListener.Entity.WriteToOutBuffer(strBuilder.ToString());


            return true;
        }

        /// <summary>
        /// Returns the total byte length of all files below d, summed recursively through every
        /// subdirectory. An empty tree gives 0.
        /// </summary>
        private static long DirSize(DirectoryInfo d)
        {
            long Size = 0;
            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis)
            {
                Size += fi.Length;
            }
            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis)
            {
                Size += DirSize(di);
            }
            return (Size);
        }

        /// <summary>
        /// Check whether the Section existed and whether Key  existed
        /// </summary>
        /// <param name="file">filepath</param>
        /// <param name="section">Section name</param>
        /// <param name="key">Key name</param>
        /// <returns>1 : Section not Existed, 2 : Key not Existed, 0: both Existed </returns>
        private static int CheckSectionKey( string file,  string section, string key)
        {
            // The whole file is read as text, and line endings are normalized so that both CRLF
            // and bare CR or LF split into lines.
            StreamReader sr = File.OpenText(file);
            string strFileInfos = sr.ReadToEnd();
            sr.Close();

            strFileInfos = strFileInfos.Replace("\r\n", "\n");
            string[] iFileLines = strFileInfos.Split(new char[] { '\r', '\n' });

            if (iFileLines != null && iFileLines.Length > 0)
            {
                for(int i = 0; i < iFileLines.Length; i++)
                {
                    // Tabs are removed but spaces are not, and the header is compared
                    // case-insensitively. So "[net]" matches section "Net", but " [Net]" does not.
                    string buf = iFileLines[i].Replace("\t", string.Empty); ;
                    if(buf.Equals(string.Format("[{0}]", section), StringComparison.CurrentCultureIgnoreCase))
                    {
                        // The search stops at the first matching section header. Its lines are
                        // scanned until the next bracketed header, which means the key is missing
                        // (2).
                        for(int j = i + 1; j < iFileLines.Length; j++)
                        {
                            buf = iFileLines[j].Replace("\t", string.Empty);
                            if(buf.StartsWith("[") && buf.EndsWith("]"))
                            {
                                return 2;
                            }

                            // Only the text before the first '=' is trimmed and compared with the
                            // key. For example, "Port = 80" matches key "port" and returns 0.
                            string[] result = buf.Split(new char[]{ '='});
                            if(result != null)
                            {
                                result[0] = result[0].Trim();
                                if(result[0].Equals(key, StringComparison.CurrentCultureIgnoreCase))
                                {
                                   return 0; 
                                }

                            }
                            
                        }
                        // Reaching the end of the file inside the section also means the key was
                        // not found.
                        return 2;
                    }
                }
            }
            
            // Reached when no line equals the bracketed section name, including when the file is
            // empty.
            return 1;
        }

        /// <summary>
        /// Maps a result-type parameter to a loaded data view. The first four characters are
        /// upper-cased and matched against known prefixes, and the view whose DMName equals the
        /// matching localized name is returned. For example, "Snapshot" becomes "SNAP". Unknown
        /// prefixes, names shorter than four characters and unmatched names all return null.
        /// </summary>
        static IDataView GetIDataView(string name)
        {
            name = name.ToUpper();
            if (name.Length > 3)
                name = name.Substring(0, 4);

            // The data managers are started on demand, so result queries still work when no view
            // list has been built yet.
            if (DataManagers.Views == null)
                DataManagers.StartInitializer();

            string dataViewName = string.Empty;

            switch (name)
            {
                case "SNAP":
                    dataViewName = StringsManager.GetString("Snapshot");
                    break;
                case "LEAK":
                    dataViewName = StringsManager.GetString("LeakTest");
                    break;
                case "DATA":
                    dataViewName = StringsManager.GetString("DataLogger");
                    break;
                case "PSVT":
                    dataViewName = StringsManager.GetString("PSVTest");
                    break;
                case "QUIC":
                    dataViewName = StringsManager.GetString("Task_Title");
                    break;
                default:
                    return null;
            }

            foreach(IDataView i in DataManagers.Views)
            {
                if (i.DMName == dataViewName)
                {
                    return i;
                }
            }
            return null;
        }

        /// <summary>
        /// Get result count of the specified file
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool GetResultCount(CommandInfo commandInfo)
        {
            // A null view, from an unknown type or an unloaded view, is reported as a parameter
            // error.
            IDataView dView = GetIDataView(commandInfo.ParamInfo[0].Value);

            if (dView != null)
            {
                ScpiListener.Entity.WriteToOutBuffer(dView.GetResultCount().ToString());
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Get result infos
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool GetResultInfos(CommandInfo commandInfo)
        {
            IDataView dView = GetIDataView(commandInfo.ParamInfo[0].Value);
            int beg = 0, count = 0;
            try
            {
                // The start index and count are parsed before the view is checked. A non-numeric
                // value is reported as a parameter error even when the type is valid.
                beg = int.Parse(commandInfo.ParamInfo[1].Value);
                count = int.Parse(commandInfo.ParamInfo[2].Value);
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
           

            List<string> infos = new List<string>();

            if (dView != null)
            {
                infos = dView.GetResultInfos(beg, count);
                // The entries are joined with a comma followed by the character 0xa0. For example,
                // entries a and b give "a," then 0xa0, then "b".
                string split = string.Format(",{0}", (char)0xa0);
                ScpiListener.Entity.WriteToOutBuffer(string.Join(split, infos.ToArray()));
                return true;
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.Parameter_not_allowed, commandInfo);
                return false;
            }
        }

        /// <summary>
        /// Delete Result
        /// </summary>
        /// <param name="commandInfo">The command info</param>
        /// <returns>true/false</returns>
        private static bool DeleteResult(CommandInfo commandInfo)
        {
            string resultType = commandInfo.ParamInfo[0].Value.ToUpper();
            string fileName = commandInfo.ParamInfo[1].Value;
            // Quick-test results are removed by GUID through their own table manager, so for them
            // the second parameter must be a GUID string, not a file name.
            if(resultType.Substring(0,4)=="QUIC")
            {
                //特殊处理
                QuickTestResultTableManager.Delete( new Guid( fileName) );
                return true;
            }

            IDataView dView = GetIDataView(commandInfo.ParamInfo[0].Value);
            // Other result types are removed by file name with the extension stripped. For
            // example, "r1.dat" deletes result "r1".
            fileName = Path.GetFileNameWithoutExtension(fileName);

            dView.DeleteResult(fileName);

            return true;
        }
    }
}
