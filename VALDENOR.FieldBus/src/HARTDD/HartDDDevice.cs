/*
 * A HART device whose commands, parameters, menus and response codes come from an XML device
 * description. A description is first stored in _DDXmlDoc, either looked up by the device's
 * manufacturer, type and revision or taken from the default description. ParseDeviceDescription
 * then fills the command, parameter, menu and response-code lists and seeds identity parameters
 * from IdentifierInfo, so loading must come before parsing. SendCommand routes each command one of
 * three ways: property commands read or write a property of this object by reflection,
 * special-logic commands invoke a method named after the command, and all others become frames
 * sent over the shared data link. DispatchCommandData handles received frames that carry a
 * command, as those SendCommand builds do, and parses their reply data into it. Parameter changes
 * reach subscribers through OnParamChanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Reflection;
using System.Runtime.InteropServices;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.DataLink;
using VALDENOR.FieldBus.HART.Common;

using VALDENOR.FieldBus.HARTDD.Parser.Xml;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace VALDENOR.FieldBus.HARTDD
{
    public class HartDDDevice : HartCommonDevice
    {
        /// <summary>
        /// Set from the class attribute of the /DEVICE root during a successful parse; null until
        /// then.
        /// </summary>
        string deviceClassName;
        object synObject = new object();

        /// <summary>
        /// Holds the document that ParseDeviceDescription reads; null until one of the load methods
        /// sets it.
        /// </summary>
        XmlDocument _DDXmlDoc = null;
        HartMenu menu = null;
        /// <summary>
        /// These three lists start empty and are only replaced, all together, when a parse
        /// succeeds.
        /// </summary>
        List<Param> paramList = new List<Param>();
        List<HARTCommand> commandList = new List<HARTCommand>();
        List<ResponseCode> responseCodeList = new List<ResponseCode>();

        public HartDDDevice(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
        }

        /// <summary>
        /// Frames with no command attached go to the base handling. Otherwise status byte 1 becomes
        /// DeviceStatus, and status byte 0 with its top bit masked off gives the code. Example:
        /// status byte 0x85 on a frame that is not comm status gives code 0x05; if that code is not
        /// a warning, a command error is returned and the reply data is not parsed.
        /// </summary>
        internal override HartError DispatchCommandData(HartFrame rcvFrame)
        {
            if (rcvFrame.HartCommand == null)
                return base.DispatchCommandData(rcvFrame);
            
            HartError dataHartError = HartError.NoError;

            DeviceStatus = rcvFrame.Status[1];

            if (rcvFrame.IsCommStatus)
                dataHartError = new HartCommunicationError(rcvFrame.Command, (byte)(rcvFrame.Status[0] & (byte)0x7f));
            else
            {
                byte errorStatus = (byte)(rcvFrame.Status[0] & (byte)0x7F);
                // The HartCommandError built here only serves the IsWarning test. A zero or
                // warning code falls through to parsing, so the result stays NoError unless
                // ParseReplyData fails.
                if ((errorStatus != 0) && (!(new HartCommandError(rcvFrame.Command, errorStatus)).IsWarning))
                {
                    dataHartError = new HartCommandError(rcvFrame.Command, errorStatus);
                }
                else
                {
                    if (rcvFrame.HartCommand.ParseReplyData(rcvFrame.Data, 0, rcvFrame.DataCount) == false)
                        dataHartError = HartError.CommandParseError(rcvFrame.Command);
                }
            }

            return dataHartError;
        }

        /// <summary>
        /// Uses the request bytes the command builds for itself.
        /// </summary>
        public HartError SendCommand(ICommand hartCommand)
        {
            // The command carries its own request data.
            return SendCommand(hartCommand, hartCommand.GetRequestData());
        }

        /// <summary>
        /// Throws for a null command. Property commands touch this object through reflection.
        /// Special-logic commands invoke a matching public method. Any other command is framed and
        /// sent, and the data link's result is returned.
        /// </summary>
        public HartError SendCommand(ICommand hartCommand, byte[] data)
        {
            HartError retError = null;

            if (hartCommand == null) throw new ArgumentNullException();
            try
            {
                // Without identity info there is no address to send to, so an unexpected-device
                // error is published and returned and nothing is sent.
                if (this.IdentifierInfo == null)
                {
                    retError = HartError.UnexpectedDeviceError((byte)hartCommand.Number);
                    this.Hart.ErrorPublished(new HartErrorReceivedEventArgs(retError));
                }
                else
                {
                    HartFrame hartFrame;

                    if (hartCommand is HARTPropertyCommand)
                    {
                        HARTPropertyCommand propertyCommand = (HARTPropertyCommand)hartCommand;

                        // The property is looked up on the runtime type, so properties a derived
                        // device declares are found as well.
                        PropertyInfo propertyInfo = this.GetType().GetProperty(propertyCommand.PropertyParam.Name);
                        if (propertyInfo == null)
                        {
                            retError = new HartError(HartErrorCode.CommandParse, "Property command get null property", 0);
                            this.Hart.ErrorPublished(new HartErrorReceivedEventArgs(retError));
                        }
                        else
                        {
                            // The matching parameter is marked Bad before the accessor runs, so an
                            // exception from the accessor leaves it Bad.
                            Param param = this.FindParam(propertyCommand.PropertyParam.Name);
                            param.Status = ParamStatus.Bad;
                            try
                            {
                                if (propertyCommand.Operation == OperationTypes.Read)
                                {
                                    object v = propertyInfo.GetGetMethod().Invoke(this, null);
                                    propertyCommand.PropertyParam.SetValue(v);
                                }
                                else if (propertyCommand.Operation == OperationTypes.Write)
                                    propertyInfo.GetSetMethod().Invoke(this, new object[] { propertyCommand.PropertyParam.Value });

                                // After a read or a write, the parameter gets the value both as an
                                // object and as big-endian bytes. For any other operation no
                                // accessor runs, but the value is still copied.
                                param.SetValue(propertyCommand.PropertyParam.Value);
                                Param.SetValue(param, param.ToBigEndianBytes(propertyCommand.PropertyParam.Value), 0);
                            }
                            catch (Exception ex)
                            {
                                param.Status = ParamStatus.Bad;
                                throw ex;
                            }
                            retError = HartError.NoError;
                        }
                    }
                    else if (hartCommand is HARTSpecialLogicCommand)
                    {
                        HARTSpecialLogicCommand cmd = (HARTSpecialLogicCommand)hartCommand;
                        // The method name is the command name trimmed, with underscores removed;
                        // for example "Read_Loop_Current" becomes "ReadLoopCurrent". The method
                        // must accept the request bytes as its single argument and return a
                        // HartError.
                        MethodInfo methodInfo = this.GetType().GetMethod(cmd.Name.Trim().Replace("_", ""));
                        if (methodInfo == null)
                        {
                            retError = new HartError(HartErrorCode.CommandParse, "Method command get null method", 0);
                            this.Hart.ErrorPublished(new HartErrorReceivedEventArgs(retError));
                        }
                        else
                        {
                            retError = (HartError)methodInfo.Invoke(this, new object[] { cmd.GetRequestData() });
                            // The reply is parsed only when the call succeeded or only warned and
                            // the command defines a reply. A null reply buffer counts as a parse
                            // error, just as a failed parse does.
                            if ((retError.IsNoError || retError.IsWarning) && (cmd.Reply != null))
                            {
                                byte[] rcvData = GetSpecialLogicCommandReplyData(cmd.Name);
                                if (rcvData != null)
                                {
                                    if (!cmd.ParseReplyData(rcvData, 0, rcvData.Length))
                                        retError = HartError.CommandParseError((byte)cmd.Number);
                                }
                                else
                                {
                                    retError = HartError.CommandParseError((byte)cmd.Number);
                                }
                            }
                        }
                    }
                    else
                    {
                        // The frame uses the device's preamble count and unique address. Attaching
                        // the command lets DispatchCommandData parse the reply into it.
                        hartFrame = new HartFrame(IdentifierInfo.Preambles, IdentifierInfo.UniqueAddress, (byte)hartCommand.Number, data);
                        hartFrame.HartCommand = hartCommand;

                        IRuntimeVariables dataLinkVariables = this.Hart.DataLink.RuntimeVariables;
                        // The retry counts are written to the data link's shared runtime variables
                        // before each send.
                        dataLinkVariables.Retries = 1;
                        dataLinkVariables.ResponseRetries = 18;

                        retError = this.Hart.DataLink.SendFrame(hartFrame);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reflection's Invoke wraps exceptions that an accessor or special-logic method
                // throws, so a wrapped HartException is unwrapped and its Error returned. A
                // HartException thrown directly also returns its Error. Any other exception falls
                // through and returns retError as it stood, which is null if no branch had
                // assigned it yet.
                if (ex.InnerException is HartException)
                {
                    HartException hartException = (HartException)ex.InnerException;
                    return hartException.Error;
                }

                if (ex is HartException)
                {
                    return (ex as HartException).Error;
                }
            }
            return retError;
        }

        /// <summary>
        /// Routes commands the same way as the two-argument overload.
        /// </summary>
        public HartError SendCommand(ICommand hartCommand, byte[] data, ushort channel)
        {
            HartError retError = null;

            if (hartCommand == null) throw new ArgumentNullException();
            try
            {
                if (this.IdentifierInfo == null)
                {
                    retError = HartError.UnexpectedDeviceError((byte)hartCommand.Number);
                    this.Hart.ErrorPublished(new HartErrorReceivedEventArgs(retError));
                }
                else
                {
                    HartFrame hartFrame;

                    if (hartCommand is HARTPropertyCommand)
                    {
                        HARTPropertyCommand propertyCommand = (HARTPropertyCommand)hartCommand;

                        PropertyInfo propertyInfo = this.GetType().GetProperty(propertyCommand.PropertyParam.Name);
                        if (propertyInfo == null)
                        {
                            retError = new HartError(HartErrorCode.CommandParse, "Property command get null property", 0);
                            this.Hart.ErrorPublished(new HartErrorReceivedEventArgs(retError));
                        }
                        else
                        {
                            Param param = this.FindParam(propertyCommand.PropertyParam.Name);
                            param.Status = ParamStatus.Bad;
                            try
                            {
                                if (propertyCommand.Operation == OperationTypes.Read)
                                {
                                    object v = propertyInfo.GetGetMethod().Invoke(this, null);
                                    propertyCommand.PropertyParam.SetValue(v);
                                }
                                else if (propertyCommand.Operation == OperationTypes.Write)
                                    propertyInfo.GetSetMethod().Invoke(this, new object[] { propertyCommand.PropertyParam.Value });

                                param.SetValue(propertyCommand.PropertyParam.Value);
                                Param.SetValue(param, param.ToBigEndianBytes(propertyCommand.PropertyParam.Value), 0);
                            }
                            catch (Exception ex)
                            {
                                param.Status = ParamStatus.Bad;
                                throw ex;
                            }
                            retError = HartError.NoError;
                        }
                    }
                    else if (hartCommand is HARTSpecialLogicCommand)
                    {
                        HARTSpecialLogicCommand cmd = (HARTSpecialLogicCommand)hartCommand;
                        MethodInfo methodInfo = this.GetType().GetMethod(cmd.Name.Trim().Replace("_", ""));
                        if (methodInfo == null)
                        {
                            retError = new HartError(HartErrorCode.CommandParse, "Method command get null method", 0);
                            this.Hart.ErrorPublished(new HartErrorReceivedEventArgs(retError));
                        }
                        else
                        {
                            retError = (HartError)methodInfo.Invoke(this, new object[] { cmd.GetRequestData() });
                            if ((retError.IsNoError || retError.IsWarning) && (cmd.Reply != null))
                            {
                                byte[] rcvData = GetSpecialLogicCommandReplyData(cmd.Name);
                                if (rcvData != null)
                                {
                                    if (!cmd.ParseReplyData(rcvData, 0, rcvData.Length))
                                        retError = HartError.CommandParseError((byte)cmd.Number);
                                }
                                else
                                {
                                    retError = HartError.CommandParseError((byte)cmd.Number);
                                }
                            }
                        }
                    }
                    else
                    {
                        hartFrame = new HartFrame(IdentifierInfo.Preambles, IdentifierInfo.UniqueAddress, (byte)hartCommand.Number, data);
                        hartFrame.HartCommand = hartCommand;

                        IRuntimeVariables dataLinkVariables = this.Hart.DataLink.RuntimeVariables;
                        dataLinkVariables.Retries = 1;
                        dataLinkVariables.ResponseRetries = 18;

                        retError = this.Hart.DataLink.SendFrame(hartFrame);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only a HartException wrapped as an inner exception is converted to its Error
                // here. Every other exception leaves retError as it stood.
                if (ex.InnerException is HartException)
                {
                    HartException hartException = (HartException)ex.InnerException;
                    return hartException.Error;
                }
            }
            return retError;
        }

        /// <summary>
        /// Interop entry working on unmanaged buffers. It copies sendDataCount bytes out of
        /// sendData, sends a frame with no command attached through SendFrameForSDC, and returns 0
        /// on success or -1 on any error. On success it writes the reply length, the reply bytes
        /// and 2 comm-status bytes, so the caller's buffers must be large enough for them.
        /// </summary>
        public int SendCommandForSDC(byte commandNo, IntPtr sendData, byte sendDataCount, IntPtr receivedData, ref byte receivedDataCount, IntPtr commStatus)
        {
            int retValue = 0;
            HartError hartError = null;

            // This check sits outside the try, so a null pointer throws to the caller instead of
            // returning -1.
            if (sendData == IntPtr.Zero || receivedData == IntPtr.Zero || commStatus == IntPtr.Zero)
                throw new ArgumentNullException();
            try
            {
                byte[] bSendData = new byte[sendDataCount];
                Marshal.Copy(sendData, bSendData, 0, sendDataCount);

                HartFrame sendFrame = new HartFrame(IdentifierInfo.Preambles, IdentifierInfo.UniqueAddress, commandNo, bSendData);

                IRuntimeVariables dataLinkVariables = this.Hart.DataLink.RuntimeVariables;
                dataLinkVariables.Retries = 1;
                dataLinkVariables.ResponseRetries = 18;

                byte[] bReceivedData;
                byte bReceivedDataCount;
                byte[] bCommStatus;
                hartError = this.Hart.DataLink.SendFrameForSDC(sendFrame, out bReceivedData, out bReceivedDataCount, out bCommStatus);
                if (!hartError.IsNoError)
                {
                    retValue = -1;
                }
                else
                {
                    // The count is written back even when there are no reply bytes to copy. On
                    // error paths the caller's count is left untouched.
                    receivedDataCount = bReceivedDataCount;
                    if (bReceivedData != null)
                        Marshal.Copy(bReceivedData, 0, receivedData, receivedDataCount);
                    if (bCommStatus != null)
                        Marshal.Copy(bCommStatus, 0, commStatus, 2);
                }
            }
            catch (Exception ex)
            {
                // Exceptions that are not wrapped HartExceptions also return -1 with nothing
                // copied.
                retValue = -1;
                if (ex.InnerException is HartException)
                {
                    HartException hartException = (HartException)ex.InnerException;
                    return -1;
                }
            }

            return retValue;
        }
        #region DD
        /// <summary>
        /// Null until ParseDeviceDescription succeeds.
        /// </summary>
        public string DeviceClassName
        {
            get { return deviceClassName; }
        }

        public override XmlDocument DeviceDescription
        {
            get
            {
                return _DDXmlDoc;
            }
            internal set
            {
                _DDXmlDoc = value;
            }
        }

        /// <summary>
        /// Resolves the path from IdentifierInfo's manufacturer ID, device type and device
        /// revision, so identity must already be known.
        /// </summary>
        public string FindDDfilePath()
        {
            return XmlDevice.GetXMLDeviceDescriptionPath(IdentifierInfo.Manufacture_ID, IdentifierInfo.Device_Type, IdentifierInfo.Device_Revision);
        }

        /// <summary>
        /// A null document falls back to the default description, so _DDXmlDoc ends up holding
        /// whatever the default loading produced.
        /// </summary>
        public void LoadDeviceDescription(XmlDocument doc)
        {
            if (doc != null)
            {
                _DDXmlDoc = doc;
            }
            else
            {
                LoadDefautDeviceDescription();
            }
        }

        /// <summary>
        /// A failed lookup gives null, which sends the overload below to the default description.
        /// </summary>
        public void LoadDeviceDescription()
        {
            XmlDocument doc = XmlDevice.GetXMLDeviceDescription(IdentifierInfo.Manufacture_ID, IdentifierInfo.Device_Type, IdentifierInfo.Device_Revision);
            this.LoadDeviceDescription(doc);
        }

        /// <summary>
        /// 目前没有设备描述文档的对应的设备，手动编写一个xml默认描述文件，用于解析除Device Vatiable外的所有命令
        /// </summary>
        public void LoadDefautDeviceDescription()
        {
            // The lookup is tried first; only a null result falls through to the embedded
            // resource.
            XmlDocument doc = XmlDevice.GetXMLDeviceDescription(0, 0, 0);   
            if (doc == null)
            {
                try
                {
                    // The resource name is the assembly name plus a fixed suffix. If the resource
                    // is missing, Load throws after doc was replaced, the error is swallowed, and
                    // _DDXmlDoc ends up an empty XmlDocument rather than null.
                    string filepath = Assembly.GetExecutingAssembly().GetName().Name + ".DD.HartDDDevcie.xml";
                    System.IO.Stream assestream = Assembly.GetExecutingAssembly().GetManifestResourceStream(filepath);
                    doc = new XmlDocument();
                    doc.Load(assestream);
                }
                catch (Exception)
                {
                }
            }
            _DDXmlDoc = doc;
        }

        /// <summary>
        /// Returns false when no document is loaded or XmlDevice.Parse fails; in both cases the
        /// current lists stay as they were. The parse is given the device's universal revision.
        /// </summary>
        public bool ParseDeviceDescription()
        {
            if (this._DDXmlDoc == null)
                return false;
            List<HARTCommand> cmdList = null;
            List<Param> pList = null;
            HartMenu hartMenu = null;
            List<ResponseCode> rcs = null;
            if (XmlDevice.Parse(_DDXmlDoc, IdentifierInfo.Universal_Revision, out pList, out cmdList, out hartMenu, out rcs))
            {
                this.commandList = cmdList;
                this.responseCodeList = rcs;
                // ParamList has to be assigned before SetDeviceBaseInfoParam runs, because that
                // method reads it.
                this.ParamList = pList;
                this.menu = hartMenu;
                this.SetDeviceBaseInfoParam(IdentifierInfo);
                // A document with no /DEVICE root or no class attribute throws here, after the
                // lists have already been replaced.
                deviceClassName = _DDXmlDoc.SelectSingleNode("/DEVICE").Attributes["class"].Value.Trim();
                return true;
            }
            else return false;
        }

        /// <summary>
        /// For each public property of the identifier, finds the parameter whose name is the
        /// property name without underscores. Byte and enum values are stored directly, while
        /// ushort and uint values are stored as reversed BitConverter bytes. Other property types
        /// are skipped. A parameter is marked Good only when its SetValue returns nonzero.
        /// </summary>
        public bool SetDeviceBaseInfoParam(UniqueIdentifier info)
        {
            bool retValue = false;
            if (this.ParamList != null && this.ParamList.Count > 0)
            {
                PropertyInfo[] proPerties = info.GetType().GetProperties();
                foreach (PropertyInfo item in proPerties)
                {
                    bool sucflag = false;
                    Param param = Param.Find(ParamList, item.Name.Replace("_", ""));
                    if (param != null)
                    {
                        Type type = item.PropertyType;
                        if (type == typeof(byte) || type.IsEnum)
                        {
                            sucflag = (param.SetValue(item.GetValue(info, null)) == 0 ? false : true);
                        }
                        else if (type == typeof(ushort))
                        {
                            ushort v = (ushort)item.GetValue(info, null);
                            byte[] pbytes = BitConverter.GetBytes(v);
                            // On a little-endian host this gives big-endian order; for example,
                            // 0x1234 becomes {0x34, 0x12} and then {0x12, 0x34}.
                            Array.Reverse(pbytes);
                            sucflag = (param.SetValue(pbytes, 0) == 0 ? false : true);
                            // The comparison ignores case, so the Manufacture_ID property matches.
                            // A known manufacturer's name replaces the display value.
                            if (item.Name.Equals("Manufacture_Id", StringComparison.CurrentCultureIgnoreCase))
                            {
                                HManufacturer m = HManufacturer.GetManufacturerById(v);
                                if (m != null)
                                    param.RealValue = m.Name;
                            }
                            else if (item.Name.Equals("Device_Type", StringComparison.CurrentCultureIgnoreCase))
                            {
                                // A known device type displays as its name with the hex ID, for
                                // example "Name(26)" for 0x26. An unknown type shows only "26".
                                HDeviceType t = HDeviceType.GetHDeviceTypeById(v);
                                if (t != null)
                                    param.RealValue = t.Name + "(" + v.ToString("X") + ")";
                                else
                                    param.RealValue = v.ToString("X");
                            }
                        }
                        else if (type == typeof(uint))
                        {
                            byte[] pbytes = BitConverter.GetBytes((uint)item.GetValue(info, null));
                            Array.Reverse(pbytes);
                            sucflag = (param.SetValue(pbytes, 0) == 0 ? false : true);
                        }
                        if (sucflag)
                            param.Status = ParamStatus.Good;
                    }
                    retValue &= sucflag;
                }
            }
            return retValue;
        }

        public HartMenu Menu
        {
            get { return menu; }
        }

        /// <summary>
        /// Searches below the root menu; the root is null until a parse succeeds.
        /// </summary>
        public HartMenu FindMenu(string name)
        {
            return HartMenu.FindChildMenu(name, menu);
        }

        /// <summary>
        /// Each assigned parameter gets a back-reference to this device. A null list is allowed,
        /// and FindParam and ClearParamStatus check for it.
        /// </summary>
        public List<Param> ParamList
        {
            get
            {
                return paramList;
            }
            private set
            {
                paramList = value;
                if (paramList != null)
                {
                    paramList.ForEach(delegate(Param param)
                    {
                        param.DDDevice = this;
                    });
                }
            }
        }

        /// <summary>
        /// Returns null for an empty name or an empty or null list; otherwise returns Param.Find's
        /// match.
        /// </summary>
        public Param FindParam(string paramName)
        {
            if (string.IsNullOrEmpty(paramName) || this.ParamList == null || this.ParamList.Count == 0)
                return null;
            else
                return Param.Find(ParamList, paramName);
        }

        /// <summary>
        /// The base implementation returns a new empty list on each call.
        /// </summary>
        public virtual List<string> GetOnceParams()
        {
            return new List<string>();
        }

        /// <summary>
        /// Marks every parameter Bad except those whose name matches, ignoring case, an identity
        /// property name with underscores stripped. Identity values seeded from IdentifierInfo
        /// therefore keep their status.
        /// </summary>
        public virtual void ClearParamStatus()
        {
            if (this.ParamList != null && this.ParamList.Count > 0)
            {
                UniqueIdentifier identifierInfo = this.IdentifierInfo;
                PropertyInfo[] proPerties = identifierInfo.GetType().GetProperties();
                bool isOtherParam = false;
                foreach (Param param in this.ParamList)
                {
                    isOtherParam = false;
                    foreach (PropertyInfo item in proPerties)
                    {
                        if(item.Name.Replace("_","").Equals(param.Name,StringComparison.CurrentCultureIgnoreCase))
                            isOtherParam = true;
                    }
                    if (!isOtherParam)
                        param.Status = ParamStatus.Bad;
                }
            }
        }

        public List<HARTCommand> CommandList
        {
            get { return commandList; }
        }

        public List<ResponseCode> ResponseCodeList
        {
            get { return responseCodeList; }
        }

        /// <summary>
        /// Looks up the command list produced by the last successful parse.
        /// </summary>
        public HARTCommand FindCommand(UInt16 number)
        {
            return HARTCommand.FindHartCommand(commandList, number);
        }

        public HARTCommand FindCommand(string name)
        {
            return HARTCommand.FindHartCommand(commandList, name);
        }

        /// <summary>
        /// For command errors, looks first in the command's own codes using Equals on the response
        /// code. It then looks in the device-wide list, matching code and command number through
        /// Compare. If neither matches, it builds a COMMAND_ERROR; for example, code 5 on command
        /// 48 gives "UnExpected Error!(RC:5 Command:48)". NoError maps to code 0 as a
        /// COMMAND_RESPONSE.
        /// </summary>
        public ResponseCode GetResponseCode(HartError error, ICommand command)
        {
            switch (error.ErrorCode)
            {
                case HartErrorCode.Command:
                    // Assumes that any error carrying the Command code is a HartCommandError; any
                    // other type makes this cast throw.
                    HartCommandError cmdError = (HartCommandError)error;
                    if (command.ResponseCodes != null)
                    {
                        foreach (ResponseCode code in command.ResponseCodes)
                        {
                            if (code != null)
                            {
                                if (code.Equals(cmdError.ResCode))
                                {
                                    return code;
                                }
                            }
                        }
                    }

                    if (this.ResponseCodeList != null)
                    {
                        foreach (ResponseCode code in this.ResponseCodeList)
                        {
                            if (code != null)
                            {
                                if (code.Compare(cmdError.ResCode, cmdError.Command))
                                {
                                    return code;
                                }
                            }
                        }
                    }

                    return new ResponseCode(cmdError.ResCode, ResponseCodeClass.COMMAND_ERROR, string.Format("UnExpected Error!(RC:{0} Command:{1})", cmdError.ResCode, cmdError.Command));

                case HartErrorCode.None:
                    return new ResponseCode((byte)0, ResponseCodeClass.COMMAND_RESPONSE, "0");
            }

            // Any other error code is used as the response code and its text. Convert.ToByte
            // throws OverflowException if the enum value exceeds 255.
            byte t = Convert.ToByte(error.ErrorCode);
            return new ResponseCode(t, ResponseCodeClass.COMMAND_ERROR, t.ToString());
        }

        /// <summary>
        /// Performs the same lookup as the instance overload but only returns the document; it
        /// neither stores it nor falls back to the default.
        /// </summary>
        public static XmlDocument LoadDeviceDescription(UniqueIdentifier identifierInfo)
        {
            return XmlDevice.GetXMLDeviceDescription(identifierInfo.Manufacture_ID, identifierInfo.Device_Type, identifierInfo.Device_Revision);
        }

        OnParamChangedEventHandler paramChangedHandler = null;

        /// <summary>
        /// Passes this device and the changed parameter to subscribers, and does nothing when there
        /// are none.
        /// </summary>
        internal void TriggerParamChangedEvent(Param param)
        {
            if (this.paramChangedHandler != null)
                this.paramChangedHandler(this, param);
        }

        public event OnParamChangedEventHandler OnParamChanged
        {
            // Synchronized instance accessors take the lock on this object, so concurrent add and
            // remove calls do not lose handlers.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                paramChangedHandler += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                paramChangedHandler -= value;
            }
        }
        /// <summary>
        /// 清除参数修改时间的事件
        /// </summary>
        public void ClearParamChangedEvent()
        {
            // Drops all subscribers at once, including every handler added through OnParamChanged.
            paramChangedHandler = null;
        }
        #endregion
    }
}
