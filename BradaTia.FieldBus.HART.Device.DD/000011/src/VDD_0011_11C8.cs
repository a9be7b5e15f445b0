/*
 * Drives a single-sensor HART temperature transmitter by turning property reads and writes into
 * device-specific command frames: 0x90 carries only a sub-parameter byte that picks the item to
 * read, and 0x91 carries that byte followed by the new value. The two parsers registered in the
 * constructor decode replies into the inherited cached fields and mark each one Good. The Read and
 * Write helpers mark their field Reading before sending, so a getter runs a helper, reports the
 * error through ManagerPropertyHartError, and then returns the cached field. The cached sensor
 * type decides the sensor class, which in turn enables the two-wire offset or the fixed CJC value,
 * and the lookup tables supply display names.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART.Common;


namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0011_11C8 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Sensor type codes and their display names. Code 0x0A has no entry, so GetSensorClass
        /// returns SensorClassNone for it, and GetSensorName falls through to the base class.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>
            {
                {0x00, "-10~70mV FS"},
                {0x01, "0~400Ω FS"},
                {0x02, "0~2000Ω FS"},
                {0x03, "Pt100 DIN"},
                {0x04, "Pt100 JIS"},
                {0x05, "Pt500"},
                {0x06, "Pt1000"},
                {0x07, "Ni100"},
                {0x08, "Ni500"},
                {0x09, "Ni1000"},
                {0x0B, "TC-B"},
                {0x0C, "TC-C"},
                {0x0D, "TC-D"},
                {0x0E, "TC-E"},
                {0x0F, "TC-J"},
                {0x10, "TC-K"},
                {0x11, "TC-L"},
                {0x12, "TC-N"},
                {0x13, "TC-R"},
                {0x14, "TC-S"},
                {0x15, "TC-T"},
                {0x16, "TC-U" }
            };

        /// <summary>
        /// Wire-count codes. Code 0x00 is the only one that enables the two-wire offset, and it is
        /// the single entry Get2WireName returns.
        /// </summary>
        private Dictionary<byte, string> supportWires = new Dictionary<byte, string>
            {
                {0x00, "2Wire"},
                {0x01, "3Wire"},
                {0x02, "4Wire"}
            };

        /// <summary>
        /// CJC type codes. Both name lookups below use this table whatever sensor number they are
        /// given.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes = new Dictionary<byte, string>
        {
            {0x00, "Internal"},
            {0x01, "Fixed"}
        };

        public VDD_0011_11C8(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Fills the inherited unit table with the same three codes that GetSensorRTDUnitNames
            // and GetSensorTCUnitNames return.
            supportUnits = new Dictionary<byte, string>
                {
                    {0x20, "°C"},
                    {0x21, "°F"},
                    {0x23, "K"}
                };

            // Both command codes get parsers with identical cases, so a reply to a write is
            // decoded the same way as a reply to a read, keyed by its first data byte.
            this.TemperatureSensorsCommandParsers[0x91] = Command145_ParseData;
            this.TemperatureSensorsCommandParsers[0x90] = Command144_ParseData;
        }

        /// <summary>
        /// 解析命令应答数据
        /// </summary>
        private HartError Command144_ParseData(HartFrame rcvFrame)
        {
            // Reply layout: Data[0] echoes the sub-parameter the helper sent first, Data[1] is the
            // sensor index, and the value starts at Data[2], either one byte for codes or four
            // bytes read by Hart.BytesToFloat. An empty reply changes nothing and still returns
            // NoError.
            if (rcvFrame.DataCount > 0)
            {
                byte sensorIndex = rcvFrame.Data[1];
                byte subCmd = rcvFrame.Data[0];

                // Each case marks its field Good, which the IsGood checks in SensorClassType01 and
                // the enable flags depend on. An unknown sub-parameter is ignored.
                switch (subCmd)
                {
                    case 0x03://cjc Type
                        this._iCJC_Type_01.Status = HValueStatus.Good;
                        this._iCJC_Type_01.Value = rcvFrame.Data[2];
                        break;
                    case 0x04://cjc fixed Value
                        this._iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                        this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        break;
                    case 0x05:
                        this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
                        this._iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        break;
                    case 0x20:
                        this._iSensor_Type_01.Status = HValueStatus.Good;
                        this._iSensor_Type_01.Value = rcvFrame.Data[2];
                        break;
                    case 0x26:
                        this._iWire_01.Status = HValueStatus.Good;
                        this._iWire_01.Value = rcvFrame.Data[2];
                        break;
                    case 0x27:
                        this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        break;
                    default:
                        break;
                }
            }

            return HartError.NoError;
        }

        /// <summary>
        /// 解析命令应答数据
        /// </summary>
        private HartError Command145_ParseData(HartFrame rcvFrame)
        {
            // Same sub-parameter cases as Command144_ParseData. A new item needs a case in both
            // parsers, because either command's reply may arrive.
            if (rcvFrame.DataCount > 0)
            {
                byte sensorIndex = rcvFrame.Data[1];
                byte subCmd = rcvFrame.Data[0];

                switch (subCmd)
                {
                    case 0x03://cjc Type
                        this._iCJC_Type_01.Status = HValueStatus.Good;
                        this._iCJC_Type_01.Value = rcvFrame.Data[2];
                        break;
                    case 0x04://cjc fixed Value
                        this._iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                        this._iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        break;
                    case 0x05:
                        this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;
                        this._iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        break;
                    case 0x20:
                        this._iSensor_Type_01.Status = HValueStatus.Good;
                        this._iSensor_Type_01.Value = rcvFrame.Data[2];
                        break;
                    case 0x26:
                        this._iWire_01.Status = HValueStatus.Good;
                        this._iWire_01.Value = rcvFrame.Data[2];
                        break;
                    case 0x27:
                        this._iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        this._iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        break;
                    default:
                        break;
                }
            }

            return HartError.NoError;
        }



        public override TrimInfoMode DeviceTrimInfoMode
        {
            get
            {
                // Reports support for both trim modes unconditionally, with no device query.
                return TrimInfoMode.TrimSupportBoth;
            }
        }
      


        /// <summary>
        /// Reads the live primary value through ReadVolatilePV. The out value is returned even when
        /// the error is not NoError.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float value;
                HartError err = this.ReadVolatilePV(out value);
                ManagerPropertyHartError("SensorValue01", err);
                return value;
            }
        }

        /// <summary>
        /// Every get reads the unit code through ReadPVUnitCode. The float-writing helpers call
        /// this getter to fill the unit byte of their frames.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte value;
                HartError err = this.ReadPVUnitCode(false,out value);
                ManagerPropertyHartError("SensorUnit01", err);
                return value;
            }
            set
            {
                HartError err = this.WritePVUnit(value);
                ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }

        /// <summary>
        /// Computed from the cached sensor type without bus traffic. It stays SensorClassNone until
        /// a reply has made that field Good. The setter is empty, so assignments have no effect.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (this.iSensor_Type_01.IsGood)
                {
                    return this.GetSensorClass(this.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.SensorClassNone;
                }
            }
            protected set
            {
            }
        }

        /// <summary>
        /// The returned value is whatever the parser last stored. If the read fails, the field can
        /// still hold an older value, although its status was set to Reading by ReadSensorType.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError err = this.ReadSensorType();
                ManagerPropertyHartError("SensorType01", err);
                return this._iSensor_Type_01.Value;
            }
            set
            {
                HartError err = this.WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", err, true);
            }
        }

        public override byte Wires01
        {
            get
            {
                HartError err = this.ReadWires();
                ManagerPropertyHartError("Wires01", err);
                return this._iWire_01.Value;
            }
            set
            {
                // A value above 0x02 is dropped without sending anything when the cached class is
                // Volta or Thermocouple. Any other value or class is written as given. The class
                // check uses only the cached sensor type.
                if (value > 0x02
                    && (SensorClassType01 == SensorClass.Volta || SensorClassType01 == SensorClass.Thermocouple))
                {
                }
                else
                {
                    HartError err = this.WriteWires(value);
                    ManagerPropertyHartError("Wires01", err, true);
                }
            }
        }

        public override float SensorDamping01
        {
            get
            {
                float value = float.NaN;
                // The boolean passed to ReadDamping is forwarded unchanged. The value comes back
                // through the out parameter and is returned after the error is reported.
                HartError err = this.ReadDamping(false,out value);
                ManagerPropertyHartError("SensorDamping01", err);
                return value;
            }
            set
            {
                HartError err = this.WriteDamping(value);
                ManagerPropertyHartError("SensorDamping01", err, true);
            }
        }

        public override float Sensor2WireOffset01
        {
            get
            {
                HartError err = this.ReadSensor2WireOffset();
                ManagerPropertyHartError("Sensor2WireOffset01", err);
                return this._iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                HartError err = this.WriteSensor2WireOffset(value);
                ManagerPropertyHartError("Sensor2WireOffset01", err, true);
            }
        }

        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Example: cached type 0x03 (Pt100 DIN) is Rtd, so wire code 0x00 gives true and
                // 0x01 gives false. Type 0x10 (TC-K) gives false whatever the wire code, and any
                // field that is not Good gives false.
                if (this.iSensor_Type_01.IsGood && this.iWire_01.IsGood)
                {
                    return ((SensorClassType01 == SensorClass.Rtd || SensorClassType01 == SensorClass.Resistor)
                                    && this.iWire_01.Value == 0x00);
                }
                else
                    return false;
            }
        }

        public override bool IsCJCFixedValueEnable01 { 
            get
            {
                // True only for a good cached type in the thermocouple range 0x0B–0x16.
                if (this.iSensor_Type_01.Status == HValueStatus.Good)
                {
                    return SensorClassType01 == SensorClass.Thermocouple;
                }
                else
                    return false;
            }
        }
        
        /// <summary>
        /// Sub-parameter 0x03 on the wire. The value is one byte from the supportCJCTypes codes.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                HartError err = this.ReadCJCType();
                ManagerPropertyHartError("CJCType01", err);
                return this._iCJC_Type_01.Value;
            }
            set
            {
                HartError err = this.WriteCJCType(value);
                ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        /// <summary>
        /// Sub-parameter 0x04. The value is a float sent with the current PV unit code.
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                HartError err = this.ReadCJCFixedValue();
                ManagerPropertyHartError("CJCFixedValue01", err);
                return this._iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError err = this.WriteCJCFixedValue(value);
                ManagerPropertyHartError("CJCFixedValue01", err, true);
            }
        }

        /// <summary>
        /// Sub-parameter 0x05. The setter takes the desired reading, not the bias itself; see
        /// WriteBiasValue.
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            get
            {
                HartError err = this.ReadBiasValue();
                ManagerPropertyHartError("SensorTrimSinglePoint01", err);
                return this._iSensor_Trim_Single_Point_01.Value;
            }
            set
            {
                HartError err = this.WriteBiasValue(value);
                ManagerPropertyHartError("SensorTrimSinglePoint01", err, true);
            }
        }

        public override byte SensorTrimRestore01
        {
            // Write-only. The assigned value is ignored, and any assignment sets the stored bias
            // to zero.
            set
            {
                HartError err = this.ResetBiasValue();
                ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }

        /// <summary>
        /// Read pattern shared by all read helpers: mark the field Reading, then send 0x90 with
        /// just the sub-parameter, so the reply parser can set it back to Good.
        /// </summary>
        private HartError ReadSensorType()
        {
            byte subParam = 0x20;
            this._iSensor_Type_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x90, subParam);
        }

        /// <summary>
        /// Byte write frame: sub-parameter 0x20, the constant 0xFB, then the type code. This is the
        /// same three-byte shape used for wires and CJC type.
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            this._iSensor_Type_01.Status = HValueStatus.Reading;
            List<byte> param = new List<byte>();
            param.Add(0x20);
            param.Add(0xFB);
            param.Add(type);

            return this.SendCommand((byte)0x91, param.ToArray());
        }
        
        private HartError ReadWires()
        {
            byte subParam = 0x26;
            this._iWire_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x90, subParam);
        }

        private HartError WriteWires(byte wire)
        {
            this._iWire_01.Status = HValueStatus.Reading;
            List<byte> param = new List<byte>();
            param.Add(0x26);
            param.Add(0xFB);
            param.Add(wire);

            return this.SendCommand((byte)0x91, param.ToArray());
        }

        private HartError ReadSensor2WireOffset()
        {
            byte subParam = 0x27;
            this._iSensor_2Wire_Offset_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x90, subParam);
        }

        /// <summary>
        /// This float frame carries 0x25 as its second byte, where the other float writes carry the
        /// PV unit code.
        /// </summary>
        private HartError WriteSensor2WireOffset(float value)
        {
            List<byte> param = new List<byte>();
            byte[] valueData = BitConverter.GetBytes(value);
            // BitConverter.GetBytes uses host byte order. Reversing it puts the most significant
            // byte first on a little-endian host.
            Array.Reverse(valueData);
            param.Add(0x27);
            param.Add(0x25);
            param.AddRange(valueData);

            this._iSensor_2Wire_Offset_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x91, param.ToArray());
        }

        private HartError ReadCJCType()
        {
            byte subParam = 0x03;
            this._iCJC_Type_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x90, subParam);
        }
        
        private HartError WriteCJCType(byte type)
        {
            this._iCJC_Type_01.Status = HValueStatus.Reading;
            List<byte> param = new List<byte>();
            param.Add(0x03);
            param.Add(0xFB);
            param.Add(type);

            return this.SendCommand(0x91, param.ToArray());
        }

        private HartError ReadCJCFixedValue()
        {
            byte subParam = 0x04;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x90, subParam);
        }

        /// <summary>
        /// Building the frame calls the SensorUnit01 getter, which runs its own unit read after the
        /// status is already Reading. If that read fails, its error is reported and the returned
        /// code is still placed in the frame.
        /// </summary>
        private HartError WriteCJCFixedValue(float value)
        {
            this._iCJC_Fixed_Value_01.Status = HValueStatus.Reading;
            List<byte> param = new List<byte>();
            param.Add(0x04);
            param.Add(this.SensorUnit01);
            param.AddRange(Hart.FloatToBytes(value));

            return this.SendCommand(0x91, param.ToArray());
        }

        private HartError ReadBiasValue()
        {
            byte subParam = 0x05;
            this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Reading;
            return this.SendCommand((byte)0x90, subParam);
        }

        private HartError WriteBiasValue(float value)
        {
            // These two reads must come first: the bias field and v both feed the new bias below.
            // If either read fails, its error is returned and nothing is written.
            HartError err = this.ReadBiasValue();
            if (err != HartError.NoError)
                return err;
            float v;
            // Reads the current primary value that the new bias must shift. The boolean flag is
            // passed through to ReadPV as given.
            err = this.ReadPV(true, out v);
            if (err != HartError.NoError)
                return err;
            this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Reading;
            List<byte> param = new List<byte>();
            param.Add(0x05);
            param.Add(this.SensorUnit01);
            // New bias = stored bias + desired reading − current reading. Example: stored bias
            // 0.5, PV 25.3, desired 25.0 gives 0.5 + 25.0 − 25.3 = 0.2. This only holds if the
            // preceding ReadBiasValue reply has refreshed the stored field.
            float nValue = this._iSensor_Trim_Single_Point_01.Value + value - v;
            param.AddRange(Hart.FloatToBytes(nValue));

            return this.SendCommand(0x91, param.ToArray());
        }

        /// <summary>
        /// Writes a zero bias in the current PV unit. Unlike WriteBiasValue, it reads neither the
        /// stored bias nor the primary value first.
        /// </summary>
        private HartError ResetBiasValue()
        {
            this._iSensor_Trim_Single_Point_01.Status = HValueStatus.Reading;
            List<byte> param = new List<byte>();
            param.Add(0x05);
            param.Add(this.SensorUnit01);
            param.AddRange(Hart.FloatToBytes(0));

            return this.SendCommand(0x91, param.ToArray());
        }


        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            bool result = true;
            // The base call assigns all three out parameters. lrv and urv keep the base values,
            // and the base trimInfo is discarded.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            trimInfo = null;

            float lValue = 0;
            // Errors from both limit reads are ignored, so the method returns true whatever the
            // bus outcome.
            this.ReadSensorLowerLimit(false, out lValue);
            float uValue = 0;
            this.ReadSensorUpperLimit(false, out uValue);

            // Upper limit first, lower limit second, each formatted with float.ToString in the
            // current culture.
            trimInfo = new string[2] { uValue.ToString(), lValue.ToString() };

            return result;
        }



        /// <summary>
        /// Membership in supportSensors is checked first, and then the ranges decide the class.
        /// Example: 0x10 (TC-K) gives Thermocouple, 0x01 gives Resistor, and 0x0A gives
        /// SensorClassNone because it has no table entry.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            bool containsSup = this.supportSensors.ContainsKey(sensorType);
            if (!containsSup)
            {
                return SensorClass.SensorClassNone;
            }

            if (sensorType == 0x01 || sensorType == 0x02)
            {
                return SensorClass.Resistor;
            }

            if (sensorType == 0x00)
            {
                return SensorClass.Volta;
            }

            if (sensorType >= 0x0B && sensorType <= 0x16)
            {
                return SensorClass.Thermocouple;
            }

            if (sensorType >= 0x03 && sensorType <= 0x09)
            {
                return SensorClass.Rtd;
            }

            // Every key in supportSensors falls in one of the ranges above, so this line runs only
            // for a key added outside them.
            return SensorClass.SensorClassNone;
        }

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Only sensor 1 uses the local table. Other sensor numbers and unknown codes fall back
            // to the base name lookup.
            if (sensorNo == 1 && this.supportSensors.ContainsKey(value))
                return this.supportSensors[value];

            return base.GetSensorName(sensorNo, value);
        }

        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                // Returns the instance's own dictionary, not a copy, so a caller that changes it
                // changes later name lookups and classification. Other sensor numbers get a new
                // empty dictionary.
                return this.supportSensors;
            }
            return new Dictionary<byte, string>();
        }
        
        public override string GetWiresName(byte value)
        {
            if (this.supportWires.ContainsKey(value))
            {
                return supportWires[value];
            }

            return base.GetWiresName(value);
        }

        public override Dictionary<byte, string> GetWiresNames()
        {
            return this.supportWires;
        }

        public override Dictionary<byte, string> Get2WireName()
        {
            // Offers only the two-wire entry, code 0x00, which is the wiring that enables the
            // two-wire offset.
            Dictionary<byte, string> values = new Dictionary<byte, string>();
            values.Add(0x00, supportWires[0x00]);
            return values;
        }

        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            // A new dictionary is built on each call, so callers may change it without touching
            // supportUnits.
            return new Dictionary<byte, string>
                {
                    {0x20, "°C"},
                    {0x21, "°F"},
                    {0x23, "K"}
                };
        }

        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            return new Dictionary<byte, string>
                {
                    {0x20, "°C"},
                    {0x21, "°F"},
                    {0x23, "K"}
                };
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (this.supportCJCTypes.ContainsKey(value))
            {
                return this.supportCJCTypes[value];
            }

            // Ignores sensorNo and always passes 1 to the base lookup for codes not in
            // supportCJCTypes.
            return base.GetCJCTypeName(1, value);
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            // Returns the shared CJC table itself for every sensor number.
            return this.supportCJCTypes;
        }
    }
}
