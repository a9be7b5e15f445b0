using VALDENOR.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using SelreFen.CRC;
using SelreFen.IO.Log;
using SelreFen.OS;
using SelreFen.Protocols.SCPI;
using SelreFen.Diagnostics;

namespace VALDENOR.SCPI
{
    public partial class SCPICommand
    {
        /// <summary>
        /// Answers the byte length of the update package; with no name the default package is
        /// measured. If that file is absent, the first file matching the search pattern is measured
        /// instead, and 0 is answered when neither exists, so the reply is always one decimal
        /// number.
        /// </summary>
        private static bool GetUpdateInfo(CommandInfo commandInfo)
        {
            string fileName = string.Empty;
            if (string.IsNullOrEmpty(commandInfo.ParamInfo[0].Value))
            {
                fileName = UpdagePackage_Default_FileName;
            }
            else
            {
                // Drops the first and last characters, the quotes around a string parameter:
                // "pkg.zip" gives pkg.zip.
                fileName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }

            long fileLength = 0;

            System.Text.StringBuilder SCPIData = new System.Text.StringBuilder();
            string filePath = string.Format("{0}\\{1}", FilePath.AppUpdateZipPath, fileName);
            FileInfo fileInfo;
            if (File.Exists(filePath))
            {
                fileInfo = new FileInfo(filePath);
                fileLength = fileInfo.Length;
            }
            else
            {
                if (Directory.Exists(FilePath.AppUpdateZipPath))
                {
                    string[] files = Directory.GetFiles(FilePath.AppUpdateZipPath, UpdatePackage_SearchPattern);
                    if (files.Length > 0)
                    {
                        fileInfo = new FileInfo(files[0]);
                        fileLength = fileInfo.Length;
                    }
                }
            }
          
            SCPIData.Append(fileLength);
            ScpiListener.Entity.WriteToOutBuffer(SCPIData.ToString());
            return true;
        }

        /// <summary>
        /// Writes one Base64 block of an update package. Values after the first space are
        /// comma-separated: data,crc goes to the default package; name,data,crc to the named one;
        /// data,crc,x,offset marks the last block, written at the given byte offset of the default
        /// package. The block is written only when the CRC of the decoded bytes equals the decimal
        /// CRC sent with it.
        /// </summary>
        private static bool DownloadUpdateZip(string command)
        {
            CommandInfo commandInfo = new CommandInfo();
            int pos = command.IndexOf(' ');
            commandInfo.ErrorMessage = CommandError.NoError;
            commandInfo.HeaderPart = command.Substring(0, pos);
            string targetValue = command.Substring(pos + 1, command.Length - pos - 1);
            string[] values = targetValue.Split(',');
            // Without the SD card the update folder cannot be made, so the block is refused before
            // any data is decoded.
            if (!Directory.Exists(FilePath.SDCard))
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionError, commandInfo);
                return false;
            }
            if (!Directory.Exists(FilePath.AppUpdateZipPath))
            {
                Directory.CreateDirectory(FilePath.AppUpdateZipPath);
            }
            FileStream fileStream = null;
            try
            {
                int dataIndex = 0;
                string targetFileName = UpdagePackage_Default_FileName;
                if (values.Length == 3)
                {
                    dataIndex = 1;
                    targetFileName = values[0];
                }
                bool isLastBlock = false;
                // long.MaxValue stands for no fixed offset; it is used only when isLastBlock is
                // set.
                long lastBlockPosition = long.MaxValue;
                if (values.Length == 4)
                {
                    isLastBlock = true;
                    lastBlockPosition = long.Parse(values[3]);
                }

                // A malformed Base64 string or CRC number throws here and ends in the catch below
                // as an execution error.
                byte[] updateFileData = Convert.FromBase64String(values[dataIndex]);
                ushort userCRC = ushort.Parse((values[dataIndex + 1]));
                CRCEntity crcMgr = new CRCEntity(CRCCoding.ByteOrder);
                ushort CRCValue = crcMgr.Sum(updateFileData);
                if (userCRC != CRCValue)
                {
                    AddMessageToErrorQueue(CustomError.Data_CRC_Error, commandInfo);
                    return false;
                }
                // An existing file is appended to, so blocks must arrive in order, and a file left
                // from an earlier transfer has to be removed first with DeleteHistoryUpdateFile,
                // or the new blocks land after its old content.
                string updatePath = string.Format("{0}\\{1}", FilePath.AppUpdateZipPath, targetFileName);
                if (!File.Exists(updatePath))
                {
                    fileStream = new FileStream(updatePath, FileMode.Create);
                }
                else
                {
                    fileStream = new FileStream(updatePath, FileMode.Append);
                }
                if (isLastBlock)
                    fileStream.Seek(lastBlockPosition, SeekOrigin.Begin);
                fileStream.Write(updateFileData, 0, updateFileData.Length);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteWarn(typeof (SCPICommand), string.Format("msg:{0},StackTrace:{1}", ex.Message, ex.StackTrace));
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }
            finally
            {
                // Closing here runs on every path, so a failed write does not leave the package
                // file held open for the next block.
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Empties the update folder, subfolders included, and answers 1 on success or 0 on
        /// failure; the folder itself is kept, or created if missing.
        /// </summary>
        private static bool DeleteHistoryUpdateFile(CommandInfo commandInfo)
        {
            try
            {
                if (!Directory.Exists(FilePath.SDCard))
                {
                    AddMessageToErrorQueue(CustomError.SDMemory_is_not_found, commandInfo);
                    // The 0 reply goes out on every failure path besides the queued error, so the
                    // host always gets an answer to read.
                    ScpiListener.Entity.WriteToOutBuffer("0");
                    return false;
                }
                if (!Directory.Exists(FilePath.AppUpdateZipPath))
                {
                    Directory.CreateDirectory(FilePath.AppUpdateZipPath);
                }
                DirectoryInfo dir = new DirectoryInfo(FilePath.AppUpdateZipPath);
                FileSystemInfo[] fileinfo = dir.GetFileSystemInfos();
                if (fileinfo.Length > 0)
                {
                    foreach (FileSystemInfo file in fileinfo)
                    {
                        if (file is DirectoryInfo)
                        {
                            DirectoryInfo subdir = new DirectoryInfo(file.FullName);
                            subdir.Delete(true);
                        }
                        else
                        {
                            File.Delete(file.FullName);
                        }
                    }
                }
                ScpiListener.Entity.WriteToOutBuffer("1");
                return true;
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionError, commandInfo);
                ScpiListener.Entity.WriteToOutBuffer("0");
                return false;
            }
        }

