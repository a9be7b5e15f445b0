/*
 * Drives a two-input HART temperature transmitter on top of HartTemperatureTransmitterDevice: it
 * reads and writes sensor type, wiring, cold-junction compensation (CJC), 2-wire offsets and trim
 * values through device-specific commands 170, 172, 156, 180, 133, 134 and 140, plus command 35
 * for the range. Each request helper sets the affected cached HValueStatus fields to IsWriting and
 * calls SendCommand. The parsers hooked up in the constructor copy reply bytes into those same
 * fields and set them Good, so a field left IsWriting after a failed exchange is no longer Good.
 * Property getters start a read and then return the cached field, and setters route their
 * HartError through ManagerPropertyHartError. Setting either sensor type starts a chained sequence
 * of further writes. Lookup tables and helper methods turn type codes into display names, sensor
 * classes and trim bounds.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HARTDD.Parser.Common;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// Adds the sensor, wiring and CJC tables to the base transmitter, along with the cached fields
    /// the command parsers fill; most state lives in protected fields of the base class that this
    /// class reads and writes directly.
    /// </summary>
    public class VDD_002A_2A1F : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Lower end of the trim range. Only a command 156 reply with selector 240 fills it,
        /// through the SensorTrimLowerLimitRange getter.
        /// </summary>
        private HValueStatus<float> _iSensor_Trim_Lower_Limit_Range;
        /// <summary>
        /// Upper end of the trim range. Only a command 156 reply with selector 250 fills it,
        /// through the SensorTrimUpperLimitRange getter.
        /// </summary>
        private HValueStatus<float> _iSensor_Trim_Upper_Limit_Range;

        /// <summary>
        /// Sensor 1 type codes with their names. GetSensorClass classifies only codes that are keys
        /// here, and every key falls into exactly one of its four classes. Any other code, for
        /// example 138, gives (SensorClass)251.
        /// </summary>
        private Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
        { 
            { (byte)0, "0...390 Ohm" },
            { (byte)6, "0...2200 Ohm" },
            { (byte)1, "pt100, iec751" },
            { (byte)2, "pt100, jisc1604" },
            { (byte)5, "ni100, diniec751" },
            { (byte)128, "-10...70 mV" },
            { (byte)199, "-100...1100 mV" },
            { (byte)129, "TC, type_B" },
            { (byte)130, "TC, type_E" },
            { (byte)131, "TC, type_J" },
            { (byte)132, "TC, type_K" },
            { (byte)133, "TC, type_N" },
            { (byte)134, "TC, type_R" },
            { (byte)135, "TC, type_S" },
            { (byte)136, "TC, type_T" },
            { (byte)137, "TC, type_L" },
            { (byte) 140, "TC, type_U" },
            { (byte)141, "TC, type_C_W5" },
            { (byte) 142, "TC, type_D_W3" },
        };

        /// <summary>
        /// Sensor 2 connection modes. Code 0 means no second sensor: GetSensorClass02, the wire
        /// lists and the CJC lists all branch on whether the sensor 2 type is zero.
        /// </summary>
        private Dictionary<byte, string> supportSensors02 = new Dictionary<byte, string>()
        { 
            { (byte)0, "None" },
            { (byte)1, "Differential(S1-S2)" },
            { (byte)2, "Differential(S2-S1)" },
            { (byte)3, "Averaging" }
        };
        /// <summary>
        /// Wire-count codes. Code 5 is the only choice offered while sensor 2 is in use, and
        /// WriteSensorConnectionType switches between 5 and 2 when the sensor 2 mode changes.
        /// </summary>
        private Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        { 
            { (byte)2, "2Wire" },
            { (byte)3, "3Wire" },
            { (byte)4, "4Wire" },
            { (byte)5, "Diff 2Wire" }
        };

        /// <summary>
        /// CJC type codes. Codes 2 and 4 are the external Pt100 variants: GetSensorClass02 treats
        /// them as an RTD second sensor, and they are left out of the choices whenever sensor 2 is
        /// in use.
        /// </summary>
        private Dictionary<byte, string> supportCJCType = new Dictionary<byte, string>()
        { 
            { (byte)0, "None" },
            { (byte)1, "Internal" },
            { (byte)2, "Ext Pt100,2Wire" },
            { (byte)3, "Fixed Value" },
            { (byte)4, "Ext Pt100,3Wire" }
        };

        /// <summary>
        /// Only replaces the unit table and registers reply parsers; it sends nothing to the
        /// device.
        /// </summary>
        public VDD_002A_2A1F(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Replaces the base unit table with the four units this device reports.
            // GetCJCUnitNames and GetCJCUnitName look codes up here.
            supportUnits = new Dictionary<byte, string>()
            {
                { (byte)32,"°C"},
                { (byte)33,"°F"},
                { (byte)36,"mV"},
                { (byte)37,"Ω"}
            };

            // The indexer replaces any parser the base class may already have registered for these
            // numbers. The four commands in this group carry sensor configuration and trim limits.
            TemperatureSensorsCommandParsers[170] = Command170_ParseData;
            TemperatureSensorsCommandParsers[172] = Command172_ParseData;
            TemperatureSensorsCommandParsers[156] = Command156_ParseData;
            TemperatureSensorsCommandParsers[180] = Command180_ParseData;

            // Commands 133 and 134 cache the two-point trim values. The handlers for 140 and 179
            // accept the reply and store nothing.
            TemperatureSensorsCommandParsers[133] = Command133_ParseData;
            TemperatureSensorsCommandParsers[134] = Command134_ParseData;
            TemperatureSensorsCommandParsers[140] = Command140_ParseData;
            TemperatureSensorsCommandParsers[179] = Command179_ParseData;
        }

        #region Read&ParseData

        /// <summary>
        /// Command 170 reply layout, by data index: [1] sensor 2 type, [2] wires, [3] sensor 1
        /// type, [8..11] 2-wire offset 1, [12..15] 2-wire offset 2, [16] CJC type, [17..20] CJC
        /// fixed value, [21] CJC unit. An empty reply leaves every cached value as it was.
        /// </summary>
        private HartError Command170_ParseData(HartFrame rcvFrame)
        {
            // Data[0] is not read here. Only a non-empty reply updates the fields.
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_02.Value = rcvFrame.Data[1];
                _iSensor_Type_02.Status = HValueStatus.Good;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;               

                _iSensor_Type_01.Value = rcvFrame.Data[3];
                _iSensor_Type_01.Status = HValueStatus.Good;                

                // Each float takes four bytes starting at the given index, so offset 1 covers
                // Data[8..11] and offset 2 covers Data[12..15].
                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;

                _iCJC_Type_01.Value = rcvFrame.Data[16];
                _iCJC_Type_01.Status = HValueStatus.Good;

                // The CJC fixed value starts at Data[17], straight after the one-byte CJC type at
                // Data[16].
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 17);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;

                _iCJC_Unit_01.Value = rcvFrame.Data[21];
                _iCJC_Unit_01.Status = HValueStatus.Good;
            }
            // Returns NoError whatever the reply holds, so a short or empty reply gives no error
            // at this level.
            return HartError.NoError;
        }

        /// <summary>
        /// Handles replies to the command 172 writes. Data[0] echoes the transaction selector sent
        /// by the write helpers, and the value starts at Data[1]. Selectors: 2 sensor 2 type, 3
        /// wires, 4 sensor 1 type, 6 and 7 the 2-wire offsets, 8 CJC type, 9 CJC fixed value, 10
        /// CJC unit.
        /// </summary>
        private HartError Command172_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int transNo = rcvFrame.Data[0];
                switch (transNo)
                {
                    // Selector 1 is the sensor-class write from WriteSensorClass. No field caches
                    // the class byte, so the reply is only acknowledged.
                    case 1:
                        return HartError.NoError;
                    case 2:                        
                        _iSensor_Type_02.Value = rcvFrame.Data[1];
                        _iSensor_Type_02.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 3:                        
                        _iWire_01.Value = rcvFrame.Data[1];
                        _iWire_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 4:                        
                        _iSensor_Type_01.Value = rcvFrame.Data[1];
                        _iSensor_Type_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 6:                       
                        // Floats start right after the selector byte, in Data[1..4].
                        _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 7:                       
                        _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 8:                        
                        _iCJC_Type_01.Value = rcvFrame.Data[1];
                        _iCJC_Type_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 9:                        
                        _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                        return HartError.NoError;
                    case 10:                      
                        _iCJC_Unit_01.Value = rcvFrame.Data[1];
                        _iCJC_Unit_01.Status = HValueStatus.Good;
                        // Selector 5 and any unlisted selector fall through and cache nothing.
                        return HartError.NoError;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Data[0] echoes the selector sent by ReadSensorTrimInfo, and the float starts at Data[2],
        /// after one more byte that is skipped. Selectors 252 and 254 return the single-point
        /// offsets.
        /// </summary>
        private HartError Command156_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int selectCode = rcvFrame.Data[0];
                // Selectors that are not listed leave every field unchanged and still return
                // NoError.
                switch (selectCode)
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
                        // The two range values are used by GetTrimInfo when both sensors share a
                        // class, and for the TC plus external RTD pairing on sensor 2.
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
        /// Handles the reply to the single-point trim write: the sensor 1 offset is Data[1..4] and
        /// the sensor 2 offset is Data[5..8]. Data[0] is skipped; WriteSensorSingleTrimPoint sends
        /// the unit byte in that position.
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
        /// Upper trim reply. Data[0] echoes selector 10 for sensor 1 or 20 for sensor 2, and the
        /// float starts at Data[2] because the request puts the unit byte at index 1.
        /// </summary>
        private HartError Command133_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int selectCode = rcvFrame.Data[0];
                switch (selectCode)
                {
                    case 10:                       
                        _iSensor_Upper_Trim_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Upper_Trim_Point_01.Status = HValueStatus.Good;
                        break;
                    case 20:                        
                        _iSensor_Upper_Trim_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Upper_Trim_Point_02.Status = HValueStatus.Good;
                        break;
                    default:
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Lower trim reply, laid out like command 133: selector 10 or 20 in Data[0], unit in
        /// Data[1], float from Data[2].
        /// </summary>
        private HartError Command134_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                int selectCode = rcvFrame.Data[0];
                switch (selectCode)
                {
                    case 10:                        
                        _iSensor_Lower_Trim_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Lower_Trim_Point_01.Status = HValueStatus.Good;
                        break;
                    case 20:                        
                        _iSensor_Lower_Trim_Point_02.Value = Hart.BytesToFloat(rcvFrame.Data, 2);
                        _iSensor_Lower_Trim_Point_02.Status = HValueStatus.Good;
                        break;
                    default:
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Reset-trim reply. It only confirms success, so nothing is cached.
        /// </summary>
        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        /// <summary>
        /// Registered for command 179, but the reply is not parsed and nothing is cached.
        /// </summary>
        private HartError Command179_ParseData(HartFrame rcvFrame)
        {
            return HartError.NoError;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Tells shared trim code that this device reports factory trim information.
        /// </summary>
        public override TrimInfoMode DeviceTrimInfoMode
        {
            get { return TrimInfoMode.Factory; }
        }

        /// <summary>
        /// Always reports the second input as available, whatever sensor 2 mode is configured.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get { return true; }
        }

        #region Sensor01、Sensor02 TV

        /// <summary>
        /// Sensor 1's live value comes from the device's secondary variable, not the primary. The
        /// value is returned even when the read reports an error, after ManagerPropertyHartError
        /// has handled it.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float pvValue;
                HartError error =  ReadVolatileSV(false, out pvValue);
                this.ManagerPropertyHartError("SensorValue01", error);
                return pvValue;
            }
        }

        /// <summary>
        /// Sensor 2's live value comes from the tertiary variable.
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                float svValue;
                HartError error = ReadVolatileTV(false, out svValue);
                this.ManagerPropertyHartError("SensorValue02", error);
                return svValue;
            }
        }

        /// <summary>
        /// The getter reads the secondary variable's unit, to match SensorValue01, but the setter
        /// writes the primary variable's unit through the base WritePVUnit.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte unitCode;
                HartError error = ReadSVUnitCode(false, out unitCode);
                this.ManagerPropertyHartError("SensorUnit01", error);
                return unitCode;
            }
            // The trailing true marks the error as coming from a write.
            set
            {
                HartError error = this.WritePVUnit(value);
                this.ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        /// <summary>
        /// Read-only: the unit of the tertiary variable, which carries sensor 2's value.
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                byte unitCode;
                HartError error = ReadTVUnitCode(false, out unitCode);
                this.ManagerPropertyHartError("SensorUnit02", error);
                return unitCode;
            }
        }

        /// <summary>
        /// Derived only from the cached sensor 1 type code; nothing is read from the device. It
        /// returns (SensorClass)251 while the cache is not Good, for example while a write or
        /// command 170 read is pending. The setter discards its value.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                if (iSensor_Type_01.IsGood)
                    return GetSensorClass(iSensor_Type_01.Value);
                else
                    return (SensorClass)251;
            }
            protected set { }
        }

        /// <summary>
        /// Needs both cached type codes to be Good. It then combines sensor 1's class with the
        /// sensor 2 mode through GetSensorClass02.
        /// </summary>
        public override SensorClass SensorClassType02
        {
            get
            {
                if (iSensor_Type_02.IsGood && _iSensor_Type_01.IsGood)
                    return GetSensorClass02(SensorClassType01, _iSensor_Type_02.Value);
                else
                    return (SensorClass)251;
            }
            protected set { }
        }

        #endregion

        #region Sensor Configuration 01
      
        /// <summary>
        /// Each get sends command 170, which refreshes all eight static configuration fields, and
        /// then returns the cached type.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError error = ReadSensorStaticConfig();
                this.ManagerPropertyHartError("SensorType01", error);
                return _iSensor_Type_01.Value;
            }
            // Goes through WriteSensorType, which also rewrites sensor 2's mode and therefore
            // wires, CJC type and range.
            set
            {
                HartError error = WriteSensorType(value);
                this.ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        public override byte SensorType02
        {
            get
            {
                // Sends a full command 170 read on every get, just as SensorType01 does.
                HartError error = ReadSensorStaticConfig();
                this.ManagerPropertyHartError("SensorType02", error);
                return _iSensor_Type_02.Value;
            }
            // Goes through WriteSensorConnectionType, which adjusts wires and CJC type and
            // rewrites the range after the mode write.
            set
            {
                HartError error = WriteSensorConnectionType(value);
                this.ManagerPropertyHartError("SensorType02", error, true);
            }
        }

        public override byte Wires01
        {
            get
            {
                HartError error = ReadSensorStaticConfig();
                this.ManagerPropertyHartError("Wires01", error);
                return _iWire_01.Value;
            }
            set
            {
                HartError error = WriteSensorWires(value);
                this.ManagerPropertyHartError("Wires01", error, true);
            }
        }

        /// <summary>
        /// Starts as NaN, but ReadDamping's out parameter overwrites it before it is returned.
        /// </summary>
        public override float SensorDamping01
        {
            get
            {
                float pvDampingTime = float.NaN;
                HartError error = ReadDamping(false, out pvDampingTime);
                this.ManagerPropertyHartError("SensorDamping01", error);
                return pvDampingTime;
            }
            set
            {
                HartError error = WriteDamping(value);
                this.ManagerPropertyHartError("SensorDamping01", error, true);
            }
        }

        /// <summary>
        /// Reads lazily: command 170 is sent only when the cached offset is not Good, for example
        /// after a write left it IsWriting.
        /// </summary>
        public override float Sensor2WireOffset01
        {
            get
            {
                if (!_iSensor_2Wire_Offset_01.IsGood)
                {
                    HartError error = ReadSensorStaticConfig();
                    this.ManagerPropertyHartError("Sensor2WireOffset01", error);
                }
                return _iSensor_2Wire_Offset_01.Value;
            }
            // Sensor number 1 selects command 172 selector 6.
            set
            {
                HartError error = WriteSensor2WireOffset(1, value);
                this.ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }

        public override float Sensor2WireOffset02
        {
            get
            {
                if (!_iSensor_2Wire_Offset_02.IsGood)
                {
                    HartError error = ReadSensorStaticConfig();
                    this.ManagerPropertyHartError("Sensor2WireOffset02", error);
                }
                return _iSensor_2Wire_Offset_02.Value;
            }
            // Sensor number 2 selects command 172 selector 7.
            set
            {
                HartError error = WriteSensor2WireOffset(2, value);
                this.ManagerPropertyHartError("Sensor2WireOffset02", error, true);
            }
        }

        /// <summary>
        /// Uses only cached values. True only when sensor 1 is RTD or Resistance and the wire code
        /// is 2 (2Wire) or 5 (Diff 2Wire). For example, pt100 with code 3 gives false.
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                if (iSensor_Type_01.IsGood && iWire_01.IsGood)
                {                    
                    return (SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.Resistance) && (iWire_01.Value == 2 || iWire_01.Value == 5);
                }
                return false;
            }
        }

        /// <summary>
        /// Two rules. When both type codes and the wire code are Good, the offset applies to an RTD
        /// or resistance pair wired with code 2 or 5. The thermocouple rule is reached only if the
        /// wire code is not Good while both types and the CJC type are. It then enables the offset
        /// for a single TC with CJC code 2 (external Pt100 2-wire).
        /// </summary>
        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                bool result = !(iSensor_Type_01.IsGood && iWire_01.IsGood) || !iSensor_Type_02.IsGood;
                if (result == false)
                {
                    return ((SensorClassType01 == SensorClass.RTD || SensorClassType01 == SensorClass.Resistance) && (iWire_01.Value == 5 || iWire_01.Value == 2)) && iSensor_Type_02.Value != 0;
                }

                if (iSensor_Type_01.IsGood && iSensor_Type_02.IsGood && iCJC_Type_01.IsGood)
                {
                    return (SensorClassType01 == SensorClass.TC) && (_iCJC_Type_01.Value == 2) && iSensor_Type_02.Value == 0;
                }
                return false;
            }
        }

        /// <summary>
        /// The CJC fixed value only matters for a thermocouple on sensor 1. An unread or pending
        /// type gives false.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                if (iSensor_Type_01.Status == HValueStatus.Good)
                {
                    return (SensorClassType01 == SensorClass.TC);
                }
                return false;
            }
        }

        /// <summary>
        /// Decides whether to reread from the base parameter lookup for "CJCType01" rather than
        /// from the field's own status. A missing or non-Good parameter sends command 170.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                Param param = this.FindParam("CJCType01");
                if (param == null || !param.IsGood)
                {
                    HartError error = ReadSensorStaticConfig();
                    this.ManagerPropertyHartError("CJCType01", error);
                }
                return _iCJC_Type_01.Value;
            }
            // Command 172 selector 8.
            set
            {
                HartError error = WriteCJCType(value);
                this.ManagerPropertyHartError("CJCType01", error, true);
            }
        }

        public override float CJCFixedValue01
        {
            get
            {
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError error = ReadSensorStaticConfig();
                    this.ManagerPropertyHartError("CJCFixedValue01", error);
                }
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                HartError error = WriteCJCValue(value);
                this.ManagerPropertyHartError("CJCFixedValue01", error, true);
            }
        }

        /// <summary>
        /// The reread is keyed on the fixed-value field's status. Both fields come from the same
        /// command 170 reply.
        /// </summary>
        public override byte CJCUnit01
        {
            get
            {
                if (!_iCJC_Fixed_Value_01.IsGood)
                {
                    HartError error = ReadSensorStaticConfig();
                    this.ManagerPropertyHartError("CJCUnit01", error);
                }
                return _iCJC_Unit_01.Value;
            }
            // Command 172 selector 10.
            set
            {
                HartError error = WriteCJCUnit(value);
                this.ManagerPropertyHartError("CJCUnit01", error, true);
            }

            #endregion
        }

        #region Trim Sensor

        /// <summary>
        /// Each get sends command 156 with selector 200. The value is returned after the error is
        /// handled, even when the read failed.
        /// </summary>
        public override float SensorTrimLowerLimit01
        {
            get
            {
                HartError error = ReadSensorTrimInfo(200);
                this.ManagerPropertyHartError("SensorTrimLowerLimit01", error);
                return _iSensor_Trim_Lower_Limit_01.Value;
            }
        }

        public override float SensorTrimLowerLimit02
        {
            get
            {
                HartError error = ReadSensorTrimInfo(220);
                this.ManagerPropertyHartError("SensorTrimLowerLimit02", error);
                return _iSensor_Trim_Lower_Limit_02.Value;
            }
        }

        public override float SensorTrimUpperLimit01
        {
            get
            {
                HartError error = ReadSensorTrimInfo(210);
                this.ManagerPropertyHartError("SensorTrimUpperLimit01", error);
                return _iSensor_Trim_Upper_Limit_01.Value;
            }
        }

        public override float SensorTrimUpperLimit02
        {
            get
            {
                HartError error = ReadSensorTrimInfo(230);
                this.ManagerPropertyHartError("SensorTrimUpperLimit02", error);
                return _iSensor_Trim_Upper_Limit_02.Value;
            }
        }

        /// <summary>
        /// Public, not an override. Reads the range end with selector 240 for GetTrimInfo.
        /// </summary>
        public float SensorTrimLowerLimitRange
        {
            get
            {
                HartError error = ReadSensorTrimInfo(240);
                this.ManagerPropertyHartError("SensorTrimUpperLimit02", error);
                return _iSensor_Trim_Lower_Limit_Range.Value;
            }
        }

        /// <summary>
        /// Exposes the cached lower range field, status included, so callers can check IsGood
        /// without sending a request.
        /// </summary>
        public virtual HValueStatus<float> iSensor_Trim_Lower_Limit_Range
        {
            get { return _iSensor_Trim_Lower_Limit_Range; }
            set { _iSensor_Trim_Lower_Limit_Range = value; }
        }

        /// <summary>
        /// Reads the upper range end with selector 250.
        /// </summary>
        public float SensorTrimUpperLimitRange
        {
            get
            {
                HartError error = ReadSensorTrimInfo(250);
                this.ManagerPropertyHartError("SensorTrimUpperLimit02", error);
                return _iSensor_Trim_Upper_Limit_Range.Value;
            }
        }

        /// <summary>
        /// Exposes the cached upper range field together with its status.
        /// </summary>
        public virtual HValueStatus<float> iSensor_Trim_Upper_Limit_Range
        {
            get { return _iSensor_Trim_Upper_Limit_Range; }
            set { _iSensor_Trim_Upper_Limit_Range = value; }
        }

        /// <summary>
        /// The getter reads the stored offset with selector 252. The setter takes a target reading,
        /// not an offset; WriteSensorSingleTrimPoint works out the new offset.
        /// </summary>
        public override float SensorTrimSinglePoint01
        {
            get
            {
                HartError error = ReadSensorTrimInfo(252);
                this.ManagerPropertyHartError("SensorTrimSinglePoint01", error);
                return _iSensor_Trim_Single_Point_01.Value;
            }
            set
            {
                HartError error = WriteSensorSingleTrimPoint(1, value);
                this.ManagerPropertyHartError("SensorTrimSinglePoint01", error, true);
            }
        }

        public override float SensorTrimSinglePoint02
        {
            get
            {
                HartError error = ReadSensorTrimInfo(254);
                this.ManagerPropertyHartError("SensorTrimSinglePoint02", error);
                return _iSensor_Trim_Single_Point_02.Value;
            }
            set
            {
                HartError error = WriteSensorSingleTrimPoint(2, value);
                this.ManagerPropertyHartError("SensorTrimSinglePoint02", error, true);
            }
        }

        /// <summary>
        /// Write-only: sends command 133 with selector 10 and the current cached primary unit.
        /// </summary>
        public override float SensorUpperTrimPoint01
        {
            set
            {
                HartError error = WriteSensorUpperTrimPoint(1, value);
                this.ManagerPropertyHartError("SensorUpperTrimPoint01", error, true);
            }
        }

        public override float SensorUpperTrimPoint02
        {
            set
            {
                HartError error = WriteSensorUpperTrimPoint(2, value);
                this.ManagerPropertyHartError("SensorUpperTrimPoint02", error, true);
            }
        }

        /// <summary>
        /// Write-only: sends command 134 with selector 10.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                HartError error = WriteSensorLowerTrimPoint(1, value);
                this.ManagerPropertyHartError("SensorLowerTrimPoint01", error, true);
            }
        }

        public override float SensorLowerTrimPoint02
        {
            set
            {
                HartError error = WriteSensorLowerTrimPoint(2, value);
                this.ManagerPropertyHartError("SensorLowerTrimPoint02", error, true);
            }
        }

        /// <summary>
        /// The assigned value is ignored; any assignment sends the reset command.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                HartError error = ResetSensorTrim();
                this.ManagerPropertyHartError("SensorTrimRestore01", error, true);
            }
        }

        #endregion

        #endregion

        #region Write Commands

        /// <summary>
        /// Standard command 3, marking both sensor values pending until the reply is handled.
        /// </summary>
        private HartError ReadSensorValue()
        {
            _iSensor_Value_01.Status = HValueStatus.IsWriting;
            _iSensor_Value_02.Status = HValueStatus.IsWriting;
            return SendCommand(3);
        }

        /// <summary>
        /// Command 44 with the unit code as its only data byte.
        /// </summary>
        private HartError WriteSensorUnit(byte value)
        {
            int cmdNo = 44;
            byte[] cmdData = new byte[1];
            cmdData[0] = value;
            return SendCommand((byte)cmdNo, cmdData);
        }

        /// <summary>
        /// Marks exactly the eight fields that Command170_ParseData fills. If the exchange fails
        /// they stay IsWriting, so the lazy getters ask again next time.
        /// </summary>
        private HartError ReadSensorStaticConfig()
        {
            this._iSensor_Type_01.Status = HValueStatus.IsWriting;
            this._iSensor_Type_02.Status = HValueStatus.IsWriting;
            this._iWire_01.Status = HValueStatus.IsWriting;

            this._iSensor_2Wire_Offset_01.Status = HValueStatus.IsWriting;
            this._iSensor_2Wire_Offset_02.Status = HValueStatus.IsWriting;
            this._iCJC_Type_01.Status = HValueStatus.IsWriting;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.IsWriting;
            this._iCJC_Unit_01.Status = HValueStatus.IsWriting;
            return SendCommand(170);
        }        

        /// <summary>
        /// Command 172 selector 1 carries a class code produced by GetSensorClassValue.
        /// </summary>
        private HartError WriteSensorClass(byte value)
        {
            int cmdNo = 172;
            byte[] cmdData = new byte[2];
            cmdData[0] = 0x01;
            cmdData[1] = value;
            return SendCommand((byte)cmdNo, cmdData);
        }

        /// <summary>
        /// Writes the class before the type, pausing 200 ms after each step. For example, type 131
        /// maps to TC and class byte 0x03; a type not in supportSensors maps to (SensorClass)251
        /// and class byte 250. Warnings count as success at each step.
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            SensorClass class01 = GetSensorClass(type);
            byte classValue = GetSensorClassValue(class01);

            HartError error = WriteSensorClass(classValue);
            Thread.Sleep(200);
            if (error.IsNoError || error.IsWarning)
            {
                // The selector 4 reply sets this back to Good with the new code, so
                // SensorClassType01 below sees the type just written.
                this._iSensor_Type_01.Status = HValueStatus.IsWriting;
                int cmdNo = 172;
                byte[] cmdData = new byte[2];
                cmdData[0] = 0x04;
                cmdData[1] = type;
                error = SendCommand((byte)cmdNo, cmdData);
                Thread.Sleep(200);
                if (error.IsNoError || error.IsWarning)
                {
                    try
                    {
                        // The mV class offers only sensor 2 mode None (see GetSensorNames), so the
                        // mode is forced to 0. For other classes the current mode is read back
                        // through command 170 and written again, which reruns the wire, CJC and
                        // range follow-ups for the new type.
                        if (this.SensorClassType01 == SensorClass.mV)
                        {
                            SensorType02 = 0;
                        }
                        else
                        {
                            SensorType02 = SensorType02;
                        }
                        Thread.Sleep(200); 
                    }
                    catch (HartException ex)
                    {
                        error = ex.Error;
                    }
                }
            }
            return error;
        }        

        /// <summary>
        /// Writes the sensor 2 mode, then realigns dependent settings in order: wire code, CJC type
        /// and the range sent by command 35. It pauses 500 ms between stages. A failed mode write
        /// returns at once and skips everything else.
        /// </summary>
        private HartError WriteSensorConnectionType(byte type)
        {
            this._iSensor_Type_02.Status = HValueStatus.IsWriting;

            HartError error;

            try
            {
                int cmdNo = 172;
                byte[] cmdData = new byte[2];
                cmdData[0] = 0x02;
                cmdData[1] = type;
                error = SendCommand((byte)cmdNo, cmdData);
                if (!error.IsNoError && !error.IsWarning)
                {
                    return error;
                }

                Thread.Sleep(500);
               

                // The test uses the base field iSensor_Class_Type_02, not the sensor 2 type just
                // written. For non-resistive sensor 1 classes a nonzero value selects wire code 5
                // and zero selects 2.
                if (!(this.SensorClassType01 == SensorClass.RTD || this.SensorClassType01 == SensorClass.Resistance))
                {
                    if (this.iSensor_Class_Type_02.Value > 0)
                        this.Wires01 = 5;//差分传感器
                    else
                        this.Wires01 = 2;//单传感器2线制
                }
                else
                {
                    if (this.iSensor_Class_Type_02.Value > 0)
                    {
                        this.Wires01 = 5;
                    }
                    else
                    {
                        // For RTD or resistance with no second sensor, code 5 falls back to 2.
                        // Other wire codes are read and written back unchanged.
                        if (this.iSensor_Class_Type_02.Value == 0 && this.iWire_01.Value == 5)
                        {
                            this.Wires01 = 2;
                        }
                        else
                        {
                            Wires01 = Wires01;
                        }
                    }
                }

                Thread.Sleep(500);  

                // With a second sensor in use, an external Pt100 CJC (code 2 or 4) is switched to
                // code 1. This matches the shorter list from GetCJCTypeNames. Otherwise the
                // current CJC type is read and rewritten.
                if ((this.iSensor_Class_Type_02.Value != 0) && (((this._iCJC_Type_01.Value == 2) || (this._iCJC_Type_01.Value == 4))))
                {
                    this.CJCType01 = 1;
                }
                else
                {
                    CJCType01 = CJCType01;
                }

                Thread.Sleep(500);

                float lowerLimit,upperLimit;
                // Reads the sensor limits and the cached primary unit to build the command 35
                // frame: unit byte, then the upper and then the lower limit.
                this.ReadSensorLowerLimit(true, out lowerLimit);
                this.ReadSensorUpperLimit(true, out upperLimit);
                byte unit = this.iPV_Unit_Code.Value;

                // BitConverter uses host byte order, so reversing puts the most significant byte
                // first on a little-endian host. The other float writers in this class do the
                // same.
                byte[] sensorLowerLimit_Byte = BitConverter.GetBytes(lowerLimit);//lower limit
                Array.Reverse(sensorLowerLimit_Byte);

                byte[] sensorUpperLimit_Byte = BitConverter.GetBytes(upperLimit);//Upper  limit
                Array.Reverse(sensorUpperLimit_Byte);

                List<byte> byteList = new List<byte>();
                byteList.Add(unit);
                byteList.AddRange(sensorUpperLimit_Byte);
                byteList.AddRange(sensorLowerLimit_Byte);

                error = SendCommand(35, byteList.ToArray());
            }
            catch (HartException ex)
            {
                error = ex.Error;
            }
            return error;
        }

        /// <summary>
        /// Command 172 selector 3. Only the wire field is marked pending.
        /// </summary>
        private HartError WriteSensorWires(byte type)
        {
            this._iWire_01.Status = HValueStatus.IsWriting;
            int cmdNo = 172;
            byte[] cmdData = new byte[2];
            cmdData[0] = 0x03;
            cmdData[1] = type;
            return SendCommand((byte)cmdNo, cmdData);
        }

        /// <summary>
        /// Standard command 14, marking the sensor limits and minimum span pending.
        /// </summary>
        private HartError ReadSensorInfo()
        {
            this._iSensor_Lower_Limit_01.Status = HValueStatus.IsWriting;
            this._iSensor_Upper_Limit_01.Status = HValueStatus.IsWriting;
            this._iSensor_Min_Span_01.Status = HValueStatus.IsWriting;
            return SendCommand(14);
        }        

        /// <summary>
        /// Frame is selector then four float bytes, most significant first on a little-endian host.
        /// For example, 0.5f with selector 6 sends 06 3F 00 00 00. A sensor number other than 1 or
        /// 2 sends nothing and returns NoError.
        /// </summary>
        private HartError WriteSensor2WireOffset(int sensorNo, float value)
        {
            if (sensorNo == 1)
            {
                List<byte> byteList = new List<byte>();

                byte[] senso2WireOffset_Byte = BitConverter.GetBytes(value);
                Array.Reverse(senso2WireOffset_Byte);

                byteList.Add(0x06);
                byteList.AddRange(senso2WireOffset_Byte);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.IsWriting;

                return SendCommand((byte)172, byteList.ToArray());
            }
            else if (sensorNo == 2)
            {
                List<byte> byteList = new List<byte>();

                byte[] senso2WireOffset_Byte = BitConverter.GetBytes(value);
                Array.Reverse(senso2WireOffset_Byte);

                byteList.Add(0x07);
                byteList.AddRange(senso2WireOffset_Byte);
                _iSensor_2Wire_Offset_02.Status = HValueStatus.IsWriting;

                return SendCommand((byte)172, byteList.ToArray());
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Command 172 selector 8 with the CJC code from supportCJCType.
        /// </summary>
        private HartError WriteCJCType(byte value)
        {
            this._iCJC_Type_01.Status = HValueStatus.IsWriting;
            int cmdNo = 172;
            byte[] cmdData = new byte[2];
            cmdData[0] = 0x08;
            cmdData[1] = value;
            return SendCommand((byte)cmdNo, cmdData);
        }

        /// <summary>
        /// Command 172 selector 9 followed by the float.
        /// </summary>
        private HartError WriteCJCValue(float value)
        {
            this._iCJC_Fixed_Value_01.Status = HValueStatus.IsWriting;
            byte[] senso2WireOffset_Byte = BitConverter.GetBytes(value);
            Array.Reverse(senso2WireOffset_Byte);

            List<byte> byteList = new List<byte>();
            byteList.Add(0x09);
            byteList.AddRange(senso2WireOffset_Byte);

            return SendCommand((byte)172, byteList.ToArray());
        }

        /// <summary>
        /// Command 172 selector 10 with the unit code.
        /// </summary>
        private HartError WriteCJCUnit(byte unit)
        {
            this._iCJC_Unit_01.Status = HValueStatus.IsWriting;
            int cmdNo = 172;
            byte[] cmdData = new byte[2];
            cmdData[0] = 0x0A;
            cmdData[1] = unit;
            return SendCommand((byte)cmdNo, cmdData);
        }

        /// <summary>
        /// Only selectors 200 to 254 send a request. Any other number returns NoError and leaves
        /// the cached value as it was.
        /// </summary>
        private HartError ReadSensorTrimInfo(int transactionNo)
        {
            // Each call sends one command 156 request with a single selector byte and marks only
            // the field that selector fills.
            HartError error = HartError.NoError;
            switch (transactionNo)
            {
                case 200:
                    this._iSensor_Trim_Lower_Limit_01.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 200 });
                    break;
                case 210:
                    this._iSensor_Trim_Upper_Limit_01.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 210 });
                    break;
                case 220:
                    this._iSensor_Trim_Lower_Limit_02.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 220 });
                    break;
                case 230:
                    this._iSensor_Trim_Upper_Limit_02.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 230 });
                    break;
                case 240:
                    this._iSensor_Trim_Lower_Limit_Range.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 240 });
                    break;
                case 250:
                    this._iSensor_Trim_Upper_Limit_Range.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 250 });
                    break;
                case 252:
                    this._iSensor_Trim_Single_Point_01.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 252 });
                    break;
                case 254:
                    this._iSensor_Trim_Single_Point_02.Status = HValueStatus.IsWriting;
                    error = SendCommand(156, new byte[] { 254 });
                    break;
            }
            return error;
        }

        /// <summary>
        /// Frame: selector (10 or 20), cached primary unit, four float bytes. The unit is taken
        /// from the cache, not read first. Any sensor number other than 1 or 2 sends selector 0.
        /// </summary>
        private HartError WriteSensorUpperTrimPoint(int sensorNo, float value)
        {
            byte unit = this.iPV_Unit_Code.Value;
            byte sensorUpperTrimPoint = 0x00;
            if (sensorNo == 1)
                sensorUpperTrimPoint = 10;
            else if (sensorNo == 2)
                sensorUpperTrimPoint = 20;

            byte[] sensorUpperTrimPoint_Byte = BitConverter.GetBytes(value);
            Array.Reverse(sensorUpperTrimPoint_Byte);
            List<byte> byteList = new List<byte>();
            byteList.Add(sensorUpperTrimPoint);
            byteList.Add(unit);
            byteList.AddRange(sensorUpperTrimPoint_Byte);
            return SendCommand(133, byteList.ToArray());
        }

        /// <summary>
        /// Same frame as the upper trim, sent with command 134.
        /// </summary>
        private HartError WriteSensorLowerTrimPoint(int sensorNo, float value)
        {
            byte unit = this.iPV_Unit_Code.Value;
            byte sensorUpperTrimPoint = 0x00;
            if (sensorNo == 1)
                sensorUpperTrimPoint = 10;
            else if (sensorNo == 2)
                sensorUpperTrimPoint = 20;

            byte[] sensorUpperTrimPoint_Byte = BitConverter.GetBytes(value);
            Array.Reverse(sensorUpperTrimPoint_Byte);
            List<byte> byteList = new List<byte>();
            byteList.Add(sensorUpperTrimPoint);
            byteList.Add(unit);
            byteList.AddRange(sensorUpperTrimPoint_Byte);
            return SendCommand(134, byteList.ToArray());
        }

        /// <summary>
        /// Turns a target reading into an offset: new offset = old offset + target - current
        /// reading. For example, old 0.2, reading 100.3 and target 100.0 give -0.1. Both offsets
        /// always go out together in one command 180 frame, so the other sensor's offset is resent
        /// unchanged.
        /// </summary>
        private HartError WriteSensorSingleTrimPoint(int sensorNo, float value)
        {
            HartError error = HartError.NoError;
            try
            {
                // These three getters each query the device before the offsets are computed.
                byte unit = this.SensorUnit01;
                float sensorValue01 = SensorValue01;
                float sensorValue02 = SensorValue02;

                float oldTrimValue01 = float.NaN;
                float oldTrimValue02 = float.NaN;

                // Uses the cached offset when Good; otherwise the getter reads it with selector
                // 252 or 254.
                if (this._iSensor_Trim_Single_Point_01.IsGood)
                {
                    oldTrimValue01 = this._iSensor_Trim_Single_Point_01.Value;
                }
                else
                {
                    oldTrimValue01 = this.SensorTrimSinglePoint01;
                }

                if (this._iSensor_Trim_Single_Point_02.IsGood)
                {
                    oldTrimValue02 = this._iSensor_Trim_Single_Point_02.Value;
                }
                else
                {
                    oldTrimValue02 = this.SensorTrimSinglePoint02;
                }

                // Any sensor number other than 1 or 2 resends both old offsets unchanged.
                if (sensorNo == 1)
                {
                    oldTrimValue01 = oldTrimValue01 + value - sensorValue01;
                }
                else if (sensorNo == 2)
                {
                    oldTrimValue02 = oldTrimValue02 + value - sensorValue02;
                }
                List<byte> byteList = new List<byte>();
                byte[] sensorSingleTrimPoint01_Byte = BitConverter.GetBytes(oldTrimValue01);
                Array.Reverse(sensorSingleTrimPoint01_Byte);
                byte[] sensorSingleTrimPoint02_Byte = BitConverter.GetBytes(oldTrimValue02);
                Array.Reverse(sensorSingleTrimPoint02_Byte);
                byteList.Add(unit);
                byteList.AddRange(sensorSingleTrimPoint01_Byte);
                byteList.AddRange(sensorSingleTrimPoint02_Byte);
                error = SendCommand(180, byteList.ToArray());
            }
            catch (HartException ex)
            {
                error = ex.Error;
            }
            return error;
        }

        /// <summary>
        /// Command 140 with one data byte, which is left at zero.
        /// </summary>
        private HartError ResetSensorTrim()
        {
            int cmdNo = 140;
            byte[] cmdData = new byte[1];
            return SendCommand((byte)cmdNo, cmdData);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Maps a class to the byte sent with command 172 selector 1. Any class not listed,
        /// including (SensorClass)251, gives 250.
        /// </summary>
        protected byte GetSensorClassValue(SensorClass sensorClass)
        {
            switch (sensorClass)
            {
                case SensorClass.Resistance: return 0x00;
                case SensorClass.RTD: return 0x01;
                case SensorClass.TC: return 0x03;
                case SensorClass.mV: return 0x02;
                default: return (byte)250;
            }
        }

        /// <summary>
        /// Classifies a sensor 1 type code. For example, 199 gives mV, 140 gives TC and 5 gives
        /// RTD.
        /// </summary>
        protected SensorClass GetSensorClass(byte sensorType)
        {
            if (supportSensors.ContainsKey(sensorType))
            {
                if (sensorType == 0 || sensorType == 6)
                    return SensorClass.Resistance;

                if (sensorType == 128 ||sensorType == 199)
                    return SensorClass.mV;

                // The two ranges skip 138 and 139, which are not keys in supportSensors anyway.
                if (sensorType >= 129 && sensorType <= 137 || sensorType >= 140 && sensorType <= 142)
                    return SensorClass.TC;

                if (sensorType == 1 || sensorType == 2 || sensorType == 5)
                    return SensorClass.RTD;
            }
            return (SensorClass)251;
        }

        /// <summary>
        /// Sensor 2's class follows sensor 1's class when a second Resistance, RTD or TC sensor is
        /// configured. An mV sensor 1 always yields (SensorClass)251.
        /// </summary>
        protected SensorClass GetSensorClass02(SensorClass class01, byte type02)
        {
            //双电阻
            if (class01 == SensorClass.Resistance && type02 != 0)
                return SensorClass.Resistance;
            //双RTD
            if (class01 == SensorClass.RTD && type02 != 0)
                return SensorClass.RTD;
            //双热电偶
            if (class01 == SensorClass.TC && type02 != 0)
                return SensorClass.TC;
            //带外部CJC的热电偶
            if (class01 == SensorClass.TC && type02 == 0)
            {
                // A single thermocouple with external Pt100 CJC (code 2 or 4) counts as an RTD
                // second input. This reads the cached CJC code without checking its status.
                if ((_iCJC_Type_01.Value == 2) || (_iCJC_Type_01.Value == 4))
                {
                    return SensorClass.RTD;
                }
                return (SensorClass)251;
            }

            return (SensorClass)251;
        }

        /// <summary>
        /// Sensor 1 names come from the type table and sensor 2 names from the mode table. Unknown
        /// codes and other sensor numbers go to the base class.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (1 == sensorNo && supportSensors.ContainsKey(value))
                return supportSensors[value];
            if (2 == sensorNo && supportSensors02.ContainsKey(value))
                return supportSensors02[value];
            return base.GetSensorName(sensorNo, value);
        }

        /// <summary>
        /// Returns the field itself for sensor 1 and for sensor 2 in general. When sensor 1 is mV,
        /// sensor 2 gets a new one-entry dictionary holding only None. Other sensor numbers get an
        /// empty dictionary.
        /// </summary>
        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                return supportSensors;
            }
            if (sensorNo == 2)
            {
                if (this.SensorClassType01 == SensorClass.mV)
                {
                    return new Dictionary<byte, string>() { { 0, supportSensors02[0] } };
                }
                return supportSensors02;
            }
            return new Dictionary<byte, string>();
        }

        /// <summary>
        /// Unknown wire codes fall back to the base name.
        /// </summary>
        public override string GetWiresName(byte value)
        {
            if (supportWires1.ContainsKey(value))
                return supportWires1[value];
            return base.GetWiresName(value);
        }

        /// <summary>
        /// Reads the cached sensor 2 mode without checking status. A nonzero mode allows only code
        /// 5; otherwise codes 2, 3 and 4 are offered and 5 is left out.
        /// </summary>
        public override Dictionary<byte, string> GetWiresNames()
        {
            if (this.iSensor_Type_02.Value != 0)
            {
                return new Dictionary<byte, string>() { { 5, supportWires1[5] } };
            }
            return new Dictionary<byte, string>() { { (byte)2, supportWires1[(byte)2] }, { (byte)3, supportWires1[(byte)3] }, { (byte)4, supportWires1[(byte)4] } };
        }

        /// <summary>
        /// The 2-wire choice depends on the sensor 2 mode: code 5 for a differential or averaging
        /// pair, code 2 for a single sensor.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            if (this.iSensor_Type_02.Value != 0)
            {
                return new Dictionary<byte, string>() { { 5, supportWires1[5] } };
            }
            return new Dictionary<byte, string>() { { (byte)2, supportWires1[(byte)2] } };
        }

        /// <summary>
        /// RTD units are limited to the two temperature codes from the unit table.
        /// </summary>
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            return new Dictionary<byte, string>() { { (byte)32, "°C" }, { (byte)33, "°F" } };

        }

        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            return new Dictionary<byte, string>() { { (byte)32, "°C" }, { (byte)33, "°F" } };
        }

        /// <summary>
        /// Ignores sensorNo because there is only one CJC; an unknown code is passed to the base as
        /// sensor 1.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            if (supportCJCType.ContainsKey(value))
                return supportCJCType[value];
            return base.GetCJCTypeName(1, value);
        }

        /// <summary>
        /// With a second sensor in use, the external Pt100 codes 2 and 4 are left out, which
        /// matches the reset to 1 in WriteSensorConnectionType.
        /// </summary>
        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            if (this.iSensor_Type_02.Value == 0)
            {
                return supportCJCType;
            }
            else
            {
                return new Dictionary<byte, string>() { {(byte) 0, supportCJCType[(byte)0] }, { (byte)1, supportCJCType[(byte)1] }, { (byte)3, supportCJCType[(byte)3] } };
            }
        }

        /// <summary>
        /// Keys 50 and 51 carry the names stored under 32 and 33. GetCJCUnitName looks codes up in
        /// supportUnits, where 50 and 51 are not keys, so it passes them to the base.
        /// </summary>
        public override Dictionary<byte, string> GetCJCUnitNames()
        {
            return new Dictionary<byte, string>() { { (byte)50, supportUnits[(byte)32] }, { (byte)51, supportUnits[(byte)33] } };
        }

        public override string GetCJCUnitName(byte value)
        {
            if (supportUnits.ContainsKey(value))
                return supportUnits[value];
            return base.GetCJCUnitName(value);
        }

        /// <summary>
        /// No parameters are marked for one-time reading on this device.
        /// </summary>
        public override List<string> GetOnceParams()
        {
            return new List<string>();
        }

        /// <summary>
        /// Derives four trim bounds for one sensor from a range (LRVrange, URVrange): each bound
        /// sits 5% of the range's span inside or outside an end. Example: range -200..850 gives
        /// span 52.5, so trimInfo holds -252.5, -147.5, 797.5, 902.5. Returns false for sensor 2
        /// when its class is Unknown; an exception returns false with trimInfo left null.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            // The base call's lrv and urv stay as the final out values, because this method never
            // assigns them again. Its trimInfo is discarded on the next line.
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);

            bool hasTrimInfo = false;
            trimInfo = null;
            HartError error = HartError.NoError;
            float sensorLRV01 = float.NaN;
            float sensorURV01 = float.NaN;
            float statusSensorUpperLimit = float.NaN;
            float statusSensorLowerLimit = float.NaN;
            float sensorTrimLowerLimitRange = float.NaN;
            float sensorTrimUpperLimitRange = float.NaN;
            float sensorUpperTrimLimitSpan = float.NaN;
            float sensorLowerTrimLimitSpan = float.NaN;
            byte sensor01UnitCode = 0;
            byte statusSensor01UnitCode = 0;
            try
            {
                // Each of these getters sends command 170, so the configuration is read twice
                // before the 200 ms pause.
                byte type01 = this.SensorType01;
                byte type02 = this.SensorType02;
                Thread.Sleep(200);

                // A further command 170 read is sent only if a class-type or CJC cache is not
                // Good. Its error is ignored.
                if (!(_iSensor_Class_Type_01.IsGood && this._iSensor_Class_Type_02.IsGood && this._iCJC_Type_01.IsGood))
                {
                    this.ReadSensorStaticConfig();
                }

                SensorClass sensorType = this.SensorClassType01;
                SensorClass sensorType02 = this.SensorClassType02;

                Param sensorLL01 = this.FindParam("SensorLowerLimit");
                Param sensorUL01 = this.FindParam("SensorUpperLimit");

                if (sensorNo == 1)
                {
                    // A pair of the same class uses the trim range read with selectors 240 and
                    // 250. Every other combination uses the sensor limits from the base reads.
                    if ((sensorType == SensorClass.RTD && sensorType02 == SensorClass.RTD) || (sensorType == SensorClass.Resistance && sensorType02 == SensorClass.Resistance) || (sensorType == SensorClass.TC && sensorType02 == SensorClass.TC))
                    {
                        sensorTrimLowerLimitRange = this.SensorTrimLowerLimitRange;
                        sensorTrimUpperLimitRange = this.SensorTrimUpperLimitRange;
                    }
                    else if (sensorType == SensorClass.TC && sensorType02 == SensorClass.RTD)
                    {
                        this.ReadSensorLowerLimit(true, out sensorTrimLowerLimitRange);
                        this.ReadSensorUpperLimit(true, out sensorTrimUpperLimitRange);
                    }
                    else
                    {
                        this.ReadSensorLowerLimit(true, out sensorTrimLowerLimitRange);
                        this.ReadSensorUpperLimit(true, out sensorTrimUpperLimitRange);
                    }

                    // Math.Abs keeps the 5% margin positive even if the two ends are swapped.
                    sensorLowerTrimLimitSpan = sensorUpperTrimLimitSpan = Math.Abs((sensorTrimUpperLimitRange - sensorTrimLowerLimitRange) * 0.05f);

                    // A NaN anywhere, for example from a failed limit read, leaves all four bounds
                    // NaN, and the method returns false.
                    if (!(float.IsNaN(sensorTrimLowerLimitRange) || float.IsNaN(sensorLowerTrimLimitSpan) || float.IsNaN(sensorTrimUpperLimitRange) || float.IsNaN(sensorUpperTrimLimitSpan)))
                    {
                        statusSensorLowerLimit = sensorTrimLowerLimitRange - sensorLowerTrimLimitSpan;
                        sensorLRV01 = sensorTrimLowerLimitRange + sensorLowerTrimLimitSpan;
                        statusSensorUpperLimit = sensorTrimUpperLimitRange - sensorUpperTrimLimitSpan;
                        sensorURV01 = sensorTrimUpperLimitRange + sensorUpperTrimLimitSpan;
                    }
                }
                else if (sensorNo == 2)
                {
                    // Sensor 2 takes the trim range for a same-class pair and for the TC plus
                    // external RTD pairing. Any other known class leaves the range NaN, so no trim
                    // info is produced.
                    if ((sensorType == SensorClass.RTD && sensorType02 == SensorClass.RTD) || (sensorType == SensorClass.Resistance && sensorType02 == SensorClass.Resistance) || (sensorType == SensorClass.TC && sensorType02 == SensorClass.TC))
                    {
                        sensorTrimLowerLimitRange = this.SensorTrimLowerLimitRange;
                        sensorTrimUpperLimitRange = this.SensorTrimUpperLimitRange;
                    }
                    else if (sensorType == SensorClass.TC && sensorType02 == SensorClass.RTD)
                    {
                        sensorTrimLowerLimitRange = this.SensorTrimLowerLimitRange;
                        sensorTrimUpperLimitRange = this.SensorTrimUpperLimitRange;
                    }
                    else if (sensorType02 == SensorClass.Unknown)
                    {
                        return false;
                    }

                    sensorLowerTrimLimitSpan = sensorUpperTrimLimitSpan = Math.Abs((sensorTrimUpperLimitRange - sensorTrimLowerLimitRange) * 0.05f);

                    if (!(float.IsNaN(sensorTrimLowerLimitRange) || float.IsNaN(sensorLowerTrimLimitSpan) || float.IsNaN(sensorTrimUpperLimitRange) || float.IsNaN(sensorUpperTrimLimitSpan)))
                    {
                        statusSensorLowerLimit = sensorTrimLowerLimitRange - sensorLowerTrimLimitSpan;
                        sensorLRV01 = sensorTrimLowerLimitRange + sensorLowerTrimLimitSpan;
                        statusSensorUpperLimit = sensorTrimUpperLimitRange - sensorUpperTrimLimitSpan;
                        sensorURV01 = sensorTrimUpperLimitRange + sensorUpperTrimLimitSpan;
                    }
                }
                // Both checks are needed because the NaN guard above either sets all four bounds
                // or none.
                if (!(float.IsNaN(statusSensorLowerLimit) || float.IsNaN(sensorURV01)))
                {
                    hasTrimInfo = true;
                    // Five strings in this order: lower status bound, LRV, upper status bound,
                    // URV, and an empty fifth entry. ToString formats with the current culture.
                    trimInfo = new[] { statusSensorLowerLimit.ToString(), sensorLRV01.ToString(), statusSensorUpperLimit.ToString(), sensorURV01.ToString(), string.Empty };
                }
            }
            catch (Exception)
            {
                // This path reports false, and trimInfo stays null.
                hasTrimInfo = false;
            }
            // True only when a complete trimInfo array was built.
            return hasTrimInfo;
        }
        #endregion
    }
}
