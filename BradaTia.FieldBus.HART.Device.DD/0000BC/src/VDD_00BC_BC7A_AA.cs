/*
 * Talks to a HART temperature transmitter with two sensor inputs and caches everything it reads in
 * HValueStatus fields, each holding a value and a status. Property getters call private read
 * helpers, which mark the affected fields NotReady and send a command through the base class. The
 * parsers registered in the constructor then fill those fields from the reply and mark them Good.
 * Setters rebuild a complete command payload from the cached values plus the new one, so the
 * matching read should have run first. Sensor types use one host numbering, the keys of
 * supportSensors, which is translated to and from the device's input-range and raw-type pair on
 * every read and write.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using System;
using System.Collections.Generic;
using System.Text;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature.RTDS;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Sensor 1 configuration lives in the base class's _iSensor_*_01 fields, and this class adds
    /// the range, measure type and bias fields. Sensor 2 has no type of its own and shares sensor
    /// 1's class.
    /// </summary>
    public class VDD_00BC_BC7A_AA : HartTemperatureTransmitterDevice
    {
        #region Define a public/private attribute

        #region - public attribute -

        #region MainConfiguration

        /// <summary>
        /// Raw input-range byte, taken from byte 0 of a 145/146 reply. The parser and writers use 0
        /// and 1 for the two millivolt ranges and 0x80/0x81 (128/129) for the 0~400 and 0~2000 ohm
        /// ranges. This value decides how the raw sensor-type byte is renumbered.
        /// </summary>
        protected HValueStatus<byte> _iInputRange;
        /// <summary>
        /// Byte 4 of a 145/146 reply. Every 0x92 write sends it back as the last byte, except that
        /// it is first cleared to 0 when the wire code is below 3 and the value is above 2.
        /// </summary>
        protected HValueStatus<byte> _iSensorMeasureType;
        /// <summary>
        /// The bias unit and the two bias floats come from bytes 5, 6~9 and 10~13 of a 0x8F reply.
        /// Every 0x90 write echoes them back from this cache.
        /// </summary>
        protected HValueStatus<byte> _iBiasUnit;
        protected HValueStatus<Single> _iBias1;
        protected HValueStatus<Single> _iBias2;

        #endregion

        #region SupportingSensors and wires

        //Sensor Type code
        protected Dictionary<byte, String> supportSensors = new Dictionary<byte, string>
        {
            //RTD
            {0,"No linearyzation (0~400 ohm)"},
            {1,"Linearyzation table (0~400 ohm)"},
            {100,"Pt10 a=0.003850 (0~400 ohm)"},
            {101,"Pt50 a=0.003850 (0~400 ohm)"},
            {102,"Pt100 a=0.003850 (0~400 ohm)"},
            {103,"Pt200 a=0.003850 (0~400 ohm)"},
            {104,"Pt500 a=0.003850 (0~400 ohm)"},
            {105,"Pt1000 a=0.003850 (0~400 ohm)"},
            {108,"Pt100 a=0.003916 (0~400 ohm)"},
            {240,"Pt98 a=0.003023 (0~400 ohm)"},
            {241,"Ni100 (0~400 ohm)"},
            {242,"Cu100 (0~400 ohm)"},
            {16,"No linearyzation (0~2000 ohm)"},
            {17,"Linearyzation table (0~2000 ohm)"},
            {84,"Pt10 a=0.003850 (0~2000 ohm)"},
            {85,"Pt50 a=0.003850 (0~2000 ohm)"},
            {86,"Pt100 a=0.003850 (0~2000 ohm)"},
            {87,"Pt200 a=0.003850 (0~2000 ohm)"},
            {88,"Pt500 a=0.003850 (0~2000 ohm)"},
            {89,"Pt1000 a=0.003850 (0~2000 ohm)"},
            {92,"Pt100 a=0.003916 (0~2000 ohm)"},
            {224,"Pt98 a=0.003023 (0~2000 ohm)"},
            {225,"Ni100 (0~2000 ohm)"},
            {226,"Cu100 (0~2000 ohm)"},

            //TC
            {32,"No linearyzation (-10~100 mV)"},
            {33,"Linearyzation table (-10~100 mV)"},
            {128,"TC Type B (-10~100 mV)"},
            {131,"TC Type E (-10~100 mV)"},
            {133,"TC Type J (-10~100 mV)"},
            {134,"TC Type K (-10~100 mV)"},
            {135,"TC Type N (-10~100 mV)"},
            {136,"TC Type R (-10~100 mV)"},
            {137,"TC Type S (-10~100 mV)"},
            {138,"TC Type T (-10~100 mV)"},
            {48,"No linearyzation (-100~1000 mV)"},
            {49,"Linearyzation table (-100~1000 mV)"},
            {112,"TC Type B (-100~1000 mV)"},
            {115,"TC Type E (-100~1000 mV)"},
            {117,"TC Type J (-100~1000 mV)"},
            {118,"TC Type K (-100~1000 mV)"},
            {119,"TC Type N (-100~1000 mV)"},
            {120,"TC Type R (-100~1000 mV)"},
            {121,"TC Type S (-100~1000 mV)"},
            {122,"TC Type T (-100~1000 mV)"}
        };

        //RTD Connect type
        private Dictionary<byte, String> supportRTDWires = new Dictionary<byte, String>
        {
            {0,"2Wire"},
            {1,"3Wire"},
            {2,"4Wire"},
            {3,"2*2Wire"},
            {4,"2*3Wire"}
        };
        
        //TC Connect type
        private Dictionary<byte, String> supportTCWires = new Dictionary<byte, String>
        {
            {0,"Single Connection"},
            {1,"Single Connection"},
            {2,"Single Connection"},
            {3,"Double Connection"},
            {4,"Double Connection"},
            {5,"Double Connection"}
        };

        //CJC Types
        private Dictionary<byte, string> cjcTypes = new Dictionary<byte, string>
        {
            {0,"No CJC"},
            {1,"Internal/Remote CJC"},
            {2,"External CJC"}
        };

        //CJC Units
        private Dictionary<byte, string> cjcUnits = new Dictionary<byte, string>
        {
            {32,"degC"},
            {33,"degF"},
            {34,"degR"},
            {35,"Kelvin"}
        };

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Registers this class's reply parsers by command number. Assigning by index replaces any
        /// parser the base placed under the same number, so replies to 3, 14, 15, 34 and 44 reach
        /// the overrides below, which run the base parser and then copy into the sensor-1 fields.
        /// </summary>
        public VDD_00BC_BC7A_AA(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            TemperatureSensorsCommandParsers[3] = Command3_ParseData;
            TemperatureSensorsCommandParsers[14] = Command14_ParseData;
            TemperatureSensorsCommandParsers[15] = Command15_ParseData;
            TemperatureSensorsCommandParsers[34] = Command34_ParseData;
            TemperatureSensorsCommandParsers[44] = Command44_ParseData;
            TemperatureSensorsCommandParsers[49] = Command49_ParseData;
            // Command 138 (0x8A) is the trim reset sent by ResetSensorTrim, and 202/203 are the
            // trim-point writes. Their parsers keep nothing from the reply.
            TemperatureSensorsCommandParsers[138] = Command138_ParseData;
            TemperatureSensorsCommandParsers[143] = Command143_ParseData;
            TemperatureSensorsCommandParsers[145] = Command145_ParseData;
            // 146 (0x92) is the command the configuration writers send; its reply is parsed with
            // the 145 layout.
            TemperatureSensorsCommandParsers[146] = Command146_ParseData;
            TemperatureSensorsCommandParsers[202] = Command202_ParseData;
            TemperatureSensorsCommandParsers[203] = Command203_ParseData;
        }

        #endregion

        #region Define a command data parser

            #region Command 3
            /// <summary>
            /// Lets the base parse the standard command 3 reply, then reads both sensor readings
            /// from fixed offsets: unit at byte 9, float at 10~13, unit at 14, float at 15~18.
            /// </summary>
            protected HartError Command3_ParseData(HartFrame rcvFrame)
            {
                base.Command3_ParseData(rcvFrame);

                // Needs at least 20 data bytes. With fewer, nothing here changes, and the fields
                // keep the NotReady status that ReadSensorValueAndUnit set before the request.
                if (rcvFrame.DataCount > 19)
                {
                    _iSensor_Unit_01.Value = rcvFrame.Data[9];
                    _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 10);
                    _iSensor_Unit_02.Value = rcvFrame.Data[14];
                    _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 15);

                    _iSensor_Unit_01.Status = _iSensor_Value_01.Status = _iSensor_Unit_02.Status = _iSensor_Value_02.Status = HValueStatus.Good;
                }

                // Returns NoError whatever the frame length or the base result. Callers see a
                // short frame only through the fields' status.
                return HartError.NoError;
            }
            #endregion

            #region Command 14
            /// <summary>
            /// The base parser fills the generic _iSensor_* fields, and they are mirrored with
            /// their statuses into the sensor-1 fields. This copy is what can turn the _01 statuses
            /// back to Good after ReadSensorInfo marked them NotReady.
            /// </summary>
            protected HartError Command14_ParseData(HartFrame rcvFrame)
            {
                HartError err = base.Command14_ParseData(rcvFrame);
                
                _iSensor_SN_01.Value = _iSensor_SN.Value;
                _iSensor_Unit_01.Value = _iSensor_Unit_Code.Value;
                _iSensor_Upper_Limit_01.Value = _iSensor_Upper_Limit.Value;
                _iSensor_Lower_Limit_01.Value = _iSensor_Lower_Limit.Value;
                _iSensor_Min_Span_01.Value = _iSensor_Min_Span.Value;

                // Statuses are copied rather than forced to Good, so a field the base left
                // NotReady stays NotReady here too.
                _iSensor_SN_01.Status = _iSensor_SN.Status;
                _iSensor_Unit_01.Status = _iSensor_Unit_Code.Status;
                _iSensor_Upper_Limit_01.Status = _iSensor_Upper_Limit.Status;
                _iSensor_Lower_Limit_01.Status = _iSensor_Lower_Limit.Status;
                _iSensor_Min_Span_01.Status = _iSensor_Min_Span.Status;

                return err;
            }

            #endregion

            #region Command 15
            /// <summary>
            /// Mirrors the base-parsed damping into _iSensor_Damping_01 with its status.
            /// SensorDamping01 re-reads only while that status is not Good.
            /// </summary>
            protected HartError Command15_ParseData(HartFrame rcvFrame)
            {
                HartError err = base.Command15_ParseData(rcvFrame);

                _iSensor_Damping_01.Value = _iDamping.Value;
                _iSensor_Damping_01.Status = _iDamping.Status;

                return err;
            }
            #endregion

            #region Command 34
            /// <summary>
            /// After a damping write, the value the base parses from the reply becomes the cached
            /// sensor-1 damping. A later SensorDamping01 read can then use the cache without a new
            /// request.
            /// </summary>
            protected HartError Command34_ParseData(HartFrame rcvFrame)
            {
                HartError err = base.Command34_ParseData(rcvFrame);

                _iSensor_Damping_01.Value = _iDamping.Value;
                _iSensor_Damping_01.Status = _iDamping.Status;

                return err;
            }
            #endregion

            #region Command 44
            /// <summary>
            /// After a PV unit write, copies the base's PV unit into the sensor-1 unit. That unit
            /// is what SensorUnit01 returns and what the trim-point writes send as their first
            /// byte.
            /// </summary>
            protected HartError Command44_ParseData(HartFrame rcvFrame)
            {
                HartError err = base.Command44_ParseData(rcvFrame);

                _iSensor_Unit_01.Value = _iPV_Unit_Code.Value;
                _iSensor_Unit_01.Status = _iPV_Unit_Code.Status;

                return err;
            }
            #endregion

            #region Command 49
            /// <summary>
            /// Decodes the sensor serial number from the first three reply bytes, most significant
            /// first.
            /// </summary>
            private HartError Command49_ParseData(HartFrame rcvFrame)
            {
                if (rcvFrame.DataCount > 0)
                {
                    // The bytes are reversed into a little-endian buffer padded with a zero high
                    // byte. Example: Data 0x01 0x02 0x03 gives 0x010203 = 66051 on a little-endian
                    // host, the inverse of WriteSensorSN.
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;
                }

                return HartError.NoError;
            }
            #endregion

            #region Command 138
            /// <summary>
            /// Nothing from the trim-reset reply is kept, and NoError is returned whatever the
            /// frame holds.
            /// </summary>
            protected HartError Command138_ParseData(HartFrame rcvFrame)
            {
                return HartError.NoError;
            }
            #endregion

            #region Command 143
            /// <summary>
            /// Reads the 23-byte reply: CJC unit (0), CJC fixed value (1~4), bias unit (5), bias 1
            /// (6~9), bias 2 (10~13), an unread byte (14), and the 2-wire offsets for sensors 1 and
            /// 2 (15~18, 19~22). The 0x90 writers build this same layout.
            /// </summary>
            protected HartError Command143_ParseData(HartFrame rcvFrame)
            {
                // A shorter frame leaves every field and status as it was and still returns
                // NoError.
                if (rcvFrame.DataCount >= 23)
                {
                    _iCJC_Unit_01.Value = rcvFrame.Data[0];
                    _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iBiasUnit.Value = rcvFrame.Data[5];
                    _iBias1.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                    _iBias2.Value = Hart.BytesToFloat(rcvFrame.Data, 10);
                    _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                    _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 19);

                    // These four statuses become Good. CJCUnit01 and the two offset getters test
                    // them to decide whether to send 0x8F again.
                    _iCJC_Unit_01.Status = _iCJC_Fixed_Value_01.Status = _iSensor_2Wire_Offset_01.Status = _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                }

                return HartError.NoError;
            }
            #endregion

            #region Command 144
            /// <summary>
            /// Command 144 (0x90) is the compensation write, and its reply is decoded with the 143
            /// layout.
            /// </summary>
            protected HartError Command144_ParseData(HartFrame rcvFrame)
            {
                return Command143_ParseData(rcvFrame);
            }
            #endregion

            #region Command 145
            /// <summary>
            /// Reads range (byte 0), wire (1), CJC type (2), raw type (3) and measure type (4). It
            /// then renumbers the raw type, according to the range, into the host numbering used by
            /// supportSensors, GetSensorClass and the writers.
            /// </summary>
            protected HartError Command145_ParseData(HartFrame rcvFrame)
            {
                byte type;

                // With 5 or fewer data bytes nothing is read, and the statuses keep the NotReady
                // set by the caller.
                if (rcvFrame.DataCount > 5)
                {
                    _iInputRange.Value = rcvFrame.Data[0];
                    _iWire_01.Value = rcvFrame.Data[1];
                    _iCJC_Type_01.Value = rcvFrame.Data[2];
                    type = rcvFrame.Data[3];
                    _iSensorMeasureType.Value = rcvFrame.Data[4];

                    // Examples: range 1 with raw 134 gives 134 - 16 = 118, TC Type K (-100~1000
                    // mV). Range 129 with raw 102 gives 86, Pt100 (0~2000 ohm). Range 0 with raw 1
                    // gives 33, the linearization table (-10~100 mV).
                    switch (_iInputRange.Value)
                    {
                        //TC -10~100 mV
                        case 0:
                            // Raw 0 and 1 are the no-linearization and table modes, numbered 32/33
                            // for this range. Other raw codes already equal the -10~100 mV keys
                            // (128~138).
                            if (type == 0 || type == 1)
                                _iSensor_Type_01.Value = (byte)(type + 32);
                            else
                                _iSensor_Type_01.Value = type;
                            break;
                        //TC -100~1000 mV
                        case 1:
                            // Raw 0/1 become 48/49, and other codes move down 16, so 128~138 map
                            // to 112~122.
                            if (type == 0 || type == 1)
                                _iSensor_Type_01.Value = (byte)(type + 48);
                            else
                                _iSensor_Type_01.Value = (byte)(type - 16);
                            break;
                        //RTD 0~400 ohm
                        case 128:
                            // The 0~400 ohm range uses raw codes directly, including 0 and 1.
                            _iSensor_Type_01.Value = type;
                            break;
                        //RTD 0~2000 ohm
                        case 129:
                            // Raw 0/1 become 16/17, and other codes move down 16: 100~108 to 84~92
                            // and 240~242 to 224~226.
                            if (type == 0 || type == 1)
                                _iSensor_Type_01.Value = (byte)(type + 16);
                            else
                                _iSensor_Type_01.Value = (byte)(type - 16);
                            break;
                        // Any other range leaves _iSensor_Type_01 holding its previous value.
                        default:
                            break;
                    }

                    // SensorType01, Wires01, CJCType01 and the offset-enable checks rely on these
                    // five statuses.
                    _iInputRange.Status = _iSensor_Type_01.Status = _iWire_01.Status = _iCJC_Type_01.Status = _iSensorMeasureType.Status = HValueStatus.Good;
                }
                
                return HartError.NoError;
            }
            #endregion

            #region Command 146
            /// <summary>
            /// Replies to 0x92 writes are parsed as 145. A successful write from WriteSensorType,
            /// WriteWires or WriteCJCTypes can therefore refill the configuration those writers had
            /// marked NotReady.
            /// </summary>
            protected HartError Command146_ParseData(HartFrame rcvFrame)
            {
                return Command145_ParseData(rcvFrame);
            }
            #endregion

            #region Command 202
            protected HartError Command202_ParseData(HartFrame rcvFrame)
            {
                return HartError.NoError;
            }
            #endregion

            #region Command 203
            protected HartError Command203_ParseData(HartFrame rcvFrame)
            {
                return HartError.NoError;
            }
            #endregion

        #endregion

        #region Define a interface attribute/method

            #region - supper class attribute -

                #region DeviceTrimInfoMode
                /// <summary>
                /// Reports that trim information comes from the device itself.
                /// </summary>
                public override TrimInfoMode DeviceTrimInfoMode
                {
                    get { return TrimInfoMode.Device; }
                }
                #endregion

                #region IsSecondSensorEnable
                /// <summary>
                /// Always reports a second sensor, so callers use the _02 readings and offset.
                /// </summary>
                public override bool IsSecondSensorEnable
                {
                    get { return true; }
                }
                #endregion

                #region SensorValue01
                /// <summary>
                /// Re-reads on every access. The value returned is whatever the command 3 parse
                /// left, or the earlier value if the read failed. Errors go to
                /// ManagerPropertyHartError with false on reads and true on writes.
                /// </summary>
                public override Single SensorValue01
                {
                    get
                    {
                        HartError err = ReadSensorValueAndUnit();
                        ManagerPropertyHartError("SensorValue01", err, false);

                        return _iSensor_Value_01.Value;
                    }
                }
                #endregion

                #region SensorValue02
                /// <summary>
                /// Uses the same read as SensorValue01, so reading both properties sends two
                /// requests.
                /// </summary>
                public override Single SensorValue02
                {
                    get
                    {
                        HartError err = ReadSensorValueAndUnit();
                        ManagerPropertyHartError("SensorValue02", err, false);

                        return _iSensor_Value_02.Value;
                    }
                }
                #endregion

                #region SensorUnit01
                /// <summary>
                /// The getter refreshes through the PV read like the readings do. The setter writes
                /// the PV unit, and Command44_ParseData mirrors the result into _iSensor_Unit_01.
                /// </summary>
                public override byte SensorUnit01
                {
                    get
                    {
                        HartError err = ReadSensorValueAndUnit();
                        ManagerPropertyHartError("SensorUnit01", err, false);

                        return _iSensor_Unit_01.Value;
                    }
                    set
                    {
                        HartError err = WriteSensorUnit(value);
                        ManagerPropertyHartError("SensorUnit01", err, true);
                    }
                }
                #endregion

                #region iInputRange
                public HValueStatus<byte> iInputRange
                {
                    get { return _iInputRange; }
                    protected set { _iInputRange = value; }
                }
                #endregion

                #region iSensorMeasureType
                public HValueStatus<byte> iSensorMeasureType
                {
                    get { return _iSensorMeasureType; }
                    protected set { _iSensorMeasureType = value; }
                }
                #endregion

                #region iBiasUnit
                public HValueStatus<byte> iBiasUnit
                {
                    get { return _iBiasUnit; }
                    protected set { _iBiasUnit = value; }
                }
                #endregion

                #region iBias1
                public HValueStatus<float> iBias1
                {
                    get { return _iBias1; }
                    protected set { _iBias1 = value; }
                }
                #endregion

                #region iBias2
                public HValueStatus<float> iBias2
                {
                    get { return _iBias2; }
                    protected set { _iBias2 = value; }
                }
                #endregion

                #region SensorClassType01
                /// <summary>
                /// Computed only from the cached type value, with no device read. It reflects the
                /// last 145/146 parse, or whatever the field held before any read.
                /// </summary>
                public override SensorClass SensorClassType01
                {
                    get { return GetSensorClass(iSensor_Type_01.Value); }
                    protected set { }
                }
                #endregion

                #region SensorClassType02
                /// <summary>
                /// Both inputs share one type setting, so sensor 2's class is sensor 1's. The empty
                /// setters make assignments have no effect.
                /// </summary>
                public override SensorClass SensorClassType02
                {
                    get { return this.SensorClassType01; }
                    protected set { }
                }
                #endregion

                #region SensorType01
                /// <summary>
                /// The getter always re-reads command 145, refreshing range, type, wire and CJC
                /// type together. The setter translates the host code through WriteSensorType.
                /// </summary>
                public override byte SensorType01
                {
                    get
                    {
                        HartError err = ReadMainConfiguration();
                        ManagerPropertyHartError("SensorType01", err, false);

                        return _iSensor_Type_01.Value;
                    }
                    set
                    {
                        HartError err = WriteSensorType(value);
                        ManagerPropertyHartError("SensorType01", err, true);
                    }
                }
                #endregion

                #region Wires01
                /// <summary>
                /// Reads command 145 only while the wire status is not Good. Any 0x92 writer leaves
                /// it NotReady, which forces one refresh.
                /// </summary>
                public override byte Wires01
                {
                    get
                    {
                        if (!_iWire_01.IsGood)
                        {
                            HartError err = ReadMainConfiguration();
                            ManagerPropertyHartError("Wires01", err, false);
                        }

                        return _iWire_01.Value;
                    }
                    set
                    {
                        HartError err = WriteWires(value);
                        ManagerPropertyHartError("Wires01", err, true);
                    }
                }
                #endregion

                #region SensorSN01
                /// <summary>
                /// Refreshes through ReadSensorInfo only when the cached serial number is not Good.
                /// The setter sends the low three bytes through WriteSensorSN.
                /// </summary>
                public override uint SensorSN01
                {
                    get
                    {
                        if (!_iSensor_SN_01.IsGood)
                        {
                            HartError err = ReadSensorInfo();
                            ManagerPropertyHartError("SensorSN01", err, false);
                        }
                        return _iSensor_SN_01.Value;
                    }
                    set
                    {
                        HartError err = WriteSensorSN(value);
                        ManagerPropertyHartError("SensorSN01", err, true);
                    }
                }
                #endregion

                #region SensorLowerLimit01
                /// <summary>
                /// Lower limit, upper limit and serial number share ReadSensorInfo, so one refresh
                /// updates them all.
                /// </summary>
                public override Single SensorLowerLimit01
                {
                    get
                    {
                        if (!_iSensor_Lower_Limit_01.IsGood)
                        {
                            HartError err = ReadSensorInfo();
                            ManagerPropertyHartError("SensorLowerLimit01", err, false);
                        }
                        return _iSensor_Lower_Limit_01.Value;
                    }
                }
                #endregion

                #region SensorUpperLimit01
                public override Single SensorUpperLimit01
                {
                    get
                    {
                        if (!_iSensor_Upper_Limit_01.IsGood)
                        {
                            HartError err = ReadSensorInfo();
                            ManagerPropertyHartError("SensorUpperLimit01", err, false);
                        }
                        return _iSensor_Upper_Limit_01.Value;
                    }
                }
                #endregion

                #region SensorDamping01
                /// <summary>
                /// Refreshes through ReadOutputInfo only when the cached damping is not Good.
                /// Command15_ParseData and Command34_ParseData are what set it.
                /// </summary>
                public override Single SensorDamping01
                {
                    get
                    {
                        if (!_iSensor_Damping_01.IsGood)
                        {
                            HartError err = ReadOutputInfo();
                            ManagerPropertyHartError("SensorDamping01", err, false);
                        }
                        return _iSensor_Damping_01.Value;
                    }
                    set
                    {
                        HartError err = WriteSensorDamping(value);
                        ManagerPropertyHartError("SensorDamping01", err, true);
                    }
                }
                #endregion

                #region Sensor2WireOffset01
                /// <summary>
                /// The getter sends 0x8F only when the offset is not Good. The setter rewrites the
                /// whole 0x90 block with the new value in sensor 1's slot.
                /// </summary>
                public override Single Sensor2WireOffset01
                {
                    get
                    {
                        if (!_iSensor_2Wire_Offset_01.IsGood)
                        {
                            HartError err = ReadSensorCompensationInfo();
                            ManagerPropertyHartError("Sensor2WireOffset01", err, false);
                        }
                        return _iSensor_2Wire_Offset_01.Value;
                    }
                    set
                    {
                        HartError err = WriteSensor2WireOffset(1, value);
                        ManagerPropertyHartError("Sensor2WireOffset01", err, true);
                    }
                }
                #endregion

                #region Sensor2WireOffset02
                /// <summary>
                /// Same as Sensor2WireOffset01, but for sensor 2's slot (bytes 19~22 of the block).
                /// </summary>
                public override Single Sensor2WireOffset02
                {
                    get
                    {
                        if (!_iSensor_2Wire_Offset_02.IsGood)
                        {
                            HartError err = ReadSensorCompensationInfo();
                            ManagerPropertyHartError("Sensor2WireOffset02", err, false);
                        }
                        return _iSensor_2Wire_Offset_02.Value;
                    }
                    set
                    {
                        HartError err = WriteSensor2WireOffset(2, value);
                        ManagerPropertyHartError("Sensor2WireOffset02", err, true);
                    }
                }
                #endregion

                #region IsSensor2WireOffsetEnabled01
                /// <summary>
                /// True only when type and wire were read successfully, the class is RTD (or mA),
                /// and the wire code is 0 (2Wire) or 3 (2*2Wire). Example: Pt100 code 102 with wire
                /// 3 enables both offsets, wire 0 enables only this one, and wire 1 (3Wire) enables
                /// neither.
                /// </summary>
                public override bool IsSensor2WireOffsetEnabled01
                {
                    get
                    {
                        if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                        {
                            return ((SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.mA) && (iWire_01.Value == 0 || iWire_01.Value == 3));
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion

                #region IsSensor2WireOffsetEnabled02
                /// <summary>
                /// Sensor 2 needs the dual code 3. The single 2Wire code 0 enables only sensor 1's
                /// offset.
                /// </summary>
                public override bool IsSensor2WireOffsetEnabled02
                {
                    get
                    {
                        if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                        {
                            return ((SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.mA) && iWire_01.Value == 3);
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion

                #region IsCJCFixedValueEnable01
                /// <summary>
                /// A fixed CJC value applies only to voltage inputs. Under GetSensorClass these are
                /// the TC codes, including 32/33/48/49 without linearization.
                /// </summary>
                public override bool IsCJCFixedValueEnable01
                {
                    get
                    {
                        if (iSensor_Type_01.Status == HValueStatus.Good)
                        {
                            return SensorClassType01 == SensorClass.mV || SensorClassType01 == SensorClass.TC;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                #endregion

                #region CJCType01
                /// <summary>
                /// Always re-reads command 145. The setter goes through WriteCJCTypes, which
                /// refuses a non-zero CJC type for resistance inputs before anything is sent.
                /// </summary>
                public override byte CJCType01
                {
                    get
                    {
                        HartError err = ReadMainConfiguration();
                        ManagerPropertyHartError("CJCType01", err, false);

                        return _iCJC_Type_01.Value;
                    }
                    set
                    {
                        HartError err = WriteCJCTypes(value);
                        ManagerPropertyHartError("CJCType01", err, true);
                    }
                }
                #endregion

                #region CJCUnit01
                public override byte CJCUnit01
                {
                    get
                    {
                        // The freshness check uses the fixed-value status, and the refresh reads
                        // command 0x8F. _iCJC_Unit_01 is filled only by the 0x8F/0x90 parser.
                        if (!_iCJC_Fixed_Value_01.IsGood)
                        {
                            HartError err = ReadSensorCompensationInfo();
                            ManagerPropertyHartError("CJCUnit01", err, false);
                        }
                        return _iCJC_Unit_01.Value;
                    }
                    set
                    {
                        HartError err = WriteCJCUnit(value);
                        ManagerPropertyHartError("CJCUnit01", err, true);
                    }
                }
                #endregion

                #region CJCFixedValue01
                /// <summary>
                /// Unlike CJCUnit01, this getter sends 0x8F on every access. That also refreshes
                /// the CJC unit, biases and offsets the 0x90 writers echo back.
                /// </summary>
                public override Single CJCFixedValue01
                {
                    get
                    {
                        HartError err = ReadSensorCompensationInfo();
                        ManagerPropertyHartError("CJCFixedValue01", err, false);

                        return _iCJC_Fixed_Value_01.Value;
                    }
                    set
                    {
                        HartError err = WriteCJCValue(value);
                        ManagerPropertyHartError("CJCFixedValue01", err, true);
                    }
                }
                #endregion

                #region SensorUpperTrimPoint01
                /// <summary>
                /// Write-only. Reading the unit inside WriteSensorUpperTrimPoint sends a PV read
                /// before the trim write.
                /// </summary>
                public override Single SensorUpperTrimPoint01
                {
                    set
                    {
                        HartError err = WriteSensorUpperTrimPoint(value);
                        ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
                    }
                }
                #endregion

                #region SensorLowerTrimPoint01
                public override Single SensorLowerTrimPoint01
                {
                    set
                    {
                        HartError err = WriteSensorLowerTrimPoint(value);
                        ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
                    }
                }
                #endregion

                #region SensorTrimRestore01
                /// <summary>
                /// Any assigned value only triggers the reset; the value itself is not sent.
                /// </summary>
                public override byte SensorTrimRestore01
                {
                    set
                    {
                        HartError err = ResetSensorTrim();
                        ManagerPropertyHartError("SensorTrimRestore01", err, true);
                    }
                }
                #endregion

            #endregion

            #region - private attribute -

                #region Local methods - Common methods

                    #region GetSensorClass
                    /// <summary>
                    /// Classifies host codes. Platinum, nickel and copper codes of both resistance
                    /// ranges, plus the resistance codes 0, 1, 16 and 17, are RTD. Thermocouple
                    /// codes and the millivolt codes 32, 33, 48 and 49 are TC, and anything else is
                    /// UserDefine. Example: 118 lies in 112~122 and is TC; 86 lies in 84~92 and is
                    /// RTD.
                    /// </summary>
                    private SensorClass GetSensorClass(byte type)
                    {
                        //RTD
                        if (type >= 100 && type <= 108 || type >= 84 & type <= 92)
                            return SensorClass.RTD;
                        if (type >= 240 && type <= 242 || type >= 224 && type <= 226)
                            return SensorClass.RTD;

                        //TC
                        if (type >= 128 && type <= 138 || type >= 112 && type <= 122)
                            return SensorClass.TC;

                        //Resistance without linearization
                        if (type == 0 || type == 1 || type == 16 || type == 17)
                            return SensorClass.RTD;

                        //Voltage without linearization
                        if (type == 32 || type == 33 || type == 48 || type == 49)
                            return SensorClass.TC;
                    
                        //User define
                        return SensorClass.UserDefine;
                    }
                    #endregion

                #endregion

                #region Main configuration method

                    #region ReadSensorValueAndUnit
                    /// <summary>
                    /// Marks both sensors' unit and value NotReady before the base PV read, so a
                    /// failed or short reply leaves them NotReady rather than looking fresh. The PV
                    /// value the base returns is discarded.
                    /// </summary>
                    private HartError ReadSensorValueAndUnit()
                    {
                        Single pvValue = 0;

                        _iSensor_Unit_02.Status = _iSensor_Unit_01.Status = _iSensor_Value_02.Status = _iSensor_Value_01.Status =  HValueStatus.NotReady;

                        return base.ReadVolatilePV(out pvValue);
                    }
                    #endregion

                    #region WriteSensorUnit
                    /// <summary>
                    /// Only the sensor-1 unit is marked NotReady, and Command44_ParseData restores
                    /// it from the PV unit in the reply.
                    /// </summary>
                    private HartError WriteSensorUnit(byte unit)
                    {
                       _iSensor_Unit_01.Status = HValueStatus.NotReady;

                        return base.WritePVUnit(unit);
                    }
                    #endregion

                #endregion

                #region Detail configuration method

                #region ReadMainConfiguration
                /// <summary>
                /// Marks range, type, wire and CJC type NotReady and sends 145 with no data.
                /// Measure type keeps its status.
                /// </summary>
                private HartError ReadMainConfiguration()
                {
                    _iInputRange.Status = _iSensor_Type_01.Status = _iWire_01.Status = _iCJC_Type_01.Status = HValueStatus.NotReady;

                    return base.SendCommand(145);
                }
                #endregion

                #region WriteSensorType
                /// <summary>
                /// Translates a host type code into the device's range and raw type, then sends the
                /// 5-byte 0x92 block: range, wire, CJC type, raw type, measure type. Wire, CJC type
                /// and measure type come from the cache, so a 145 read should come first.
                /// </summary>
                private HartError WriteSensorType(byte type)
                {
                    // Statuses are set NotReady first, but the cached Values are still read below.
                    // Only the parse of the 146 reply can make the statuses Good again.
                    _iInputRange.Status = _iSensor_Type_01.Status =
                    _iWire_01.Status = _iCJC_Type_01.Status = HValueStatus.NotReady;

                    byte inputRange = _iInputRange.Value;
                    byte wire = _iWire_01.Value;
                    // Stays 0 if the code matches no branch, and range, wire and CJC type are then
                    // sent as cached.
                    byte sensorType = 0;
                    byte CJCType = _iCJC_Type_01.Value;

                    //RTD
                    //0~400 ohm
                    if ((type >= 100 && type <= 108) || (type >= 240 && type <= 242))
                    {
                        inputRange = 0x80;
                        // Resistance inputs are always sent with CJC type 0.
                        CJCType = 0x00;
                        sensorType = type;
                    }
                    //0~2000 ohm
                    else if ((type >= 84 && type <= 92) || (type >= 224 && type <= 226))
                    {
                        inputRange = 0x81;
                        CJCType = 0x00;
                        // Example: 86 (Pt100 0~2000 ohm) is sent as range 0x81 with raw 102, the
                        // inverse of the -16 shift in Command145_ParseData.
                        sensorType = (byte)(type + 16);
                    }

                    //TC
                    else if (type >= 128 && type <= 138)
                    {
                        inputRange = 0x00;

                        // Voltage inputs take only single or double connection. Wire 4 (2*3Wire)
                        // becomes 3, wires 1 and 2 become 0, and 0, 3 and 5 pass through
                        // unchanged.
                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        sensorType = type;
                    }
                    else if (type >= 112 && type <= 122)
                    {
                        inputRange = 0x01;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        // Example: 118 (TC K, -100~1000 mV) is sent as range 0x01 with raw 134.
                        sensorType = (byte)(type + 16);
                    }

                    //Resistance without linearization
                    else if (type == 0x00 || type == 0x01)
                    {
                        inputRange = 0x80;
                        CJCType = 0x00;
                        sensorType = type;
                    }
                    else if (type == 0x10 || type == 0x11)
                    {
                        inputRange = 0x81;
                        CJCType = 0x00;
                        // 16/17 map back to raw 0/1 on range 0x81.
                        sensorType = (byte)(type - 16);
                    }
                    //mV
                    else if (type == 0x20 || type == 0x21)
                    {
                        inputRange = 0x00;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        // 32/33 map to raw 0/1 on range 0x00, and 48/49 below map to raw 0/1 on
                        // range 0x01.
                        sensorType = (byte)(type - 32);
                    }
                    else if (type == 0x30 || type == 0x31)
                    {
                        inputRange = 0x01;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        sensorType = (byte)(type - 48);
                    }

                    // With a single-sensor wire code below 3, a cached measure type above 2 is
                    // cleared to 0 before sending, and the cleared value stays in the cache.
                    if (wire < 0x03)
                    {
                        if (_iSensorMeasureType.Value > 0x02)
                            _iSensorMeasureType.Value = 0x00;
                    }

                    return SendCommand(0x92, new byte[] {inputRange, wire, CJCType, sensorType, _iSensorMeasureType.Value});
                }
                #endregion

                #region WriteWires
                /// <summary>
                /// Sends a new wire code with the cached host type converted back to a raw device
                /// code. Unlike WriteSensorType, a voltage type with wire 1, 2 or 4 is refused here
                /// with a command error for 0x92 and nothing is sent, though the statuses are
                /// already NotReady by then.
                /// </summary>
                private HartError WriteWires(byte wires)
                {
                    _iInputRange.Status = _iSensor_Type_01.Status =
                    _iWire_01.Status = _iCJC_Type_01.Status = HValueStatus.NotReady;

                    byte inputRange = _iInputRange.Value;
                    byte wire = wires;
                    byte sensorType = _iSensor_Type_01.Value;
                    byte CJCType = _iCJC_Type_01.Value;

                    //RTD
                    //0~400 ohm
                    if ((sensorType >= 100 && sensorType <= 108) || (sensorType >= 240 && sensorType <= 242))
                    {
                        inputRange = 0x80;
                        CJCType = 0x00;
                    }
                    //0~2000 ohm
                    else if ((sensorType >= 84 && sensorType <= 92) || (sensorType >= 224 && sensorType <= 226))
                    {
                        inputRange = 0x81;
                        CJCType = 0x00;
                        // Example: cached 84 (Pt10, 0~2000 ohm) is sent as raw 100.
                        sensorType += 16;
                    }

                    //TC
                    else if (sensorType >= 128 && sensorType <= 138)
                    {
                        inputRange = 0x00;
                        if (wire == 0x01 || wire == 0x02 || wire == 0x04)
                            return new HartCommandError(0x92, 0x0A); //Invalid selection
                    }
                    else if (sensorType >= 112 && sensorType <= 122)
                    {
                        inputRange = 0x01;
                        if (wire == 0x01 || wire == 0x02 || wire == 0x04)
                            return new HartCommandError(0x92, 0x0A); //Invalid selection
                        sensorType += 16;
                    }

                    //Resistance without linearization
                    else if (sensorType == 0x00 || sensorType == 0x01)
                    {
                        inputRange = 0x80;
                        CJCType = 0x00;
                    }
                    else if (sensorType == 0x10 || sensorType == 0x11)
                    {
                        inputRange = 0x81;
                        CJCType = 0x00;
                        sensorType -= 16;
                    }
                    //mV
                    else if (sensorType == 0x20 || sensorType == 0x21)
                    {
                        inputRange = 0x00;

                        if (wire == 0x01 || wire == 0x02 || wire == 0x04)
                            return new HartCommandError(0x92, 0x0A); //Invalid selection

                        sensorType -= 32;
                    }
                    else if (sensorType == 0x30 || sensorType == 0x31)
                    {
                        inputRange = 0x01;

                        if (wire == 0x01 || wire == 0x02 || wire == 0x04)
                            return new HartCommandError(0x92, 0x0A); //Invalid selection

                        sensorType -= 48;
                    }

                    // Applies the same measure-type rule as WriteSensorType.
                    if (wire < 0x03)
                    {
                        if (_iSensorMeasureType.Value > 0x02)
                            _iSensorMeasureType.Value = 0x00;
                    }


                    return SendCommand(0x92, new byte[] { inputRange, wire, CJCType, sensorType, _iSensorMeasureType.Value });
                }
                #endregion

                #region WriteCJCTypes
                /// <summary>
                /// Sends a new CJC type with the cached range, wire and type. Resistance types
                /// accept only 0 and otherwise return a command error for 0x92 without sending.
                /// Voltage types accept any value and get the same wire folding as WriteSensorType.
                /// </summary>
                private HartError WriteCJCTypes(byte cjctypes)
                {
                    _iInputRange.Status = _iSensor_Type_01.Status =
                    _iWire_01.Status = _iCJC_Type_01.Status = HValueStatus.NotReady;

                    byte inputRange = _iInputRange.Value;
                    byte wire = _iWire_01.Value;
                    byte sensorType = _iSensor_Type_01.Value;
                    byte CJCType = cjctypes;

                    //RTD
                    //0~400 ohm
                    if ((sensorType >= 100 && sensorType <= 108) || (sensorType >= 240 && sensorType <= 242))
                    {
                        inputRange = 0x80;
                        if (CJCType != 0x00)
                            return new HartCommandError(0x92, 0x0B); //Invalid selection, The selected CJC type is not valid for the sensor TYPE

                    }
                    //0~2000 ohm
                    else if ((sensorType >= 84 && sensorType <= 92) || (sensorType >= 224 && sensorType <= 226))
                    {
                        inputRange = 0x81;
                        if (CJCType != 0x00)
                            return new HartCommandError(0x92, 0x0B); //Invalid selection, The selected CJC type is not valid for the sensor TYPE

                        // The 2000 ohm host codes go back to raw codes, e.g. 92 to 108.
                        sensorType += 16;
                    }

                    //TC
                    else if (sensorType >= 128 && sensorType <= 138)
                    {
                        inputRange = 0x00;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;
                    }
                    else if (sensorType >= 112 && sensorType <= 122)
                    {
                        inputRange = 0x01;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        sensorType += 16;
                    }

                    //Resistance without linearization
                    else if (sensorType == 0x00 || sensorType == 0x01)
                    {
                        inputRange = 0x80;
                        if (CJCType != 0x00)
                            return new HartCommandError(0x92, 0x0B); //Invalid selection, The selected CJC type is not valid for the sensor TYPE
                    }
                    else if (sensorType == 0x10 || sensorType == 0x11)
                    {
                        inputRange = 0x81;
                        if (CJCType != 0x00)
                            return new HartCommandError(0x92, 0x0B); //Invalid selection, The selected CJC type is not valid for the sensor TYPE

                        sensorType -= 16;
                    }
                    //mV
                    else if (sensorType == 0x20 || sensorType == 0x21)
                    {
                        inputRange = 0x00;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        sensorType -= 32;
                    }
                    else if (sensorType == 0x30 || sensorType == 0x31)
                    {
                        inputRange = 0x01;

                        if (wire == 0x04)
                            wire = 0x03;
                        else if (wire == 0x01 || wire == 0x02)
                            wire = 0x00;

                        sensorType -= 48;
                    }

                    if (wire < 0x03)
                    {
                        if (_iSensorMeasureType.Value > 0x02)
                            _iSensorMeasureType.Value = 0x00;
                    }

                    return SendCommand(0x92, new byte[] { inputRange, wire, CJCType, sensorType, _iSensorMeasureType.Value });
                }
                #endregion

                #endregion

                #region Sensor informaiton method

                #region ReadSensorInfo
                /// <summary>
                /// Marks the five sensor-1 info fields NotReady and uses the base unit-code read.
                /// The unit code output is discarded; the values come back through
                /// Command14_ParseData.
                /// </summary>
                private HartError ReadSensorInfo()
                {
                    _iSensor_Min_Span_01.Status = _iSensor_Upper_Limit_01.Status = _iSensor_Lower_Limit_01.Status = _iSensor_SN_01.Status = _iSensor_Unit_01.Status = HValueStatus.NotReady;

                    byte unitCode = 0;

                    return base.ReadSensorUnitCode(true, out unitCode);
                }
                #endregion

                #region WriteSensorSN
                /// <summary>
                /// Sends the serial number with command 0x31 (49) as three bytes, most significant
                /// first. On a little-endian host, GetBytes followed by Reverse puts the high byte
                /// first, and that byte is dropped.
                /// </summary>
                private HartError WriteSensorSN(UInt32 snValue)
                {
                    _iSensor_SN_01.Status = HValueStatus.NotReady;

                    byte[] DataBuf = BitConverter.GetBytes(snValue);

                    Array.Reverse(DataBuf);

                    byte[] snBytes = new Byte[3];
                    // Example: 66051 = 0x00010203 becomes 00 01 02 03, of which 01 02 03 is sent.
                    // Bits above 24 are lost.
                    Array.Copy(DataBuf, 1, snBytes, 0, snBytes.Length);

                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.AddRange(new Byte[] { snBytes[0], snBytes[1], snBytes[2] });

                    return SendCommand(0x31, dataBytes.ToArray());
                }
                #endregion

                #region ReadOutputInfo
                /// <summary>
                /// Marks only the damping NotReady and calls the base LRV read, discarding the LRV.
                /// SensorDamping01 then depends on whichever parser sets the damping Good.
                /// </summary>
                private HartError ReadOutputInfo()
                {
                    _iSensor_Damping_01.Status = HValueStatus.NotReady;

                    Single LRV = 0;

                    return base.ReadLRV(true, out LRV);
                }
                #endregion

                #region WriteSensorDamping
                /// <summary>
                /// Sends damping with command 34 as a 4-byte float reversed from BitConverter's
                /// host order, which is most significant byte first on a little-endian host.
                /// Nothing is marked NotReady here; Command34_ParseData updates the cache from the
                /// reply.
                /// </summary>
                private HartError WriteSensorDamping(Single value)
                {
                    Byte[] bytes = BitConverter.GetBytes(value);
                    Array.Reverse(bytes);

                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.AddRange(bytes);

                    return SendCommand(34, dataBytes.ToArray());
                }
                #endregion

                #region ReadSensorCompensationInfo
                /// <summary>
                /// Sends 0x8F (143) without marking anything NotReady, so a failed read leaves the
                /// cached compensation values with their earlier status.
                /// </summary>
                private HartError ReadSensorCompensationInfo()
                {
                    return SendCommand(0x8F);
                }
                #endregion

                #region WriteSensor2WireOffset
                /// <summary>
                /// Rebuilds the 23-byte 0x90 (144) block in the layout Command143_ParseData reads.
                /// The new offset goes in its sensor's slot and every other field comes from the
                /// cache, so without a prior 0x8F read, stale values are written back.
                /// </summary>
                private HartError WriteSensor2WireOffset(int sensorNo, Single offset)
                {
                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.Add(_iCJC_Unit_01.Value);
                    dataBytes.AddRange(Hart.FloatToBytes(_iCJC_Fixed_Value_01.Value));
                    dataBytes.Add(_iBiasUnit.Value);
                    dataBytes.AddRange(Hart.FloatToBytes(_iBias1.Value));
                    dataBytes.AddRange(Hart.FloatToBytes(_iBias2.Value));
                    // Fills byte 14, which Command143_ParseData does not read.
                    dataBytes.Add(37); //RESERVED

                    if (sensorNo == 1)
                    {
                        // Example: sensorNo 1 with offset 0.5 sends 0.5 at bytes 15~18 and the
                        // cached sensor-2 offset at 19~22.
                        dataBytes.AddRange(Hart.FloatToBytes(offset));
                        dataBytes.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_02.Value));
                        return SendCommand(0x90, dataBytes.ToArray());
                    }
                    else if (sensorNo == 2)
                    {
                        dataBytes.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_01.Value));
                        dataBytes.AddRange(Hart.FloatToBytes(offset));
                        return SendCommand(0x90, dataBytes.ToArray());
                    }
                    else
                    {
                        // Sensor numbers other than 1 and 2 send nothing and report NoError.
                        return HartError.NoError;
                    }
                }
                #endregion

                #region WriteCJCUnit
                /// <summary>
                /// Sends the same 0x90 block with the new CJC unit at byte 0. The value is not
                /// checked against cjcUnits (codes 32~35).
                /// </summary>
                private HartError WriteCJCUnit(byte unit)
                {
                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.Add(unit);
                    dataBytes.AddRange(Hart.FloatToBytes(_iCJC_Fixed_Value_01.Value));
                    dataBytes.Add(_iBiasUnit.Value);
                    dataBytes.AddRange(Hart.FloatToBytes(_iBias1.Value));
                    dataBytes.AddRange(Hart.FloatToBytes(_iBias2.Value));
                    dataBytes.Add(37); //RESERVED
                    dataBytes.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_01.Value));
                    dataBytes.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_02.Value));

                    return SendCommand(0x90, dataBytes.ToArray());
                }
                #endregion

                #region WriteCJCValue
                /// <summary>
                /// Sends the same 0x90 block with the new fixed CJC value at bytes 1~4, keeping the
                /// cached CJC unit.
                /// </summary>
                private HartError WriteCJCValue(Single value)
                {
                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.Add(_iCJC_Unit_01.Value);
                    dataBytes.AddRange(Hart.FloatToBytes(value));
                    dataBytes.Add(_iBiasUnit.Value);
                    dataBytes.AddRange(Hart.FloatToBytes(_iBias1.Value));
                    dataBytes.AddRange(Hart.FloatToBytes(_iBias2.Value));
                    dataBytes.Add(37); //RESERVED
                    dataBytes.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_01.Value));
                    dataBytes.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_02.Value));

                    return SendCommand(0x90, dataBytes.ToArray());
                }
                #endregion

                #endregion

                #region Sensor trim methods

                #region WriteSensorLowerTrimPoint
                /// <summary>
                /// Sends the lower trim point as a unit byte plus a 4-byte float with command 202.
                /// Reading SensorUnit01 first issues a PV read, so the unit is the current one, or
                /// the cached one if that read fails.
                /// </summary>
                private HartError WriteSensorLowerTrimPoint(Single value)
                {
                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.Add(this.SensorUnit01);
                    dataBytes.AddRange(Hart.FloatToBytes(value));
                    //0xCA
                    return SendCommand(202, dataBytes.ToArray());
                }
                #endregion

                #region WriteSensorUpperTrimPoint
                /// <summary>
                /// Builds the same 5-byte payload for the upper trim point and sends it with
                /// command 203.
                /// </summary>
                private HartError WriteSensorUpperTrimPoint(Single value)
                {
                    List<Byte> dataBytes = new List<Byte>();
                    dataBytes.Add(this.SensorUnit01);
                    dataBytes.AddRange(Hart.FloatToBytes(value));
                    //0xCB
                    return SendCommand(203, dataBytes.ToArray());
                }
                #endregion

                #region ResetSensorTrim
                /// <summary>
                /// Sends 0x8A (138) with a single data byte 1, and Command138_ParseData keeps
                /// nothing from the reply.
                /// </summary>
                protected HartError ResetSensorTrim()
                {
                    return this.SendCommand(0x8A, new byte[] { 1 });
                }
                #endregion

                #endregion

            #endregion

        #endregion

        #endregion

        #region Supper class method

        #region 取得感測器名稱
        /// <summary>
        /// Looks the code up in supportSensors first and falls back to the base name. Codes inside
        /// GetSensorClass ranges but absent from the table, such as 106, get the base text.
        /// </summary>
        public override string GetSensorName(Int32 sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// Offers only the base list; supportSensors is used for single-name lookups.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(Int32 sensorNo)
        {
            return base.GetSensorNames(sensorNo);
        }
        #endregion

        #region 取得接線方式
        /// <summary>
        /// Picks the wire table by the class of the cached type, but only when
        /// _iSensor_Class_Type_01 is Good. A code missing from the chosen table (e.g. 5 for RTD) or
        /// any other class falls back to the base.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (this.SensorClassType01 == SensorClass.mA || this.SensorClassType01 == SensorClass.RTD)
                {
                    if (supportRTDWires.ContainsKey(value))
                        return supportRTDWires[value];
                }
                else if (this.SensorClassType01 == SensorClass.TC || this.SensorClassType01 == SensorClass.mV)
                {
                    if (supportTCWires.ContainsKey(value))
                        return supportTCWires[value];
                }
            }

            return base.GetWiresName(value);
        }

        /// <summary>
        /// Same selection, returning the whole table: five RTD codes or six TC codes.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (this.SensorClassType01 == SensorClass.mA || this.SensorClassType01 == SensorClass.RTD)
                {
                   return supportRTDWires;
                }
                else if (this.SensorClassType01 == SensorClass.TC || this.SensorClassType01 == SensorClass.mV)
                {
                    return supportTCWires;
                }
            }

            return base.GetWiresNames();
        }
        #endregion

        #region 取得接線方式-感測器2線偏置值
        /// <summary>
        /// Lists only the wire codes 0 and 3, the ones for which IsSensor2WireOffsetEnabled01/02
        /// can be true.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (this.SensorClassType01 == SensorClass.mA || this.SensorClassType01 == SensorClass.RTD)
                {
                    Dictionary<byte, string> rtd2WireModes = new Dictionary<byte, string>();
                    rtd2WireModes.Add(0, "2Wire");
                    rtd2WireModes.Add(3, "2*2Wire");
                    return rtd2WireModes;
                }
                else if (this.SensorClassType01 == SensorClass.TC || this.SensorClassType01 == SensorClass.mV)
                {
                    Dictionary<byte, string> tc2WireModes = new Dictionary<byte, string>();
                    tc2WireModes.Add(0, "Single Connection");
                    tc2WireModes.Add(3, "Double Connection");

                    return tc2WireModes;
                }
            }

            return base.Get2WireName();
        }
        #endregion

        #region 取得CJC類型選項
        /// <summary>
        /// The lookup ignores sensor and class, and unknown codes go to the base.
        /// </summary>
        public override string GetCJCTypeName(Int32 sensorNo, byte value)
        {
            if (cjcTypes.ContainsKey(value))
                return cjcTypes[value];
            else
                return base.GetCJCTypeName(sensorNo, value);
        }

        /// <summary>
        /// Voltage classes get all three CJC options, and any other class gets only code 0. This
        /// matches WriteCJCTypes, which refuses non-zero CJC types for resistance inputs.
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(Int32 sensorNo)
        {
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (this.SensorClassType01 == SensorClass.TC || this.SensorClassType01 == SensorClass.mV)
                    return cjcTypes;
                else
                {
                    Dictionary<byte, string> cjcs = new Dictionary<byte, string>();
                    cjcs.Add(0, "No CJC");
                    return cjcs;
                }
            }

            return base.GetCJCTypeNames(sensorNo);
        }
        #endregion

        #region 取得CJC單位
        /// <summary>
        /// Looks the unit code up in cjcUnits, falling back to the base name.
        /// </summary>
        public override string GetCJCUnitName(byte value)
        {
            if (cjcUnits.ContainsKey(value))
                return cjcUnits[value];
            else
                return base.GetCJCUnitName(value);
        }

        /// <summary>
        /// CJC units are offered only for TC or mV classes; other cases use the base list.
        /// </summary>
        public override Dictionary<byte, string> GetCJCUnitNames()
        {
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (this.SensorClassType01 == SensorClass.TC || this.SensorClassType01 == SensorClass.mV)
                    return cjcUnits;
            }

            return base.GetCJCUnitNames();
        }

        #endregion

        #region GetTransferSensor

        /// <summary>
        /// Maps the current host type to a linearization object, and only the name "SensorType01"
        /// is recognized. Reading SensorType01 sends command 145. Each sensor matches either range
        /// variant, e.g. 0x56 (86) and 0x66 (102) both give Pt100_385.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor sensor = null;
            byte? type = null;

            if (sensorType == "SensorType01")
            {
                type = this.SensorType01;
            }

            // Codes with no branch, such as 0, 1 and the Pt98 codes, leave sensor null.
            if (type != null)
            {
                //RTD
                if (type == 0x54 || type == 0x64) // Pt10_385
                {
                    sensor = RTD.Pt10_385;
                }
                else if (type == 0x55 || type == 0x65) //Pt50_385
                {
                    sensor = RTD.Pt50_385;
                }
                else if (type == 0x56 || type == 0x66) //Pt100_385
                {
                    sensor = RTD.Pt100_385;
                }
                else if (type == 0x57 || type == 0x67) //Pt200_385
                {
                    sensor = RTD.Pt200_385;
                }
                else if (type == 0x58 || type == 0x68) //Pt500_385
                {
                    sensor = RTD.Pt500_385;
                }
                else if (type == 0x59 || type == 0x69) //Pt1000_385
                {
                    sensor = RTD.Pt1000_385;
                }
                else if (type == 0x5C || type == 0x6C) //Pt100_3916
                {
                    sensor = RTD.Pt100_3916;
                }
                else if (type == 0xE1 || type == 0xF1) //Ni100_617
                {
                    sensor = RTD.Ni100_617;
                }
                //TC
                else if (type == 0x70 || type == 0x80)//B
                {
                    sensor = TC.B;
                }
                else if (type == 0x73 || type == 0x83)//E
                {
                    sensor = TC.E;
                }
                else if (type == 0x75 || type == 0x85)//J
                {
                    sensor = TC.J;
                }
                else if (type == 0x76 || type == 0x86)//K
                {
                    sensor = TC.K;
                }
                else if (type == 0x77 || type == 0x87)//N
                {
                    sensor = TC.N;
                }
                else if (type == 0x78 || type == 0x88)//R
                {
                    sensor = TC.R;
                }
                else if (type == 0x79 || type == 0x89)//S
                {
                    sensor = TC.S;
                }
                else if (type == 0x7A || type == 0x8A)//T
                {
                    sensor = TC.T;
                }

            }


            // The result is also stored in TransferSensor, so an unmatched name or code sets it to
            // null.
            TransferSensor = sensor;

            return sensor;
        }

        #endregion

        #region GetTrimInfo
        /// <summary>
        /// Calls the base class only to get lrv and urv. The trimInfo it returns is replaced with
        /// the upper value first and the lower value second; false when a read left lrv or urv NaN.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            trimInfo = new string[2] { urv.ToString(), lrv.ToString() };

            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
        #endregion

        #endregion
    }
}