        /// <summary>
        /// Starts an update from a package in the update folder, the default one when no name is
        /// given. The second and third parameters are true only when exactly "1".
        /// </summary>
        private static bool GotoUpdate(CommandInfo commandInfo)
        {
            string packageFilePath = string.Empty;
            string packageFileName = string.Empty;
            if (string.IsNullOrEmpty(commandInfo.ParamInfo[0].Value))
            {
                packageFileName = UpdagePackage_Default_FileName;
            }
            else
            {
                packageFileName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            }
            bool isNeedConfirm = (commandInfo.ParamInfo[1].Value == "1") ? true : false;
            bool isShowResult = (commandInfo.ParamInfo[2].Value == "1") ? true : false;
            packageFilePath = string.Format("{0}\\{1}", FilePath.AppUpdateZipPath, packageFileName);
            return Update(packageFilePath, isNeedConfirm, isShowResult, commandInfo);
        }

        /// <summary>
        /// As GotoUpdate, but the first parameter, with its quotes removed, is the full package
        /// path and is used as it is.
        /// </summary>
        private static bool GotoUpdateByPath(CommandInfo commandInfo)
        {
            string packageFilePath = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
            bool isNeedConfirm = (commandInfo.ParamInfo[1].Value == "1") ? true : false;
            bool isShowResult = (commandInfo.ParamInfo[2].Value == "1") ? true : false;
            return Update(packageFilePath, isNeedConfirm, isShowResult, commandInfo);
        }

