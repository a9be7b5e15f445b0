/*
 * Adapts a HART temperature transmitter base class to a set of device-specific commands. The
 * constructor registers reply parsers for commands 130–135 and 49. Each parser copies reply bytes
 * into cached HValueStatus fields and marks each field NotEqual. Public properties return those
 * caches: sensor type and CJC type send a read on every access, while the others read only when
 * the cached value's IsGood is false. Errors are passed to ManagerPropertyHartError. Commands 131
 * and 135 carry several settings in one frame, so each writer first refreshes the values it will
 * not change, marks the affected fields EqualButUncertain, and then sends the command.
 */
using System.Collections.Generic;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD {
    public class VDD_006B_EF_02 : HartTemperatureTransmitterDevice {

        //C131---传感器类型，模式，线制，PTX值
        protected HValueStatus<byte> _iSensor_Mode;
        /// <summary>
        /// Holds a 16-bit value that travels big-endian in both command 130 and 131 replies and in
        /// every command 131 request.
        /// </summary>
        protected HValueStatus<ushort> _iPtx_Value;

        //C132---温度单位，单点校准补偿值
        protected HValueStatus<byte> _iTemperature_Unit;

        //C135---CJC偏移值
        protected HValueStatus<float> _iCJC_Offset_Value;

        /// <summary>
        /// Tells GetSensorMode which rule to apply: keep or reset the mode after a sensor type
        /// change, or derive it from a unit code.
        /// </summary>
        public enum SensorInfoEditType
        {
            SensorType = 0,
            SensorUnit
        }

        /// <summary>
        /// Keys are the device's sensor type codes. GetSensorClass returns None for any code
        /// missing here. GetSensorNames hands out this same instance, not a copy.
        /// </summary>
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>() 
        { 
            {0,"Pt100"},
            {22,"Pt10-1000"},
            {1,"JPt100"},
            {2,"Ni100"},
            {5,"TC type K"},
            {6,"TC type L"},
            {7,"TC type N"},
            {8,"TC type R"},
            {9,"TC type S"},
            {10,"TC type T"},
            {11,"TC type B"},
            {12,"TC type E"},
            {13,"TC type J"},
            {14,"TC type U"},
            {15,"voltage 1"},
            {18,"voltage 2"},
            {19,"voltage 3"},
            {16,"voltage 4"},
            {3,"res 1"},
            {20,"res 2"},
            {21,"res 3"},
            {4,"res 4"},
            {17,"custom"}
        };

        /// <summary>
        /// Wiring codes shown as names. Get2WireName builds its one-entry table from key 2.
        /// </summary>
        protected Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>() 
        { 
            {2,"2Wire"},
            {3,"3Wire"},
            {4,"4Wire"},
        };

        /// <summary>
        /// CJC type names, consulted by GetCJCTypeName only for sensor 1.
        /// </summary>
        protected Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            {0,"off"},
            {1,"fixed"},
            {2,"internal"},
            {3,"external PT100"}
        };
          
        /// <summary>
        /// Links each command number to the method that decodes its reply data. Command 135 is
        /// linked to a parser that reuses 134's layout, because both replies share one format.
        /// </summary>
        public VDD_006B_EF_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier) 
        {
            //C130/131发送命令数据解析
            TemperatureSensorsCommandParsers[(byte)130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[(byte)131] = Command131_ParseData;
            //C49 解析数据应答
            TemperatureSensorsCommandParsers[(byte)49] = Command49_ParseData;

            TemperatureSensorsCommandParsers[(byte)134] = Command134_ParseData;
            TemperatureSensorsCommandParsers[(byte)135] = Command135_ParseData;

            TemperatureSensorsCommandParsers[(byte)133] = Command133_ParseData;
            TemperatureSensorsCommandParsers[(byte)132] = Command132_ParseData;
        }

        #region 解析C130指令
        /// <summary>
        /// Reply layout: byte 0 sensor type, 1 mode, 2 wires, 3 temperature unit, 4–7 single-point
        /// trim float, 8–11 two-wire offset float, 12–13 PTX value with the high byte first.
        /// </summary>
        protected virtual HartError Command130_ParseData(HartFrame rcvFrame)
        {
            // This guard checks only that some data arrived. An empty reply leaves every cache
            // untouched and still returns NoError.
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.NotEqual;

                _iSensor_Mode.Value = rcvFrame.Data[1];
                _iSensor_Mode.Status = HValueStatus.NotEqual;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.NotEqual;

                _iTemperature_Unit.Value = rcvFrame.Data[3];
                _iTemperature_Unit.Status = HValueStatus.NotEqual;

                _iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.NotEqual;

                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.NotEqual;

                // The two bytes are swapped before BitConverter reads them. On a little-endian
                // host, reply bytes 0x03,0xE8 become {0xE8,0x03}, which gives 1000.
                _iPtx_Value.Value = System.BitConverter.ToUInt16(new byte[] { rcvFrame.Data[13], rcvFrame.Data[12] }, 0);
                _iPtx_Value.Status = HValueStatus.NotEqual;
            }

            return HartError.NoError;
        }
        #endregion

        #region 解析C131指令
        /// <summary>
        /// The reply uses the same five-byte layout as the command 131 request: type, mode, wires,
        /// then PTX big-endian at bytes 3–4.
        /// </summary>
        protected virtual HartError Command131_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.NotEqual;

                _iSensor_Mode.Value = rcvFrame.Data[1];
                _iSensor_Mode.Status = HValueStatus.NotEqual;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.NotEqual;

                _iPtx_Value.Value = System.BitConverter.ToUInt16(new byte[] { rcvFrame.Data[4], rcvFrame.Data[3] }, 0);
                _iPtx_Value.Status = HValueStatus.NotEqual;
            }

            return HartError.NoError;
        }
        #endregion        

        #region 解析C49
        /// <summary>
        /// The serial number is three big-endian bytes, padded with a zero high byte. For example,
        /// reply bytes 0x01,0x02,0x03 become {0x03,0x02,0x01,0x00}, which gives 0x010203 = 66051.
        /// </summary>
        protected HartError Command49_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_SN.Value = System.BitConverter.ToUInt32(
                    new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
                _iSensor_SN.Status = HValueStatus.NotEqual;
            }

            return HartError.NoError;
        }

        #endregion

        /// <summary>
        /// Reply layout: byte 0 CJC type, 1 temperature unit, 2–5 fixed CJC float, 6–9 CJC offset
        /// float. The unit field is shared with the command 130 and 132 parsers, so whichever reply
        /// arrives last sets it.
        /// </summary>
        protected HartError Command134_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iCJC_Type_01.Value = rcvFrame.Data[0];
                _iCJC_Type_01.Status = HValueStatus.NotEqual;

                _iTemperature_Unit.Value = rcvFrame.Data[1];
                _iTemperature_Unit.Status = HValueStatus.NotEqual;

                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                _iCJC_Fixed_Value_01.Status = HValueStatus.NotEqual;

                _iCJC_Offset_Value.Value = Hart.BytesToFloat(rcvFrame.Data, 6);
                _iCJC_Offset_Value.Status = HValueStatus.NotEqual;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// The reply to the command 135 write echoes the command 134 layout, so it is decoded the
        /// same way.
        /// </summary>
        protected HartError Command135_ParseData(HartFrame rcvFrame)
        {
            return Command134_ParseData(rcvFrame);
        }


        /// <summary>
        /// The reply holds only the two-wire offset float at byte 0.
        /// </summary>
        protected HartError Command133_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 0);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.NotEqual;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Reply layout: unit at byte 0, single-point trim float at bytes 1–4.
        /// </summary>
        protected HartError Command132_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iTemperature_Unit.Value = rcvFrame.Data[0];
                _iTemperature_Unit.Status = HValueStatus.NotEqual;
                
                _iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.NotEqual;
            }

            return HartError.NoError;
        }


        /// <summary>
        /// Read-only views of the caches added by this class. Only this class or a subclass can
        /// replace the holder objects.
        /// </summary>
        public HValueStatus<byte> iSensor_Mode
        {
            get { return _iSensor_Mode; }
            protected set { _iSensor_Mode = value; }
        }
        public HValueStatus<ushort> iPtx_Value
        {
            get { return _iPtx_Value; }
            protected set { _iPtx_Value = value; }
        }
        public HValueStatus<byte> iTemperature_Unit
        {
            get { return _iTemperature_Unit; }
            protected set { _iTemperature_Unit = value; }
        }
        public HValueStatus<float> iCJC_Offset_Value
        {
            get { return _iCJC_Offset_Value; }
            protected set { _iCJC_Offset_Value = value; }
        }


        /// <summary>
        /// Trimming here is a single reference point, applied by WriteTemperatureOffset.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.SinglePoint; }
        }

        /// <summary>
        /// Only sensor 1 exists, so the "01" members are the only ones this class fills.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get { return false; }
        }
        
        
        /// <summary>
        /// Reads the live value from the device on every access. An error is reported but does not
        /// stop the return, so the caller gets whatever ReadVolatilePV left in the out value.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float value;
                HartError error = ReadVolatilePV(out value);
                ManagerPropertyHartError("SensorValue01", error, false);
                return value;
            }
        }

        /// <summary>
        /// The setter goes through the WritePVUnit override below, which rewrites the sensor mode
        /// before changing the unit.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte value;
                HartError error = ReadPVUnitCode(false, out value);
                ManagerPropertyHartError("SensorUnit01", error, false);
                return value;
            }
            set
            {
                HartError error = WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        /// <summary>
        /// Always sends command 130, which refreshes all seven sensor fields, not just the type.
        /// </summary>
        public override byte SensorType01
        {
            get 
            {
                HartError error = ReadSensorInfo();
                ManagerPropertyHartError("SensorType01", error, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError error = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        /// <summary>
        /// Computed from the cache with no device traffic. The setter discards the value, because
        /// the class follows from the type code.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (iSensor_Type_01.IsGood)
                    return GetSensorClass(iSensor_Type_01.Value);
                else
                    return SensorClass.None;
            }
            protected set
            {
            }
        }

        /// <summary>
        /// Reading goes through the base ReadSensorSN. Writing packs the value into the three bytes
        /// of command 49.
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                uint value = 0;
                HartError error = ReadSensorSN(false, out value);
                ManagerPropertyHartError("SensorSN01", error, false);
                return value;
            }
            set
            {
                HartError error = WriteSensorSN(value);
                ManagerPropertyHartError("SensorSN01", error, true);
            }
        }

        /// <summary>
        /// Reads only when the cache's IsGood is false. Otherwise it returns the last value seen.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                if (!_iWire_01.IsGood)
                {
                    HartError error = ReadSensorInfo();
                    ManagerPropertyHartError("Wires01", error, false);
                }
                return _iWire_01.Value;
            }
            set
            {
                HartError error = WriteWires(value);
                ManagerPropertyHartError("Wires01", error, true);
            }
        }


        /// <summary>
        /// True only when type and wires both came from a reply (status NotEqual), the type falls
        /// in codes 5–14, and the wiring code is 2.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get 
            {
                if (iSensor_Type_01.Status == HValueStatus.NotEqual && iWire_01.Status == HValueStatus.NotEqual)                
                    return (SensorClassType01 == SensorClass.VarSensor3 && iWire_01.Value == 2);
                else
                    return false;
            }
        }

        /// <summary>
        /// Sends command 134 on every access, which refreshes the unit, fixed value and offset as
        /// well.
        /// </summary>
        public override byte CJCType01
        {
            get 
            {
                HartError error = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", error, false);
                return _iCJC_Type_01.Value;
            }
            set
            {
                HartError error = WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", error, true);
            }
        }

        /// <summary>
        /// Reads command 134 only when the cached fixed value's IsGood is false.
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError error = ReadCJCInfo();
                    ManagerPropertyHartError("CJCFixedValue01", error, false);
                }
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError error = WriteCJCValue(value);
                ManagerPropertyHartError("CJCFixedValue01", error, true);
            }
        }

        /// <summary>
        /// Checks only the cached wiring code, whatever its status, and sends no command.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                return _iWire_01.Value == 2;
            } 
        }

        /// <summary>
        /// The getter refreshes through command 130, because that reply also carries the offset.
        /// The setter uses command 133.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                if (!_iSensor_2Wire_Offset_01.IsGood)
                {
                    HartError error = ReadSensorInfo();
                    ManagerPropertyHartError("Sensor2WireOffset01", error, false);
                }
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError error = WriteSensor2WireOffset(value);
                ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }

        /// <summary>
        /// The getter refreshes through command 130, which carries the trim at bytes 4–7. The
        /// setter sends a recalculated trim through command 132.
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            get 
            {
                if (!_iSensor_Trim_Single_Point_01.IsGood)
                {
                    HartError error = ReadSensorInfo();
                    ManagerPropertyHartError("SensorTrimSinglePoint01", error, false);
                }
                return _iSensor_Trim_Single_Point_01.Value;
            }
            set
            {
                HartError error = WriteTemperatureOffset(value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", error, true);
            }
        }

        /// <summary>
        /// The value assigned is ignored. Any assignment resets the trim to zero.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError error = ResetTemperatureOffset();
                ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }


        /// <summary>
        /// All seven fields are marked before sending. If no reply gets parsed, none of them keeps
        /// the NotEqual status that only the parsers set.
        /// </summary>
        protected HartError ReadSensorInfo()
        {            
            _iSensor_Type_01.Status = HValueStatus.EqualButUncertain;
            _iSensor_Mode.Status = HValueStatus.EqualButUncertain;
            _iWire_01.Status = HValueStatus.EqualButUncertain;
            _iTemperature_Unit.Status = HValueStatus.EqualButUncertain;
            _iSensor_Trim_Single_Point_01.Status = HValueStatus.EqualButUncertain;
            _iSensor_2Wire_Offset_01.Status = HValueStatus.EqualButUncertain;
            _iPtx_Value.Status = HValueStatus.EqualButUncertain;


            return SendCommand(130, null);
        }

        /// <summary>
        /// Command 131 rewrites type, mode, wires and PTX together. Stale companions are therefore
        /// re-read first, and a failed read is reported but the write still goes ahead with the
        /// cached values.
        /// </summary>
        protected virtual HartError WriteSensorType(byte type)
        {
            HartError error;
            if (!(_iSensor_Mode.IsGood && _iWire_01.IsGood && _iPtx_Value.IsGood))
            {
                error = ReadSensorInfo();
                ManagerPropertyHartError("SensorType01", error, false);
            }
            SensorClass sensorClass = GetSensorClass(type);
            // Classes VarSensor3 (codes 5–14) and VarSensor4 (codes 15, 16, 18, 19) force the
            // wiring code to 2 before sending.
            if (sensorClass == SensorClass.VarSensor3 || sensorClass == SensorClass.VarSensor4)
            {
                _iWire_01.Value = 0x02;
            }            
            // On this path GetSensorMode does not use the unit argument, but reading SensorUnit01
            // still queries the device.
            _iSensor_Mode.Value = GetSensorMode(SensorInfoEditType.SensorType, type, SensorUnit01);

            _iSensor_Type_01.Status = HValueStatus.EqualButUncertain;
            _iSensor_Mode.Status = HValueStatus.EqualButUncertain;
            _iWire_01.Status = HValueStatus.EqualButUncertain;
            _iPtx_Value.Status = HValueStatus.EqualButUncertain;
            // GetBytes followed by Reverse gives the big-endian order the device expects on a
            // little-endian host. For example, 1000 becomes {0x03,0xE8}.
            byte[] ptxValue = System.BitConverter.GetBytes(_iPtx_Value.Value);
            System.Array.Reverse(ptxValue);

            return SendCommand(131, new byte[] { type, _iSensor_Mode.Value, _iWire_01.Value, ptxValue[0], ptxValue[1] });
        }

        /// <summary>
        /// Starts from the cached mode. A type edit to class VarSensor2 or VarSensor4 resets the
        /// mode to 0, while VarSensor1, VarSensor3 and None keep the cached mode. A unit edit gives
        /// 1 for units 0x20–0x23 (for example 0x21) and 0 for any other unit (for example 0x10).
        /// </summary>
        protected byte GetSensorMode(SensorInfoEditType editType, byte type, byte unit)
        {
            byte mode = _iSensor_Mode.Value;            
            if (editType == SensorInfoEditType.SensorType)
            {
                switch (GetSensorClass(type))
                {
                    case SensorClass.VarSensor1:
                        break;
                    case SensorClass.VarSensor2:
                        mode = 0x00;
                        break;
                    case SensorClass.VarSensor3:
                        break;
                    case SensorClass.VarSensor4:
                        mode = 0x00;
                        break;
                }
            }
            else if (editType == SensorInfoEditType.SensorUnit)
            {
                if (unit >= 0x20 && unit <= 0x23)
                    mode = 0x01;
                else
                    mode = 0x00;
            }

            return mode;
        }

        /// <summary>
        /// Type and wiring come from the cache when it is good. PTX is taken from the cache without
        /// any refresh.
        /// </summary>
        public virtual HartError WriteSensorMode(byte mode)
        {
            byte type = 0xFF;
            byte wire = 0xFF;
            if (!_iSensor_Type_01.IsGood)
            {
                // Reading SensorType01 sends command 130, which also refreshes the wiring. The
                // wiring is therefore read only after this call.
                type = SensorType01;
                wire = _iWire_01.Value;
            }
            else if (!_iWire_01.IsGood)
            {
                type = _iSensor_Type_01.Value;
                // The type is trusted here, so the Wires01 getter refreshes only the stale wiring.
                wire = Wires01;
            }
            else
            {
                type = _iSensor_Type_01.Value;
                wire = _iWire_01.Value;
            }

            _iSensor_Type_01.Status = HValueStatus.EqualButUncertain;
            _iSensor_Mode.Status = HValueStatus.EqualButUncertain;
            _iWire_01.Status = HValueStatus.EqualButUncertain;
            _iPtx_Value.Status = HValueStatus.EqualButUncertain;
            byte[] ptxValue = System.BitConverter.GetBytes(_iPtx_Value.Value);
            System.Array.Reverse(ptxValue);

            return SendCommand(131, new byte[] { type, mode, wire, ptxValue[0], ptxValue[1] });
        }

        /// <summary>
        /// The mode must match the new unit, so the mode write comes first. Its error is reported
        /// under SensorType01 but is not returned. The calling thread then blocks for 2000 ms
        /// before the base unit write, whose result is the one returned.
        /// </summary>
        public override HartError WritePVUnit(byte pvUnitCode)
        {
            _iSensor_Mode.Value = GetSensorMode(SensorInfoEditType.SensorUnit, _iSensor_Type_01.Value, pvUnitCode);
            HartError error = WriteSensorMode(_iSensor_Mode.Value);
            ManagerPropertyHartError("SensorType01", error, true);

            System.Threading.Thread.Sleep(2000);
            return base.WritePVUnit(pvUnitCode);
        }

        /// <summary>
        /// Only the low 24 bits are sent, big-endian. For example, 0x01020304 reverses to
        /// {01,02,03,04}, and copying from index 1 sends 0x02,0x03,0x04, dropping the top byte.
        /// </summary>
        protected HartError WriteSensorSN(uint snValue)
        {
            _iSensor_SN.Status = HValueStatus.EqualButUncertain;
            byte[] snBytes = System.BitConverter.GetBytes(snValue);
            System.Array.Reverse(snBytes);
            byte[] tmpBytes = new byte[3];
            System.Array.Copy(snBytes, 1, tmpBytes, 0, tmpBytes.Length);

            return SendCommand(49, new byte[] { tmpBytes[0], tmpBytes[1], tmpBytes[2] });
        }

        /// <summary>
        /// Type, mode and PTX are re-read when stale, so command 131 sends them back unchanged with
        /// only the wiring replaced.
        /// </summary>
        protected virtual HartError WriteWires(byte wire)
        {
            HartError error;

            if (!(_iSensor_Mode.IsGood && _iSensor_Type_01.IsGood && _iPtx_Value.IsGood))
            {
                error = ReadSensorInfo();
                ManagerPropertyHartError("SensorType01", error, false);
            }

            _iSensor_Type_01.Status = HValueStatus.EqualButUncertain;
            _iSensor_Mode.Status = HValueStatus.EqualButUncertain;
            _iWire_01.Status = HValueStatus.EqualButUncertain;
            _iPtx_Value.Status = HValueStatus.EqualButUncertain;
            byte[] ptxValue = System.BitConverter.GetBytes(_iPtx_Value.Value);
            System.Array.Reverse(ptxValue);
            return SendCommand(131, new byte[] { _iSensor_Type_01.Value, _iSensor_Mode.Value, wire, ptxValue[0], ptxValue[1] });
        }

        /// <summary>
        /// The unit is shared with the sensor-info fields, so a CJC read also leaves it uncertain
        /// until the reply is parsed.
        /// </summary>
        protected HartError ReadCJCInfo()
        {
            _iCJC_Type_01.Status = HValueStatus.EqualButUncertain;
            _iTemperature_Unit.Status = HValueStatus.EqualButUncertain;
            _iCJC_Fixed_Value_01.Status = HValueStatus.EqualButUncertain;
            _iCJC_Offset_Value.Status = HValueStatus.EqualButUncertain;

            return SendCommand(134, null);
        }

        /// <summary>
        /// Command 135 rewrites type, unit, fixed value and offset together as a 10-byte frame. The
        /// three fields not being changed are refreshed first if stale.
        /// </summary>
        protected HartError WriteCJCType(byte cjcType)
        {
            HartError error;
            if (!(_iCJC_Fixed_Value_01.IsGood && _iTemperature_Unit.IsGood && _iCJC_Offset_Value.IsGood))
            {
                error = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", error, false);
            }

            _iCJC_Type_01.Status = HValueStatus.EqualButUncertain;
            _iTemperature_Unit.Status = HValueStatus.EqualButUncertain;
            _iCJC_Fixed_Value_01.Status = HValueStatus.EqualButUncertain;
            _iCJC_Offset_Value.Status = HValueStatus.EqualButUncertain;

            List<byte> sendData = new List<byte>();
            sendData.Add(cjcType);
            sendData.Add(_iTemperature_Unit.Value);
            sendData.AddRange(Hart.FloatToBytes(_iCJC_Fixed_Value_01.Value));
            sendData.AddRange(Hart.FloatToBytes(_iCJC_Offset_Value.Value));

            return SendCommand(135, sendData.ToArray());
        }

        /// <summary>
        /// Uses the same 10-byte command 135 frame as WriteCJCType, but here the fixed value comes
        /// from the argument and the type, unit and offset come from the cache.
        /// </summary>
        protected HartError WriteCJCValue(float value)
        {
            HartError error;
            if (!(_iCJC_Type_01.IsGood && _iTemperature_Unit.IsGood && _iCJC_Offset_Value.IsGood))
            {
                error = ReadCJCInfo();
                ManagerPropertyHartError("CJCType01", error, false);
            }

            _iCJC_Type_01.Status = HValueStatus.EqualButUncertain;
            _iTemperature_Unit.Status = HValueStatus.EqualButUncertain;
            _iCJC_Fixed_Value_01.Status = HValueStatus.EqualButUncertain;
            _iCJC_Offset_Value.Status = HValueStatus.EqualButUncertain;

            List<byte> sendData = new List<byte>();
            sendData.Add(_iCJC_Type_01.Value);
            sendData.Add(_iTemperature_Unit.Value);
            sendData.AddRange(Hart.FloatToBytes(value));
            sendData.AddRange(Hart.FloatToBytes(_iCJC_Offset_Value.Value));

            return SendCommand(135, sendData.ToArray());
        }

        /// <summary>
        /// Command 133 carries only the offset float, so no companion values need refreshing.
        /// </summary>
        protected HartError WriteSensor2WireOffset(float value)
        {
            _iSensor_2Wire_Offset_01.Status = HValueStatus.EqualButUncertain;

            return SendCommand(133, Hart.FloatToBytes(value));
        }

        /// <summary>
        /// The new trim is reference − measured + old trim. For example, an old trim of 0.5, a
        /// reading of 100.2 and a reference of 100.0 send 0.3.
        /// </summary>
        protected HartError WriteTemperatureOffset(float refValue)
        {
            //C132
            List<byte> sendData = new List<byte>();
            // Both property reads happen before the statuses change. A stale trim read sends
            // command 130, which also refreshes the unit sent below.
            float oldRefValue = SensorTrimSinglePoint01;
            float sensorValue = SensorValue01;
			
			_iTemperature_Unit.Status = HValueStatus.EqualButUncertain;            
            _iSensor_Trim_Single_Point_01.Status = HValueStatus.EqualButUncertain;

            sendData.Add(_iTemperature_Unit.Value);
            sendData.AddRange(Hart.FloatToBytes(refValue - sensorValue + oldRefValue));

            return SendCommand(132, sendData.ToArray());
        }

        /// <summary>
        /// A trim of 0 is sent along with the current unit, which is re-read first if stale. If
        /// that read fails, nothing is written and the read error is returned.
        /// </summary>
        protected HartError ResetTemperatureOffset()
        {
            //C132
            if (!_iTemperature_Unit.IsGood)
            {
                HartError error = ReadSensorInfo();
                if (error != HartError.NoError)
                    return error;
            }
            List<byte> sendData = new List<byte>();
            sendData.Add(_iTemperature_Unit.Value);
            sendData.AddRange(Hart.FloatToBytes(0F));

            _iTemperature_Unit.Status = HValueStatus.EqualButUncertain;
            _iSensor_Trim_Single_Point_01.Status = HValueStatus.EqualButUncertain;

            return SendCommand(132, sendData.ToArray());
        }


        /// <summary>
        /// The base call fills lrv and urv, and its return value is discarded. The text array is
        /// then rebuilt with urv first and lrv second.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            trimInfo = new string[] { urv.ToString(), lrv.ToString() };

            // A failed range read leaves lrv or urv NaN.
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }

        /// <summary>
        /// Checks run in order. Codes 3, 4, 20 and 21 give VarSensor2. Codes 15, 16, 18 and 19 give
        /// VarSensor4. Codes 5–14 give VarSensor3. Codes 0, 1, 2 and 22 give VarSensor1. Code 17 is
        /// listed in supportSensors but matches no group, so it gives None.
        /// </summary>
        protected virtual SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors.ContainsKey(sensorType)) return SensorClass.None;
            if (sensorType == 0x03 || sensorType == 0x04 || sensorType == 0x14 || sensorType == 0x15)
                return SensorClass.VarSensor2;
            if (sensorType == 0x0F || sensorType == 0x10 || sensorType == 0x12 || sensorType == 0x13)
                return SensorClass.VarSensor4;
            if (sensorType >= 0x05 && sensorType <= 0x0E)
                return SensorClass.VarSensor3;
            if (sensorType == 0x00 || sensorType == 0x16 || sensorType == 0x01 || sensorType == 0x02)
                return SensorClass.VarSensor1;
            return SensorClass.None;
        }


        /// <summary>
        /// Codes outside supportSensors fall back to the base naming.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            else
                return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// The same table is returned whatever sensorNo is passed.
        /// </summary>
        public override System.Collections.Generic.Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            return supportSensors;
        }

        /// <summary>
        /// Codes outside supportWires1 fall back to the base naming.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            return base.GetWiresName(value);
        }

        public override System.Collections.Generic.Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }

        /// <summary>
        /// A new dictionary is built on each call, so a caller can change it without affecting
        /// supportWires1.
        /// </summary>
        public override System.Collections.Generic.Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> wires = new Dictionary<byte, string>();
            wires.Add(2, supportWires1[2]);
            return wires;
        }


        /// <summary>
        /// Any sensor number other than 1 gives an empty string without consulting the base class.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                    return supportCJCTypes01[value];
                else
                    return base.GetCJCTypeName(1, value);
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Returns the sensor 1 table for every sensorNo, even though GetCJCTypeName names only
        /// sensor 1.
        /// </summary>
        public override System.Collections.Generic.Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            return supportCJCTypes01;
        }
    }
}
