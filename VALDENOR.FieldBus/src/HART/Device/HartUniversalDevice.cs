/*
 * Models one HART field device as a cache of its last reported values, each paired with a status,
 * and moves reads and writes through the shared Hart master's data link. Read methods check a
 * value's status and send the matching universal command through SendCommand only when the cache
 * is not Good or a read is forced; they then return whatever the cached field holds. Response
 * frames handed to DispatchCommandData record the device status byte, turn communication errors
 * and non-warning response codes into HartError values, and pass the data to the parser chosen by
 * GetCommandParser, which fills the fields and marks them Good. Public properties wrap the read
 * and write methods and throw HartException on any error. Some reads reset a value's status after
 * reading so that live values are fetched again on the next call.
 */
using System;
using System.Xml;
using System.Text;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using VALDENOR.FieldBus.HART.Common;

namespace VALDENOR.FieldBus.HART.Device
{
    /// <summary>
    /// HART总线设备类定义。描述总线设备共有的属性和方法。
    /// HART command list:

    //  FirstCmdByte   LastCmdByte     Command Category 
    //  0              0	            Universal 
    //  1              31             Common-practice 
    //  32             127	        Universal 
    //  128            221	        Common-practice 
    //  222            231	        Reserved (Universal) 
    //  232            240	        Common-practice 
    //  241            250	        Reserved (Common-practice) 
    //  251            253	        Manufacturer Definable 
    //  254            254	        Reserved (Transmitter Dependent) 
    //  255            255	        Reserved (Universal)       
    /// </summary>
    public class HartUniversalDevice : IDisposable
    {
        /// <summary>
        /// Last device status byte. DispatchCommandData overwrites it from the second status byte
        /// of every frame it receives, before checking for errors, so frames that fail still update
        /// it.
        /// </summary>
        byte _DeviceStatus = 0;
        /// <summary>
        /// Fields without an initial value start as the default: zero value, status Unkown.
        /// </summary>
        protected HValueStatus<byte> _iPV_Unit_Code;   //code 1
        /// <summary>
        /// Refreshed only by a command 3 response carrying at least 14 data bytes; a shorter
        /// response leaves it untouched.
        /// </summary>
        protected HValueStatus<byte> _iSV_Unit_Code;   //code 3
        /// <summary>
        /// Refreshed only by a command 3 response carrying at least 19 data bytes.
        /// </summary>
        protected HValueStatus<byte> _iTV_Unit_Code;   //code 3
        /// <summary>
        /// Refreshed only by a command 3 response whose data count is exactly 24.
        /// </summary>
        protected HValueStatus<byte> _iFV_Unit_Code;   //code 3

        /// <summary>
        /// Starts as NaN so nothing reads as a real measurement before the first response. ReadPV
        /// puts NaN back whenever its command fails.
        /// </summary>
        protected HValueStatus<float> _iPV = new HValueStatus<float>(float.NaN);  //code 1,3
        /// <summary>
        /// Defaults to 4 decimals. internalGetPVDecimal resets it to this same value before
        /// recomputing, so 4 is also what callers get when reading LRV or URV fails.
        /// </summary>
        protected HValueStatus<byte> _iPVDecimal = new HValueStatus<byte>((byte)4);
        protected HValueStatus<float> _iSV = new HValueStatus<float>(float.NaN); //code 3
        protected HValueStatus<float> _iTV = new HValueStatus<float>(float.NaN);  //code 3
        protected HValueStatus<float> _iFV = new HValueStatus<float>(float.NaN);  //code 3

        /// <summary>
        /// Written by both command 2 and command 3 parsers, so whichever of those commands answered
        /// last decides the cached current.
        /// </summary>
        protected HValueStatus<float> _iCurrent = new HValueStatus<float>(float.NaN); //code 2,3
        /// <summary>
        /// Only the command 2 parser writes this value.
        /// </summary>
        protected HValueStatus<float> _iPercentOfRange = new HValueStatus<float>(float.NaN);  //code 2

        /// <summary>
        /// Filled by Command12_ParseData, which handles the responses to both command 12 and
        /// command 17.
        /// </summary>
        protected HValueStatus<string> _iMessage; //code 12
        /// <summary>
        /// Tag, descriptor and date arrive together in one command 13 or 18 response, so one reply
        /// refreshes all three. The write methods send the cached values of the two fields they are
        /// not changing.
        /// </summary>
        protected HValueStatus<string> _iTag; //code 13
        protected HValueStatus<string> _iDescriptor; //code 13
        protected HValueStatus<DateTime> _iDate;  //code 13

        /// <summary>
        /// 24-bit serial number assembled from three big-endian response bytes. Command 14 fills it
        /// together with the sensor unit and the three limit fields below.
        /// </summary>
        protected HValueStatus<uint> _iSensor_SN;  //code 14
        protected HValueStatus<byte> _iSensor_Unit_Code;  //code 14

        protected HValueStatus<float> _iSensor_Lower_Limit;  //code 14
        protected HValueStatus<float> _iSensor_Upper_Limit;  //code 14
        protected HValueStatus<float> _iSensor_Min_Span;  //code 14

        /// <summary>
        /// All seven command 15 fields come from a single response, so a read of any one of them
        /// also refreshes the other six.
        /// </summary>
        protected HValueStatus<byte> _iAlarm_Code;  //code 15
        protected HValueStatus<byte> _iTransfer_Function_Code;  //code 15
        protected HValueStatus<byte> _iWrite_Protect_Code;  //code 15
        protected HValueStatus<byte> _iRange_Unit_Code;  //code 15

        /// <summary>
        /// URV and LRV also feed internalGetPVDecimal, which derives the PV decimal count from
        /// their integer parts.
        /// </summary>
        protected HValueStatus<float> _iURV;  //code 15
        protected HValueStatus<float> _iLRV;  //code 15
        protected HValueStatus<float> _iDamping;  //code 15

        /// <summary>
        /// Written by the parser shared by command 16 and command 19 responses.
        /// </summary>
        protected HValueStatus<uint> _iFinal_Asmbly_Code;  //code 16

        /// <summary>
        /// Written from the raw ASCII bytes of a command 20 or 22 response. Its property has no
        /// setter.
        /// </summary>
        protected HValueStatus<string> _iLongTag;  //code 20

        /// <summary>
        /// Taken from the second byte of a command 6 response, when that response has one.
        /// </summary>
        protected HValueStatus<byte> _iLoopCurrentMode;  //code 6

        /// <summary>
        /// Burst command defaults to 1 and burst mode to 0. ReadBurstInfo restores these same two
        /// values, marked Good, when reading the burst frame fails.
        /// </summary>
        protected HValueStatus<byte> _iBurst_Command = new HValueStatus<byte>((byte)1);
        protected HValueStatus<byte> _iBurst_Mode_Code = new HValueStatus<byte>((byte)0);

        /// <summary>
        /// Dispatch command parser handler
        /// </summary>
        public DispatchCommandParserHandler DispatchCommands = null;

        /// <summary>
        /// Supplies the preamble count, unique address, polling address and revision values for
        /// every frame. SendCommand and GetBurstFrame refuse to build a frame while it is null,
        /// which is the case after Dispose.
        /// </summary>
        UniqueIdentifier _IdentifierInfo = null;
        /// <summary>
        /// device description xml document
        /// </summary>
        XmlDocument _DDXmlDoc = null;

        /// <summary>
        /// A semaphore lock object.
        /// </summary>
        protected object syncObject = new object();
        /// <summary>
        /// Master whose DataLink sends frames, keeps the ConnectedDevices map and holds the retry
        /// settings that SendCommand overwrites before each send.
        /// </summary>
        Hart _Hart = null;
        /// <summary>
        /// Set at the end of Dispose(bool), so later Dispose calls return at once.
        /// </summary>
        bool disposed = false;

        #region Constructor and Destructor
        /// <summary>
        /// 初始化 HART 主设备类的一个新的实例。
        /// </summary>
        public HartUniversalDevice(Hart hart, UniqueIdentifier identifier)
        {
            // Neither argument is checked here. A null identifier makes SendCommand and
            // GetBurstFrame return UnexpectedDeviceError instead of sending anything.
            _Hart = hart;
            _IdentifierInfo = identifier;
            _DDXmlDoc = null;
        }
        #endregion

        #region Common Properties

        /// <summary>
        /// 获取DeviceStatus的值
        /// 以下为byte中各位所代表的含义：
        ///   Bit 7 (MSB) Device malfunction 
        ///   Bit 6 Configuration changed.  Cleared on Enter / Exit Fixed Current Mode 
        ///   Bit 5 Cold start, power interruption, reset, or hot swap of module1: Hot swap is the act of only cold starting omplementary external I/O CP modules 
        ///   Bit 4 More Status Available
        ///   Bit 3 Loop current fixed 
        ///   Bit 2 Loop current saturated 
        ///   Bit 1 Non-PV out of limits 
        ///	 Bit 0 (LSB) PV out of limits
        /// </summary>
        public byte DeviceStatus
        {
            get { return _DeviceStatus; }
            protected set
            {
                _DeviceStatus = value;
            }
        }

        /// <summary>
        /// Identifier
        /// </summary>
        public UniqueIdentifier IdentifierInfo
        {
            get { return _IdentifierInfo; }
            protected set { _IdentifierInfo = value; }
        }

        #endregion

        #region Value of Hart Elements
        //Primary Variable in hexadecimal representation of an IEEE 754 floating point number.  
        //The unit must be set locally through appropriate Setup commands 

        #region Code1 and Code3

        /// <summary>
        /// Pirmary variable unit code
        /// </summary>
        public HValueStatus<byte> iPV_Unit_Code
        {
            get { return _iPV_Unit_Code; }
            protected set { _iPV_Unit_Code = value; }
        }

        /// <summary>
        /// Secondary variable unit code.
        /// </summary>
        public HValueStatus<byte> iSV_Unit_Code
        {
            get { return _iSV_Unit_Code; }
            protected set { _iSV_Unit_Code = value; }
        }

        /// <summary>
        /// Tertiary variable unit code
        /// </summary>
        public HValueStatus<byte> iTV_Unit_Code
        {
            get { return _iTV_Unit_Code; }
            protected set { _iTV_Unit_Code = value; }
        }

        /// <summary>
        /// Quaternary variable unit code
        /// </summary>
        public HValueStatus<byte> iFV_Unit_Code
        {
            get { return _iFV_Unit_Code; }
            protected set { _iFV_Unit_Code = value; }
        }

        /// <summary>
        /// Pirmary variable in hexadecimal representation of an IEEE 754 floating point number.  
        /// The unit must be set locally through appropriate Setup commands 
        /// </summary>
        public HValueStatus<float> iPV
        {
            get { return _iPV; }
            protected set { _iPV = value; }
        }

