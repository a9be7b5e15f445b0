/*
 * Registers the IEEE 488.2 common commands, plus *HELP? and *ECHO, with the ScpiListener singleton
 * and implements each as a static handler. Each handler here receives the parsed CommandInfo,
 * reads or changes the register and echo state held by ScpiListener.Entity, and returns true. The
 * two enable-register setters instead return false on bad input, after AddMessageToErrorQueue logs
 * the problem, sounds the error tone and queues an error entry. Queries answer by writing text to
 * the listener's output buffer. InitialSystemCommands must run before the listener can dispatch
 * any of these headers.
 */
using VALDENOR.Core.Settings;
using System;
using System.Collections.Generic;
using SelreFen.OS;
using SelreFen.Protocols.SCPI;

namespace VALDENOR.Communication.SCPI
{
    /// <summary>
    /// 命令處理
    /// </summary>
    public class SCPICommand
    {
        /// <summary>
        /// IEEE 488.2 CLS
        /// </summary>
        private static bool ClearStatus(CommandInfo commandInfo)
        {
            // Clears the four status registers and the error queue; the enable registers set by
            // *ESE and *SRE keep their values.
            ScpiListener.Entity.StatusByte = StatusByteRegister.NoRequestingService;
            ScpiListener.Entity.StandardEventStatus = StandardEventStatusRegister.NoEvent;
            ScpiListener.Entity.QuestionableDataStatus = QuestionableDataStatusRegister.NoEvent;
            ScpiListener.Entity.OperationStatus = OperationStatusRegister.NoEvent;
            ScpiListener.Entity.ClearErrorQueue();
            return true;
        }

