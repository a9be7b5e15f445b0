/*
 * Acts as the device driver for a two-input HART temperature transmitter. It turns property reads
 * and writes into HART command requests and copies each reply into cached value/status fields.
 * Each Read/Write helper first marks the affected fields Pending, then calls SendCommand with a
 * request whose first byte selects the input: 0 for sensor 1 and 3 for sensor 2. The parsers
 * registered in the constructor decode replies by command number and mark the fields they fill
 * Good. Some getters re-send on every read; others re-send only while their field is not Good.
 * Lookup tables map device codes for sensor types, wiring, status and CJC types to names and
 * sensor classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using SelreFen.Formulae.Temperature;
using VALDENOR.FieldBus.HART.Common;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0037_3711 : HartTemperatureTransmitterDevice
    {

        #region Field
        /// <summary>
        /// Device options byte from command 128. It is read once and then reused. A value of 1
        /// makes command 9 request both inputs and makes IsSecondSensorEnable true.
        /// </summary>
        protected HValueStatus<byte> _iDeviceOptions = new HValueStatus<byte>(0);
        /// <summary>
        /// Trim unit codes for inputs 1 and 2, filled from byte 2 of the command 81 reply by
        /// Command81_ParseData.
        /// </summary>
        protected HValueStatus<byte> _iSensor_Trim_Unit_01 = new HValueStatus<byte>(0);
        protected HValueStatus<byte> _iSensor_Trim_Unit_02 = new HValueStatus<byte>(0);

        #endregion
        #region SupportList
        /// <summary>
        /// Sensor type codes the device accepts, keyed by the byte sent in command 134 and read
        /// back by command 131. GetSensorClass, GetSensorName and GetSensorNames all consult this
        /// table, and GetTransferSensor handles a subset of the same codes. GetSensorClass turns
        /// any code missing here into SensorClass.None before its other checks run.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>(24)
        {
            {12,"Pt100 IEC 751"},
            {13,"Pt200 IEC 751"},
            {14,"Pt500 IEC 751"},
            {15,"Pt1000 IEC 751"},
            {22 ," Pt100 JIS C1604-81"},
            {73 ," Ni120 DIN 43760"},
            {91 ," Cu10 SAMA RC21-4"},
            {131," T/C Type B IEC 584"},
            {134," T/C Type E IEC 584"},
            {136," T/C Type J IEC 584"},
            {137," T/C Type K IEC 584"},
            {138," T/C Type N IEC 584"},
            {139," T/C Type R IEC 584"},
            {140," T/C Type S IEC 584"},
            {141," T/C Type T IEC 584"},
            {133,"T/C Type W3" },
            {132," T/C Type C(W5)" },
            {142," T/C Type L DIN 43710" },
            {143," T/C Type U DIN 43710" },
            {240," TC User table"},
            {1,"Ohms"},
            {129,"Millivolts"},
            {251," No Connection"}
        };

        /// <summary>
        /// Wire counts offered for input 1 through GetWiresNames. GetWiresName also uses this table
        /// to name a wire count for any input.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string> {
            {2,"2Wire"},
            {3,"3Wire"},
            {4,"4Wire"}
        };

        /// <summary>
        /// Wire counts offered for input 2 through GetSensor02WiresNames; unlike input 1's table it
        /// has no 4-wire entry.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string> {
            {2,"2Wire"},
            {3,"3Wire"}
        };

        /// <summary>
        /// Names that GetSensorStatusName returns for cached sensor status values 0 to 3; other
        /// values fall back to the base class.
        /// </summary>
        private Dictionary<byte, string> supportStatus = new Dictionary<byte, string> {
            {0,"Bad"},
            {1,"Poor Accuracy"},
            {2,"Manuel/Fixed"},
            {3,"Good"}
        };
        /// <summary>
        /// CJC type codes written by command 135 and read back in byte 2 of the command 132 reply.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes = new Dictionary<byte, string> {
            {1,"Internal"},
            {3,"Extern"}
        };
        #endregion

        /// <summary>
        /// Parameter names handed to the base class through GetOnceParams.
        /// </summary>
        private List<string> onceParams = new List<string>
        {
            "DeviceOptions"
        };

        #region Constructor and Destructor
        public VDD_0037_3711(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Each entry pairs a command number that the Read/Write methods below pass to
            // SendCommand with the parser that decodes its reply. Write commands such as 53, 55,
            // 134 and 136 have parsers with the same field layout as the matching reads, so the
            // reply to a write refreshes the same cached fields a read would.
            TemperatureSensorsCommandParsers[128] = Command128_ParseData;
            TemperatureSensorsCommandParsers[9] = Command9_ParseData;
            TemperatureSensorsCommandParsers[53] = Command53_ParseData;
            TemperatureSensorsCommandParsers[131] = Command131_ParseData;
            TemperatureSensorsCommandParsers[134] = Command134_ParseData;
            TemperatureSensorsCommandParsers[54] = Command54_ParseData;
            TemperatureSensorsCommandParsers[55] = Command55_ParseData;
            TemperatureSensorsCommandParsers[170] = Command170_ParseData;
            TemperatureSensorsCommandParsers[171] = Command171_ParseData;
            TemperatureSensorsCommandParsers[172] = Command172_ParseData;
            TemperatureSensorsCommandParsers[132] = Command132_ParseData;
            TemperatureSensorsCommandParsers[135] = Command135_ParseData;
            TemperatureSensorsCommandParsers[136] = Command136_ParseData;
            TemperatureSensorsCommandParsers[82] = Command82_ParseData;
            TemperatureSensorsCommandParsers[83] = Command83_ParseData;
            TemperatureSensorsCommandParsers[81] = Command81_ParseData;
        }
        #endregion

        #region Command Parser
        private HartError Command128_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // Byte 1 becomes the options value and is marked Good, which stops
                // ReadDeviceOptions from sending command 128 again. A reply with no data leaves
                // the status Pending, as ReadDeviceOptions set it.
                _iDeviceOptions.Value = rcvFrame.Data[1];
                _iDeviceOptions.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Command 9 reply holds two slots laid out 8 bytes apart. Slot 1 has its unit at byte 3, a
        /// float at bytes 4–7 and status at byte 8. Slot 2 has the same fields at bytes 11, 12–15
        /// and 16.
        /// </summary>
        private HartError Command9_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Unit_01.Value = rcvFrame.Data[3];
                _iSensor_Unit_01.Status = HValueStatus.Good;
                _iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Value_01.Status = HValueStatus.Good;
                // The status byte is reduced with the 0xC0 mask through Hart.GetMaskByte before
                // caching; GetSensorStatusName looks the cached result up in supportStatus.
                _iSensor_Status_01.Value = Hart.GetMaskByte(rcvFrame.Data[8], 0xc0);
                _iSensor_Status_01.Status = HValueStatus.Good;
                _iSensor_Unit_02.Value = rcvFrame.Data[11];
                _iSensor_Unit_02.Status = HValueStatus.Good;
                _iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_Value_02.Status = HValueStatus.Good;
                _iSensor_Status_02.Value = Hart.GetMaskByte(rcvFrame.Data[16], 0xc0);
                _iSensor_Status_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Byte 0 is the input selector. 0 updates input 1 and 3 updates input 2. Any other value,
        /// such as the 250 that WriteSensorUnit sends for an unknown sensor number, changes
        /// nothing.
        /// </summary>
        private HartError Command53_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Unit_01.Value = rcvFrame.Data[1];
                    _iSensor_Unit_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_Unit_02.Value = rcvFrame.Data[1];
                    _iSensor_Unit_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Byte 0 selects the input (0 or 3). Byte 1 is the sensor type code from supportSensors,
        /// and byte 2 is the wire count used by the wiring and offset checks.
        /// </summary>
        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];
                    _iSensor_Type_01.Status = HValueStatus.Good;
                    _iWire_01.Value = rcvFrame.Data[2];
                    _iWire_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_Type_02.Value = rcvFrame.Data[1];
                    _iSensor_Type_02.Status = HValueStatus.Good;
                    _iWire_02.Value = rcvFrame.Data[2];
                    _iWire_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Same layout as command 131, so the reply to a type/wiring write refreshes the cache
        /// exactly as a read does.
        /// </summary>
        private HartError Command134_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];
                    _iSensor_Type_01.Status = HValueStatus.Good;
                    _iWire_01.Value = rcvFrame.Data[2];
                    _iWire_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_Type_02.Value = rcvFrame.Data[1];
                    _iSensor_Type_02.Status = HValueStatus.Good;
                    _iWire_02.Value = rcvFrame.Data[2];
                    _iWire_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Decodes sensor info for the input named in byte 0. Bytes 1–3 are skipped and byte 4 is
        /// the unit. Four floats follow at 4-byte steps: upper limit at 5, lower limit at 9,
        /// damping at 13 and minimum span at 17.
        /// </summary>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Unit_01.Value = rcvFrame.Data[4];
                    _iSensor_Unit_01.Status = HValueStatus.Good;
                    _iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                    _iSensor_Damping_01.Status = HValueStatus.Good;
                    _iSensor_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                    _iSensor_Min_Span_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_Unit_02.Value = rcvFrame.Data[4];
                    _iSensor_Unit_02.Status = HValueStatus.Good;
                    _iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, 13);
                    _iSensor_Damping_02.Status = HValueStatus.Good;
                    _iSensor_Min_Span_02.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                    _iSensor_Min_Span_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Damping reply: byte 0 selects the input and bytes 1–4 hold the float, the same layout
        /// WriteSensorDamping sends.
        /// </summary>
        private HartError Command55_ParseData(HartFrame rcvFrame) {
        if (rcvFrame.DataCount > 0)
        {
            byte sensorNo = rcvFrame.Data[0];
            if (sensorNo == 0)
            {
                _iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iSensor_Damping_01.Status = HValueStatus.Good;
            }
            else if (sensorNo == 3)
            {
                _iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iSensor_Damping_02.Status = HValueStatus.Good;
            }
        }
    return HartError.NoError;
}
        /// <summary>
        /// Both 2-wire offsets arrive in one reply with no input selector: input 1 at bytes 0–3 and
        /// input 2 at bytes 4–7.
        /// </summary>
        private HartError Command170_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Commands 171 and 172 each carry one offset starting at byte 0, so the command number
        /// alone tells which input the reply belongs to.
        /// </summary>
        private HartError Command171_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        private HartError Command172_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Bytes 0–1 are skipped. Byte 2 is the type code from supportCJCTypes, byte 3 the unit and
        /// bytes 4–7 the fixed value. There is one set of CJC fields, all with the _01 suffix.
        /// </summary>
        private HartError Command132_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iCJC_Type_01.Value = rcvFrame.Data[2];
                _iCJC_Type_01.Status = HValueStatus.Good;
                _iCJC_Unit_01.Value = rcvFrame.Data[3];
                _iCJC_Unit_01.Status = HValueStatus.Good;
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Reply to WriteCJCType: byte 0 is the leading 0 the request sent and byte 1 is the new
        /// type.
        /// </summary>
        private HartError Command135_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iCJC_Type_01.Value = rcvFrame.Data[1];
                _iCJC_Type_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Reply to WriteCJCValue: after the leading 0, the unit is at byte 1 and the fixed value
        /// at bytes 2–5.
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iCJC_Unit_01.Value = rcvFrame.Data[1];
                _iCJC_Unit_01.Status = HValueStatus.Good;
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Decodes trim limits for the input selected by byte 0. Byte 1 is skipped, byte 2 is the
        /// trim unit, and five floats follow at offsets 3, 7, 11, 15 and 19. Example: a reply
        /// starting 3, x, 32 stores unit 32 in the _02 trim fields.
        /// </summary>
        private HartError Command81_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Trim_Unit_01.Value = rcvFrame.Data[2];
                    _iSensor_Trim_Unit_01.Status = HValueStatus.Good;
                    _iSensor_Trim_Lower_Min_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                    _iSensor_Trim_Lower_Min_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Trim_Lower_Max_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
                    _iSensor_Trim_Lower_Max_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Trim_Upper_Min_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 11);
                    _iSensor_Trim_Upper_Min_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Trim_Upper_Max_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                    _iSensor_Trim_Upper_Max_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Trim_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, 19);
                    _iSensor_Trim_Min_Span_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_Trim_Unit_02.Value = rcvFrame.Data[2];
                    _iSensor_Trim_Unit_02.Status = HValueStatus.Good;
                    _iSensor_Trim_Lower_Min_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 3);
                    _iSensor_Trim_Lower_Min_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Trim_Lower_Max_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 7);
                    _iSensor_Trim_Lower_Max_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Trim_Upper_Min_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 11);
                    _iSensor_Trim_Upper_Min_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Trim_Upper_Max_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                    _iSensor_Trim_Upper_Max_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Trim_Min_Span_02.Value = Hart.BytesToFloat(rcvFrame.Data, 19);
                    _iSensor_Trim_Min_Span_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Trim write replies are accepted without changing any field; the trim limits change only
        /// on the next command 81.
        /// </summary>
        private HartError Command82_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        /// <summary>
        /// Trim reset replies are accepted the same way, leaving every cached field as it was.
        /// </summary>
        private HartError Command83_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        #endregion

        #region Property
        /// <summary>
        /// Trim limits in this class come from the device through command 81, which GetTrimInfo
        /// drives.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Read_From_Device; }
        }

        public override bool IsSecondSensorEnable
        {
            get
            {
                // True only when the options byte has been read Good and equals 1. Before command
                // 128 has been answered this reports false without sending anything.
                if (iDeviceOptions.Status == HValueStatus.Good && Convert.ToBoolean( 1 == iDeviceOptions.Value))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public byte DeviceOptions
        {
            get
            {
                // ReadDeviceOptions sends command 128 only while the options are not Good, so
                // after the first successful read this returns the cached byte with no bus
                // traffic. ReadSensorValueAndStatus reads this property before every command 9.
                HartError result = ReadDeviceOptions();
                ManagerPropertyHartError("DeviceOption", result, false);
                return iDeviceOptions.Value;
            }
        }

        public HValueStatus<byte> iDeviceOptions
        {
            get
            {
                return _iDeviceOptions;
            }
            protected set
            {
                _iDeviceOptions = value;
            }
        }

        public override float SensorValue01
        {
            get
            {
                // Every read of a process value, sensor status or sensor unit sends command 9,
                // which refreshes all six fields for both inputs. Reading SensorValue01 and then
                // SensorStatus01 therefore costs two commands.
                HartError result = ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorValue01", result, false);
                return _iSensor_Value_01.Value;
            }
        }

        public override float SensorValue02
        {
            get
            {
                HartError result = ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorValue02", result, false);
                return _iSensor_Value_02.Value;
            }
        }

        public override byte SensorStatus01
        {
            get
            {
                HartError result = ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorStatus01", result, false);
                return _iSensor_Status_01.Value;
            }
        }
        public override byte SensorStatus02
        {
            get
            {
                HartError result = ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorStatus02", result, false);
                return _iSensor_Status_02.Value;
            }
        }
        public override byte SensorUnit01
        {
            get
            {
                HartError result = ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorUnit01", result, false);
                return _iSensor_Unit_01.Value;
            }
            set
            {
                // The setter sends command 53 with selector 0; its parser marks the new unit Good
                // once the reply arrives.
                HartError result = WriteSensorUnit(1, value);
                ManagerPropertyHartError("SensorUnit01", result, true);
            }
        }
        public override byte SensorUnit02
        {
            get
            {
                HartError result = ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorUnit02", result, false);
                return _iSensor_Unit_02.Value;
            }
            set
            {
                HartError result = WriteSensorUnit(2, value);
                ManagerPropertyHartError("SensorUnit02", result, true);
            }
        }
        public override SensorClass SensorClassType01 
        {
            get
            {
                // Derived from the cached type code without sending anything. Until a type/wiring
                // reply has set the type Good this is SensorClass.None. The setter is empty, so
                // the class changes only when the type changes.
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.None;
                }
            }
            protected set
            {
            }
        }
        public override SensorClass SensorClassType02
        {
            get
            {
                if (iSensor_Type_02.IsGood)
                {
                    return GetSensorClass(iSensor_Type_02.Value);
                }
                else
                {
                    return SensorClass.None;
                }
            }
            protected set
            {
            }
        }

        public override byte SensorType01
        {
            get
            {
                // The getter always sends command 131.
                HartError result = ReadSensorTypeAndWires(1);
                ManagerPropertyHartError("SensorType01", result, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                // Sends command 134 with the new type and whatever value the cached wire field for
                // input 1 holds, so the wiring is written back as it stands.
                HartError result = WriteSensorTypeAndWires(1, value, _iWire_01.Value);
                ManagerPropertyHartError("SensorType01", result, true);
            }
        }
        public override byte SensorType02
        {
            get
            {
                HartError result = ReadSensorTypeAndWires(2);
                ManagerPropertyHartError("SensorType02", result, false);
                return _iSensor_Type_02.Value;
            }
            set
            {
                HartError result = WriteSensorTypeAndWires(2, value, _iWire_02.Value);
                ManagerPropertyHartError("SensorType02", result, true);
            }
        }
        public override byte Wires01
        {
            get
            {
                // Sends command 131 only while the cached wire count is not Good; otherwise the
                // getter returns it directly.
                if (!_iWire_01.IsGood)  
                {
                    HartError result = ReadSensorTypeAndWires(1);
                    ManagerPropertyHartError("Wires01", result, false); 
                }
                return _iWire_01.Value;
            }
            set
            {
                // For millivolt and thermocouple inputs, a wire count above 2 is dropped: nothing
                // is sent and no error is reported. Example: with type 137 (Thermocouple), setting
                // 3 does nothing, while setting 2 writes type 137 with 2 wires. SensorClassType01
                // reads only the cache, so an unread type counts as None and the write goes ahead.
                if (value > 2 && (SensorClassType01 == SensorClass.Millivolt || SensorClassType01 == SensorClass.Thermocouple)) { }
                else
                {
                    HartError result = WriteSensorTypeAndWires(1, _iSensor_Type_01.Value, value);
                    ManagerPropertyHartError("Wires01", result, true);
                }
            }
        }
        public override byte Wires02
        {
            get
            {
                if (!_iWire_02.IsGood)
                {
                    HartError result = ReadSensorTypeAndWires(2);
                    ManagerPropertyHartError("Wires02", result, false);
                }
                return _iWire_02.Value;
            }
            set
            {
                // Sends command 134 for input 2, pairing the cached type with the new wire count.
                HartError result = WriteSensorTypeAndWires(2, _iSensor_Type_02.Value , value);
                ManagerPropertyHartError("Wires02", result, true);
            }
        }
        public override float SensorLowerLimit01
        {
            get
            {
                // Always sends command 54 for input 1. The same reply also refreshes the unit,
                // upper limit, minimum span and damping for that input.
                HartError result = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", result, false);
                return _iSensor_Lower_Limit_01.Value;
            }
        }
        public override float SensorLowerLimit02
        {
            get
            {
                HartError result = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", result, false);
                return _iSensor_Lower_Limit_02.Value;
            }
        }
        public override float SensorUpperLimit01
        {
            get
            {
                // Reuses the value cached by any earlier command 54 reply and asks again only
                // while it is not Good, for instance after an unanswered read left it Pending.
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError result = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", result, false);
                }
                return _iSensor_Upper_Limit_01.Value;
            }
        }
        public override float SensorUpperLimit02
        {
            get
            {
                if (!_iSensor_Upper_Limit_02.IsGood)
                {
                    HartError result = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", result, false);
                }
                return _iSensor_Upper_Limit_02.Value;
            }
        }
        public override float SensorMinSpan01
        {
            get
            {
                if (!_iSensor_Min_Span_01.IsGood)
                {
                    HartError result = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorMinSpan01", result, false);
                }
                return _iSensor_Min_Span_01.Value;
            }
        }
        public override float SensorMinSpan02
        {
            get
            {
                if (!_iSensor_Min_Span_02.IsGood)
                {
                    HartError result = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorMinSpan02", result, false);
                }
                return _iSensor_Min_Span_02.Value;
            }
        }
        public override float SensorDamping01
        {
            get
            {
                // Cached in the same way as the upper limit and minimum span.
                if (!_iSensor_Damping_01.IsGood)
                {
                    HartError result = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorDamping01", result, false);
                }
                return _iSensor_Damping_01.Value;
            }
            set
            {
                // The setter sends command 55, and its parser stores the damping value echoed in
                // the reply.
                HartError result = WriteSensorDamping(1, value);
                ManagerPropertyHartError("SensorDamping01", result, true);
            }
        }
        public override float SensorDamping02
        {
            get
            {
                if (!_iSensor_Damping_02.IsGood)
                {
                    HartError result = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorDamping02", result, false);
                }
                return _iSensor_Damping_02.Value;
            }
            set
            {
                HartError result = WriteSensorDamping(2, value);
                ManagerPropertyHartError("SensorDamping02", result, true);
            }
        }
        public override float Sensor2WireOffset01
        {
            get
            {
                // The getter sends command 170, refreshing both offsets at once. The setter sends
                // command 171 for input 1 or 172 for input 2.
                HartError result = ReadSensor2WireOffset();
                ManagerPropertyHartError("Sensor2WireOffset01", result, false);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError result = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", result, true);
            }
        }
        public override float Sensor2WireOffset02
        {
            get
            {
                HartError result = ReadSensor2WireOffset();
                ManagerPropertyHartError("Sensor2WireOffset02", result, false);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError result = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", result, true);
            }
        }
        public override bool IsSensor2WireOffsetEnabled01
        {
            get {
                // True for a PRT or resistance input cached with 2 wires. Any other class or wire
                // count, or a type/wiring pair not yet read Good, gives false. Example: type 12
                // with 2 wires is true, while type 12 with 3 wires is false. Uses only cached
                // values.
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                {
                    return (SensorClassType01 == SensorClass.PRT || SensorClassType01 == SensorClass.Resistance) && iWire_01.Value == 2;
                }
                return false;
            }
        }
        public override bool IsSensor2WireOffsetEnabled02
        {
            get {
                if (iSensor_Type_02.Status == HValueStatus.Good && iWire_02.Status == HValueStatus.Good)
                {
                    return (SensorClassType02 == SensorClass.PRT || SensorClassType02 == SensorClass.Resistance) && iWire_02.Value == 2;
                }
                return false;
            } 
        }

        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // True only for a thermocouple input with a cached wire count of 2. Like the
                // offset flag, it sends nothing and stays false until both type and wiring are
                // Good.
                if (iSensor_Type_01.Status == HValueStatus.Good && iWire_01.Status == HValueStatus.Good)
                {
                    return SensorClassType01 == SensorClass.Thermocouple && iWire_01.Value == 2;
                }
                return false;
            } 
        }
        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                if (iSensor_Type_02.Status == HValueStatus.Good && iWire_02.Status == HValueStatus.Good)
                {
                    return SensorClassType02 == SensorClass.Thermocouple && iWire_02.Value == 2;
                }
                return false;
            } 
        }

        public override byte CJCType01
        {
            get
            {
                // Always sends command 132, which refreshes type, unit and fixed value together.
                // The setter sends command 135.
                HartError result = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", result, false);
                return _iCJC_Type_01.Value;
            }
            set {
                HartError result = WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", result, true);
            }
        }
        public override float CJCFixedValue01
        {
            get
            {
                // Sends command 132 only while the fixed value is not Good.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError result = ReadCJCInfo();
                    ManagerPropertyHartError("CJCFixedValue01", result, false);
                }
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                // Sends command 136 with the currently cached CJC unit. To change the unit on the
                // device, set CJCUnit01 first and then set this value.
                HartError result = WriteCJCValue(_iCJC_Unit_01.Value,value);
                ManagerPropertyHartError("CJCFixedValue01", result, true);
            }
        }
        public override byte CJCUnit01
        {
            get
            {
                // The check looks at the fixed value's status; command 132 refreshes the unit and
                // the value together.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError result = ReadCJCInfo();
                    ManagerPropertyHartError("CJCUnit01", result, false);
                }
                return _iCJC_Unit_01.Value;
            }
            set
            {
                // Only changes the local cache and marks it Good. Nothing reaches the device until
                // CJCFixedValue01 is set, which writes this unit along with the value.
                _iCJC_Unit_01.Value = value;
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
        }
        public override float SensorUpperTrimPoint01
        {
            set
            {
                // Trim points are write-only. Trim type 2 marks the upper point and 1 the lower
                // point in the command 82 request.
                HartError result = WriteSensorTrimPoint(1, 2,value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", result, true);
            }
        }
        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError result = WriteSensorTrimPoint(2, 2, value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", result, true);
            }
        }
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError result = WriteSensorTrimPoint(1, 1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint01", result, true);
            }
        }
        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError result = WriteSensorTrimPoint(2, 1, value);
                ManagerPropertyHartError("SensorLowerTrimPoint02", result, true);
            }
        }
        public override byte SensorTrimRestore01
        {
            set
            {
                // Any assigned value triggers command 83 for the input; the value itself is
                // ignored.
                HartError result = ResetSensorTrim(1);
                ManagerPropertyHartError("SensorTrimRestore01", result, true);
            }
        }
        public override byte SensorTrimRestore02
        {
            set
            {
                HartError result = ResetSensorTrim(2);
                ManagerPropertyHartError("SensorTrimRestore02", result, true);
            }
        }
        public override float SensorTrimLowerMinLimit01
        {
            get {
                // Each trim limit getter sends command 81 for its input, which refreshes all five
                // limits and the trim unit, then returns one of them.
                HartError result = ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimLowerMinLimit01", result, false); 
                return _iSensor_Trim_Lower_Min_Limit_01.Value; 
            }
        }
        public override float SensorTrimLowerMinLimit02
        {
            get
            {
                HartError result = ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimLowerMinLimit02", result, false);
                return _iSensor_Trim_Lower_Min_Limit_02.Value;
            }
        }
        public override float SensorTrimLowerMaxLimit01
        {
            get
            {
                HartError result = ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimLowerMaxLimit01", result, false);
                return _iSensor_Trim_Lower_Max_Limit_01.Value;
            }
        }
        public override float SensorTrimLowerMaxLimit02
        {
            get
            {
                HartError result = ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimLowerMaxLimit02", result, false);
                return _iSensor_Trim_Lower_Max_Limit_02.Value;
            }
        }
        public override float SensorTrimUpperMinLimit01
        {
            get
            {
                HartError result = ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimUpperMinLimit01", result, false);
                return _iSensor_Trim_Upper_Min_Limit_01.Value;
            }
        }
        public override float SensorTrimUpperMinLimit02
        {
            get
            {
                HartError result = ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimUpperMinLimit02", result, false);
                return _iSensor_Trim_Upper_Min_Limit_02.Value;
            }
        }
        public override float SensorTrimUpperMaxLimit01 
        {
            get
            {
                HartError result = ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimUpperMaxLimit01", result, false);
                return _iSensor_Trim_Upper_Max_Limit_01.Value;
            }
        }
        public override float SensorTrimUpperMaxLimit02
        {
            get
            {
                HartError result = ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimUpperMaxLimit02", result, false);
                return _iSensor_Trim_Upper_Max_Limit_02.Value;
            }
        }
        public override float SensorTrimMinSpan01
        {
            get
            {
                HartError result = ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimMinSpan01", result, false);
                return _iSensor_Trim_Min_Span_01.Value;
            }
        }
        public override float SensorTrimMinSpan02
        {
            get
            {
                HartError result = ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimMinSpan02", result, false);
                return _iSensor_Trim_Min_Span_02.Value;
            }
        }
        public byte SensorTrimUnit01
        {
            get
            {
                // Same as the other trim getters, but returns the trim unit taken from byte 2 of
                // the reply.
                HartError result = ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimUnit01", result, false);
                return _iSensor_Trim_Unit_01.Value;
            }
        }
        public HValueStatus<byte> iSensor_Trim_Unit_01
        {
            get
            {
                return _iSensor_Trim_Unit_01;
            }
            protected set
            {
                _iSensor_Trim_Unit_01 = value;
            }
        }
        public byte SensorTrimUnit02
        {
            get
            {
                HartError result = ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimUnit02", result, false);
                return _iSensor_Trim_Unit_02.Value;
            }
        }
        public HValueStatus<byte> iSensor_Trim_Unit_02
        {
            get
            {
                return _iSensor_Trim_Unit_02;
            }
            protected set
            {
                _iSensor_Trim_Unit_02 = value;
            }
        }
        #endregion

        #region Read/Write Action
        private HartError ReadDeviceOptions() {
            // Sends command 128 only while the options are not Good, and marks them Pending first.
            // A failed or empty reply therefore causes another attempt on the next read.
            if(iDeviceOptions.Status!= HValueStatus.Good)
            {
                _iDeviceOptions.Status = HValueStatus.Pending;
                return SendCommand(128, new byte[0]);
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Marks value, unit and status of both inputs Pending before command 9, so a missed reply
        /// leaves them non-Good. Reading DeviceOptions here may itself send command 128 first.
        /// </summary>
        private HartError ReadSensorValueAndStatus()
        {
            _iSensor_Value_01.Status = HValueStatus.Pending;
            _iSensor_Unit_01.Status = HValueStatus.Pending;
            _iSensor_Status_01.Status = HValueStatus.Pending;

            _iSensor_Value_02.Status = HValueStatus.Pending;
            _iSensor_Unit_02.Status = HValueStatus.Pending;
            _iSensor_Status_02.Status = HValueStatus.Pending;

            // With options equal to 1 the request lists slots 0 and 3, one per input: 0, 3, 0, 0,
            // 0, 0, 0, 0. Otherwise all eight request bytes are 0.
            if (DeviceOptions==1)
            {
                return SendCommand(9, new byte[8] { 0, 3, 0, 0, 0, 0, 0, 0 });
            }
            else
            {
                return SendCommand(9, new byte[8]);
            }
        }
        /// <summary>
        /// Maps the sensor number to the device selector: 1 gives 0 and 2 gives 3. Anything else
        /// gives 250 and marks nothing Pending. Example: WriteSensorUnit(2, 33) sends command 53
        /// with bytes 3, 33.
        /// </summary>
        private HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            byte sM = 0;
            if (sensorNo == 1)
            {
                sM = 0;
                _iSensor_Unit_01.Status = HValueStatus.Pending;
            }
            else if (sensorNo == 2)
            {
                sM = 3;
                _iSensor_Unit_02.Status = HValueStatus.Pending;
            }
            else sM = 250;

            List<byte> bytes = new List<byte>();
            bytes.Add(sM);
            bytes.Add(unit);
            return SendCommand(53, bytes.ToArray());
        }
        /// <summary>
        /// Marks the input's type and wiring Pending, then sends command 131 with the single
        /// selector byte. An unknown number sends selector 250.
        /// </summary>
        private HartError ReadSensorTypeAndWires(int sensorNo) {
            byte sM = 0;
            if (sensorNo == 1)
            {
                sM = 0;
                _iSensor_Type_01.Status = HValueStatus.Pending;
                _iWire_01.Status = HValueStatus.Pending;
            }
            else if (sensorNo == 2)
            {
                sM = 3;
                _iSensor_Type_02.Status = HValueStatus.Pending;
                _iWire_02.Status = HValueStatus.Pending;
            }
            else sM = 250;
            return SendCommand(131, new byte[] { sM });
        }
        /// <summary>
        /// The request is selector, type code, wire count. Example: WriteSensorTypeAndWires(1, 137,
        /// 2) sends 0, 137, 2 as command 134.
        /// </summary>
        private HartError WriteSensorTypeAndWires(int sensorNo, byte type, byte wire)
        {
            byte sM = 0;
            if (sensorNo == 1)
            {
                sM = 0;
                _iSensor_Type_01.Status = HValueStatus.Pending;
                _iWire_01.Status = HValueStatus.Pending;
            }
            else if (sensorNo == 2)
            {
                sM = 3;
                _iSensor_Type_02.Status = HValueStatus.Pending;
                _iWire_02.Status = HValueStatus.Pending;
            }
            else sM = 250;

            HartError result = SendCommand(134, new byte[] { sM, type, wire });
            
            // Blocks the calling thread for six seconds after every type/wiring write, whatever
            // the result, before returning the error to the property setter.
            System.Threading.Thread.Sleep(6000);
            return result;
        }
        /// <summary>
        /// Marks every command 54 field of the input Pending and sends selector 0 or 3. An unknown
        /// sensor number sends nothing and reports NoError.
        /// </summary>
        private HartError ReadSensorInfo(int sensorNo)
        {
            if (sensorNo == 1)
            {
                _iSensor_Unit_01.Status = HValueStatus.Pending;
                _iSensor_SN_01.Status = HValueStatus.Pending;
                _iSensor_Lower_Limit_01.Status = HValueStatus.Pending;
                _iSensor_Upper_Limit_01.Status = HValueStatus.Pending;
                _iSensor_Min_Span_01.Status = HValueStatus.Pending;
                _iSensor_Damping_01.Status = HValueStatus.Pending;
                return SendCommand(54, new byte[] { 0 });
            }
            else if (sensorNo == 2)
            {
                _iSensor_Unit_02.Status = HValueStatus.Pending;
                _iSensor_SN_02.Status = HValueStatus.Pending;
                _iSensor_Lower_Limit_02.Status = HValueStatus.Pending;
                _iSensor_Upper_Limit_02.Status = HValueStatus.Pending;
                _iSensor_Min_Span_02.Status = HValueStatus.Pending;
                _iSensor_Damping_02.Status = HValueStatus.Pending;
                return SendCommand(54, new byte[] { 3 });
            }
            else return HartError.NoError;

        }
        /// <summary>
        /// The request is the selector byte followed by the damping float. The damping field is not
        /// marked Pending here, so the cached value keeps its status until the reply overwrites it.
        /// </summary>
        private HartError WriteSensorDamping(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] damping = BitConverter.GetBytes(value);
                // BitConverter.GetBytes uses machine byte order; reversing it puts the most
                // significant byte first on a little-endian machine.
                Array.Reverse(damping);
                List<byte> bytes = new List<byte>();
                bytes.Add(0);
                bytes.AddRange(damping);
                return SendCommand(55, bytes.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] damping = BitConverter.GetBytes(value);
                Array.Reverse(damping);
                List<byte> bytes = new List<byte>();
                bytes.Add(3);
                bytes.AddRange(damping);
                return SendCommand(55, bytes.ToArray());
            }
            else return HartError.NoError;
        }

        /// <summary>
        /// Marks both offsets Pending and sends command 170 with no data, since one reply carries
        /// both.
        /// </summary>
        private HartError ReadSensor2WireOffset() {
            _iSensor_2Wire_Offset_01.Status = HValueStatus.Pending;
            _iSensor_2Wire_Offset_02.Status = HValueStatus.Pending;
            return SendCommand(170, new byte[0]);
        }
        /// <summary>
        /// The offset float, byte-reversed like the damping value, is the whole request; the
        /// command number, 171 or 172, selects the input. Unknown numbers send nothing and return
        /// NoError.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            byte[] offset;
            if (sensorNo == 1)
            {
                offset = BitConverter.GetBytes(value);
                Array.Reverse(offset);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Pending;
                return SendCommand(171, offset);
            }
            else if (sensorNo == 2)
            {
                offset = BitConverter.GetBytes(value);
                Array.Reverse(offset);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Pending;
                return SendCommand(172, offset);
            }
            else return HartError.NoError;
        }

        /// <summary>
        /// The request is a single 0 byte; the reply refreshes type, fixed value and unit together.
        /// </summary>
        private HartError ReadCJCInfo()
        {
            _iCJC_Type_01.Status = HValueStatus.Pending;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Pending;
            _iCJC_Unit_01.Status = HValueStatus.Pending;
            return SendCommand(132, new byte[] { 0 });
        }
        /// <summary>
        /// The request is 0 followed by the type code. For example, 0, 3 selects the type that
        /// supportCJCTypes names Extern.
        /// </summary>
        private HartError WriteCJCType(byte value) {
            _iCJC_Type_01.Status = HValueStatus.Pending;
            return SendCommand(135, new byte[] { 0, value });
        }
        /// <summary>
        /// The request is 0, the unit, then the four reversed float bytes: six bytes in all.
        /// </summary>
        private HartError WriteCJCValue(byte unit,float value)
        {
            _iCJC_Unit_01.Status = HValueStatus.Pending;
            _iCJC_Fixed_Value_01.Status = HValueStatus.Pending;

            byte[] cjc = BitConverter.GetBytes(value);
            Array.Reverse(cjc);
            List<byte> bytes = new List<byte>();
            bytes.Add(0);
            bytes.Add(unit);
            bytes.AddRange(cjc);
            return SendCommand(136, bytes.ToArray());
        }

        /// <summary>
        /// Builds the command 82 request: selector, trim type (1 lower, 2 upper), the input's
        /// current unit and the reversed float. Example: input 1, upper point 100 with unit 32
        /// sends 0, 2, 32 and the four float bytes.
        /// </summary>
        private HartError WriteSensorTrimPoint(int sensorNo, int trimType,float value)
        {
            HartError result = HartError.NoError;
            if (sensorNo == 1)
            {
                List<byte> bytes = new List<byte>();
                bytes.Add(0);
                bytes.Add((byte)trimType);
                // Reading SensorUnit01 sends command 9 before the trim write, and command 128 too
                // if the options are still unread.
                bytes.Add(SensorUnit01);

                byte[] values = BitConverter.GetBytes(value);
                Array.Reverse(values);
                bytes.AddRange(values);

                result = SendCommand(82, bytes.ToArray());
                return result;
            }
            else if (sensorNo == 2)
            {
                List<byte> bytes = new List<byte>();
                bytes.Add(3);
                bytes.Add((byte)trimType);
                bytes.Add(SensorUnit02);
                byte[] values = BitConverter.GetBytes(value);
                Array.Reverse(values);
                bytes.AddRange(values);
                result = SendCommand(82, bytes.ToArray());
                return result;
            }
            else return result;
        }
        /// <summary>
        /// Sends command 83 with the input's selector; unknown numbers send nothing and return
        /// NoError.
        /// </summary>
        private HartError ResetSensorTrim(int sensorNo)
        {
            HartError result = HartError.NoError;
            if (sensorNo == 1)
            {
                return SendCommand(83, new byte[] { 0 });
            }
            else if (sensorNo == 2)
            {
                return SendCommand(83, new byte[] { 3 });
            }
            else return result;
        }
        /// <summary>
        /// Sends command 81 without marking the trim fields Pending, so a failed read leaves their
        /// earlier values and statuses in place.
        /// </summary>
        private HartError ReadSensorTrimInfo(int sensorNo)
        {
            HartError result = HartError.NoError;
            if (sensorNo == 1)
            {
                return SendCommand(81, new byte[] { 0 });
            }
            else if (sensorNo == 2)
            {
                return SendCommand(81, new byte[] { 3 });
            }
            else return result;
        }


        #endregion

        #region Private Function
        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Codes absent from supportSensors return None before any other check. Example: 200
            // gives None even though it lies in no range below.
            if (!supportSensors.ContainsKey(sensorType)) return SensorClass.None;

            if (sensorType == 1) return SensorClass.Resistance;
            if (sensorType == 129) return SensorClass.Millivolt;
            // The range 131–143 plus the user table 240 covers every thermocouple code in
            // supportSensors. Example: 137 gives Thermocouple.
            if ((sensorType >= 131 && sensorType <= 143) ||
                sensorType == 240)
            {
                return SensorClass.Thermocouple;
            }

            // The RTD codes give PRT; example: 91 gives PRT, while 251 (No Connection) ends as
            // None.
            if (sensorType == 12 || sensorType == 13 || sensorType == 14 ||
                sensorType == 15 || sensorType == 22 || sensorType == 73 ||
                sensorType == 91 || sensorType == 3)
            {
                return SensorClass.PRT;
            }
            if (sensorType == 251) return SensorClass.None;
            return SensorClass.None;
        }
        #endregion

        #region Override Method

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Codes outside supportSensors fall back to the base class name.
            if (supportSensors.ContainsKey(value)) return supportSensors[value];
            return base.GetSensorName(sensorNo, value);
        }
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // Input 1 always gets the full table. Any sensor number other than 1 or 2 gets an
            // empty dictionary.
            if (sensorNo == 1)
            {
                return supportSensors;
            }
            else if (sensorNo == 2)
            {
                // Input 2 is limited to No Connection (251) while input 1 is cached as 4-wire with
                // a real sensor, e.g. wire 4 and type 12; otherwise it gets the full table. The
                // full table is returned by reference, so a caller's edits change this device's
                // later lookups.
                if (_iWire_01.Value == 4 && _iSensor_Type_01.Value != 251)
                {
                    Dictionary<byte, string> nc = new Dictionary<byte, string>();
                    nc.Add(251, "No Connection");
                    return nc;
                }
                else
                {
                    return supportSensors;
                }
            }
            return new Dictionary<byte, string>();
        }
        public override string GetWiresName(byte value)
        {
            // Uses the input 1 wiring table for any input; unknown counts fall back to the base
            // class.
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            return base.GetWiresName(value);
        }
        public override Dictionary<byte, string> GetWiresNames()
        {
            // Returns the field itself, not a copy.
            return supportWires1;
        }

        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return supportWires2;
        }
        public override Dictionary<byte, string> Get2WireName()
        {
            // Builds a new one-entry dictionary on each call.
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            dic.Add(2, "2Wire");
            return dic;
        }
        public override string GetSensorStatusName(byte value)
        {
            // Unknown status values fall back to the base class name.
            if (supportStatus.ContainsKey(value))
            {
                return supportStatus[value];
            }

            return base.GetSensorStatusName(value);
        }
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            // Temperature unit codes 32 to 35 with their symbols; each call builds a new
            // dictionary.
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            dic.Add(32, "°C");
            dic.Add(33, "°F");
            dic.Add(34, "°R");
            dic.Add(35, "K");
            return dic;
        }
        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            // Same codes and symbols as the RTD list.
            Dictionary<byte, string> dic = new Dictionary<byte, string>();
            dic.Add(32, "°C");
            dic.Add(33, "°F");
            dic.Add(34, "°R");
            dic.Add(35, "K");
            return dic;
        }
        public override string GetCJCTypeName(int sensorNo,byte value)
        {
            // Codes outside supportCJCTypes fall back to the base class.
            if (supportCJCTypes.ContainsKey(value))
            {
                return supportCJCTypes[value];
            }
            return base.GetCJCTypeName(1,value);
        }
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // Returns the same table for every sensor number.
            return supportCJCTypes;
        }

        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor sensor = null;
            byte? type = null;
            // Reads the type through SensorType01 or SensorType02, which sends command 131. Any
            // other string leaves type null, and the method then returns null.
            if (sensorType == "SensorType01")
            {
                type = SensorType01;
            }
            else if (sensorType == "SensorType02")
            {
                type = SensorType02;
            }

            if (type.HasValue)
            {
                // Maps the type code to a formula object from SelreFen.Formulae.Temperature. Codes
                // without a case, such as 91, 133, 240, 1, 129 or 251, leave the sensor null.
                switch (type.Value)
                {
                    case 12: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385; break;
                    case 13: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt200_385; break;
                    case 14: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt500_385; break;
                    case 15: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt1000_385; break;
                    case 22: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_3916; break;
                    case 73: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Ni120_672; break;
                    case 131: sensor = SelreFen.Formulae.Temperature.TCS.TC.B; break;
                    case 134: sensor = SelreFen.Formulae.Temperature.TCS.TC.E; break;
                    case 136: sensor = SelreFen.Formulae.Temperature.TCS.TC.J; break;
                    case 137: sensor = SelreFen.Formulae.Temperature.TCS.TC.K; break;
                    case 138: sensor = SelreFen.Formulae.Temperature.TCS.TC.N; break;
                    case 139: sensor = SelreFen.Formulae.Temperature.TCS.TC.R; break;
                    case 140: sensor = SelreFen.Formulae.Temperature.TCS.TC.S; break;
                    case 141: sensor = SelreFen.Formulae.Temperature.TCS.TC.T; break;
                    case 132: sensor = SelreFen.Formulae.Temperature.TCS.TC.C; break;
                    case 142: sensor = SelreFen.Formulae.Temperature.TCS.TC.L; break;
                    case 143: sensor = SelreFen.Formulae.Temperature.TCS.TC.U; break;
                }
            }

            // Null is stored here too, replacing any earlier transfer sensor.
            TransferSensor = sensor;
            return sensor;
        }

        public override List<string> GetOnceParams()
        {
            // Returns the list field itself.
            return onceParams;
        }

        /// <summary>
        /// Collects trim limits for one input. Each value comes from its cached field when Good and
        /// otherwise from the matching trim property, which sends command 81. Returns true with a
        /// five-string array ordered LRV, URV, USL, LSL, span only when LRV and LSL are numbers.
        /// Any exception gives false and a null array.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo,out string[] trimInfo, out float lrv, out float urv) {
            // The base call supplies lrv and urv, which this method leaves as the base set them;
            // trimInfo is cleared right after.
            base.GetTrimInfo(sensorNo,out trimInfo,out lrv,out urv);
            bool hasGeted = false;
            trimInfo = null;
            HartError result = HartError.NoError;
            float LSL = float.NaN;
            float USL = float.NaN;
            float LRV = float.NaN;
            float URV = float.NaN;
            float trimSpan = float.NaN;
            byte trimUnit = 0;
            byte displayUnit = 0;

            try
            {
                if (sensorNo == 1)
                {
                    // This value is always fetched through its property, so every call sends at
                    // least one command 81. A successful reply makes the other trim fields Good,
                    // so the following checks take them from the cache.
                    USL = SensorTrimUpperMinLimit01;
                    if (_iSensor_Trim_Upper_Max_Limit_01.IsGood)
                        LSL = _iSensor_Trim_Upper_Max_Limit_01.Value;
                    else
                        LSL = SensorTrimUpperMaxLimit01;
                    if (_iSensor_Trim_Lower_Min_Limit_01.IsGood)
                        LRV = _iSensor_Trim_Lower_Min_Limit_01.Value;
                    else
                        LRV = SensorTrimLowerMinLimit01;
                    if (_iSensor_Trim_Lower_Max_Limit_01.IsGood)
                        URV = _iSensor_Trim_Lower_Max_Limit_01.Value;
                    else
                        URV = SensorTrimLowerMaxLimit01;

                    if (_iSensor_Trim_Min_Span_01.IsGood)
                        trimSpan = _iSensor_Trim_Min_Span_01.Value;
                    else
                        trimSpan = SensorTrimMinSpan01;
                    // When the trim unit is not yet Good, SensorTrimUnit01 sends command 81 for
                    // input 1.
                    if (_iSensor_Trim_Unit_01.IsGood)
                        trimUnit = _iSensor_Trim_Unit_01.Value;
                    else
                        trimUnit = SensorTrimUnit01;
                    if (_iSensor_Trim_Unit_01.IsGood)
                        displayUnit = _iSensor_Trim_Unit_01.Value;
                    else 
                        displayUnit = SensorUnit01;
                }
                else if (sensorNo == 2)
                {
                    // Same sequence for input 2, using selector 3 through the _02 properties.
                    USL = SensorTrimUpperMinLimit02;
                    if (_iSensor_Trim_Upper_Max_Limit_02.IsGood)
                        LSL = _iSensor_Trim_Upper_Max_Limit_02.Value;
                    else
                        LSL = SensorTrimUpperMaxLimit02;
                    if (_iSensor_Trim_Lower_Min_Limit_02.IsGood)
                        LRV = _iSensor_Trim_Lower_Min_Limit_02.Value;
                    else
                        LRV = SensorTrimLowerMinLimit02;
                    if (_iSensor_Trim_Lower_Max_Limit_02.IsGood)
                        URV = _iSensor_Trim_Lower_Max_Limit_02.Value;
                    else
                        URV = SensorTrimLowerMaxLimit02;

                    if (_iSensor_Trim_Min_Span_02.IsGood)
                        trimSpan = _iSensor_Trim_Min_Span_02.Value;
                    else
                        trimSpan = SensorTrimMinSpan02;
                    if (_iSensor_Trim_Unit_02.IsGood)
                        trimUnit = _iSensor_Trim_Unit_02.Value;
                    else
                        trimUnit = SensorTrimUnit02;
                    if (_iSensor_Trim_Unit_02.IsGood)
                        displayUnit = _iSensor_Trim_Unit_02.Value;
                    else
                        displayUnit = SensorUnit02;
                }
                if (displayUnit != trimUnit) {
                }
                // With a sensor number other than 1 or 2, every value stays NaN and the method
                // returns false. float.ToString uses the current culture, so the decimal separator
                // in the strings depends on it.
                if (!float.IsNaN(LRV) && !float.IsNaN(LSL))
                {
                    hasGeted = true;
                    trimInfo = new string[] { 
                        LRV.ToString(), URV.ToString(),USL.ToString(),LSL.ToString(),
                        trimSpan.ToString() };
                }
            }
            catch (Exception)
            {
                hasGeted = false;
                trimInfo = null;
            }
            return hasGeted;
        } 

        #endregion
    }
}
