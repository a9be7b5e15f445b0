/*
 * Drives a two-sensor HART temperature transmitter by turning the base device's sensor, wiring,
 * damping, cold-junction and trim properties into numbered HART commands. Each property getter
 * calls a Read helper, which marks the affected HValueStatus fields as Sending and calls
 * SendCommand. The reply then reaches the CommandNN_ParseData handler registered for that command
 * number, which copies bytes out of the frame and marks the fields Good, and the getter returns
 * the cached value. Sensor 1 is always addressed with selector byte 0x00 and sensor 2 with 0x03.
 * The device-options byte is read once through command 128 and decides the command 9 request, so
 * command 128 goes out first. Dictionaries at the top supply display names and choice lists to the
 * UI-facing overrides at the end.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using System.Threading;
using SelreFen.Formulae.Temperature;
using SelreFen.Formulae.Temperature.RTDS;
using SelreFen.Formulae.Temperature.TCS;

#endregion

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Overrides the sensor, cold-junction and trim members of HartTemperatureTransmitterDevice.
    /// Most sensor-2 members mirror their sensor-1 counterparts, with the selector 0x03 in place of
    /// 0x00.
    /// </summary>
    public class VDD_0037_375F : VALDENOR.FieldBus.HART.Device.HartTemperatureTransmitterDevice
    {
        #region Definition

        /// <summary>
        /// Holds the byte taken from index 1 of the command 128 reply. ReadDeviceOptions sends
        /// command 128 only while this status is not Good, so once a reply has been parsed the
        /// value is served from cache for the life of the object.
        /// </summary>
        protected HValueStatus<byte> _iDeviceOptions = new HValueStatus<byte>(0);
        /// <summary>
        /// Trim units taken from index 2 of the command 81 reply: _01 for a reply whose selector
        /// byte is 0, _02 for selector 3. They are exposed through SensorTrimUnit01/02 and the
        /// iSensor_Trim_Unit_0x properties.
        /// </summary>
        protected HValueStatus<byte> _iSensor_Trim_Unit_01 = new HValueStatus<byte>(0);
        protected HValueStatus<byte> _iSensor_Trim_Unit_02 = new HValueStatus<byte>(0);

        /// <summary>
        /// Maps sensor type codes to display names. It is also the membership test at the start of
        /// GetSensorClass, so a code absent here is classed UnKnown even if it lies inside one of
        /// that method's ranges. GetSensorName and GetSensorNames return entries from this table,
        /// and GetSensorNames hands back the field itself, not a copy.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>(24) { 
            { 0x0C, "Pt100 IEC 751" },
            { 0x0D, "Pt200 IEC 751" },
            { 0x0E, "Pt500 IEC 751" },
            { 0x0F, "Pt1000 IEC 751" },
            { 0x16, " Pt100 JIS C1604-81" },
            { 0x49, " Ni120 DIN 43760" },
            { 0x5B, " Cu10 SAMA RC21-4" },
            { 0x83, " T/C Type B IEC 584" },
            { 0x86, " T/C Type E IEC 584" },
            { 0x88, " T/C Type J IEC 584" },
            { 0x89, " T/C Type K IEC 584" },
            { 0x8A, " T/C Type N IEC 584" },
            { 0x8B, " T/C Type R IEC 584" },
            { 0x8C, " T/C Type S IEC 584" },
            { 0x8D, " T/C Type T IEC 584" },
            { 0x85, "T/C Type W3" },
            { 0x84, " T/C Type C(W5)" },
            { 0x8E, " T/C Type L DIN 43710" },
            { 0x8F, " T/C Type U DIN 43710" },
            { 0xF0, " TC User table" },

            { 0x01, "Ohms" },
            { 0x81, "Millivolts" },
            { 0xFB, " No Connection" },
        };

        /// <summary>
        /// Wire-count choices for sensor 1 (2, 3 or 4 wires). GetWiresName also looks up names here
        /// for either sensor.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>() { 
            { 0x02, "2Wire" },
            { 0x03, "3Wire" },
            { 0x04, "4Wire" },
        };

        /// <summary>
        /// Wire-count choices for sensor 2, returned by GetSensor02WiresNames. It stops at 3 wires.
        /// </summary>
        private Dictionary<byte, string> supportWires2 = new Dictionary<byte, string>() { 
            { 0x02, "2Wire" },
            { 0x03, "3Wire" },
        };
        
        /// <summary>
        /// Status names for codes 0 to 3. GetSensorStatusName falls back to the base class for any
        /// other code.
        /// </summary>
        private Dictionary<byte, string> supportStatus = new Dictionary<byte, string>(){
            {(byte)0x00,"Bad"},
            {(byte)0x01,"Poor Accuracy"},
            {(byte)0x02,"Manuel/Fixed"},
            {(byte)0x03,"Good"},
        };

        /// <summary>
        /// Cold-junction type names for codes 0x01 and 0x03, used for every sensor number by
        /// GetCJCTypeName and GetCJCTypeNames.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes = new Dictionary<byte, string>(){
            {(byte)0x01,"Internal"},
            {(byte)0x03,"Extern"},
        };

        /// <summary>
        /// Parameter names handed out by GetOnceParams. The list instance itself is returned, so
        /// changes made by a caller show up on later calls.
        /// </summary>
        private List<string> onceParams = new List<string>() { "DeviceOptions" };

        #endregion
        
        #region Constructor

        /// <summary>
        /// Each key here is a command number that this class passes to SendCommand in the Method
        /// region, which pairs every request with the handler that stores its reply. A later
        /// assignment to the same key would replace the handler. Commands 82 and 83 are registered
        /// even though their handlers store nothing.
        /// </summary>
        public VDD_0037_375F(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            this.TemperatureSensorsCommandParsers[128] = Command128_ParseData;
            this.TemperatureSensorsCommandParsers[9] = Command9_ParseData;
            this.TemperatureSensorsCommandParsers[53] = Command53_ParseData;
            this.TemperatureSensorsCommandParsers[131] = Command131_ParseData;
            this.TemperatureSensorsCommandParsers[134] = Command134_ParseData;
            this.TemperatureSensorsCommandParsers[54] = Command54_ParseData;
            this.TemperatureSensorsCommandParsers[55] = Command55_ParseData;
            this.TemperatureSensorsCommandParsers[170] = Command170_ParseData;
            this.TemperatureSensorsCommandParsers[171] = Command171_ParseData;
            this.TemperatureSensorsCommandParsers[172] = Command172_ParseData;
            this.TemperatureSensorsCommandParsers[132] = Command132_ParseData;
            this.TemperatureSensorsCommandParsers[135] = Command135_ParseData;
            this.TemperatureSensorsCommandParsers[136] = Command136_ParseData;
            this.TemperatureSensorsCommandParsers[82] = Command82_ParseData;
            this.TemperatureSensorsCommandParsers[83] = Command83_ParseData;
            this.TemperatureSensorsCommandParsers[81] = Command81_ParseData;
        }

        #endregion

        #region Command Parser

        /// <summary>
        /// Reads only byte 1 of the reply; byte 0 is skipped. An empty reply leaves the field
        /// untouched and still returns NoError. Because ReadDeviceOptions set the status to Sending
        /// before sending, the status then stays not Good and the next DeviceOptions read sends
        /// command 128 again.
        /// </summary>
        private HartError Command128_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 1;

                this._iDeviceOptions.Value = rcvFrame.Data[index];
                this._iDeviceOptions.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout read from offset 3. Sensor 1 unit is at byte 3, its float at 4..7 and its
        /// status byte at 8. Sensor 2 unit is at byte 11, its float at 12..15 and its status byte
        /// at 16. A non-empty reply therefore needs at least 17 data bytes, and both sensors are
        /// refreshed from one frame whichever property asked.
        /// </summary>
        private HartError Command9_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 3;

                this._iSensor_Unit_01.Value = rcvFrame.Data[index + 0];
                this._iSensor_Unit_01.Status = HValueStatus.Good;

                this._iSensor_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 1);
                this._iSensor_Value_01.Status = HValueStatus.Good;

                // Only the bits selected by mask 0xC0 of each status byte are kept, for both
                // sensors.
                this._iSensor_Status_01.Value = Hart.GetMaskByte(rcvFrame.Data[index + 5], 0xC0);
                this._iSensor_Status_01.Status = HValueStatus.Good;

                this._iSensor_Unit_02.Value = rcvFrame.Data[index + 8];
                this._iSensor_Unit_02.Status = HValueStatus.Good;

                this._iSensor_Value_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 9);
                this._iSensor_Value_02.Status = HValueStatus.Good;

                this._iSensor_Status_02.Value = Hart.GetMaskByte(rcvFrame.Data[index + 13], 0xC0);
                this._iSensor_Status_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The reply to WriteSensorUnit has the same layout as its request: selector at 0 and unit
        /// at 1. Selector 0 updates sensor 1 and selector 3 updates sensor 2. Any other selector,
        /// such as the 0xFA sent for an unknown sensor number, matches neither branch, so the unit
        /// fields keep the Sending status set before the write.
        /// </summary>
        private HartError Command53_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;
                byte sensorNo = rcvFrame.Data[index + 0];

                if (sensorNo == 0)  // 1st sensor
                {
                    this._iSensor_Unit_01.Value = rcvFrame.Data[1];
                    this._iSensor_Unit_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)  // 2nd sensor
                {
                    this._iSensor_Unit_02.Value = rcvFrame.Data[1];
                    this._iSensor_Unit_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout: selector at 0, sensor type at 1, wire count at 2. It fills the type and
        /// wire fields of the selected sensor. A selector other than 0 or 3 updates nothing.
        /// </summary>
        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;
                byte sensorNo = rcvFrame.Data[index + 0];

                if (sensorNo == 0)  // 1st sensor
                {
                    this._iSensor_Type_01.Value = rcvFrame.Data[index + 1];
                    this._iSensor_Type_01.Status = HValueStatus.Good;

                    this._iWire_01.Value = rcvFrame.Data[index + 2];
                    this._iWire_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)  // 2nd sensor
                {
                    this._iSensor_Type_02.Value = rcvFrame.Data[index + 1];
                    this._iSensor_Type_02.Status = HValueStatus.Good;

                    this._iWire_02.Value = rcvFrame.Data[index + 2];
                    this._iWire_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Uses the same layout as command 131. The reply to WriteSensorTypeAndWires therefore
        /// refreshes the cached type and wire count directly, with no extra read.
        /// </summary>
        private HartError Command134_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;
                byte sensorNo = rcvFrame.Data[index + 0];

                if (sensorNo == 0)  // 1st sensor
                {
                    this._iSensor_Type_01.Value = rcvFrame.Data[index + 1];
                    this._iSensor_Type_01.Status = HValueStatus.Good;

                    this._iWire_01.Value = rcvFrame.Data[index + 2];
                    this._iWire_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)  // 2nd sensor
                {
                    this._iSensor_Type_02.Value = rcvFrame.Data[index + 1];
                    this._iSensor_Type_02.Status = HValueStatus.Good;

                    this._iWire_02.Value = rcvFrame.Data[index + 2];
                    this._iWire_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout: selector at 0 and unit at 4, then floats for upper limit at 5..8, lower
        /// limit at 9..12, damping at 13..16 and minimum span at 17..20. Bytes 1..3 are not read.
        /// For example, a reply starting with 0x03 fills all five _02 fields from one frame of at
        /// least 21 bytes.
        /// </summary>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;
                byte sensorNo = rcvFrame.Data[index + 0];

                if (sensorNo == 0)  // 1st sensor
                {
                    this._iSensor_Unit_01.Value = rcvFrame.Data[index + 4];
                    this._iSensor_Unit_01.Status = HValueStatus.Good;

                    this._iSensor_Upper_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 5);
                    this._iSensor_Upper_Limit_01.Status = HValueStatus.Good;

                    this._iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 9);
                    this._iSensor_Lower_Limit_01.Status = HValueStatus.Good;

                    this._iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 13);
                    this._iSensor_Damping_01.Status = HValueStatus.Good;

                    this._iSensor_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 17);
                    this._iSensor_Min_Span_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)  // 2nd sensor
                {
                    this._iSensor_Unit_02.Value = rcvFrame.Data[index + 4];
                    this._iSensor_Unit_02.Status = HValueStatus.Good;

                    this._iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 5);
                    this._iSensor_Upper_Limit_02.Status = HValueStatus.Good;

                    this._iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 9);
                    this._iSensor_Lower_Limit_02.Status = HValueStatus.Good;

                    this._iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 13);
                    this._iSensor_Damping_02.Status = HValueStatus.Good;

                    this._iSensor_Min_Span_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 17);
                    this._iSensor_Min_Span_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout: selector at 0, damping float at 1..4. This matches the five-byte request
        /// built by WriteSensorDamping.
        /// </summary>
        private HartError Command55_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;
                byte sensorNo = rcvFrame.Data[index + 0];

                if (sensorNo == 0)  // 1st sensor
                {
                    this._iSensor_Damping_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 1);
                    this._iSensor_Damping_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)  // 2nd sensor
                {
                    this._iSensor_Damping_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 1);
                    this._iSensor_Damping_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Carries no selector. The offset for sensor 1 is the float at 0..3 and for sensor 2 the
        /// float at 4..7, so one 8-byte reply refreshes both.
        /// </summary>
        private HartError Command170_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;

                this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 0);
                this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;

                this._iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 4);
                this._iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Commands 171 and 172 each carry a single float at offset 0 with no selector, because the
        /// command number alone picks the sensor. This handler writes only sensor 1's offset and
        /// Command172_ParseData only sensor 2's.
        /// </summary>
        private HartError Command171_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;

                this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 0);
                this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        private HartError Command172_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;

                this._iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 0);
                this._iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout: type at 2, unit at 3, fixed value float at 4..7. Bytes 0 and 1 are not
        /// read. Only one set of cold-junction fields (_01) exists, so the request always uses
        /// selector 0x00.
        /// </summary>
        private HartError Command132_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;

                this._iCJC_Type_01.Value = rcvFrame.Data[index + 2];
                this._iCJC_Type_01.Status = HValueStatus.Good;

                this._iCJC_Unit_01.Value = rcvFrame.Data[index + 3];
                this._iCJC_Unit_01.Status = HValueStatus.Good;

                this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 4);
                this._iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The type sits at index 1, after the selector at 0. This matches the two-byte request
        /// {0x00, type} built by WriteCJCType.
        /// </summary>
        private HartError Command135_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;

                this._iCJC_Type_01.Value = rcvFrame.Data[index + 1];
                this._iCJC_Type_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Layout: unit at 1, fixed value float at 2..5, the same as the request built by
        /// WriteCJCValue. A successful write therefore leaves both cached fields holding what the
        /// device echoed back.
        /// </summary>
        private HartError Command136_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;

                this._iCJC_Unit_01.Value = rcvFrame.Data[index + 1];
                this._iCJC_Unit_01.Status = HValueStatus.Good;

                this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 2);
                this._iCJC_Fixed_Value_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout: selector at 0, trim unit at 2, then five floats at 3, 7, 11, 15 and 19 for
        /// lower-min, lower-max, upper-min, upper-max and min span. Byte 1 is not read, and a full
        /// reply is 23 bytes. Only selectors 0 and 3 are stored.
        /// </summary>
        private HartError Command81_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int index = 0;
                int sensorNo = rcvFrame.Data[index + 0];
                if (sensorNo == 0)
                {
                    this._iSensor_Trim_Unit_01.Value = rcvFrame.Data[index + 2];
                    this._iSensor_Trim_Unit_01.Status = HValueStatus.Good;

                    this._iSensor_Trim_Lower_Min_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 3);
                    this._iSensor_Trim_Lower_Min_Limit_01.Status = HValueStatus.Good;

                    this._iSensor_Trim_Lower_Max_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 7);
                    this._iSensor_Trim_Lower_Max_Limit_01.Status = HValueStatus.Good;

                    this._iSensor_Trim_Upper_Min_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 11);
                    this._iSensor_Trim_Upper_Min_Limit_01.Status = HValueStatus.Good;

                    this._iSensor_Trim_Upper_Max_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 15);
                    this._iSensor_Trim_Upper_Max_Limit_01.Status = HValueStatus.Good;

                    this._iSensor_Trim_Min_Span_01.Value = Hart.BytesToFloat(rcvFrame.Data, index + 19);
                    this._iSensor_Trim_Min_Span_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    this._iSensor_Trim_Unit_02.Value = rcvFrame.Data[index + 2];
                    this._iSensor_Trim_Unit_02.Status = HValueStatus.Good;

                    this._iSensor_Trim_Lower_Min_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 3);
                    this._iSensor_Trim_Lower_Min_Limit_02.Status = HValueStatus.Good;

                    this._iSensor_Trim_Lower_Max_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 7);
                    this._iSensor_Trim_Lower_Max_Limit_02.Status = HValueStatus.Good;

                    this._iSensor_Trim_Upper_Min_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 11);
                    this._iSensor_Trim_Upper_Min_Limit_02.Status = HValueStatus.Good;

                    this._iSensor_Trim_Upper_Max_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 15);
                    this._iSensor_Trim_Upper_Max_Limit_02.Status = HValueStatus.Good;

                    this._iSensor_Trim_Min_Span_02.Value = Hart.BytesToFloat(rcvFrame.Data, index + 19);
                    this._iSensor_Trim_Min_Span_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Trim-point writes are acknowledged without storing anything. Cached trim limits keep
        /// their earlier values until the next command 81 reply, which every trim-limit getter
        /// requests anyway.
        /// </summary>
        private HartError Command82_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// Trim restore replies are likewise accepted without updating any cached field.
        /// </summary>
        private HartError Command83_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion

        #region Properties
        
        /// <summary>
        /// Reports that trim information is handled by this device class, through the trim
        /// properties and GetTrimInfo below.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Interior; }
        }

        /// <summary>
        /// Looks only at the cached options and sends no command. It is true only when the status
        /// is Good and the value is exactly 0x01; for example, 0x03 gives false. It also stays
        /// false until something has read DeviceOptions, which ReadSensorValueAndStatus does.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                if (this.iDeviceOptions.Status == HValueStatus.Good && Convert.ToBoolean(((byte)0x01) == iDeviceOptions.Value))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sends command 128 only until a reply has set the status Good, then returns the cached
        /// byte. The error name passed here is "DeviceOption", in the singular.
        /// </summary>
        public byte DeviceOptions
        {
            get
            {
                HartError hartError = this.ReadDeviceOptions();
                ManagerPropertyHartError("DeviceOption", hartError, false);
                return _iDeviceOptions.Value;
            }
        }

        public HValueStatus<byte> iDeviceOptions
        {
            get { return _iDeviceOptions; }
            protected set { _iDeviceOptions = value; }
        }

        /// <summary>
        /// Every read sends command 9, preceded by command 128 the first time. Reading
        /// SensorValue01, SensorValue02, SensorStatus01 and SensorStatus02 one after another costs
        /// four command 9 transactions, even though each reply carries all six values. Throughout
        /// this region the last argument to ManagerPropertyHartError is false for reads and true
        /// for writes.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                HartError hartError = this.ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorValue01", hartError, false);
                return _iSensor_Value_01.Value;
            }
        }

        public override float SensorValue02
        {
            get
            {
                HartError hartError = this.ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorValue02", hartError, false);
                return _iSensor_Value_02.Value;
            }
        }

        public override byte SensorStatus01
        {
            get
            {
                HartError hartError = this.ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorStatus01", hartError, false);
                return _iSensor_Status_01.Value;
            }
        }

        public override byte SensorStatus02
        {
            get
            {
                HartError hartError = this.ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorStatus02", hartError, false);
                return _iSensor_Status_02.Value;
            }
        }

        /// <summary>
        /// The getter takes the unit from the command 9 reply (byte 3), not from command 53. The
        /// setter sends command 53 with selector 0x00 and the new unit.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                HartError hartError = this.ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorUnit01", hartError, false);
                return _iSensor_Unit_01.Value;
            }
            set
            {
                // write
                HartError hartError = this.WriteSensorUnit(1, value);
                ManagerPropertyHartError("SensorUnit01", hartError, true);
            }
        }

        /// <summary>
        /// As for sensor 1, except that the unit comes from byte 11 of the command 9 reply and
        /// writes use selector 0x03.
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                HartError hartError = this.ReadSensorValueAndStatus();
                ManagerPropertyHartError("SensorUnit02", hartError, false);
                return _iSensor_Unit_02.Value;
            }
            set
            {
                // write
                HartError hartError = this.WriteSensorUnit(2, value);
                ManagerPropertyHartError("SensorUnit02", hartError, true);
            }
        }

        /// <summary>
        /// Sends nothing. It classifies the cached type code, so it reports UnKnown until a command
        /// 131 or 134 reply has set the type Good. The empty protected setter discards any
        /// assignment.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (this.iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(this.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.UnKnown;
                }
            }
            protected set { }
        }

        /// <summary>
        /// Same rule for sensor 2, using the cached _iSensor_Type_02.
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                if (this.iSensor_Type_02.IsGood)
                {
                    return GetSensorClass(this.iSensor_Type_02.Value);
                }
                else
                {
                    return SensorClass.UnKnown;
                }
            }
            protected set { }
        }

        /// <summary>
        /// Reading sends command 131 with selector 0x00. Writing sends command 134 with the new
        /// type and the cached wire count, so the wire value written is whatever was last read. For
        /// example, if Wires01 was never read it is the field's initial value. The write also
        /// blocks for the pause inside WriteSensorTypeAndWires.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError hartError = this.ReadSensorTypeAndWires(1);
                ManagerPropertyHartError("SensorType01", hartError, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                // write
                HartError hartError = this.WriteSensorTypeAndWires(1, value, this._iWire_01.Value);
                ManagerPropertyHartError("SensorType01", hartError, true);
            }
        }

        /// <summary>
        /// Sensor 2 counterpart: command 131 or 134 with selector 0x03 and the cached _iWire_02
        /// value.
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                HartError hartError = this.ReadSensorTypeAndWires(2);
                ManagerPropertyHartError("SensorType02", hartError, false);
                return _iSensor_Type_02.Value;
            }
            set
            {
                // write
                HartError hartError = this.WriteSensorTypeAndWires(2, value, this._iWire_02.Value);
                ManagerPropertyHartError("SensorType02", hartError, true);
            }
        }

        /// <summary>
        /// The getter goes to the device only while the cached wire count is not Good, and that
        /// command 131 reply also refreshes the sensor type. The setter silently drops a value
        /// above 2 when the cached class is MV or TC. For example, 3 wires on a K thermocouple
        /// (0x89) sends nothing, while 2 is written with the cached type.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                if (!this._iWire_01.IsGood)
                {
                    HartError hartError = this.ReadSensorTypeAndWires(1);
                    ManagerPropertyHartError("Wires01", hartError, false);
                }

                return _iWire_01.Value;
            }
            set
            {
                if (value > 2 && (this.SensorClassType01 == SensorClass.MV || this.SensorClassType01 == SensorClass.TC))
                {
                    return;
                }
                else
                {
                    HartError hartError = this.WriteSensorTypeAndWires(1, _iSensor_Type_01.Value, value);
                    ManagerPropertyHartError("Wires01", hartError, true);
                }
            }
        }

        /// <summary>
        /// Same caching getter as Wires01. The setter passes the value straight to command 134 with
        /// the cached sensor 2 type and does no class check.
        /// </summary>
        public override byte Wires02
        {
            get
            {
                if (!this._iWire_02.IsGood)
                {
                    HartError hartError = this.ReadSensorTypeAndWires(2);
                    ManagerPropertyHartError("Wires02", hartError, false);
                }

                return _iWire_02.Value;
            }
            set
            {
                HartError hartError = this.WriteSensorTypeAndWires(2, _iSensor_Type_02.Value, value);
                ManagerPropertyHartError("Wires02", hartError, true);
            }
        }

        /// <summary>
        /// Always sends command 54. That one reply refreshes unit, upper and lower limits, damping
        /// and minimum span for sensor 1, so later cached getters in this region find those values
        /// Good.
        /// </summary>
        public override float SensorLowerLimit01
        {
            get
            {
                HartError hartError = this.ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", hartError, false);
                return _iSensor_Lower_Limit_01.Value;
            }
        }

        /// <summary>
        /// Always sends command 54 with selector 3, refreshing all five sensor 2 fields at once.
        /// </summary>
        public override float SensorLowerLimit02
        {
            get
            {
                HartError hartError = this.ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", hartError, false);
                return _iSensor_Lower_Limit_02.Value;
            }
        }

        /// <summary>
        /// Sends command 54 only when the cached upper limit is not Good. Otherwise the value stays
        /// as last read until another command 54 reply arrives.
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                if (!this._iSensor_Upper_Limit_01.IsGood)
                {
                    HartError hartError = this.ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", hartError, false);
                }

                return _iSensor_Upper_Limit_01.Value;
            }
        }

        /// <summary>
        /// Cached the same way as SensorUpperLimit01, with selector 3.
        /// </summary>
        public override float SensorUpperLimit02
        {
            get
            {
                if (!this._iSensor_Upper_Limit_02.IsGood)
                {
                    HartError hartError = this.ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", hartError, false);
                }

                return _iSensor_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// Read on demand only when not Good. A command 54 reply triggered by any of the limit
        /// getters also fills this field.
        /// </summary>
        public override float SensorMinSpan01
        {
            get
            {
                if (!this._iSensor_Min_Span_01.IsGood)
                {
                    HartError hartError = this.ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorMinSpan01", hartError, false);
                }

                return _iSensor_Min_Span_01.Value;
            }
        }

        /// <summary>
        /// Sensor 2 counterpart of SensorMinSpan01.
        /// </summary>
        public override float SensorMinSpan02
        {
            get
            {
                if (!this._iSensor_Min_Span_02.IsGood)
                {
                    HartError hartError = this.ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorMinSpan02", hartError, false);
                }
                return _iSensor_Min_Span_02.Value;
            }
        }

        /// <summary>
        /// The getter reads through command 54 only when the cached damping is not Good. The setter
        /// sends command 55, and the cached damping changes only when the command 55 reply is
        /// parsed, because WriteSensorDamping does not set the status to Sending.
        /// </summary>
        public override float SensorDamping01
        {
            get
            {
                if (!this._iSensor_Damping_01.IsGood)
                {
                    HartError hartError = this.ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorDamping01", hartError, false);
                }
                return _iSensor_Damping_01.Value;
            }
            set
            {
                HartError hartError = this.WriteSensorDamping(1, value);
                ManagerPropertyHartError("SensorDamping01", hartError, true);
            }
        }

        /// <summary>
        /// Sensor 2 damping, using selector 3 for both command 54 and command 55.
        /// </summary>
        public override float SensorDamping02
        {
            get
            {
                if (!this._iSensor_Damping_02.IsGood)
                {
                    HartError hartError = this.ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorDamping02", hartError, false);
                }
                return _iSensor_Damping_02.Value;
            }
            set
            {
                HartError hartError = this.WriteSensorDamping(2, value);
                ManagerPropertyHartError("SensorDamping02", hartError, true);
            }
        }

        /// <summary>
        /// Every read sends command 170, which refreshes both sensors' offsets from one reply.
        /// Writes go to command 171 for sensor 1 and command 172 for sensor 2.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                HartError hartError = this.ReadSensor2WireOffset();
                ManagerPropertyHartError("Sensor2WireOffset01", hartError, false);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError hartError = this.WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", hartError, true);
            }
        }

        /// <summary>
        /// Reads also send command 170, so reading both offsets costs two identical transactions.
        /// </summary>
        public override float Sensor2WireOffset02
        {
            get
            {
                HartError hartError = this.ReadSensor2WireOffset();
                ManagerPropertyHartError("Sensor2WireOffset02", hartError, false);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError hartError = this.WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", hartError, true);
            }
        }

        /// <summary>
        /// Uses cached values only. Both type and wire status must be Good, the class must be RTD
        /// or Ohm, and the wire count must be exactly 2. For example, a Pt100 (0x0C) with 2 wires
        /// gives true and with 3 wires gives false.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                if (this.iSensor_Type_01.Status == HValueStatus.Good && this.iWire_01.Status == HValueStatus.Good)
                {
                    return (this.SensorClassType01 == SensorClass.RTD || this.SensorClassType01 == SensorClass.Ohm) && this.iWire_01.Value == 0x02;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same rule for sensor 2, using its own cached type and wire count.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                if (this.iSensor_Type_02.Status == HValueStatus.Good && this.iWire_02.Status == HValueStatus.Good)
                {
                    return (this.SensorClassType02 == SensorClass.RTD || this.SensorClassType02 == SensorClass.Ohm) && this.iWire_02.Value == 0x02;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// True only for a thermocouple whose cached wire count is 2, with both statuses Good. No
        /// command is sent.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                if (this.iSensor_Type_01.Status == HValueStatus.Good && this.iWire_01.Status == HValueStatus.Good)
                {
                    return (this.SensorClassType01 == SensorClass.TC && this.iWire_01.Value == 0x02);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Sensor 2 counterpart. Note that the cold-junction values it governs exist only as _01
        /// fields.
        /// </summary>
        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                if (this.iSensor_Type_02.Status == HValueStatus.Good && this.iWire_02.Status == HValueStatus.Good)
                {
                    return (this.SensorClassType02 == SensorClass.TC && this.iWire_02.Value == 0x02);
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Every read sends command 132 with selector 0x00, which also refreshes the unit and fixed
        /// value. Writes send command 135 {0x00, type}.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                HartError hartError = this.ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", hartError, false);
                return this._iCJC_Type_01.Value;
            }
            set
            {
                HartError hartError = this.WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", hartError, true);
            }
        }

        /// <summary>
        /// Read through command 132 only while the cached fixed value is not Good. Writes send the
        /// cached unit together with the new value, so the unit must be set first.
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                if (!this._iCJC_Fixed_Value_01.IsGood)
                {
                    HartError hartError = this.ReadCJCInfo();
                    ManagerPropertyHartError("CJCFixedValue01", hartError, false);
                }

                return this._iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError hartError = this.WriteCJCValue(this._iCJC_Unit_01.Value, value);
                ManagerPropertyHartError("CJCFixedValue01", hartError, true);
            }
        }

        /// <summary>
        /// The getter re-reads only when the fixed value, not the unit, is not Good. The setter
        /// sends nothing: it stores the unit locally and marks it Good, and the unit reaches the
        /// device only on the next CJCFixedValue01 write. Set CJCUnit01 before CJCFixedValue01.
        /// </summary>
        public override byte CJCUnit01
        {
            get
            {
                if (!this._iCJC_Fixed_Value_01.IsGood)
                {
                    HartError hartError = this.ReadCJCInfo();
                    ManagerPropertyHartError("CJCUnit01", hartError, false);
                }

                return this._iCJC_Unit_01.Value;
            }
            set
            {
                this._iCJC_Unit_01.Value = value;
                this._iCJC_Unit_01.Status = HValueStatus.Good;
            }
        }

        /// <summary>
        /// Trim type 0x02 marks the upper point and 0x01 the lower. Building the request reads
        /// SensorUnit01, so every trim-point write first sends command 9 (and command 128 if
        /// options are not yet Good), then command 82.
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError hartError = this.WriteSensorTrimPoint(1, ((byte) 0x02), value);
                ManagerPropertyHartError("SensorUpperTrimPoint01", hartError, true);
            }
        }

        /// <summary>
        /// Sensor 2 upper trim point: selector 0x03 and the unit from SensorUnit02.
        /// </summary>
        public override float SensorUpperTrimPoint02
        {
            set
            {
                 HartError hartError = this.WriteSensorTrimPoint(2,((byte) 0x02), value);
                ManagerPropertyHartError("SensorUpperTrimPoint02", hartError, true);
            }
        }

        /// <summary>
        /// Lower trim point for sensor 1, trim type 0x01.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError hartError = this.WriteSensorTrimPoint(1, (byte)0x01, value );
                ManagerPropertyHartError("SensorLowerTrimPoint01", hartError, true);
            }
        }

        /// <summary>
        /// Lower trim point for sensor 2, trim type 0x01.
        /// </summary>
        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError hartError = this.WriteSensorTrimPoint(2, (byte)0x01, value );
                ManagerPropertyHartError("SensorLowerTrimPoint02", hartError, true);
            }
        }


        /// <summary>
        /// The assigned value is ignored. Any assignment sends command 83 for the sensor.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError hartError = this.ResetSensorTrim(1);
                ManagerPropertyHartError("SensorTrimRestore01", hartError, true);
            }
        }

        /// <summary>
        /// Same as SensorTrimRestore01, for sensor 2 with selector 0x03.
        /// </summary>
        public override byte SensorTrimRestore02
        {
            set
            {
                HartError hartError = this.ResetSensorTrim(2);
                ManagerPropertyHartError("SensorTrimRestore02", hartError, true);
            }
        }


        /// <summary>
        /// Every trim-limit getter sends command 81, even though one reply fills all six trim
        /// fields of the sensor. Reading the five sensor-1 limits one by one costs five
        /// transactions.
        /// </summary>
        public override float SensorTrimLowerMinLimit01
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimLowerMinLimit01", hartError, false);
                return this._iSensor_Trim_Lower_Min_Limit_01.Value;
            }
        }

        public override float SensorTrimLowerMinLimit02
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimLowerMinLimit02", hartError, false);
                return this._iSensor_Trim_Lower_Min_Limit_02.Value;
            }
        }

        public override float SensorTrimLowerMaxLimit01
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimLowerMaxLimit01", hartError, false);
                return this._iSensor_Trim_Lower_Max_Limit_01.Value;
            }
        }

        public override float SensorTrimLowerMaxLimit02
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimLowerMaxLimit02", hartError, false);
                return this._iSensor_Trim_Lower_Max_Limit_02.Value;
            }
        }

        public override float SensorTrimUpperMinLimit01
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimUpperMinLimit01", hartError, false);
                return this._iSensor_Trim_Upper_Min_Limit_01.Value;
            }
        }

        public override float SensorTrimUpperMinLimit02
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimUpperMinLimit02", hartError, false);
                return this._iSensor_Trim_Upper_Min_Limit_02.Value;
            }
        }

        public override float SensorTrimUpperMaxLimit01
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimUpperMaxLimit01", hartError, false);
                return this._iSensor_Trim_Upper_Max_Limit_01.Value;
            }
        }

        public override float SensorTrimUpperMaxLimit02
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimUpperMaxLimit02", hartError, false);
                return this._iSensor_Trim_Upper_Max_Limit_02.Value;
            }
        }

        public override float SensorTrimMinSpan01
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimMinSpan01", hartError, false);
                return this._iSensor_Trim_Min_Span_01.Value;
            }
        }

        public override float SensorTrimMinSpan02
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimMinSpan02", hartError, false);
                return this._iSensor_Trim_Min_Span_02.Value;
            }
        }

        /// <summary>
        /// Also sends command 81 on every read and returns the trim unit from byte 2 of the reply.
        /// </summary>
        public byte SensorTrimUnit01
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(1);
                ManagerPropertyHartError("SensorTrimUnit01", hartError, false);
                return this._iSensor_Trim_Unit_01.Value;
            }
        }

        public HValueStatus<byte> iSensor_Trim_Unit_01
        {
            get{return this._iSensor_Trim_Unit_01;}
            protected set {this._iSensor_Trim_Unit_01 = value;}
        }

        /// <summary>
        /// Sensor 2 trim unit, read through command 81 with selector 0x03.
        /// </summary>
        public byte SensorTrimUnit02
        {
            get
            {
                HartError hartError = this.ReadSensorTrimInfo(2);
                ManagerPropertyHartError("SensorTrimUnit02", hartError, false);
                return this._iSensor_Trim_Unit_02.Value;
            }
        }

        public HValueStatus<byte> iSensor_Trim_Unit_02
        {
            get { return this._iSensor_Trim_Unit_02; }
            protected set { this._iSensor_Trim_Unit_02 = value; }
        }
        #endregion

        #region Method

        /// <summary>
        /// The Sending mark keeps the status away from Good until a reply is parsed. If SendCommand
        /// fails or the reply is empty, the next call retries. Once Good, it returns NoError with
        /// no traffic.
        /// </summary>
        private HartError ReadDeviceOptions()
        {
            if (this._iDeviceOptions.Status != HValueStatus.Good)
            {
                this._iDeviceOptions.Status = HValueStatus.Sending;
                return this.SendCommand(128, new byte[] { });
            }

            return HartError.NoError;
        }

        /// <summary>
        /// All six value, unit and status fields of both sensors are marked Sending first, because
        /// one command 9 reply refreshes them all.
        /// </summary>
        private HartError ReadSensorValueAndStatus()
        {
            this._iSensor_Value_01.Status = HValueStatus.Sending;
            this._iSensor_Unit_01.Status = HValueStatus.Sending;
            this._iSensor_Status_01.Status = HValueStatus.Sending;

            this._iSensor_Value_02.Status = HValueStatus.Sending;
            this._iSensor_Unit_02.Status = HValueStatus.Sending;
            this._iSensor_Status_02.Status = HValueStatus.Sending;
            // DeviceOptions may itself send command 128, so the first call here sends 128 and then
            // 9. With options 0x01 the request asks with bytes {0x00, 0x03, 0, 0, 0, 0, 0, 0}; any
            // other option value sends eight zero bytes.
            if (DeviceOptions == 0x01)
            {
                return this.SendCommand(9,new byte[8] { 0x00, 0x03, 0, 0, 0, 0, 0, 0 });
            }
            else
            {
                return this.SendCommand(9,new byte[8]);
            }
        }

        /// <summary>
        /// Request is {selector, unit}: 0x00 for sensor 1, 0x03 for sensor 2, 0xFA for any other
        /// number. For example, WriteSensorUnit(2, 33) sends {0x03, 33}. With an unknown number no
        /// status is marked and the 0xFA request is still sent.
        /// </summary>
        private HartError WriteSensorUnit(int sensorNo, byte unit)
        {
            byte readSubCommand = 0x00;

            if (sensorNo == 1)
            {
                readSubCommand = 0x00;
                this._iSensor_Unit_01.Status = HValueStatus.Sending;
            }
            else if (sensorNo == 2)
            {
                readSubCommand = 0x03;
                this._iSensor_Unit_02.Status = HValueStatus.Sending;
            }
            else
            {
                readSubCommand = 0xFA;
            }

            List<byte> dataBuffer = new List<byte>();
            dataBuffer.Add(readSubCommand);
            dataBuffer.Add(unit);

            return this.SendCommand(53, dataBuffer.ToArray());
        }

        /// <summary>
        /// Sends a one-byte request with the selector: 0x00, 0x03, or 0xFA for other numbers. Only
        /// sensors 1 and 2 have their type and wire status marked Sending.
        /// </summary>
        private HartError ReadSensorTypeAndWires(int sensorNo)
        {
            byte readSubCommand = 0x00;

            if (sensorNo == 1)
            {
                readSubCommand = 0x00;
                this._iSensor_Type_01.Status = HValueStatus.Sending;
                this._iWire_01.Status = HValueStatus.Sending;
            }
            else if (sensorNo == 2)
            {
                readSubCommand = 0x03;
                this._iSensor_Type_02.Status = HValueStatus.Sending;
                this._iWire_02.Status = HValueStatus.Sending;
            }
            else
            {
                readSubCommand = 0xFA;
            }
            return this.SendCommand(131, new byte[] { readSubCommand });
        }

        /// <summary>
        /// Request is {selector, type, wire}. For example, sensor 1 as Pt100 with 3 wires sends
        /// {0x00, 0x0C, 0x03}. The selector rules are the same as in ReadSensorTypeAndWires.
        /// </summary>
        private HartError WriteSensorTypeAndWires(int sensorNo, byte type, byte wire)
        {
            byte readSubCommand = 0x00;

            if (sensorNo == 1)
            {
                readSubCommand = 0x00;
                this._iSensor_Type_01.Status = HValueStatus.Sending;
                this._iWire_01.Status = HValueStatus.Sending;
            }
            else if (sensorNo == 2)
            {
                readSubCommand = 0x03;
                this._iSensor_Type_02.Status = HValueStatus.Sending;
                this._iWire_02.Status = HValueStatus.Sending;
            }
            else
            {
                readSubCommand = 0xFA;
            }
            HartError hartError = this.SendCommand(134, new byte[] { readSubCommand, type, wire });
            // Blocks the calling thread for six seconds after the send, whatever error came back,
            // before returning that error.
            Thread.Sleep(6000);
            return hartError;
        }

        /// <summary>
        /// Marks the serial-number field Sending as well as the five fields filled from the command
        /// 54 reply. Sensor numbers other than 1 or 2 return NoError without sending.
        /// </summary>
        private HartError ReadSensorInfo(int sensorNo)
        {
            if (sensorNo == 1)
            {
                this._iSensor_Unit_01.Status = HValueStatus.Sending;
                this._iSensor_SN_01.Status = HValueStatus.Sending;
                this._iSensor_Lower_Limit_01.Status = HValueStatus.Sending;
                this._iSensor_Upper_Limit_01.Status = HValueStatus.Sending;
                this._iSensor_Min_Span_01.Status = HValueStatus.Sending;
                this._iSensor_Damping_01.Status = HValueStatus.Sending;

                return this.SendCommand(54,new byte[]{ 0 });
            }
            else if (sensorNo == 2)
            {
                this._iSensor_Unit_02.Status = HValueStatus.Sending;
                this._iSensor_SN_02.Status = HValueStatus.Sending;
                this._iSensor_Lower_Limit_02.Status = HValueStatus.Sending;
                this._iSensor_Upper_Limit_02.Status = HValueStatus.Sending;
                this._iSensor_Min_Span_02.Status = HValueStatus.Sending;
                this._iSensor_Damping_02.Status = HValueStatus.Sending;

                return this.SendCommand(54, new byte[] { 3 });
            }

            else return HartError.NoError;
        }

        /// <summary>
        /// BitConverter.GetBytes gives host byte order, and reversing it on a little-endian host
        /// puts the most significant byte first. For example, 2.0f becomes 40 00 00 00, so sensor 1
        /// sends {0x00, 0x40, 0x00, 0x00, 0x00}.
        /// </summary>
        private HartError WriteSensorDamping(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer);

                List<byte> dataBuffer = new List<byte>();
                dataBuffer.Add(0x00);
                dataBuffer.AddRange(buffer);

                return this.SendCommand(55,dataBuffer.ToArray());
            }
            else if (sensorNo == 2)
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer);

                List<byte> dataBuffer = new List<byte>();
                dataBuffer.Add(0x03);
                dataBuffer.AddRange(buffer);

                return this.SendCommand(55, dataBuffer.ToArray());
            }

            else return HartError.NoError;
        }

        /// <summary>
        /// An empty request that refreshes both offsets. Both statuses go to Sending.
        /// </summary>
        private HartError ReadSensor2WireOffset()
        {
            this._iSensor_2Wire_Offset_01.Status = HValueStatus.Sending;
            this._iSensor_2Wire_Offset_02.Status = HValueStatus.Sending;

            return this.SendCommand(170, new byte[] { });
        }

        /// <summary>
        /// The payload is only the four reversed float bytes, with no selector, because command 171
        /// or 172 chooses the sensor. For example, 1.0f is sent as 3F 80 00 00. Other sensor
        /// numbers return NoError with no traffic.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer);

                this._iSensor_2Wire_Offset_01.Status = HValueStatus.Sending;
                return this.SendCommand(171, buffer);
            }
            else if (sensorNo == 2)
            {
                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer);

                this._iSensor_2Wire_Offset_02.Status = HValueStatus.Sending;
                return this.SendCommand(172, buffer);
            }

            else return HartError.NoError;
        }

        /// <summary>
        /// Selector 0x00 is the only one used; all three cold-junction fields are marked Sending
        /// before the read.
        /// </summary>
        private HartError ReadCJCInfo()
        {
            this._iCJC_Type_01.Status = HValueStatus.Sending;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Sending;
            this._iCJC_Unit_01.Status = HValueStatus.Sending;

            return this.SendCommand(132, new byte[] { 0x00 });
        }

        /// <summary>
        /// Sends {0x00, type}; only the type field is marked Sending.
        /// </summary>
        private HartError WriteCJCType(byte value)
        {
            this._iCJC_Type_01.Status = HValueStatus.Sending;

            return this.SendCommand(135, new byte[] { 0x00, value });
        }

        /// <summary>
        /// Request is {0x00, unit, float bytes}, six bytes in all. For example, unit 32 and 25.0f
        /// (0x41C80000) send {0x00, 32, 0x41, 0xC8, 0x00, 0x00}.
        /// </summary>
        private HartError WriteCJCValue(byte unit, float value)
        {
            this._iCJC_Unit_01.Status = HValueStatus.Sending;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Sending;

            byte[] buffer = BitConverter.GetBytes(value);
            Array.Reverse(buffer);

            List<byte> dataBuffer = new List<byte>();
            dataBuffer.Add(0x00);
            dataBuffer.Add(unit);
            dataBuffer.AddRange(buffer);

            return this.SendCommand(136, dataBuffer.ToArray());
        }

        /// <summary>
        /// Request is {selector, trimType, unit, float bytes}, seven bytes in all. For example, a
        /// sensor 1 upper point of 100.0f (0x42C80000) in unit 32 sends {0x00, 0x02, 32, 0x42,
        /// 0xC8, 0x00, 0x00}. The unit comes from a fresh command 9 read through the SensorUnit
        /// property.
        /// </summary>
        private HartError WriteSensorTrimPoint(int sensorNo, int trimType, float value)
        {
            HartError hartError = HartError.NoError;

            if (sensorNo == 1)
            {   // write upper/lower trim point
                List<byte> dataBuffer = new List<byte>();
                dataBuffer.Add(0x00);
                dataBuffer.Add((byte)trimType);
                dataBuffer.Add(this.SensorUnit01);

                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer);
                dataBuffer.AddRange(buffer);

                hartError = this.SendCommand(82, dataBuffer.ToArray());

                return hartError;
            }
            else if (sensorNo == 2)
            {   // write upper/lower trim point
                List<byte> dataBuffer = new List<byte>();
                dataBuffer.Add(0x03);
                dataBuffer.Add((byte)trimType);
                dataBuffer.Add(this.SensorUnit02);

                byte[] buffer = BitConverter.GetBytes(value);
                Array.Reverse(buffer);
                dataBuffer.AddRange(buffer);

                hartError = this.SendCommand(82, dataBuffer.ToArray());

                return hartError;
            }
            else return hartError;
        }

        /// <summary>
        /// Sends command 83 with the selector alone. Sensor numbers other than 1 or 2 return
        /// NoError with no traffic.
        /// </summary>
        private HartError ResetSensorTrim(int sensorNo)
        {
            HartError hartError = HartError.NoError;

            // restore trim point
            if (sensorNo == 1)
            {
                return this.SendCommand(83,new byte[]{0x00});
            }
            else if (sensorNo == 2)
            {
                return this.SendCommand(83,new byte[]{0x03});
            }
            else return hartError;
        }

        /// <summary>
        /// Marks no status Sending before sending, so trim fields keep their earlier status until
        /// the command 81 reply overwrites them.
        /// </summary>
        private HartError ReadSensorTrimInfo(int sensorNo)
        {
            HartError hartError = HartError.NoError;

            // read trim min/max limit
            if (sensorNo == 1)
            {
                return this.SendCommand(81,new byte[]{0x00});
            }
            else if (sensorNo == 2)
            {
                return this.SendCommand(81, new byte[] { 0x03 });
            }
            else return hartError;
        }

        /// <summary>
        /// Checks membership in supportSensors first, then the specific codes. 0x01 gives Ohm and
        /// 0x81 gives MV. 0x83..0x8F or 0xF0 gives TC; for example, 0x89 gives TC, but 0x87 is not
        /// in the table and gives UnKnown. 0xFB gives UnKnown.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors.ContainsKey(sensorType))
            {
                return SensorClass.UnKnown;
            }

            if (sensorType == 0x01)
            {
                return SensorClass.Ohm;
            }

            if (sensorType == 0x81)
            {
                return SensorClass.MV;
            }

            if ((sensorType >= 0x83 && sensorType <= 0x8F) || (sensorType == 0xF0))
            {
                return SensorClass.TC;
            }

            if (sensorType == 0x0C || sensorType == 0x0D || sensorType == 0x0E || sensorType == 0x0F || sensorType == 0x16 ||
                sensorType == 0x49 || sensorType == 0x5B || sensorType == 0x03)
            {
                return SensorClass.RTD;
            }

            if (sensorType == 0xFB)
            {
                return SensorClass.UnKnown;
            }


            return SensorClass.UnKnown;
        }

        /// <summary>
        /// Codes in supportSensors return their table string unchanged; any other code is resolved
        /// by the base class.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (this.supportSensors.ContainsKey(value))
                return this.supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// Sensor 1 always gets the full table. Sensor 2 gets only "No Connection" while the cached
        /// sensor 1 wire count is 4 and sensor 1's type is not 0xFB; the status of those cached
        /// values is not checked. Any other sensor number gets an empty dictionary.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            Dictionary<byte, string> list = new Dictionary<byte, string>();

            if (sensorNo == 1)
            {
                list = this.supportSensors;
            }
            else if (sensorNo == 2)
            {
                if (this._iWire_01.Value == 0x04 && this._iSensor_Type_01.Value != 0xFB)
                {
                    Dictionary<byte, string> noConnect = new Dictionary<byte, string>();
                    noConnect.Add(0xFB, "No Connection");
                    return noConnect;
                }
                else
                {
                    list = this.supportSensors;
                }
            }

            return list;
        }

        /// <summary>
        /// Names come from the 2/3/4-wire table for either sensor; unknown codes go to the base
        /// class.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (this.supportWires1.ContainsKey(value))
            {
                return this.supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }

        /// <summary>
        /// Returns the shared field, so it offers 2, 3 and 4 wires.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            return this.supportWires1;
        }

        /// <summary>
        /// Returns the shared sensor 2 table, which offers only 2 and 3 wires.
        /// </summary>
        public override Dictionary<byte, string> GetSensor02WiresNames()
        {
            return this.supportWires2;
        }

        /// <summary>
        /// Builds a new one-entry dictionary on each call.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {            
            Dictionary<byte, string> names = new Dictionary<byte, string>();
            names.Add(2, "2Wire");
            return names;
        }
        
        /// <summary>
        /// Looks up codes 0..3 here and passes anything else to the base class.
        /// </summary>
        public override string GetSensorStatusName(byte value)
        {
            if (this.supportStatus.ContainsKey(value))
            {
                return this.supportStatus[value];
            }
            else
            {
                return base.GetSensorStatusName(value);
            }
        }

        /// <summary>
        /// RTD and thermocouple sensors offer the same four units, keyed 32 to 35. Each call
        /// returns a new dictionary.
        /// </summary>
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            Dictionary<byte, string> list = new Dictionary<byte, string>();
            list.Add(32, "°C");
            list.Add(33, "°F");
            list.Add(34, "°R");
            list.Add(35, "K");
            return list;
        }

        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            Dictionary<byte, string> list = new Dictionary<byte, string>();
            list.Add(32, "°C");
            list.Add(33, "°F");
            list.Add(34, "°R");
            list.Add(35, "K");
            return list;
        }

        /// <summary>
        /// Codes 0x01 and 0x03 are answered here. The base lookup is always called with sensor
        /// number 1, whatever sensorNo was passed.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (this.supportCJCTypes.ContainsKey(value))
            {
                return this.supportCJCTypes[value];
            }
            else
            {
                return base.GetCJCTypeName(1,value);
            }
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return this.supportCJCTypes;
        }

        /// <summary>
        /// The argument must be exactly "SensorType01" or "SensorType02"; any other string yields
        /// null. Reading the property sends command 131, so this always queries the device. Codes
        /// with no case below, such as 0x5B, 0x85, 0xF0, 0x01, 0x81 or 0xFB, also yield null.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor sensor = null;
            byte? sensorByte = null;

            if (sensorType == "SensorType01")
            {
                sensorByte = this.SensorType01;
            }
            else if (sensorType == "SensorType02")
            {
                sensorByte = this.SensorType02;
            }

            if (sensorByte != null)
            {
                switch (sensorByte)
                {
                    case 0x0C:
                        sensor = RTD.Pt100_385;
                        break;
                    case 0x0D:
                        sensor = RTD.Pt200_385;
                        break;
                    case 0x0E:
                        sensor = RTD.Pt500_385;
                        break;
                    case 0x0F:
                        sensor = RTD.Pt1000_385;
                        break;
                    case 0x16:
                        sensor = RTD.Pt100_3916;
                        break;
                    case 0x49:
                        sensor = RTD.Ni120_672;
                        break;
                    case 0x83:
                        sensor = TC.B;
                        break;
                    case 0x86:
                        sensor = TC.E;
                        break;
                    case 0x88:
                        sensor = TC.J;
                        break;
                    case 0x89:
                        sensor = TC.K;
                        break;
                    case 0x8A:
                        sensor = TC.N;
                        break;
                    case 0x8B:
                        sensor = TC.R;
                        break;
                    case 0x8C:
                        sensor = TC.S;
                        break;
                    case 0x8D:
                        sensor = TC.T;
                        break;
                    case 0x84:
                        sensor = TC.C;
                        break;
                    case 0x8E:
                        sensor = TC.L;
                        break;
                    case 0x8F:
                        sensor = TC.U;
                        break;
                }
            }

            // The result is stored on the base TransferSensor property even when it is null,
            // replacing any earlier sensor.
            this.TransferSensor = sensor;
            return sensor;
        }

        /// <summary>
        /// Returns the shared list field.
        /// </summary>
        public override List<string> GetOnceParams()
        {
            return this.onceParams;
        }

        /// <summary>
        /// Fills trimInfo with five strings in the order lower-min, lower-max, upper-min,
        /// upper-max, min-span, and returns true only when lower-min and upper-max are both
        /// numbers. Anything thrown while reading returns false with trimInfo left null.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call runs first so lrv and urv keep whatever it assigns. trimInfo is then
            // reset to null and is set again only on success.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            bool hasTrimInfo = false;

            trimInfo = null;            
            HartError hartError = HartError.NoError;
            float upper = float.NaN;
            float upperMin = float.NaN;
            float lowerMax = float.NaN;
            float lowerMin = float.NaN;
            float minSpan = float.NaN;
            byte sensorTrimUnit = 0x00;
            byte sensorUnit = 0x00;

            try
            {
                if (sensorNo == 1)
                {
                    // The upper-min limit is always read through the property, which sends command
                    // 81. A non-empty reply with selector 0 sets every sensor-1 trim field Good,
                    // so the IsGood branches after it usually take cached values without more
                    // traffic.
                    upperMin = SensorTrimUpperMinLimit01;

                    if (this._iSensor_Trim_Upper_Max_Limit_01.IsGood)
                    {
                        upper = this._iSensor_Trim_Upper_Max_Limit_01.Value;
                    }
                    else
                    {
                        upper = SensorTrimUpperMaxLimit01;
                    }

                    if (this._iSensor_Trim_Lower_Min_Limit_01.IsGood)
                    {
                        lowerMin = this._iSensor_Trim_Lower_Min_Limit_01.Value;
                    }
                    else
                    {
                        lowerMin = SensorTrimLowerMinLimit01;
                    }
                    if (this._iSensor_Trim_Lower_Max_Limit_01.IsGood)
                    {
                        lowerMax = this._iSensor_Trim_Lower_Max_Limit_01.Value;
                    }
                    else
                    {
                        lowerMax = SensorTrimLowerMaxLimit01;
                    }
                    if (this._iSensor_Trim_Min_Span_01.IsGood)
                    {
                        minSpan = this._iSensor_Trim_Min_Span_01.Value;
                    }
                    else
                    {
                        minSpan = SensorTrimMinSpan01;
                    }
                    if (this._iSensor_Trim_Unit_01.IsGood)
                    {
                        sensorTrimUnit = this._iSensor_Trim_Unit_01.Value;
                    }
                    else
                    {
                        sensorTrimUnit = SensorTrimUnit01;
                    }
                    if (this._iSensor_Trim_Unit_01.IsGood)
                    {
                        sensorUnit = this._iSensor_Trim_Unit_01.Value;
                    }
                    else
                    {
                        sensorUnit = this.SensorUnit01;
                    }
                }
                else if (sensorNo == 2)
                {
                    // Same sequence for sensor 2. Command 81 with selector 0x03 fills the _02 trim
                    // fields the later branches check.
                    upperMin = SensorTrimUpperMinLimit02;

                    if (this._iSensor_Trim_Upper_Max_Limit_02.IsGood)
                    {
                        upper = this._iSensor_Trim_Upper_Max_Limit_02.Value;
                    }
                    else
                    {
                        upper = SensorTrimUpperMaxLimit02;
                    }

                    if (this._iSensor_Trim_Lower_Min_Limit_02.IsGood)
                    {
                        lowerMin = this._iSensor_Trim_Lower_Min_Limit_02.Value;
                    }
                    else
                    {
                        lowerMin = SensorTrimLowerMinLimit02;
                    }
                    if (this._iSensor_Trim_Lower_Max_Limit_02.IsGood)
                    {
                        lowerMax = this._iSensor_Trim_Lower_Max_Limit_02.Value;
                    }
                    else
                    {
                        lowerMax = SensorTrimLowerMaxLimit02;
                    }
                    if (this._iSensor_Trim_Min_Span_02.IsGood)
                    {
                        minSpan = this._iSensor_Trim_Min_Span_02.Value;
                    }
                    else
                    {
                        minSpan = SensorTrimMinSpan02;
                    }
                    if (this._iSensor_Trim_Unit_02.IsGood)
                    {
                        sensorTrimUnit = this._iSensor_Trim_Unit_02.Value;
                    }
                    else
                    {
                        sensorTrimUnit = SensorTrimUnit02;
                    }
                    if (this._iSensor_Trim_Unit_02.IsGood)
                    {
                        sensorUnit = this._iSensor_Trim_Unit_02.Value;
                    }
                    else
                    {
                        sensorUnit = this.SensorUnit02;
                    }
                }

                // Only lowerMin and upper are tested. For example, if the device never answered
                // and lowerMin stays NaN, the method returns false with trimInfo null, even when
                // the other limits are numbers.
                if (!(float.IsNaN(lowerMin) || float.IsNaN(upper)))
                {
                    hasTrimInfo = true;
                    // float.ToString() uses the current culture, so a value such as 0.5 may appear
                    // as "0,5" on some systems.
                    trimInfo = new string[] { lowerMin.ToString(), lowerMax.ToString(), upperMin.ToString(), upper.ToString(), minSpan.ToString() };

                }

            }
            catch (Exception)
            {
                // An exception reports no trim information, and trimInfo stays null.
                hasTrimInfo = false;
            }

            return hasTrimInfo;
        }

        #endregion
    }
    
}