        /// <summary>
        /// 获取PV小数点位数
        /// </summary>
        public HValueStatus<byte> iPVDecimal
        {
            get { return _iPVDecimal; }
            protected set { _iPVDecimal = value; }
        }

        /// <summary>
        /// Secoundary variable in hexadecimal representation of an IEEE 754 floating point number.  
        /// The unit must be set locally through appropriate Setup commands 
        /// </summary>
        public HValueStatus<float> iSV
        {
            get { return _iSV; }
            protected set { _iSV = value; }
        }

        /// <summary>
        /// Tertiary variable in hexadecimal representation of an IEEE 754 floating point number.  
        /// The unit must be set locally through appropriate Setup commands 
        /// </summary>
        public HValueStatus<float> iTV
        {
            get { return _iTV; }
            protected set { _iTV = value; }
        }

        /// <summary>
        /// Quaternary variable in hexadecimal representation of an IEEE 754 floating point number.  
        /// The unit must be set locally through appropriate Setup commands 
        /// </summary>
        public HValueStatus<float> iFV
        {
            get { return _iFV; }
            protected set { _iFV = value; }
        }

        #endregion

        #region Code2 Code3
        /// <summary>
        /// A IEEE 754 floating point number corresponding to the current being sent by the Primary Variable, in mA
        /// </summary>
        public HValueStatus<float> iCurrent
        {
            get { return _iCurrent; }
            protected set { _iCurrent = value; }
        }

        /// <summary>
        /// A number corresponding to the percentage of the current loop this device is reporting.
        /// </summary>
        public HValueStatus<float> iPercentOfRange
        {
            get { return _iPercentOfRange; }
            protected set { _iPercentOfRange = value; }
        }

        #endregion

        #region code 12 13
        //Code 12
        /// <summary>
        /// A string up to a maximum length of 32 characters. 
        /// Only capital alpha numeric characters are permitted.
        /// </summary>
        public HValueStatus<string> iMessage
        {
            get { return _iMessage; }
            protected set { _iMessage = value; }
        }

        //Code 13
        /// <summary>
        /// tag number up to a maximum of 8 characters.  
        /// Only capital alpha numeric characters are permitted
        /// </summary>
        public HValueStatus<string> iTag
        {
            get { return _iTag; }
            protected set { _iTag = value; }
        }

        /// <summary>
        /// Description is a string up to a maximum length of 16 characters.  
        /// Only capital alpha numeric characters are permitted.
        /// </summary>
        public HValueStatus<string> iDescriptor
        {
            get { return _iDescriptor; }
            // Unlike most value properties, this setter is public. Whatever it stores is the
            // descriptor that WriteTag and WriteDate send along with their own field.
            set { _iDescriptor = value; }
        }

        /// <summary>
        /// Date value
        /// </summary>
        public HValueStatus<DateTime> iDate
        {
            get { return _iDate; }
            protected set { _iDate = value; }
        }

        #endregion

        #region code 14

        /// <summary>
        /// Sensor serial number
        /// </summary>
        public HValueStatus<uint> iSensor_SN
        {
            get { return _iSensor_SN; }
            protected set { _iSensor_SN = value; }
        }

        /// <summary>
        /// Unit code for Sensor Limits and Minimum Span
        /// </summary>
        public HValueStatus<byte> iSensor_Unit_Code
        {
            get { return _iSensor_Unit_Code; }
            protected set { _iSensor_Unit_Code = value; }
        }

        /// <summary>
        /// Lower sensor limit. ‘NaN’ means that lower sensor limit is undefined.
        /// </summary>
        public HValueStatus<float> iSensor_Lower_Limit
        {
            get { return _iSensor_Lower_Limit; }
            protected set { _iSensor_Lower_Limit = value; }
        }

        /// <summary>
        /// Upper sensor limit. ‘NaN’ means that upper sensor limit is undefined.
        /// </summary>
        public HValueStatus<float> iSensor_Upper_Limit
        {
            get { return _iSensor_Upper_Limit; }
            protected set { _iSensor_Upper_Limit = value; }
        }

        /// <summary>
        /// Minimum sensor span. ‘NaN’ means that minimum sensor span is undefined.
        /// </summary>
        public HValueStatus<float> iSensor_Min_Span
        {
            get { return _iSensor_Min_Span; }
            protected set { _iSensor_Min_Span = value; }
        }

        #endregion

        #region Code 15

        /// <summary>
        /// Alarm select code
        /// </summary>
        public HValueStatus<byte> iAlarm_Code
        {
            get { return _iAlarm_Code; }
            protected set { _iAlarm_Code = value; }
        }

        /// <summary>
        /// written protect code
        /// </summary>
        public HValueStatus<byte> iWrite_Protect_Code
        {
            get { return _iWrite_Protect_Code; }
            protected set { _iWrite_Protect_Code = value; }
        }

        /// <summary>
        /// Transfer function
        /// </summary>
        public HValueStatus<byte> iTransfer_Function_Code
        {
            get { return _iTransfer_Function_Code; }
            protected set { _iTransfer_Function_Code = value; }
        }

        /// <summary>
        /// 单位代码
        /// </summary>
        public HValueStatus<byte> iRange_Unit_Code
        {
            get { return _iRange_Unit_Code; }
            protected set { _iRange_Unit_Code = value; }
        }

        /// <summary>
        /// The upper range value. NaN means that URV is underined.
        /// </summary>
        public HValueStatus<float> iURV
        {
            get { return _iURV; }
            protected set { _iURV = value; }
        }

        /// <summary>
        /// The lower range value. NaN means that LRV is underined.
        /// </summary>
        public HValueStatus<float> iLRV
        {
            get { return _iLRV; }
            protected set { _iLRV = value; }
        }

        /// <summary>
        /// The Damping value. NaN means that Damping is underined.
        /// </summary>
        public HValueStatus<float> iDamping
        {
            get { return _iDamping; }
            protected set { _iDamping = value; }
        }

        #endregion

        #region Code 16

        /// <summary>
        /// A number corresponding to the final assembly number.  Use Command 30 to change.
        /// </summary>
        public HValueStatus<uint> iFinal_Asmbly_Code
        {
            get { return _iFinal_Asmbly_Code; }
            protected set { _iFinal_Asmbly_Code = value; }
        }
        #endregion

        #region Code20

        /// <summary>
        /// Long tag
        /// </summary>
        public HValueStatus<string> iLongTag
        {
            // Read-only from outside; only the command 20/22 parser changes the wrapped value.
            get { return _iLongTag; }
        }

        #endregion

        #region Code6
        /// <summary>
        /// 环路电流状态
        /// Loop Current mode – See Command #0 – Notes for definitions. Code 6 only 
        /// </summary>
        public HValueStatus<byte> iLoopCurrentMode
        {
            get { return _iLoopCurrentMode; }
        }

        #endregion

        #region Code109
        /// <summary>
        /// A number corresponding to the command number to be used as the burst command.  When burst mode is on or off for this transmitter, carries this command number response.  Use Command 109 to change.
        /// </summary>
        public HValueStatus<byte> iBurst_Command
        {
            get { return _iBurst_Command; }
            // The internal setter lets ReadBurstInfo, and other code in the assembly, replace the
            // whole value-and-status pair.
            internal set { _iBurst_Command = value; }
        }

        /// <summary>
        /// A number corresponding to the burst mode state of this transmitter.  Use Command 109 to change.
        /// 0 - Disable burst mode.
        /// 1 - Enable burst mode.
        /// </summary>
        public HValueStatus<byte> iBurst_Mode_Code
        {
            get { return _iBurst_Mode_Code; }
            internal set { _iBurst_Mode_Code = value; }
        }
        #endregion

        #endregion

        #region Commands Parser

        /// <summary>
        /// 获取 HART 指令分析委托。
        /// </summary>
        /// <param name="command">HART 指令代码。</param>
        /// <returns>HART 指令分析委托。</returns>
        protected virtual CommandParserHandler GetCommandParser(byte command)
        {
            // Maps a command number to the method that parses its response data. Derived classes
            // can override this and still fall back to the base mapping.
            switch (command)
            {
                case 1:
                    return Command1_ParseData;
                case 2:
                    return Command2_ParseData;
                case 3:
                    return Command3_ParseData;
                case 6:
                    return Command6_ParseData;
                // Write commands are paired with the read command whose response layout they
                // share: 17 with 12, 18 with 13, 19 with 16 and 22 with 20. One parser therefore
                // serves each pair.
                case 12:
                case 17:
                    return Command12_ParseData;
                case 13:
                case 18:
                    return Command13_ParseData;
                case 14:
                    return Command14_ParseData;
                case 15:
                    return Command15_ParseData;
                case 16:
                case 19:
                    return Command16_ParseData;
                case 20:
                case 22:
                    return Command20_ParseData;
                default:
                    // Unknown commands go to the external dispatcher. A null result reaches
                    // DispatchCommandData, which reports a parse error.
                    if (DispatchCommands != null)
                        return DispatchCommands(command);
                    else
                        return null;

            }
        }

