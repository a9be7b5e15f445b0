/*
 * Adapts a HART temperature transmitter base class to a device whose sensor, wiring, trim and
 * cold-junction settings travel in device-specific command frames numbered 130 to 135, plus 49 for
 * the sensor serial number. The constructor registers a reply parser per command number. Each
 * parser copies fixed byte offsets of the frame data into HValueStatus fields and marks them Good.
 * Public properties read through these fields: some ask the device on every get, others only when
 * the cached status is not Good. Writers mark the affected fields UnInit so later gets re-read
 * them, and most send a frame that repeats the cached companion values with one setting changed.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using System;
using System.Collections.Generic;
namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_006B_EF_03 : HartTemperatureTransmitterDevice
    {
        #region 变量

        /// <summary>
        /// Low nibble of byte 1 in command 130 and 131 data; the high nibble of that same byte
        /// holds the second sensor type, so every 131 writer rebuilds the byte from both parts.
        /// </summary>
        protected HValueStatus<byte> _iSensor_Mode; //传感器补偿系数

        /// <summary>
        /// 16-bit value carried high byte first, at data bytes 12–13 of command 130 and 3–4 of
        /// command 131; the 131 writers send the cached value back unchanged.
        /// </summary>
        protected HValueStatus<ushort> _iPtx_Value; //电阻值

        protected HValueStatus<byte> _iPot_Value; //电位计

        /// <summary>
        /// Filled by replies to commands 130, 132 and 134, and resent as the unit byte at the start
        /// of the 132 and 135 frames.
        /// </summary>
        protected HValueStatus<byte> _iTemperature_Unit; //温度单位

        /// <summary>
        /// Filled from data bytes 6–9 of a 134 or 135 reply; the CJC writers resend the cached
        /// value, so changing the type or fixed value keeps it.
        /// </summary>
        protected HValueStatus<float> _iCJC_Offset_Value; //冷端偏移值
        #endregion

        #region 构造函数,属性
        public VDD_006B_EF_03(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Keys each parser by its command number; the 135 entry shares the 134 layout, so its
            // parser delegates to it.
            this.TemperatureSensorsCommandParsers[130] = Command130_ParseData;
            this.TemperatureSensorsCommandParsers[131] = Command131_ParseData;
            this.TemperatureSensorsCommandParsers[49] = Command49_ParseData;
            this.TemperatureSensorsCommandParsers[134] = Command134_ParseData;
            this.TemperatureSensorsCommandParsers[135] = Command135_ParseData;
            this.TemperatureSensorsCommandParsers[133] = Command133_ParseData;
            this.TemperatureSensorsCommandParsers[132] = Command132_ParseData;
        }

        /// <summary>
        /// Decodes the full sensor block: byte 0 is the sensor 1 type, byte 1 the packed second
        /// type and mode, byte 2 wires, byte 3 unit, floats at 4, 8 and 15, the resistance value at
        /// 12–13 and the potentiometer byte at 14, so a reply needs at least 19 data bytes. An
        /// empty data field leaves every status as it was and still returns NoError.
        /// </summary>
        protected virtual HartError Command130_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_Type_01.Value = rcvFrame.Data[0];
                this._iSensor_Type_01.Status = HValueStatus.Good;
                // Example: byte 1 = 0x91 gives second type 9 here and mode 1 on the next field.
                this._iSensor_Type_02.Value = (byte)((rcvFrame.Data[1] & 0xF0) >> 4);
                this._iSensor_Type_02.Status = HValueStatus.Good;
                this._iSensor_Mode.Value = (byte)(rcvFrame.Data[1] & 0x0F);
                this._iSensor_Mode.Status = HValueStatus.Good;
                this._iWire_01.Value = rcvFrame.Data[2];
                this._iWire_01.Status = HValueStatus.Good;
                this._iTemperature_Unit.Value = rcvFrame.Data[3];
                this._iTemperature_Unit.Status = HValueStatus.Good;
                this._iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
                this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                // The two bytes are swapped because the frame sends the high byte first while
                // BitConverter reads host order; on a little-endian host 0x01, 0x2C at bytes 12–13
                // give 300.
                this._iPtx_Value.Value = BitConverter.ToUInt16(new byte[] { rcvFrame.Data[13], rcvFrame.Data[12] }, 0);
                this._iPtx_Value.Status = HValueStatus.Good;
                this._iPot_Value.Value = rcvFrame.Data[14];
                this._iPot_Value.Status = HValueStatus.Good;
                this._iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 15);
                this._iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reads the shorter 6-byte layout that the 131 writers send: type, packed second type and
        /// mode, wires, resistance value at 3–4 and potentiometer at 5. Unit, trim and offsets are
        /// not part of it and keep their current state.
        /// </summary>
        protected virtual HartError Command131_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_Type_01.Value = rcvFrame.Data[0];
                this._iSensor_Type_01.Status = HValueStatus.Good;
                this._iSensor_Type_02.Value = (byte)((rcvFrame.Data[1] & 0xF0) >> 4);
                this._iSensor_Type_02.Status = HValueStatus.Good;
                this._iSensor_Mode.Value = (byte)(rcvFrame.Data[1] & 0x0F);
                this._iSensor_Mode.Status = HValueStatus.Good;
                this._iWire_01.Value = rcvFrame.Data[2];
                this._iWire_01.Status = HValueStatus.Good;
                this._iPtx_Value.Value = BitConverter.ToUInt16(new byte[] { rcvFrame.Data[4], rcvFrame.Data[3] }, 0);
                this._iPtx_Value.Status = HValueStatus.Good;
                this._iPot_Value.Value = rcvFrame.Data[5];
                this._iPot_Value.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The serial number is three bytes, most significant first; a zero fourth byte fills the
        /// top of the 32-bit value, so 0x01 0x02 0x03 reads as 0x010203 (66051) on a little-endian
        /// host.
        /// </summary>
        protected HartError Command49_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_SN.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
                this._iSensor_SN.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Cold-junction block: byte 0 type, byte 1 unit, float fixed value at 2–5 and float offset
        /// at 6–9.
        /// </summary>
        protected HartError Command134_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iCJC_Type_01.Value = rcvFrame.Data[0];
                this._iCJC_Type_01.Status = HValueStatus.Good;
                this._iTemperature_Unit.Value = rcvFrame.Data[1];
                this._iTemperature_Unit.Status = HValueStatus.Good;
                this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                this._iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                this._iCJC_Offset_Value.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                this._iCJC_Offset_Value.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// A 135 reply is decoded with the 134 layout, the same 10-byte layout that WriteCJCType
        /// and WriteCJCValue send.
        /// </summary>
        protected HartError Command135_ParseData(HartFrame rcvFrame)
        {
            return Command134_ParseData(rcvFrame);
        }

        /// <summary>
        /// Two floats: the sensor 1 offset at bytes 0–3 and the sensor 2 offset at 4–7, matching
        /// the frame WriteSensor2WireOffset sends.
        /// </summary>
        protected HartError Command133_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                this._iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                this._iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Unit byte followed by the single-point trim float, the layout WriteTemperatureOffset and
        /// ResetTemperatureOffset send.
        /// </summary>
        protected HartError Command132_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iTemperature_Unit.Value = rcvFrame.Data[0];
                this._iTemperature_Unit.Status = HValueStatus.Good;
                this._iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// 补偿系数
        /// </summary>
        public HValueStatus<byte> iSensor_Mode
        {
            get
            {
                return _iSensor_Mode;
            }
            protected set
            {
                _iSensor_Mode = value;
            }
        }

        /// <summary>
        /// 电阻值
        /// </summary>
        public HValueStatus<ushort> iPtx_Value
        {
            get
            {
                return _iPtx_Value;
            }
            protected set
            {
                _iPtx_Value = value;
            }
        }

        /// <summary>
        /// 电位计
        /// </summary>
        public HValueStatus<byte> iPot_Value
        {
            get
            {
                return _iPot_Value;
            }
            protected set
            {
                _iPot_Value = value;
            }
        }

        /// <summary>
        /// 温度单位
        /// </summary>
        public HValueStatus<byte> iTemperature_Unit
        {
            get
            {
                return _iTemperature_Unit;
            }
            protected set
            {
                _iTemperature_Unit = value;
            }
        }

        /// <summary>
        /// 冷端偏移值
        /// </summary>
        public HValueStatus<float> iCJC_Offset_Value
        {
            get
            {
                return _iCJC_Offset_Value;
            }
            protected set
            {
                _iCJC_Offset_Value = value;
            }
        }
        #endregion

        #region 设置

        public override TrimInfoMode DeviceTrimInfoMode { get { return TrimInfoMode.NewTrimValue; } }

        #endregion

        #region 可配置项

        #region 传感器选项
        /// <summary>
        /// Fixed to true for this device, with no device read.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the live primary value from the device on every get; no field caches it.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float value;
                HartError hartError = ReadVolatilePV(out value);
                ManagerPropertyHartError("SensorValue01", hartError, false);
                return value;
            }

        }

        /// <summary>
        /// Both directions go to the device; the setter runs the overridden WritePVUnit, which also
        /// rewrites the sensor mode before the unit.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte value;
                HartError hartError = ReadPVUnitCode(false, out value);
                ManagerPropertyHartError("SensorUnit01", hartError, false);
                return value;
            }
            set
            {
                HartError hartError = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", hartError, true);
            }
        }

        /// <summary>
        /// 传感器1类型
        /// </summary>
        public override byte SensorType01
        {
            // Re-reads command 130 on every get before returning the type, unlike Wires01 and the
            // offsets, which use the cache while it is Good.
            get
            {
                HartError hartError = ReadSensorInfo();
                ManagerPropertyHartError("SensorType01", hartError, false);
                return this._iSensor_Type_01.Value;
            }
            set
            {
                HartError hartError = WriteSensorType(1, value);
                ManagerPropertyHartError("SensorType01", hartError, true);
            }
        }
        /// <summary>
        /// 传感器2类型
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                HartError hartError = ReadSensorInfo();
                ManagerPropertyHartError("SensorType02", hartError, false);
                return this._iSensor_Type_02.Value;
            }
            // Changing the second type also adjusts the wire code; see WriteSensorType.
            set
            {
                HartError hartError = WriteSensorType(2, value);
                ManagerPropertyHartError("SensorType02", hartError, true);
            }
        }

        /// <summary>
        /// 传感器1类型
        /// </summary>
        public override SensorClass SensorClassType01
        {
            // Computed from the cached type only, with no device read; it gives None until a
            // command 130 or 131 reply has made the type Good. The setter ignores its value.
            get
            {
                if (iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                return SensorClass.None;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// 传感器2类型
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                // Needs a second sensor type that is Good and nonzero; code 0 means single sensor
                // in supportSensors02 and yields None.
                if (iSensor_Type_01.IsGood && _iSensor_Type_02.IsGood && _iSensor_Type_02.Value != 0)
                {
                    return GetSensorClass(iSensor_Type_01.Value);
                }
                return SensorClass.None;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// The getter reads through ReadSensorSN; the setter sends only the low 24 bits (see
        /// WriteSensorSN).
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                UInt32 snValue = 0;
                HartError hartError = ReadSensorSN(false, out snValue);
                ManagerPropertyHartError("SensorSN01", hartError, false);
                return snValue;
            }
            set
            {
                HartError hartError = WriteSensorSN(value);
                ManagerPropertyHartError("SensorSN01", hartError, true);
            }
        }

        #endregion

        #region 传感器1
        public override byte Wires01
        {
            get
            {
                // Re-reads command 130 only when the cached wire code is not Good.
                if (!_iWire_01.IsGood)
                {
                    HartError hartError = ReadSensorInfo();
                    ManagerPropertyHartError("Wires01", hartError, false);
                }
                return this._iWire_01.Value;
            }
            set
            {
                HartError hartError = WriteWires(value);
                ManagerPropertyHartError("Wires01", hartError, true);
            }
        }

        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // Gives true only for a thermocouple wired with code 2 or 5 (2-wire or 2*2 wire in
                // supportWires1). If either status is not Good it returns false without a device
                // read.
                if (iSensor_Type_01.Status != HValueStatus.Good || iWire_01.Status != HValueStatus.Good)
                {
                    return false;
                }
                else
                {
                    return SensorClassType01 == SensorClass.TC && (iWire_01.Value == 2 || iWire_01.Value == 5);
                }
            }
        }


        public override byte CJCType01
        {
            get
            {
                // Reads command 134 on every get.
                HartError hartError = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", hartError, false);
                return this._iCJC_Type_01.Value;
            }
            set
            {
                HartError hartError = WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", hartError, true);
            }
        }

        public override float CJCFixedValue01
        {
            get
            {
                // Uses the cache first and sends command 134 only when the fixed value is not
                // Good.
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError hartError = ReadCJCInfo();
                    ManagerPropertyHartError("CJCFixedValue01", hartError, false);
                }
                return this._iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError hartError = WriteCJCValue(value);
                ManagerPropertyHartError("CJCFixedValue01", hartError, true);
            }
        }

        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Uses the cached wire value whatever its status: codes 2 and 5 enable the sensor
                // 1 offset, and only code 5 enables the sensor 2 offset.
                return _iWire_01.Value == 2 || _iWire_01.Value == 5;
            }
        }

        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                return _iWire_01.Value == 5;
            }
        }

        public override float Sensor2WireOffset01
        {
            get
            {
                // Command 130 carries both 2-wire offsets, so ReadSensorInfo refreshes them.
                if (!_iSensor_2Wire_Offset_01.IsGood)
                {
                    HartError hartError = ReadSensorInfo();
                    ManagerPropertyHartError("Sensor2WireOffset01", hartError, false);
                }
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError hartError = WriteSensor2WireOffset(1, value);
                ManagerPropertyHartError("Sensor2WireOffset01", hartError, true);
            }
        }

        public override float Sensor2WireOffset02
        {
            get
            {
                if (!_iSensor_2Wire_Offset_02.IsGood)
                {
                    HartError hartError = ReadSensorInfo();
                    ManagerPropertyHartError("Sensor2WireOffset02", hartError, false);
                }
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                HartError hartError = WriteSensor2WireOffset(2, value);
                ManagerPropertyHartError("Sensor2WireOffset02", hartError, true);
            }
        }

        /// <summary>
        /// The getter shows the trim stored in the device; the setter takes a reference
        /// temperature, not a trim, and WriteTemperatureOffset derives the trim from it.
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            get
            {
                if (!_iSensor_Trim_Single_Point_01.IsGood)
                {
                    HartError hartError = ReadSensorInfo();
                    ManagerPropertyHartError("SensorTrimSinglePoint01", hartError, false);
                }
                return _iSensor_Trim_Single_Point_01.Value;
            }
            set
            {
                HartError hartError = WriteTemperatureOffset(value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", hartError, true);
            }
        }

        /// <summary>
        /// Set-only: any assigned value resets the trim to 0, and the value itself is ignored.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError hartError = ResetTemperatureOffset();
                ManagerPropertyHartError("SensorTrimRestore01", hartError, true);
            }
        }
        #endregion

        #endregion

        #region method

        /// <summary>
        /// Marks every field carried by command 130 as UnInit before sending, so a failed or empty
        /// reply leaves them not Good and the cached getters retry on their next call. The request
        /// carries no data.
        /// </summary>
        protected HartError ReadSensorInfo()
        {
            //清空之前的配置信息;
            _iSensor_Type_01.Status = HValueStatus.UnInit;
            _iSensor_Type_02.Status = HValueStatus.UnInit;
            _iSensor_Mode.Status = HValueStatus.UnInit;
            _iWire_01.Status = HValueStatus.UnInit;
            _iTemperature_Unit.Status = HValueStatus.UnInit;
            _iSensor_Trim_Single_Point_01.Status = HValueStatus.UnInit;
            _iSensor_2Wire_Offset_01.Status = HValueStatus.UnInit;
            _iSensor_2Wire_Offset_02.Status = HValueStatus.UnInit;
            _iPtx_Value.Status = HValueStatus.UnInit;
            _iPot_Value.Status = HValueStatus.UnInit;

            return SendCommand(130, null);
        }

        /// <summary>
        /// Rewrites one sensor type through command 131, which carries both types, mode, wires,
        /// resistance value and potentiometer together, so those must be cached first. The new type
        /// also adjusts the wire code and the mode, as traced below. A sensorNo other than 1 or 2
        /// sends nothing and returns NoError.
        /// </summary>
        protected virtual HartError WriteSensorType(int sensorNo, byte type)
        {
            if (sensorNo == 1)
            {
                // A failed refresh is only reported; the frame is still built from whatever values
                // are cached.
                if (!this._iSensor_Mode.IsGood || !this._iSensor_Type_02.IsGood || !this._iWire_01.IsGood
                    || !this._iPtx_Value.IsGood || !this._iPot_Value.IsGood)
                {
                    HartError hartError = ReadSensorInfo();
                    ManagerPropertyHartError("SensorType01", hartError, false);
                }
                SensorClass sensorClass = GetSensorClass(type);
                // Wiring rules for sensor 1: with a second sensor set, the wire code becomes 5;
                // without one, a thermocouple or voltage type forces 2, and resistance or RTD
                // types keep the current code. Example: type 9 (TC) with second type 0 sets wires
                // to 2.
                if (_iSensor_Type_02.Value != 0)
                {
                    _iWire_01.Value = 5;
                }
                else
                {
                    if (sensorClass == SensorClass.TC || sensorClass == SensorClass.V)
                    {
                        _iWire_01.Value = 2;
                    }
                }
                // Reading SensorUnit01 here sends a unit read to the device before the frame is
                // built.
                _iSensor_Mode.Value = GetSensorMode(SensorInfoEditType.SensorType, type, this.SensorUnit01);

                // Marked UnInit before sending so the next get re-reads what the device accepted;
                // the Value fields still hold the settings used to build the frame below.
                this._iSensor_Type_01.Status = HValueStatus.UnInit;
                this._iSensor_Type_02.Status = HValueStatus.UnInit;
                this._iSensor_Mode.Status = HValueStatus.UnInit;
                this._iWire_01.Status = HValueStatus.UnInit;
                this._iPtx_Value.Status = HValueStatus.UnInit;
                this._iPot_Value.Status = HValueStatus.UnInit;

                // Packs the second type in the high nibble and the mode in the low nibble; type 9
                // with mode 1 gives 0x91.
                byte sensorModeTemp = (byte)((this._iSensor_Type_02.Value << 4) | this._iSensor_Mode.Value);
                // GetBytes gives host order, and reversing puts the high byte first on a
                // little-endian host, so 300 goes out as 0x01, 0x2C.
                byte[] ptxvalue = BitConverter.GetBytes(this._iPtx_Value.Value);
                Array.Reverse(ptxvalue);
                return SendCommand(131, type, sensorModeTemp, this._iWire_01.Value, ptxvalue[0], ptxvalue[1], this._iPot_Value.Value);
            }
            else if (sensorNo == 2)
            {
                if (!this._iSensor_Mode.IsGood || !this._iSensor_Type_01.IsGood || !this._iWire_01.IsGood
                    || !this._iPtx_Value.IsGood || !this._iPot_Value.IsGood)
                {
                    HartError hartError = ReadSensorInfo();
                    ManagerPropertyHartError("SensorType02", hartError, false);
                }
                SensorClass sensorClass = GetSensorClass(_iSensor_Type_01.Value);
                // A nonzero second type needs wire code 5; clearing it turns code 5 back to 2, and
                // any other code stays.
                if (type != 0)
                {
                    _iWire_01.Value = 5;
                }
                else
                {
                    if (_iWire_01.Value == 5)
                    {
                        _iWire_01.Value = 2;
                    }
                    
                }
                _iSensor_Mode.Value = GetSensorMode(SensorInfoEditType.SensorType, type, this.SensorUnit01);

                this._iSensor_Type_01.Status = HValueStatus.UnInit;
                this._iSensor_Type_02.Status = HValueStatus.UnInit;
                this._iSensor_Mode.Status = HValueStatus.UnInit;
                this._iWire_01.Status = HValueStatus.UnInit;
                this._iPtx_Value.Status = HValueStatus.UnInit;
                this._iPot_Value.Status = HValueStatus.UnInit;

                // Takes the new type straight from the argument for the high nibble, because
                // _iSensor_Type_02 is not updated before sending.
                byte sensorModeTemp = (byte)((type << 4) | _iSensor_Mode.Value);
                byte[] ptxvalue = BitConverter.GetBytes(this._iPtx_Value.Value);
                Array.Reverse(ptxvalue);
                return SendCommand(131, _iSensor_Type_01.Value, sensorModeTemp, this._iWire_01.Value, ptxvalue[0], ptxvalue[1], this._iPot_Value.Value);
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Derives the mode nibble from either a sensor type or a unit, starting from the cached
        /// mode. For a type edit, the resistance and voltage classes give 0, while RTD,
        /// thermocouple and None keep the cached mode. For a unit edit, codes 0x20 to 0x23 give 1
        /// and any other code gives 0, so 0x21 gives 1 and 0x24 gives 0. The type argument plays no
        /// part in a unit edit.
        /// </summary>
        protected byte GetSensorMode(SensorInfoEditType editType, byte type, byte unit)
        {
            byte sensorMode = _iSensor_Mode.Value;
            switch (editType)
            {
                case SensorInfoEditType.SensorType:
                    switch (GetSensorClass(type))
                    {
                        case SensorClass.Resistance:
                            sensorMode = 0;
                            break;
                        case SensorClass.V:
                            sensorMode = 0;
                            break;
                        case SensorClass.RTD:
                            break;
                        case SensorClass.TC:
                            break;
                    }
                    break;
                case SensorInfoEditType.SensorUnit:
                    if (unit >= 0x20 && unit <= 0x23)
                    {
                        sensorMode = 1;
                    }
                    else
                    {
                        sensorMode = 0;
                    }
                    break;
            }
            return sensorMode;
        }

        /// <summary>
        /// Sends command 131 with only the mode nibble replaced. The mode must fit in 4 bits,
        /// because it is ORed into the same byte as the second sensor type and any higher bit would
        /// merge into that type's nibble.
        /// </summary>
        public virtual HartError WriteSensorMode(byte mode)
        {
            if (!this._iSensor_Type_01.IsGood || !this._iSensor_Type_02.IsGood || !this._iWire_01.IsGood
                || !this._iPtx_Value.IsGood || !this._iPot_Value.IsGood)
            {
                // A failed refresh is reported but does not stop the write.
                HartError hartError = ReadSensorInfo();
                ManagerPropertyHartError("SensorType01", hartError, false);
            }

            _iSensor_Type_01.Status = HValueStatus.UnInit;
            _iSensor_Type_02.Status = HValueStatus.UnInit;
            this._iSensor_Mode.Status = HValueStatus.UnInit;
            this._iWire_01.Status = HValueStatus.UnInit;
            this._iPtx_Value.Status = HValueStatus.UnInit;
            this._iPot_Value.Status = HValueStatus.UnInit;

            byte sensorModeTemp = (byte)((this._iSensor_Type_02.Value << 4) | mode);
            byte[] ptxvalue = BitConverter.GetBytes(this._iPtx_Value.Value);
            Array.Reverse(ptxvalue);
            return SendCommand(131, this._iSensor_Type_01.Value, sensorModeTemp, this._iWire_01.Value, ptxvalue[0], ptxvalue[1], this._iPot_Value.Value);
        }

        /// <summary>
        /// Writes the mode that matches the new unit first, waits, then lets the base class write
        /// the unit. The mode write's error goes only to ManagerPropertyHartError; the method
        /// returns the result of the base unit write.
        /// </summary>
        public override HartError WritePVUnit(byte pvUnitCode)
        {
            this._iSensor_Mode.Value = this.GetSensorMode(SensorInfoEditType.SensorUnit, this._iSensor_Type_01.Value, pvUnitCode);
            HartError hartError = WriteSensorMode(_iSensor_Mode.Value);
            ManagerPropertyHartError("SensorType01", hartError, true);
            // Blocks the calling thread for 2000 ms between the mode write and the unit write.
            System.Threading.Thread.Sleep(2000);
            return base.WritePVUnit(pvUnitCode);
        }

        /// <summary>
        /// Sends the serial number as three bytes, most significant first. On a little-endian host,
        /// GetBytes plus Reverse give big-endian order and the copy drops the top byte, so 66051
        /// (0x00010203) goes out as 0x01 0x02 0x03; any value above 0xFFFFFF loses its top byte.
        /// </summary>
        protected HartError WriteSensorSN(uint snValue)
        {
            this._iSensor_SN.Status = HValueStatus.UnInit;
            byte[] sn = BitConverter.GetBytes(snValue);
            Array.Reverse(sn);
            byte[] snNew = new byte[3];
            Array.Copy(sn, 1, snNew, 0, snNew.Length);
            return SendCommand(49, snNew[0], snNew[1], snNew[2]);
        }

        /// <summary>
        /// Writes the wire code through command 131 and keeps the two-sensor setup consistent. Code
        /// 5 with no second sensor sets the second type to 9, the first entry in supportSensors02.
        /// Codes 3 and 4 clear the second type to 0. Code 2 and any other code leave it as it is.
        /// The frame carries the wire argument as given, not the cached _iWire_01.
        /// </summary>
        protected virtual HartError WriteWires(byte wire)
        {
            if (!this._iSensor_Mode.IsGood || !this._iSensor_Type_02.IsGood || !this._iSensor_Type_01.IsGood
                || !this._iPtx_Value.IsGood || !this._iPot_Value.IsGood)
            {
                HartError hartError = ReadSensorInfo();
                ManagerPropertyHartError("SensorType01", hartError, false);
            }
            if (wire == 5)
            {
                if (this._iSensor_Type_02.Value == 0)
                {
                    this._iSensor_Type_02.Value = 9;
                }
            }
            else if (wire == 3 || wire == 4)
            {
                if (this._iSensor_Type_02.Value != 0)
                {
                    this._iSensor_Type_02.Value = 0;
                }
            }

            this._iSensor_Type_01.Status = HValueStatus.UnInit;
            this._iSensor_Type_02.Status = HValueStatus.UnInit;
            this._iSensor_Mode.Status = HValueStatus.UnInit;
            this._iWire_01.Status = HValueStatus.UnInit;
            this._iPtx_Value.Status = HValueStatus.UnInit;
            this._iPot_Value.Status = HValueStatus.UnInit;

            byte sensorModeTemp = (byte)((this._iSensor_Type_02.Value << 4) | this._iSensor_Mode.Value);
            byte[] ptxvalue = BitConverter.GetBytes(this._iPtx_Value.Value);
            Array.Reverse(ptxvalue);
            return SendCommand(131, this._iSensor_Type_01.Value, sensorModeTemp, wire, ptxvalue[0], ptxvalue[1], this._iPot_Value.Value);
        }

        /// <summary>
        /// Marks the four fields of the 134 block UnInit and requests the block with no data.
        /// </summary>
        protected HartError ReadCJCInfo()
        {
            this._iCJC_Type_01.Status = HValueStatus.UnInit;
            this._iTemperature_Unit.Status = HValueStatus.UnInit;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.UnInit;
            this._iCJC_Offset_Value.Status = HValueStatus.UnInit;
            return SendCommand(134, null);
        }

        /// <summary>
        /// Command 135 rewrites the whole cold-junction block, so the unit, fixed value and offset
        /// are refreshed first when any of them is not Good, then resent with the new type. The
        /// frame is type, unit, fixed float and offset float, 10 bytes in all.
        /// </summary>
        protected HartError WriteCJCType(byte cjcType)
        {
            if (!this._iCJC_Fixed_Value_01.IsGood || !this._iTemperature_Unit.IsGood || !this._iCJC_Offset_Value.IsGood)
            {
                HartError hartError = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", hartError, false);
            }
            this._iCJC_Type_01.Status = HValueStatus.UnInit;
            this._iTemperature_Unit.Status = HValueStatus.UnInit;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.UnInit;
            this._iCJC_Offset_Value.Status = HValueStatus.UnInit;
            List<byte> sendBuffer = new List<byte>();
            sendBuffer.Add(cjcType);
            sendBuffer.Add(this._iTemperature_Unit.Value);
            sendBuffer.AddRange(Hart.FloatToBytes(_iCJC_Fixed_Value_01.Value));
            sendBuffer.AddRange(Hart.FloatToBytes(_iCJC_Offset_Value.Value));

            return SendCommand(135, sendBuffer.ToArray());
        }

        /// <summary>
        /// Builds the same 135 frame as WriteCJCType, but with the new fixed value and the cached
        /// type.
        /// </summary>
        protected HartError WriteCJCValue(float value)
        {
            if (!this._iCJC_Type_01.IsGood || !this._iTemperature_Unit.IsGood || !this._iCJC_Offset_Value.IsGood)
            {
                HartError hartError = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", hartError, false);
            }
            this._iCJC_Type_01.Status = HValueStatus.UnInit;
            this._iTemperature_Unit.Status = HValueStatus.UnInit;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.UnInit;
            this._iCJC_Offset_Value.Status = HValueStatus.UnInit;
            List<byte> sendBuffer = new List<byte>();
            sendBuffer.Add(_iCJC_Type_01.Value);
            sendBuffer.Add(this._iTemperature_Unit.Value);
            sendBuffer.AddRange(Hart.FloatToBytes(value));
            sendBuffer.AddRange(Hart.FloatToBytes(_iCJC_Offset_Value.Value));
            return SendCommand(135, sendBuffer.ToArray());
        }

        /// <summary>
        /// Command 133 sets both offsets at once, so the offset that is not being changed is resent
        /// from the cache as it is; no read is made, even when its status is not Good. A sensorNo
        /// other than 1 or 2 sends nothing.
        /// </summary>
        protected HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                this._iSensor_2Wire_Offset_01.Status = HValueStatus.UnInit;
                this._iSensor_2Wire_Offset_02.Status = HValueStatus.UnInit;
                List<byte> sendBuffer01 = new List<byte>();
                sendBuffer01.AddRange(Hart.FloatToBytes(value));
                sendBuffer01.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_02.Value));

                return SendCommand(133, sendBuffer01.ToArray());
            }
            else if (sensorNo == 2)
            {
                this._iSensor_2Wire_Offset_01.Status = HValueStatus.UnInit;
                this._iSensor_2Wire_Offset_02.Status = HValueStatus.UnInit;
                List<byte> sendBuffer01 = new List<byte>();
                sendBuffer01.AddRange(Hart.FloatToBytes(_iSensor_2Wire_Offset_01.Value));
                sendBuffer01.AddRange(Hart.FloatToBytes(value));

                return SendCommand(133, sendBuffer01.ToArray());
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Turns a reference temperature into a new single-point trim. The current trim comes from
        /// SensorTrimSinglePoint01, which may send command 130, and the live value comes from a
        /// primary value read. Example: reference 25.0, measured 24.6 and current trim 0.3 send
        /// 25.0 - 24.6 + 0.3 = 0.7.
        /// </summary>
        protected HartError WriteTemperatureOffset(float refValue)
        {
            List<byte> sendBuffer = new List<byte>();

            //补偿值=传感器工厂校准零点值-传感器当前测量值+用户人工填写的温度值
            float singlePointTemp = this.SensorTrimSinglePoint01;
            float value = this.SensorValue01;
            // Only the statuses change here; the frame below still carries the cached unit value.
            this._iTemperature_Unit.Status = HValueStatus.UnInit;
            this._iSensor_Trim_Single_Point_01.Status = HValueStatus.UnInit;
            sendBuffer.Add(this._iTemperature_Unit.Value);
            sendBuffer.AddRange(Hart.FloatToBytes(refValue - value + singlePointTemp));

            return SendCommand(132, sendBuffer.ToArray());
        }

        /// <summary>
        /// Sends a trim of 0 with the cached unit, read first when it is not good.
        /// </summary>
        protected HartError ResetTemperatureOffset()
        {
            // Unlike the other writers, a failed refresh here stops the method and returns the
            // error instead of sending.
            if (!this._iTemperature_Unit.IsGood)
            {
                HartError error = ReadSensorInfo();
                if (error != HartError.NoError)
                    return error;
            }
            List<byte> sendBuffer = new List<byte>();
            sendBuffer.Add(this._iTemperature_Unit.Value);
            sendBuffer.AddRange(Hart.FloatToBytes(0));
            this._iTemperature_Unit.Status = HValueStatus.UnInit;
            this._iSensor_Trim_Single_Point_01.Status = HValueStatus.UnInit;
            return SendCommand(132, sendBuffer.ToArray());
        }

        /// <summary>
        /// Fills trimInfo with the upper range value first and the lower one second: lrv -50 and
        /// urv 150 give {"150", "-50"}. ToString formats with the current culture.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            trimInfo = new string[2] { urv.ToString(), lrv.ToString() };

            // The base call always returns false; a failed read leaves lrv or urv NaN.
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
        #endregion

        #region 选项内容
        /// <summary>
        /// Classifies only codes listed in supportSensors01, checked in this order: resistance 3,
        /// 4, 20, 21; voltage 15, 16, 18, 19, 23; thermocouple 5 to 14; RTD 0, 1, 2, 22. Code 17 is
        /// listed but matches no group, so it gives None like any unlisted code. Example: 9 gives
        /// TC.
        /// </summary>
        protected virtual SensorClass GetSensorClass(byte sensorType)
        {
            if (supportSensors01.ContainsKey(sensorType))
            {
                //电阻
                if (sensorType == 3 || sensorType == 4 || sensorType == 20 || sensorType == 21)
                {
                    return SensorClass.Resistance;
                }
                //电压
                if (sensorType == 15 || sensorType == 16 || sensorType == 18 || sensorType == 19 || sensorType == 23)
                {
                    return SensorClass.V;
                }
                //热电偶
                if (sensorType >= 0x05 && sensorType <= 0x0E)
                {
                    return SensorClass.TC;
                }
                //热电阻
                if (sensorType == 0 || sensorType == 22 || sensorType == 1 || sensorType == 2)
                {
                    return SensorClass.RTD;
                }
            }
            return SensorClass.None;
        }

        /// <summary>
        /// Sensor 1 type codes with their display names; GetSensorClass also uses this table as its
        /// gate.
        /// </summary>
        protected Dictionary<byte, string> supportSensors01 = new Dictionary<byte, string>()
        {
            {0, "Pt100"},
            {22, "Pt10-1000"},
            {1, "JPt100"},
            {2, "Ni100"},
            {5, "TC type K"},
            {6, "TC type L"},
            {7,"TC type N"},
            {8,"TC type R"},
            {9, "TC type S"},
            {10,"TC type T"},
            {11,"TC type B"},
            {12,"TC type E"},
            {13,"TC type J"},
            {14,"TC type U"},
            {15,"voltage 1"},
            {18,"voltage 2"},
            {19,"voltage 3"},
            {16,"voltage 4"},
            {3, "res 1"},
            {20,"res 2"},
            {21,"res 3"},
            {4, "res 4"},
            {17, "custom"},
            {23,"Potentiometer"},
        };

        public enum SensorInfoEditType
        {
            SensorType,
            SensorUnit
        }
        /// <summary>
        /// Second-sensor codes, where 0 means a single sensor; WriteWires picks 9 when the wiring
        /// becomes code 5.
        /// </summary>
        protected Dictionary<byte, string> supportSensors02 = new Dictionary<byte, string>()
        {
            {9,"Sensor 1, Sensor 2 redundant"},
            {10,"Average, redundant"},
            {11,"Minimum, redundant"},
            {12,"Maximum, redundant"},
            {13,"Difference"},
            {0, "Single sensor"},
        };
        

        /// <summary>
        /// Wire codes; codes 2 and 5 are the ones for which the 2-wire offsets apply.
        /// </summary>
        protected Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            {2,"2Wire"},
            {3,"3Wire"},
            {4,"4Wire"},
            {5,"2*2 wire (dual sensor)"},
        };

        protected Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>() { 
            {0,"off"},
            {1,"fixed"},
            {2,"internal"},
            {3,"external PT100"}
        };

        /// <summary>
        /// Looks up the local tables and falls back to the base class for unknown codes or other
        /// sensor numbers.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportSensors01.ContainsKey(value))
                    return supportSensors01[value];
            }
            else if (sensorNo == 2)
            {
                if (supportSensors02.ContainsKey(value))
                    return supportSensors02[value];
            }
            return base.GetSensorName(sensorNo,value);
        }

        /// <summary>
        /// Returns the field itself, not a copy, so a caller that edits it changes this device's
        /// lookups, including GetSensorClass.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                return supportSensors01;
            }
            else if (sensorNo == 2)
            {
                return supportSensors02;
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
            return supportWires1;
        }

        /// <summary>
        /// Builds a new table holding only codes 2 and 5; it throws KeyNotFoundException if either
        /// key is missing from supportWires1.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> dicWires = new Dictionary<byte, string>();
            dicWires.Add(2, supportWires1[2]);
            dicWires.Add(5, supportWires1[5]);
            return dicWires;
        }

        /// <summary>
        /// Only sensor 1 has cold-junction types here; other sensor numbers get an empty string
        /// without a base call.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                return base.GetCJCTypeName(1, value);
            }
            return string.Empty;
        }

        /// <summary>
        /// Ignores sensorNo and returns the table field itself.
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return supportCJCTypes01;
        }

        #endregion



    }
}