        /// <summary>
        /// The package file is checked on the calling thread; the update form is made and shown
        /// through the main form's UI thread, as Windows Forms controls must be used from the
        /// thread that owns them.
        /// </summary>
        private static bool Update(string packageFilePath, bool isNeedConfirm, bool isShowResult, CommandInfo commandInfo)
        {
            if (string.IsNullOrEmpty(packageFilePath) || !File.Exists(packageFilePath))
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionError, commandInfo);
                return false;
            }
            try
            {
                UIHelper.UIThread(Program.Mainform, new UIThreadDelegate(() =>
                {
                    UpdateContext updateState = new UpdateContext { packageFilePath = packageFilePath, isNeedConfirm = isNeedConfirm, isShowResult = isShowResult };
                    updateState.ShowUpdateForm();
                }));
            }
            catch
            {
                AddMessageToErrorQueue(ExecutionError.ExecutionError, commandInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts a program and keeps its name in programName, which StopProgram and
        /// QueryProgramState use when given no name. The name gets a leading backslash: "app.exe"
        /// becomes \app.exe.
        /// </summary>
        private static bool RunProgram(CommandInfo commandInfo)
        {
            // Cleared before the checks, so a name that is out of range also forgets the program
            // started before.
            programName = string.Empty;
            // Three characters or more are needed, as two are only the quotes of an empty name.
            if (commandInfo.ParamInfo[0].Value.Length > 2)
            {
                programName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                if (!programName.StartsWith("\\"))
                {
                    programName = "\\" + programName;
                }
            }
            else
            {
                AddMessageToErrorQueue(ExecutionError.InvalidParameterRange, commandInfo);
                return false;
            }

            string commandLine = string.Empty;
            // The command line is optional; an empty or quotes-only value starts the program with
            // no arguments.
            if (commandInfo.ParamInfo[1].Value != string.Empty && commandInfo.ParamInfo[1].Value.Length > 2)
            {
                commandLine = commandInfo.ParamInfo[1].Value.Substring(1, commandInfo.ParamInfo[1].Value.Length - 2);
            }
            try
            {
                // Only one instance is started: if a process of that name already runs, the
                // request is refused with an error.
                if (CEProcess.IsRunning(programName) == false)
                {
                    Process.Start(programName, commandLine);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.RequestDeviceNotRunning, commandInfo);
                    return false;
                }
            }
            catch (Exception)
            {
                AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                return false;
            }

            return true;
        }

        /// <summary>
        /// With no name, kills the program last started by RunProgram and reports an error if it is
        /// not running; with a name, a program that is not running is not an error.
        /// </summary>
        private static bool StopProgram(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo[0].Value == string.Empty)
            {
                if (CEProcess.IsRunning(programName))
                {
                    CEProcess.Kill(programName);
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.RequestDeviceNotRunning, commandInfo);
                    return false;
                }
            }
            else
            {
                string tempProgramName = string.Empty;
                if (commandInfo.ParamInfo[0].Value.Length > 2)
                {
                    tempProgramName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                    if (!tempProgramName.StartsWith("\\"))
                    {
                        tempProgramName = "\\" + tempProgramName;
                    }
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.InvalidParameterRange, commandInfo);
                    return false;
                }
                // Kill is tried only while the program runs; a kill that fails is an execution
                // error.
                if (CEProcess.IsRunning(tempProgramName) && (!CEProcess.Kill(tempProgramName)))
                {
                    AddMessageToErrorQueue(CustomError.Execution_Error, commandInfo);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Answers RUNNING or EXITED for the named program, or for the one last started by
        /// RunProgram when no name is given.
        /// </summary>
        private static bool QueryProgramState(CommandInfo commandInfo)
        {
            if (commandInfo.ParamInfo[0].Value == string.Empty)
            {
                if (CEProcess.IsRunning(programName))
                {
                    ScpiListener.Entity.WriteToOutBuffer("RUNNING");
                }
                else
                {
                    ScpiListener.Entity.WriteToOutBuffer("EXITED");
                }
            }
            else
            {
                string tempProgramName = string.Empty;
                if (commandInfo.ParamInfo[0].Value.Length > 2)
                {
                    tempProgramName = commandInfo.ParamInfo[0].Value.Substring(1, commandInfo.ParamInfo[0].Value.Length - 2);
                    if (!tempProgramName.StartsWith("\\"))
                    {
                        tempProgramName = "\\" + tempProgramName;
                    }
                }
                else
                {
                    AddMessageToErrorQueue(ExecutionError.InvalidParameterRange, commandInfo);
                    return false;
                }
                if (CEProcess.IsRunning(tempProgramName))
                {
                    ScpiListener.Entity.WriteToOutBuffer("RUNNING");
                }
                else
                {
                    ScpiListener.Entity.WriteToOutBuffer("EXITED");
                }
            }
            return true;
        }
    }
}
