/*
 * Models a single-channel HART temperature transmitter on top of HartTemperatureTransmitterDevice.
 * The constructor registers reply parsers by command number. Each parser copies values from the
 * received frame, or from fields the base parser has just filled, into the sensor-1 fields and
 * marks them Good. The properties work the other way: a private helper marks the affected fields
 * Processing, then sends a command or calls a base read. The getter then returns whatever the
 * field holds and reports the error through ManagerPropertyHartError. Several getters skip the
 * read while the cached status is Good, and several setters refuse the write locally without
 * sending anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALDENOR.FieldBus.HART.Common;
using SelreFen.Formulae.Temperature.RTDS;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using BradaTia;
using SelreFen.Formulae.Temperature.TCS;
using SelreFen.Formulae.Temperature;
using BradaTia.FieldBus.HART;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Holds one sensor channel, whose cached values live in the _01 fields; those fields are only
    /// meaningful when their Status is Good.
    /// </summary>
    public class VDD_00BC_BC79_01 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Maps sensor type codes to display names for GetSensorName. Codes that are missing here
        /// fall through to the base table.
        /// </summary>
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
        {
            {0, "No linearyzation"},
            {1, "Linearyzation table"},
            {100, "Pt10 a=0.003850"},
            {101, "Pt50 a=0.003850"},
            {102, "Pt100 a=0.003850"},
            {103, "Pt200 a=0.003850"},
            {104, "Pt500 a=0.003850"},
            {105, "Pt1000 a=0.003850"},
            {108, "Pt100 a=0.003916"},
            {240, "Pt98 a=0.003023"},
            {241, "Ni100"},
            {242, "Cu100"},
            {128, "TC Type B"},
            {131, "TC Type E"},
            {133, "TC Type J"},
            {134, "TC Type K"},
            {135, "TC Type N"},
            {136, "TC Type R"}, 
            {137, "TC Type S"}, 
            {138, "TC Type T"}
        };

        /// <summary>
        /// Wiring names used by GetWiresName when the cached sensor class is RTD; code 0 is the
        /// 2-wire case that IsSensor2WireOffsetEnabled01 tests for.
        /// </summary>
        private Dictionary<byte, string> supportRTDWires = new Dictionary<byte, string>()
        {
            {0, "2Wire"},
            {1, "3Wire"},
            {2, "4Wire"},
            {3, "2*2Wire"},
            {4, "2*3Wire"}
        };
        /// <summary>
        /// Wiring names used when the sensor class is TC: codes 0 to 2 all read as a single
        /// connection and 3 to 5 as a double connection.
        /// </summary>
        private Dictionary<byte, string> supportTCWires = new Dictionary<byte, string>()
        {
            {0, "Single Connection"},
            {1, "Single Connection"},
            {2, "Single Connection"},
            {3, "Double Connection"},
            {4, "Double Connection"},
            {5, "Double Connection"}
        };

        /// <summary>
        /// CJC type names, consulted only for sensor 1 when its class is TC.
        /// </summary>
        private Dictionary<byte, string> cjcTypes = new Dictionary<byte, string>()
        {
            {0x00,"No CJC"},
            {0x01,"Internal/Remote CJC"},
            {0x02,"External CJC"}
        };

        /// <summary>
        /// CJC unit names for codes 32 to 35, consulted only when the sensor class is TC.
        /// </summary>
        private Dictionary<byte, string> cjcUnits = new Dictionary<byte, string>()
        {
            {32, "degC"},
            {33, "degF"},
            {34, "degR"},
            {35, "Kelvin"}
        };
        /// <summary>
        /// After the base constructor runs, each entry set here replaces the parser, if any, that
        /// is stored in TemperatureSensorsCommandParsers under that command number.
        /// </summary>
        public VDD_00BC_BC79_01(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // The overriding parsers for 3, 14, 15, 34 and 44 call the base parser first, so the
            // shared base fields are filled before they are copied into the sensor-1 fields.
            TemperatureSensorsCommandParsers[3] = new CommandParserHandler(Command3_ParseData);
           
            TemperatureSensorsCommandParsers[14] = new CommandParserHandler(Command14_ParseData);
            TemperatureSensorsCommandParsers[15] = new CommandParserHandler(Command15_ParseData);
            TemperatureSensorsCommandParsers[34] = new CommandParserHandler(Command34_ParseData);
            TemperatureSensorsCommandParsers[44] = new CommandParserHandler(Command44_ParseData);
            TemperatureSensorsCommandParsers[49] = new CommandParserHandler(Command49_ParseData);
            // The numbers 138, 143, 145, 202 and 203 equal the hex codes 0x8A, 0x8F, 0x91, 0xCA
            // and 0xCB that the private helpers below pass to SendCommand.
            TemperatureSensorsCommandParsers[138] = new CommandParserHandler(Command138_ParseData);
            TemperatureSensorsCommandParsers[143] = new CommandParserHandler(Command143_ParseData);
            TemperatureSensorsCommandParsers[145] = new CommandParserHandler(Command145_ParseData);
            TemperatureSensorsCommandParsers[202] = new CommandParserHandler(Command202_ParseData);
            TemperatureSensorsCommandParsers[203] = new CommandParserHandler(Command203_ParseData);
        }



        //**********************Command03**********************
        protected HartError Command3_ParseData(HartFrame rcvFrame)
        {
            // The base parser always runs, but its result is ignored here; this method returns
            // NoError even when the frame is too short to read.
            base.Command3_ParseData(rcvFrame);
            // A frame needs at least 14 data bytes, because the sensor unit is at index 9 and the
            // 4-byte float spans indexes 10 to 13.
            if (rcvFrame.DataCount >= 14)
            {
                _iSensor_Unit_01.Value = rcvFrame.Data[9];
               
                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 10);

                // Both fields turn Good only when the frame is long enough. On a short frame they
                // stay Processing, as ReadSensorValueAndUnit left them.
                _iSensor_Unit_01.Status = _iSensor_Value_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        //**********************Command14 & Command15**********************
        protected HartError Command14_ParseData(HartFrame rcvFrame)
        {
            // The base parser fills the shared sensor fields, and the statuses are copied together
            // with the values, so a failed base parse leaves the sensor-1 fields not Good and a
            // later getter reads again.
            HartError err = base.Command14_ParseData(rcvFrame);//Update base's value
            _iSensor_SN_01.Value = _iSensor_SN.Value;
            _iSensor_Unit_01.Value = _iSensor_Unit_Code.Value;
            _iSensor_Upper_Limit_01.Value = _iSensor_Upper_Limit.Value;
            _iSensor_Lower_Limit_01.Value = _iSensor_Lower_Limit.Value;
            _iSensor_Min_Span_01.Value = _iSensor_Min_Span.Value;

            _iSensor_SN_01.Status = _iSensor_SN.Status;
            _iSensor_Unit_01.Status = _iSensor_Unit_Code.Status;
            _iSensor_Upper_Limit_01.Status = _iSensor_Upper_Limit.Status;
            _iSensor_Lower_Limit_01.Status = _iSensor_Lower_Limit.Status;
            _iSensor_Min_Span_01.Status = _iSensor_Min_Span.Status;
            return err;
        }

        protected HartError Command15_ParseData(HartFrame rcvFrame)
        {
            // Damping is copied from the shared _iDamping field, which the base parser for this
            // command fills.
            HartError err = base.Command15_ParseData(rcvFrame);//Update base's value
            _iSensor_Damping_01.Value = _iDamping.Value;


            _iSensor_Damping_01.Status = _iDamping.Status;
            return err;
        }

        protected HartError Command34_ParseData(HartFrame rcvFrame)
        {
            // WriteSensorDamping sends 0x22, which is 34, so the reply to a damping write also
            // refreshes the cached damping here.
            HartError err = base.Command34_ParseData(rcvFrame);//Update base's value
            _iSensor_Damping_01.Value = _iDamping.Value;


            _iSensor_Damping_01.Status = _iDamping.Status;
            return err;
        }
        protected HartError Command44_ParseData(HartFrame rcvFrame)
        {
            // On this channel the PV unit code is also used as the sensor-1 unit, status included.
            HartError err = base.Command44_ParseData(rcvFrame);//Update base's value
            _iSensor_Unit_01.Value = _iPV_Unit_Code.Value;
            _iSensor_Unit_01.Status = _iPV_Unit_Code.Status;
            return err;
        }

        //**********************Command49~Command138**********************
        HartError Command49_ParseData(HartFrame rcvFrame)
        {
            // The serial number occupies the first three data bytes, most significant first.
            if (rcvFrame.DataCount > 0)
            {
                // The bytes are reordered least significant first with a zero top byte. On a
                // little-endian machine, data 0x01 0x02 0x03 gives 0x010203, which is 66051.
                _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
                _iSensor_SN_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The reply to 0x8A, sent by ResetSensorTrim, changes no cached value; NoError is returned
        /// whatever the frame holds.
        /// </summary>
        protected HartError Command138_ParseData(HartFrame rcvFrame)
        {

            return HartError.NoError;
        }


        /// <summary>
        /// Parses the reply to 0x8F, sent by ReadSensorCompensationInfo.
        /// </summary>
        protected HartError Command143_ParseData(HartFrame rcvFrame)
        {
            // At least 19 bytes are required, because the offset float ends at index 18. Bytes 5
            // to 14 are not read.
            if (rcvFrame.DataCount >= 19)
            {
                _iCJC_Unit_01.Value = rcvFrame.Data[0];
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                // The CJC unit, the CJC fixed value and the 2-wire offset turn Good together,
                // which is why CJCUnit01 can test the fixed value's status to decide whether to
                // read.
                _iCJC_Unit_01.Status = _iCJC_Fixed_Value_01.Status = _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Parses the reply to 0x91, sent by ReadMainConfiguration, which had marked the class,
        /// type, wire and CJC type fields Processing.
        /// </summary>
        protected HartError Command145_ParseData(HartFrame rcvFrame)
        {
            // Only indexes 0 to 2 are read, but the frame must hold more than 5 bytes. _iWire_01
            // is not set by this parser.
            if (rcvFrame.DataCount > 5)
            {
                _iSensor_Class_Type_01.Value = rcvFrame.Data[0];
                _iCJC_Type_01.Value = rcvFrame.Data[1];
                _iSensor_Type_01.Value = rcvFrame.Data[2];
                _iCJC_Type_01.Status = _iSensor_Class_Type_01.Status = _iSensor_Type_01.Status = HValueStatus.Good;


            }

            return HartError.NoError;
        }

        /// <summary>
        /// Replies to the trim-point writes (0xCA here, 0xCB below) change no cached value and
        /// always return NoError.
        /// </summary>
        protected HartError Command202_ParseData(HartFrame rcvFrame)
        {

            return HartError.NoError;
        }

        protected HartError Command203_ParseData(HartFrame rcvFrame)
        {

            return HartError.NoError;
        }


        /// <summary>
        /// Tells the base trim logic which trim-info layout this device uses.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                return TrimInfoMode.Mode1;
            }
        }
        //**********************SensorValue1 (M)*****************


        public override float SensorValue01
        {
            get
            {
                // Reads on every get with no cache check; ReadSensorValueAndUnit marks both value
                // and unit Processing first.
                HartError err = ReadSensorValueAndUnit();
                ManagerPropertyHartError("SensorValue01", err, false);
                return _iSensor_Value_01.Value;
            }
        }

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
                // Marks the unit Processing, then writes through the base PV unit write; the new
                // unit becomes Good only once a parser stores it.
                HartError err = WriteSensorUnit(value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }





        //**********************SensorClass1 (M)**********************
        public override SensorClass SensorClassType01
        {
            get
            {
                SensorClass value = SensorClass.Unknow;
                // Reads the main configuration only when the class is not cached, so repeated
                // calls cost one transaction at most.
                if (!_iSensor_Class_Type_01.IsGood)
                {
                    HartError err = ReadMainConfiguration();
                    ManagerPropertyHartError("SensorType01", err, false);
                }
                if (_iSensor_Class_Type_01.IsGood)
                {
                    // Class codes 0 and 1 map to TC and 128 and 129 map to RTD. Any other code, or
                    // a failed read, yields SensorClass.Unknow.
                    switch (_iSensor_Class_Type_01.Value)
                    {
                        case 0x00:
                        case 0x01:
                            value = SensorClass.TC;
                            break;
                        case 128:
                        case 129:
                            value = SensorClass.RTD;
                            break;
                    }
                }
                return value;
            }
            protected set
            {
                // Writes are refused locally: a HartCommandError(0xFF, 6) is reported and nothing
                // is sent. The other read-only setters in this class follow the same pattern.
                HartError err = new HartCommandError(0XFF, 6); ;
                ManagerPropertyHartError("SensorType01", err, true);
            }
        }
        //**********************SensorType1 (M)**********************
        public override byte SensorType01
        {
            get
            {
                // Unlike the class getter, this getter reads the main configuration on every call,
                // so each use also resets the class, wire and CJC type statuses to Processing
                // until the reply is parsed.
                HartError err = ReadMainConfiguration();
                ManagerPropertyHartError("SensorType01", err, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError err = new HartCommandError(0XFF, 6);

                ManagerPropertyHartError("SensorType01", err, true);
            }
        }
        //***********************Wires1 (M)**********************
        public override byte Wires01
        {
            get
            {
                // Only a Good _iWire_01 skips the read; the 0x91 parser in this class does not set
                // this field.
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadMainConfiguration();
                    ManagerPropertyHartError("Wires01", err, false);
                }
                return _iWire_01.Value;
            }
            set
            {
                HartError err = new HartCommandError(0XFF, 6);
                ManagerPropertyHartError("Wires01", err, true);
            }
        }

        //***********************SensorSN1 (M)**********************
        public override uint SensorSN01
        {
            get
            {
                // ReadSensorInfo marks five fields Processing at once, so a single miss here also
                // forces the limit getters to read again.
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
        //*******************SensorLowerLimit1 (M)*******************
        public override float SensorLowerLimit01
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
        //*******************SensorUpperLimit1 (M)*******************
        public override float SensorUpperLimit01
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

        //**********************SensorDamping1 (M)**********************
        public override float SensorDamping01
        {
            get
            {
                if (!_iSensor_Damping_01.IsGood)
                {
                    // Damping is filled by the command 15 and 34 parsers; this path reads the
                    // output info, which marks damping Processing first.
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

        //**********************Sensor2WireOffset1 (O)**********************
        public override float Sensor2WireOffset01
        {
            get
            {
                // The offset comes from the 0x8F reply, together with the CJC values.
                if (!_iSensor_2Wire_Offset_01.IsGood)
                {
                    HartError err = ReadSensorCompensationInfo();
                    ManagerPropertyHartError("Sensor2WireOffset01", err, false);
                }
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError err = new HartCommandError(0XFF, 6);
                ManagerPropertyHartError("Sensor2WireOffset01", err, true);
            }
        }
        //**********************IsSensor2WireOffsetEnabled1 (M)**********************
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Both statuses must be Good, otherwise the result is false without reading the
                // device. The class getter it calls may still send 0x91 if the class is not
                // cached.
                if (!(iSensor_Type_01.Status != HValueStatus.Good || iWire_01.Status != HValueStatus.Good))
                {
                    // The offset applies only to resistance or RTD sensors wired as code 0, which
                    // the RTD wiring table names 2Wire.
                    return ((SensorClassType01 == SensorClass.Resistance || SensorClassType01 == SensorClass.RTD) && iWire_01.Value == 0x00);
                }
                return false;
            }
        }
        //**********************IsCJCFixedValueEnable1 (O)**********************
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // A fixed CJC value is meaningful only for thermocouples, so any other class, or
                // an unread type, returns false.
                if (iSensor_Type_01.Status == HValueStatus.Good)
                {
                    return (SensorClassType01 == SensorClass.TC);
                }
                return false;
            }
        }
        //**********************CJCType1 (O)**********************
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
                HartError err = new HartCommandError(0XFF, 6);
                ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        //**********************CJCUnit1 (O)**********************
        public override byte CJCUnit01
        {
            get
            {
                // The fixed value's status is tested instead of the unit's because both come from
                // the same 0x8F reply.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError err = ReadSensorCompensationInfo();
                    ManagerPropertyHartError("CJCUnit01", err, false);
                }
                return _iCJC_Unit_01.Value;
            }
            set
            {
                HartError err = new HartCommandError(0XFF, 6);
                ManagerPropertyHartError("CJCUnit01", err, true);
            }
        }

        //**********************CJCFixedValue1 (M)**********************
        public override float CJCFixedValue01
        {
            get
            {
                // Always re-reads the compensation info, with no cache check.
                HartError err = ReadSensorCompensationInfo();
                ManagerPropertyHartError("CJCFixedValue01", err, false);
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError err = new HartCommandError(0XFF, 6);
                ManagerPropertyHartError("CJCFixedValue01", err, true);
            }
        }

        //*************Sensor 01 Trim*************
        public override float SensorUpperTrimPoint01
        {
            set
            {
                // WriteSensorUpperTrimPoint reads SensorUnit01 first, so each trim write costs one
                // extra read transaction.
                HartError err = WriteSensorUpperTrimPoint(value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }
        
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError err = WriteSensorLowerTrimPoint(value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }
        }

        public override Byte SensorTrimRestore01
        {
            set
            {
                // The assigned value is ignored; any assignment triggers the restore command.
                HartError err = ResetSensorTrim();
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

        //Assistance Func
        private HartError ReadSensorValueAndUnit()
        {
            // Both statuses stay Processing until a parser marks them Good, so a failed read
            // leaves the getters returning stale values.
            _iSensor_Value_01.Status = _iSensor_Unit_01.Status = HValueStatus.Processing;
            float lrv;
            // Only the status change and the error are used; the out value is discarded.
            return ReadVolatilePV(out lrv);
        }

        private HartError WriteSensorUnit(byte unit)
        {
            _iSensor_Unit_01.Status = HValueStatus.Processing;
            return this.WritePVUnit(unit);
        }

        private HartError ReadMainConfiguration()
        {
            // These four fields are marked Processing as a group, so reading any one of them
            // invalidates the cache of the others until the 0x91 reply is parsed.
            _iSensor_Class_Type_01.Status = _iSensor_Type_01.Status = _iWire_01.Status = _iCJC_Type_01.Status = HValueStatus.Processing;
            // 0x91 is 145 and carries no request data.
            return SendCommand(0x91, null);
        }


        //**********************ReadSensorInfo(SensorSN,SensorUnit,SensorMinSpan,SensorLowerLimit,SensorUpperLimit)

        private HartError ReadSensorInfo()
        {
            byte sensorUnitCode;

            _iSensor_Unit_01.Status = _iSensor_SN_01.Status = _iSensor_Lower_Limit_01.Status = _iSensor_Upper_Limit_01.Status = _iSensor_Min_Span_01.Status = HValueStatus.Processing;
            // Only the error is used from the base read. Command14_ParseData sets these same five
            // statuses back from the shared fields.
            return ReadSensorUnitCode(true, out sensorUnitCode);
        }

        //**********************WriteSensorSN******************
        private HartError WriteSensorSN(uint snValue)
        {
            _iSensor_SN_01.Status = HValueStatus.Processing;
            // GetBytes followed by Reverse gives big-endian order on a little-endian machine.
            // Copying from index 1 keeps the low three bytes, so 66051 (0x00010203) sends 0x01
            // 0x02 0x03, and any value above 0xFFFFFF loses its top byte.
            byte[] values = BitConverter.GetBytes(snValue);
            Array.Reverse(values);
            byte[] sensorSNs = new byte[3];
            Array.Copy(values, 1, sensorSNs, 0, sensorSNs.Length);
            List<byte> bytes = new List<byte>();
            bytes.AddRange(new byte[] { sensorSNs[0], sensorSNs[1], sensorSNs[2] });
            // 0x31 is 49, the command whose reply Command49_ParseData decodes in the same
            // three-byte layout.
            return SendCommand(0x31, bytes.ToArray());
        }



        //**********************SensorDamping1 (M)**********************
        private HartError ReadOutputInfo()
        {
            _iSensor_Damping_01.Status = HValueStatus.Processing;
            float lrv;
            // The base LRV read is used only for its side effect on damping; the LRV value itself
            // is dropped.
            return ReadLRV(true, out lrv);
        }

        private HartError WriteSensorDamping(float value)
        {
            // The float is sent as four bytes, reversed to big-endian order on a little-endian
            // machine. This path does not mark damping Processing.
            byte[] values = BitConverter.GetBytes(value);
            Array.Reverse(values);
            List<byte> bytes = new List<byte>();
            bytes.AddRange(values);
            return SendCommand(0x22, bytes.ToArray());
        }

        private HartError ReadSensorCompensationInfo()
        {
            // Unlike the other read helpers, this one sends 0x8F without marking any status
            // Processing first.
            return SendCommand(0x8F, null);
        }

        private HartError WriteSensorLowerTrimPoint(float value)
        {
            List<byte> bytes = new List<byte>();
            // The payload is the current sensor unit byte followed by the 4-byte float, five bytes
            // in all.
            bytes.Add(this.SensorUnit01);
            bytes.AddRange(Hart.FloatToBytes(value));
            return SendCommand(0xCA, bytes.ToArray());
        }

        private HartError WriteSensorUpperTrimPoint(float value)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add(this.SensorUnit01);
            bytes.AddRange(Hart.FloatToBytes(value));
            return SendCommand(0xCB, bytes.ToArray());
        }

        protected HartError ResetSensorTrim()
        {
            // 0x8A is 138 and is sent with a single data byte of 1.
            return SendCommand(0x8A, new byte[] { 1 });
        }


        public override string GetSensorName(int sensorNo, byte value)
        {
            // The local table takes precedence, so codes such as 240 and 242 get names here even
            // though GetTransferSensor has no formula for them.
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);
        }
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return base.GetSensorNames(sensorNo);

        }
        public override string GetWiresName(byte value)
        {
            // With an uncached class the base name is used, and no read is triggered, because the
            // class getter below runs only once the class is Good.
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (SensorClassType01 == SensorClass.RTD)
                {
                    if (supportRTDWires.ContainsKey(value))
                        return supportRTDWires[value];
                }
                else if (SensorClassType01 == SensorClass.TC)
                {
                    if (supportTCWires.ContainsKey(value))
                        return supportTCWires[value];
                }
            }
            return base.GetWiresName(value);
        }
        public override Dictionary<byte, string> GetWiresNames()
        {
            return base.GetWiresNames();
        }
        public override Dictionary<byte, string> Get2WireName()
        {
            return base.Get2WireName();
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // Local CJC names apply only to sensor number 1 with a TC class; every other case
            // defers to the base.
            if (sensorNo == 0x01)
            {
                if (_iSensor_Class_Type_01.IsGood)
                {
                    if (SensorClassType01 == SensorClass.TC)
                    {
                        if (cjcTypes.ContainsKey(value))
                            return cjcTypes[value];
                    }
                }
            }
            return base.GetCJCTypeName(sensorNo, value);
        }
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return base.GetCJCTypeNames(sensorNo);

        }
        public override string GetCJCUnitName(byte value)
        {
            // Local CJC unit names apply only when the cached class is TC; otherwise, or for an
            // unknown code, the base name is used.
            if (_iSensor_Class_Type_01.IsGood)
            {
                if (SensorClassType01 == SensorClass.TC)
                {
                    if (cjcUnits.ContainsKey(value))
                        return cjcUnits[value];
                }
            }
            return base.GetCJCUnitName(value);
        }
        public override Dictionary<byte, string> GetCJCUnitNames()
        {
            return base.GetCJCUnitNames();
        }

        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor sensor = null;

            byte? type = null;
            // Any other argument leaves the type null, so the result and TransferSensor both
            // become null.
            if (sensorType == "SensorType01")
            {
                // This reads the device again, because the SensorType01 getter has no cache check.
                type = this.SensorType01;
            }
            if (type.HasValue)
            {
                // Type codes with no case here (0, 1, 240, 242 and unknown values) leave the
                // sensor null.
                switch (type.Value)
                {
                    case 100:
                        sensor = RTD.Pt10_385;
                        break;
                    case 101:
                        sensor = RTD.Pt50_385;
                        break;
                    case 102:
                        sensor = RTD.Pt100_385;
                        break;
                    case 103:
                        sensor = RTD.Pt200_385;
                        break;
                    case 104:
                        sensor = RTD.Pt500_385;
                        break;
                    case 105:
                        sensor = RTD.Pt1000_385;
                        break;
                    case 108:
                        sensor = RTD.Pt100_3916;
                        break;

                    case 241:
                        sensor = RTD.Ni100_617;
                        break;

                    case 128:
                        sensor = TC.B;
                        break;
                    case 131:
                        sensor = TC.E;
                        break;
                    case 133:
                        sensor = TC.J;
                        break;
                    case 134:
                        sensor = TC.K;
                        break;
                    case 135:
                        sensor = TC.N;
                        break;
                    case 136:
                        sensor = TC.R;
                        break;
                    case 137:
                        sensor = TC.S;
                        break;
                    case 138:
                        sensor = TC.T;
                        break;
                }
            }

            // The result is stored even when it is null, which clears any earlier transfer sensor.
            this.TransferSensor = sensor;
            return sensor;
        }
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            // The base output is used only for lrv and urv. The strings are ordered upper then
            // lower and formatted with the current culture, and true is returned when both were
            // read (a failed read leaves NaN).
            trimInfo = new string[] { urv.ToString(), lrv.ToString() };

            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
    }
}
