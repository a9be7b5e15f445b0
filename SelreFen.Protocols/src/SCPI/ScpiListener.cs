/*
 * Runs a shared SCPI-style command listener. WriteToCommandBuffer queues decoded text from clients
 * in a small bounded buffer. A background thread started by the constructor takes the oldest entry
 * and lets an optional hook or the built-in ScpiParser handle it, dispatching parsed commands by
 * index to handlers registered through AddCommand. Handlers return replies through the output
 * buffer, which ProcessCommand drains and sends to the client, and report failures through the
 * error queue. It also keeps event, enable and status byte registers, where setting an event
 * register recomputes its summary bit and the request-service bit.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SelreFen.Comm.Core;

namespace SelreFen.Protocols.SCPI
{
    public class ScpiListener
    {	
        /// <summary>
        /// Created when the type initialises, and its constructor starts the worker thread, so
        /// first use of the type starts command processing; ProcessCommand reads handler output
        /// through this instance.
        /// </summary>
        private static volatile ScpiListener entity =  new ScpiListener();

        /// <summary>
        /// The parser's custom-command table and CommandHandler are kept index-aligned: every add,
        /// insert and remove touches both at the same position, because ProcessCommand calls
        /// CommandHandler[info.IndexInCustomCommands].
        /// </summary>
        ScpiParser scpiParser;
        List<OnCommandEventHandler> CommandHandler;
        
        /// <summary>
        /// Mirrors whether outBuffer holds elements; the write methods clear it, and a read sets it
        /// again only when it removes the last element.
        /// </summary>
        bool outBufferIsEmpty = true;
        /// <summary>
        /// Static, so it applies to every instance: when true, each reply is prefixed with its
        /// header and OK or ERROR even if the command did not ask for echo.
        /// </summary>
        static bool echoEnabled;

        /// <summary>
        /// Last message given to AddItemToErrorQueue; ProcessCommand resets it before each command,
        /// and the Append methods print it after ERROR.
        /// </summary>
        string errorMessage;
        /// <summary>
        /// New entries go to the end and GetItemFromErrorQueue takes from the end, so errors are
        /// read newest first.
        /// </summary>
        List<string> errorQueue;
        /// <summary>
        /// -1 means no limit; AddItemToErrorQueue explains how a positive limit is applied.
        /// </summary>
        int maxCountOfErrorQueue;
        /// <summary>
        /// First-in first-out: writes append and reads take index 0.
        /// </summary>
        List<OutBufferElement> outBuffer;

        /// <summary>
        /// Event and enable register pairs; setting an event register recomputes its summary bit in
        /// statusByte, but only when the matching StatusByteEnable bit is set.
        /// </summary>
        StatusByteRegister statusByte;
        StatusByteEnableRegister statusByteEnable;
        StandardEventStatusRegister standardEventStatus;
        StandardEventStatusEnableRegister standardEventStatusEnable;
        QuestionableDataStatusRegister questionableDataStatus;
        QuestionableDataStatusEnableRegister questionableDataStatusEnable;
        OperationStatusRegister operationStatus;
        OperationStatusEnableRegister operationStatusEnable;

        public delegate void LogFunctionHandler(Type type, String message);
        
        /// <summary>
        /// Optional callbacks that receive the reporting type and a message; each is checked for
        /// null before it is called.
        /// </summary>
        public LogFunctionHandler LogInfo;
        public LogFunctionHandler LogError;
        /// <summary>
        /// Optional; called when a command fails, and on command-buffer overflow.
        /// </summary>
        public Action BeepAction;
        /// <summary>
        /// Set by WriteToCommandBuffer to wake Go when the buffer is empty; being auto-reset, one
        /// Set releases one wait.
        /// </summary>
        AutoResetEvent listenEvent = new AutoResetEvent(false);
        
        /// <summary>
        /// Pending commands with their clients, shared between WriteToCommandBuffer callers and the
        /// Go thread under syncObj; new input is dropped once commandBufferSize entries are
        /// waiting.
        /// </summary>
        List<CommandBuffer> commandBuffer = new List<CommandBuffer>();
        int commandBufferSize = 10;
        /// <summary>
        /// Optional hook tried before the parser for every command; returning true means the
        /// command is handled and ProcessCommand is skipped.
        /// </summary>
        public Func<string, IClient, bool> ProcessCommandHandle = null;

        public ScpiListener()
        {
            scpiParser = new ScpiParser();

            CommandHandler = new List<OnCommandEventHandler>();
            errorQueue = new List<string>();
            outBuffer = new List<OutBufferElement>();
            
            maxCountOfErrorQueue = -1;

            statusByte = StatusByteRegister.None;
            statusByteEnable = StatusByteEnableRegister.None;
            standardEventStatus = StandardEventStatusRegister.None;
            standardEventStatusEnable = StandardEventStatusEnableRegister.None;
            questionableDataStatus = QuestionableDataStatusRegister.None;
            questionableDataStatusEnable = QuestionableDataStatusEnableRegister.None;
            operationStatus = OperationStatusRegister.None;
            operationStatusEnable = OperationStatusEnableRegister.None;

            // Go never returns; as a background thread it ends with the process.
            Thread t = new Thread(new ThreadStart(Go));
            t.IsBackground = true;
            t.Start();
        }

        #region Properties
        public static ScpiListener Entity
            {
            get{
                return entity;
            }
        }


        public static bool EchoEnabled
        {
            get { return ScpiListener.echoEnabled; }
            set { ScpiListener.echoEnabled = value; }
        }

        public int MaxCountOfErrorQueue
        {
            get { return maxCountOfErrorQueue; }
            set { maxCountOfErrorQueue = value; }
        }

        public bool OutBufferIsEmpty
        {
            get { return outBufferIsEmpty; }
        }

        /// <summary>
        /// Reports the kind of the oldest element, the one the next read returns; false when empty,
        /// so ProcessCommand takes the string path and gets an empty string.
        /// </summary>
        public bool OutBufferDataIsByte
        {
            get
            {
                if (!outBufferIsEmpty)
                {
                    return outBuffer[0].IsBytes;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion

        #region StatusByteRegister
        
		/// <summary>
		/// RequestService is never taken from the caller: it is stripped, then set again only when
		/// some other bit in the value is also enabled in StatusByteEnable. Example: the value has
		/// ErrorQueue and StatusByteEnable has ErrorQueue, so the result is ErrorQueue plus
		/// RequestService; with that enable bit clear, RequestService is dropped.
		/// </summary>
		public StatusByteRegister StatusByte
        {
            get { return statusByte; }
            set 
            {
                StatusByteRegister statusBits = value;
                statusBits &= (~StatusByteRegister.RequestService);
                StatusByteEnableRegister enabledBits = statusByteEnable & (~StatusByteEnableRegister.RequestService);
                if ((((Int32)statusBits & (Int32)enabledBits)) != 0)
                {
                    statusByte = statusBits | StatusByteRegister.RequestService;
                }
                else
                {
                    statusByte = statusBits;
                }
            }
        }

        public StatusByteEnableRegister StatusByteEnable
        {
            get { return statusByteEnable; }
            set { statusByteEnable = value; }
        }

        /// <summary>
        /// Stores the value, then sets or clears the StandardEvent summary bit by whether any
        /// stored bit is also enabled; going through StatusByte recomputes RequestService. If
        /// StandardEvent is not enabled in StatusByteEnable, the summary bit is left as it was.
        /// </summary>
        public StandardEventStatusRegister StandardEventStatus
        {
            get { return standardEventStatus; }
            set 
            { 
                standardEventStatus = value;
                if ((statusByteEnable & StatusByteEnableRegister.StandardEvent) != 0)
                {
                    if ((((Int32)standardEventStatus & (Int32)standardEventStatusEnable)) != 0)
                    {
                        StatusByte |= StatusByteRegister.StandardEvent;
                    }
                    else
                    {
                        StatusByte &= (~StatusByteRegister.StandardEvent);
                    }
                }
            }
        }

        public StandardEventStatusEnableRegister StandardEventStatusEnable
        {
            get { return standardEventStatusEnable; }
            set { standardEventStatusEnable = value; }
        }

        /// <summary>
        /// Same summary logic as StandardEventStatus, for the QuestionableData bit.
        /// </summary>
        public QuestionableDataStatusRegister QuestionableDataStatus
        {
            get { return questionableDataStatus; }
            set 
            {
                questionableDataStatus = value;
                if ((statusByteEnable & StatusByteEnableRegister.QuestionableData) != 0)
                {
                    if ((((Int32)questionableDataStatus & (Int32)questionableDataStatusEnable)) != 0)
                    {
                        StatusByte |= StatusByteRegister.QuestionableData;
                    }
                    else
                    {
                        StatusByte &= (~StatusByteRegister.QuestionableData);
                    }
                }
            }
        }

        public QuestionableDataStatusEnableRegister QuestionableDataStatusEnable
        {
            get { return questionableDataStatusEnable; }
            set { questionableDataStatusEnable = value; }
        }

        /// <summary>
        /// Same summary logic as StandardEventStatus, for the OperationStatus bit.
        /// </summary>
        public OperationStatusRegister OperationStatus
        {
            get { return operationStatus; }
            set 
            { 
                operationStatus = value;
                if ((statusByteEnable & StatusByteEnableRegister.OperationStatus) != 0)
                {
                    if ((((Int32)operationStatus & (Int32)operationStatusEnable)) != 0)
                    {
                        StatusByte |= StatusByteRegister.OperationStatus;
                    }
                    else
                    {
                        StatusByte &= (~StatusByteRegister.OperationStatus);
                    }
                }
            }
        }

        public OperationStatusEnableRegister OperationStatusEnable
        {
            get { return operationStatusEnable; }
            set { operationStatusEnable = value; }
        }

        #endregion
                
        #region ErrorQueue
        /// <summary>
        /// Builds code,"text;header params", where code is the numeric CommandError value and text
        /// is its enum name with underscores turned into spaces; Trim drops the trailing space when
        /// ParamPart is empty.
        /// </summary>
        string FormatErrorMessage(CommandInfo info)
        {
            string errorText = info.ErrorMessage.ToString().Replace("_", " ");
            string header = String.Format("{0} {1}", info.HeaderPart, info.ParamPart);
            string errorEntry = String.Format("{0},\"{1};{2}\"", (int)info.ErrorMessage, errorText, header.Trim());
            return errorEntry;
        }

        public void AddItemToErrorQueue(string errorMessage, ErrorType errorType)
        {
            this.errorMessage = errorMessage;

            // With limit N, entries are added while the queue holds fewer than N-1; at N-1 an
            // overflow entry is added, and later messages are dropped. Example N=3: the first two
            // errors are stored, the third becomes the overflow entry, and a fourth is discarded.
            if ((maxCountOfErrorQueue == -1) || (errorQueue.Count + 1 < maxCountOfErrorQueue))
            {
                errorQueue.Add(errorMessage);
            }
            else if (errorQueue.Count + 1 == maxCountOfErrorQueue)
            {
                errorQueue.Add("-350,\"Queue overflow\"");
            }
  
            // Status bits are updated even when the message itself was dropped by the limit.
            if ((statusByteEnable & StatusByteEnableRegister.ErrorQueue) != 0)
            {
                StatusByte |= StatusByteRegister.ErrorQueue;
            }

            // Each listed error type sets one event bit through the StandardEventStatus setter,
            // which may in turn raise the StandardEvent summary bit and RequestService; other
            // types set none.
            if (errorType == ErrorType.CommandError)
            {
                StandardEventStatus |= StandardEventStatusRegister.CommandError;
            }
            else if (errorType == ErrorType.ExecutionError)
            {
                StandardEventStatus |= StandardEventStatusRegister.ExecutionError;
            }
            else if (errorType == ErrorType.DeviceSpecificError)
            {
                StandardEventStatus |= StandardEventStatusRegister.DeviceSpecificError;
            }
            else if (errorType == ErrorType.QueryError)
            {
                StandardEventStatus |= StandardEventStatusRegister.QueryError;
            }
        }

        /// <summary>
        /// Removes and returns the newest entry, or a no-error entry when empty. Once the queue is
        /// empty, the ErrorQueue summary bit is cleared, but only if that bit is enabled.
        /// </summary>
        public string GetItemFromErrorQueue()
        {
            string error = string.Empty;
            if (errorQueue.Count != 0)
            {
                error = errorQueue[errorQueue.Count - 1];
                errorQueue.RemoveAt(errorQueue.Count - 1);
            }
            else
            {
                error = "0,\"No error\"";
            }

            if (errorQueue.Count == 0)
            {
                if ((statusByteEnable & StatusByteEnableRegister.ErrorQueue) != 0)
                {
                    StatusByte &= (~StatusByteRegister.ErrorQueue);
                }
            }

            return error;
        }

        public void ClearErrorQueue()
        {
            errorQueue.Clear();
            if ((statusByteEnable & StatusByteEnableRegister.ErrorQueue) != 0)
            {
                StatusByte &= (~StatusByteRegister.ErrorQueue);
            }
        }
        #endregion

        #region OutputBuffer
        /// <summary>
        /// Text is stored as given; even an empty string marks the buffer non-empty.
        /// </summary>
        public void WriteToOutBuffer(String data)
        {
            outBuffer.Add(new OutBufferElement(data, false));
            this.outBufferIsEmpty = false;
        }

        /// <summary>
        /// Bytes are stored as Base64 text flagged IsBytes so one list can carry both kinds; a null
        /// or empty array is ignored.
        /// </summary>
        public void WriteToOutBuffer(byte[] data)
        {
            if ((data != null) && (data.Length > 0))
            {
                string s = Convert.ToBase64String(data);
                outBuffer.Add(new OutBufferElement(s, true));
                this.outBufferIsEmpty = false;
            }
        }

        /// <summary>
        /// Takes the oldest element and decodes it from Base64, so callers check
        /// OutBufferDataIsByte first: decoding a plain-text element would throw FormatException if
        /// it is not valid Base64.
        /// </summary>
        public byte[] ReadBytesFromOutBuffer()
        {
            if (!outBufferIsEmpty)
            {
                OutBufferElement e = outBuffer[0];
                outBuffer.RemoveAt(0);
                byte[] buffer = Convert.FromBase64String(e.Data);
                if (outBuffer.Count == 0)
                {
                    outBufferIsEmpty = true;
                }
                return buffer;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the oldest element's text unchanged, so a byte element comes back as its Base64
        /// string; returns an empty string when nothing is queued.
        /// </summary>
        public string ReadStringFromOutBuffer()
        {
            if (!outBufferIsEmpty)
            {
                OutBufferElement e = outBuffer[0];
                outBuffer.RemoveAt(0);
                if (outBuffer.Count == 0)
                {
                    outBufferIsEmpty = true;
                }
                return e.Data;
            }
            else
            {
                return string.Empty;
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Registration order becomes the index the parser reports for a command, which selects its
        /// handler.
        /// </summary>
        public void AddCommand(SCommand command)
        {
            CommandHandler.Add(command.Handler);
            scpiParser.AddCustomCommand(command.Command);
        }

        /// <summary>
        /// An index outside 0..Count does nothing; an index equal to Count appends.
        /// </summary>
        public void InsertCommand(int index, SCommand command)
        {
            if ((index < 0) || (index > CommandHandler.Count))
            {
                return;
            }
            CommandHandler.Insert(index, command.Handler);
            scpiParser.InsertCustomCommand(index, command.Command);
        }

        public void AddCommands(params SCommand[] commands)
        {
            foreach (SCommand command in commands)
            {
                CommandHandler.Add(command.Handler);
                scpiParser.AddCustomCommand(command.Command);
            }
        }

        /// <summary>
        /// Each command goes one slot after the previous one, so the array keeps its order; if the
        /// start index is out of range, every insert is skipped.
        /// </summary>
        public void InsertCommands(int index, SCommand[] commands)
        {
            foreach (SCommand command in commands)
            {
                this.InsertCommand(index, command);
                index++;
            }
        }

        /// <summary>
        /// Finds the header's index through the parser and removes that index from both lists;
        /// returns false when the lookup gives -1.
        /// </summary>
        public bool RemoveCommand(string head)
        {
            int index = FindCommandIndex(head);
            if (index == -1)
            {
                return false;
            }
            else
            {
                CommandHandler.RemoveAt(index);
                scpiParser.RemoveCustomCommandAt(index);
                return true;
            }
        }

        /// <summary>
        /// The valid range is 0 to Count-1; anything else returns false with no change.
        /// </summary>
        public bool RemoveCommandAt(int index)
        {
            if ((index < 0) || (index > CommandHandler.Count - 1))
            {
                return false;
            }
            else
            {
                CommandHandler.RemoveAt(index);
                scpiParser.RemoveCustomCommandAt(index);
                return true;
            }
        }

        public CustomCommandInfo[] GetCommands()
        {
            return scpiParser.GetCustomCommands();
        }

        public CustomCommandInfo GetCommandAt(int index)
        {
            return scpiParser.GetCustomCommandAt(index);
        }

        public int FindCommandIndex(string head)
        {
            return scpiParser.FindCommandIndex(head);
        }

        #endregion

        #region Units
        /// <summary>
        /// Units are kept only in the parser; the handler list is not involved.
        /// </summary>
        public void AddUnit(UnitInfo unit)
        {
            scpiParser.AddCustomUnit(unit);
        }

        public void AddUnits(params UnitInfo[] units)
        {
            foreach (UnitInfo unit in units)
            {
                scpiParser.AddCustomUnit(unit);
            }
        }

        public bool RemoveUnit(string unitName)
        {
            return scpiParser.RemoveCustomUnit(unitName);
        }

        public UnitInfo[] GetUnits()
        {
            return scpiParser.GetCustomUnits();
        }
        #endregion
        #region Process command
        /// <summary>
        /// Parses the message into one CommandInfo per command and runs them in order. After each
        /// handler, one output element is drained: bytes go straight to the client, and text joins
        /// a single reply. Processing stops at the first handler returning false, the first
        /// exception, or the first parse error. Only the last two are queued as errors and make the
        /// result false; a handler returning false still leaves it true.
        /// </summary>
        public bool ProcessCommand(String message, IClient client)
        {
            CommandInfo[] commandInfo = scpiParser.GetCommandsInfo(message);
            
            bool res = true;
            StringBuilder output = new StringBuilder();
            foreach (CommandInfo info in commandInfo)
            {
                // Reset so the Append methods print only an error raised during this command.
                errorMessage = string.Empty;
                if (info.ErrorMessage == CommandError.No_error)
                {
                    try
                    {
                        // A static field on CommandInfo, overwritten for each command, through
                        // which a handler reaches the client being served.
                        CommandInfo.Client = client;
                        info.Success = CommandHandler[info.IndexInCustomCommands](info);
                        // Only one out-buffer element is taken per command; any further elements a
                        // handler wrote stay queued.
                        if (OutBufferDataIsByte)
                        {
                            byte[] buffer = Entity.ReadBytesFromOutBuffer();
                            client.Send(buffer);
                        }
                        else
                        {
                            string data = Entity.ReadStringFromOutBuffer();
                            AppendDataToOutput(info, output, data);
                        }

                        if (!info.Success)
                        {
                            break;
                        }
                    }
                    catch
                    {
                        // A throw from the handler or from sending is queued as an execution
                        // error, in the same code,"text;header" layout that FormatErrorMessage
                        // builds.
                        info.Success = false;
                        string errorText = ExecutionError.Execution_error.ToString().Replace("_", " ");
                        string header = String.Format("{0} {1}", info.HeaderPart, info.ParamPart);
                        string errorEntry = String.Format("{0},\"{1};{2}\"", (int)ExecutionError.Execution_error, errorText, header.Trim());

                        res = false;
                        AddItemToErrorQueue(errorEntry, ErrorType.ExecutionError);
                        AppendErrorToOutput(info, output);
                        break;
                    }
                }
                else
                {
                    // A command the parser flagged is never run; its error is queued as a command
                    // error, and later commands in the message are skipped.
                    res = false;
                    AddItemToErrorQueue(FormatErrorMessage(info), ErrorType.CommandError);
                    AppendErrorToOutput(info, output);
                    break;
                }
            }
            // Only the text reply is sent here; byte replies were already sent per command.
            if (output.Length > 0) client.Send(output.ToString());
            return res;
        }

        /// <summary>
        /// Has the handler signature and succeeds without writing output.
        /// </summary>
        public static bool DoNothing(CommandInfo commandInfo)
        {
            return true;
        }       

        /// <summary>
        /// Echo is off when EchoState is -1, even if EchoEnabled is set; otherwise IsEcho or the
        /// global flag turns it on. The entry is the header, ERROR and errorMessage, which here is
        /// the entry just queued, because AddItemToErrorQueue runs before this. Without echo,
        /// nothing is written.
        /// </summary>
        public void AppendErrorToOutput(CommandInfo info, StringBuilder output)
        {
            if ((info.EchoState != -1) && (info.IsEcho || EchoEnabled))
            {
                if (output.Length > 0)
                {
                    output.Append(";");
                }
                output.Append(string.Format("{0},{1},{2}",
                    info.HeaderPart, "ERROR", errorMessage));
            }
        }

        /// <summary>
        /// Info.Success is already set when ProcessCommand calls this, so with echo a failed
        /// handler gives header,ERROR,message with whatever message it queued, and a success gives
        /// header,OK,data. Without echo only non-empty data is added, joined by ';': outputs "A",
        /// "" and "B" give "A;B".
        /// </summary>
        public void AppendDataToOutput(CommandInfo info, StringBuilder output, string data)
        {
            if ((info.EchoState != -1) && (info.IsEcho || EchoEnabled))
            {
                if (output.Length > 0)
                {
                    output.Append(";");
                }
                if (info.Success)
                    output.Append(string.Format("{0},{1},{2}",
                                            info.HeaderPart, "OK", data));
                else
                    output.Append(string.Format("{0},{1},{2}",
                    info.HeaderPart, "ERROR", errorMessage));
            }
            else
            {
                if (string.IsNullOrEmpty(data))
                    return;
                
                if (output.Length > 0)
                {
                    output.Append(";");
                }
                output.Append(data);
            }                        
        }
        #endregion

        /// <summary>
        /// Rounds half away from zero: adding or subtracting 0.5 before the int cast truncates
        /// toward zero, so 2.5 gives 3, -2.5 gives -3, and -2.4 gives -2.
        /// </summary>
        public static int DecimalRound(float value)
        {
            if (value >= 0)
            {
                return (int)(value + 0.5f);
            }
            else
            {
                return (int)(value - 0.5f);
            }
        }

        /// <summary>
        /// Guards commandBuffer between WriteToCommandBuffer callers and the Go thread.
        /// </summary>
        object syncObj = new object();
        /// <summary>
        /// Decodes the bytes as UTF-8, trims whitespace and then NUL characters, and queues the
        /// text with its client, waking Go. Trim order matters: "*IDN?\0\0" becomes "*IDN?", but
        /// "*IDN?\n\0" keeps its newline. Text that ends up empty is dropped.
        /// </summary>
        public void WriteToCommandBuffer(byte[] buffer, IClient client)
        {
            lock (syncObj)
            {
                if ((buffer == null) || (client == null)) return;                
                
                string cmd = Encoding.UTF8.GetString(buffer, 0, buffer.Length).Trim();
                string s = cmd.Trim(new char[] {'\0'});                
                if (String.IsNullOrEmpty(s)) return;

                // With 10 entries pending the command is discarded. Only when BeepAction is set is
                // the overflow also recorded, added straight to errorQueue without the
                // MaxCountOfErrorQueue check or any status-bit update.
                if (commandBuffer.Count < commandBufferSize)
                {
                    commandBuffer.Add(new CommandBuffer(s, client));
                    listenEvent.Set();
                    
                }
                else
                {
                    if (BeepAction != null)  
                    {
                        BeepAction();
                        errorQueue.Add("-350,\"Queue overflow\"");
                    }
                }
            }
        }

        /// <summary>
        /// Worker loop on the constructor's background thread. It takes the oldest pending command
        /// without removing it; finally removes it, so a failing command is not run again. The hook
        /// gets the first try; if the hook is absent or returns false, ProcessCommand runs, and a
        /// false result calls BeepAction. Exceptions, including socket errors while sending, are
        /// logged and swallowed so the loop keeps running.
        /// </summary>
        private void Go()
        {
            while (true)
            {
                if (commandBuffer.Count > 0)
                {
                    try
                    {
                        CommandBuffer b;
                        lock (syncObj)
                        {
                            b = commandBuffer[0];
                        }

                        // A null entry or field is raised as an exception so the shared catch logs
                        // it and finally still removes the entry.
                        if ((b == null) || (b.Command == null) || (b.Client == null))
                        {
                            string s = string.Empty;
                            if (b == null)
                                s = "cmdBuffer is null";
                            else
                                s = string.Format("cmdBuffer.Command and .Client is null: {0}, {1}", b.Command == null ? "true" : "false", b.Client == null ? "true" : "false");

                            throw new NullReferenceException(s);
                        }

                        string cmd = b.Command;
                        IClient client = b.Client;

                        // Only the first 200 characters go to the log; the full command is still
                        // processed.
                        if (cmd.Length > 200)
                        {
                            if (LogInfo != null) LogInfo(typeof(ScpiListener), String.Format("Remote: {0},{1}", client.ToString(), cmd.Substring(0, 200)));
                        }
                        else
                        {
                            if (LogInfo != null) LogInfo(typeof(ScpiListener), String.Format("Remote: {0},{1}", client.ToString(), cmd));
                        }

                        if (ProcessCommandHandle != null)
                        {
                            if (ProcessCommandHandle(cmd, client)) { }
                            else
                            {
                                if (!ProcessCommand(cmd, client))
                                {
                                    if (BeepAction != null)
                                        BeepAction();
                                }
                            }
                        }
                        else
                        {
                            if (!ProcessCommand(cmd, client))
                            {
                                if (BeepAction != null)
                                    BeepAction();
                            }
                        }
                    }
                    catch (SocketException sx)
                    {
                        if (LogError != null) LogError(GetType(), String.Format("iComm: {0}, {1}", sx.Message, sx.ErrorCode));
                    }
                    catch (Exception ex)
                    {
                        if (LogError != null) LogError(GetType(), String.Format("iComm: {0}", ex.Message));
                    }
                    finally {
                        lock (syncObj)
                        {
                            commandBuffer.RemoveAt(0);
                        }
                    }
                    // Short pause after each command before the buffer is checked again.
                    Thread.Sleep(10);                    
                }
                else
                {
                    // A Set made while no thread waits keeps the auto-reset event signalled, so a
                    // command added between the Count check and this wait still wakes the loop.
                    listenEvent.WaitOne();
                }                
            }
        }    
    }
}