        /// <summary>
        /// IEEE 488.2 ESE
        /// </summary>
        private static bool SetStandardEventStatusEnableRegister(CommandInfo commandInfo)
        {
            // The first parameter is parsed as a float, rounded with DecimalRound, and must then
            // lie in 0..255 inclusive. For example, 256 is rejected, an out-of-range error is
            // queued and the register keeps its old value.
            if (!(0 <= ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value)) &&
                 ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value)) <= 255))
            {
                AddMessageToErrorQueue(ExecutionError.Data_Out_Of_Range, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.StandardEventStatusEnable = (StandardEventStatusEnableRegister)ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
                return true;
            }
        }


        /// <summary>
        /// IEEE 488.2 ESE?
        /// </summary>
        private static bool QueryStandardEventStatusEnableRegister(CommandInfo commandInfo)
        {
            // Replies with the register as a decimal integer.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}", ((int)ScpiListener.Entity.StandardEventStatusEnable).ToString()));
            return true;
        }

        /// <summary>
        /// IEEE 488.2 ESR?
        /// </summary>
        private static bool QueryStandardEventStatusRegister(CommandInfo commandInfo)
        {
            // Read-and-clear: the value is reported and then reset to NoEvent, so a second query
            // reports only events recorded in between.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}", ((int)ScpiListener.Entity.StandardEventStatus).ToString()));
            ScpiListener.Entity.StandardEventStatus = StandardEventStatusRegister.NoEvent;
            return true;
        }

        /// <summary>
        /// IEEE 488.2 IDN?
        /// </summary>
        private static bool QueryIdentification(CommandInfo commandInfo)
        {
            string serialNumber = VALDENORHost.SerialNumber;
            string version = VALDENORHost.AppVersion.ToString();
            // Reply format is the quoted serial, then the fixed model text and the version. For
            // example, serial A1 and version 1.2 give 'A1',VALDENOR-HOST 1.2.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("'{0}',{1} {2}", serialNumber, "VALDENOR-HOST", version));
            return true;
        }

        /// <summary>
        /// IEEE 488.2 OPC
        /// </summary>
        private static bool SetOperationCompleteStatus(CommandInfo commandInfo)
        {
            // ORs in the Operation_Completed bit, leaving other event bits as they were.
            ScpiListener.Entity.StandardEventStatus |= StandardEventStatusRegister.Operation_Completed;
            return true;
        }

        private static bool QueryOperationCompleteStatus(CommandInfo commandInfo)
        {
            // Answers 1 immediately; no pending operations are checked here.
            ScpiListener.Entity.WriteToOutBuffer("1");
            return true;
        }

        /// <summary>
        /// IEEE 488.2 RST
        /// </summary>
        private static bool Reset(CommandInfo commandInfo)
        {
            Native.Reboot();

            return true;
        }

        /// <summary>
        /// IEEE 488.2 SRE
        /// </summary>
        private static bool SetStatusByteEnableRegister(CommandInfo commandInfo)
        {
            // Same 0..255 check as *ESE, applied to the status byte enable register.
            if (!(0 <= ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value)) &&
                 ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value)) <= 255))
            {
                AddMessageToErrorQueue(ExecutionError.Data_Out_Of_Range, commandInfo);
                return false;
            }
            else
            {
                ScpiListener.Entity.StatusByteEnable = (StatusByteEnableRegister)ScpiListener.DecimalRound(float.Parse(commandInfo.ParamInfo[0].Value));
                return true;
            }
        }

        /// <summary>
        /// IEEE 488.2 SRE?
        /// </summary>
        private static bool QueryStatusByteEnableRegister(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}", ((int)ScpiListener.Entity.StatusByteEnable).ToString()));
            return true;
        }

        /// <summary>
        /// IEEE 488.2 STB?
        /// </summary>
        private static bool QueryStatusByteRegister(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(string.Format("{0}", ((int)ScpiListener.Entity.StatusByte).ToString()));
            return true;
        }

        private static void AddMessageToErrorQueue(ExecutionError error, CommandInfo commandInfo)
        {
            BeepError();
            // Header and parameter are joined with a space and trimmed, so an empty ParamPart
            // leaves no trailing space. Example: Data_Out_Of_Range for *ESE with parameter 300
            // becomes <code>,"Data Out Of Range;*ESE 300", where <code> is the enum's integer
            // value.
            string command = string.Format("{0} {1}", commandInfo.HeaderPart, commandInfo.ParamPart);
            string errorMessage = string.Format("{0},\"{1};{2}\"", (int)error, error.ToString().Replace("_", " "), command.Trim());
            SelreFen.IO.Log.LogHelper.WriteError(typeof(SCPICommand), errorMessage);
            ScpiListener.Entity.AddItemToErrorQueue(errorMessage, ErrorType.QueueError);
        }

        private static void BeepError()
        {
            VALDENOR.Core.Sound.Error();
        }

        private static bool QueryHelp(CommandInfo commandInfo)
        {
            int count = 0;
            List<string> list = new List<string>();
            var commands = ScpiListener.Entity.GetCommands();
            // With no argument, the pattern captures the first word of each head after an optional
            // '[' and lists each distinct word once. Heads starting with '*' give no capture,
            // since \w excludes it. With an argument, the text is escaped and matched
            // case-insensitively as a prefix of the head, and the full command text is listed.
            string pattern = commandInfo.ParamInfo[0].Value == string.Empty ? @"^\[?([\w]+)" : string.Format(@"^\[?{0}", System.Text.RegularExpressions.Regex.Escape(commandInfo.ParamInfo[0].Value));

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (var item in commands)
            {
                if (commandInfo.ParamInfo[0].Value == string.Empty)
                {
                    string key = regex.Match(item.Head).Groups[1].Value;
                    if (!string.IsNullOrEmpty(key) && !list.Contains(key))
                    {
                        list.Add(key);
                        count++;
                    }
                }
                else
                {
                    if (regex.IsMatch(item.Head))
                    {
                        list.Add(item.Command);
                        count++;
                    }
                }
            }
            // The reply starts with the fixed V01.00 header and the match count, then a blank
            // line, then one entry per CRLF-separated line.
            ScpiListener.Entity.WriteToOutBuffer(string.Format("V01.00 Total:{0}\r\n\r\n", count) + string.Join("\r\n", list.ToArray()));
            return true;
        }

        private static bool SetEchoState(CommandInfo commandInfo)
        {
            // Turning echo off while it is on flags this command as echoed. Any value other than
            // exactly "1", such as "2" or "1.0", disables echo.
            if (commandInfo.ParamInfo[0].Value == "0" && ScpiListener.EchoEnabled)
                commandInfo.IsEcho = true;
            ScpiListener.EchoEnabled = commandInfo.ParamInfo[0].Value == "1";
            return true;
        }

        private static bool QueryEchoState(CommandInfo commandInfo)
        {
            ScpiListener.Entity.WriteToOutBuffer(ScpiListener.EchoEnabled ? "1" : "0");
            return true;
        }

        public static void InitialSystemCommands()
        {
            ScpiListener scpiListener = ScpiListener.Entity;
            // The query and set forms of a command are separate entries with separate handlers.
            scpiListener.AddCommands(new SCommand("*CLS", ClearStatus),
                                            new SCommand("*ESE  <Numeric>", SetStandardEventStatusEnableRegister),
                                            new SCommand("*ESE?", QueryStandardEventStatusEnableRegister),
                                            new SCommand("*ESR?", QueryStandardEventStatusRegister),
                                            new SCommand("*IDN?", QueryIdentification),
                                            new SCommand("*OPC", SetOperationCompleteStatus),
                                            new SCommand("*OPC?", QueryOperationCompleteStatus),
                                            new SCommand("*RST", Reset),
                                            new SCommand("*SRE  <Numeric>", SetStatusByteEnableRegister),
                                            new SCommand("*SRE?", QueryStatusByteEnableRegister),
                                            new SCommand("*STB?", QueryStatusByteRegister),
                                            new SCommand("*WAI", ScpiListener.DoNothing),
                                            new SCommand("*HELP? [<UnquoStr>]", QueryHelp),
                                            new SCommand("*ECHO <Numeric>", SetEchoState),
                                            new SCommand("*ECHO?", QueryEchoState)
                                            );
        }
    }
}
