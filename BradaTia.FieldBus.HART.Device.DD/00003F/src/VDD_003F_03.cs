/*
 * Drives a HART temperature transmitter that has a sensor-type selector and a separate sensor-mode
 * selector, mapping the base class's sensor, CJC and trim properties onto device-specific command
 * numbers. Reads follow one pattern: mark the affected cached HValueStatus fields invalid, send a
 * command, and let the parser registered in the constructor for that command number fill the
 * fields from the reply frame. Writes build a whole record from the new value plus cached fields,
 * refreshing those fields first when their status is not good. The cached sensor 2 mode (2 or
 * 16–19) decides whether the second-sensor paths are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALDENOR.FieldBus.HART.Device;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_003F_03 : VALDENOR.FieldBus.HART.Device.HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Device-specific cache fields next to the inherited sensor and CJC fields; each pairs a
        /// value with a status, and the parsers below set both.
        /// </summary>
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Byte> _iLinear_Mode;
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Byte> _iMeter_Option;
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Byte> _iBreak_Detection;
        /// <summary>
        /// X0 to X3 cache the first float of each trim slot from a command 197 reply, indexed by
        /// slot 0 to 3; WriteTrimPoint sends them back unchanged for every slot it is not trimming.
        /// </summary>
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> _iSensor_Trim_X0;
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> _iSensor_Trim_X1;
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> _iSensor_Trim_X2;
        protected VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> _iSensor_Trim_X3;

        /// <summary>
        /// Sensor 1 type codes and their names. GetSensorClass accepts only these keys and sorts
        /// them by range: 0 resistance, 1–7 RTD, 64 voltage, 65–76 thermocouple.
        /// </summary>
        private Dictionary<System.Byte, String> supportSensors01 = new Dictionary<byte, string>()
        {
            {0x1,    "Pt100 DIN IEC"},
            {0x2,    "Pt100 SAMA"},
            {0x3,    "Ni100 DIN"},
            {0x4,    "SAMA Ni"},
            {0x5,    "Cr228/229 10 Ohm"},
            {0x6,    "MINCO Ni120"},
            {65,   "T/C Type B"},
            {66,   "T/C Type C"},
            {67,   "T/C Type E"},
            {68,   "T/C Type J"},
            {69,   "T/C Type K"},
            {70,   "T/C Type DIN L"},
            {71,   "T/C Type N"},
            {72,   "T/C Type R"},
            {73,   "T/C Type S"},
            {74,   "T/C Type T"},
            {75,   "T/C Type DIN U"},
            {0x0,    "ohm"},
            {64,   "mV"},
            {0x7,    "RTD Special"},
            {76,   "T/C Special"}
        };

        /// <summary>
        /// Sensor 2 mode codes and their names. Mode 2 and modes 0x10–0x13 (16–19) are the entries
        /// every dual-sensor check in the class tests for.
        /// </summary>
        private Dictionary<System.Byte, String> supportSensors02 = new Dictionary<byte, string>()
        {
            {0x0,  "Single(millvolts)"},
            {0x1,  "Single(Thermocouple)"},
            {0x2,  "T/C Differential"},
            {0x3,  "Single 2-Wire RTD"},
            {0x4,  "Single 3-Wire RTD"},
            {0x5,  "Single 4-Wire RTD"},
            {0x13, "Dual 2-Wire RTD Differntial"},
            {0x10, "Dual 2-Wire RTD Independ"},
            {0x11, "Dual 2-Wire RTD Secure"},
            {0x12, "Dual 2-Wire RTD Average"}
        };

        /// <summary>
        /// CJC type names, returned for sensor 1 only by GetCJCTypeName and for any sensor number
        /// by GetCJCTypeNames.
        /// </summary>
        private Dictionary<byte, string> supportCJCTypes01 = new Dictionary<byte, string>()
        {
            {0x0, "Without CJ"},
            {0x1, "Fixed CJ Temp"},
            {0x2, "Internal CJ Temp"},
            {0x3, "External via Ni100"}
        };

        #region 构造函数
        /// <summary>
        /// Each parser is stored in the inherited table under its command number. The write
        /// commands 215, 219 and 198 share their read partners' parsers because their replies use
        /// the same layout.
        /// </summary>
        public VDD_003F_03(VALDENOR.FieldBus.HART.Hart hart, VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            this.TemperatureSensorsCommandParsers[214] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command214_ParseData);
            this.TemperatureSensorsCommandParsers[215] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command215_ParseData);
            this.TemperatureSensorsCommandParsers[218] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command218_ParseData);
            this.TemperatureSensorsCommandParsers[219] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command219_ParseData);
            this.TemperatureSensorsCommandParsers[197] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command197_ParseData);
            this.TemperatureSensorsCommandParsers[198] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command198_ParseData);
            this.TemperatureSensorsCommandParsers[42] = new VALDENOR.FieldBus.HART.Device.CommandParserHandler(this.Command42_ParseData);
        }
        #endregion

        #region 读取返回值函数

        /// <summary>
        /// Reply bytes 0 to 4 map in order to sensor 1 type, linear mode, sensor 2 mode, meter
        /// option and break detection, and each field becomes VALUE_OK. An empty reply leaves
        /// values and statuses as they were, so fields invalidated before the send stay invalid.
        /// NoError is returned in both cases.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command214_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iSensor_Type_01.Value = rcvFrame.Data[0];
                this._iSensor_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                this._iLinear_Mode.Value = rcvFrame.Data[1];
                this._iLinear_Mode.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                this._iSensor_Type_02.Value = rcvFrame.Data[2];
                this._iSensor_Type_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                this._iMeter_Option.Value = rcvFrame.Data[3];
                this._iMeter_Option.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                this._iBreak_Detection.Value = rcvFrame.Data[4];
                this._iBreak_Detection.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
            }
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// Command 215 echoes the same five-byte record as 214, so the cache is refreshed after a
        /// sensor-type write without a separate read.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command215_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return this.Command214_ParseData(rcvFrame);
        }

        /// <summary>
        /// Byte 0 is the CJC type and the float starting at offset 2 is the fixed CJC temperature;
        /// byte 1 is not read. WriteCJCType and WriteCJCValue send the same layout, with a constant
        /// in that slot.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command218_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                this._iCJC_Type_01.Value = rcvFrame.Data[0];
                this._iCJC_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                this._iCJC_Fixed_Value_01.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 2);
                this._iCJC_Fixed_Value_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
            }
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// Command 219 replies in the 218 layout, so the write refreshes the CJC cache.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command219_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return this.Command218_ParseData(rcvFrame);
        }

        /// <summary>
        /// Byte 0 picks the trim slot. The float at offset 2 goes to that slot's X field and the
        /// float at offset 6 to the matching lower or upper trim point: slots 0 and 1 for sensor 1,
        /// slots 2 and 3 for sensor 2. A slot byte above 3 matches no case and nothing is stored.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command197_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                switch (rcvFrame.Data[0])
                {
                    case 0:
                        this._iSensor_Trim_X0.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X0.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                        this._iSensor_Lower_Trim_Point_01.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Lower_Trim_Point_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                        break;
                    case 1:
                        this._iSensor_Trim_X1.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X1.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                        this._iSensor_Upper_Trim_Point_01.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Upper_Trim_Point_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                        break;
                    case 2:
                        this._iSensor_Trim_X2.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X2.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                        this._iSensor_Lower_Trim_Point_02.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Lower_Trim_Point_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                        break;
                    case 3:
                        this._iSensor_Trim_X3.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 2);
                        this._iSensor_Trim_X3.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_OK;
                        this._iSensor_Upper_Trim_Point_02.Value = VALDENOR.FieldBus.HART.Hart.BytesToFloat(rcvFrame.Data, 6);
                        this._iSensor_Upper_Trim_Point_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                        break;
                }
            }
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// Command 198 writes one trim slot and replies in the 197 layout, so each write in
        /// WriteTrimPoint and ResetSensorTrim updates that slot's cache.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command198_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return this.Command197_ParseData(rcvFrame);
        }

        /// <summary>
        /// The reply to command 42 carries nothing that is cached; the handler only reports
        /// success.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError Command42_ParseData(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// These accessors expose the cached fields as they are. Unlike SensorType01 or CJCType01
        /// they send no command, so they show whatever the last parsed reply left.
        /// </summary>
        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Byte> iLinear_Mode 
        {
            get { return this._iLinear_Mode; }
            protected set { this._iLinear_Mode = value; }
        }

        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Byte> iMeter_Option 
        {
            get { return _iMeter_Option; }
            protected set { _iMeter_Option = value; } 
        }

        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Byte> iBreak_Detection 
        {
            get { return _iBreak_Detection; }
            protected set { _iBreak_Detection = value; } 
        }

        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> iSensor_Trim_X0
        {
            get { return _iSensor_Trim_X0; }
            protected set { _iSensor_Trim_X0 = value; } 
        }

        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> iSensor_Trim_X1
        {
            get { return _iSensor_Trim_X1; }
            protected set { _iSensor_Trim_X1 = value; }
        }

        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> iSensor_Trim_X2
        {
            get { return _iSensor_Trim_X2; }
            protected set { _iSensor_Trim_X2 = value; }
        }

        public VALDENOR.FieldBus.HART.Common.HValueStatus<System.Single> iSensor_Trim_X3
        {
            get { return _iSensor_Trim_X3; }
            protected set { _iSensor_Trim_X3 = value; }
        }
        #endregion

        #region 属性
        /// <summary>
        /// Fixed values telling the base class how trim information is organised and that a second
        /// sensor exists. SensorValue02 still returns NaN outside the dual modes.
        /// </summary>
        public override VALDENOR.FieldBus.HART.Device.TrimInfoMode DeviceTrimInfoMode
        {
            get { return VALDENOR.FieldBus.HART.Device.TrimInfoMode.SensorType; }
        }

        public override bool IsSecondSensorEnable
        {
            get { return true; }
        }

        /// <summary>
        /// In a dual mode (sensor 2 mode 2 or 16–19) sensor 1 is read from the TV and otherwise
        /// from the PV. For example, mode 0x12 is 18 and reads TV, while mode 4 reads PV. On error
        /// the value from the base read is returned after the error is reported.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                if (this._iSensor_Type_02.Value == 2 || (this._iSensor_Type_02.Value >= 16 && this._iSensor_Type_02.Value <= 19))
                {
                    float value;
                    VALDENOR.FieldBus.HART.HartError err = base.ReadVolatileTV(false, out value);
                    base.ManagerPropertyHartError("SensorValue01", err, false);
                    return value;
                }
                else
                {
                    float value;
                    VALDENOR.FieldBus.HART.HartError err = base.ReadVolatilePV(out value);
                    base.ManagerPropertyHartError("SensorValue01", err, false);
                    return value;
                }
            }
        }

        /// <summary>
        /// Sensor 2 is read from the FV only in the dual modes; in single modes NaN is returned
        /// without any command being sent.
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                if (this._iSensor_Type_02.Value == 2 || (this._iSensor_Type_02.Value >= 16 && this._iSensor_Type_02.Value <= 19))
                {
                    float value;
                    VALDENOR.FieldBus.HART.HartError err = this.ReadVolatileFV(false, out value);
                    base.ManagerPropertyHartError("SensorValue02", err, false);
                    return value;
                }
                else
                {
                    return float.NaN;
                }
            }
        }

        /// <summary>
        /// The PV unit is read and written through the base PV unit calls. Here and in every
        /// property below, reads pass false and writes pass true to ManagerPropertyHartError.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte unitCode;
                VALDENOR.FieldBus.HART.HartError err = base.ReadPVUnitCode(false, out unitCode);
                base.ManagerPropertyHartError("SensorUnit01", err, false);
                return unitCode;
            }
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WritePVUnit(value);
                base.ManagerPropertyHartError("SensorUnit01", err, true);
            }
        }
        /// <summary>
        /// Both sensors report the PV unit, so each read of this property sends the same unit read
        /// again.
        /// </summary>
        public override byte SensorUnit02
        {
            get
            {
                return this.SensorUnit01;
            }
        }

        /// <summary>
        /// Each get sends command 214 before returning the cached byte. If the reply fails, the
        /// previous value is returned while its status stays invalid.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                VALDENOR.FieldBus.HART.HartError err = this.ReadSensorConfigData();
                base.ManagerPropertyHartError("SensorType01", err, false);
                return this._iSensor_Type_01.Value;
            }
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteSensorType(1, value);
                base.ManagerPropertyHartError("SensorType01", err, true);
            }
        }

        public override byte SensorType02
        {
            get
            {
                VALDENOR.FieldBus.HART.HartError err = this.ReadSensorConfigData();
                base.ManagerPropertyHartError("SensorType02", err, false);
                return this._iSensor_Type_02.Value;
            }
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteSensorType(2, value);
                base.ManagerPropertyHartError("SensorType02", err, true);
            }
        }

        /// <summary>
        /// Uses the cached type and its status without sending a command. An invalid status gives
        /// SENSOR_INVALID even when the value byte holds a known code.
        /// </summary>
        public override VALDENOR.FieldBus.HART.SensorClass SensorClassType01
        {
            get
            {
                if (this.iSensor_Type_01.IsGood)
                {
                    return this.GetSensorClass(this.iSensor_Type_01.Value);
                }
                else
                {
                    return VALDENOR.FieldBus.HART.SensorClass.SENSOR_INVALID;
                }
            }
            protected set
            {
            }
        }

        /// <summary>
        /// Returns a class only in the dual modes, taking it from the sensor 1 type code; single
        /// modes give SENSOR_INVALID.
        /// </summary>
        public override VALDENOR.FieldBus.HART.SensorClass SensorClassType02
        {
            get
            {
                if (this._iSensor_Type_02.Value == 2 || (this._iSensor_Type_02.Value >= 16 && this._iSensor_Type_02.Value <= 19))
                {
                    return this.GetSensorClass(this.iSensor_Type_01.Value);
                }
                else
                {
                    return VALDENOR.FieldBus.HART.SensorClass.SENSOR_INVALID;
                }
            }
            protected set
            {
            }
        }

        /// <summary>
        /// A fixed CJC value is offered only when sensor 1 is classed as a thermocouple, meaning a
        /// good cached type from 65 to 76. Sensor 2 never offers one.
        /// </summary>
        public override bool IsCJCFixedValueEnable01
        {
            get
            {
                return this.SensorClassType01 == VALDENOR.FieldBus.HART.SensorClass.SENSOR_THERMOCOUPLE;
            }
        }
        public override bool IsCJCFixedValueEnable02
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// The type is read fresh on every get. The setter sends the new type together with the
        /// cached fixed value, so the fixed temperature on the device is kept.
        /// </summary>
        public override byte CJCType01
        {
            get
            {
                VALDENOR.FieldBus.HART.HartError err = this.ReadCJCInfo();
                base.ManagerPropertyHartError("CJCType01", err, false);
                return this._iCJC_Type_01.Value;
            }
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteCJCType(value);
                base.ManagerPropertyHartError("CJCType01", err, true);
            }
        }

        /// <summary>
        /// The fixed value is read only when its cached status is not good; a good cache is
        /// returned with no traffic.
        /// </summary>
        public override float CJCFixedValue01
        {
            get
            {
                if (!this._iCJC_Fixed_Value_01.IsGood)
                {
                    VALDENOR.FieldBus.HART.HartError err = this.ReadCJCInfo();
                    base.ManagerPropertyHartError("CJCFixedValue01", err, false);
                }
                return this._iCJC_Fixed_Value_01.Value;
            }
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteCJCValue(value);
                base.ManagerPropertyHartError("CJCFixedValue01", err, true);
            }
        }
   

        /// <summary>
        /// The four trim setters map to slots 0 to 3 (sensor 1 lower and upper, then sensor 2 lower
        /// and upper), and the value passed is the reference value for that slot.
        /// </summary>
        public override float SensorLowerTrimPoint01
        {
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteTrimPoint(0, value);
                base.ManagerPropertyHartError("SensorLowerTrimPoint01", err, true);
            }
        }

        public override float SensorUpperTrimPoint01
        {
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteTrimPoint(1, value);
                base.ManagerPropertyHartError("SensorUpperTrimPoint01", err, true);
            }
        }

        public override float SensorLowerTrimPoint02
        {
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteTrimPoint(2, value);
                base.ManagerPropertyHartError("SensorLowerTrimPoint02", err, true);
            }
        }

        public override float SensorUpperTrimPoint02
        {
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.WriteTrimPoint(3, value);
                base.ManagerPropertyHartError("SensorUpperTrimPoint02", err, true);
            }
        }

        /// <summary>
        /// The assigned byte is ignored; any assignment runs ResetSensorTrim.
        /// </summary>
        public override byte SensorTrimRestore01
        {
            set
            {
                VALDENOR.FieldBus.HART.HartError err = this.ResetSensorTrim();
                base.ManagerPropertyHartError("SensorTrimRestore01", err, true);
            }
        }
        #endregion

        #region 通信函数

        /// <summary>
        /// All five config statuses are invalidated before the read, so after a failed or empty
        /// reply IsGood is false and WriteSensorType refreshes again on its next call.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError ReadSensorConfigData()
        {
            this._iSensor_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iSensor_Type_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iSensor_Type_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iMeter_Option.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iLinear_Mode.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iBreak_Detection.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            return this.SendCommand(214, null);
        }

        /// <summary>
        /// Writes a sensor 1 type (sensorNo 1) or a sensor 2 mode (sensorNo 2) as a full five-byte
        /// 215 record. The other selector is adjusted first so the two stay compatible. The linear
        /// mode byte is always sent as 0. Any other sensorNo sends nothing and returns NoError.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError WriteSensorType(int sensorNo, byte type)
        {
            this._iLinear_Mode.Value = 0;
            VALDENOR.FieldBus.HART.HartError err = VALDENOR.FieldBus.HART.HartError.NoError;
            if (sensorNo == 1)
            {
                // The record carries the other selector, meter option and break detection, so
                // those are read from the device first when their cached status is not good.
                if (!this._iSensor_Type_02.IsGood || !this._iMeter_Option.IsGood || !this._iBreak_Detection.IsGood)
                {
                    err = this.ReadSensorConfigData();
                    base.ManagerPropertyHartError("SensorType02", err, false);
                }
                // A resistance type (0) with sensor 2 mode 0, 1 or 2 moves the mode to 3; other
                // modes are kept.
                if (type == 0)
                {
                    if (this._iSensor_Type_02.Value <= 2)
                    {
                        this._iSensor_Type_02.Value = 3;
                    }
                }
                else if (type == 64)
                {
                    // A millivolt type (64) always forces mode 0.
                    this._iSensor_Type_02.Value = 0;
                }
                else if (type >= 65 && type <= 76)
                {
                    // A thermocouple type (65–76) moves any RTD mode (above 2) to 1. For example,
                    // switching to 69 while in mode 4 sends mode 1.
                    if (this._iSensor_Type_02.Value > 2)
                    {
                        this._iSensor_Type_02.Value = 1;
                    }
                }
                else if (this._iSensor_Type_02.Value <= 2)
                {
                    // Every other type, such as an RTD code 1–7, moves a millivolt or thermocouple
                    // mode (0–2) to 3.
                    this._iSensor_Type_02.Value = 3;
                }

                //发送数据前先重置响应项状态
                this._iSensor_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iSensor_Type_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iWire_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iMeter_Option.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iLinear_Mode.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;

                // The new type goes in byte 0 of the same layout the 214 parser reads. The send
                // error is reported here; the one second pause and command 42 follow, and the
                // method returns only the command 42 result.
                err = this.SendCommand(215, new byte[] { type, this._iLinear_Mode.Value, this._iSensor_Type_02.Value, this._iMeter_Option.Value, this._iBreak_Detection.Value });
                base.ManagerPropertyHartError("SensorType01", err, true);
                System.Threading.Thread.Sleep(1000);
                err = this.ResetTransmitter();
                return err;
            }
            else if (sensorNo == 2)
            {
                if (!this._iSensor_Type_01.IsGood || !this._iMeter_Option.IsGood || !this._iBreak_Detection.IsGood)
                {
                    err = this.ReadSensorConfigData();
                    base.ManagerPropertyHartError("SensorType01", err, false);
                }
                // For mode 0 (millivolts), sensor 1 must be 64 or 76, otherwise it becomes 64.
                if (type == 0)
                {
                    if (this._iSensor_Type_01.Value != 64 && this._iSensor_Type_01.Value != 76)
                    {
                        this._iSensor_Type_01.Value = 64;
                    }
                }
                else if (type == 1 || type == 2)
                {
                    // For modes 1 and 2 (thermocouple), a sensor 1 type outside 65–76 becomes 65.
                    if (this._iSensor_Type_01.Value < 65 || this._iSensor_Type_01.Value > 76)
                    {
                        this._iSensor_Type_01.Value = 65;
                    }
                }
                else if (type >= 3)
                {
                    // For any mode 3 or above, which includes 16–19, a sensor 1 type above 7
                    // becomes 1. Type 0 is kept. For example, mode 0x12 with sensor 1 at 69 sends
                    // type 1.
                    if (this._iSensor_Type_01.Value > 7)
                    {
                        this._iSensor_Type_01.Value = 1;
                    }
                }

                //发送数据前先重置响应项状态
                this._iSensor_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iSensor_Type_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iWire_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iMeter_Option.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                this._iLinear_Mode.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;

                // The new mode goes in byte 2. Reporting, the pause and command 42 follow as in
                // the sensor 1 branch.
                err = this.SendCommand(215, new byte[] { this._iSensor_Type_01.Value, this._iLinear_Mode.Value, type, this._iMeter_Option.Value, this._iBreak_Detection.Value });
                base.ManagerPropertyHartError("SensorType02", err, true);
                System.Threading.Thread.Sleep(1000);
                err = this.ResetTransmitter();
                return err;
            }
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// Both CJC statuses are invalidated so that only a successful 218 reply marks them good
        /// again.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError ReadCJCInfo()
        {
            this._iCJC_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iCJC_Fixed_Value_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            return this.SendCommand(218, null);
        }

        /// <summary>
        /// The cached fixed value is refreshed when not good, so the 219 record carries the
        /// device's current fixed temperature next to the new type. A failed refresh still sends,
        /// using whatever value is cached.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError WriteCJCType(byte type)
        {
            VALDENOR.FieldBus.HART.HartError err;
            if (!this._iCJC_Fixed_Value_01.IsGood)
            {
                err = this.ReadCJCInfo();
                base.ManagerPropertyHartError("CJCType01", err, false);
            }

            List<byte> bytes = new List<byte>();

            //发送数据前先重置响应项状态
            bytes.Add(type);
            bytes.Add(0x20);
            // Type at byte 0 and the float from byte 2 match the layout the 218/219 parser reads.
            bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iCJC_Fixed_Value_01.Value));
            this._iCJC_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iCJC_Fixed_Value_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            return this.SendCommand(219, bytes.ToArray());
        }

        /// <summary>
        /// The mirror of WriteCJCType: the cached CJC type is refreshed if needed and sent
        /// unchanged with the new fixed value.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError WriteCJCValue(float value)
        {
            VALDENOR.FieldBus.HART.HartError err;
            if (!this._iCJC_Type_01.IsGood)
            {
                err = this.ReadCJCInfo();
                base.ManagerPropertyHartError("CJCType01", err, false);
            }
            List<byte> bytes = new List<byte>();
            bytes.Add(this._iCJC_Type_01.Value);
            bytes.Add(0x20);
            bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(value));
            //发送数据前先重置响应项状态
            this._iCJC_Type_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            this._iCJC_Fixed_Value_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
            return this.SendCommand(219, bytes.ToArray());
        }

        /// <summary>
        /// Only the trim point status for the requested slot is invalidated. Command 197 carries
        /// the slot number as its single data byte and the parser fills that slot's X field and
        /// trim point; an index above 3 still sends the command.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError ReadTrimValue(byte index)
        {
            switch (index)
            {
                case 0:
                    this._iSensor_Lower_Trim_Point_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                    break;
                case 1:
                    this._iSensor_Upper_Trim_Point_01.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                    break;
                case 2:
                    this._iSensor_Lower_Trim_Point_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                    break;
                case 3:
                    this._iSensor_Upper_Trim_Point_02.Status = VALDENOR.FieldBus.HART.Common.HValueStatus.VALUE_INVALID;
                    break;
            }

            return this.SendCommand(197, new byte[] { index });
        }

        /// <summary>
        /// Calibrates one trim slot. The sensor 2 mode is refreshed when needed, trim is reset, and
        /// after a four second wait the live sensor reading is captured. Then every slot of the
        /// current mode is written with command 198, and only the target slot gets the new
        /// measured/reference pair.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError WriteTrimPoint(byte index, float refValue)
        {
            VALDENOR.FieldBus.HART.HartError err = VALDENOR.FieldBus.HART.HartError.NoError;
            float measuedValue = float.NaN;
            if (!this._iSensor_Type_02.IsGood)
            {
                err = this.ReadSensorConfigData();
                base.ManagerPropertyHartError("SensorType02", err, false);
            }
            // ResetSensorTrim also rereads every slot's X value and trim point, so the cached
            // values that the loops below send back are current.
            this.ResetSensorTrim();

            System.Threading.Thread.Sleep(4000);
            List<byte> bytes = new List<byte>();
            // In the dual modes four slots are written, each as slot, a constant 4, the X float
            // and the trim point float, with 500 ms between sends. Index 0 and 1 measure
            // SensorValue01; index 2 and 3 measure SensorValue02.
            if (this._iSensor_Type_02.Value == 2 || (this._iSensor_Type_02.Value >= 16 && this._iSensor_Type_02.Value <= 19))
            {
                switch (index)
                {
                    // For example, index 0 with refValue 0 sends slot 0 as the just-measured
                    // sensor 1 value paired with 0.0, then slots 1 to 3 with their cached values.
                    case 0:
                        bytes.Clear();
                        measuedValue = this.SensorValue01;
                        bytes.Add(0);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(measuedValue));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(refValue));
                        // Each send overwrites err, so the method returns only the result of the
                        // last 198 command.
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(1);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(2);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X2.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_02.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(3);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X3.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_02.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        break;
                    case 1:
                        bytes.Clear();
                        measuedValue = this.SensorValue01;
                        bytes.Add(0);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(1);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(measuedValue));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(refValue));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(2);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X2.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_02.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(3);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X3.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_02.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);
                        break;
                    case 2:
                        bytes.Clear();
                        measuedValue = this.SensorValue02;
                        bytes.Add(0);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(1);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(2);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(measuedValue));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(refValue));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(3);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X3.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_02.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);
                        break;
                    case 3:
                        bytes.Clear();
                        measuedValue = this.SensorValue02;
                        bytes.Add(0);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(1);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(2);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X2.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_02.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(3);
                        bytes.Add(4);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(measuedValue));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(refValue));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);
                        break;
                }
            }
            else
            {
                // In single modes only slots 0 and 1 exist and the second byte is 2. Index 2 or 3
                // matches no case here, so nothing is written and the earlier err (NoError unless
                // the mode refresh failed) is returned.
                switch (index)
                {
                    case 0:
                        bytes.Clear();
                        measuedValue = this.SensorValue01;
                        bytes.Add(0);
                        bytes.Add(2);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(measuedValue));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(refValue));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(1);
                        bytes.Add(2);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X1.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Upper_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        break;
                    case 1:
                        bytes.Clear();
                        measuedValue = this.SensorValue01;
                        bytes.Add(0);
                        bytes.Add(2);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
                        err = this.SendCommand(198, bytes.ToArray());
                        System.Threading.Thread.Sleep(500);

                        bytes.Clear();
                        bytes.Add(1);
                        bytes.Add(2);
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(measuedValue));
                        bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(refValue));
                        err = this.SendCommand(198, bytes.ToArray());
                        break;
                }
            }
            return err;
        }

        /// <summary>
        /// Reads back every trim slot the current mode uses (four in dual modes, two otherwise),
        /// reporting each read error without stopping. Then slot 0 is rewritten with its own cached
        /// X0 and lower point under a second byte of 0, and that send's result is returned.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError ResetSensorTrim()
        {
            VALDENOR.FieldBus.HART.HartError err = VALDENOR.FieldBus.HART.HartError.NoError;
            if (this._iSensor_Type_02.Value == 2 || (this._iSensor_Type_02.Value >= 16 && this._iSensor_Type_02.Value <= 19))
            {
                err = this.ReadTrimValue(0);
                base.ManagerPropertyHartError("SensorTrimRestore01", err, false);
                err = this.ReadTrimValue(1);
                base.ManagerPropertyHartError("SensorTrimRestore01", err, false);
                err = this.ReadTrimValue(2);
                base.ManagerPropertyHartError("SensorTrimRestore01", err, false);
                err = this.ReadTrimValue(3);
                base.ManagerPropertyHartError("SensorTrimRestore01", err, false);
            }
            else
            {
                err = this.ReadTrimValue(0);
                base.ManagerPropertyHartError("SensorTrimRestore01", err, false);
                err = this.ReadTrimValue(1);
                base.ManagerPropertyHartError("SensorTrimRestore01", err, false);
            }

            List<byte> bytes = new List<byte>();
            bytes.Add(0);
            bytes.Add(0);
            bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Trim_X0.Value));
            bytes.AddRange(VALDENOR.FieldBus.HART.Hart.FloatToBytes(this._iSensor_Lower_Trim_Point_01.Value));
            return this.SendCommand(198, bytes.ToArray());
        }

        /// <summary>
        /// Command 42 with no data; WriteSensorType calls it after each type change, and its result
        /// is what WriteSensorType returns.
        /// </summary>
        private VALDENOR.FieldBus.HART.HartError ResetTransmitter()
        {
            return this.SendCommand(42, null);
        }

        #endregion

        /// <summary>
        /// Unknown codes are rejected before the range checks. With the current table every key
        /// falls in one of the ranges below, so the final SENSOR_INVALID applies only to keys
        /// outside 0–7 and 64–76.
        /// </summary>
        protected VALDENOR.FieldBus.HART.SensorClass GetSensorClass(byte sensorType)
        {
            if (!supportSensors01.ContainsKey(sensorType))
            {
                return VALDENOR.FieldBus.HART.SensorClass.SENSOR_INVALID;
            }

            if (sensorType == 0)
            {
                return VALDENOR.FieldBus.HART.SensorClass.SENSOR_RESISTANCE;
            }

            if (sensorType == 64)
            {
                return VALDENOR.FieldBus.HART.SensorClass.SENSOR_VOLTAGE;
            }

            if (sensorType >= 65 && sensorType <= 76)
            {
                return VALDENOR.FieldBus.HART.SensorClass.SENSOR_THERMOCOUPLE;
            }

            if (sensorType >= 1 && sensorType <= 7)
            {
                return VALDENOR.FieldBus.HART.SensorClass.SENSOR_RTD;
            }

            return VALDENOR.FieldBus.HART.SensorClass.SENSOR_INVALID;
        }

        /// <summary>
        /// Sensor 1 names come from the type table and sensor 2 names from the mode table. Codes
        /// missing from the table, and any other sensor number, fall back to the base class.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (sensorNo == 1)
            {
                if (supportSensors01.ContainsKey(value))
                    return supportSensors01[value];
                return base.GetSensorName(sensorNo, value);
            }
            else if (sensorNo == 2)
            {
                if (supportSensors02.ContainsKey(value))
                    return supportSensors02[value];
                return base.GetSensorName(sensorNo, value);
            }
            return base.GetSensorName(sensorNo, value);
        }
        /// <summary>
        /// The live dictionary instances are returned, so a caller that changes one also changes
        /// later GetSensorName and GetSensorClass results. Any other sensor number gets a new empty
        /// dictionary.
        /// </summary>
        public override Dictionary<Byte, String> GetSensorNames(int sensorNo)
        {
            if (sensorNo == 1)
            {
                return supportSensors01;
            }
            else if (sensorNo == 2)
            {
                return supportSensors02;
            }
            return new Dictionary<Byte, String>();
        }

        /// <summary>
        /// Only sensor 1 has CJC names; codes outside the table fall back to the base class, and
        /// any other sensor number gets an empty string.
        /// </summary>
        public override string GetCJCTypeName(int sensorNo, byte value)
        {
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

        /// <summary>
        /// The same CJC table is returned for every sensor number, even though GetCJCTypeName
        /// answers only for sensor 1.
        /// </summary>
        public override Dictionary<Byte, String> GetCJCTypeNames(int sensorNo)
        {
            return supportCJCTypes01;
        }

        /// <summary>
        /// The base call supplies lrv and urv, but its trim labels are replaced. Index 0 holds the
        /// upper value and index 1 the lower, e.g. lrv 0 and urv 100 give {"100", "0"}. A failed
        /// range read leaves lrv or urv NaN and returns false.
        /// </summary>
        public override bool GetTrimInfo(int sensorNo, out string[] trimInfo, out float lrv, out float urv)
        {
            base.GetTrimInfo(sensorNo, out trimInfo, out lrv, out urv);
            trimInfo = new string[2];
            trimInfo[0] = urv.ToString();
            trimInfo[1] = lrv.ToString();
            return !float.IsNaN(lrv) && !float.IsNaN(urv);
        }
    }
}
