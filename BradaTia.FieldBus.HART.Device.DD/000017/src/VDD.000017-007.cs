/*
 * Maps one temperature transmitter's device-specific HART commands onto the base transmitter's
 * sensor properties: command 140 reads a sensor configuration block, 141 writes it, 142 reads a
 * two-wire cable resistance offset for sensor 1 or 2, and 143 writes one. The constructor
 * registers a parser for each command number, and each parser copies reply bytes into cached
 * HValueStatus fields and marks them Good. Getters mark those fields UnCertain and then call
 * SendCommand, so a reply that never reaches a parser leaves them UnCertain. The device packs
 * sensor 2 type, CJC type and wire count into one measurement type byte. SetSensorConfigInfo
 * builds that byte before a write, and AssignSensorConfigInfo unpacks it after a read. The lookup
 * dictionaries supply display names, and the Get…Names methods narrow the offered choices to what
 * the current cached configuration allows.
 */
using System;
using System.Collections.Generic;

using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// VDD.0017-0106-7來源
    /// 來源產品為：HART 量電氣科技 TT262N
    /// 製造商：0017 日本橫川電機株式會社
    /// Manufacturer：Yokogawa Electric Corporation
    /// Device Revision: 7
    /// Device Type: 0x0106
    /// DD version 1
    /// HART Universal Revision 7
    /// </summary>
    public class VDD_0017_07 : HartTemperatureTransmitterDevice
    {
        #region Variables

        /// <summary>
        /// Byte 1 of the command 140/141 block. Codes 0 to 16 stand for one combination of sensor 2
        /// type, CJC type and wire count. Any other code sends AssignSensorConfigInfo to its
        /// default branch.
        /// </summary>
        protected HValueStatus<byte> _iMeasurement_Type;
        /// <summary>
        /// Byte 2 of the block. No setter here changes it; WriteSensorType sends back whatever
        /// value was last read.
        /// </summary>
        protected HValueStatus<byte> _iMeter_Option;
        /// <summary>
        /// Float at offset 8 of the block. Like the next field, it cannot be edited through
        /// WriteSensorType and is sent back in every command 141 packet from the cached value.
        /// </summary>
        protected HValueStatus<float> _iRTD_Factor;
        /// <summary>
        /// Float at offset 12 of the block, sent back unchanged at the same offset by
        /// WriteSensorType.
        /// </summary>
        protected HValueStatus<float> _iAbs_Max_Value;
        /// <summary>
        /// Sensor01可組態的類型清單
        /// </summary>
        Dictionary<byte, string> supportSensors01 = new Dictionary<byte, string>()
        {
            { 0, "Ohms" },
            { 1, "Pt100 IEC 751" },
            { 2, "Ni100 DIN 43760" },
            { 5, "Spcl RTD" },
            { 128, "Millivolts" },
            { 129, "T/C Type B IEC 584" },
            { 130, "T/C Type E IEC 584" },
            { 131, "T/C Type J IEC 584" },
            { 132, "T/C Type K IEC 584" },
            { 133, "T/C Type L DIN 43710" },
            { 134, "T/C Type N IEC 584" },
            { 135, "T/C Type R IEC 584" },
            { 136, "T/C Type S IEC 584" },
            { 137, "T/C Type T IEC 584" },
            { 138, "T/C Type U DIN 43710" },
            { 139, "T/C Type W3 ASTM" },
            { 140, "T/C Type W5 ASTM" },
            { 141, "Spcl T/C" }
        };
        /// <summary>
        /// Sensor02可組態的類型清單
        /// </summary>
        Dictionary<byte, string> supportSensors02 = new Dictionary<byte, string>()
        {
            { 0, "Single(None)" },
            { 1, "Differential" },
            { 2, "Average" }
        };
        /// <summary>
        /// Sensor01的接線方式可組態的類型清單
        /// </summary>
        Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            { 0, "2Wire" },
            { 1, "3Wire" },
            { 2, "4Wire" }
        };
        /// <summary>
        /// CJC可組態的類型清單
        /// </summary>
        Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            { 0, "Internal sensor" },
            { 1, "External Pt100" },
            { 2, "External Ni100" },
            { 3, "Constant (none)" }
        };

        /// <summary>
        /// DDv007變數編輯類型
        /// </summary>
        enum SensorConfigEditType
        {
            /// <summary>
            /// Selects the single cached field that WriteSensorType overwrites before it rebuilds
            /// and sends the whole block. Every member except CJCValue unboxes its object argument
            /// as byte, so it must be passed a boxed byte, or the cast throws InvalidCastException.
            /// </summary>
            Sensor01Type = 0,
            Sensor02Type = 1,
            CJCType = 2,
            /// <summary>
            /// CJCValue is the only member whose argument is unboxed as float.
            /// </summary>
            CJCValue = 3,
            Wires = 4
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hart"></param>
        /// <param name="uniqIdentifier"></param>
        public VDD_0017_07(Hart hart, UniqueIdentifier uniqIdentifier)
              : base(hart, uniqIdentifier)
        {
            #region TemperatureSensorsCommandParsers

            // 0x8C (140) - Temperature sensor configuration and measurement type
            TemperatureSensorsCommandParsers[0x8C] = new CommandParserHandler(Command140_ParseData);

            // 0x8D (141) - Write temperature sensor configuration 
            TemperatureSensorsCommandParsers[0x8D] = new CommandParserHandler(Command141_ParseData);

            // 0x8E (142) - 2-Wire Cable Resistance Compensation (0=Sensor 1, 1=Sensor 2) 
            TemperatureSensorsCommandParsers[0x8E] = new CommandParserHandler(Command142_ParseData);

            // 0x8F (143)  - Write 2-wire cable resistance compensation value pertaining to the temperature sensor
            TemperatureSensorsCommandParsers[0x8F] = new CommandParserHandler(Command143_ParseData);

            #endregion
        }

        #endregion

        #region Command Parsers

        /// <summary>
        /// 0x8C (140) - Temperature sensor configuration and measurement type
        /// </summary>
        private HartError Command140_ParseData(HartFrame rcvFrame)
        {
            // Only a non-empty reply is checked before reading. The layout is byte 0 sensor 1
            // type, byte 1 measurement type, byte 2 meter option, byte 3 not read, then three
            // floats at offsets 4, 8 and 12.
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iMeasurement_Type.Value = rcvFrame.Data[1];
                _iMeasurement_Type.Status = HValueStatus.Good;
                _iMeter_Option.Value = rcvFrame.Data[2];
                _iMeter_Option.Status = HValueStatus.Good;
                // The same offsets are used by the packet WriteSensorType builds, so a read
                // followed by a write keeps the three floats in place.
                _iCJC_Fixed_Value_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iCJC_Fixed_Value_01.Status = HValueStatus.Good;
                _iRTD_Factor.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iRTD_Factor.Status = HValueStatus.Good;
                _iAbs_Max_Value.Value = Hart.BytesToFloat(rcvFrame.Data, 12);
                _iAbs_Max_Value.Status = HValueStatus.Good;

                // This has to run after the measurement type is stored, because it derives sensor
                // 2 type, CJC type and wire count from that value alone.
                AssignSensorConfigInfo();
            }
            // The result is NoError even for an empty reply. In that case the fields keep the
            // UnCertain status set before the request.
            return HartError.NoError;
        }

        /// <summary>
        /// 0x8D (141) - Write temperature sensor configuration
        /// </summary>
        private HartError Command141_ParseData(HartFrame rcvFrame)
        {
            // Command 141 replies with the same block as 140, so the write's reply refreshes the
            // cache and marks the fields Good again.
            return Command140_ParseData(rcvFrame);
        }

        /// <summary>
        /// 0x8E (142) - 2-Wire Cable Resistance Compensation (0=Sensor 1, 1=Sensor 2) 
        /// </summary>
        private HartError Command142_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                // The selector byte 0 picks sensor 1 and 1 picks sensor 2, with the offset float
                // at offset 1. Any other selector changes neither offset, so both keep their
                // UnCertain status from ReadCableResistance or WriteCableResistance.
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
                        break;
                    case 1:
                        _iSensor_2Wire_Offset_02.Value = Hart.BytesToFloat(rcvFrame.Data, 1);
                        _iSensor_2Wire_Offset_02.Status = HValueStatus.Good;
                        break;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// 0x8F (143) -  Write 2-wire cable resistance compensation value pertaining to the temperature sensor 
        /// </summary>
        /// <remarks>
        /// 由Command142修改的值
        /// </remarks>
        private HartError Command143_ParseData(HartFrame rcvFrame)
        {
            // The command 143 reply has the selector-plus-float layout of 142, so the same parser
            // updates the offset the write targeted.
            return Command142_ParseData(rcvFrame);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Measurement type
        /// </summary>
        public HValueStatus<byte> iMeasurement_Type
        {
            get { return _iMeasurement_Type; }
            protected set { _iMeasurement_Type = value; }
        }

        /// <summary>
        /// Meter option
        /// </summary>
        public HValueStatus<byte> iMeter_Option
        {
            get { return _iMeter_Option; }
            protected set { _iMeter_Option = value; }
        }

        /// <summary>
        /// RTD factor
        /// </summary>
        public HValueStatus<float> iRTD_Factor
        {
            get { return _iRTD_Factor; }
            protected set { _iRTD_Factor = value; }
        }

        /// <summary>
        /// Absolute max value
        /// </summary>
        public HValueStatus<float> iAbs_Max_Value
        {
            get { return _iAbs_Max_Value; }
            protected set { _iAbs_Max_Value = value; }
        }

        /// <summary>
        /// Only cached values are used and no command is sent, so the result reflects the last read
        /// or write. It is true when sensor 1 is millivolts or any type from 0x81 to 0x8D, or when
        /// sensor 1 is wired 2-wire. For example, Pt100 (type 1) with 3-wire (wire 1) gives false.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                if (_iSensor_Type_01.Value >= 0x80
                    && _iSensor_Type_01.Value <= 0x8D)
                {
                    return true;
                }
                else if (_iWire_01.Value == 0)
                {
                    //Sensor 1感測器接線為2-wire時, Sensor2變數可以使用
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Each get sends a fresh read through the base class's ReadVolatileSV. In this class,
        /// ManagerPropertyHartError gets false as its last argument in getters and true in setters.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float val = 0.0f;
                var error = ReadVolatileSV(false, out val);
                this.ManagerPropertyHartError("SensorValue01", error, false);
                return val;
            }
        }

        public override float SensorValue02
        {
            get
            {
                float val = 0.0f;
                // A sensor 2 type of 0 (single) returns NaN without contacting the device. This
                // check uses the cached type, so it depends on an earlier configuration read such
                // as SensorType02.
                if (_iSensor_Type_02.Value > 0)
                {
                    var error = ReadVolatileTV(false, out val);
                    this.ManagerPropertyHartError("SensorValue02", error, false);
                    return val;
                }
                else
                {
                    return float.NaN;
                }
            }
        }

        /// <summary>
        /// Sensor 1's unit is read and written as the PV unit code.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte val = 0;
                var error = ReadPVUnitCode(false, out val);
                this.ManagerPropertyHartError("SensorUnit01", error, false);
                return val;
            }
            set
            {
                var error = WritePVUnit(value);
                this.ManagerPropertyHartError("SensorUnit01", error, true);
            }
        }

        /// <summary>
        /// Value Sensor 1
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                // Unlike Wires01 and CJCType01, this getter sends command 140 on every call, not
                // only when the cache is stale. The cached value is returned even if the read
                // fails.
                var error = ReadSensorConfigData();
                this.ManagerPropertyHartError("SensorType01", error, false);
                return _iSensor_Type_01.Value;
            }
            set
            {
                // A new sensor 1 type can change the derived fields. A type of 5 or less forces
                // CJC type 3, and a type above 5 forces wire 0, before the block is sent.
                var error = WriteSensorType(SensorConfigEditType.Sensor01Type, value);
                this.ManagerPropertyHartError("SensorType01", error, true);
            }
        }

        /// <summary>
        /// Value Sensor 2
        /// </summary>
        public override byte SensorType02
        {
            get
            {
                // This also re-sends command 140 on every call, because sensor 2 type exists only
                // as part of the measurement type byte.
                var error = ReadSensorConfigData();
                this.ManagerPropertyHartError("SensorType02", error, false);
                return _iSensor_Type_02.Value;
            }
            set
            {
                var error = WriteSensorType(SensorConfigEditType.Sensor02Type, value);
                this.ManagerPropertyHartError("SensorType02", error, true);
            }
        }

        //================================================================================
        //Note:
        //以下寫回的方法都需要將狀態改為UnCertain再執行Command141
        //================================================================================

        public override SensorClass SensorClassType01
        {
            get
            {
                // This returns None whenever the type's status is not Good. That happens after
                // ReadSensorConfigData or WriteSensorType until a reply arrives, and after an
                // unmapped measurement type hits the default branch.
                if (this.iSensor_Type_01.IsGood)
                {
                    return GetSensorClass(this.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.None;
                }
            }
            // Assignments are ignored; the class is always recomputed from sensor 1's type by the
            // getter.
            protected set
            {
                //自動判定少寫入, 根據Sensor01查表自動設定
            }
        }
        public override SensorClass SensorClassType02
        {
            get
            {
                // With sensor 2 set to differential (1) or average (2), the class returned is the
                // one for sensor 1's type, because both inputs share it. For example, sensor 2 = 2
                // with sensor 1 = Pt100 (1) gives RTD. There is no status check here, unlike
                // SensorClassType01.
                if (_iSensor_Type_02.Value > 0
                    && _iSensor_Type_02.Value <= 2)
                {
                    return GetSensorClass(this.iSensor_Type_01.Value);
                }
                else
                {
                    return SensorClass.None;
                }
            }
            protected set
            {
                //自動判定少寫入, 根據Sensor01查表自動設定
            }
        }

        /// <summary>
        /// Sensor 1的接線方式
        /// </summary>
        public override byte Wires01
        {
            get
            {
                // The read happens only when the status is not Good. Since one command 140 reply
                // refreshes every configuration field, this get usually sends nothing right after
                // SensorType01 or SensorType02 was read.
                if (_iWire_01.IsGood == false)
                {
                    var error = ReadSensorConfigData();//讀取接線方式
                    this.ManagerPropertyHartError("Wires01", error, false);
                }
                return _iWire_01.Value;
            }
            set
            {
                // Choosing 3-wire or 4-wire for a type of 5 or less forces sensor 2 to single in
                // SetSensorConfigInfo. For types above 5, the wire value is forced back to 0.
                var error = WriteSensorType(SensorConfigEditType.Wires, value);
                this.ManagerPropertyHartError("Wires01", error, true);
            }
        }

        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                // This goes through SensorClassType01, so it also needs sensor 1's status to be
                // Good. Any type above 5 is written with wire 0, so a thermocouple normally
                // satisfies the second condition.
                return (this.SensorClassType01 == SensorClass.TC && this.iWire_01.Value == 0);
            }
        }
        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                // Sensor 2 never offers a CJC fixed value on this device.
                return false;
            }
        }

        /// <summary>
        /// CJC類型 (Sensor1)
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                // This is read lazily, as in Wires01.
                if (_iCJC_Type_01.IsGood == false)
                {
                    var error = ReadSensorConfigData();//讀取CJC類型
                    this.ManagerPropertyHartError("CJCType01", error, false);
                }
                return _iCJC_Type_01.Value;
            }
            set
            {
                var error = WriteSensorType(SensorConfigEditType.CJCType, value);
                this.ManagerPropertyHartError("CJCType01", error, true);
            }
        }
        /// <summary>
        /// CJC數值 - 通常僅TC使用 (Sensor1)
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                // This is also read lazily. The value is the float at offset 4 of the block.
                if (_iCJC_Fixed_Value_01.IsGood == false)
                {
                    var error = ReadSensorConfigData();//讀取數值
                    this.ManagerPropertyHartError("CJCFixedValue01", error, false);
                }
                return _iCJC_Fixed_Value_01.Value;
            }
            set
            {
                // The float is boxed here and unboxed as float in the CJCValue branch of
                // WriteSensorType.
                var error = WriteSensorType(SensorConfigEditType.CJCValue, value);
                this.ManagerPropertyHartError("CJCFixedValue01", error, true);
            }
        }

        public override bool IsSensor2WireOffsetEnabled01
        {
            get
            {
                // Codes 13, 4 and 16 are the three codes SetSensorConfigInfo produces for a type
                // of 5 or less on 2-wire: single, differential and average.
                if (_iMeasurement_Type.Value == 13
                    || _iMeasurement_Type.Value == 4
                    || _iMeasurement_Type.Value == 16)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool IsSensor2WireOffsetEnabled02
        {
            get
            {
                // Sensor 2 has an offset only in the differential (4) and average (16) 2-wire
                // codes, where a second input is in use.
                if (_iMeasurement_Type.Value == 4
                    || _iMeasurement_Type.Value == 16)
                {
                    return true;
                }
                return false;
            }
        }

        public override float Sensor2WireOffset01
        {
            get
            {
                // Every get sends command 142 with selector 0. The cached value is returned even
                // if the read fails.
                var error = ReadCableResistance(1);
                this.ManagerPropertyHartError("Sensor2WireOffset01", error, false);
                return _iSensor_2Wire_Offset_01.Value;
            }
            set
            {
                // This sends command 143 with selector 0 and the new float. The reply parser
                // stores the value the device returns.
                var error = WriteCableResistance(1, value);
                this.ManagerPropertyHartError("Sensor2WireOffset01", error, true);
            }
        }
        public override float Sensor2WireOffset02
        {
            get
            {
                // Every get sends command 142 with selector 1.
                var error = ReadCableResistance(2);
                this.ManagerPropertyHartError("Sensor2WireOffset02", error, false);
                return _iSensor_2Wire_Offset_02.Value;
            }
            set
            {
                var error = WriteCableResistance(2, value);
                this.ManagerPropertyHartError("Sensor2WireOffset02", error, true);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// All nine block fields are marked UnCertain before the request. If no reply is parsed,
        /// the lazy getters will try again on their next call.
        /// </summary>
        private HartError ReadSensorConfigData()
        {
            this._iSensor_Type_01.Status = HValueStatus.UnCertain;
            this._iSensor_Type_02.Status = HValueStatus.UnCertain;
            this._iMeasurement_Type.Status = HValueStatus.UnCertain;
            this._iCJC_Type_01.Status = HValueStatus.UnCertain;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.UnCertain;
            this._iWire_01.Status = HValueStatus.UnCertain;
            this._iMeter_Option.Status = HValueStatus.UnCertain;
            this._iRTD_Factor.Status = HValueStatus.UnCertain;
            this._iAbs_Max_Value.Status = HValueStatus.UnCertain;

            return this.SendCommand(0x8C);
        }

        /// <summary>
        /// 解析Command140
        /// </summary>
        private void AssignSensorConfigInfo()
        {
            // This is the inverse of SetSensorConfigInfo. Codes 13, 14 and 15 are single with CJC
            // 3 and wires 0, 1 and 2. Codes 4 and 16 are differential and average with CJC 3 on
            // 2-wire. Codes 5 to 8, 0 to 3 and 9 to 12 are single, differential and average on
            // 2-wire, with CJC 0 to 3 in order. For example, code 10 gives sensor 2 = 2, CJC = 1,
            // wire = 0.
            switch (_iMeasurement_Type.Value)
            {
                case 13:  // Sensor+/Sensor-, 2-wire, Cu10 – 427, None, , <nobr></nobr><nobr></nobr>		
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 14:   // Sensor+/Sensor-, 3-wire, Cu10 – 427, None, , <nobr></nobr><nobr></nobr>		
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 1;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 15:    // Sensor+/Sensor-, 4-wire, Cu10 – 427, None, <nobr></nobr><nobr></nobr>			
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 2;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 4:   // //Sensor+/Sensor-, 2-wire, Difference, Cu10 – 427, None, , <nobr></nobr><nobr></nobr>	
                    this._iSensor_Type_02.Value = 1;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 16:    //  Sensor+/Sensor-, 2-wire, Average, Cu10 – 427, None, , <nobr></nobr><nobr></nobr>		
                    this._iSensor_Type_02.Value = 2;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 5:   // 2-wire, Pt100, None, Internal, , <nobr></nobr><nobr></nobr>	
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 0;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 6:   // 2-wire, Pt100, None, 3850Ω Cu60, , <nobr></nobr><nobr></nobr>		
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 1;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 7:   // 2-wire, Pt100, None, 3850Ω Cu100, <nobr></nobr><nobr></nobr>	
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 2;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 8:   // 2-wire, Pt100, None, No CJC	
                    this._iSensor_Type_02.Value = 0;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 0:   // 2-wire, Pt100, Differential, Internal	
                    this._iSensor_Type_02.Value = 1;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 0;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 1:   // 2-wire, Pt100, Differential, 3850Ω Cu60	
                    this._iSensor_Type_02.Value = 1;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 1;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 2:   // 2-wire, Pt100, Differential, 3850Ω Cu100	
                    this._iSensor_Type_02.Value = 1;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 2;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 3:   // 2-wire, Pt100, Differential, No CJC	
                    this._iSensor_Type_02.Value = 1;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 9:  // 2-wire, Pt100, Average, Internal	
                    this._iSensor_Type_02.Value = 2;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 0;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                case 10:    // 2-wire, Pt100, Average, 3850Ω Cu60	
                    this._iSensor_Type_02.Value = 2;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 1;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;
                case 11:    // 2-wire, Pt100, Average, 3850Ω Cu100	
                    this._iSensor_Type_02.Value = 2;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 2;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;
                case 12:    // 2-wire, Pt100, Average, No CJC	
                    this._iSensor_Type_02.Value = 2;
                    this._iSensor_Type_02.Status = HValueStatus.Good;
                    this._iCJC_Type_01.Value = 3;
                    this._iCJC_Type_01.Status = HValueStatus.Good;
                    this._iWire_01.Value = 0;
                    this._iWire_01.Status = HValueStatus.Good;
                    break;

                // An unknown code, for example 17, turns sensor 1 type and the CJC fixed value
                // back to UnCertain even though the parser just set them Good, so lazy getters
                // will read again. Meter option, RTD factor and absolute max stay Good.
                default:
                    this._iSensor_Type_01.Status = HValueStatus.UnCertain;
                    this._iSensor_Type_02.Status = HValueStatus.UnCertain;
                    this._iMeasurement_Type.Status = HValueStatus.UnCertain;
                    this._iCJC_Type_01.Status = HValueStatus.UnCertain;
                    this._iCJC_Fixed_Value_01.Status = HValueStatus.UnCertain;
                    this._iWire_01.Status = HValueStatus.UnCertain;
                    break;
            }
        }

        /// <summary>
        /// 設定Command141資料
        /// </summary>
        private void SetSensorConfigInfo()
        {
            // Types of 5 or less (keys 0, 1, 2 and 5 of supportSensors01) get CJC type 3, and the
            // code is picked from wire count and sensor 2. For example, sensor 1 = 1, wire 0,
            // sensor 2 = 1 gives 4.
            if (_iSensor_Type_01.Value <= 5)
            {
                this._iCJC_Type_01.Value = 3;

                if (_iWire_01.Value == 0)
                {
                    // A sensor 2 value above 2 matches no branch and leaves the previous
                    // measurement type in place.
                    if (_iSensor_Type_02.Value == 0)
                    {
                        _iMeasurement_Type.Value = 13;
                    }
                    else if (_iSensor_Type_02.Value == 1)
                    {
                        _iMeasurement_Type.Value = 4;
                    }
                    else if (_iSensor_Type_02.Value == 2)
                    {
                        _iMeasurement_Type.Value = 16;
                    }
                }
                else
                {
                    // With 3-wire or 4-wire, sensor 2 is forced to single. A wire value above 2
                    // leaves the measurement type unchanged.
                    this._iSensor_Type_02.Value = 0;
                    if (_iWire_01.Value == 1)
                    {
                        _iMeasurement_Type.Value = 14;
                    }
                    else if (_iWire_01.Value == 2)
                    {
                        _iMeasurement_Type.Value = 15;
                    }
                }
            }
            else
            {
                // Types above 5 (millivolts and thermocouples) are forced to 2-wire. The code is
                // then a base for sensor 2 (single 5, differential 0, average 9) plus the CJC type
                // 0 to 3. For example, average with CJC 3 gives 12.
                this._iWire_01.Value = 0;

                switch (_iSensor_Type_02.Value)
                {
                    case 0:
                        // A CJC type above 3, or a sensor 2 value above 2, matches no case and
                        // keeps the previous measurement type.
                        switch (_iCJC_Type_01.Value)
                        {
                            case 0:
                                _iMeasurement_Type.Value = 5;
                                break;
                            case 1:
                                _iMeasurement_Type.Value = 6;
                                break;
                            case 2:
                                _iMeasurement_Type.Value = 7;
                                break;
                            case 3:
                                _iMeasurement_Type.Value = 8;
                                break;
                        }
                        break;
                    case 1:

                        switch (_iCJC_Type_01.Value)
                        {
                            case 0:
                                _iMeasurement_Type.Value = 0;
                                break;
                            case 1:
                                _iMeasurement_Type.Value = 1;
                                break;
                            case 2:
                                _iMeasurement_Type.Value = 2;
                                break;
                            case 3:
                                _iMeasurement_Type.Value = 3;
                                break;
                        }
                        break;
                    case 2:
                        switch (_iCJC_Type_01.Value)
                        {
                            case 0:
                                _iMeasurement_Type.Value = 9;
                                break;
                            case 1:
                                _iMeasurement_Type.Value = 10;
                                break;
                            case 2:
                                _iMeasurement_Type.Value = 11;
                                break;
                            case 3:
                                _iMeasurement_Type.Value = 12;
                                break;
                        }
                        break;
                }
            }
        }

        private HartError WriteSensorType(SensorConfigEditType type, object value)
        {
            // Only the selected field changes here. The other fields keep their cached values,
            // which go into the packet even if they were never read from the device.
            switch (type)
            {
                case SensorConfigEditType.Sensor01Type:
                    this._iSensor_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.Sensor02Type:
                    this._iSensor_Type_02.Value = (byte)value;
                    break;
                case SensorConfigEditType.CJCType:
                    this._iCJC_Type_01.Value = (byte)value;
                    break;
                case SensorConfigEditType.CJCValue:
                    this._iCJC_Fixed_Value_01.Value = (float)value;
                    break;
                case SensorConfigEditType.Wires:
                    this._iWire_01.Value = (byte)value;
                    break;

            }
            //1.判定是哪一種Measurement Type
            this.SetSensorConfigInfo();
            //2.狀態設定為UnCertain, 每次變換values都要重取
            this._iSensor_Type_01.Status = HValueStatus.UnCertain;
            // The statuses are cleared after the code is recomputed and before sending. The
            // command 141 reply parser sets them Good again, and if there is no reply, the lazy
            // getters re-read.
            this._iSensor_Type_02.Status = HValueStatus.UnCertain;
            this._iMeasurement_Type.Status = HValueStatus.UnCertain;
            this._iCJC_Type_01.Status = HValueStatus.UnCertain;
            this._iCJC_Fixed_Value_01.Status = HValueStatus.UnCertain;
            this._iWire_01.Status = HValueStatus.UnCertain;
            this._iMeter_Option.Status = HValueStatus.UnCertain;
            this._iRTD_Factor.Status = HValueStatus.UnCertain;
            this._iAbs_Max_Value.Status = HValueStatus.UnCertain;

            //3.封包
            List<byte> setData = new List<byte>();

            // The packet mirrors the command 140 reply: sensor type, measurement type, meter
            // option, a zero byte at offset 3 (the byte the parser skips), then three floats that
            // land at offsets 4, 8 and 12.
            setData.Add(this._iSensor_Type_01.Value);
            setData.Add(this._iMeasurement_Type.Value);
            setData.Add(this._iMeter_Option.Value);
            setData.Add(0);
            setData.AddRange(Hart.FloatToBytes(this._iCJC_Fixed_Value_01.Value));
            setData.AddRange(Hart.FloatToBytes(this._iRTD_Factor.Value));
            setData.AddRange(Hart.FloatToBytes(this._iAbs_Max_Value.Value));

            // Sensor 2 type, CJC type and wire count are not sent separately; they reach the
            // device only through the measurement type byte.
            return this.SendCommand(0x8D, setData.ToArray());
        }

        private HartError ReadCableResistance(int sensorNo)
        {
            // Sensor number 1 maps to selector 0 and 2 maps to selector 1, matching the parser's
            // switch. Any other number sends nothing and returns NoError.
            if (sensorNo == 1)
            {
                _iSensor_2Wire_Offset_01.Status = HValueStatus.UnCertain;
                return this.SendCommand(142, new byte[] { 0 });
            }
            else if (sensorNo == 2)
            {
                _iSensor_2Wire_Offset_02.Status = HValueStatus.UnCertain;
                return this.SendCommand(142, new byte[] { 1 });
            }
            return HartError.NoError;
        }

        private HartError WriteCableResistance(int sensorNo, float value)
        {
            List<byte> setData;
            // The packet is the selector byte followed by the float, the same layout
            // Command142_ParseData reads back. A sensor number other than 1 or 2 sends nothing.
            if (sensorNo == 1)
            {
                _iSensor_2Wire_Offset_01.Status = HValueStatus.UnCertain;
                setData = new List<byte>();
                setData.Add(0);
                setData.AddRange(Hart.FloatToBytes(value));
                return this.SendCommand(143, setData.ToArray());
            }
            else if (sensorNo == 2)
            {
                _iSensor_2Wire_Offset_02.Status = HValueStatus.UnCertain;
                setData = new List<byte>();
                setData.Add(1);
                setData.AddRange(Hart.FloatToBytes(value));
                return this.SendCommand(143, setData.ToArray());
            }
            return HartError.NoError;
        }

        protected SensorClass GetSensorClass(byte sensorType)
        {
            // Codes missing from supportSensors01, such as 3, 4 or 6, give None before any range
            // test.
            if (supportSensors01.ContainsKey(sensorType) == false)
            {
                //沒有的項目丟出UD
                return SensorClass.None;
            }
            if (sensorType == 0x00)
            {
                //採Class Ohm
                return SensorClass.Ohm;
            }
            if (sensorType == 0x80)
            {
                //採Class mV 
                return SensorClass.mV;
            }
            // 0x81 to 0x8D covers every thermocouple entry in supportSensors01, from type B (129)
            // to the special T/C (141).
            if (sensorType >= 0x81 && sensorType <= 0x8d)
            {
                //採Class TC
                return SensorClass.TC;
            }
            // The resistance-thermometer entries are 1, 2 and 5. Code 0 was already classed as Ohm
            // above, although it also falls in the "5 or less" group that SetSensorConfigInfo
            // handles with them.
            if (sensorType == 0x01 || sensorType == 0x02 || sensorType == 0x05)
            {
                //採Class RTD
                return SensorClass.RTD;
            }

            return SensorClass.None;
        }

        public override string GetSensorName(int sensorNo, byte value)
        {
            // Sensor 1 names come from the sensor type table, and sensor 2 names from the
            // single/differential/average table. A code missing from the table, or any other
            // sensor number, falls back to the base class.
            if (sensorNo == 1)
            {
                if (supportSensors01.ContainsKey(value))
                    return supportSensors01[value];
                else
                    return base.GetSensorName(sensorNo, value);
            }
            else if (sensorNo == 2)
            {
                if (supportSensors02.ContainsKey(value))
                    return supportSensors02[value];
                else
                    return base.GetSensorName(sensorNo, value);
            }
            else
                return base.GetSensorName(sensorNo, value);
        }


        public override Dictionary<byte, string> GetSensorNames(int sensorNo)
        {
            // For sensor 1, and for sensor 2 on 2-wire, the dictionary field itself is returned,
            // so a caller that edits it changes this device's lookup table.
            if (sensorNo == 1)
            {
                return supportSensors01;
            }
            else if (sensorNo == 2)
            {
                // This mirrors SetSensorConfigInfo, which forces sensor 2 to single whenever
                // sensor 1 uses 3 or 4 wires.
                if (_iWire_01.Value > 0)
                {
                    //Sensor1的Wires為非2-wire時, Sensor2只能有一種選擇
                    var supports = new Dictionary<byte, string>();
                    supports.Add(0, supportSensors02[0]);
                    return supports;
                }
                else
                {
                    return supportSensors02;
                }
            }

            // Sensor numbers other than 1 and 2 get a new empty dictionary.
            return new Dictionary<byte, string>();
        }

        public override string GetWiresName(byte value)
        {
            // Codes missing from supportWires1 are named by the base class.
            if (supportWires1.ContainsKey(value))
            {
                return supportWires1[value];
            }
            return base.GetWiresName(value);
        }

        /// <summary>
        /// 取得wires的選項
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> GetWiresNames()
        {
            //============================== NOTE Start===============================
            //兩入兩出的裝置, Sensor2只能為0-none, 則Wires的時候就不能為三線或四線
            if (_iSensor_Type_02.Value > 0)
            {
                // Differential and average exist only with 2-wire wiring in the measurement type
                // table, so only 2-wire is offered once sensor 2 is in use.
                var supports = new Dictionary<byte, string>();
                supports.Add(0, supportWires1[0]);
                return supports;
            }
            //============================== NOTE End ===============================
            return supportWires1;
        }
        /// <summary>
        /// 取得2-wire的選項
        /// </summary>
        /// <returns></returns>
        public override Dictionary<byte, string> Get2WireName()
        {
            // A new single-entry dictionary is built on each call, holding only the 2-wire option.
            var _2wire = new Dictionary<byte, string>();
            _2wire.Add(0, supportWires1[0]);
            return _2wire;
        }

        public override string GetCJCTypeName(int sensorNo, byte value)
        {
            // Only sensor 1 has CJC names. Any other sensor number gets an empty string without
            // consulting the base class.
            if (sensorNo == 1)
            {
                if (supportCJCTypes01.ContainsKey(value))
                {
                    return supportCJCTypes01[value];
                }
                else
                {
                    return base.GetCJCTypeName(1, value);
                }
            }
            return string.Empty;
        }

        public override Dictionary<byte, string> GetCJCTypeNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                // Types of 5 or less are written with CJC type 3 by SetSensorConfigInfo, so only
                // that option is offered for them.
                if (_iSensor_Type_01.Value <= 5)//RTD不需要CJC
                {
                    var supports = new Dictionary<byte, string>();
                    supports.Add(3, supportCJCTypes01[3]);
                    return supports;
                }
            }
            // The full CJC table is returned for sensor 1 with a type above 5, and also for any
            // other sensor number.
            return supportCJCTypes01;
        }



        #endregion
    }
}
