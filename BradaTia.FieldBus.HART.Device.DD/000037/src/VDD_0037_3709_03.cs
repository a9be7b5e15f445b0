/*
 * Drives a two-channel HART temperature transmitter. Getters and setters build request payloads
 * and send numbered commands through SendCommand, and the parsers registered in the constructor
 * decode each reply into shared HValueStatus fields. Each read or write first marks the fields it
 * touches Bad, and only a parsed reply sets them Good again, so Status also serves as a cache flag
 * that several getters check before sending. Sensor-indexed commands carry 0 for sensor 1 and 1
 * for sensor 2 as the first request byte, and replies echo that byte to pick which fields to fill.
 * Lookup tables turn sensor, wire and CJC codes into display names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALDENOR.FieldBus.HART.Common;
using System.Threading;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// The sensor, wire and CJC fields used below (_iSensor_*_01/_02, _iWire_*, _iCJC_*) are not
    /// declared in this class and are inherited. This class fills them from replies, and it handles
    /// CJC for sensor 1 only.
    /// </summary>
    public class VDD_0037_3709_03: HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// 响应：DeviceOptions
        /// </summary>
        protected HValueStatus<byte> _iDeviceOptions = new HValueStatus<byte>(0);

        /// <summary>
        /// 支持的传感器信息
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>(24){
            {(byte)0x00,"Type-B (IEC584)"},
            {(byte)0x01,"Type-W3 (ASTM E988)"},
            {(byte)0x02,"Type-W5 (ASTM E988)"},
            {(byte)0x03,"Type-E (IEC584)"},
            {(byte)0x04,"Type-J (IEC584)"},
            {(byte)0x05,"Type-K (IEC584)"},
            {(byte)0x06,"Type-L (DIN43710)"},
            {(byte)0x07,"Type-N (IEC584)"},
            {(byte)0x08,"Type-R (IEC584)"},
            {(byte)0x09,"Type-S (IEC584)"},
            {(byte)0x0a,"Type-T (IEC584)"},
            {(byte)0x0b,"Type-U (DIN43710)"},
            {(byte)0x0c,"Pt100 IEC 751"},
            {(byte)0x0d,"Pt200 IEC 751"},                         
            {(byte)0x0e,"Pt500 IEC 751"},
            {(byte)0x0f,"JPt100 (JIS)"},
            {(byte)0x10,"Ni120"},
            {(byte)0x11,"Cu (SAMA RC21-4)"},
            {(byte)0x12,"ohm"},
            {(byte)0x13,"mV"},
            {(byte)0x14,"Non-Standard1"},
            {(byte)0x15,"Non-Standard2"},
            {(byte)0x16,"Non-Connection"}};

        /// <summary>
        /// 支持的2线或4线的传感器信息
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>(){
            {(byte)2,"2Wire"},
            {(byte)3,"3Wire"},
            {(byte)4,"4Wire"}};

        /// <summary>
        /// 支持的2线或3线的传感器信息
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>(){
            {(byte)2,"2Wire"},
            {(byte)3,"3Wire"}};

        /// <summary>
        /// 支持的CJC类型
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes = new Dictionary<byte, string>(){
            {(byte)0x00,"Internal CJC"},
            {(byte)0x01," Constant CJC"}};

        /// <summary>
        /// 需重新启动生效的命令
        /// </summary>
        private List<string> onceParams = new List<string>{"DeviceOptions"};
        /// <summary>
        /// 构造函数
        /// </summary>
        public VDD_0037_3709_03(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Each entry maps a command number to the method that decodes that command's reply, so
            // the key must match the number passed to SendCommand. Adding a command means adding
            // both. Read and write commands for the same data (129/161, 130/162, 54/56,
            // 147/187/188) fill the same fields, so either reply refreshes the cache.
            TemperatureSensorsCommandParsers[128] = Command128_ParseData;        
            TemperatureSensorsCommandParsers[33] = Command33_ParseData;
            TemperatureSensorsCommandParsers[53] = Command53_ParseData;
            TemperatureSensorsCommandParsers[129] = Command129_ParseData;
            TemperatureSensorsCommandParsers[161] = Command161_ParseData;
            TemperatureSensorsCommandParsers[130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[162] = Command162_ParseData;
            TemperatureSensorsCommandParsers[54] = Command54_ParseData;
            TemperatureSensorsCommandParsers[147] = Command147_ParseData;

            // Entries from here down handle replies to write and trim commands. The handlers for
            // 163, 189, 164 and 165 decode nothing and only report NoError.
            TemperatureSensorsCommandParsers[187] = Command187_ParseData;
            TemperatureSensorsCommandParsers[188] = Command188_ParseData;
            TemperatureSensorsCommandParsers[163] = Command163_ParseData;
            TemperatureSensorsCommandParsers[189] = Command189_ParseData;
            TemperatureSensorsCommandParsers[164] = Command164_ParseData;
            TemperatureSensorsCommandParsers[165] = Command165_ParseData;
            TemperatureSensorsCommandParsers[56] = Command56_ParseData;
        }       
 
        #region 解析设备的各个指令

        /// <summary>
        /// 解析命令0x80
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command128_ParseData(HartFrame rcvFrame)
        {
            // Only bit 4 of the first data byte is kept, so the cached option is 0 or 1. Example:
            // Data[0] = 0x35 gives 0x35 & 0x10 = 0x10, which shifted right by 4 is 1, while
            // Data[0] = 0x2F gives 0. An empty reply leaves the value and the Bad status that
            // ReadDeviceOptions set.
            if (rcvFrame.DataCount > 0)
            {    //第1字节为状态标识
                _iDeviceOptions.Value = (byte)((rcvFrame.Data[0] & 0x10) >> 4);  
                   //取高第5位
                _iDeviceOptions.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令33 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command33_ParseData(HartFrame rcvFrame)
        {
            // The reply is read as six-byte slots in the order ReadSensorValuesAndUnits requested
            // them. Each slot holds a sensor code, a unit byte and a four-byte float.
            if (rcvFrame.DataCount > 0)
            {
                // Slot 1 counts only when its code byte is 0. Otherwise sensor 1's value and unit
                // keep the Bad status set just before the request.
                if (rcvFrame.Data[0] == 0)
                {
                    _iSensor_Unit_01.Value = rcvFrame.Data[1];
                    _iSensor_Unit_01.Status = HValueStatus.Good;

                    _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                    _iSensor_Value_01.Status = HValueStatus.Good;
                }

                // Bytes 6 to 11 form slot 2, which is accepted only when its code byte is 1.
                // Example: Data = {00, 20, f0 f1 f2 f3, 01, 21, g0 g1 g2 g3} gives unit1 0x20 with
                // its float from bytes 2-5, and unit2 0x21 with its float from bytes 8-11.
                if (rcvFrame.Data[6] == 1)
                {
                    _iSensor_Unit_02.Value = rcvFrame.Data[7];
                    _iSensor_Unit_02.Status = HValueStatus.Good;

                    _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                    _iSensor_Value_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令53 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command53_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // Byte 0 echoes the index the unit write used: 0 updates sensor 1 and 1 updates
                // sensor 2. Any other value updates nothing. Byte 1 is the unit that the device
                // applied.
                byte bt = rcvFrame.Data[0];
                if (bt == 0)
                {
                    _iSensor_Unit_01.Value = rcvFrame.Data[1];
                    _iSensor_Unit_01.Status = HValueStatus.Good;
                }

                else if (bt == 1)
                {
                    _iSensor_Unit_02.Value = rcvFrame.Data[1];
                    _iSensor_Unit_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令129 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command129_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // Byte 0 selects sensor 1 (0) or sensor 2 (1). Byte 1 is the type code that
                // GetSensorClass and supportSensors interpret. Other index values are ignored.
                byte bt = rcvFrame.Data[0];

                if (bt == 0)
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];
                    _iSensor_Type_01.Status = HValueStatus.Good;
                }

                else if (bt == 1)
                {
                    _iSensor_Type_02.Value = rcvFrame.Data[1];
                    _iSensor_Type_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令161 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command161_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // This is decoded exactly like command 129, so the echo of a type write refreshes
                // the cached type without a separate read.
                byte bt = rcvFrame.Data[0];

                if (bt == 0)
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];
                    _iSensor_Type_01.Status = HValueStatus.Good;
                }

                else if (bt == 1)
                {
                    _iSensor_Type_02.Value = rcvFrame.Data[1];
                    _iSensor_Type_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令130 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // Byte 1 is the wire-count code that GetWiresName looks up (2, 3 or 4 in
                // supportWires1). The index byte selects the sensor as in the other parsers.
                byte bt = rcvFrame.Data[0];

                if (bt == 0)
                {
                    _iWire_01.Value = rcvFrame.Data[1];
                    _iWire_01.Status = HValueStatus.Good;
                }

                else if (bt == 1)
                {
                    _iWire_02.Value = rcvFrame.Data[1];
                    _iWire_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令162 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command162_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // This is the same decoding as command 130, so a wire write updates the cache from
                // its echo. Until that reply is parsed, the Wires getters see Bad and will
                // re-read.
                byte bt = rcvFrame.Data[0];

                if (bt == 0)
                {
                    _iWire_01.Value = rcvFrame.Data[1];
                    _iWire_01.Status = HValueStatus.Good;
                }

                else if (bt == 1)
                {
                    _iWire_02.Value = rcvFrame.Data[1];
                    _iWire_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令54 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // After the index byte come three serial bytes, then the unit at byte 4, the upper
                // limit float at bytes 5-8 and the lower limit float at bytes 9-12. The parser
                // reads 13 data bytes in all.
                byte bt = rcvFrame.Data[0];

                if (bt == 0)
                {
                    // The serial arrives most significant byte first and is reversed into a buffer
                    // with a zero top byte. Example on a little-endian host: Data[1..3] = 0x12,
                    // 0x34, 0x56 gives {0x56, 0x34, 0x12, 0x00}, which reads as 0x00123456
                    // (1193046).
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(
                        new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;

                    // This is the same unit field that commands 33 and 53 fill, so whichever reply
                    // came last decides what SensorUnit01 returns.
                    _iSensor_Unit_01.Value = rcvFrame.Data[4];
                    _iSensor_Unit_01.Status = HValueStatus.Good;

                    _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_01.Status = HValueStatus.Good;


                    _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_01.Status = HValueStatus.Good;
                }

                else if (bt == 1)
                {
                    _iSensor_SN_02.Value = BitConverter.ToUInt32(
                        new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_02.Status = HValueStatus.Good;

                    _iSensor_Unit_02.Value = rcvFrame.Data[4];
                    _iSensor_Unit_02.Status = HValueStatus.Good;

                    _iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_02.Status = HValueStatus.Good;


                    _iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令147 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command147_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
               
                // There is no index byte because CJC is sensor 1 only. Byte 0 is the CJC type code
                // named in supportCJCTypes, and bytes 1 to 4 are the fixed CJC value as a float.
                _iCJC_Type_01.Value = rcvFrame.Data[0];
                _iCJC_Type_01.Status = HValueStatus.Good;
              
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }
        #region 写响应

        /// <summary>
        /// 解析命令187 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command187_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // The echo of a type write refreshes only the CJC type. The fixed value keeps
                // whatever status it had.
                _iCJC_Type_01.Value = rcvFrame.Data[0];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令188 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command188_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // The fixed CJC value is the float that starts at offset 0, since command 188
                // carries no sensor index.
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令163 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command163_ParseData(HartFrame rcvFrame)
        {
            // Nothing from this reply is stored. The trim methods use only the HartError that
            // SendCommand returns.
            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令189 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command189_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令164 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command164_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令165 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command165_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令56 报文
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        private HartError Command56_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // This is the same three-byte serial decoding as command 54, so a serial write
                // refreshes _iSensor_SN_01 or _02 from the echoed bytes, while unit and limits
                // stay untouched.
                byte bt = rcvFrame.Data[0];

                if (bt == 0)
                {
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(
                        new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;  
                }

                else if (bt == 1)
                {
                    _iSensor_SN_02.Value = BitConverter.ToUInt32(
                        new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0x00 }, 0);
                    _iSensor_SN_02.Status = HValueStatus.Good;
                }
            }

            return HartError.NoError;
        }

        #endregion
      
        #endregion


        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                // This is a fixed answer and does not depend on whether the second sensor is
                // currently enabled.
                return TrimInfoMode.OneOrTwoSensors;
            }
        }

        #region 实现接口函数
        /// <summary>
        /// 2路传感器是否可用
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            // This uses only the cached option and never sends command 128. It stays false until
            // something, such as the DeviceOptions getter, has read the option successfully.
            // Convert.ToBoolean of the comparison is just the comparison, true exactly when the
            // cached value is 1.
            get
            {
                // 获得是否是2路传感器
                if (iDeviceOptions.Status == HValueStatus.Good && System.Convert.ToBoolean(1 == iDeviceOptions.Value))
                {
                    return true;
                }
                return false;
            }            
        }

        /// <summary>
        /// 设备options
        /// </summary>
        public byte DeviceOptions
        {
            get
            {
                // ReadDeviceOptions sends 128 only while the cache is not Good, so after one good
                // reply this getter is a plain cached read. If the read fails, the getter still
                // returns the last cached value, which is 0 initially. Errors are reported under
                // the name DeviceOption.
                HartError err = ReadDeviceOptions();
                ManagerPropertyHartError("DeviceOption", err);
                return _iDeviceOptions.Value;
            }
        }

        /// <summary>
        /// 设备支持的选项
        /// </summary>
        public HValueStatus<byte> iDeviceOptions
        {
            get { return _iDeviceOptions; }
            protected set { _iDeviceOptions = value; }
        }

        /// <summary>
        /// 传感器1的值
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                // Every get sends command 33 again and refreshes both sensors' values and units.
                // Reading SensorValue01 and then SensorUnit01 therefore costs two round trips.
                HartError err = ReadSensorValuesAndUnits();
                ManagerPropertyHartError("SensorValue01", err);
                return _iSensor_Value_01.Value;
            }
        }

        /// <summary>
        /// 传感器2的值
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                HartError err = ReadSensorValuesAndUnits();
                ManagerPropertyHartError("SensorValue02", err);
                return _iSensor_Value_02.Value;
            }
        }

        /// <summary>
        /// 传感器1的单位
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                HartError err = ReadSensorValuesAndUnits();
                ManagerPropertyHartError("SensorUnit01", err);
                return _iSensor_Unit_01.Value;
            }
            set
            {
                // This sends command 53 with index 0. The cached unit changes only when the reply
                // is parsed, not from value directly.
                HartError err = WriteSensorUnit(1, value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }

        /// <summary>
        /// 传感器2的单位
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                HartError err = ReadSensorValuesAndUnits();
                ManagerPropertyHartError("SensorUnit02", err);
                return _iSensor_Unit_02.Value;
            }
            set
            {
                HartError err = WriteSensorUnit(2, value);
                ManagerPropertyHartError("SensorUnit02", err, true);
            }

        }

        /// <summary>
        /// 传感器1的类型
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {               
                // The sensor is classified from the cached type without sending command 129. Until
                // SensorType01 or a 161 reply fills the cache, the result is Unknown.
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                else
                { return SensorClass.Unknown; }
                
            }
            protected set
            {

            }
        }

        /// <summary>
        /// 传感器2的类型
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                if (iSensor_Type_02.IsGood)
                {
                    return GetSensorClass(iSensor_Type_02.Value);
                }
                else
                { return SensorClass.Unknown; }
            }
            protected set
            {

            }
        }

        /// <summary>
        /// 传感器1的类型
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                // Unlike Wires01, the type is re-read on every get through command 129, which also
                // refreshes the value that SensorClassType01 sees.
                HartError err = ReadSensorType(1);
                ManagerPropertyHartError("SensorType01", err);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError err = WriteSensorType(1, value);
                ManagerPropertyHartError("SensorType01", err, true);
            }

        }
        /// <summary>
        /// 传感器2的类型
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                HartError err = ReadSensorType(2);
                ManagerPropertyHartError("SensorType02", err);
                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError err = WriteSensorType(2, value);
                ManagerPropertyHartError("SensorType02", err, true);
            }

        }

        /// <summary>
        /// 传感器1的导线数
        /// </summary>
        public override byte Wires01
        {
            get
            {
                // Command 130 is sent only while the cached wire count is not Good. After a good
                // reply, later gets return the cache until a write through WriteSensorWires marks
                // it Bad.
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadSensorWires(1);
                    ManagerPropertyHartError("Wires01", err);
                }
    
                return _iWire_01.Value;
            }
            set
            {
                // Wire counts above 2 are dropped for millivolt and thermocouple inputs, with no
                // command sent and no error reported. Example: with cached type 0x05 (thermocouple
                // per GetSensorClass), setting 3 returns at once, while with 0x0C (RTD) it sends
                // 162 with {0x00, 0x03}. The check uses the cached type, so an Unknown class lets
                // any count through.
                if (value > 2 && (SensorClassType01 == SensorClass.GeneralMillivolt || 
                    SensorClassType01 == SensorClass.GeneralTermocouple))
                {
                    return;
                }     

                HartError err = WriteSensorWires(1, value);
                ManagerPropertyHartError("Wires01", err, true);
            }

        }

        /// <summary>
        /// 传感器2的导线数
        /// </summary>
        public override byte Wires02
        {
            get
            {
                if (!_iWire_02.IsGood)
                {
                    HartError err = ReadSensorWires(2);
                    ManagerPropertyHartError("Wires02", err);
                }

                return _iWire_02.Value;
            }
            set
            {
                // Sensor 2 wire writes go straight to command 162 with index 1, with no type
                // check. GetSensor02WiresNames offers only 2 and 3 for this sensor.
                HartError err = WriteSensorWires(2, value);
                ManagerPropertyHartError("Wires02", err, true);
            }
        }

        /// <summary>
        /// 传感器1的测量范围的小值    
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                // Every get sends command 54 for sensor 1. That marks unit, serial and both limits
                // Bad before the reply refills them, so it also refreshes the cache that
                // SensorUpperLimit01 checks.
                HartError err = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", err);
                return _iSensor_Lower_Limit_01.Value;
            }

        }

        /// <summary>
        /// 传感器2的测量范围的小值
        /// </summary>
        public override float SensorLowerLimit02
        {
            get
            {
                HartError err = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", err);
                return _iSensor_Lower_Limit_02.Value;
            }

        }

        /// <summary>
        /// 传感器1的测量范围的大值
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                // Command 54 is sent only when the upper limit is not Good, so a cached upper
                // limit comes back without traffic, while the lower-limit getter always re-reads.
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError err = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", err);
                }

                return _iSensor_Upper_Limit_01.Value;
            }
        }

        /// <summary>
        /// 传感器2的测量范围的大值
        /// </summary>
        public override float SensorUpperLimit02
        {
            get
            {
                if (!_iSensor_Upper_Limit_02.IsGood)
                {
                    HartError err = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", err);
                }

                return _iSensor_Upper_Limit_02.Value;
            }
        }

   
        /// <summary>
        /// 传感器1的CJC输入是否显示
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Both cached statuses must be Good, and no command is sent. The fixed CJC input
                // applies only to a thermocouple on 2 wires. Example: type 0x04 with wire 2 gives
                // true, while type 0x04 with wire 3, or type 0x0C with wire 2, gives false.
                if (iSensor_Type_01.Status == HValueStatus.Good && 
                    iWire_01.Status == HValueStatus.Good )//HVar有效时
                {
                    return SensorClassType01 == SensorClass.GeneralTermocouple 
                        &&  (iWire_01.Value == 2);
                }
                return false;
            }
        }

        /// <summary>
        /// 传感器1的CJC类型
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                // Each get sends command 147, which marks both the CJC type and the fixed value
                // Bad and refills both from one reply.
                HartError err = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", err);
                return _iCJC_Type_01.Value;
            }
            set
            {
                HartError err = WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", err, true);
            }

        }

        /// <summary>
        /// 传感器1的CJC固定值
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                // Command 147 is read only when the fixed value is not Good. A CJCType01 get, or a
                // WriteCJCValue whose reply is not parsed, leaves it Bad so the next get re-reads.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError err = ReadCJCInfo();
                    ManagerPropertyHartError("CJCFixedValue01", err);
                }

                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError err = WriteCJCValue(value);
                ManagerPropertyHartError("CJCFixedValue01", err, true);
            }

        }

        /// <summary>
        /// 传感器1的SN
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                // Reading the serial through command 54 also refreshes sensor 1's unit and both
                // limits from the same reply.
                HartError err = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorSN01", err);
                return _iSensor_SN_01.Value;
            }
            set
            {
                // WriteSensorSN sends only the low three bytes of value, and the cache is updated
                // from the echoed reply, not from value.
                HartError err = WriteSensorSN(1, value);
                ManagerPropertyHartError("SensorSN01", err, true);
            }
        }

        /// <summary>
        /// 传感器1的单点
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            set
            {
                // This runs the full mode, activate and point sequence, which blocks the caller
                // for at least one second through its two 500 ms sleeps.
                HartError err = WriteSensorTrimSinglePoint(1, value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", err, true);
            }
        }

        /// <summary>
        /// 传感器2的单点
        /// </summary>
        public override float SensorTrimSinglePoint02
        {
            set
            {
                HartError err = WriteSensorTrimSinglePoint(2, value);
                ManagerPropertyHartError("SensorTrimSinglePoint02", err, true);
            }
        }

        /// <summary>
        /// 传感器1的上限刻度点
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError err = WriteSensorUpperTrimPoint(1, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }

        /// <summary>
        /// 传感器2的上限刻度点
        /// </summary>
        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError err = WriteSensorUpperTrimPoint(2, value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", err, true);
            }
        }

        /// <summary>
        /// 传感器1的下限刻度点
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError err = WriteSensorLowerTrimPoint(1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }

        }

        /// <summary>
        /// 传感器2的下限刻度点
        /// </summary>
        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError err = WriteSensorLowerTrimPoint(2, value);
                ManagerPropertyHartError("SensorLowerTrimPoint02", err, true);
            }
        }

        /// <summary>
        /// 传感器1的trim恢复默认
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                // Assigning any value resets the trim, because the value itself is ignored and
                // command 163 is sent with mode 1 for sensor 1.
                HartError err = ResetSensorTrim(1);
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

        /// <summary>
        /// 传感器2的trim恢复默认
        /// </summary>
        public override byte SensorTrimRestore02
        {
            set
            {
                HartError err = ResetSensorTrim(2);
                ManagerPropertyHartError("SensorTrimRestore02", err, true);
            }
        }
        #endregion

        #region  Send命令
        /// <summary>
        ///  读取设备支持的选项信息
        /// </summary>
        /// <returns></returns>
        private HartError ReadDeviceOptions()
        {
            // Only a non-Good cache triggers command 128. Marking it Bad first means a failed or
            // unparsed reply leaves it Bad, so the next DeviceOptions get tries again.
            if (_iDeviceOptions.Status != HValueStatus.Good)
            {
                _iDeviceOptions.Status = HValueStatus.Bad;
                return SendCommand(128);
            }
            return HartError.NoError;
        }

        /// <summary>
        /// 命令33读取传感器数值和单位
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensorValuesAndUnits()
        {
            // All four fields go Bad before the request, so a slot that is missing or has the
            // wrong code in the reply stays marked invalid instead of keeping an old value as
            // Good.
            _iSensor_Value_01.Status = HValueStatus.Bad;
            _iSensor_Unit_01.Status = HValueStatus.Bad;
            _iSensor_Value_02.Status = HValueStatus.Bad;
            _iSensor_Unit_02.Status = HValueStatus.Bad;
           
            //未使用的槽位填0xFB
            if (DeviceOptions == 1)
            {
                // Reading DeviceOptions may itself send command 128 first. With option 1 the
                // request asks for slot codes 0 and 1 and pads two slots with 0xFB. Otherwise only
                // code 0 is requested and three slots are padded.
                return SendCommand(33, 0, 1, 0xFB, 0xFB); 
            }
            else
            {
                return SendCommand(33, 0, 0xFB, 0xFB, 0xFB); 
            }
        }
        /// <summary>
        /// 写传感器的测量单位
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="unit">单位</param>
        /// <returns></returns>
        private HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            // Sensor number 1 maps to request index 0 and 2 maps to 1. Any other number sends
            // index 250 without touching a cache field. Example: WriteSensorUnit(2, 0x21) sends
            // command 53 with {0x01, 0x21} and marks _iSensor_Unit_02 Bad until the reply is
            // parsed.
            byte num = 0;
            if (sensorNo == 1)
            {
                num = 0;
                _iSensor_Unit_01.Status = HValueStatus.Bad;
            }
            else if (sensorNo == 2)
            {
                num = 1;
                _iSensor_Unit_02.Status = HValueStatus.Bad;
            }
            else
            {
                num = 250;
            }

            List<byte> list = new List<byte>();
            list.Add(num);
            list.Add(unit);

            return SendCommand(53,list.ToArray());
        
        }
        /// <summary>
        /// 命令129读取指定传感器类型
        /// </summary>
        /// <param name="sensorNo"></param>
        /// <returns></returns>
        private HartError ReadSensorType(int sensorNo)
        {
            // This uses the same index mapping as WriteSensorUnit, and the single request byte
            // selects which sensor's type command 129 returns.
            byte num = 0;
            if (sensorNo == 1)
            {
                num = 0;
                _iSensor_Type_01.Status = HValueStatus.Bad;
            }
            else if (sensorNo == 2)
            {
                num = 1;
                _iSensor_Type_02.Status = HValueStatus.Bad;
            }
            else
            {
                num = 250;
            }

            return SendCommand(129, num);
        }

        /// <summary>
        /// 命令161写传感器类型
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="type">类型</param>
        /// <returns></returns>
        private HartError WriteSensorType(int sensorNo, byte type)
        {
            // The request is {index, type}. Example: WriteSensorType(1, 0x0C) sends command 161
            // with {0x00, 0x0C}, and the cached type is Bad until the echo is parsed.
            byte num = 0;
            if (sensorNo == 1)
            {
                num = 0;
                _iSensor_Type_01.Status = HValueStatus.Bad;
            }
            else if (sensorNo == 2)
            {
                num = 1;
                _iSensor_Type_02.Status = HValueStatus.Bad;
            }
            else
            {
                num = 250;
            }

            return SendCommand(161, num, type);            
        }

        /// <summary>
        /// 命令130读取传感器导线数
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <returns></returns>
        private HartError ReadSensorWires(int sensorNo)
        {
            byte num = 0;
            if (sensorNo == 1)
            {
                num = 0;
                _iWire_01.Status = HValueStatus.Bad;
            }
            else if (sensorNo == 2)
            {
                num = 1;
                _iWire_02.Status = HValueStatus.Bad;
            }
            else
            {
                num = 250;
            }

            return SendCommand(130, num);
        }

        /// <summary>
        /// 命令162写传感器导线数
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="wire">导线数</param>
        /// <returns></returns>
        private HartError WriteSensorWires(int sensorNo, byte wire)
        {
            // The wire count is sent as given. Only the Wires01 setter filters values, and only
            // for sensor 1.
            byte num = 0;
            if (sensorNo == 1)
            {
                num = 0;
                _iWire_01.Status = HValueStatus.Bad;
            }
            else if (sensorNo == 2)
            {
                num = 1;
                _iWire_02.Status = HValueStatus.Bad;
            }
            else
            {
                num = 250;
            }

            return SendCommand(162, num, wire);
        }

        /// <summary>
        /// 命令54 读取传感器信息
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <returns></returns>
        private HartError ReadSensorInfo(int sensorNo)
        {
            // Unlike the other sensor-indexed helpers, an out-of-range sensor number sends nothing
            // and reports NoError, leaving every status unchanged.
            if (sensorNo == 1)
            {
                _iSensor_Unit_01.Status = HValueStatus.Bad;
                _iSensor_SN_01.Status = HValueStatus.Bad;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Bad;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Bad;

                return SendCommand(54, 0);
            }
            else if (sensorNo == 2)
            {
                _iSensor_Unit_02.Status = HValueStatus.Bad;
                _iSensor_SN_02.Status = HValueStatus.Bad;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Bad;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Bad;

                return SendCommand(54, 1);
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 命令147读取CJC信息
        /// </summary>
        /// <returns></returns>
        private HartError ReadCJCInfo()
        {
            _iCJC_Type_01.Status = HValueStatus.Bad;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Bad;

            // Command 147 goes out with a null payload. With no index byte, the reply always fills
            // the sensor 1 CJC fields.
            return SendCommand(147, null);
        }

        /// <summary>
        /// 命令187写CJC的Type
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        private HartError WriteCJCType(byte value)
        {
            _iCJC_Type_01.Status = HValueStatus.Bad;

            return SendCommand(187, value);
        }

        /// <summary>
        /// 命令188写CJC的测量值
        /// </summary>
        /// <param name="value">值</param>
        /// <returns></returns>
        private HartError WriteCJCValue(float value)
        {
            _iCJC_Fixed_Value_01.Status = HValueStatus.Bad;
            // The float from Hart.FloatToBytes is the whole payload, with no sensor index in
            // front.
            byte[] bts = Hart.FloatToBytes(value);

            return SendCommand(188, bts);
        }

        /// <summary>
        /// 命令56写传感器SN
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="snValue">SN值</param>
        /// <returns></returns>
        private HartError WriteSensorSN(int sensorNo, uint snValue)
        {
            if (sensorNo == 1)
            {
                _iSensor_SN_01.Status = HValueStatus.Bad;

                // The value is turned into big-endian byte order and its top byte dropped, so only
                // the low 24 bits reach the device. Example on a little-endian host: 0x00123456
                // gives {56 34 12 00}, reversed to {00 12 34 56}, copied from index 1 as {12 34
                // 56}, and the request is {00 12 34 56}. The value 0x01123456 sends the same
                // bytes.
                byte[] bts = BitConverter.GetBytes(snValue);
                Array.Reverse(bts);

                byte[] array = new byte[3];
                Array.Copy(bts, 1, array, 0, array.Length);

                List<byte> data = new List<byte>();
                data.Add(0);
                data.AddRange(new byte[] { array[0], array[1], array[2] });

                return SendCommand(56, data.ToArray());
            }
            else if (sensorNo == 2)
            {
                _iSensor_SN_02.Status = HValueStatus.Bad;

                byte[] bts = BitConverter.GetBytes(snValue);
                Array.Reverse(bts);

                byte[] array = new byte[3];
                Array.Copy(bts, 1, array, 0, array.Length);

                List<byte> data = new List<byte>();
                // This is the same three-byte encoding as sensor 1, with index 1 in front.
                data.Add(1);
                data.AddRange(new byte[] { array[0], array[1], array[2] });

                return SendCommand(56, data.ToArray());
            }

            // Any other sensor number sends nothing and returns NoError, leaving both serial
            // caches as they were.
            return HartError.NoError;
        }

        /// <summary>
        /// 命令163写trim激活
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="mode">模式</param>
        /// <returns></returns>
        protected HartError WriteSensorTrimActivate(int sensorNo, byte mode)
        {
            // The request is {index, mode}. The trim methods pass mode 0 and ResetSensorTrim
            // passes 1. Sensor numbers other than 1 or 2 send nothing and return NoError.
            HartError err = HartError.NoError;           
            switch (sensorNo)
            { 
                case 1:
                    err = SendCommand(163, new byte[] { 0x00, mode });
                    break;
                case 2:
                    err = SendCommand(163, new byte[] { 0x01, mode });
                    break;
                 default:
                    break;
            }
            
            return err;
        }

        /// <summary>
        /// 激活的Trim类型
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        protected virtual HartError WriteSensorTrimMode(byte mode)
        {
            // This method is virtual, so a derived device can change how the trim mode is sent.
            // Here command 189 carries the mode as its only byte. The single-point trim passes 3,
            // and the upper and lower trims pass 2.
            return SendCommand(189, mode);
        }

        /// <summary>
        /// 命令164执行单点刻度 
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="refValue">基准值</param>
        /// <returns></returns>
        protected HartError WriteSensorTrimSinglePoint(int sensorNo, float refValue)
        {
            HartError err = HartError.NoError;

            // The order is: mode (189), pause, activate this sensor (163 with mode 0), pause, then
            // the reference point (164 with the index plus four float bytes, five bytes in all).
            // Errors from the first two steps go to ManagerPropertyHartError but do not stop the
            // sequence, and only the last command's error is returned.
            if (sensorNo == 1 || sensorNo == 2)
            {
                List<byte> reqBytes = new List<byte>();
                err = WriteSensorTrimMode(3);
                ManagerPropertyHartError("SensorTrimSinglePoint01", err, true);
                // Each sleep blocks the calling thread for 500 ms, spacing the mode, activate and
                // point commands apart.
                Thread.Sleep(500);

                switch (sensorNo)
                    {
                        case 1:
                            err = WriteSensorTrimActivate(1, 0);                   
                            ManagerPropertyHartError("SensorTrimSinglePoint01", err, true);
                            Thread.Sleep(500);                          

                            reqBytes.Add(0x00);
                            reqBytes.AddRange(Hart.FloatToBytes(refValue));
                            err = SendCommand(164, reqBytes.ToArray());
                            break;

                        case 2:
                            err = WriteSensorTrimActivate(2, 0);
                            ManagerPropertyHartError("SensorTrimSinglePoint02", err, true);
                            Thread.Sleep(500);
                
                            reqBytes.Add(0x01);
                            reqBytes.AddRange(Hart.FloatToBytes(refValue));
                            err = SendCommand(164, reqBytes.ToArray());
                            break;
                    }
             
            }

            return err;
        }

        /// <summary>
        /// 高域刻度
        /// </summary>
        /// <param name="sensorNo">传感器编号</param>
        /// <param name="refValue">基准值</param>
        /// <returns></returns>
        protected HartError WriteSensorUpperTrimPoint(int sensorNo, float refValue)
        {
            HartError err = HartError.NoError;

            // This is the same three-step sequence as the single-point trim, but with mode 2 and
            // command 165 for the point. Example: sensor 2 with 100.0 sends 189 {0x02}, then 163
            // {0x01, 0x00}, then 165 with 0x01 followed by the four bytes of 100.0.
            if (sensorNo == 1 || sensorNo == 2)
            {
                List<byte> reqBytes = new List<byte>();
                err = WriteSensorTrimMode(0x02);
                ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
                Thread.Sleep(500);

                switch (sensorNo)
                {
                    case 1:
                        err = WriteSensorTrimActivate(1, 0);
                        ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
                        Thread.Sleep(500);

                        reqBytes.Add(0x00);
                        reqBytes.AddRange(Hart.FloatToBytes(refValue));
                        err = SendCommand(165, reqBytes.ToArray());
                        break;

                    case 2:
                        err = WriteSensorTrimActivate(2, 0);
                        ManagerPropertyHartError("SensorUpperTrimPoint02", err, true);
                        Thread.Sleep(500);

                        reqBytes.Add(0x01);
                        reqBytes.AddRange(Hart.FloatToBytes(refValue));
                        err = SendCommand(165, reqBytes.ToArray());
                        break;
                }
            }

            return err;
        }

        /// <summary>
        /// 低域刻度
        /// </summary>
        /// <param name="sensorNo">传感器1/2</param>
        /// <param name="refValue">基准值</param>
        /// <returns></returns>
        protected HartError WriteSensorLowerTrimPoint(int sensorNo, float refValue)
        {
            HartError err = HartError.NoError;

            // This uses mode 2 like the upper trim, but sends the point with command 164, the same
            // point command the single-point trim uses.
            if (sensorNo == 1 || sensorNo == 2)
            {
                List<byte> reqBytes = new List<byte>();
                err = WriteSensorTrimMode(0x02);
                ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
                Thread.Sleep(500);

                switch (sensorNo)
                {
                    case 1:
                        err = WriteSensorTrimActivate(1, 0);
                        ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
                        Thread.Sleep(500);

                        reqBytes.Add(0x00);
                        reqBytes.AddRange(Hart.FloatToBytes(refValue));
                        err = SendCommand(164, reqBytes.ToArray());
                        break;

                    case 2:
                        err = WriteSensorTrimActivate(2, 0);
                        ManagerPropertyHartError("SensorLowerTrimPoint02", err, true);
                        Thread.Sleep(500);

                        reqBytes.Add(0x01);
                        reqBytes.AddRange(Hart.FloatToBytes(refValue));
                        err = SendCommand(164, reqBytes.ToArray());
                        break;
                }
            }

            return err;
        }

        /// <summary>
        /// 写trim值为出厂设置
        /// </summary>
        /// <param name="sensorNo">传感器编号1/2</param>
        /// <returns></returns>
        private HartError ResetSensorTrim(int sensorNo)
        {
            // The reset is command 163 with mode 1 for the chosen sensor. Other sensor numbers
            // return NoError without sending.
            HartError err = HartError.NoError;

            if (sensorNo == 1)
            {
                return WriteSensorTrimActivate(1, 1);
            }
            else if (sensorNo == 2)
            {
                return WriteSensorTrimActivate(2, 1);
            }

            return err;
        }

        #endregion

        #region 获得选择项
        /// <summary>
        /// 获取传感器的类别
        /// </summary>
        /// <param name="sensorType">传感器的代码</param>
        /// <returns></returns>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Codes missing from supportSensors are Unknown before any range test. Example: 0x12
            // is resistance, 0x13 is millivolt, 0x05 falls in 0 to 11 (thermocouple) and 0x0F in
            // 0x0C to 0x11 (RTD). 0x14, 0x15 and 0x16 are in the table but match no class and end
            // as Unknown, as does 0x30.
            if (!supportSensors.ContainsKey(sensorType))
            {
                return SensorClass.Unknown;
            }

            if (sensorType == 0x12)
            {
                return SensorClass.GeneralResistance;
            }

            else if (sensorType == 0x13)
            {
                return SensorClass.GeneralMillivolt;
            }

            else if (sensorType >= 0 && sensorType <= 11)
            {
                return SensorClass.GeneralTermocouple;
            }

            else if (sensorType >= 0x0C && sensorType <= 0x11)
            {
                return SensorClass.RTD;
            }

            else if (sensorType == 0x16)
            {
                return SensorClass.Unknown;
            }

            return SensorClass.Unknown;
        }
        
        /// <summary>
        /// 获取传感器1/2的类型名称
        /// </summary>
        /// <param name="sensorNo">传感器1/2</param>
        /// <param name="value">传感器的代码</param>
        /// <returns></returns>
        public override string GetSensorName(int sensorNo, byte value)
        {
            // Table names take precedence. Unknown codes fall back to the base class, and sensorNo
            // is only passed through to it.
            return supportSensors.ContainsKey(value) ? supportSensors[value] : base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// 获取传感器1/2所有支持的类型
        /// </summary>
        /// <param name="sensorNo">传感器1/2</param>
        /// <returns></returns>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Both sensors share one table, and the field itself is returned, so a caller that
            // edits the dictionary changes every later lookup. Any other number gets a new empty
            // dictionary.
            if (sensorNo == 1 || sensorNo == 2)
            {
                return supportSensors;
            }

            return new Dictionary<byte, string>();            
        }

        /// <summary>
        /// 获取导线名称
        /// </summary>
        /// <param name="value">导线代码</param>
        /// <returns></returns>
        public override string GetWiresName(byte value)
        {
            // Only the 2/3/4 table is searched. supportWires2 holds the same keys and text for 2
            // and 3, so sensor 2 names come out identical.
            if(supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }      

        /// <summary>
        /// 获取所支持的导线(2/3/4线)
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> GetWiresNames()
        {
            // The stored dictionary instance is returned, not a copy, and the same holds for
            // GetSensor02WiresNames below.
            return supportWires1;
        }

        /// <summary>
        /// 获取对应传感器2时所支持的导线
        /// </summary>
        /// <returns>2/3线</returns>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return supportWires2;
        }

        /// <summary>
        /// 获取只含2线的导线选项
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> temp = new Dictionary<byte, string>();
            // This builds a fresh one-entry dictionary from supportWires1, so it holds key 2 with
            // the same text that GetWiresName(2) returns.
            temp.Add(2, supportWires1[2]);
            return temp;
        }

        /// <summary>
        /// 获取热电阻支持的温度单位
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            Dictionary<byte, string> temp = new Dictionary<byte, string>();
            // A new dictionary is built on each call with unit codes 0x20 to 0x23. The
            // thermocouple list below holds the same four entries.
            temp.Add(0x20,"°C");
            temp.Add(0x21, "°F");
            temp.Add(0x22, "°R");
            temp.Add(0x23, "K");
            return temp;
        }

        /// <summary>
        /// 获取热电偶支持的温度单位
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            Dictionary<byte, string> temp = new Dictionary<byte, string>();
            temp.Add(0x20, "°C");
            temp.Add(0x21, "°F");
            temp.Add(0x22, "°R");
            temp.Add(0x23, "K");
            return temp;
        }

        /// <summary>
        /// 传感器1的CJC代表的内容
        /// </summary>
        /// <param name="sensorNo">传感器1</param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // Unmatched codes go to the base class with sensor number 1, whatever sensorNo was
            // passed, matching the sensor-1-only CJC handling here.
            if (supportCJCTypes.ContainsKey(value))
            {
                return supportCJCTypes[value];
            }
                return base.GetCJCTypeName(1, value);
         
        }

        /// <summary>
        /// 传感器1的CJC类型
        /// </summary>
        /// <param name="sensorNo">传感器1</param>
        /// <returns></returns>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // The same stored dictionary is returned for any sensorNo.
            return supportCJCTypes;
        }
        #endregion

        #region 生效时动态改变State，调用时需要reboot
        /// <summary>
        /// 重新启动才生效的需要处理的类型 
        /// </summary>
        /// <returns></returns>
        public override List<string> GetOnceParams()
        {
            // This returns the field list, which holds only "DeviceOptions", so callers get the
            // same instance on every call.
            return onceParams;
        }
        #endregion

        #region Trim处理
        /// <summary>
        /// 获取Trim信息
        /// </summary>
        /// <param name="sensorNo">传感器1/2</param>
        /// <param name="trimInfo">trim信息</param>
        /// <param name="lrv">lrv值</param>
        /// <param name="urv">urv值</param>
        /// <returns></returns>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call supplies lrv and urv. Its trimInfo is then discarded and replaced by a
            // two-element array with the upper value first. Example: lrv -50 and urv 150 give
            // {"150", "-50"} and a result of true.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            trimInfo = null;
            string[] temp = new string[2];
            
            temp[0] = urv.ToString();
            temp[1] =lrv.ToString();
            trimInfo = temp;
           
            // A failed range read leaves lrv or urv NaN.
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
        #endregion
    }
}
