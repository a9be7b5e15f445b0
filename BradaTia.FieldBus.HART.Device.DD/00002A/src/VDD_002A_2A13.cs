/*
 * Drives one model of HART temperature transmitter with two sensor inputs, built on the shared
 * temperature transmitter base class. The constructor registers a reply parser for each
 * device-specific command number. Each parser copies reply bytes into inherited value-and-status
 * fields and marks them Good, and each send method first marks the fields it expects back as
 * Pending. Public properties read or write the device by sending these commands and pass every
 * error to ManagerPropertyHartError. The name tables and their getters offer only choices that fit
 * the current configuration. Some writes chain further ones: a sensor type write rewrites the
 * second-sensor mode, which in turn rewrites wiring, CJC type and the output range.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

using System;
using System.Collections.Generic;



namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Most state lives in inherited value-and-status fields such as _iSensor_Type_01, _iWire_01
    /// and _iCJC_Type_01. Each field has a Value and a Status. Getters either re-read the device on
    /// every access or re-read only when the Status is not Good, so a Pending status set by a write
    /// forces the next get to fetch fresh data.
    /// </summary>
    public class VDD_002A_2A13: HartTemperatureTransmitterDevice
    { 
        #region Const Values
        
        
        /// <summary>
        /// Set by transaction 240 of command 0x9C. GetTrimInfo uses it as the lower base value for
        /// trim bounds when both sensors have the same class, or when a thermocouple is paired with
        /// an RTD for sensor 2.
        /// </summary>
        private HValueStatus<float> _iSensor_Trim_Lower_Limit_Range;     
        /// <summary>
        /// Set by transaction 250 of command 0x9C. It is the upper counterpart of the field above
        /// and feeds the same GetTrimInfo branches.
        /// </summary>
        private HValueStatus<float> _iSensor_Trim_Upper_Limit_Range;


        /// <summary>
        /// Sensor 1 type codes with display text. GetSensorClass classifies a code only if it is a
        /// key here, so a code such as 0x03 or 0x8A gives SensorClass.None even though it lies
        /// inside a classified range. GetSensorNames(1) returns this same instance, not a copy.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>
        {
            {0x00, "0...390 Ohm"},
            {0x06, "0...2200 Ohm"},

            {0x01, "pt100, iec751"},
            {0x02, "pt100, jisc1604"}, 
            {0x05, "ni100, diniec751"},

            {0x80, "-10...70 mV"},
            {0xC7, "-100...1100 mV"}, 

            {0x81, "TC, type_B"},
            {0x82, "TC, type_E"},
            {0x83, "TC, type_J"},
            {0x84, "TC, type_K"},
            {0x85, "TC, type_N"},
            {0x86, "TC, type_R"},
            {0x87, "TC, type_S"},
            {0x88, "TC, type_T"},
            {0x89, "TC, type_L"},
            {0x8C, "TC, type_U"},
            {0x8D, "TC, type_C_W5"},
            {0x8E, "TC, type_D_W3"},
        };


        //2 sensors type 0:None; 1:Differential(S1-S2); 2:Differential(S2-S1); 3:Averaging 
        private Dictionary<byte, string> supportSensors02 = new Dictionary<byte, string>
        {
            {0x00, "None"},
            {0x01, "Differential(S1-S2)"},
            {0x02, "Differential(S2-S1)"},
            {0x03, "Averaging"},
        };


        // wires 2 ,3, 4,5
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>
        {
            {0x02, "2Wire"},
            {0x03, "3Wire"},
            {0x04, "4Wire"},
            {0x05, "Diff 2Wire"},
        };


        // 0:None; 1:Internal; 2:Ext Pt100,2Wire; 3:Fixed Value; 4:Ext Pt100,3Wire
        private Dictionary<byte, string> supportCJCTypes = new Dictionary<byte, string>
        {
            {0x00, "None"},
            {0x01, "Internal"}, 
            {0x02, "Ext Pt100,2Wire"},
            {0x03, "Fixed Value"},
            {0x04, "Ext Pt100,3Wire"},
        };

        #endregion

        /// <summary>
        /// The constructor replaces the inherited supportUnits table with the four units this
        /// device supports. GetCJCUnitNames and GetCJCUnitName read their display text from it.
        /// </summary>
        public VDD_002A_2A13(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Temperature 设备对应的 支持 的 单位 对应值
            supportUnits = new Dictionary<byte, string>() {
                {0x20, "°C"},
                {0x21, "°F"},
                {0x24, "mV"},
                {0x25, "Ω"},
            };
            // Parser keys are decimal command numbers, while the send methods write them in hex:
            // 170 is 0xAA, 172 is 0xAC, 156 is 0x9C, 180 is 0xB4, 133 is 0x85, 134 is 0x86 and 140
            // is 0x8C.
            TemperatureSensorsCommandParsers[170] = new CommandParserHandler(Command170_ParseData);    
            TemperatureSensorsCommandParsers[172] = new CommandParserHandler(Command172_ParseData);
            TemperatureSensorsCommandParsers[156] = new CommandParserHandler(Command156_ParseData);
            TemperatureSensorsCommandParsers[180] = new CommandParserHandler(Command180_ParseData);   
            TemperatureSensorsCommandParsers[133] = new CommandParserHandler(Command133_ParseData);
            TemperatureSensorsCommandParsers[134] = new CommandParserHandler(Command134_ParseData);
            // The handlers for 140 and 179 accept any reply without touching state.
            TemperatureSensorsCommandParsers[140] = new CommandParserHandler(Command140_ParseData);
            TemperatureSensorsCommandParsers[179] = new CommandParserHandler(Command179_ParseData);
        }  

        /// <summary>
        /// Command 170 returns the whole static configuration. The fields are read at fixed
        /// offsets: 1 second-sensor mode, 2 wiring, 3 sensor type, 8 offset of sensor 1, 12 offset
        /// of sensor 2, 16 CJC type, 17 CJC fixed value, 21 CJC unit. The only length check is that
        /// the data is not empty.
        /// </summary>
        private HartError Command170_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            { 
                // Data[0] is not read. Bytes 1 to 3 are single-byte codes, and bytes 4 to 7 are
                // skipped before the first offset float.
                _iSensor_Type_02.Value = rcvFrame.Data[1];
                _iSensor_Type_02.Status = HValueStatus.Good;
                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;
                _iSensor_Type_01.Value = rcvFrame.Data[3];
                _iSensor_Type_01.Status = HValueStatus.Good; 
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;

                _iCJC_Type_01.Value = rcvFrame.Data[16];
                _iCJC_Type_01.Status = HValueStatus.Good;
                // The fixed CJC value spans bytes 17 to 20, so the CJC unit byte at 21 directly
                // follows it. A complete reply therefore needs at least 22 data bytes.
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                _iCJC_Unit_01.Value = rcvFrame.Data[21];
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Replies to the 0xAC writes echo the subcommand byte in Data[0] and the new value from
        /// Data[1] on, in the same layout the write methods build. Only the field that matches the
        /// subcommand is refreshed.
        /// </summary>
        private HartError Command172_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    // Subcommand 0x01 is the sensor class write sent by WriteSensorClass. No field
                    // stores the class, because SensorClassType01 is always derived from the
                    // sensor type code.
                    case 0x01: 
                        return HartError.NoError;
                    case 0x02:
                        _iSensor_Type_02.Value = rcvFrame.Data[1];
                        _iSensor_Type_02.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x03:
                        _iWire_01.Value = rcvFrame.Data[1];
                        _iWire_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x04:
                        _iSensor_Type_01.Value = rcvFrame.Data[1];
                        _iSensor_Type_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x06:
                        // The float occupies bytes 1 to 4, matching the payload built by
                        // WriteSensor2WireOffset after its 0x06 or 0x07 selector.
                        _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x07:
                        _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x08:
                        _iCJC_Type_01.Value = rcvFrame.Data[1];
                        _iCJC_Type_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x09:
                        _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 0x0a:
                        _iCJC_Unit_01.Value = rcvFrame.Data[1];
                        _iCJC_Unit_01.Status = HValueStatus.Good;
                        return HartError.NoError;

                    // An unknown subcommand is ignored. Like every other path through this parser,
                    // it returns NoError.
                    default:
                        return HartError.NoError;
                }
            }
            return HartError.NoError;
        }
        
        /// <summary>
        /// Data[0] echoes the transaction number that ReadSensorTrimInfo sent, and the float is
        /// taken from offset 2, so byte 1 is skipped. Any transaction number not listed leaves all
        /// fields unchanged.
        /// </summary>
        private HartError Command156_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 200:
                        _iSensor_Trim_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Good;
                        break;
                    case 210:
                        _iSensor_Trim_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Good;
                        break;
                    case 220:
                        _iSensor_Trim_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Good;
                        break;
                    case 230:
                        _iSensor_Trim_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Good;
                        break;
                    case 240:
                        _iSensor_Trim_Lower_Limit_Range.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Lower_Limit_Range.Status = HValueStatus.Good;
                        break;
                    case 250:
                        _iSensor_Trim_Upper_Limit_Range.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Upper_Limit_Range.Status = HValueStatus.Good;
                        break;
                    case 252:
                        _iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
                        break;
                    case 254:
                        _iSensor_Trim_Single_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Trim_Single_Point_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Data[0] is not read; in the matching request built by WriteSensorSingleTrimPoint that
        /// byte is the unit. Both offsets are refreshed together, so a trim write for either sensor
        /// updates both cached single-point values.
        /// </summary>
        private HartError Command180_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
                _iSensor_Trim_Single_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                _iSensor_Trim_Single_Point_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        
        /// <summary>
        /// The selector byte 10 or 20 matches the position byte 0x0A or 0x14 that
        /// WriteSensorUpperTrimPoint sends for sensor 1 or 2. The float starts at offset 2, after
        /// the byte that carries the unit in the request.
        /// </summary>
        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 10:
                        _iSensor_Upper_Trim_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Upper_Trim_Point_01.Status = HValueStatus.Good;
                        break;
                    case 20:
                        _iSensor_Upper_Trim_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Upper_Trim_Point_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// This parser uses the same selector and offset layout as Command133_ParseData, but fills
        /// the lower trim points written by WriteSensorLowerTrimPoint.
        /// </summary>
        private HartError Command134_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 10:
                        _iSensor_Lower_Trim_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Lower_Trim_Point_01.Status = HValueStatus.Good;
                        break;
                    case 20:
                        _iSensor_Lower_Trim_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Lower_Trim_Point_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        private HartError Command179_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }  
 
        #region HART 7 added

        /// <summary>
        /// DeviceTrimInfoMode
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                // The mode is fixed to lower and upper points, which fits GetTrimInfo returning
                // lower and upper bounds only.
                return TrimInfoMode.LowerAndUpperPoint;
            }
        }

        /// <summary>
        /// 是否使用二级传感器值
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                // The second sensor is always reported as available. Whether one is actually
                // configured is held in the second-sensor mode read through SensorType02.
                return true;
            }
        }

        /// <summary>
        /// SensorValue 01
        /// </summary>
        public override float SensorValue01
        { 
            get
            {
                float value;
                // Sensor 1 is read as the secondary variable. The error goes to
                // ManagerPropertyHartError before the out value is returned.
                // WriteSensorSingleTrimPoint uses this reading as the current value of sensor 1.
                HartError err = ReadVolatileSV(false, out value);
                ManagerPropertyHartError("SensorValue01", err);
                return value;
            }
        }

        /// <summary>
        /// SensorValue 02
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                float value;
                // Sensor 2 is read as the tertiary variable, handled the same way as
                // SensorValue01.
                HartError err = ReadVolatileTV(false, out value);
                ManagerPropertyHartError("SensorValue02", err);
                return value;
            }
        }




        /// <summary>
        /// 温度传感器测量单位
        /// </summary>
        public override byte SensorUnit01
        { 
            get
            {
                byte value;
                // The unit is read from the SV unit code, the same variable that SensorValue01
                // reads. WriteSensorSingleTrimPoint sends this byte as the unit of its trim
                // values.
                HartError err = ReadSVUnitCode(false, out value);
                ManagerPropertyHartError("SensorUnit01", err);
                return value;
            }
            set // 单位只有一个PV对应
            {
                HartError err = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }

        /// <summary>
        /// 温度传感器测量单位
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                byte value;
                HartError err = ReadTVUnitCode(false, out value);
                ManagerPropertyHartError("SensorUnit02", err);
                return value;
            }
        }

        public override SensorClass SensorClassType01
        {
            get
            {
                // The check goes through the inherited iSensor_Type_01 accessor. The result stays
                // None until a static config reply has marked the type field Good, and it is None
                // again while a read or write has it Pending.
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                return SensorClass.None;
            }
            // The setter is empty, so assignments are discarded and the class is always derived
            // from the type code.
            protected set { }
        }

        public override SensorClass SensorClassType02
        {
            get
            {
                // Both type fields must be Good. For example, type01 0x84 (thermocouple K) with
                // type02 0x00 and CJC type 0x02 yields RTD through GetSensorClass02.
                if (iSensor_Type_02.IsGood && _iSensor_Type_01.IsGood)
                {
                    return GetSensorClass02(SensorClassType01, _iSensor_Type_02.Value);
                }
                return SensorClass.None;
            }
            protected set { }
        }

        public override byte SensorType01
        {
            get
            {
                // There is no cache here: every get sends a full static config read and then
                // returns the sensor 1 type field.
                HartError err = ReadSensorStaticConfig();
                ManagerPropertyHartError("SensorType01", err);
                return _iSensor_Type_01.Value;
            }
            set
            {
                // Writing the type also rewrites the class and the second-sensor mode, and through
                // that the wiring, the CJC type and the output range; see WriteSensorType.
                HartError err = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", err, true); 
            }
        }

      
        

        public override byte SensorType02
        {
            get
            {
                // This is the same full read as SensorType01, so reading both properties sends two
                // requests.
                HartError err = ReadSensorStaticConfig();
                ManagerPropertyHartError("SensorType02", err);
                return _iSensor_Type_02.Value;
            }
            set
            {
                // Beyond the mode itself, this write adjusts wiring, CJC type and the output
                // range; see WriteSensorConnectionType.
                HartError err = WriteSensorConnectionType(value);
                ManagerPropertyHartError("SensorType02", err, true);
            }
        }

        public override byte Wires01
        {
            get
            {
                // WriteSensorConnectionType reads and assigns this property, so each such use also
                // sends a request.
                HartError err = ReadSensorStaticConfig();
                ManagerPropertyHartError("Wires01", err);
                return _iWire_01.Value;
            }
            set
            {
                HartError err = WriteSensorWires(value);
                ManagerPropertyHartError("Wires01", err, true);
            }
        }

        /// <summary>
        /// 阻尼
        /// </summary>
        public override float SensorDamping01
        {
            get
            {
                // ReadDamping must assign value through its out parameter, so this NaN start is
                // always replaced.
                float value = float.NaN;
                HartError err = ReadDamping(false, out value);
                ManagerPropertyHartError("SensorDamping01", err);
                return value;
            }
            set
            {
                HartError err = WriteDamping(value);
                ManagerPropertyHartError("SensorDamping01", err, true);
            }
        }

        public override float Sensor2WireOffset01
        {
            get
            {
                // The value is cached: the static config is read only when the field is not Good.
                // A write sets the field Pending, which forces the next get to fetch again.
                if (!_iSensor_2Wire_Offset_01.IsGood)
                {
                    HartError err = ReadSensorStaticConfig();
                    ManagerPropertyHartError("Sensor2WireOffset01", err);
                } 
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                // Sensor number 1 selects subcommand 0x06 in WriteSensor2WireOffset, and number 2
                // selects 0x07.
                HartError err = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", err, true);
            }

        }

        public override float Sensor2WireOffset02
        {
            get
            {
                if (!_iSensor_2Wire_Offset_02.IsGood)
                {
                    HartError err = ReadSensorStaticConfig();
                    ManagerPropertyHartError("Sensor2WireOffset02", err);
                }
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError err = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", err, true);
            }
        }

        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {  
                // The offset applies only when sensor 1 is RTD or Ohms and wired as 2Wire (0x02)
                // or Diff 2Wire (0x05). For example, pt100 type 0x01 with 3Wire 0x03 gives false.
                if (iSensor_Type_01.IsGood && iWire_01.IsGood)
                {
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.Ohms) && (iWire_01.Value == 0x02 || iWire_01.Value == 0x05);   
                }
                return false;
            }
        }

        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                // With the wiring known, sensor 2 takes an offset when sensor 1 is RTD or Ohms
                // with 2-wire style wiring and the second-sensor mode is not None. The else-if is
                // reached only when the wire status is not Good. In that case a thermocouple with
                // CJC type 0x02 and no second sensor gives true; for example, type 0x84 with CJC
                // 0x02 and mode 0x00 returns true.
                if (iSensor_Type_01.IsGood && iWire_01.IsGood && iSensor_Type_02.IsGood)
                {
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.Ohms) && (iWire_01.Value == 0x05 || iWire_01.Value == 0x02) && iSensor_Type_02.Value != 0x00;
                }
                else if (iSensor_Type_01.IsGood && iSensor_Type_02.IsGood && iCJC_Type_01.IsGood)
                {
                    return SensorClassType01 == SensorClass.Thermocouples && _iCJC_Type_01.Value == 0x02 && iSensor_Type_02.Value == 0x00;
                }
                return false;
            }
        }

        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // A fixed CJC value applies only to thermocouple types, that is 0x81 to 0x89 and
                // 0x8C to 0x8E.
                if (iSensor_Type_01.Status == HValueStatus.Good)
                {
                    return SensorClassType01 == SensorClass.Thermocouples;
                }
                return false;
            }
        }

        public override byte CJCType01
        {
            get
            {
                // The cache test uses the parameter registered under the name "CJCType01" rather
                // than the _iCJC_Type_01 status. A missing parameter also triggers a static config
                // read.
                Param CJCParam = FindParam("CJCType01");
                if (!(CJCParam != null && CJCParam.IsGood))
                {
                    HartError err = ReadSensorStaticConfig();
                    ManagerPropertyHartError("CJCType01", err); 
                } 
                return _iCJC_Type_01.Value;
            }
            set
            {

                HartError err = WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", err, true);
                 
            }
        }

        public override float CJCFixedValue01
        {
            get
            {
                // This getter caches like the offset getters: it reads only when the field is not
                // Good.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError err = ReadSensorStaticConfig();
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

        public override byte CJCUnit01
        {
            get
            {
                // The fixed value and the unit come from the same Command170 reply. This getter
                // re-reads only when the fixed-value field is not Good.
                if (!_iCJC_Fixed_Value_01.IsGood)
                { 
                    HartError err = ReadSensorStaticConfig();
                    ManagerPropertyHartError("CJCUnit01", err);
                } 
                return _iCJC_Unit_01.Value;
            }
            set
            {
                HartError err = WriteCJCUnit(value); 
                ManagerPropertyHartError("CJCUnit01", err, true);  
            }
        }

        public override float SensorTrimLowerLimit01
        {
            get
            {
                // Every get sends transaction 200. The reply handled in Command156_ParseData fills
                // the returned field.
                HartError err = ReadSensorTrimInfo(200);
                ManagerPropertyHartError("SensorTrimLowerLimit01", err);
                return _iSensor_Trim_Lower_Limit_01.Value;
            }
        }
        
        public override float SensorTrimLowerLimit02
        {
            get
            {
                // This uses transaction 220 for the sensor 2 lower limit.
                HartError err = ReadSensorTrimInfo(220);
                ManagerPropertyHartError("SensorTrimLowerLimit02", err);
                return _iSensor_Trim_Lower_Limit_02.Value;
            }
        }

        public override float SensorTrimUpperLimit01
        {
            get
            {
                // This uses transaction 210 for the sensor 1 upper limit.
                HartError err = ReadSensorTrimInfo(210);
                ManagerPropertyHartError("SensorTrimUpperLimit01", err);
                return _iSensor_Trim_Upper_Limit_01.Value;
            }
        }

        public override float SensorTrimUpperLimit02
        {
            get
            {
                // This uses transaction 230 for the sensor 2 upper limit.
                HartError err = ReadSensorTrimInfo(230);
                ManagerPropertyHartError("SensorTrimUpperLimit02", err);
                return _iSensor_Trim_Upper_Limit_02.Value;
            }
        }

        public float SensorTrimLowerLimitRange
        {
            get
            {
                // The property is not an override. GetTrimInfo reads it, sending transaction 240
                // each time.
                HartError err = ReadSensorTrimInfo(240);
                ManagerPropertyHartError("SensorTrimUpperLimit02", err);
                return _iSensor_Trim_Lower_Limit_Range.Value;
            }
        }

        public virtual HValueStatus<float> iSensor_Trim_Lower_Limit_Range
        {
            // The raw field is exposed with a setter. Replacing the instance changes which object
            // ReadSensorTrimInfo(240) marks Pending and which one the parser fills.
            get { return _iSensor_Trim_Lower_Limit_Range; }
            set { _iSensor_Trim_Lower_Limit_Range = value; }
        }

        public float SensorTrimUpperLimitRange
        {
            get
            {
                // This sends transaction 250 on every get and returns the range upper limit.
                HartError err = ReadSensorTrimInfo(250);
                ManagerPropertyHartError("SensorTrimUpperLimit02", err);
                return _iSensor_Trim_Upper_Limit_Range.Value;
            }
        }

        public virtual HValueStatus<float> iSensor_Trim_Upper_Limit_Range
        {
            get { return _iSensor_Trim_Upper_Limit_Range; }
            set { _iSensor_Trim_Upper_Limit_Range = value; }
        }

        public override float SensorTrimSinglePoint01
        {
            get
            {
                // The single-point offsets are re-read on every get, using transaction 252 for
                // sensor 1 and 254 for sensor 2.
                HartError err = ReadSensorTrimInfo(252);
                ManagerPropertyHartError("SensorTrimSinglePoint01", err);
                return _iSensor_Trim_Single_Point_01.Value;
            }
            set
            {
                // The value is the target reading, not the raw offset. WriteSensorSingleTrimPoint
                // turns it into a new offset from the current reading and the previous offset.
                HartError err = WriteSensorSingleTrimPoint(1, value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", err, true);
            }
        }

        public override float SensorTrimSinglePoint02
        {
            get
            {
                HartError err = ReadSensorTrimInfo(254);
                ManagerPropertyHartError("SensorTrimSinglePoint02", err);
                return _iSensor_Trim_Single_Point_02.Value;
            }
            set
            {
                HartError err = WriteSensorSingleTrimPoint(2, value);
                ManagerPropertyHartError("SensorTrimSinglePoint02", err, true);
            }
        }

        public override float SensorUpperTrimPoint01
        {
            set
            {
                // Sensor 1 maps to position byte 0x0A and sensor 2 to 0x14 in the command 0x85
                // payload.
                HartError err = WriteSensorUpperTrimPoint(1, value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }

        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError err = WriteSensorUpperTrimPoint(2, value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", err, true);
            }
        }

        public override float SensorLowerTrimPoint01
        {
            set
            {
                // This writes the lower trim point through command 0x86, with the same position
                // bytes as the upper trim write.
                HartError err = WriteSensorLowerTrimPoint(1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }
        }

        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError err = WriteSensorLowerTrimPoint(2, value);
                ManagerPropertyHartError("SensorLowerTrimPoint02", err, true);
            }
        }

        public override byte SensorTrimRestore01
        {
            set
            {
                // The assigned byte is ignored: any assignment sends the reset, command 0x8C with
                // a single zero byte.
                HartError err = ResetSensorTrim();
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

 
  
        
        #endregion

         
         

        #region Send Commands

        /// <summary>
        /// 读取传感器值
        /// </summary>
        private HartError ReadSensorValue()
        {
            // Both sensor value fields are marked Pending before command 3 is sent with no data.
            _iSensor_Value_01.Status = HValueStatus.Pending;
            _iSensor_Value_02.Status = HValueStatus.Pending;
            return SendCommand(0x03, new byte[0]);
        }
        
        /// <summary>
        /// 写传感器测量单位
        /// </summary>
        private HartError WriteSensorUnit(byte value)
        {
           // Command 0x2C carries just the unit byte.
           return SendCommand(0x2C, new byte[] { value});
        }

        /// <summary>
        /// 读取传感器的静态配置
        /// </summary>
        private HartError ReadSensorStaticConfig()
        {
            // These are exactly the eight fields that Command170_ParseData marks Good. 0xAA is
            // 170, the key under which the constructor registers that parser. The cached getters
            // depend on this pairing to tell stale data from fresh.
            _iSensor_Type_01.Status = HValueStatus.Pending;
            _iSensor_Type_02.Status = HValueStatus.Pending;
            _iWire_01.Status = HValueStatus.Pending;
            _iSensor_2Wire_Offset_01.Status = HValueStatus.Pending;
            _iSensor_2Wire_Offset_02.Status = HValueStatus.Pending;
            _iCJC_Type_01.Status = HValueStatus.Pending;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Pending;
            _iCJC_Unit_01.Status = HValueStatus.Pending;
            return SendCommand(0xaa, new byte[0]);
        }

        /// <summary>
        /// 写传感器类别
        /// </summary>
        private HartError WriteSensorClass(byte value)
        {
            // The class is sent as the value of subcommand 0x01, the same command used for the
            // other configuration writes.
            return SendCommand(0xAC, new byte[] { 0x01, value});
        }
          
        /// <summary>
        /// 写传感器类型
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            // The class is written before the type. For example, type 0x84 gives Thermocouples and
            // so class byte 0x03, while a type missing from supportSensors gives None and so 0xFA.
            SensorClass sensorClass = GetSensorClass(type);
            byte value = GetSensorClassValue(sensorClass);
            HartError err = WriteSensorClass(value);
            // Each step in this sequence is followed by a fixed 200 ms wait before the next
            // command.
            System.Threading.Thread.Sleep(200);
            if (err.IsNoError || err.IsWarning)
            { 
                // SensorClassType01 below returns None while this field is not Good.
                _iSensor_Type_01.Status = HValueStatus.Pending;
                err = SendCommand(0xAC, new byte[] { 0x04, type });//写传感器类型
                System.Threading.Thread.Sleep(200);
               
                if (err.IsNoError || err.IsWarning)
                {
                    try
                    {
                        // Switching to a voltage sensor forces the second-sensor mode to None,
                        // matching GetSensorNames(2), which offers only None for voltage sensors.
                        // Otherwise the current mode is read and written back. Because that
                        // assignment goes through the SensorType02 setter, it reruns
                        // WriteSensorConnectionType and so re-applies wiring, CJC type and range
                        // for the new sensor.
                        if (SensorClassType01 == SensorClass.Voltage)
                        {
                            // 变更至 电压 的时候，第二传感器类型需要设置为0
                            SensorType02 = 0x00;
                        }
                        else 
                        {
                            // 不更新
                            SensorType02 = SensorType02;
                        }
                        System.Threading.Thread.Sleep(200);
                    }
                    catch (HartException ex)
                    {
                        // Property accessors used above pass their errors to
                        // ManagerPropertyHartError. Any HartException raised on that path becomes
                        // this method's return value.
                        err = ex.Error;
                    }
                }
            }
            return err;
        }

        /// <summary>
        /// 设置传感器连接方式
        /// </summary>
        private HartError WriteSensorConnectionType(byte type)
        {
            // Subcommand 0x02 carries the mode: 0 None, 1 and 2 differential, 3 averaging.
            _iSensor_Type_02.Status = HValueStatus.Pending;
            HartError err;
            try
            {
                // 2 sensors type 0:None; 1:Differential(S1-S2); 2:Differential(S2-S1); 3:Averaging
                err = SendCommand(0xAC, new byte[] { 0x02, type });//写传感器类型
                // A failed mode write stops the method before any wiring, CJC or range change.
                if (!(err.IsNoError || err.IsWarning))
                {
                    return err;
                }
                System.Threading.Thread.Sleep(500);
                // For sensors other than RTD and Ohms, the wiring follows the mode alone: any
                // second sensor gives Diff 2Wire 0x05, and None gives 2Wire 0x02.
                if (SensorClassType01 != SensorClass.RTD && SensorClassType01 != SensorClass.Ohms)
                {
                    if (type > 0)  
                    {
                        Wires01 = 0x05; // diff 2wire
                    }
                    else
                    {
                        Wires01 = 0x02; //2wire
                    }
                }
                else
                {
                    if (type > 0)
                    {
                        Wires01 = 0x05; // diff 2wire
                    }
                    else if (type == 0 && iWire_01.Value == 0x05)
                    {
                        Wires01 = 0x02; //2wire
                    }
                    else
                    {
                        // 设置成 None 保持当前的 Wire 值，不更新。
                        Wires01 = Wires01;
                    }
                }
                
                System.Threading.Thread.Sleep(500);

                // With a second sensor in use, an external Pt100 CJC (0x02 or 0x04) is switched to
                // Internal 0x01. This matches GetCJCTypeNames, which then offers only None,
                // Internal and Fixed Value. Otherwise the current CJC type is written back, which
                // may read the config first.
                if (type != 0 && (_iCJC_Type_01.Value == 0x02 || _iCJC_Type_01.Value == 0x04))
                {
                    CJCType01 = 0x01;
                }
                else
                {
                    // 保持当前的 CJC 值，不更新。
                    CJCType01 = CJCType01;
                }

                System.Threading.Thread.Sleep(500);

                // A failure in either limit read returns before the range command is sent.
                float valueMin, valueMax;
                //读取量程
                err = ReadSensorLowerLimit(true, out valueMin);
                if (!(err.IsNoError || err.IsWarning))
                {
                    return err;
                }

                err = ReadSensorUpperLimit(true, out valueMax);
                if (!(err.IsNoError || err.IsWarning))
                {
                    return err;
                }

                //读取单位
                byte unit = iPV_Unit_Code.Value;
                 
                
                //min
                byte[] minBytes = BitConverter.GetBytes(valueMin);
                // BitConverter gives host byte order. Reversing makes the float go most
                // significant byte first on a little-endian host.
                Array.Reverse(minBytes);

                //max
                byte[] maxBytes = BitConverter.GetBytes(valueMax);
                Array.Reverse(maxBytes);


                // Command 0x23 gets nine bytes: unit, then upper, then lower. For example, unit
                // 0x20 with limits -200 and 850 sends 0x20, the four bytes of 850, then the four
                // bytes of -200.
                List<byte> buffers35 = new List<byte>();
                buffers35.Add(unit);
                buffers35.AddRange(maxBytes);
                buffers35.AddRange(minBytes);

                err = SendCommand(0x23, buffers35.ToArray());//更新量程
            }
            catch (HartException ex)
            {
                err = ex.Error;
            }

            return err;
        }

        /// <summary>
        /// 设置传感器连接方式下的接线
        /// </summary>
        private HartError WriteSensorWires(byte type)
        {
            // Subcommand 0x03 carries the wiring code from supportWires1.
            _iWire_01.Status = HValueStatus.Pending;
            return SendCommand(0xAC, new byte[] { 0x03, type });
        }

        private HartError ReadSensorInfo()
        {
            // The sensor limits and the minimum span are marked Pending before command 0x0E is
            // sent with no data.
            _iSensor_Lower_Limit_01.Status = HValueStatus.Pending;
            _iSensor_Upper_Limit_01.Status = HValueStatus.Pending;
            _iSensor_Min_Span_01.Status = HValueStatus.Pending;
            return SendCommand(0x0E, new byte[0]);
        }
        
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            // For example, 1.5f is 00 00 C0 3F in little-endian order. It is reversed to 3F C0 00
            // 00, so the payload is 06 3F C0 00 00.
            if (sensorNo == 1)
            {
                List<byte> recv = new List<byte>();
                byte[] offsetBytes = BitConverter.GetBytes(value);
                Array.Reverse(offsetBytes);
                recv.Add(0x06);
                recv.AddRange(offsetBytes);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Pending;
                
                return SendCommand(0xAC, recv.ToArray());
            }
            else if (sensorNo == 2)
            {
                List<byte> recv = new List<byte>();
                byte[] offsetBytes = BitConverter.GetBytes(value);
                Array.Reverse(offsetBytes);
                recv.Add(0x07);
                recv.AddRange(offsetBytes);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Pending;
                return SendCommand(0xAC, recv.ToArray());
            }

            // A sensor number other than 1 or 2 sends nothing and reports NoError.
            return HartError.NoError;
        }

        private HartError WriteCJCType(byte value)
        {
            _iCJC_Type_01.Status = HValueStatus.Pending;
            // Subcommand 0x08 carries a CJC type code from supportCJCTypes.
            return SendCommand(0xAC, new byte[] { 0x08, value });
        }

        private HartError WriteCJCValue(float value)
        {
            // The payload is five bytes: subcommand 0x09 followed by the float, most significant
            // byte first on a little-endian host.
            _iCJC_Fixed_Value_01.Status = HValueStatus.Pending;
            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);
            List<byte> recv = new List<byte>();
            recv.Add(0x09);
            recv.AddRange(bytes);
            return SendCommand(0xAC, recv.ToArray());
        }

        private HartError WriteCJCUnit(byte unit)
        {
            // Subcommand 0x0A carries the CJC unit code.
            _iCJC_Unit_01.Status = HValueStatus.Pending;
            return SendCommand(0xAC, new byte[] { 0x0A, unit });
        }

        /// <summary>
        /// The limit transactions 200 to 250 and the single-point offsets 252 and 254 are
        /// requested here. For any other number nothing is sent and NoError is returned.
        /// </summary>
        private HartError ReadSensorTrimInfo(int transactionNo)
        {
            // An unlisted transaction number leaves err at NoError and sends nothing.
            HartError err = HartError.NoError;
            switch (transactionNo)
            {
                case 200:
                    _iSensor_Trim_Lower_Limit_01.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 200 });
                    break;
                case 210:
                    _iSensor_Trim_Upper_Limit_01.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 210 });
                    break;
                case 220:
                    _iSensor_Trim_Lower_Limit_02.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 220 });
                    break;
                case 230:
                    _iSensor_Trim_Upper_Limit_02.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 230 });
                    break;
                case 240:
                    _iSensor_Trim_Lower_Limit_Range.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 240 });
                    break;
                case 250:
                    _iSensor_Trim_Upper_Limit_Range.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 250 });
                    break;
                case 252:
                    _iSensor_Trim_Single_Point_01.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 252 });
                    break;
                case 254:
                    _iSensor_Trim_Single_Point_02.Status = HValueStatus.Pending;
                    err = SendCommand(0x9C, new byte[] { 254 });
                    break;
            }
            return err;
        }

        private HartError WriteSensorUpperTrimPoint(int sensorNo, float value)
        {
            // The unit is the cached PV unit code value and is not refreshed here.
            byte unit = iPV_Unit_Code.Value;
            // For a sensor number other than 1 or 2, pos stays 0x00 and is still sent. The payload
            // is six bytes: position, unit, then the float.
            byte pos = 0x00;

            if (sensorNo == 1)
            {
                pos = 0x0a;
            }
            else if (sensorNo == 2)
            {
                pos = 0x14;
            }
            
           

            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);

            List<byte> buffers = new List<byte>();
            buffers.Add(pos);
            buffers.Add(unit);
            buffers.AddRange(bytes);

            return SendCommand(0x85, buffers.ToArray());
        }

        private HartError WriteSensorLowerTrimPoint(int sensorNo, float value)
        {
            // This builds the same six-byte layout as the upper trim write but sends it as command
            // 0x86.
            byte unit = iPV_Unit_Code.Value;
            byte pos = 0x00;
            if (sensorNo == 1)
            {
                pos = 0x0a;
            }
            else if (sensorNo == 2)
            {
                pos = 0x14;
            }

            byte[] bytes = BitConverter.GetBytes(value);
            Array.Reverse(bytes);

            List<byte> buffers = new List<byte>();
            buffers.Add(pos);
            buffers.Add(unit);
            buffers.AddRange(bytes);

            return SendCommand(0x86, buffers.ToArray());
        }

        private HartError WriteSensorSingleTrimPoint(int sensorNo, float value)
        {
            HartError err = HartError.NoError;
            try
            {
                // These three reads each query the device before any computation, so the offset is
                // based on live values.
                byte unit = SensorUnit01;
                float curValue01 = SensorValue01;
                float curValue02 = SensorValue02;
                float preValue01 = float.NaN;
                float preValue02 = float.NaN;  


                // The cached single-point offsets are used when Good; otherwise the property
                // getter reads them through transaction 252 or 254.
                if (_iSensor_Trim_Single_Point_01.IsGood)
                {
                    preValue01 = _iSensor_Trim_Single_Point_01.Value;
                }
                else
                {
                    preValue01 = SensorTrimSinglePoint01;
                }
                if (_iSensor_Trim_Single_Point_02.IsGood)
                {
                    preValue02 = _iSensor_Trim_Single_Point_02.Value;
                }
                else
                {
                    preValue02 = SensorTrimSinglePoint02;
                }
                  

                // The new offset shifts the current reading onto the target. For example, previous
                // offset 0.2, reading 100.3 and target 100.0 give 0.2 + 100.0 - 100.3 = -0.1.
                if (sensorNo == 1)
                {
                    preValue01 = preValue01 + value - curValue01;
                } 
                else if (sensorNo == 2)
                {
                    preValue02 = preValue02 + value - curValue02;
                }
                

                // Both offsets are always sent in the nine-byte payload: unit, then sensor 1
                // offset, then sensor 2 offset. The sensor not being trimmed keeps its previous
                // value.
                List<byte> buffers = new List<byte>();
                byte[] preValue01Bytes = BitConverter.GetBytes(preValue01);
                Array.Reverse(preValue01Bytes);
                byte[] preValue02Bytes = BitConverter.GetBytes(preValue02);
                Array.Reverse(preValue02Bytes);
                
                buffers.Add(unit);
                buffers.AddRange(preValue01Bytes);
                buffers.AddRange(preValue02Bytes);

                err = SendCommand(0xB4, buffers.ToArray());
            }
            catch (HartException ex)
            {
                // A HartException from the property reads above is returned as the error, and no
                // trim is sent.
                err = ex.Error;
            }

            return err;
        }
      
        private HartError ResetSensorTrim()
        {
            // The reset takes no value from the caller; the payload is always a single zero byte.
            return SendCommand(0x8C, new byte[] { 0x00 });
        }
        #endregion

        #region Functions
        /// <summary>
        /// These are the class bytes sent with subcommand 0x01. Any other class, including None,
        /// maps to 0xFA.
        /// </summary>
        protected byte GetSensorClassValue(SensorClass sensorClass)
        {
            switch (sensorClass)
            {
                case SensorClass.Ohms: // Ohms
                    return 0x00;
                case SensorClass.RTD: // RTD
                    return 0x01;
                case SensorClass.Thermocouples: // Thermocouples
                    return 0x03;
                case SensorClass.Voltage:
                    return 0x02;
                default:
                    return 0xfa;
            }
        }

        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Only codes listed in supportSensors are classified by the ranges below. For example,
            // 0x84 is in the table and lies in 0x81 to 0x89, so it is Thermocouples.
            if (supportSensors.ContainsKey(sensorType))
            {
                if (sensorType == 0x00 || sensorType == 0x06)
                {
                    return SensorClass.Ohms;// Ohms
                }
                else if (sensorType == 0x80 || sensorType == 0xc7) 
                {
                    return SensorClass.Voltage;
                }
                else if (sensorType >= 0x81 && sensorType <= 0x89 
                    || (sensorType >= 0x8c && sensorType <= 0x8e)) 
                {
                    return SensorClass.Thermocouples;// Thermocouples
                }
                else if (sensorType >= 0x01 && sensorType <= 0x02
                    || (sensorType >= 0x05 && sensorType <= 0x05)) 
                {
                    return SensorClass.RTD;// RTD
                }
            }

            return SensorClass.None;
        }

        /// <summary>
        /// The sensor 2 class follows sensor 1 when a second-sensor mode is set. A thermocouple
        /// without a second sensor reports RTD when the CJC type is an external Pt100 (0x02 or
        /// 0x04). Voltage always gives None. The CJC value is read without checking its status.
        /// </summary>
        protected SensorClass GetSensorClass02(SensorClass class01, byte type02)
        {
            if(class01 == SensorClass.Ohms && type02 > 0)
            {
                return SensorClass.Ohms;
            }
            else if(class01 == SensorClass.RTD && type02 > 0)
            {
                return SensorClass.RTD;
            }
            else if (class01 == SensorClass.Thermocouples && type02 > 0)
            {
                return SensorClass.Thermocouples;
            }
            else if (class01 == SensorClass.Thermocouples && type02 == 0)
            {
                if (_iCJC_Type_01.Value == 0x02 || _iCJC_Type_01.Value == 0x04)
                {
                    return SensorClass.RTD;
                }
                else
                {
                    return SensorClass.None;
                }
            }

            return SensorClass.None;
        }

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Sensor 1 names come from the type table, and sensor 2 names come from the
            // second-sensor mode table. Any other sensor number, or a code that is not found, is
            // handed to the base class.
            if (sensorNo == 1 && supportSensors.ContainsKey(value))
                return supportSensors[value]; 
            else if (sensorNo == 2 && supportSensors02.ContainsKey(value))
                return supportSensors02[value];

            return base.GetSensorName(sensorNo, value);
        }

        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // For sensor 1, and for sensor 2 with a non-voltage sensor 1, the stored dictionary
            // itself is returned. A voltage sensor 1 gets a new dictionary holding only None. Any
            // other sensor number gets an empty dictionary.
            if (sensorNo == 1)
                return supportSensors;
            else if(sensorNo == 2)
            {
                if (SensorClassType01 == SensorClass.Voltage)
                {
                    Dictionary<byte, string> sensors02 = new Dictionary<byte, string>();
                    sensors02.Add(0x00, supportSensors02[0x00]);
                    return sensors02;
                }
                else
                {
                    return supportSensors02;
                }
            }

            return new Dictionary<byte, string>();
        }

        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }

            return base.GetWiresName(value);
        }

        public override Dictionary<byte, string> GetWiresNames()
        { 
            // The choices follow the cached second-sensor mode value without a status check. Any
            // second sensor allows only Diff 2Wire; otherwise 2Wire, 3Wire and 4Wire are offered.
            if (iSensor_Type_02.Value != 0x00)
            {
                Dictionary<byte, string> wires01 = new Dictionary<byte, string>();
                wires01.Add(0x05, supportWires1[0x05]);
                return wires01;
            }
            else
            {
                Dictionary<byte, string> wires01 = new Dictionary<byte, string>();
                wires01.Add(0x02, supportWires1[0x02]);
                wires01.Add(0x03, supportWires1[0x03]);
                wires01.Add(0x04, supportWires1[0x04]);
                return wires01;
            }
        }

        public override Dictionary<byte, string> Get2WireName()
        { 
            // This is the 2-wire subset of GetWiresNames: Diff 2Wire with a second sensor, plain
            // 2Wire without.
            if (iSensor_Type_02.Value != 0x00)
            {
                Dictionary<byte, string> wires01 = new Dictionary<byte, string>();
                wires01.Add(0x05, supportWires1[0x05]);
                return wires01;
            }
            else
            {
                Dictionary<byte, string> wires01 = new Dictionary<byte, string>();
                wires01.Add(0x02, supportWires1[0x02]);
                return wires01;
            }
        }

        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            // A new dictionary is built on each call, holding the two temperature units that are
            // also keys 0x20 and 0x21 in supportUnits.
            return new Dictionary<byte, string>()
            {
                {0x20, "°C"},
                {0x21, "°F"},
            };
        }

        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            // The thermocouple unit list is the same pair as the RTD list, also built fresh on
            // each call.
            return new Dictionary<byte, string>()
            {
                {0x20, "°C"},
                {0x21, "°F"},
            };
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // The sensor number is ignored, and the base fallback is always given sensor 1.
            if (supportCJCTypes.ContainsKey(value))
            {
                return supportCJCTypes[value];
            }
            return base.GetCJCTypeName(1, value);
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // With no second sensor, all CJC types are offered. With one, the external Pt100 types
            // 0x02 and 0x04 are left out.
            if (iSensor_Type_02.Value == 0x00)
            {
                return supportCJCTypes;
            }
            else
            {
                Dictionary<byte, string> cjcTypes01 = new Dictionary<byte, string>();
                cjcTypes01.Add(0x00, supportCJCTypes[0x00]);
                cjcTypes01.Add(0x01, supportCJCTypes[0x01]);
                cjcTypes01.Add(0x03, supportCJCTypes[0x03]);
                return cjcTypes01;
            }
             
        }

        public override Dictionary<byte, string> GetCJCUnitNames()
        {
            Dictionary<byte, string> cjcUnits01 = new Dictionary<byte, string>();
            // The keys are 0x32 and 0x33, while the display text is borrowed from the supportUnits
            // entries 0x20 and 0x21.
            cjcUnits01.Add(0x32, supportUnits[0x20]);
            cjcUnits01.Add(0x33, supportUnits[0x21]);
            return cjcUnits01;
        }

         
        public override string GetCJCUnitName(byte value)
        {
            // The code is looked up among the supportUnits keys, and anything not found goes to
            // the base class.
            if (supportUnits.ContainsKey(value))
            {
                return supportUnits[value];
            }
            return base.GetCJCUnitName(value);
        }

        public override List<string> GetOnceParams()
        {
            // A new empty list is returned on each call.
            return new List<string>();
        }

        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call supplies lrv and urv. Its trimInfo is then overwritten with null, so
            // only a successful path below sets it.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            // 不支持 3 points
            bool isSupportLowerAndUpper = false;
            trimInfo = null;

            HartError error = HartError.NoError;

            float valueMin = float.NaN;
            float valueMax = float.NaN;

            float lowerTrimMinValue = float.NaN;
            float lowerTrimMaxValue = float.NaN;

            float upperTrimMinValue = float.NaN;
            float upperTrimMaxValue = float.NaN; 

            float OffsetMin = float.NaN;
            float OffsetMax = float.NaN;

            // temp float
            float valueTempMin = float.NaN;
            float valueTempMax = float.NaN;

            byte OffsetDP = 0;

            try
            {    
                // Both reads send static config requests and so refresh the type fields before the
                // classes are derived below.
                byte prevSensorType01 = SensorType01;
                byte prevSensorType02 = SensorType02;

                // 等待发送  readSensorReading 命令后（设备已经寻找tag完成）
                System.Threading.Thread.Sleep(200);

                // Any exception below returns false, with trimInfo left null.
                if (!(_iSensor_Class_Type_01.IsGood && _iSensor_Class_Type_02.IsGood && _iCJC_Type_01.IsGood))
                {
                    // The static config is re-read only if either inherited class field or the CJC
                    // type field is not Good.
                    this.ReadSensorStaticConfig();
                }

                SensorClass Class01 = this.SensorClassType01;
                SensorClass Class02 = this.SensorClassType02;

                VALDENOR.FieldBus.HARTDD.Parser.Common.Param paramSensorMin = FindParam("SensorLowerLimit");
                VALDENOR.FieldBus.HARTDD.Parser.Common.Param paramSensorMax = FindParam("SensorUpperLimit");

                if (sensorNo == 1)
                {
                    // For sensor 1, matching classes on both inputs take their bounds from the
                    // range transactions 240 and 250.
                    if ((Class01 == SensorClass.Ohms && Class02 == SensorClass.Ohms)
                       || (Class01 == SensorClass.RTD && Class02 == SensorClass.RTD)
                       || (Class01 == SensorClass.Thermocouples && Class02 == SensorClass.Thermocouples))
                    {
                        lowerTrimMinValue = this.SensorTrimLowerLimitRange;
                        upperTrimMaxValue = this.SensorTrimUpperLimitRange;
                    }
                    else
                    {
                        // Every other class combination for sensor 1 takes its bounds from the
                        // device sensor limits instead.
                        if (Class01 == SensorClass.Thermocouples && Class02 == SensorClass.RTD)
                        {
                            this.ReadSensorLowerLimit(true, out lowerTrimMinValue);
                            this.ReadSensorUpperLimit(true, out upperTrimMaxValue);
                        }
                        else
                        {
                            this.ReadSensorLowerLimit(true, out lowerTrimMinValue);
                            this.ReadSensorUpperLimit(true, out upperTrimMaxValue);
                        }
                    }

                    // The margin is 5% of the span. For example, bounds -200 and 850 give |1050 ×
                    // 0.05| = 52.5.
                    OffsetMin = OffsetMax = Math.Abs((upperTrimMaxValue - lowerTrimMinValue) * 0.05f);

                    if (!(float.IsNaN(lowerTrimMinValue) || float.IsNaN(OffsetMin) || float.IsNaN(upperTrimMaxValue))
                        && !float.IsNaN(OffsetMax))
                    { 
                        // Continuing that example, the four values are -252.5, -147.5, 797.5 and
                        // 902.5.
                        valueMin = lowerTrimMinValue - OffsetMin;
                        valueTempMin = lowerTrimMinValue + OffsetMax;
                        valueMax = upperTrimMaxValue - OffsetMax;
                        valueTempMax = upperTrimMaxValue + OffsetMax;
                    }
                }
                else if (sensorNo == 2)
                {
                    // For sensor 2, both matching classes and a thermocouple paired with an RTD
                    // use the range transactions 240 and 250.
                    if ((Class01 == SensorClass.Ohms && Class02 == SensorClass.Ohms)
                        || (Class01 == SensorClass.RTD && Class02 == SensorClass.RTD)
                        || (Class01 == SensorClass.Thermocouples && Class02 == SensorClass.Thermocouples))
                    {
                        lowerTrimMinValue = this.SensorTrimLowerLimitRange;
                        upperTrimMaxValue = this.SensorTrimUpperLimitRange;
                    }
                    else
                    {
                        if (Class01 == SensorClass.Thermocouples && Class02 == SensorClass.RTD)
                        {
                            lowerTrimMinValue = this.SensorTrimLowerLimitRange;
                            upperTrimMaxValue = this.SensorTrimUpperLimitRange;
                        }
                        else if (Class02 == SensorClass.None)
                        {
                            // With no sensor 2 class, for example when sensor 1 is a voltage
                            // input, the method returns false and trimInfo stays null.
                            return false;
                        }
                    }
         
                   

                    OffsetMin = OffsetMax = Math.Abs((upperTrimMaxValue - lowerTrimMinValue) * 0.05f);
                     
                    if (!(float.IsNaN(lowerTrimMinValue) || float.IsNaN(OffsetMin) || float.IsNaN(upperTrimMaxValue))
                        && !float.IsNaN(OffsetMax))
                    {
                        valueMin = lowerTrimMinValue - OffsetMin;
                        valueTempMin = lowerTrimMinValue + OffsetMax;
                        valueMax = upperTrimMaxValue - OffsetMax;
                        valueTempMax = upperTrimMaxValue + OffsetMax;
                    }
                }


                // must set min max
                if (!(float.IsNaN(valueMin) || float.IsNaN(valueTempMax)))
                {
                    isSupportLowerAndUpper = true;
                    // The five entries are: lower minus margin, lower plus margin, upper minus
                    // margin, upper plus margin, and an empty fifth entry.
                    trimInfo = new string[]
                    { 
                       valueMin.ToString(), valueTempMin.ToString(), valueMax.ToString(), valueTempMax.ToString(), string.Empty
                    };
                }
            }
            catch (Exception)
            {
                // Any exception reports no trim support, and trimInfo is left as it was before the
                // failure.
                isSupportLowerAndUpper = false;
            }

             
            return isSupportLowerAndUpper;
        }  
         

        #endregion
    }
}
