/*
 * Exposes a single-sensor HART temperature transmitter through the base device's sensor, wiring,
 * cold-junction and trim properties, turning each property access into a device-specific command.
 * Reads and writes go through private helpers that mark the affected cached HValueStatus fields
 * Unknown and then send a command. Within this class, only the reply parsers registered in the
 * constructor, plus the CJCUnit01 setter, mark those fields Good again. Some getters re-read on
 * every access while others reuse the cache until it goes stale. Several writes resend cached
 * fields next to the new value, so those fields should be current before writing.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using SelreFen.Formulae.Temperature;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Handles sensor 1 only: IsSecondSensorEnable is false, and the helpers act on sensorNo 1
    /// alone.
    /// </summary>
    public class VDD_001A_0D : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Cached bias, input unit and output unit from the command 202/203 replies;
        /// WriteSensor2WireOffset sends them back unchanged next to a new offset.
        /// </summary>
        protected HValueStatus<float> _iSensor_Bias_01;
        protected HValueStatus<byte> _iSensor_Input_Unit_01;
        protected HValueStatus<byte> _iSensor_Output_Unit_01;
        /// <summary>
        /// Sensor type codes this device accepts, mapped to display names; GetSensorClass rejects
        /// any code missing here before it checks ranges, so adding a code here can change its
        /// class.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
                                { 
                                    { 1 , "0...500 Ohm" }, 
                                    { 2 , "0...5000 Ohm" },
                                    { 11, "Pt50 (IEC751)" },
                                    { 12, "Pt100 (IEC751)" },
                                    { 13, "Pt200 (IEC751)" }, 
                                    { 14, "Pt500 (IEC751)" },
                                    { 15, "Pt1000 (IEC751)" },
                                    { 21, "Pt50 (JIS1604)" },
                                    { 22, "Pt100 (JIS1604)" },
                                    { 31, "Pt50 (MIL24388)" }, 
                                    { 32, "Pt100 (MIL24388)" }, 
                                    { 33, "Pt200 (MIL24388)" }, 
                                    { 35, "Pt1000 (MIL24388)" },
                                    { 71, "Ni50 (DIN43760)" },
                                    { 72, "Ni100 (DIN43760)" }, 
                                    { 73, "Ni120 (DIN43760)" }, 
                                    { 74, "Ni1000 (DIN43760)" }, 
                                    { 81, "Cu10 a=4270" },
                                    { 82, "Cu100 a=4270" },
                                    { 129, "-125.. 125 mV" },
                                    { 130, "-125.. 1200 mV" }, 
                                    { 131, "TC Type B (IEC584)" }, 
                                    { 132, "TC Type C (ASTME988)" },
                                    { 133, "TC Type D (ASTME988)" }, 
                                    { 134, "TC Type E (IEC584)" }, 
                                    { 136, "TC Type J (IEC584)" }, 
                                    { 137, "TC Type K (IEC584)" }, 
                                    { 138, "TC Type N (IEC584)" }, 
                                    { 139, "TC Type R (IEC584)" },
                                    { 140, "TC Type S (IEC584)" },
                                    { 141, "TC Type T (IEC584)" },
                                    { 142, "TC Type L (DIN43710)" },
                                    { 143, "TC Type U (DIN43710)" }
                                };
        /// <summary>
        /// Wiring codes are the wire count itself, so value 3 means a three-wire connection.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
                                { 
                                    { 2, "2Wire" },
                                    { 3, "3Wire" }, 
                                    { 4, "4Wire" },
                                };
        /// <summary>
        /// CJC type names used only for sensor 1 by GetCJCTypeName and GetCJCTypeNames.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
                                { 
                                    { 1, "Internal" }, 
                                    { 3, "Fixed" },
                                    { 0xFB, "None"}
                                };
        /// <summary>
        /// Registers one reply parser per command number in TemperatureSensorsCommandParsers; each
        /// parser writes the cached fields that the matching read or write helper marked Unknown.
        /// </summary>
        public VDD_001A_0D(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            TemperatureSensorsCommandParsers[190] = Command190_ParseData;
            TemperatureSensorsCommandParsers[195] = Command195_ParseData;
            TemperatureSensorsCommandParsers[202] = Command202_ParseData;
            TemperatureSensorsCommandParsers[203] = Command203_ParseData;
            TemperatureSensorsCommandParsers[191] = Command191_ParseData;
            TemperatureSensorsCommandParsers[198] = Command198_ParseData;
            TemperatureSensorsCommandParsers[199] = Command199_ParseData;
            TemperatureSensorsCommandParsers[226] = Command226_ParseData;
            TemperatureSensorsCommandParsers[227] = Command227_ParseData;
        }

        /// <summary>
        /// Reply layout: Data[0] is the sensor number, Data[1] the type code and Data[2] the wire
        /// count; only sensor number 0, meaning sensor 1, is stored.
        /// </summary>
        private HartError Command190_ParseData(HartFrame rcvFrame)
        {
            // The guard only checks that a sensor number byte is present; with any other sensor
            // number the fields keep the Unknown status set by the sending helper.
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];//温度变送器的传感器1类型码
                    _iSensor_Type_01.Status = HValueStatus.Good;
                    _iWire_01.Value = rcvFrame.Data[2];  //温度变送器的传感器1接线数码
                    _iWire_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// The write reply for type and wires has the same layout as the read reply, so it
        /// refreshes the cache the same way.
        /// </summary>
        private HartError Command195_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_Type_01.Value = rcvFrame.Data[1];//温度变送器的传感器1类型码
                    _iSensor_Type_01.Status = HValueStatus.Good;
                    _iWire_01.Value = rcvFrame.Data[2];  //温度变送器的传感器1接线数码  
                    _iWire_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Reply layout: Data[0] sensor, Data[1..4] two-wire offset float, Data[5..8] bias float,
        /// Data[9] input unit, Data[10] output unit, which is 11 bytes in all.
        /// </summary>
        private HartError Command202_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                    _iSensor_Bias_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Bias_01.Status = HValueStatus.Good;
                    _iSensor_Input_Unit_01.Value = rcvFrame.Data[9];
                    _iSensor_Input_Unit_01.Status = HValueStatus.Good;
                    _iSensor_Output_Unit_01.Value = rcvFrame.Data[10];
                    _iSensor_Output_Unit_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// The write reply for the offset block echoes the same 11-byte layout as the read reply.
        /// </summary>
        private HartError Command203_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                    _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                    _iSensor_Bias_01.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Bias_01.Status = HValueStatus.Good;
                    _iSensor_Input_Unit_01.Value = rcvFrame.Data[9];
                    _iSensor_Input_Unit_01.Status = HValueStatus.Good;
                    _iSensor_Output_Unit_01.Value = rcvFrame.Data[10];
                    _iSensor_Output_Unit_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Reply layout: Data[0] sensor, Data[2] CJC type, Data[3] CJC unit, Data[4..7] fixed value
        /// float; Data[1] is not read.
        /// </summary>
        private HartError Command191_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iCJC_Type_01.Value = rcvFrame.Data[2];
                    _iCJC_Type_01.Status = HValueStatus.Good;
                    _iCJC_Unit_01.Value = rcvFrame.Data[3];
                    _iCJC_Unit_01.Status = HValueStatus.Good;
                    _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                    _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// The CJC type write reply carries the sensor number and then the type code.
        /// </summary>
        private HartError Command198_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iCJC_Type_01.Value = rcvFrame.Data[1];
                    _iCJC_Type_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// The CJC fixed-value write reply carries the sensor number, the unit and then the float
        /// at offset 2, the same order WriteCJCValue sends.
        /// </summary>
        private HartError Command199_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int sensorNo = rcvFrame.Data[0];
                if (sensorNo == 0)
                {
                    _iCJC_Unit_01.Value = rcvFrame.Data[1];
                    _iCJC_Unit_01.Status = HValueStatus.Good;
                    _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                    _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Trim replies carry nothing that is cached, so both parsers only report success.
        /// </summary>
        private HartError Command226_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        private HartError Command227_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }
        /// <summary>
        /// RangeOnly is what GetTrimInfo supports: it returns the upper and lower range values and
        /// no trim points.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                return TrimInfoMode.RangeOnly;
            }
        }
        public override bool IsSecondSensorEnable
        {
            get { return false; }
        }
        #region Sensor 1
        /// <summary>
        /// Read Sensor 1 Value
        /// </summary>
        public override float SensorValue01
        {
            // Reads the primary variable straight from the device on every access; on error,
            // ManagerPropertyHartError is told this was a read (false).
            get
            {
                float sensorValue;
                HartError err = ReadPV(true, out sensorValue);
                ManagerPropertyHartError("SensorValue01", err, false);
                return sensorValue;
            }
        }      
        /// <summary>
        /// Read/Write Sensor 1 Unit
        /// </summary>
        public override byte SensorUnit01
        {
            // Reads the unit code on every access; the setter writes it straight to the device.
            get
            {
                byte sensorUnit;
                HartError err = ReadPVUnitCode(false, out sensorUnit);
                ManagerPropertyHartError("SensorUnit01", err, false);
                return sensorUnit;
            }
            set
            {
                HartError err = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }
        /// <summary>
        /// Read/Write Sensor 1 Type
        /// </summary>
        public override byte SensorType01
        {
            // Always sends command 190, which also refreshes the wire count as a side effect.
            get
            {
                HartError err = ReadSensorTypeAndWires(1);
                ManagerPropertyHartError("SensorType01", err, false);
                return _iSensor_Type_01.Value;
            }
            // Command 195 writes type and wires together, so the current cached wire count is
            // resent; read Wires01 first, or the device may receive whatever value the cache
            // happens to hold.
            set
            {
                HartError err = WriteSensorTypeAndWires(1, value, _iWire_01.Value);
                ManagerPropertyHartError("SensorType01", err, true);
            }
        }
        /// <summary>
        /// Read SensorClassType01 
        /// </summary>
        public override SensorClass SensorClassType01
        {
            // Classifies from the cached type only, so it sends no command; it stays None until a
            // type read or write reply has been parsed.
            get
            {
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.None; 
                }
            }

            // The class is derived from the sensor type, so assigning it has no effect.
            protected set
            {
                
            }
        }
        /// <summary>
        /// Read/Write Connect Wires
        /// </summary>
        public override byte Wires01
        {
            // Unlike SensorType01, this only goes to the device when the cached wire count is not
            // Good.
            get
            {   
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadSensorTypeAndWires(1);
                    ManagerPropertyHartError("Wires01", err, false);
                }
                return _iWire_01.Value;
            }
            set
            {   
                // Voltage and thermocouple inputs accept only two wires, so asking for 3 or 4
                // returns silently, with no command and no error; for example type 137 (TC Type K)
                // with value 3 is ignored. If the type is not cached as Good, the class is None
                // and the write goes ahead.
                if (value > 2 && (SensorClassType01 == SensorClass.Voltage || SensorClassType01 == SensorClass.TC))
                {
                    return;
                }
                // The cached type is resent with the new wire count, since command 195 always
                // carries both.
                HartError err = WriteSensorTypeAndWires(1, _iSensor_Type_01.Value, value);
                ManagerPropertyHartError("Wires01", err, true);
            }
        }
        /// <summary>
        /// Read/Write Wire Offset
        /// </summary>
        public override float Sensor2WireOffset01
        {
            // Sends command 202 on every read, which also refreshes the bias and the two unit
            // bytes.
            get
            {
                HartError err = ReadSensor2WireOffset(1);
                ManagerPropertyHartError("Sensor2WireOffset01", err, false);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {   
                HartError err = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", err, true);
            }
        }
        /// <summary>
        /// Public access to the cached offset-block fields filled by the command 202/203 parsers.
        /// </summary>
        public HValueStatus<float> iSensor_Bias_01
        {
            get { return _iSensor_Bias_01; }
            protected set { _iSensor_Bias_01 = value; }
        }
        public HValueStatus<byte> iSensor_Input_Unit_01
        {
            get { return _iSensor_Input_Unit_01; }
            protected set { _iSensor_Input_Unit_01 = value; }
        }
        public HValueStatus<byte> iSensor_Output_Unit_01
        {
            get { return _iSensor_Output_Unit_01; }
            protected set { _iSensor_Output_Unit_01 = value; }
        }
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Reports false until both type and wires have been parsed as Good, so the offset
                // stays disabled before the first read.
                if (iSensor_Type_01.Status != HValueStatus.Good || iWire_01.Status != HValueStatus.Good)
				{
                	return false;
                }
				else
				{
                    // The two-wire offset applies only to RTD or plain resistance inputs wired
                    // with exactly 2 wires.
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.Resistance) && iWire_01.Value == 2;
                }
            }
        }
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                if (iSensor_Type_01.Status != HValueStatus.Good || iWire_01.Status != HValueStatus.Good)
                {
                    return false;
                }
                else
                {
                    // The fixed CJC value is offered only for a thermocouple on 2 wires.
                    return SensorClassType01 == SensorClass.TC && iWire_01.Value == 2; 
                }
                    
            }
        }


        #endregion
        #region CJC
        /// <summary>
        /// Read/Write CJC Type
        /// </summary>
        public override byte CJCType01
        {
            // Always sends command 191; the unit and fixed value below reuse its cached reply and
            // only re-read when stale.
            get
            {
                HartError err = ReadCJCInfo(1);
                ManagerPropertyHartError("CJCType01", err, false);
                return _iCJC_Type_01.Value;
            }
            set
            {
                // Only the type byte is sent, so the CJC unit and fixed value on the device are
                // left as they are.
                HartError err = WriteCJCType(1, value);
                ManagerPropertyHartError("CJCType01", err, true);
            }
        }
        /// <summary>
        /// Read/Write CJC Unit
        /// </summary>
        public override byte CJCUnit01
        {
            get
            {
                if (!_iCJC_Unit_01.IsGood)
                {
                    HartError err = ReadCJCInfo(1);
                    ManagerPropertyHartError("CJCUnit01", err, false);
                }
                return _iCJC_Unit_01.Value;
            }
            // Only updates the cache, with no device write; the unit reaches the device with the
            // next CJCFixedValue01 write, which reads it through this property.
            set
            {
                _iCJC_Unit_01.Value = value;
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
        }
        /// <summary>
        /// Read/Write CJC Fixed Value
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError err = ReadCJCInfo(1);
                    ManagerPropertyHartError("CJCFixedValue01", err, false);
                }
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                // The value is sent together with the CJC unit, so set CJCUnit01 first if the unit
                // should change.
                HartError err = WriteCJCValue(1, value);
                ManagerPropertyHartError("CJCFixedValue01", err, true);
            }
        }
        /// <summary>
        /// 根据用户输入的值进行显示类型校准，此时必须先设置单位
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            // Write-only: it first resets the trim, then sends the new value together with the
            // unit currently read from the device.
            set
            {
                HartError err = WriteTrimValue(value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", err, true);
            }
        }
        public override byte SensorTrimRestore01
        {
            // Any assigned value triggers the reset; the byte itself is not used.
            set
            {
                HartError err = ResetSensorTrim();
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

        #endregion
        #region Sensor operations
        /// <summary>
        /// For sensor 1 the type and wire status are cleared before sending, so a failed exchange
        /// leaves them Unknown instead of stale Good values. Other sensor numbers send flag 250 and
        /// leave the cache alone.
        /// </summary>
        private HartError ReadSensorTypeAndWires(int sensorNo)
        {
            byte flag;
            if (sensorNo == 1)
            {
                flag = 0;
                _iSensor_Type_01.Status = HValueStatus.Unknown;
                _iWire_01.Status = HValueStatus.Unknown;
            }
            else
            {
                flag = 250;
            }
            return SendCommand(190, flag);
        }
        /// <summary>
        /// The request is the sensor flag, the type code and the wire count, in that order.
        /// </summary>
        private HartError WriteSensorTypeAndWires(int sensorNo, byte type, byte wire)
        {
            byte flag;
            if (sensorNo == 1)
            {
                flag = 0;
                _iSensor_Type_01.Status = HValueStatus.Unknown;
                _iWire_01.Status = HValueStatus.Unknown;
            }
            else
            {
                flag = 250;
            }
            return SendCommand(195, flag, type, wire);
        }
        /// <summary>
        /// All four fields of the offset block are cleared together, because a single command 202
        /// reply refills all four of them.
        /// </summary>
        private HartError ReadSensor2WireOffset(int sensorNo)
        {
            if (sensorNo == 1)
            {
                byte flag = 0;
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Unknown;
                _iSensor_Bias_01.Status = HValueStatus.Unknown;
                _iSensor_Input_Unit_01.Status = HValueStatus.Unknown;
                _iSensor_Output_Unit_01.Status = HValueStatus.Unknown;
                return SendCommand(202, flag);
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Builds the 11-byte request: 0, offset float, bias float, input unit, output unit. This
        /// matches the reply layout that Command203_ParseData reads.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                // Bias and units are resent unchanged, so they are fetched first if any is stale.
                // Otherwise the request would carry old or default values.
                if (!_iSensor_Bias_01.IsGood || !_iSensor_Input_Unit_01.IsGood || !_iSensor_Output_Unit_01.IsGood)
                {
                    HartError err = ReadSensor2WireOffset(1);
                    ManagerPropertyHartError("Sensor2WireOffset01", err, false);
                }
                byte[] value1 = BitConverter.GetBytes(value);
                // BitConverter returns bytes in host order, and reversing them sends the float
                // most significant byte first on a little-endian host.
                Array.Reverse(value1);
                byte[] value2 = BitConverter.GetBytes(_iSensor_Bias_01.Value);
                Array.Reverse(value2);
                List<byte> data = new List<byte>();
                data.Add(0);
                data.AddRange(value1);
                data.AddRange(value2);
                data.Add(_iSensor_Input_Unit_01.Value);
                data.Add(_iSensor_Output_Unit_01.Value);
                // Statuses are cleared only after the cached bias and units have been copied into
                // the request, so the request still holds their values; the reply then refills all
                // four fields.
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Unknown;
                _iSensor_Bias_01.Status = HValueStatus.Unknown;
                _iSensor_Input_Unit_01.Status = HValueStatus.Unknown;
                _iSensor_Output_Unit_01.Status = HValueStatus.Unknown;
                return SendCommand(203, data.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        ///  read CJC Type/Unit/Float value by byte.
        /// </summary>
        /// <param name="sensorNo"></param>
        /// <returns></returns>
        private HartError ReadCJCInfo(int sensorNo)
        {   
            if (sensorNo == 1)
            {
                _iCJC_Type_01.Status = HValueStatus.Unknown;
                _iCJC_Fixed_Value_01.Status = HValueStatus.Unknown;
                _iCJC_Unit_01.Status = HValueStatus.Unknown;
                return SendCommand(191, (byte)0);
            }
            return HartError.NoError;
        }
        private HartError WriteCJCType(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                // Only the type is cleared, because only the type comes back in the command 198
                // reply.
                _iCJC_Type_01.Status = HValueStatus.Unknown;
                return SendCommand(198, (byte)0, value);
            }
            return HartError.NoError;
        }

        /// <summary>
        /// write fixed value with unit 
        /// </summary>
        /// <param name="sensorNo"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private HartError WriteCJCValue(int sensorNo, float value)
        {
            // This default unit is used only when sensorNo is not 1, and in that case nothing is
            // sent.
            byte cjcUnit = 0xfc;
            if (sensorNo == 1)
            {
                // The unit is read before its status is cleared. Reversing the two steps would
                // make CJCUnit01 re-read the device and drop a unit set locally through its
                // setter.
                cjcUnit = CJCUnit01;
                _iCJC_Unit_01.Status = HValueStatus.Unknown;
                _iCJC_Fixed_Value_01.Status = HValueStatus.Unknown;
                byte[] data = BitConverter.GetBytes(value);
                Array.Reverse(data);
                List<byte> list = new List<byte>();
                // Request layout: 0, unit, then the 4 float bytes most significant first, which is
                // 6 bytes in all.
                list.Add((byte)0);
                list.Add(cjcUnit);
                list.AddRange(data);
                return SendCommand(199, list.ToArray());
            }
            return HartError.NoError;
        }
        private HartError WriteTrimValue(float value)
        {
            // Resets any previous trim (command 227) before applying the new point, then waits 500
            // ms before the next command.
            SensorTrimRestore01 = 1;
            Thread.Sleep(500);
            // The unit is read from the device here, so the trim value is taken in the unit the
            // device is currently set to.
            byte uintCode = SensorUnit01;
            byte[] data = BitConverter.GetBytes(value);
            Array.Reverse(data);
            List<byte> list = new List<byte>();
            // Request layout: 0, 1, unit code, then the 4 float bytes most significant first.
            list.Add(0);
            list.Add(1);
            list.Add(uintCode);
            list.AddRange(data);
            return SendCommand(226, list.ToArray());
        }
        private HartError ResetSensorTrim()
        {
            return SendCommand(227, (byte)0);
        }
        #endregion
        /// <summary>
        /// The base call fills lrv and urv; trimInfo is then rebuilt with the upper range first,
        /// for example urv 100 and lrv 0 give {"100", "0"}.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            trimInfo = new string[] { urv.ToString(), lrv.ToString() };
            // A failed range read leaves lrv or urv NaN.
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
        /// <summary>
        /// Only the name "SensorType01" is recognised, and reading it sends command 190. Codes not
        /// listed, such as 0x01 resistance or 0x81 millivolt, give null. The result, null included,
        /// is always stored in TransferSensor.
        /// </summary>
        public override TemperatureSensor GetTransferSensor(string sensorType)
        {
            TemperatureSensor sensor = null;
            byte? transferSensorType = null;
            if (sensorType == "SensorType01")
            {
                transferSensorType = SensorType01;
            }
            if (transferSensorType.HasValue)
            {
                switch (transferSensorType)
                {
                    // Case labels are the same codes as supportSensors in hex, for example 0x0C is
                    // 12 and 0x89 is 137.
                    case 0x0B: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt50_385; break;//Pt 50(385)
                    case 0x0C: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_385; break;//Pt 100(385)
                    case 0x0D: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt200_385; break;//Pt 200(385)
                    case 0x0E: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt500_385; break;//Pt 500(385)
                    case 0x0F: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt1000_385; break;//Pt 1000(385)
                    case 0x16: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Pt100_3916; break;//Pt 100(3916)
                    case 0x48: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Ni100_618; break;//Ni 100(618)
                    case 0x51: sensor = SelreFen.Formulae.Temperature.RTDS.RTD.Cu10_427; break;//Cu 10 (427)
                    case 0x83: sensor = SelreFen.Formulae.Temperature.TCS.TC.B; break;//Type B
                    case 0x84: sensor = SelreFen.Formulae.Temperature.TCS.TC.C; break;//Type C
                    case 0x85: sensor = SelreFen.Formulae.Temperature.TCS.TC.D; break;//Type D
                    case 0x86: sensor = SelreFen.Formulae.Temperature.TCS.TC.E; break;//Type E
                    case 0x88: sensor = SelreFen.Formulae.Temperature.TCS.TC.J; break;//Type J
                    case 0x89: sensor = SelreFen.Formulae.Temperature.TCS.TC.K; break;//Type K
                    case 0x8A: sensor = SelreFen.Formulae.Temperature.TCS.TC.N; break;//Type N
                    case 0x8B: sensor = SelreFen.Formulae.Temperature.TCS.TC.R; break;//Type R
                    case 0x8C: sensor = SelreFen.Formulae.Temperature.TCS.TC.S; break;//Type S
                    case 0x8D: sensor = SelreFen.Formulae.Temperature.TCS.TC.T; break;//Type T
                    case 0x8E: sensor = SelreFen.Formulae.Temperature.TCS.TC.L; break;//Type L
                    case 0x8F: sensor = SelreFen.Formulae.Temperature.TCS.TC.U; break;//Type U
                    default: break;
                }
            }
            this.TransferSensor = sensor;
            return sensor;
        }
        #region CommonMethods
        /// <summary>
        /// First rejects codes that are not in supportSensors, then classifies by range. For
        /// example 0x84 (132, TC Type C) gives TC and 0x15 (21, Pt50 JIS1604) gives RTD. A code
        /// such as 0x87 (135) is not in the table, so it returns None before any range test.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if(!supportSensors.ContainsKey(sensorType))
            {
                return SensorClass.None;
            }
            if (sensorType == 0x01 || sensorType == 0x02)
            {
                return SensorClass.Resistance;
            }
            if (sensorType == 0x81 || sensorType == 0x82)
            {
                return SensorClass.Voltage;
            }
            // 0x87 is left out of the thermocouple ranges, matching its absence from
            // supportSensors.
            if ((sensorType >= 0x83 && sensorType <= 0x86) || (sensorType >= 0x88 && sensorType <= 0x8F))
            {
                return SensorClass.TC;
            }
            if ((sensorType >= 0x0B && sensorType <= 0x0F)
                || sensorType == 0x15 || sensorType == 0x16
                || sensorType == 0x1F
                || (sensorType >= 0x1F && sensorType <= 0x23)
                || (sensorType >= 0x47 && sensorType <= 0x4A)
                || sensorType == 0x51 || sensorType == 0x52)
            {
                return SensorClass.RTD;
            }
            // Every code that reaches this point returns None, including 251.
            if (sensorType == 251)
            {
                return SensorClass.None;
            }
            return SensorClass.None;
        }
        #endregion
        #region Support Name

        /// <summary>
        /// The sensor number is not used in the lookup; codes not in supportSensors fall back to
        /// the base class name.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
	            return supportSensors[value];
            return base.GetSensorName(sensorNo, value);
        }
        /// <summary>
        /// Returns the dictionary held by this object, not a copy, for any sensor number, so
        /// changes made by callers also change GetSensorName and GetSensorClass.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return supportSensors;
        }
        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            else
            {
                return base.GetWiresName(value);
            }
        }
        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }
        /// <summary>
        /// Builds a new dictionary each call that holds only code 2, for screens that allow
        /// two-wire connection only.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> wires2 = new Dictionary<byte, string>();
            wires2.Add(2, supportWires1[2]);
            return wires2;
        }
        /// <summary>
        /// Sensors other than 1 get an empty string, and unknown codes for sensor 1 fall back to
        /// the base class.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                return base.GetCJCTypeName(1,value);
            }
            return string.Empty;
        }

        /// <summary>
        /// Sensors other than 1 get a new empty dictionary, so callers can list the entries without
        /// a null check.
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            if (sensorNo==1)
            {
                return supportCJCTypes01;
            }
            return new Dictionary<byte, string>();
        }
        #endregion
    }
}
