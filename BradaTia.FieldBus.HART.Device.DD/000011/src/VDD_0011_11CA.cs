/*
 * Drives a two-sensor HART temperature transmitter through two device commands: 0x90 reads one
 * parameter and 0x91 writes one, and each request begins with a one-byte subcode that selects the
 * parameter. Subcodes 0x11 and 0x12 cover the device-wide modes, 0x3x covers sensor 1 and 0x4x the
 * same parameter on sensor 2. Each property getter calls a private Read helper, which marks the
 * cached HValueStatus field Bad and sends the request; Command144_ParseData, registered for
 * replies to both commands, stores the returned value in that field and marks it Good. Setters
 * call Write helpers that send [subcode, 0xFB or unit, value] and are decoded the same way. Lookup
 * tables turn sensor type, wiring and cold-junction codes into display names, and GetSensorClass
 * sorts type codes into a class that decides which options apply.
 */
using System.Collections.Generic;
using System.Linq;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Driver for one transmitter model. The cached per-sensor fields it fills and reads
    /// (_iSensor_Type_01, _iWire_01, _iCJC_Type_01, _iSensor_Unit_01, _iPV_Unit_Code and their
    /// sensor 2 twins) and the supportUnits table are inherited, not declared here.
    /// </summary>
    public class VDD_0011_11CA : HartTemperatureTransmitterDevice
    {
        #region MemberVar

        /// <summary>
        /// 功能模式
        /// </summary>
        protected HValueStatus<byte> _iFunctionMode = new HValueStatus<byte>(0x00);
        /// <summary>
        /// PV通道值
        /// </summary>
        protected HValueStatus<byte> _iPVMode = new HValueStatus<byte>(0x00);
        /// <summary>
        /// GetOnceParams returns this list. Its strings match the FunctionMode and PVMode property
        /// names, the two device-wide settings read with subcodes 0x11 and 0x12.
        /// </summary>
        protected List<string> onceParams = new List<string>() { "FunctionMode", "PVMode" };
        #region SupportSensor
        /// <summary>
        /// Every sensor type code the device accepts, keyed by the byte carried with subcodes
        /// 0x30/0x40. GetSensorClass accepts only codes in this table, and GetSensorName names
        /// codes for either sensor from it. The temperature-only table below holds the same entries
        /// except the two Ohm ranges (1, 2) and the mV range (129). The key written 01 is simply 1.
        /// The capacity argument of 20 is only an initial size, since the table holds 31 entries.
        /// </summary>
        protected Dictionary<byte, string> supportAllSensors = new Dictionary<byte, string>(20)
        {
            // Ohm
            {241, "Pt50   GOST (a=0.003911)"},
            {12, "Pt100  IEC60751 (a=0.00385)"},
            {22, "Pt100  JISC1604-81 (a=0.003916)"},
            {42, "Pt100  SAMA (a=0.003923)"},
            {242, "Pt100  GOST (a=0.003911)"},
            {13, "Pt200  IEC60751 (a=0.00385)"},
            {14, "Pt500  IEC60751 (a=0.00385)"},
            {15, "Pt1000 IEC60751 (a=0.00385)"},
            {72, "Ni100  DIN43760 (a=0.006180)"},
            {63, "Ni120  DIN43760 (a=0.006180)"},
            {74, "Ni1000 DIN43760 (a=0.006180)"},
            {81, "Cu10   Edison (a=0.004271)"},
            {243, "Cu50   GOST (a=0.004278)"},
            {244, "Cu100  GOST (a=0.004278)"},

            //TC
            {131, "TC Type B (PtRh30-PtRh6) IEC60584"},
            {132, "TC Type C (W5Re-W26Re) ASTM E988"},
            {133, "TC Type D (W3Re-W25Re) ASTM E988"},
            {134, "TC Type E (NiCr-CuNi) IEC60584"},
            {136, "TC Type J (Fe-CuNi) IEC60584"},
            {137, "TC Type K (NiCr-Ni) IEC60584"},
            {142, "TC Type L (Fe-CuNi) IEC60584"},
            {138, "TC Type N (NiCrSi-NiSi) IEC60584"},
            {139, "TC Type R (PtRh13-Pt) IEC60584"},
            {140, "TC Type S (PtRh10-Pt) IEC60584"},
            {141, "TC Type T (Cu-CuNi) IEC60584"},
            {143, "Tc Type U (Cu-CuNi) IEC60584"},

            // 电阻
            {240, "Polynom RTD"},
            {3, "Callendar Van-Dusen"},
            {01, "10...400 Ohm"},
            {02, "10...2000 Ohm"},

            // 电压
            {129, "-20...100 mV"},
        };

        /// <summary>
        /// 支持温度探头
        /// </summary>
        protected Dictionary<byte, string> supportTemperatureSensors = new Dictionary<byte, string>(20)
        {
            // Ohm
            {241, "Pt50   GOST (a=0.003911)"},
            {12, "Pt100  IEC60751 (a=0.00385)"},
            {22, "Pt100  JISC1604-81 (a=0.003916)"},
            {42, "Pt100  SAMA (a=0.003923)"},
            {242, "Pt100  GOST (a=0.003911)"},
            {13, "Pt200  IEC60751 (a=0.00385)"},
            {14, "Pt500  IEC60751 (a=0.00385)"},
            {15, "Pt1000 IEC60751 (a=0.00385)"},
            {72, "Ni100  DIN43760 (a=0.006180)"},
            {63, "Ni120  DIN43760 (a=0.006180)"},
            {74, "Ni1000 DIN43760 (a=0.006180)"},
            {81, "Cu10   Edison (a=0.004271)"},
            {243, "Cu50   GOST (a=0.004278)"},
            {244, "Cu100  GOST (a=0.004278)"},

            //TC
            {131, "TC Type B (PtRh30-PtRh6) IEC60584"},
            {132, "TC Type C (W5Re-W26Re) ASTM E988"},
            {133, "TC Type D (W3Re-W25Re) ASTM E988"},
            {134, "TC Type E (NiCr-CuNi) IEC60584"},
            {136, "TC Type J (Fe-CuNi) IEC60584"},
            {137, "TC Type K (NiCr-Ni) IEC60584"},
            {142, "TC Type L (Fe-CuNi) IEC60584"},
            {138, "TC Type N (NiCrSi-NiSi) IEC60584"},
            {139, "TC Type R (PtRh13-Pt) IEC60584"},
            {140, "TC Type S (PtRh10-Pt) IEC60584"},
            {141, "TC Type T (Cu-CuNi) IEC60584"},
            {143, "Tc Type U (Cu-CuNi) IEC60584"},

            // 电阻
            {240, "Polynom RTD"},
            {3, "Callendar Van-Dusen"},
        };

        /// <summary>
        /// 支持的RTD的导线
        /// </summary>
        protected Dictionary<byte, string> supportWires01 = new Dictionary<byte, string>()
        {
            {0, "2Wire"},
            {1, "3Wire"},
            {2, "4Wire"},
        };

        /// <summary>
        /// 支持的RTD的导线
        /// </summary>
        protected Dictionary<byte, string> supportWires02 = new Dictionary<byte, string>()
        {
            {0, "2Wire"},
            {1, "3Wire"},
        };
        /// <summary>
        /// Cold-junction compensation codes as carried by subcodes 0x32/0x42. GetCJCTypeNames and
        /// GetCJCTypeName use this one table for both sensors.
        /// </summary>
        protected Dictionary<byte,string> supportCJCTypes = new Dictionary<byte, string>()
        {
            // 冷端类型
            {0x01, "Internal"},
            {0x03, "External"},
        };
        #endregion
        #endregion

        /// <summary>
        /// Stores Command145_ParseData under 0x91 and Command144_ParseData under 0x90 in the
        /// inherited TemperatureSensorsCommandParsers table. These are the same command numbers
        /// that the Read and Write helpers below pass to SendCommand. Both parsers end in the same
        /// decoding, so a reply to a write refreshes the cache exactly as a reply to a read does.
        /// </summary>
        public VDD_0011_11CA(Hart hart, VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {

            // 常规的传感器接口函数
            this.TemperatureSensorsCommandParsers[0x91] = this.Command145_ParseData;

            // 常规的传感器接口函数
            this.TemperatureSensorsCommandParsers[0x90] = this.Command144_ParseData;
        }

        #region Commands Response
        /// <summary>
        /// Data[0] is the subcode echoed from the request and picks the target field. Data[1] is
        /// kept as iCode, and for the float parameters it is taken as the unit. The value starts at
        /// Data[2]. Each handled case copies the value and sets its status Good, undoing the Bad
        /// mark the helper set before sending. A subcode with no case changes nothing, and the
        /// method returns NoError whatever the reply holds.
        /// </summary>
        private HartError Command144_ParseData(HartFrame rcvFrame)
        {
            
            // A reply with an empty data section is not decoded, so every status the helper marked
            // Bad before sending stays Bad.
            if (rcvFrame.DataCount > 0)
            {
                byte iCode = rcvFrame.Data[1];
                // The low digit is shared between the sensors. For example, 0x31 and 0x41 are the
                // wiring of sensor 1 and sensor 2, and 0x35 and 0x45 are their trim offsets.
                switch (rcvFrame.Data[0])
                {
                    // Single-byte parameters take Data[2] as is. A stored function mode of 0x01 is
                    // what makes IsSecondSensorEnable true.
                    case 0x11:
                        _iFunctionMode.Value = rcvFrame.Data[2];
                        _iFunctionMode.Status = HValueStatus.Good;
                        break;

                    case 0x12:
                        _iPVMode.Value = rcvFrame.Data[2];
                        _iPVMode.Status = HValueStatus.Good;
                        break;

                    // Raw sensor type byte. GetSensorClass later sorts it into a class; for
                    // example, 0x8A (138, type N) becomes TC.
                    case 0x30:
                        _iSensor_Type_01.Value = rcvFrame.Data[2];
                        _iSensor_Type_01.Status = HValueStatus.Good;
                        break;

                    case 0x40:
                        _iSensor_Type_02.Value = rcvFrame.Data[2];
                        _iSensor_Type_02.Status = HValueStatus.Good;
                        break;

                    case 0x31:
                        _iWire_01.Value = rcvFrame.Data[2];
                        _iWire_01.Status = HValueStatus.Good;
                        break;

                    case 0x41:
                        _iWire_02.Value = rcvFrame.Data[2];
                        _iWire_02.Status = HValueStatus.Good;
                        break;

                    case 0x32:
                        _iCJC_Type_01.Value = rcvFrame.Data[2];
                        _iCJC_Type_01.Status = HValueStatus.Good;
                        break;

                    case 0x42:
                        _iCJC_Type_02.Value = rcvFrame.Data[2];
                        _iCJC_Type_02.Status = HValueStatus.Good;
                        break;
                    // 获取Type01的冷端温度
                    case 0x33:

                        // The 0x33/0x43 reply carries the unit in Data[1] and the fixed value as a
                        // float from Data[2], so one reply refreshes both fields. For that reason
                        // ReadCJCFixedValue marks both fields Bad.
                        this._iSensor_Unit_01.Value = iCode;
                        this._iSensor_Unit_01.Status = HValueStatus.Good;
                        // Hart.BytesToFloat decodes the float that starts at offset 2, after the
                        // subcode and unit bytes. This matches the Write helpers, which append
                        // Hart.FloatToBytes output after the same two bytes.
                        this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                        break;

                    case 0x43:
                        this._iSensor_Unit_02.Value = iCode;
                        this._iSensor_Unit_02.Status = HValueStatus.Good;
                        this._iCJC_Fixed_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iCJC_Fixed_Value_02.Status = HValueStatus.Good;
                        break;

                    case 0x34:
                        this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        break;

                    case 0x44:
                        this._iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                        break;

                    // Same layout as 0x33: the unit is in Data[1] and the trim offset is a float
                    // from Data[2]. WriteBiasValue depends on this reply to have the current
                    // offset and unit in the cache before it computes a new offset.
                    case 0x35:
                        this._iSensor_Unit_01.Value = iCode;
                        this._iSensor_Unit_01.Status = HValueStatus.Good;
                        this._iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
                        break;

                    case 0x45:
                        this._iSensor_Unit_02.Value = iCode;
                        this._iSensor_Unit_02.Status = HValueStatus.Good;
                        this._iSensor_Trim_Single_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_Single_Point_02.Status = HValueStatus.Good;
                        break;

                    // 获取单位
                    case 0x36:
                        // The unit-only reply puts the unit in Data[2], unlike the float replies
                        // above, which put it in Data[1].
                        this._iSensor_Unit_01.Value = rcvFrame.Data[2];
                        this._iSensor_Unit_01.Status = HValueStatus.Good;
                        break;

                    case 0x46:
                        this._iSensor_Unit_02.Value = rcvFrame.Data[2];
                        this._iSensor_Unit_02.Status = HValueStatus.Good;
                        break;
                    // MAX/MIN Records
                    case 0x37:

                        break;

                    // 传感器探测特征数据 0x38
                    case 0x38:
                        break;

                    // 获取下电阻相关特征数据,  0x39 	
                    case 0x39:
                        break;

                    // 获取热电势和mV相关特征数据
                    case 0x3A:
                        break;

                    // 获取盲区 0x3B
                    case 0x3B:
                        break;

                    // 获取近盲区 0x3C
                    case 0x3C:
                        break;

                    // 读取分辨率 0x3D
                    case 0x3D:
                        break;

                    // 获取二次采样阈值 0x3E
                    case 0x3E:
                        break;

                    // 获取传感器的特征参数 0x3F
                    case 0x3F:
                        break;

                    default:
                        break;

                }
                     
               }

            return HartError.NoError;
        }

        /// <summary>
        /// Replies to writes use the same layout as replies to reads, so they are decoded
        /// identically. The value the device echoes becomes the new cached value with Good status.
        /// </summary>
        private HartError Command145_ParseData(HartFrame rcvFrame)
        {
            return this.Command144_ParseData(rcvFrame);
        }


        #endregion
        #region Properties
        /// <summary>
        /// Returns the cached function-mode field together with its status and sends nothing to the
        /// device. The FunctionMode property is the one that sends a read.
        /// </summary>
        public HValueStatus<byte> iFunctionMode
        {
            get { return _iFunctionMode; }
            protected set { _iFunctionMode = value; }
        }

        public HValueStatus<byte> iPVMode
        {
            get { return _iPVMode; }
            protected set { _iPVMode = value; }
        }

        /// <summary>
        /// Transmitter Funcwtion Mode
        /// </summary>
        public byte FunctionMode
        {
            // Each access sends a read (0x90, subcode 0x11) and then returns the cached byte. If
            // the read fails, the status stays Bad but the earlier value is still returned, so
            // callers who must tell the two cases apart can check iFunctionMode.Status. Every read
            // in this class passes false to ManagerPropertyHartError, and every setter passes
            // true.
            get
            {
                HartError error = this.ReadFunctionMode();
                this.ManagerPropertyHartError("FunctionMode", error, false);
                return _iFunctionMode.Value;
            }
        }

        /// <summary>
        /// Measurement Configuration
        /// </summary>
        public byte PVMode
        {
            // Same pattern with subcode 0x12. GetSensorNames later uses the cached result to
            // choose which sensor lists to offer.
            get
            {
                HartError error = this.ReadPVMode();
                this.ManagerPropertyHartError("PVMode", error, false);
                return _iPVMode.Value;
            }
        }

        /// <summary>
        /// Returns Zero_Span whatever the sensor type or configuration.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                return TrimInfoMode.Zero_Span;
            }
        }

        /// <summary>
        /// 设备支持的第二个传感器功能是否开启
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                // Uses the cached function mode without a read and without checking its status.
                // Only 0x01 counts as enabled, so any other value, including the 0 the field holds
                // before the first read, reports the second sensor as off.
                return this._iFunctionMode.Value == 0x01;
            }
        }
        #region Sensor
        /// <summary>
        /// 获取实际测量值 01传感器
        /// </summary>
        public override float SensorValue01
        {
            // The live value of sensor 1 comes from the inherited ReadVolatileTV, and that of
            // sensor 2 from ReadVolatileFV. The error goes to ManagerPropertyHartError and the out
            // value is returned unchanged. WriteBiasValue calls these getters to get the measured
            // value.
            get
            {
                float value = 0;
                HartError error = ReadVolatileTV(false, out value);
                this.ManagerPropertyHartError("SensorValue01", error, false);
                return value;
            }
        }

        /// <summary>
        /// 获取实际测量值 02传感器
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                float value = 0;
                HartError error = ReadVolatileFV(false, out value);
                this.ManagerPropertyHartError("SensorValue02", error, false);
                return value;
            }
        }

        /// <summary>
        /// 温度传感器的温度单位
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                // Reads subcode 0x36 on each access. WriteCJCFixedValue and ResetBiasValue call
                // this getter to get the unit byte they send, so each of those writes first costs
                // a unit read.
                HartError error = ReadSensorUnit(1);
                this.ManagerPropertyHartError("SensorUnit01", error, false);
                return this._iSensor_Unit_01.Value;
            }
            set
            {
            }
        }

        public override byte SensorUnit02
        {
            get
            {
                HartError error = ReadSensorUnit(2);
                this.ManagerPropertyHartError("SensorUnit02", error, false);
                return this._iSensor_Unit_02.Value;
            }
            set
            {
            }
        }

        /// <summary>
        /// 传感器类型 01传感器
        /// </summary>
        public override byte SensorType01
        {
            // Reads subcode 0x30 on each access. SensorClassType01 and the enable checks below use
            // the cached result and do not read again.
            get
            {
                HartError error = ReadSensorType(1);
                this.ManagerPropertyHartError("SensorType01", error, false);
                return this._iSensor_Type_01.Value;
            }
            set
            {
                // Sends [0x30, 0xFB, type] with command 0x91. The echoed reply updates the cached
                // type through the parser.
                HartError error = WriteSensorType(1, value);
                this.ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        /// <summary>
        /// 传感器类型 02传感器
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                HartError error = ReadSensorType(2);
                this.ManagerPropertyHartError("SensorType02", error, false);
                return this._iSensor_Type_02.Value;
            }
            set
            {
                HartError error = WriteSensorType(2, value);
                this.ManagerPropertyHartError("SensorType02", error, true);
            }
        }

        /// <summary>
        /// 传感器分类 电阻 电压 热电偶 的 类型 01传感器
        /// </summary>
        public override SensorClass SensorClassType01
        {
            // The class comes only from the cached type byte. A type whose status is not Good,
            // because it was never read or the last read or write did not yield a decoded reply,
            // gives None.
            get
            {
                if (this.iSensor_Type_01.IsGood)
                    return this.GetSensorClass(this.iSensor_Type_01.Value);
                else
                    return SensorClass.None;
            }
            protected set { }
        }

        /// <summary>
        /// 传感器分类 电阻 电压 热电偶 的 类型 02传感器
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                if (this.iSensor_Type_02.IsGood)
                    return this.GetSensorClass(this.iSensor_Type_02.Value);
                else
                    return SensorClass.None;
            }
            protected set { }
        }


        /// <summary>
        /// RTD的导线
        /// </summary>
        public override byte Wires01
        {
            // Reads subcode 0x31 on each access. Codes 0–2 are named by supportWires01.
            get
            {
                HartError error = ReadWires(1);
                this.ManagerPropertyHartError("Wires01", error, false);
                return _iWire_01.Value;
            }
            set
            {
                // The write is dropped, with no command sent and no error reported, only when the
                // value is above 2 and the cached class of sensor 1 is Voltage or TC. Every other
                // value is sent. For example, value 3 with a type K thermocouple returns here,
                // while value 1 with the same sensor is written.
                if (value > 2 &&
                    (this.SensorClassType01 == SensorClass.Voltage || this.SensorClassType01 == SensorClass.TC)) return;
                HartError error = WriteWires(1, value);
                this.ManagerPropertyHartError("Wires01", error, true);
            }
        }

        /// <summary>
        /// RTD的导线
        /// </summary>
        public override byte Wires02
        {
            get
            {
                HartError error = ReadWires(2);
                this.ManagerPropertyHartError("Wires02", error, false);
                return _iWire_02.Value;
            }
            set
            {
                // Same rule for sensor 2, using SensorClassType02 from its cached type.
                if (value > 2 &&
                    (this.SensorClassType02 == SensorClass.Voltage || this.SensorClassType02 == SensorClass.TC)) return;
                HartError error = WriteWires(2, value);
                this.ManagerPropertyHartError("Wires02", error, true);
            }
        }

        /// <summary>
        /// 二线制传感器偏置值  01传感器
        /// </summary>
        public override float Sensor2WireOffset01
        {
            // Reads subcode 0x34 on each access. The offset is sent and received as a float.
            get
            {
                HartError error = ReadSensor2WireOffset(1);
                this.ManagerPropertyHartError("Sensor2WireOffset01", error, false);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError error = WriteSensor2WireOffset(1, value);
                this.ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }

        /// <summary>
        /// 二线制传感器偏置值  02传感器
        /// </summary>
        public override float Sensor2WireOffset02
        {
            get
            {
                HartError error = ReadSensor2WireOffset(2);
                this.ManagerPropertyHartError("Sensor2WireOffset02", error, false);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError error = WriteSensor2WireOffset(2, value);
                this.ManagerPropertyHartError("Sensor2WireOffset02", error, true);
            }
        }

        /// <summary>
        /// 二线制传感器偏置值是否有效
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Both the type and the wiring status must be Good, meaning each was decoded since
                // it was last marked Bad. Otherwise the offset counts as disabled, and no read is
                // sent here.
                if(!this.iSensor_Type_01.IsGood || !this.iWire_01.IsGood)
                    return false;
                // Requires a Resistance or RTD class and wiring 0x00, the code supportWires01
                // names "2Wire". For example, type 12 (Pt100) with wiring 0 gives true, with
                // wiring 1 gives false, and type K gives false whatever the wiring.
                return (this.SensorClassType01 == SensorClass.Resistance ||
                    this.SensorClassType01 == SensorClass.RTD) &&
                    this.iWire_01.Value == 0x00;
            }
        }

        /// <summary>
        /// 二线制传感器偏置值是否有效
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                if(!this.iSensor_Type_02.IsGood || !this.iWire_02.IsGood)
                    return false;
                return (this.SensorClassType02 == SensorClass.Resistance ||
                    this.SensorClassType02 == SensorClass.RTD) &&
                    this.iWire_02.Value == 0x00;
            }
        }

        /// <summary>
        /// 冷端温度修正值是否有效
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Only the type status is checked. Any thermocouple type enables the fixed value,
                // whatever CJC type is currently set.
                if (this.iSensor_Type_01.Status != HValueStatus.Good)
                    return false;
                return this.SensorClassType01 == SensorClass.TC;

            }
        }

        /// <summary>
        /// 冷端温度修正值是否有效
        /// </summary>
        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                if (this.iSensor_Type_02.Status != HValueStatus.Good)
                    return false;
                return this.SensorClassType02 == SensorClass.TC;

            }
        }

        /// <summary>
        /// TC的冷端补偿方式 01传感器
        /// </summary>
        public override byte CJCType01
        {
            // Reads subcode 0x32 on each access. The codes it returns are named by supportCJCTypes
            // (0x01 Internal, 0x03 External).
            get
            {
                HartError error = ReadCJCType(1);
                this.ManagerPropertyHartError("CJCType01", error, false);
                return this._iCJC_Type_01.Value;
            }
            set
            {
                HartError error = WriteCJCType(1,value);
                this.ManagerPropertyHartError("CJCType01", error, true);
            }
        }

        /// <summary>
        /// TC的冷端补偿方式 02传感器
        /// </summary>
        public override byte CJCType02
        {
            get
            {
                HartError error = ReadCJCType(2);
                this.ManagerPropertyHartError("CJCType02", error, false);
                return this._iCJC_Type_02.Value;
            }
            set
            {
                HartError error = WriteCJCType(2,value);
                this.ManagerPropertyHartError("CJCType02", error, true);
            }
        }

        /// <summary>
        /// 冷端温度修正值 01传感器
        /// </summary>
        public override float CJCFixedValue01
        {
            // Reads subcode 0x33. Its reply also refreshes _iSensor_Unit_01, so the unit cache
            // changes as a side effect of this getter.
            get
            {
                HartError error = ReadCJCFixedValue(1);
                this.ManagerPropertyHartError("CJCFixedValue01", error, false);
                return this._iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError error = WriteCJCFixedValue(1, value);
                this.ManagerPropertyHartError("CJCFixedValue01", error, true);
            }
        }

        /// <summary>
        /// 冷端温度修正值 02传感器
        /// </summary>
        public override float CJCFixedValue02
        {
            get
            {
                HartError error = ReadCJCFixedValue(2);
                this.ManagerPropertyHartError("CJCFixedValue02", error, false);
                return this._iCJC_Fixed_Value_02.Value;
            }
            set
            {
                HartError error = WriteCJCFixedValue(2, value);
                this.ManagerPropertyHartError("CJCFixedValue02", error, true);
            }
        }

        /// <summary>
        /// 偏置值或零点偏置 01传感器
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            // Returns the stored trim offset read with subcode 0x35, not the measured value. The
            // same reply also refreshes the unit of sensor 1.
            get
            {
                HartError error = ReadBiasValue(1);
                this.ManagerPropertyHartError("SensorTrimSinglePoint01", error, false);
                return this._iSensor_Trim_Single_Point_01.Value;
            }
            // The value assigned here is the reading the sensor should show. WriteBiasValue
            // converts it into an offset, so assigning the offset itself would not store that
            // number.
            set
            {
                HartError error = WriteBiasValue(1, value);
                this.ManagerPropertyHartError("SensorTrimSinglePoint01", error, true);
            }
        }

        /// <summary>
        /// 偏置值或零点偏置 02传感器
        /// </summary>
        public override float SensorTrimSinglePoint02
        {
            get
            {
                HartError error = ReadBiasValue(2);
                this.ManagerPropertyHartError("SensorTrimSinglePoint02", error, false);
                return this._iSensor_Trim_Single_Point_02.Value;
            }
            set
            {
                HartError error = WriteBiasValue(2, value);
                this.ManagerPropertyHartError("SensorTrimSinglePoint02", error, true);
            }
        }

        /// <summary>
        /// 恢复单点校准 01传感器
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                // The assigned byte is not used. Any assignment writes an offset of 0 for sensor
                // 1.
                HartError error = ResetBiasValue(1);
                this.ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        /// <summary>
        /// 恢复单点校准 02传感器
        /// </summary>
        public override byte SensorTrimRestore02
        {
            set
            {
                HartError error = ResetBiasValue(2);
                this.ManagerPropertyHartError("SensorTrimRestore02", error, true);
            }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Returns the field instance itself, so a caller that changes the list changes what later
        /// calls return.
        /// </summary>
        public override List<string> GetOnceParams()
        {
            return this.onceParams;
        }

        #region Commands Execute
        /// <summary>
        /// Command 144 (0x90) Read Transmitter Function Mode
        /// </summary>
        /// <returns></returns>
        private HartError ReadFunctionMode()
        {
            const byte code = 0X11;
            // Marking the field Bad first means that only a decoded 0x11 reply makes it Good
            // again. A timeout or error reply therefore leaves it Bad.
            this._iFunctionMode.Status = HValueStatus.Bad;
            return this.SendCommand(0x90, new byte[] { code });
        }

        /// <summary>
        /// Command 144 (0x90) Read Measurement Configuration
        /// </summary>
        /// <returns></returns>
        private HartError ReadPVMode()
        {
            const byte code = 0X12;
            this._iPVMode.Status = HValueStatus.Bad;
            return this.SendCommand(0x90, new byte[] { code });
        }

        /// <summary>
        /// Command 144 (0x90) Read Sensor Unit
        /// Command 145 (0x91) Write Sensor Unit
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensorUnit(int sensorNo)
        {
            // The Read helpers share one shape: sensorNo 1 or 2 picks the subcode and the field to
            // mark Bad. Any other number sends nothing and returns NoError.
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X36;
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
                case 2:
                    code = 0X46;
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
            }
            return error;
        }

        private HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            List<byte> data = new List<byte>();
            switch (sensorNo)
            {
                case 1:
                    code = 0X36;
                    data.Add(code);
                    data.Add(0xFB);
                    data.Add(unit);
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
                case 2:
                    code = 0X46;
                    data.Add(code);
                    data.Add(0xFB);
                    data.Add(unit);
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
            }
            return error;
        }

        /// <summary>
        /// Command 144 (0x90) Read Sensor Type
        /// Command 145 (0x91) Write Sensor Type
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensorType(int sensorNo)
        {
            // Same rule in if/else form: sensor numbers other than 1 or 2 return NoError without
            // sending.
            if (sensorNo == 1)
            {
                byte code = 0X30;
                this._iSensor_Type_01.Status = HValueStatus.Bad;
                return this.SendCommand(0x90, new byte[] { code });
            }
            else if (sensorNo == 2)
            {
                byte code = 0X40;
                this._iSensor_Type_02.Status = HValueStatus.Bad;
                return this.SendCommand(0x90, new byte[] { code });
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Write payloads have three parts: the subcode, a second byte, and the value. The status
        /// is marked Bad before sending, and the decoded echo in the reply sets it back to Good.
        /// </summary>
        private HartError WriteSensorType(int sensorNo, byte type)
        {
            if (sensorNo == 1)
            {
                this._iSensor_Type_01.Status = HValueStatus.Bad;
                List<byte> data = new List<byte>();
                data.Add(0x30);
                // The second byte is a fixed 0xFB in the sensor type, wiring, 2-wire offset and
                // CJC type writes. In the CJC fixed-value and trim writes, a unit byte takes this
                // position instead.
                data.Add(0xFB);
                data.Add(type);
                return this.SendCommand(0x91, data.ToArray());
            }
            else if (sensorNo == 2)
            {
                this._iSensor_Type_02.Status = HValueStatus.Bad;
                List<byte> data = new List<byte>();
                data.Add(0x40);
                data.Add(0xFB);
                data.Add(type);
                return this.SendCommand(0x91, data.ToArray());
            }

            return HartError.NoError;
        }




        /// <summary>
        /// Command 144 (0x90) Read Wires
        /// Command 145 (0x91) Write Wires
        /// </summary>
        /// <returns></returns>
        private HartError ReadWires(int sensorNo)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X31;
                    this._iWire_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
                case 2:
                    code = 0X41;
                    this._iWire_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
            }
            return error;
        }

        /// <summary>
        /// Same three-byte payload as WriteSensorType, built as an array literal. Sensor numbers
        /// other than 1 or 2 return NoError without sending.
        /// </summary>
        private HartError WriteWires(int sensorNo, byte wire)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X31;
                    this._iWire_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, new byte[] { code, 0xFB, wire });
                    break;
                case 2:
                    code = 0X41;
                    this._iWire_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, new byte[] { code, 0xFB, wire });
                    break;
            }
            return error;
        }

        /// <summary>
        /// Command 144 (0x90) Read Sensor 2Wire Offset
        /// Command 145 (0x91) Write Sensor 2Wire Offset
        /// </summary>
        /// <returns></returns>
        private HartError ReadSensor2WireOffset(int sensorNo)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X34;
                    this._iSensor_2Wire_Offset_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
                case 2:
                    code = 0X44;
                    this._iSensor_2Wire_Offset_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
            }
            return error;
        }

        /// <summary>
        /// Payload is the subcode, 0xFB, then the bytes from Hart.FloatToBytes.
        /// Command144_ParseData reads them back with BytesToFloat from offset 2.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            List<byte> data = new List<byte>();
            switch (sensorNo)
            {
                case 1:
                    code = 0X34;
                    data.Add(code);
                    data.Add(0xFB);
                    data.AddRange(Hart.FloatToBytes(value));
                    this._iSensor_2Wire_Offset_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
                case 2:
                    code = 0X44;
                    data.Add(code);
                    data.Add(0xFB);
                    data.AddRange(Hart.FloatToBytes(value));
                    this._iSensor_2Wire_Offset_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
            }
            return error;
        }

        /// <summary>
        /// Command 144 (0x90) Read Cold Junction Type
        /// Command 145 (0x91) Write Cold Junction Type
        /// </summary>
        /// <returns></returns>
        private HartError ReadCJCType(int sensorNo)
        {
            // Reads subcode 0x32 or 0x42. Other sensor numbers return NoError without sending.
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X32;
                    this._iCJC_Type_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
                case 2:
                    code = 0X42;
                    this._iCJC_Type_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
            }
            return error;
        }

        /// <summary>
        /// Sends the CJC code after 0xFB. The code is not checked against supportCJCTypes here.
        /// </summary>
        private HartError WriteCJCType(int sensorNo, byte type)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            List<byte> data = new List<byte>();
            switch (sensorNo)
            {
                case 1:
                    code = 0X32;
                    data.Add(code);
                    data.Add(0xFB);
                    data.Add(type);
                    this._iCJC_Type_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
                case 2:
                    code = 0X42;
                    data.Add(code);
                    data.Add(0xFB);
                    data.Add(type);
                    this._iCJC_Type_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
            }
            return error;
        }

        /// <summary>
        /// Command 144 (0x90) Read Cold Junction Fixed Value
        /// Command 145 (0x91) Write Cold Junction Fixed Value
        /// </summary>
        /// <returns></returns>
        private HartError ReadCJCFixedValue(int sensorNo)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X33;
                    // Both the value and the unit are marked Bad, because the 0x33 reply refreshes
                    // both.
                    this._iCJC_Fixed_Value_01.Status = HValueStatus.Bad;
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
                case 2:
                    code = 0X43;
                    this._iCJC_Fixed_Value_02.Status = HValueStatus.Bad;
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
            }
            return error;
        }

        private HartError WriteCJCFixedValue(int sensorNo, float value)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            // 0xFB is only the starting value. Cases 1 and 2 replace it with the unit from the
            // sensor's unit getter, and for any other sensor number nothing is sent.
            byte unit = 0xFB;
            List<byte> data = new List<byte>();
            switch (sensorNo)
            {
                case 1:
                    code = 0X33;
                    // The getter sends a unit read (0x36) before this write, so the write takes
                    // two exchanges. The unit byte sent is whatever that getter returns, which is
                    // the cached value even when its read fails.
                    unit = this.SensorUnit01;
                    data.Add(code);
                    data.Add(unit);
                    data.AddRange(Hart.FloatToBytes(value));
                    this._iCJC_Fixed_Value_01.Status = HValueStatus.Bad;
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
                case 2:
                    code = 0X43;
                    unit = this.SensorUnit02;
                    data.Add(code);
                    data.Add(unit);
                    data.AddRange(Hart.FloatToBytes(value));
                    this._iCJC_Fixed_Value_02.Status = HValueStatus.Bad;
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
            }
            return error;
        }

        /// <summary>
        /// Command 144 (0x90) Read Bias Value
        /// Command 145 (0x91) Write Bias Value
        /// </summary>
        /// <returns></returns>
        private HartError ReadBiasValue(int sensorNo)
        {
            // Marks both the trim offset and the unit Bad, because the 0x35 reply carries both.
            HartError error = HartError.NoError;
            byte code = 0x00;
            switch (sensorNo)
            {
                case 1:
                    code = 0X35;
                    this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Bad;
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
                case 2:
                    code = 0X45;
                    this._iSensor_Trim_Single_Point_02.Status = HValueStatus.Bad;
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x90, new byte[] { code });
                    break;
            }
            return error;
        }

        /// <summary>
        /// Single-point trim. The value is the reading wanted from sensor sensorNo. The method
        /// reads the current offset and unit (0x35), then the live measurement, and writes current
        /// offset + target − measured with the unit just read. Other sensor numbers send nothing
        /// and return NoError.
        /// </summary>
        private HartError WriteBiasValue(int sensorNo, float value)
        {
            HartError error = HartError.NoError;
                    
            byte code = 0x00;
            List<byte> data = new List<byte>();

            // These NaN starting values are overwritten in cases 1 and 2 before they are used.
            float sensorValue = float.NaN;
            float trimValue  = float.NaN;

            switch (sensorNo)
            {
                case 1:
                    code = 0X35;
                    // Refreshes the stored offset and unit first, so the calculation starts from
                    // the device's current offset. Its error goes to ManagerPropertyHartError, but
                    // the calculation goes on in either case.
                    error = this.ReadBiasValue(1);
                    this.ManagerPropertyHartError("SensorTrimSinglePoint01", error, false);
                    // The getter sends its own live read, separate from the offset read above.
                    sensorValue = this.SensorValue01;
                    // Example: stored offset 0.5, target 100.0, measured 99.2 gives 0.5 + 100.0 −
                    // 99.2 = 1.3, which is sent as the new offset.
                    trimValue = this._iSensor_Trim_Single_Point_01.Value + value - sensorValue;
                    data.Add(code);
                    // The unit byte comes from the cache just refreshed by the ReadBiasValue
                    // reply, not from a separate unit read.
                    data.Add(this._iSensor_Unit_01.Value);
                    data.AddRange(Hart.FloatToBytes(trimValue));
                    // The fields are marked Bad only after the payload has been built from their
                    // values, so the reply to this write is what makes them Good again.
                    this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Bad;
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
                case 2:
                    code = 0X45;
                    error = this.ReadBiasValue(2);
                    this.ManagerPropertyHartError("SensorTrimSinglePoint02", error, false);
                    sensorValue = this.SensorValue02;
                    trimValue = this._iSensor_Trim_Single_Point_02.Value + value - sensorValue;
                    data.Add(code);
                    data.Add(this._iSensor_Unit_02.Value);
                    data.AddRange(Hart.FloatToBytes(trimValue));
                    this._iSensor_Trim_Single_Point_02.Status = HValueStatus.Bad;
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
            }
            return error;
        }

        /// <summary>
        /// Writes an offset of 0.0 through subcode 0x35/0x45, with the current unit. Other sensor
        /// numbers send nothing.
        /// </summary>
        private HartError ResetBiasValue(int sensorNo)
        {
            HartError error = HartError.NoError;
            byte code = 0x00;
            List<byte> data = new List<byte>();
            switch (sensorNo)
            {
                case 1:
                    code = 0X35;
                    data.Add(code);
                    // The unit getter sends a unit read first. Its result is added to the payload
                    // before both fields are marked Bad for the write.
                    data.Add(this.SensorUnit01);
                    data.AddRange(Hart.FloatToBytes((float)0.0));
                    this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Bad;
                    this._iSensor_Unit_01.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
                case 2:
                    code = 0X45;
                    data.Add(code);
                    data.Add(this.SensorUnit02);
                    data.AddRange(Hart.FloatToBytes((float)0.0));
                    this._iSensor_Trim_Single_Point_02.Status = HValueStatus.Bad;
                    this._iSensor_Unit_02.Status = HValueStatus.Bad;
                    error = this.SendCommand(0x91, data.ToArray());
                    break;
            }
            return error;
        }
        #endregion
        /// <summary>
        /// 获取设备校准信息
        /// </summary>
        /// <param name="sensorNo"></param>
        /// <param name="trimInfo">设备校准信息 为两个子元素的string[]数组: 上限、下限</param>
        /// <param name="lrv">下限值</param>
        /// <param name="urv">上限值</param>
        /// <returns></returns>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call fills lrv and urv. The trimInfo it returns is replaced below.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            trimInfo = null;
            // The order is upper limit first, then lower. For example, lrv 0 and urv 100 give
            // {"100", "0"}. float.ToString formats with the current culture.
            trimInfo = (new List<string>() { urv.ToString(), lrv.ToString() }).ToArray();
            // A failed range read leaves lrv or urv NaN.
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }

        /// <summary>
        /// 根据传感器类型获取传感器分类
        /// </summary>
        /// <param name="sensorType"></param>
        /// <returns></returns>
        protected virtual SensorClass GetSensorClass(byte sensorType)
        {
            // Codes not in supportAllSensors give None even when they fall inside a range below.
            // For example, 0x87 (135) lies in the thermocouple range but is not a key, so it gives
            // None.
            if (!this.supportAllSensors.ContainsKey(sensorType))
                return SensorClass.None;
            // 1 and 2 are the two Ohm ranges, 10...400 and 10...2000 Ohm.
            if ((sensorType == 0x01) || (sensorType == 0x02))
                return SensorClass.Resistance;
            // 0x81 is key 129, the −20...100 mV range.
            if (sensorType == 0x81)
                return SensorClass.Voltage;
            // 0x83–0x8F are keys 131–143, the thermocouple types.
            if (sensorType >= 0x83 && sensorType <= 0x8F)
                return SensorClass.TC;
            // These hex values are the decimal RTD keys of the table: 0x03 = 3, 0x0C–0x0F = 12–15,
            // 0x16 = 22, 0x2A = 42, 0x3F = 63, 0x48 = 72, 0x4A = 74, 0x51 = 81, 0xF0–0xF4 =
            // 240–244.
            if (sensorType == 0x03 || sensorType == 0x16 || sensorType == 0x2A || sensorType == 0x48 ||
                sensorType == 0x3F || sensorType == 0x4A || sensorType == 0x51 ||
                (sensorType >= 0xF0 && sensorType <= 0xF4) ||
                (sensorType >= 0x0C && sensorType <= 0x0F))
                return SensorClass.RTD;
            // Every key in the current table matches one of the branches above, so a listed code
            // reaches this line only if the table gains a key the branches do not cover.
            return SensorClass.None;
        }

        /// <summary>
        /// Both sensors are named from the full table. Codes not in it are passed to the base
        /// class.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportAllSensors.ContainsKey(value))
                return supportAllSensors[value];
            return base.GetSensorName(sensorNo, value);
        }

        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // A sensorNo other than 1 or 2 returns this empty dictionary.
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            switch (sensorNo)
            {
                case 1:
                    // Sensor 1 gets the full list only when the cached PV mode is 32, and sensor 2
                    // only when it is 0. Otherwise the cached PV unit code decides, tested against
                    // 0x24 (mV) and then 0x25 (Ohm), falling back to the temperature-only table.
                    // No read is sent here. For example, PV mode 0 with unit 0x25 gives sensor 1
                    // the entries {1, 2} and sensor 2 the full list.
                    if (this._iPVMode.Value == 32)
                    {
                        dic = this.supportAllSensors;
                    }
                    else if (this._iPV_Unit_Code.Value == 0x24)//mV
                    {
                        // A new one-entry dictionary holding only key 129, copied from the full
                        // table.
                        dic = new Dictionary<byte, string>() { { 129, supportAllSensors[129] } };
                    }
                    else if (this._iPV_Unit_Code.Value == 0x25)//Ohm
                    {
                        dic = new Dictionary<byte, string>() { { 1, supportAllSensors[1] }, { 2, supportAllSensors[2] } };
                    }
                    else
                    {
                        // The full and temperature-only tables are returned as the field instances
                        // themselves, unlike the new dictionaries built for the mV and Ohm cases.
                        dic = this.supportTemperatureSensors;
                    }
                    break;
                case 2:
                    if (this._iPVMode.Value == 0)
                    {
                        dic = this.supportAllSensors;
                    }
                    else if (this._iPV_Unit_Code.Value == 0x24)//mV
                    {
                        dic = new Dictionary<byte, string>() { { 129, supportAllSensors[129] } };
                    }
                    else if (this._iPV_Unit_Code.Value == 0x25)//Ohm
                    {
                        dic = new Dictionary<byte, string>() { { 1, supportAllSensors[1] }, { 2, supportAllSensors[2] } };
                    }
                    else
                    {
                        dic = this.supportTemperatureSensors;
                    }
                    break;
            }
            return dic;
        }

        /// <summary>
        /// Uses supportWires01 for any sensor, so codes 0–2 get names even for sensor 2. Other
        /// codes are passed to the base class.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (supportWires01.ContainsKey(value))
                return supportWires01[value];
            return base.GetWiresName(value);
        }

        /// <summary>
        /// Returns the field instance with codes 0, 1 and 2.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            return this.supportWires01;
        }

        /// <summary>
        /// Sensor 2 is offered only codes 0 and 1, without the 4-wire entry.
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return this.supportWires02;
        }

        /// <summary>
        /// A new dictionary holding only code 0, the wiring value for which
        /// IsSensor2WireOffsetEnabled can be true.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> dic = new Dictionary<byte,string>();
            dic.Add((byte)0, supportWires01[(byte)0]);
            return dic;
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (supportCJCTypes.ContainsKey(value))
                return supportCJCTypes[value];
            return base.GetCJCTypeName(sensorNo, value);
        }

        /// <summary>
        /// The same table is returned for both sensors, whatever their current sensor class.
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return this.supportCJCTypes;
        }


        /// <summary>
        /// Looks up the cached unit of sensor 1 without reading it and returns a dictionary with
        /// that single entry. The Dictionary indexer throws KeyNotFoundException if the cached code
        /// is not a key of the inherited supportUnits.
        /// </summary>
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            dic.Add(this._iSensor_Unit_01.Value, this.supportUnits[this._iSensor_Unit_01.Value]);
            return dic;
        }

        /// <summary>
        /// Same as the RTD version: a single entry built from sensor 1's cached unit. It does not
        /// depend on whether the sensor is a thermocouple.
        /// </summary>
        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            dic.Add(this._iSensor_Unit_01.Value, this.supportUnits[this._iSensor_Unit_01.Value]);
            return dic;
        }
        #endregion
    }

}