        /// <summary>
        /// 解析指令1返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令1返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command1_ParseData(HartFrame rcvFrame)
        {

            // Command 1 layout: byte 0 holds the PV unit code and bytes 1–4 hold the PV float,
            // decoded by Hart.BytesToFloat.
            _iPV_Unit_Code.Value = rcvFrame.Data[0];
            _iPV_Unit_Code.Status = HValueStatus.Good;

            _iPV.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
            _iPV.Status = HValueStatus.Good;

            // The range unit is assumed to match the PV unit, so a command 1 reply also updates
            // what ReadRangeUnitCode returns.
            _iRange_Unit_Code = _iPV_Unit_Code;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令2返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令2返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command2_ParseData(HartFrame rcvFrame)
        {

            // Command 2 layout: bytes 0–3 hold the loop current and bytes 4–7 hold the percent of
            // range, both as floats.
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;

            _iPercentOfRange.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
            _iPercentOfRange.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令3返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令3返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        protected HartError Command3_ParseData(HartFrame rcvFrame)
        {

            // Command 3 layout: bytes 0–3 hold the current, byte 4 the PV unit and bytes 5–8 the
            // PV. Each further variable takes five bytes: one unit byte followed by a float.
            _iCurrent.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
            _iCurrent.Status = HValueStatus.Good;

            _iPV_Unit_Code.Value = rcvFrame.Data[4];
            _iPV_Unit_Code.Status = HValueStatus.Good;

            _iPV.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
            _iPV.Status = HValueStatus.Good;

            // Worked example: with DataCount 19, the SV block (bytes 9–13) and the TV block (bytes
            // 14–18) are parsed, and FV keeps its previous value and status.
            if (rcvFrame.DataCount >= 14)
            {
                _iSV_Unit_Code.Value = rcvFrame.Data[9];
                _iSV_Unit_Code.Status = HValueStatus.Good;

                _iSV.Value = Hart.BytesToFloat(rcvFrame.Data, 10);
                _iSV.Status = HValueStatus.Good;
            }

            if (rcvFrame.DataCount >= 19)
            {
                _iTV_Unit_Code.Value = rcvFrame.Data[14];
                _iTV_Unit_Code.Status = HValueStatus.Good;

                _iTV.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                _iTV.Status = HValueStatus.Good;
            }

            // FV is parsed only when the data count equals 24 exactly, which is the length that
            // ends right after bytes 20–23.
            if (rcvFrame.DataCount == 24)
            {
                _iFV_Unit_Code.Value = rcvFrame.Data[19];
                _iFV_Unit_Code.Status = HValueStatus.Good;

                _iFV.Value = Hart.BytesToFloat(rcvFrame.Data, 20);
                _iFV.Status = HValueStatus.Good;
            }

            // Same rule as in Command1_ParseData: the range unit follows the PV unit.
            _iRange_Unit_Code = _iPV_Unit_Code;
            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令6返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令6返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command6_ParseData(HartFrame rcvFrame)
        {
            // The old address must be kept before it is overwritten, because it is the key under
            // which this device sits in ConnectedDevices.
            byte oldAddress = IdentifierInfo.Polling_Address; //变化前的旧地址
            IdentifierInfo.Polling_Address = rcvFrame.Data[0];

            // The loop current mode byte is optional. Older devices answer with the address alone.
            if (rcvFrame.Data.Length >= 2)
            {
                _iLoopCurrentMode.Value = rcvFrame.Data[1];
                _iLoopCurrentMode.Status = HValueStatus.Good;
            }

            // ConnectedDevices is keyed by polling address, so the device has to be re-keyed
            // whenever its address changes.
            Dictionary<byte, HartUniversalDevice> connDevices = _Hart.DataLink.ConnectedDevices;

            // Example: when moving from address 0 to 3, the entry at key 0 is removed and key 3
            // then maps to this device. Whatever entry sits at the old key is removed.
            if (connDevices.ContainsKey(oldAddress))
                connDevices.Remove(oldAddress);

            // The indexer adds a missing key and replaces an existing one, so this never throws on
            // a duplicate address.
            connDevices[IdentifierInfo.Polling_Address] = this;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令12返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令12返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command12_ParseData(HartFrame rcvFrame)
        {
            // The whole data buffer is unpacked from packed ASCII, then turned into characters.
            // The same path serves command 12 reads and command 17 echoes.
            char[] message = new System.Text.ASCIIEncoding().GetChars(PackedASCII.Decode(rcvFrame.Data, 0, rcvFrame.Data.Length));

            _iMessage.Value = new string(message);
            _iMessage.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令13返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令13返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command13_ParseData(HartFrame rcvFrame)
        {
            // Packed ASCII stores four 6-bit characters in three bytes. Bytes 0–5 therefore give
            // the 8-character tag, and bytes 6–17 give the 16-character descriptor.
            char[] tag = new System.Text.ASCIIEncoding().GetChars(PackedASCII.Decode(rcvFrame.Data, 0, 6));
            _iTag.Value = new string(tag);
            _iTag.Status = HValueStatus.Good;

            char[] des = new System.Text.ASCIIEncoding().GetChars(PackedASCII.Decode(rcvFrame.Data, 6, 12));
            _iDescriptor.Value = new string(des);
            _iDescriptor.Status = HValueStatus.Good;

            try
            {
                // Date bytes: 18 is the day, 19 the month and 20 the year offset from 1900. For
                // example, a year byte of Y becomes 1900 + Y.
                _iDate.Value = new DateTime(1900 + rcvFrame.Data[20], rcvFrame.Data[19], rcvFrame.Data[18]);
            }
            catch
            {
                // A day or month that DateTime rejects falls back to 1 January 1900 instead of
                // failing the whole parse.
                _iDate.Value = new DateTime(1900, 1, 1);
            }
            // The date is marked Good even when the fallback value was used.
            _iDate.Status = HValueStatus.Good;
            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令 14 返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令 14 返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        protected HartError Command14_ParseData(HartFrame rcvFrame)
        {
            // The three big-endian bytes are reversed into a four-byte array with a zero top byte
            // for BitConverter. On a little-endian host, bytes 01 02 03 become 0x010203, which is
            // 66051.
            _iSensor_SN.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
            _iSensor_SN.Status = HValueStatus.Good;

            _iSensor_Unit_Code.Value = rcvFrame.Data[3];
            _iSensor_Unit_Code.Status = HValueStatus.Good;

            // In the response the upper limit comes first, at byte 4, followed by the lower limit
            // at 8 and the minimum span at 12.
            _iSensor_Upper_Limit.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
            _iSensor_Upper_Limit.Status = HValueStatus.Good;

            _iSensor_Lower_Limit.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
            _iSensor_Lower_Limit.Status = HValueStatus.Good;

            _iSensor_Min_Span.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
            _iSensor_Min_Span.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令 15 返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令 15 返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        protected HartError Command15_ParseData(HartFrame rcvFrame)
        {
            // Command 15 layout: alarm code at 0, transfer function at 1, range unit at 2, URV at
            // 3–6, LRV at 7–10, damping at 11–14 and write-protect code at 15.
            _iAlarm_Code.Value = rcvFrame.Data[0];
            _iAlarm_Code.Status = HValueStatus.Good;

            _iTransfer_Function_Code.Value = rcvFrame.Data[1];
            _iTransfer_Function_Code.Status = HValueStatus.Good;

            _iRange_Unit_Code.Value = rcvFrame.Data[2];
            _iRange_Unit_Code.Status = HValueStatus.Good;

            _iURV.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
            _iURV.Status = HValueStatus.Good;

            _iLRV.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
            _iLRV.Status = HValueStatus.Good;

            _iDamping.Value = Hart.BytesToFloat(rcvFrame.Data, 11);
            _iDamping.Status = HValueStatus.Good;

            _iWrite_Protect_Code.Value = rcvFrame.Data[15];
            _iWrite_Protect_Code.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令 16 返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令 16 返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command16_ParseData(HartFrame rcvFrame)
        {
            // The final assembly number uses the same 24-bit big-endian decoding as the sensor
            // serial number in Command14_ParseData.
            _iFinal_Asmbly_Code.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
            _iFinal_Asmbly_Code.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        /// <summary>
        /// 解析指令20返回数据。
        /// </summary>
        /// <param name="rcvFrame">指令20返回帧。</param>
        /// <returns>返回是否解析成功。</returns>
        private HartError Command20_ParseData(HartFrame rcvFrame)
        {
            // Every data byte is decoded as plain ASCII, not packed. .NET's ASCIIEncoding turns
            // bytes above 0x7F into '?'.
            _iLongTag.Value = new String(new ASCIIEncoding().GetChars(rcvFrame.Data));
            _iLongTag.Status = HValueStatus.Good;

            return HartError.NoError;
        }

        /// <summary>
        /// 获取特殊逻辑指令的返回数据
        /// </summary>
        /// <param name="commandName">特殊逻辑指令名称</param>
        /// <returns>特殊逻辑指令的返回数据</returns>
        public virtual byte[] GetSpecialLogicCommandReplyData(string commandName)
        {
            // Builds reply data from cached state for named logic commands. Unknown, null or empty
            // names give null.
            byte[] retData = null;
            if (!string.IsNullOrEmpty(commandName))
            {
                switch (commandName)
                {
                    // The read and write forms both answer with the current polling address. After
                    // a command 6 reply, that is the address Command6_ParseData stored.
                    case "Read_Polling_Address":
                        retData = new byte[] { IdentifierInfo.Polling_Address };
                        break;
                    case "Write_Polling_Address":
                        retData = new byte[] { IdentifierInfo.Polling_Address };
                        break;
                    // Reply order is burst mode code first, then burst command number, both taken
                    // straight from the cached fields.
                    case "Read_Burst_Info":
                        retData = new byte[] { this._iBurst_Mode_Code.Value, this._iBurst_Command.Value };
                        break;
                }
            }

            return retData;
        }

        #endregion

        #region Send Command

        #region PV Decimal
        /// <summary>
        /// 根据量程上下限计算 PV 值的小数点位数。
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="pvDecimal">PV 值的小数点位数。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError internalGetPVDecimal(bool bForceToRead, out byte pvDecimal)
        {
            // Derives how many decimals to show for PV from the integer digit counts of URV and
            // LRV, and caches the result in _iPVDecimal.
            HartError hartError = null;
            // A cached result also needs a Good PV unit code. That code is not fetched here, so
            // until a command 1 or 3 reply arrives, the digits are recomputed on every call.
            bool cached = !bForceToRead && iPVDecimal.IsGood && iPV_Unit_Code.IsGood && iLRV.IsGood && iURV.IsGood;

            if (!cached)
            {
                // If another thread holds the lock, no recomputation happens. The currently cached
                // decimal count is returned with a null error.
                if (Monitor.TryEnter(syncObject))
                {
                    try
                    {
                        // Resetting to 4 first means an early return on a failed LRV or URV read
                        // leaves both the field and the out value at 4.
                        iPVDecimal = new HValueStatus<byte>((byte)4);
                        pvDecimal = iPVDecimal.Value;

                        float lrv;
                        // When forced, ReadLRV and ReadURV each send their own command 15, so one
                        // forced call sends that command twice.
                        hartError = ReadLRV(bForceToRead, out lrv);
                        if (!HartError.IsNullOrNoError(hartError))
                            return hartError;

                        float urv;
                        hartError = ReadURV(bForceToRead, out urv);
                        if (!HartError.IsNullOrNoError(hartError))
                            return hartError;

                        // Digits come from Log10 of the integer part plus one. For URV 250 and LRV
                        // -50: 3 and 2 digits, max 3, so 6 - 3 = 3 decimals.
                        byte urvDigits = (byte)(Math.Log10(Math.Abs((int)iURV.Value)) + 1);
                        byte lrvDigits = (byte)(Math.Log10(Math.Abs((int)iLRV.Value)) + 1);
                        int digits = Math.Max(urvDigits, lrvDigits);
                        // Six significant digits are shared between the integer and fractional
                        // parts; digit counts below 1 count as 1, so there are at most 5 decimals.
                        int decimals = 6 - (digits < 1 ? 1 : digits);

                        // Large ranges push the count below zero. For example, URV 2000000 has 7
                        // digits, giving 6 - 7 = -1, which is stored as 0.
                        _iPVDecimal.Value = (byte)(decimals > 0 ? decimals : 0);
                        _iPVDecimal.Status = HValueStatus.Good;
                    }
                    finally
                    {
                        Monitor.Exit(syncObject);
                    }
                }
            }

            // Read from the field after the lock section, so both the cached path and the
            // lock-busy path return the last stored value.
            pvDecimal = iPVDecimal.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 3 Read PV
        /// <summary>
        /// 读取 PV 值 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="pv">PV 值。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadPV(bool bForceToRead, out float pv)
        {
            // Sends command 3 only when forced or when PV is not Good, then returns the cached
            // field. Only a parser run on the response changes that field.
            HartError hartError = null;
            // Command 3 also refreshes current, PV unit and whichever of SV, TV and FV the
            // response carries, so this read can make those Good too.
            if (bForceToRead || !iPV.IsGood)
                hartError = SendCommand(3, null);

            // On failure the cache is replaced with NaN, so callers that ignore the error see NaN,
            // not an old value.
            if (!HartError.IsNullOrNoError(hartError))
                iPV = new HValueStatus<float>(float.NaN);

            pv = iPV.Value;
            return hartError;
        }

        /// <summary>
        /// 读取 PV 值，读取后缓存失效。
        /// </summary>
        /// <param name="pv">PV 值。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatilePV(out float pv)
        {
            // Uses the cache when it is Good, then drops the status to Initial so the value is not
            // reused as Good on the next call.
            HartError hartError = ReadPV(false, out pv);
            _iPV.Status = HValueStatus.Initial;
            return hartError;
        }
        #endregion

        #region SendCommand 1 Read PV Unit Code
        /// <summary>
        /// 读取 PV 单位代码 (command 1)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="pvUnitCode">PV 单位代码。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadPVUnitCode(bool bForceToRead, out byte pvUnitCode)
        {
            // Uses command 1 rather than 3; both replies set this unit code, so either can satisfy
            // the cache check.
            HartError hartError = null;
            if (bForceToRead || !iPV_Unit_Code.IsGood)
                hartError = SendCommand(1, null);

            // Failure resets the code to 0, which PVUnit turns into an empty unit string.
            if (!HartError.IsNullOrNoError(hartError))
                iPV_Unit_Code = new HValueStatus<byte>((byte)0);

            pvUnitCode = iPV_Unit_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 3 Read Current
        /// <summary>
        /// 读取环路电流 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="current">环路电流。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadCurrent(bool bForceToRead, out float current)
        {
            // Uses command 3, which also carries the current. Command 2 writes it too, through
            // ReadPercentOfRange.
            HartError hartError = null;
            if (bForceToRead || !iCurrent.IsGood)
                hartError = SendCommand(3, null);

            if (!HartError.IsNullOrNoError(hartError))
                iCurrent = new HValueStatus<float>(float.NaN);

            current = iCurrent.Value;
            return hartError;
        }

        /// <summary>
        /// 读取环路电流，读取后缓存失效。
        /// </summary>
        /// <param name="current">环路电流。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatileCurrent(out float current)
        {
            HartError hartError = ReadCurrent(false, out current);
            _iCurrent.Status = HValueStatus.Initial;
            return hartError;
        }
        #endregion

        #region SendCommand 2 Read Percent Of Range
        /// <summary>
        /// 读取量程百分比 (command 2)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="percent">量程百分比。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadPercentOfRange(bool bForceToRead, out float percent)
        {
            // Command 2 is the only source of percent of range; it also overwrites the cached
            // current.
            HartError hartError = null;
            if (bForceToRead || !iPercentOfRange.IsGood)
                hartError = SendCommand(2, null);

            if (!HartError.IsNullOrNoError(hartError))
                iPercentOfRange = new HValueStatus<float>(float.NaN);

            percent = iPercentOfRange.Value;
            return hartError;
        }

        /// <summary>
        /// 读取量程百分比，读取后缓存失效。
        /// </summary>
        /// <param name="percent">量程百分比。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatilePercentOfRange(out float percent)
        {
            // Same pattern as ReadVolatilePV: read through the cache, then return the status to
            // Initial.
            HartError hartError = ReadPercentOfRange(false, out percent);
            _iPercentOfRange.Status = HValueStatus.Initial;
            return hartError;
        }
        #endregion

        #region SendCommand 3 Read SV TV FV
        /// <summary>
        /// 读取二级变量的值，读取后缓存失效 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="sv">二级变量的值。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatileSV(bool bForceToRead, out float sv)
        {
            // Unlike ReadVolatilePV, this takes a force flag. The status is returned to Initial
            // after the read whether it succeeded or not.
            HartError hartError = null;
            if (bForceToRead || !iSV.IsGood)
                hartError = SendCommand(3, null);

            // A failed read stores NaN, then the Initial status is applied below, so the next call
            // asks the device again.
            if (!HartError.IsNullOrNoError(hartError))
                iSV = new HValueStatus<float>(float.NaN);

            sv = iSV.Value;
            _iSV.Status = HValueStatus.Initial;
            return hartError;
        }

        /// <summary>
        /// 读取二级变量的单位代码 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="svUnitCode">二级变量的单位代码。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadSVUnitCode(bool bForceToRead, out byte svUnitCode)
        {
            // If the device answers command 3 with fewer than 14 data bytes, this code never
            // becomes Good, and each call sends command 3 again.
            HartError hartError = null;
            if (bForceToRead || !iSV_Unit_Code.IsGood)
                hartError = SendCommand(3, null);

            if (!HartError.IsNullOrNoError(hartError))
                iSV_Unit_Code = new HValueStatus<byte>((byte)0);

            svUnitCode = iSV_Unit_Code.Value;
            return hartError;
        }

        /// <summary>
        /// 读取三级变量的值，读取后缓存失效 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="tv">三级变量的值。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatileTV(bool bForceToRead, out float tv)
        {
            // Same pattern as ReadVolatileSV, for the third variable. TV needs at least 19 data
            // bytes in the command 3 reply.
            HartError hartError = null;
            if (bForceToRead || !iTV.IsGood)
                hartError = SendCommand(3, null);

            if (!HartError.IsNullOrNoError(hartError))
                iTV = new HValueStatus<float>(float.NaN);

            tv = iTV.Value;
            _iTV.Status = HValueStatus.Initial;
            return hartError;
        }

        /// <summary>
        /// 读取三级变量的单位代码 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="tvUnitCode">三级变量的单位代码。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadTVUnitCode(bool bForceToRead, out byte tvUnitCode)
        {
            // Stays not Good, and resends command 3 on each call, for devices whose command 3
            // reply is shorter than 19 bytes.
            HartError hartError = null;
            if (bForceToRead || !iTV_Unit_Code.IsGood)
                hartError = SendCommand(3, null);

            if (!HartError.IsNullOrNoError(hartError))
                iTV_Unit_Code = new HValueStatus<byte>((byte)0);

            tvUnitCode = iTV_Unit_Code.Value;
            return hartError;
        }

        /// <summary>
        /// 读取四级变量的值，读取后缓存失效 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="fv">四级变量的值。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatileFV(bool bForceToRead, out float fv)
        {
            // FV is filled only when the command 3 reply holds exactly 24 data bytes. Otherwise
            // this returns the previous value, which is NaN if no such reply has arrived.
            HartError hartError = null;
            if (bForceToRead || !iFV.IsGood)
                hartError = SendCommand(3, null);

            if (!HartError.IsNullOrNoError(hartError))
                iFV = new HValueStatus<float>(float.NaN);

            fv = iFV.Value;
            _iFV.Status = HValueStatus.Initial;
            return hartError;
        }

        /// <summary>
        /// 读取四级变量的单位代码 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="fvUnitCode">四级变量的单位代码。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadFVUnitCode(bool bForceToRead, out byte fvUnitCode)
        {
            // Same rule as ReadFVUnitCode's value counterpart: only a 24-byte command 3 reply
            // makes this code Good.
            HartError hartError = null;
            if (bForceToRead || !iFV_Unit_Code.IsGood)
                hartError = SendCommand(3, null);

            if (!HartError.IsNullOrNoError(hartError))
                iFV_Unit_Code = new HValueStatus<byte>((byte)0);

            fvUnitCode = iFV_Unit_Code.Value;
            return hartError;
        }

        /// <summary>
        /// 读取环路电流及四个动态变量 (command 3)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="dynVars">依次为电流、PV、SV、TV、FV。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadVolatileCurrentAndFourDV(bool bForceToRead, out float[] dynVars)
        {
            // Returns current, PV, SV, TV and FV in that order from one command 3 exchange. Unlike
            // the single-value volatile reads, it leaves all five statuses as they are.
            HartError hartError = null;
            // The cache is used only when all five values are Good. A device that reports PV alone
            // never makes SV Good, so every call sends command 3.
            bool cached = !bForceToRead && iCurrent.IsGood && iPV.IsGood && iSV.IsGood && iTV.IsGood && iFV.IsGood;
            if (!cached)
                hartError = SendCommand(3, null);

            // The array is built even after an error, from whatever the fields hold, which may be
            // NaN or values from an earlier reply.
            dynVars = new float[] { iCurrent.Value, iPV.Value, iSV.Value, iTV.Value, iFV.Value };
            return hartError;
        }
        #endregion

        #region Read polling address
        /// <summary>
        /// 读取轮询地址。
        /// </summary>
        /// <returns>
        /// 如果设备成功响应，返回 null，否则返回错误信息。
        /// </returns>
        public HartError ReadPollingAddress(byte[] requestData)
        {
            return HartError.NoError;
        }

        #endregion


        #region SendCommand6 write polling address 
        /// <summary>
        /// 将Polling Address和Loop Current Mode设置为由输入数据确定的值。
        /// </summary>
        /// <param name="requestData">Polling Address.</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError WritePollingAddress(byte[] requestData)
        {
            // Exactly one request byte, the new address, is required; any other input sends
            // nothing and reports NoError.
            if (requestData != null && requestData.Length == 1)
            {
                byte iMode = 0;
                // Address 0 requests loop current mode 1, and any other address requests mode 0.
                if (requestData[0] == 0)
                    iMode = 1;
                else
                    iMode = 0;

                // Devices at universal revision 6 or higher take the mode byte as a second data
                // byte; older ones receive the address alone.
                if ((byte)this.IdentifierInfo.Universal_Revision >= 6)
                    return this.SendCommand(6, new byte[] { requestData[0], iMode });
                else
                    return this.SendCommand(6, new byte[] { requestData[0] });
            }
            return HartError.NoError;
        }

        #endregion

        #region SendCommand 12 Read Message
        /// <summary>
        /// 读取传感器的信息.message (32 byte packed ASCII in command 12)
        /// </summary> 
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存； 
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="message">消息字符串。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadMessage(bool bForceToRead, out string message)
        {
            HartError hartError = null;
            // Command 12 is sent only when forced or when no Good message is cached.
            if (bForceToRead || !iMessage.IsGood)
                hartError = SendCommand(12, null);

            // A failed read leaves an empty string as the cached message.
            if (!HartError.IsNullOrNoError(hartError))
                iMessage = new HValueStatus<string>(string.Empty);

            message = iMessage.Value;

            return hartError;
        }
        #endregion

        #region SendCommand 13 Read Tag
        /// <summary>
        /// 读取传感器的信息.tag (8 byte packed ASCII in command 13)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存; 
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="tag">The Tag of device</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadTag(bool bForceToRead, out string tag)
        {
            HartError hartError = null;
            // Command 13 also refreshes descriptor and date, so ReadDescriptor and ReadDate can
            // then answer from the cache.
            if (bForceToRead || !iTag.IsGood)
                hartError = SendCommand(13, null);

            if (!HartError.IsNullOrNoError(hartError))
                iTag = new HValueStatus<string>(string.Empty);

            tag = iTag.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 13 Read Descriptor
        /// <summary>
        /// 读取传感器的信息.Descriptor (16 byte packed ASCII in command 13)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存;
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="des">The Descriptor of device</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息</returns>
        public HartError ReadDescriptor(bool bForceToRead, out string des)
        {
            HartError hartError = null;
            // Same command 13 exchange as ReadTag; the descriptor is bytes 6–17 of the reply.
            if (bForceToRead || !iDescriptor.IsGood)
                hartError = SendCommand(13, null);

            if (!HartError.IsNullOrNoError(hartError))
                iDescriptor = new HValueStatus<string>(string.Empty);

            des = iDescriptor.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 13 Read Date
        /// <summary>
        /// 读取传感器的信息.
        /// DateCode(3*8=24 bit (’MM/DD/YY’) date code (8 bit months, 8 bit day, 8 bit year) in command 13) 
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存； 
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="date">对象的日期。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadDate(bool bForceToRead, out DateTime date)
        {
            HartError hartError = null;
            if (bForceToRead || !iDate.IsGood)
                hartError = SendCommand(13, null);

            // On failure the cache becomes DateTime.MinValue. This differs from
            // Command13_ParseData's fallback, which uses 1 January 1900 for invalid date bytes.
            if (!HartError.IsNullOrNoError(hartError))
                iDate = new HValueStatus<DateTime>(DateTime.MinValue);

            date = iDate.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 14 Read Sensor Serial Number
        /// <summary>
        /// 读取String传感器序列号(24 bit unsigned binary integer in command 14)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="sn">传感器序列号。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadSensorSN(bool bForceToRead, out uint sn)
        {
            HartError hartError = null;
            // One command 14 reply fills the serial number, sensor unit and all three limits, so
            // the other sensor reads usually answer from the cache afterwards.
            if (bForceToRead || !iSensor_SN.IsGood)
                hartError = SendCommand(14, null);

            // Failure stores 0 as the serial number.
            if (!HartError.IsNullOrNoError(hartError))
                iSensor_SN = new HValueStatus<uint>(0);

            sn = iSensor_SN.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 14 Read Sensor Unit
        /// <summary>
        /// (unit code in command 14) 
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="snsrUnitCode">The Sensor Unit Code</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadSensorUnitCode(bool bForceToRead, out byte snsrUnitCode)
        {
            HartError hartError = null;
            if (bForceToRead || !iSensor_Unit_Code.IsGood)
                hartError = SendCommand(14, null);

            // Failure stores unit code 0. SensorUnit then looks that code up like any other.
            if (!HartError.IsNullOrNoError(hartError))
                iSensor_Unit_Code = new HValueStatus<byte>(0);

            snsrUnitCode = iSensor_Unit_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 14 Read Sensor Low Limit
        /// <summary>
        /// Sensor Lower Sensor Limit (bytes754 in command 14)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="lower">测量范围的下限。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadSensorLowerLimit(bool bForceToRead, out float lower)
        {
            HartError hartError = null;
            if (bForceToRead || !iSensor_Lower_Limit.IsGood)
                hartError = SendCommand(14, null);

            // Failure stores NaN, the same value the device uses for an undefined limit.
            if (!HartError.IsNullOrNoError(hartError))
                iSensor_Lower_Limit = new HValueStatus<float>(float.NaN);

            lower = iSensor_Lower_Limit.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 14 Read Sensor Upper Limit
        /// <summary>
        /// Upper Sensor Limit (bytes 7-10 in command 14)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="upper">测量范围的上限。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadSensorUpperLimit(bool bForceToRead, out float upper)
        {
            HartError hartError = null;
            if (bForceToRead || !iSensor_Upper_Limit.IsGood)
                hartError = SendCommand(14, null);

            if (!HartError.IsNullOrNoError(hartError))
                iSensor_Upper_Limit = new HValueStatus<float>(float.NaN);

            upper = iSensor_Upper_Limit.Value;

            return hartError;
        }
        #endregion

        #region SendCommand 14 Read Sensor Minimum Span
        /// <summary>
        ///  Sensor Minimum Span (bytes 11-14 in command 14)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="minSpan">最小量程长度。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadSensorMinSpan(bool bForceToRead, out float minSpan)
        {
            HartError hartError = null;
            // Minimum span is bytes 12–15 of the command 14 reply.
            if (bForceToRead || !iSensor_Min_Span.IsGood)
                hartError = SendCommand(14, null);

            if (!HartError.IsNullOrNoError(hartError))
                iSensor_Min_Span = new HValueStatus<float>(float.NaN);

            minSpan = iSensor_Min_Span.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 15 Read Alarm Code
        /// <summary>
        /// Alarm Code (byte 0 in command 15)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="alarmCode">输出电流的告警值。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadAlarmCode(bool bForceToRead, out byte alarmCode)
        {
            HartError hartError = null;
            // A command 15 reply refreshes all seven range and configuration fields at once.
            if (bForceToRead || !iAlarm_Code.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iAlarm_Code = new HValueStatus<byte>(0);

            alarmCode = iAlarm_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 15 Read Transfuction Function Code
        /// <summary>
        /// Transfer Function (byte 1 in command 15)
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="transfuncCode">输出电源对输入电流的传输函数。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadTransFunctionCode(bool bForceToRead, out byte transfuncCode)
        {
            HartError hartError = null;
            if (bForceToRead || !iTransfer_Function_Code.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iTransfer_Function_Code = new HValueStatus<byte>(0);

            transfuncCode = iTransfer_Function_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 15 Read Range Unit Code
        /// <summary>
        /// （命令 15 第2个字节）
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="rangeUnitCode">Range Unit Code</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadRangeUnitCode(bool bForceToRead, out byte rangeUnitCode)
        {
            HartError hartError = null;
            // Commands 1 and 3 also set this code, by copying the PV unit, so it may be Good
            // without a command 15 reply.
            if (bForceToRead || !iRange_Unit_Code.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iRange_Unit_Code = new HValueStatus<byte>(0);

            rangeUnitCode = iRange_Unit_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 15 Read WriteProtect Code
        /// <summary>
        /// Write Protect Code
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="writeProtectCode">Write Protect Code</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadWriteProtectCode(bool bForceToRead, out byte writeProtectCode)
        {
            HartError hartError = null;
            if (bForceToRead || !iWrite_Protect_Code.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iWrite_Protect_Code = new HValueStatus<byte>(0);

            writeProtectCode = iWrite_Protect_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 15 Read Upper Range Value
        /// <summary>
        /// (Upper Range Value (bytes 3-6 in command 15))
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="urv">测量范围的上限。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadURV(bool bForceToRead, out float urv)
        {
            HartError hartError = null;
            // ReadURV and ReadLRV are the reads internalGetPVDecimal relies on, and it passes its
            // force flag through to them.
            if (bForceToRead || !iURV.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iURV = new HValueStatus<float>(float.NaN);

            urv = iURV.Value;

            return hartError;
        }
        #endregion

        #region SendCommand 15 Read Low Range Value
        /// <summary>
        /// (Lower Range Value(bytes 7-10 in command 15))
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="lrv">测量范围的下限。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadLRV(bool bForceToRead, out float lrv)
        {
            HartError hartError = null;
            // Same command 15 exchange as ReadURV; LRV is bytes 7–10 of the reply.
            if (bForceToRead || !iLRV.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iLRV = new HValueStatus<float>(float.NaN);

            lrv = iLRV.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 15 Read Damping
        /// <summary>
        /// Damping (bytes 11-14 in command 15) in seconds 
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="damping">Damping 是设备抗干扰的程度，保证设备平稳输出。单位是秒。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadDamping(bool bForceToRead, out float damping)
        {
            HartError hartError = null;
            // Damping is bytes 11–14 of the command 15 reply; DampingAppendix gives its unit as
            // seconds.
            if (bForceToRead || !iDamping.IsGood)
                hartError = SendCommand(15, null);

            if (!HartError.IsNullOrNoError(hartError))
                iDamping = new HValueStatus<float>(float.NaN);

            damping = iDamping.Value;

            return hartError;
        }
        #endregion

        #region SendCommand 16 Read Final Asmbly Code
        /// <summary>
        /// Final_Asmbly_Code (24 bit unsigned binary integer in command 16) 
        /// </summary>
        /// <param name="bForceToRead">true 表示强制刷新属性值，不论有无缓存；
        /// false 表示当没缓存或者缓存数据不满足要求的情况下，刷新属性值</param>
        /// <param name="finalAsmblyCode">最终装配号。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError ReadFinalAsmblyCode(bool bForceToRead, out uint finalAsmblyCode)
        {
            HartError hartError = null;
            // Command 16 reads the final assembly number; the command 19 write reply is parsed the
            // same way.
            if (bForceToRead || !iFinal_Asmbly_Code.IsGood)
                hartError = SendCommand(16, null);

            if (!HartError.IsNullOrNoError(hartError))
                iFinal_Asmbly_Code = new HValueStatus<uint>(0);

            finalAsmblyCode = iFinal_Asmbly_Code.Value;
            return hartError;
        }
        #endregion

        #region SendCommand 17 Write Message
        /// <summary>
        /// 设置传感器信息.message (32 byte packed ASCII in command 17)
        /// </summary>
        /// <param name="message">消息字符串。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError WriteMessage(string message)
        {
            // Marking the message Bad first means no stale message is served as Good if the write
            // fails. The command 17 reply, parsed as command 12, marks it Good again with the
            // echoed text.
            _iMessage.Status = HValueStatus.Bad;
            // The message is packed to 32 characters, the same length Command12_ParseData reads
            // back.
            byte[] data = PackedASCII.Encode(message, 32);
            return this.SendCommand(17, data);
        }
        #endregion

        #region SendCommand 18 Write Tag

        /// <summary>
        /// 设置传感器信息. tag (8 byte packed ASCII in command 18)
        /// </summary>
        /// <param name="tag">Tag string to write</param>
        /// <returns>Hart error. If HartError is null, it means the device returned without error</returns>
        public HartError WriteTag(string tag)
        {
            // Command 18 writes tag, descriptor and date together, so the cached descriptor and
            // date are sent unchanged. If they were never read, whatever the cache holds is
            // written.
            _iTag.Status = HValueStatus.Bad;
            byte[] tagData = PackedASCII.Encode(tag, 8);

            byte[] desData = PackedASCII.Encode(_iDescriptor.Value, 16);
            // Date bytes go out as day, month, year minus 1900, the order Command13_ParseData
            // reads. The byte cast keeps only the low 8 bits, so years outside 1900–2155 wrap.
            byte[] dateData = new byte[] { (byte)_iDate.Value.Day, (byte)_iDate.Value.Month, (byte)(_iDate.Value.Year - 1900) };

            // The request is the tag bytes, then the descriptor bytes, then three date bytes,
            // matching the offsets that the command 13/18 parser reads.
            byte[] tagRequest = new byte[tagData.Length + desData.Length + dateData.Length];
            Array.Copy(tagData, tagRequest, tagData.Length);
            Array.Copy(desData, 0, tagRequest, tagData.Length, desData.Length);
            Array.Copy(dateData, 0, tagRequest, tagData.Length + desData.Length, dateData.Length);

            return SendCommand(18, tagRequest);
        }
        #endregion

        #region SendCommand 18 Write Descriptor

        /// <summary>
        /// 设置传感器信息.Descriptor (16 byte packed ASCII in command 18)
        /// </summary>
        /// <param name="des">Descriptor string to write</param>
        /// <returns>Hart error. If HartError is null, it means the device returned without error</returns>
        public HartError WriteDescriptor(string des)
        {
            // Only the descriptor is marked Bad. The tag and date sent alongside it come from the
            // cache.
            _iDescriptor.Status = HValueStatus.Bad;

            byte[] tagData = PackedASCII.Encode(_iTag.Value, 8);
            byte[] desData = PackedASCII.Encode(des, 16);
            byte[] dateData = new byte[] { (byte)_iDate.Value.Day, (byte)_iDate.Value.Month, (byte)(_iDate.Value.Year - 1900) };

            byte[] desRequest = new byte[tagData.Length + desData.Length + dateData.Length];
            Array.Copy(tagData, desRequest, tagData.Length);
            Array.Copy(desData, 0, desRequest, tagData.Length, desData.Length);
            Array.Copy(dateData, 0, desRequest, tagData.Length + desData.Length, dateData.Length);

            return SendCommand(18, desRequest);
        }
        #endregion

        #region SendCommand 18 Write Date
        /// <summary>
        /// 设置传感器信息.
        /// DateCode(3*8=24 bit (’MM/DD/YY’) date code (8 bit months, 8 bit day, 8 bit year) in command 18) 
        /// </summary>
        /// <param name="date">对象的日期。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError WriteDate(DateTime date)
        {
            // Only the date status changes here. The tag and descriptor written with it are the
            // cached values.
            _iDate.Status = HValueStatus.Bad;

            byte[] tagData = PackedASCII.Encode(_iTag.Value, 8);
            byte[] desData = PackedASCII.Encode(_iDescriptor.Value, 16);
            // The same day, month, year-offset encoding as WriteTag, but taken from the argument
            // instead of the cache.
            byte[] dateData = new byte[] { (byte)date.Day, (byte)date.Month, (byte)(date.Year - 1900) };

            byte[] dateRequest = new byte[tagData.Length + desData.Length + dateData.Length];
            Array.Copy(tagData, dateRequest, tagData.Length);
            Array.Copy(desData, 0, dateRequest, tagData.Length, desData.Length);
            Array.Copy(dateData, 0, dateRequest, tagData.Length + desData.Length, dateData.Length);

            return SendCommand(18, dateRequest);
        }
        #endregion

        #region SendCommand 19 Write Final-Asmbly-Code
        /// <summary>
        /// 写 Final-Asmbly-Code (24 bit unsigned binary integer in command 19) 
        /// </summary>
        /// <param name="finalAsmblyCode">最终装配号。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError WriteFinalAssemblyNumber(uint finalAsmblyCode)
        {
            // Marked Bad so a failed write does not leave the old number looking Good; the command
            // 19 reply sets it again.
            _iFinal_Asmbly_Code.Status = HValueStatus.Bad;

            // Big-endian 24 bits: 0x123456 becomes 12 34 56. Bits above the lowest 24 are dropped,
            // so 0x01000000 is sent as 00 00 00.
            byte[] fanData = new byte[] { (byte)(finalAsmblyCode >> 16), (byte)(finalAsmblyCode >> 8), (byte)finalAsmblyCode };

            return SendCommand(19, fanData);
        }
        #endregion

        #region SendCommand 109 Read Burst Info
        /// <summary>
        /// 读取突发模式信息。
        /// </summary>
        /// <returns>
        /// 如果设备成功响应，返回 null，否则返回错误信息。
        /// </returns>
        public HartError ReadBurstInfo(byte[] requestData)
        {
            // Starts from NoError, so when both burst fields are already Good, nothing is
            // requested and NoError comes back.
            HartError hError = HartError.NoError;
            // The burst frame is fetched when either field is not Good.
            if (!_iBurst_Mode_Code.IsGood || !_iBurst_Command.IsGood)
                hError = GetBurstFrame();
            if (!HartError.IsNullOrNoError(hError))
            {
                // On failure, both fields get their defaults marked Good, so later calls do not
                // retry. The error is still returned to this caller.
                iBurst_Mode_Code = new HValueStatus<byte>(0, HValueStatus.Good);
                iBurst_Command = new HValueStatus<byte>(1, HValueStatus.Good);
            }

            return hError;
        }
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// 获取设备驱动的描述。
        /// </summary>
        public virtual XmlDocument DeviceDescription
        {

            get { return _DDXmlDoc; }
            internal set { _DDXmlDoc = value; }
        }

        /// <summary>
        /// 获取设备生产厂商。
        /// </summary>
        public virtual string Manufacturer
        {
            get
            {
                // Looks up the manufacturer by ID. When it is not found, the ID is shown as four
                // hex digits, for example 0x26 as "0026".
                HManufacturer manufature = HManufacturer.GetManufacturerById(IdentifierInfo.Manufacture_ID);
                if (manufature != null)
                    return manufature.Name;
                else
                    return IdentifierInfo.Manufacture_ID.ToString("X4");
            }
        }

        /// <summary>
        /// 获取设备型号。
        /// </summary>
        public virtual string DeviceType
        {
            get
            {
                // Same lookup-or-hex fallback as Manufacturer, using the device type code.
                HDeviceType hDeviceType = HDeviceType.GetHDeviceTypeById(IdentifierInfo.Device_Type);
                if (hDeviceType != null)
                    return hDeviceType.Name;
                else
                    return IdentifierInfo.Device_Type.ToString("X4");
            }
        }

        /// <summary>
        /// 获取设备的类型。
        /// </summary>
        public virtual HDeviceCategory DeviceCategory
        {
            get
            {
                // Unknown device types map to HDeviceCategory.Unknown rather than throwing.
                HDeviceType devType = HDeviceType.GetHDeviceTypeById(IdentifierInfo.Device_Type);
                if (devType != null)
                    return devType.Category;
                else
                    return HDeviceCategory.Unknown;
            }
        }

        /// <summary>
        /// 获取设备 ID。
        /// </summary>
        public virtual string DeviceId
        {
            // Device ID formatted as a plain decimal string.
            get { return IdentifierInfo.Device_ID.ToString(); }
        }

        /// <summary>
        /// 获取遵守的 HART 规约版本。
        /// </summary>
        public virtual string UniversalRevision
        {
            // The revision is cast to byte and padded to three digits, so revision 7 becomes
            // "007".
            get { return ((byte)IdentifierInfo.Universal_Revision).ToString("D3"); }
        }

        /// <summary>
        /// 获取 HART 硬件版本。
        /// </summary>
        public virtual string HardwareRevision
        {
            get { return IdentifierInfo.Hardware_Revision.ToString("D3"); }
        }

        /// <summary>
        /// 获取 HART 软件版本。
        /// </summary>
        public virtual string SoftwareRevision
        {
            get { return IdentifierInfo.Software_Revision.ToString("D3"); }
        }

        /// <summary>
        /// 获取设备驱动版本。
        /// </summary>
        public virtual string DeviceRevision
        {
            get { return IdentifierInfo.Device_Revision.ToString("D3"); }
        }

        /// <summary>
        /// 获取通信帧包含的 Preamble 字节个数。
        /// </summary>
        public virtual byte Preambles
        {
            // Preamble count from the identifier; SendCommand uses the same value when it builds
            // each frame.
            get { return IdentifierInfo.Preambles; }
        }

        /// <summary>
        /// 获取设备的PV值的小数点位数
        /// </summary>
        public virtual byte PVDecimal
        {
            get
            {
                byte iPVDecimal;
                // Recomputes through internalGetPVDecimal unless the cache is valid, and turns any
                // error into HartException.
                HartError hartError = internalGetPVDecimal(false, out iPVDecimal);
                if (HartError.IsNullOrNoError(hartError))
                    return iPVDecimal;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备的PV值。
        /// </summary>
        public virtual float PV
        {
            get
            {
                float pv;
                // Goes through ReadVolatilePV, so each get after the first asks the device again.
                HartError hartError = ReadVolatilePV(out pv);
                if (HartError.IsNullOrNoError(hartError))
                    return pv;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备 PV 值的单位。
        /// </summary>
        public virtual string PVUnit
        {
            get
            {
                // Reading PVUnitCode may send command 1 and can throw HartException.
                byte iPVUnitCode = PVUnitCode;
                // Unit code 0 is shown as no unit, which also covers the 0 stored after a failed
                // read.
                if (iPVUnitCode == 0)
                    return string.Empty;

                // Codes missing from the unit table are shown as their decimal number.
                HUnit unit = HUnit.GetUnitByCode(iPVUnitCode);
                if (unit != null)
                    return unit.Name;
                else
                    return iPVUnitCode.ToString();
            }
        }

        /// <summary>
        /// 获取设备 PV 值的单位代码。
        /// </summary>
        public virtual byte PVUnitCode
        {
            get
            {
                byte unitCode;
                HartError hartError = ReadPVUnitCode(false, out unitCode);
                if (HartError.IsNullOrNoError(hartError))
                    return unitCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备 Current 值。
        /// </summary>
        public virtual float Current
        {
            get
            {
                float current;
                // Volatile read: the device is asked again on each get once the previous value has
                // been consumed.
                HartError hartError = ReadVolatileCurrent(out current);
                if (HartError.IsNullOrNoError(hartError))
                    return current;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取输出电流的单位。一般为 mA。
        /// </summary>
        public virtual string CurrentAppendix
        {
            get
            {
                // Fixed text, not read from the device.
                return "mA";
            }
        }

        /// <summary>
        /// 获取输出电流占用Current Range的比例。
        /// </summary>
        public virtual float PercentOfRange
        {
            get
            {
                float percent;
                HartError hartError = ReadVolatilePercentOfRange(out percent);
                if (HartError.IsNullOrNoError(hartError))
                    return percent;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取输出电流占用Current Range比例的单位。一般为 %。
        /// </summary>
        public virtual string PercentOfRangeAppendix
        {
            get
            {
                return "%";
            }
        }

        /// <summary>
        /// 获取设备二级变量的值。
        /// </summary>
        public virtual float SV
        {
            get
            {
                float sv;
                // Uses the volatile SV read without forcing, so a Good cached SV is returned once
                // and then invalidated.
                HartError hartError = ReadVolatileSV(false, out sv);
                if (HartError.IsNullOrNoError(hartError))
                    return sv;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备二级变量的计量单位。
        /// </summary>
        public virtual string SVUnit
        {
            get
            {
                // Same rules as PVUnit: 0 gives an empty string and unknown codes give their
                // number.
                byte unitCode = SVUnitCode;
                if (unitCode == 0)
                    return string.Empty;
                HUnit unit = HUnit.GetUnitByCode(unitCode);
                if (unit != null)
                    return unit.Name;
                else
                    return unitCode.ToString();
            }
        }

        /// <summary>
        /// 获取设备二级变量的计量单位代码。
        /// </summary>
        public virtual byte SVUnitCode
        {
            get
            {
                byte unitCode;
                HartError hartError = this.ReadSVUnitCode(false, out unitCode);
                if (HartError.IsNullOrNoError(hartError))
                    return unitCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备三级变量的值。
        /// </summary>
        public virtual float TV
        {
            get
            {
                float tv;
                // Same volatile pattern as SV, for the third variable.
                HartError hartError = ReadVolatileTV(false, out tv);
                if (HartError.IsNullOrNoError(hartError))
                    return tv;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备三级变量的计量单位。
        /// </summary>
        public virtual string TVUnit
        {
            get
            {
                byte unitCode = TVUnitCode;
                if (unitCode == 0)
                    return string.Empty;
                HUnit unit = HUnit.GetUnitByCode(unitCode);
                if (unit != null)
                    return unit.Name;
                else
                    return unitCode.ToString();
            }
        }

        /// <summary>
        /// 获取设备三级变量的计量单位代码。
        /// </summary>
        public virtual byte TVUnitCode
        {
            get
            {
                byte unitCode;
                HartError hartError = this.ReadTVUnitCode(false, out unitCode);
                if (HartError.IsNullOrNoError(hartError))
                    return unitCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备四级变量的值。
        /// </summary>
        public virtual float FV
        {
            get
            {
                float fv;
                // Same volatile pattern, for the fourth variable.
                HartError hartError = ReadVolatileFV(false, out fv);
                if (HartError.IsNullOrNoError(hartError))
                    return fv;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备四级变量的计量单位。
        /// </summary>
        public virtual string FVUnit
        {
            get
            {
                byte unitCode = FVUnitCode;
                if (unitCode == 0)
                    return string.Empty;
                HUnit unit = HUnit.GetUnitByCode(unitCode);
                if (unit != null)
                    return unit.Name;
                else
                    return unitCode.ToString();
            }
        }

        /// <summary>
        /// 获取设备四级变量的计量单位代码。
        /// </summary>
        public virtual byte FVUnitCode
        {
            get
            {
                byte unitCode;
                HartError hartError = this.ReadFVUnitCode(false, out unitCode);
                if (HartError.IsNullOrNoError(hartError))
                    return unitCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取对象的轮询地址。
        /// </summary>
        public virtual byte PollingAddress
        {
            get
            {
                // Comes straight from the identifier, which Command6_ParseData updates after an
                // address change.
                return IdentifierInfo.Polling_Address;
            }
        }

        /// <summary>
        /// 获取或设置对象的消息。
        /// </summary>
        public virtual string Message
        {
            get
            {
                string message = null;
                // Served from the cache when it is Good; otherwise command 12 is sent.
                HartError hartError = ReadMessage(false, out message);
                if (HartError.IsNullOrNoError(hartError))
                    return message;
                else
                    throw new HartException(hartError);
            }
            set
            {
                // The write marks the cached message Bad first, so a failure here also invalidates
                // the old message.
                HartError hartError = WriteMessage(value);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取或设置对象的标签。
        /// </summary>
        public virtual string Tag
        {
            get
            {
                string tag;
                HartError hartError = ReadTag(false, out tag);
                if (HartError.IsNullOrNoError(hartError))
                    return tag;
                else
                    throw new HartException(hartError);
            }
            set
            {
                // Writing the tag also writes back the cached descriptor and date through command
                // 18.
                HartError hartError = WriteTag(value);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取或设置对象的描述。
        /// </summary>
        public virtual string Descriptor
        {
            get
            {
                string descriptor = null;
                HartError hartError = ReadDescriptor(false, out descriptor);
                if (HartError.IsNullOrNoError(hartError))
                    return descriptor;
                else
                    throw new HartException(hartError);
            }
            set
            {
                HartError hartError = WriteDescriptor(value);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取或设置对象的日期。
        /// </summary>
        public virtual DateTime Date
        {
            get
            {
                DateTime date;
                // Served from the command 13 cache when it is Good; an invalid date from the
                // device comes back as 1 January 1900.
                HartError hartError = ReadDate(false, out date);
                if (HartError.IsNullOrNoError(hartError))
                    return date;
                else
                    throw new HartException(hartError);
            }
            set
            {
                HartError hartError = WriteDate(value);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取传感器序列号。
        /// </summary>
        public virtual uint SensorSN
        {
            get
            {
                uint sensorSN;
                HartError hartError = this.ReadSensorSN(false, out sensorSN);
                if (HartError.IsNullOrNoError(hartError))
                    return sensorSN;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取传感器测量范围的计量单位。
        /// </summary>
        public virtual string SensorUnit
        {
            get
            {
                byte snsrUnitCode;
                // Unlike PVUnit, unknown codes here, including 0, produce an empty string, not the
                // number.
                HartError hartError = this.ReadSensorUnitCode(false, out snsrUnitCode);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);

                HUnit unit = HUnit.GetUnitByCode(snsrUnitCode);
                if (unit == null)
                    return string.Empty;
                else
                    return unit.Name;
            }
        }

        /// <summary>
        /// 获取传感器测量范围的计量单位代码。
        /// </summary>
        public virtual byte SensorUnitCode
        {
            get
            {
                byte snsrUnitCode;
                // Same command 14 read as SensorUnit, but returns the raw code.
                HartError hartError = this.ReadSensorUnitCode(false, out snsrUnitCode);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);
                return snsrUnitCode;
            }
        }

        /// <summary>
        /// 获取传感器测量范围的下限。
        /// </summary>
        public virtual float SensorLowerLimit
        {
            get
            {
                float lower;
                HartError hartError = this.ReadSensorLowerLimit(false, out lower);
                if (HartError.IsNullOrNoError(hartError))
                    return lower;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取传感器测量范围的上限。
        /// </summary>
        public virtual float SensorUpperLimit
        {
            get
            {
                float upper;
                HartError hartError = this.ReadSensorUpperLimit(false, out upper);
                if (HartError.IsNullOrNoError(hartError))
                    return upper;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取传感器的最小量程。
        /// </summary>
        public virtual float SensorMinSpan
        {
            get
            {
                float minSpan;
                HartError hartError = this.ReadSensorMinSpan(false, out minSpan);
                if (HartError.IsNullOrNoError(hartError))
                    return minSpan;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取输出电流的告警值。
        /// </summary>
        public virtual byte AlarmCode
        {
            get
            {
                byte alarmCode;
                HartError hartError = this.ReadAlarmCode(false, out alarmCode);
                if (HartError.IsNullOrNoError(hartError))
                    return alarmCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取输出电流对输入电源的传输函数。
        /// </summary>
        public virtual byte TransferFunctionCode
        {
            get
            {
                byte transFunctionCode;
                HartError hartError = this.ReadTransFunctionCode(false, out transFunctionCode);
                if (HartError.IsNullOrNoError(hartError))
                    return transFunctionCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取写保护代码。
        /// </summary>
        public virtual byte WriteProtectCode
        {
            get
            {
                byte writeProtectCode;
                HartError hartError = this.ReadWriteProtectCode(false, out writeProtectCode);
                if (HartError.IsNullOrNoError(hartError))
                    return writeProtectCode;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取测量范围的计量单位。
        /// </summary>
        public virtual string RangeUnit
        {
            get
            {
                byte rangeUnitCode;
                // Unknown range unit codes produce an empty string, as in SensorUnit.
                HartError hartError = this.ReadRangeUnitCode(false, out rangeUnitCode);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);

                HUnit unit = HUnit.GetUnitByCode(rangeUnitCode);
                if (unit != null)
                    return unit.Name;
                else
                    return string.Empty;
            }
        }

        /// <summary>
        /// 获取设备测量范围的上限。
        /// </summary>
        public virtual float URV
        {
            get
            {
                float urv;
                HartError hartError = this.ReadURV(false, out urv);
                if (HartError.IsNullOrNoError(hartError))
                    return urv;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备测量范围的下限。
        /// </summary>
        public virtual float LRV
        {
            get
            {
                float lrv;
                HartError hartError = this.ReadLRV(false, out lrv);
                if (HartError.IsNullOrNoError(hartError))
                    return lrv;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备的响应延迟。
        /// </summary>
        public virtual float Damping
        {
            get
            {
                float damping;
                HartError hartError = this.ReadDamping(false, out damping);
                if (HartError.IsNullOrNoError(hartError))
                    return damping;
                else
                    throw new HartException(hartError);
            }
        }

        /// <summary>
        /// 获取设备响应延迟的单位。一般为 S
        /// </summary>
        public virtual string DampingAppendix
        {
            get
            {
                return "S";
            }
        }

        /// <summary>
        /// 获取或设置设备的最终装配号。
        /// </summary>
        public virtual uint Final_Asmbly_Code
        {
            get
            {
                uint finalAsmblyCode;
                // Reads through command 16 when the cache is not Good; the setter writes through
                // command 19.
                HartError hartError = this.ReadFinalAsmblyCode(false, out finalAsmblyCode);
                if (HartError.IsNullOrNoError(hartError))
                    return finalAsmblyCode;
                else
                    throw new HartException(hartError);
            }
            set
            {
                HartError hartError = this.WriteFinalAssemblyNumber(value);
                if (!HartError.IsNullOrNoError(hartError))
                    throw new HartException(hartError);
            }
        }

        #endregion

        #region HartMaster Property

        /// <summary>
        /// HART 主设备。
        /// </summary>
        protected Hart Hart
        {
            get { return _Hart; }
        }

        #endregion

        #region Destuctor

        /// <summary>
        /// 销毁 HART 主设备对象时关闭资源。
        /// </summary>
        public void Dispose()
        {
            // Runs the managed cleanup, then suppresses the finalizer because nothing is left for
            // it to do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放非托管资源。
        /// </summary>
        ~HartUniversalDevice()
        {
            // The finalizer passes false, so it only sets the disposed flag and leaves the
            // identifier alone.
            Dispose(false);
        }

        /// <summary>
        /// 销毁 HART 主设备对象时关闭资源。
        /// </summary>
        /// <param name="disposing">是否在 Dispose() 方法中优先级运行。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls harmless.
            if (disposed) return;

            if (disposing)
            {
                //　清除基本属性。
                if (IdentifierInfo != null)
                {
                    // Once the identifier is cleared, SendCommand and GetBurstFrame return
                    // UnexpectedDeviceError instead of sending.
                    IdentifierInfo.Dispose();
                    IdentifierInfo = null;
                }

                if (DeviceDescription != null)
                {
                    // Only the reference is dropped, through the internal setter.
                    DeviceDescription = null;
                }
            }

            disposed = true;
        }

        #endregion

        /// <summary>
        /// 查找类型实现的指定接口
        /// </summary>
        /// <param name="fieldType">要检查的类型</param>
        /// <param name="interafceType">要查找的接口</param>
        /// <returns>找到的接口，未找到时返回 null</returns>
        private Type GetInterface(Type fieldType, Type interafceType)
        {
            // Matches the requested interface exactly among all interfaces the type implements,
            // returning it or null.
            Type[] fieldInterfaces = fieldType.GetInterfaces();
            foreach (Type inf in fieldInterfaces)
            {
                if (inf == interafceType)
                    return inf;
            }
            return null;
        }

        /// <summary>
        /// copy all field from target class to current class
        /// </summary>
        /// <param name="srcDevice">source device</param>
        public virtual void MemberwiseCopy(HartUniversalDevice srcDevice)
        {
            // Copies only fields declared on HartUniversalDevice, since reflection runs on that
            // type and not on the runtime type; fields added by derived classes are not copied.
            if (srcDevice == null)
                return;
            FieldInfo[] fields = typeof(HartUniversalDevice).GetFields(
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (FieldInfo field in fields)
            {
                {
                    // Fields whose declared type implements ICloneable receive a clone. For
                    // example, XmlNode implements ICloneable, so the description document is
                    // cloned.
                    Type got = GetInterface(field.FieldType, typeof(ICloneable));
                    if (got != null)
                    {

                        ICloneable clone = (ICloneable)field.GetValue(srcDevice);
                        if (clone != null)
                            field.SetValue(this, clone.Clone());
                    }
                    else
                    {
                        // Other fields take the source's value as is. The lock object, typed
                        // object, therefore ends up shared with the source.
                        field.SetValue(this, field.GetValue(srcDevice));
                    }
                }

                {
                    // A second pass over the same field: list and dictionary contents are replaced
                    // in place with clones of their cloneable items.
                    Type got = GetInterface(field.FieldType, typeof(IEnumerable));
                    if (got != null)
                    {
                        IEnumerable iEnum = (IEnumerable)field.GetValue(srcDevice);
                        Type listInterface = GetInterface(field.FieldType, typeof(IList));
                        Type dictionaryInterface = GetInterface(field.FieldType, typeof(IDictionary));
                        if (listInterface != null)
                        {
                            // The list read here is the one the first pass just stored in this
                            // object. Each cloneable item is overwritten at its index.
                            IList iList = (IList)field.GetValue(this);
                            int i = 0;
                            foreach (object item in iEnum)
                            {
                                //如果集合中是可备份对象，那么备份后添加到新集合中否则原样添加
                                Type itemCloneable = GetInterface(item.GetType(), typeof(ICloneable));
                                if (itemCloneable != null)
                                {
                                    ICloneable clone = (ICloneable)item;
                                    if (clone != null)
                                        iList[i] = clone.Clone();
                                }

                                i++;
                            }
                        }
                        else if (dictionaryInterface != null)
                        {
                            // The same in-place replacement for dictionaries, keyed by each
                            // entry's key; entries with non-cloneable values stay as they are.
                            IDictionary iDictionary = (IDictionary)field.GetValue(this);
                            int i = 0;
                            foreach (DictionaryEntry item in iEnum)
                            {
                                //如果集合中是可备份对象，那么备份后添加到新集合中否则原样添加
                                Type itemCloneable = GetInterface(item.Value.GetType(), typeof(ICloneable));
                                if (itemCloneable != null)
                                {
                                    ICloneable clone = (ICloneable)item.Value;
                                    if (clone != null)
                                        iDictionary[item.Key] = clone.Clone();
                                }

                                i++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理响应帧。
        /// </summary>
        internal virtual HartError DispatchCommandData(HartFrame rcvFrame)
        {
            // Records the device status byte before any check, so even error frames update
            // DeviceStatus.
            _DeviceStatus = rcvFrame.Status[1];

            //检查通讯状态错误。
            if (rcvFrame.IsCommStatus)
                return new HartCommunicationError(rcvFrame.Command, (byte)(rcvFrame.Status[0] & 0x7F));

            //检查响应状态错误。
            byte statusCode = (byte)(rcvFrame.Status[0] & 0x7F);
            // Response code 0 means success. Nonzero codes become HartCommandError, but warnings
            // still go on to parsing.
            if (statusCode != 0)
            {
                HartCommandError hartCommandError = new HartCommandError(rcvFrame.Command, statusCode);

                // Only non-warning codes stop here; the response data is then not parsed.
                if (!hartCommandError.IsWarning)
                {
                    return hartCommandError;
                }
            }

            //分析指令响应数据。
            CommandParserHandler commandParser = GetCommandParser(rcvFrame.Command);
            // A missing parser and a parser that throws both end as CommandParseError for this
            // command.
            if (commandParser != null)
            {
                try
                {
                    // The parser's own result is returned; the parsers shown here return NoError
                    // after filling the fields.
                    return commandParser(rcvFrame);
                }
                catch (Exception)
                {
                    return HartError.CommandParseError(rcvFrame.Command);
                }
            }

            return HartError.CommandParseError(rcvFrame.Command);
        }

        #region Send
        /// <summary>
        /// 发送命令帧，并用返回的响应帧给对象属性赋值。
        /// </summary>
        /// <param name="command">HART 命令码。</param>
        /// <param name="data">HART 命令数据。</param>
        /// <returns>如果设备成功响应，返回 null，否则返回错误信息。</returns>
        public HartError SendCommand(byte command, params byte[] data)
        {
            // Default policy: one retry and 18 retries for empty responses. The params array lets
            // callers pass data bytes directly; an explicit null passes no data.
            return SendCommand(command, data, 1, 18);
        }

        /// <summary>
        /// 发送 HART 命令帧。
        /// </summary>
        /// <param name="command">HART 命令码。</param>
        /// <param name="data">数据部分。</param>
        /// <param name="retries">当前命令的重试次数</param>
        /// <param name="emptyCount">当前命令的回复为空的重试次数</param>
        /// <returns>指令是否发送成功。</returns>
        public HartError SendCommand(byte command, byte[] data, byte retries, int emptyCount)
        {
            HartError hartError = null;
            // Without an identifier no frame can be addressed, so the error is both published on
            // the master and returned.
            if (_IdentifierInfo == null)
            {
                hartError = HartError.UnexpectedDeviceError(command);
                _Hart.ErrorPublished(new HartErrorReceivedEventArgs(hartError));
                return hartError;
            }
            // The frame is addressed by the device's unique address and uses its preamble count.
            HartFrame cmdFrame = new HartFrame(_IdentifierInfo.Preambles,
                                                _IdentifierInfo.UniqueAddress,
                                                command,
                                                data);

            // Retry settings live on the shared data link, so they are set before every send and
            // stay in effect for later frames that do not set them.
            VALDENOR.FieldBus.HART.DataLink.IRuntimeVariables rtVars = _Hart.DataLink.RuntimeVariables;
            rtVars.Retries = retries;
            rtVars.ResponseRetries = emptyCount;

            // The data link's result is returned unchanged; callers treat null or NoError as
            // success.
            hartError = _Hart.DataLink.SendFrame(cmdFrame);

            return hartError;
        }

        /// <summary>
        /// 获取突发模式帧。
        /// </summary>
        /// <returns>指令是否发送成功。</returns>
        public HartError GetBurstFrame()
        {
            // Requests the device's burst frame with command number 255 and no data, without
            // touching the retry settings.
            HartError hartError = null;
            if (_IdentifierInfo == null)
            {
                hartError = HartError.UnexpectedDeviceError(255);
                _Hart.ErrorPublished(new HartErrorReceivedEventArgs(hartError));
                return hartError;
            }
            HartFrame cmdFrame = new HartFrame(_IdentifierInfo.Preambles,
                                                _IdentifierInfo.UniqueAddress,
                                                255,
                                                null);

            // As with SendCommand, the data link's result is passed back unchanged.
            hartError = _Hart.DataLink.GetBurstFrame(cmdFrame);

            return hartError;
        }

        #endregion

        #region override functions

        /// <summary>
        /// An overload, not an override, so Equals(object) and == keep reference semantics. Two
        /// devices match when they are the same object or their identifiers are equal by IsEqual.
        /// </summary>
        public bool Equals(HartUniversalDevice device)
        {
            if (device == null)
                return false;

            else if (base.Equals(device) || IdentifierInfo.IsEqual(device.IdentifierInfo))
                return true;

            return false;
        }

        /// <summary>
        /// 比较两个byte数组是否一致
        /// </summary>
        /// <param name="source">数组1</param>
        /// <param name="Target">数组2</param>
        /// <returns></returns>
        private bool ByteCompare(byte[] source, byte[] Target)
        {
            // Equal only when the lengths match and every byte matches; two empty arrays count as
            // equal.
            bool isSame = true;
            if (source.Length == Target.Length)
            {
                for (int i = 0; i < source.Length; i++)
                {
                    if (source[i] != Target[i])
                    {
                        isSame = false;
                        break;
                    }
                }
            }
            else
            {
                isSame = false;
            }
            return isSame;
        }

        #endregion

    }
}
