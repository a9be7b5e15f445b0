/*
 * Adapts a HART temperature transmitter with up to two sensors to the generic transmitter
 * properties of its base class. Property getters send commands 130 and 54 (and 49 in the derived
 * class), and the parsers registered in the constructor copy reply bytes into shared cached fields
 * whose status they set to Good. Writers first mark the affected cache fields Invalid, then send
 * commands 131, 56 or 49. The write payloads reuse cached values, so a read should normally come
 * before a write. Sensor type codes 6 to 11 (the "Diff" entries) switch sensor 1 to
 * tertiary-variable readings and report a second sensor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALDENOR.FieldBus.HART.Device;
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_0026_260D_02 : HartTemperatureTransmitterDevice
    {
        /// <summary>
        /// Third byte of the command 130/131 payload, kept so that type and wire writes can send it
        /// back unchanged.
        /// </summary>
        protected HValueStatus<byte> _iMeter_Option;

        /// <summary>
        /// Sensor type codes and their display names; GetSensorName and both GetSensorClass methods
        /// also use its keys to decide whether a code is supported at all.
        /// </summary>
        protected Dictionary<byte, string> supportSensors = new Dictionary<byte, string>()
        {
            { 0, "Ohms"},	
            { 1, "PT100, a=385"},	
            { 2, "PT100, a=392"},	
            { 3, "PT200, a=385"},	
            { 4, "PT500, a=385"},	
            { 5, "Ni120"},	
            { 6, "Diff ohms"},	
            { 7, "Diff PT100, a=385"},	
            { 8, "Diff PT100, a=392"},	
            { 9, "Diff PT200, a=385"},	
            { 10, "Diff PT500, a=385"},	
            { 11, "Diff Ni120"},	
            { 128, "Millivolts"},	
            { 129, "T/C type B"},	
            { 130, "T/C type E"},	
            { 131, "T/C type J"},	
            { 132, "T/C type K"},	
            { 133, "T/C type N"},	
            { 134, "T/C type R"},	
            { 135, "T/C type S"},	
            { 136, "T/C type T"},	
            { 137, "T/C type DIN L"},	
            { 138, "T/C type K"},
            { 139, "T/C type S"},
            { 140, "T/C type DIN U"},
            { 253, "Not Std"},	
        };

        /// <summary>
        /// Wire code table returned by GetWiresName and GetWiresNames; the derived class replaces
        /// it with a table that has no code 5.
        /// </summary>
        protected Dictionary<byte, string> supportWires1 = new Dictionary<byte, string>()
        {
            { 2, "2Wire"},
            { 3, "3Wire"},
            { 4, "4Wire"},
            { 5, "Diff 2 Wire" }
        };

        /// <summary>
        /// Registers reply parsers under the command numbers that this class's read and write
        /// helpers send.
        /// </summary>
        public VDD_0026_260D_02(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            TemperatureSensorsCommandParsers[130] = Command130_ParseData;
            TemperatureSensorsCommandParsers[131] = Command131_ParseData;
            TemperatureSensorsCommandParsers[54] = Command54_ParseData;
            TemperatureSensorsCommandParsers[56] = Command56_ParseData;
        }

        /// <summary>
        /// Reads byte 0 as the sensor-1 type, byte 1 as the wire code and byte 2 as the meter
        /// option, marking each Good; an empty reply leaves all three as they were and still
        /// returns NoError.
        /// </summary>
        private HartError Command130_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Status = HValueStatus.Good;
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iWire_01.Status = HValueStatus.Good;
                _iWire_01.Value = rcvFrame.Data[1];
                _iMeter_Option.Value = rcvFrame.Data[2];
                _iMeter_Option.Status=HValueStatus.Good;
            }
            return HartError.NoError;
        }

        /// <summary>
        /// The reply to the type/wire write is decoded with the same three-byte layout as the read
        /// reply.
        /// </summary>
        private HartError Command131_ParseData(HartFrame rcvFrame)
        {
            return Command130_ParseData(rcvFrame);
        }

        /// <summary>
        /// Byte 0 is the device-side sensor selector: 2 fills the sensor-1 cache and 3 fills the
        /// sensor-2 cache, and any other value is ignored.
        /// </summary>
        private HartError Command54_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 2)
                {
                    // Bytes 1 to 3 hold a big-endian 24-bit serial; on a little-endian host,
                    // reversing them and padding a zero high byte gives BitConverter that value,
                    // e.g. 01 02 03 becomes {03,02,01,00} = 0x010203 = 66051.
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0 }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;
                    _iSensor_Unit_01.Value = rcvFrame.Data[4];
                    _iSensor_Unit_01.Status = HValueStatus.Good;
                    // Byte 4 is the unit code, and the upper and lower limits are four-byte floats
                    // starting at offsets 5 and 9.
                    _iSensor_Upper_Limit_01.Value=Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_01.Status = HValueStatus.Good;
                    _iSensor_Lower_Limit_01.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0 }, 0);
                    _iSensor_SN_02.Status = HValueStatus.Good;
                    _iSensor_Unit_02.Value = rcvFrame.Data[4];
                    _iSensor_Unit_02.Status = HValueStatus.Good;
                    _iSensor_Upper_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 5);
                    _iSensor_Upper_Limit_02.Status = HValueStatus.Good;
                    _iSensor_Lower_Limit_02.Value = Hart.BytesToFloat(rcvFrame.Data, 9);
                    _iSensor_Lower_Limit_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        /// <summary>
        /// Same selector and serial layout as the command 54 reply, but only the serial number is
        /// updated.
        /// </summary>
        private HartError Command56_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                byte sensorNo = rcvFrame.Data[0];
                if (sensorNo == 2)
                {
                    _iSensor_SN_01.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0  }, 0);
                    _iSensor_SN_01.Status = HValueStatus.Good;
                }
                else if (sensorNo == 3)
                {
                    _iSensor_SN_02.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[3], rcvFrame.Data[2], rcvFrame.Data[1], 0  }, 0);
                    _iSensor_SN_02.Status = HValueStatus.Good;
                }
            }
            return HartError.NoError;
        }

        public HValueStatus<byte> iMeter_Option
        {
            get { return _iMeter_Option; }
            protected set { _iMeter_Option = value; }
        }

        #region 通过属性访传感器
        /// <summary>
        /// Derived from the cached sensor-1 type without a device read: only the differential codes
        /// 6 to 11 report a second sensor.
        /// </summary>
        public override bool IsSecondSensorEnable
        {
            get
            {
                return _iSensor_Type_01.Value >= 6 && _iSensor_Type_01.Value <= 11;
            }
        }

        /// <summary>
        /// Differential sensor types read the tertiary variable and all others read the primary
        /// variable; each error is passed on under the property name.
        /// </summary>
        public override float SensorValue01
        {
            get
            {
                float value = float.NaN;
                HartError err = HartError.NoError;

                if (_iSensor_Type_01.Value >= 6 && _iSensor_Type_01.Value <= 11)
                {
                    err = ReadVolatileTV(false, out value);
                }
                else
                {
                    err = ReadVolatilePV(out value);
                }

                ManagerPropertyHartError("SensorValue01", err);
                return value;
            }
        }

        /// <summary>
        /// Picks the unit from the same variable that SensorValue01 reads, so value and unit always
        /// match.
        /// </summary>
        public override byte SensorUnit01
        {
            get
            {
                byte value = 250;
                HartError err = HartError.NoError;

                if (_iSensor_Type_01.Value >= 6 && _iSensor_Type_01.Value <= 11)
                {
                    err = ReadTVUnitCode(false, out value);
                }
                else
                {
                    err = ReadPVUnitCode(false, out value);
                }

                ManagerPropertyHartError("SensorUnit01", err);
                return value;
            }
            set
            {
            }
        }

        /// <summary>
        /// Sensor 2 is always read through the fourth variable, whatever the sensor type.
        /// </summary>
        public override float SensorValue02
        {
            get
            {
                float value = float.NaN;
                HartError err = ReadVolatileFV(false, out value);
                ManagerPropertyHartError("SensorValue02", err);
                return value;
            }
        }

        public override byte SensorUnit02
        {
            get
            {
                byte value = 250;
                HartError err = ReadFVUnitCode(false, out value);
                ManagerPropertyHartError("SensorUnit02", err);
                return value;
            }
            set
            {
            }
        }       
        #endregion

        #region 通过属性获取传感器类型
        /// <summary>
        /// The getter sends command 130 on every access and then returns the cache. The setter
        /// passes true to the error handler, which is how every write in this class reports.
        /// </summary>
        public override byte SensorType01
        {
            get
            {
                HartError err = ReadSensorTypeAndWire();
                ManagerPropertyHartError("SensorType01", err);
                return _iSensor_Type_01.Value;
            }
            set
            {
                HartError err = WriteSensorType(value);
                ManagerPropertyHartError("SensorType01", err, true);
            }
        }

        /// <summary>
        /// Both sensor classes come from the cached sensor-1 type and send no command, so they
        /// reflect only the most recent read or write reply.
        /// </summary>
        public override SensorClass SensorClassType01
        {
            get
            {
                return GetSensorClass01(iSensor_Type_01.Value);    
            }
            protected set
            {
            }
        }

        public override SensorClass SensorClassType02
        {
            get
            {
                return GetSensorClass02(iSensor_Type_01.Value);
            }
            protected set
            {
            }
        }
        #endregion

        #region 通过属性获取传感器接线方式
        /// <summary>
        /// Reads type and wire only when the cached wire code is not Good, so a value already
        /// loaded by SensorType01 is reused.
        /// </summary>
        public override byte Wires01
        {
            get
            {
                if (!_iWire_01.IsGood)
                {
                    HartError err = ReadSensorTypeAndWire();
                    ManagerPropertyHartError("Wires01", err);
                }
                return _iWire_01.Value;
            }
            set
            {
                // Millivolt and thermocouple inputs accept at most two wires, so larger values are
                // dropped without sending. For example, with cached type 131 (T/C J), setting 3
                // returns at once.
                if (value > 2 && (SensorClassType01 == SensorClass.TypeMillivolts || SensorClassType01 == SensorClass.TypeThermocouple))
                    return;
                HartError err = WriteWires(value);
                ManagerPropertyHartError("Wires01", err, true);
            }
        }
        #endregion

        #region 通过属性获取传感器的序列号
        /// <summary>
        /// Sends command 54 on every get, which also refreshes the unit and limits for sensor 1.
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                HartError err = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorSN01", err);
                return _iSensor_SN_01.Value;
            }
            set
            {
                HartError err = WriteSensorSN(1, value);
                ManagerPropertyHartError("SensorSN01", err, true);
            }
        }

        public override uint SensorSN02
        {
            get
            {
                HartError err = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorSN02", err);
                return _iSensor_SN_02.Value;
            }
            set
            {
                HartError err = WriteSensorSN(2, value);
                ManagerPropertyHartError("SensorSN02", err, true);
            }
        }
        #endregion

        #region 通过属性获取传感器的量程值
        public override float SensorLowerLimit01
        {
            get
            {
                HartError err = ReadSensorInfo(1);
                ManagerPropertyHartError("SensorLowerLimit01", err);
                return _iSensor_Lower_Limit_01.Value;
            }
        }

        /// <summary>
        /// Unlike the lower limits, the upper limits are fetched only when their cache is not Good.
        /// Any get of the serial or lower limit for the same sensor re-invalidates the cache and
        /// reloads it.
        /// </summary>
        public override float SensorUpperLimit01
        {
            get
            {
                if (!_iSensor_Upper_Limit_01.IsGood)
                {
                    HartError err = ReadSensorInfo(1);
                    ManagerPropertyHartError("SensorUpperLimit01", err);
                }
                return _iSensor_Upper_Limit_01.Value;
            }
        }

        public override float SensorLowerLimit02
        {
            get
            {
                HartError err = ReadSensorInfo(2);
                ManagerPropertyHartError("SensorLowerLimit02", err);
                return _iSensor_Lower_Limit_02.Value;
            }
        }

        public override float SensorUpperLimit02
        {
            get
            {
                if (!_iSensor_Upper_Limit_02.IsGood)
                {
                    HartError err = ReadSensorInfo(2);
                    ManagerPropertyHartError("SensorUpperLimit02", err);
                }
                return _iSensor_Upper_Limit_02.Value;
            }
        }   
        #endregion

        /// <summary>
        /// Marking the three fields Invalid before sending means they stay not Good if no reply is
        /// parsed. The Wires01 getter relies on this to retry.
        /// </summary>
        private HartError ReadSensorTypeAndWire()
        {
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iWire_01.Status = HValueStatus.Invalid;
            _iMeter_Option.Status = HValueStatus.Invalid;
            return SendCommand(130);
        }

        /// <summary>
        /// Builds the three-byte command 131 payload [type, wire, meter option]. The wire and meter
        /// option come from the cached values, so they should have been read first.
        /// </summary>
        private HartError WriteSensorType(byte type)
        {
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iWire_01.Status = HValueStatus.Invalid;
            _iMeter_Option.Status = HValueStatus.Invalid;
            List<byte> data = new List<byte>();
            data.Add(type);
            // Thermocouple/millivolt codes 128 to 143 and differential codes 6 to 11 force wire
            // code 2. For example, type 7 sends [7, 2, option], while type 1 with cached wire 3
            // sends [1, 3, option].
            if ((type >= 128 && type <= 143) || (type > 5 && type <= 11))
            {
                data.Add(0x02);
            }
            else
            {
                data.Add(_iWire_01.Value);
            }
            data.Add(_iMeter_Option.Value);

            HartError err = SendCommand(131, data.ToArray());

            return err;
        }

        /// <summary>
        /// Reuses the cached sensor type and meter option so that only the wire code changes on the
        /// device.
        /// </summary>
        private HartError WriteWires(byte wire)
        {
            _iSensor_Type_01.Status = HValueStatus.Invalid;
            _iWire_01.Status = HValueStatus.Invalid;
            _iMeter_Option.Status = HValueStatus.Invalid;
            List<byte> data = new List<byte>();
            data.Add(this.iSensor_Type_01.Value);
            data.Add(wire);
            data.Add(_iMeter_Option.Value);

            return SendCommand(131, data.ToArray());
        }

        /// <summary>
        /// Maps sensor 1 to device selector 2 and sensor 2 to selector 3, matching the command 54
        /// parser. Any other number sends nothing and returns NoError with the cache untouched.
        /// </summary>
        private HartError ReadSensorInfo(int sensorNo )
        {
            HartError err = HartError.NoError;

            switch (sensorNo)
            {
                case 1:
                    _iSensor_Unit_01.Status = HValueStatus.Invalid;
                    _iSensor_SN_01.Status = HValueStatus.Invalid;
                    _iSensor_Lower_Limit_01.Status = HValueStatus.Invalid;
                    _iSensor_Upper_Limit_01.Status = HValueStatus.Invalid;
                    err = SendCommand(54, new byte[] { 2 });
                    break;
                case 2:
                    _iSensor_Unit_02.Status = HValueStatus.Invalid;
                    _iSensor_SN_02.Status = HValueStatus.Invalid;
                    _iSensor_Lower_Limit_02.Status = HValueStatus.Invalid;
                    _iSensor_Upper_Limit_02.Status = HValueStatus.Invalid;
                    err = SendCommand(54, new byte[] { 3 });
                    break;
            }
            return err;
        }

        /// <summary>
        /// Sends [selector, three serial bytes] with command 56, using the same 2/3 selectors as
        /// ReadSensorInfo. Other sensor numbers send nothing.
        /// </summary>
        private HartError WriteSensorSN(int sensorNo, uint snValue)
        {
            HartError err = HartError.NoError;
            byte[] snBytes = BitConverter.GetBytes(snValue);
            // On a little-endian host the reversal gives big-endian order, and copying from index
            // 1 drops the top byte: 0x00ABCDEF is written as AB CD EF. A value above 0xFFFFFF
            // loses its highest byte.
            Array.Reverse(snBytes);
            byte[] bytesToWrite = new byte[3];
            Array.Copy(snBytes, 1, bytesToWrite, 0, bytesToWrite.Length);
            List<byte> data = new List<byte>();
            switch (sensorNo)
            {
                case 1:
                    _iSensor_SN_01.Status = HValueStatus.Invalid;
                    data.Add(0x02);
                    data.AddRange(new byte[] { bytesToWrite[0], bytesToWrite[1], bytesToWrite[2] });
                    err = SendCommand(56, data.ToArray());
                    break;
                case 2:
                    _iSensor_SN_02.Status = HValueStatus.Invalid;
                    data.Add(0x03);
                    data.AddRange(new byte[] { bytesToWrite[0], bytesToWrite[1], bytesToWrite[2] });
                    err = SendCommand(56, data.ToArray());
                    break;
            }
            return err;
        }
       
        /// <summary>
        /// Classifies a sensor-1 type code. Codes missing from supportSensors give TypeNaN. Codes 0
        /// and 6 are ohms, 128 is millivolts, 129 to 140 are thermocouples, and the other codes
        /// from 1 to 11 are RTD.
        /// </summary>
        protected SensorClass GetSensorClass01(byte sensorType)
        {
            if (!supportSensors.ContainsKey(sensorType))
                return SensorClass.TypeNaN;
            if (sensorType == 0 || sensorType == 6)
                return SensorClass.TypeOhms;
            if (sensorType == 128)
                return SensorClass.TypeMillivolts;
            if (sensorType >= 129 && sensorType <= 140)
                return SensorClass.TypeThermocouple;
            if (sensorType >= 1 && sensorType <= 11 && sensorType != 6)
                return SensorClass.TypeRTD;
            if (sensorType == 250)
                return SensorClass.TypeNaN;
            return SensorClass.TypeNaN;
        }

        /// <summary>
        /// Classifies the second sensor from the sensor-1 type code. Code 6 gives ohms, codes 7 to
        /// 11 give RTD, and every other code gives TypeNaN because only differential types have a
        /// second sensor.
        /// </summary>
        protected SensorClass GetSensorClass02(byte sensorType)
        {
            if (!supportSensors.ContainsKey(sensorType))
                return SensorClass.TypeNaN;
            if (sensorType == 6)
                return SensorClass.TypeOhms;
            if (sensorType >= 7 && sensorType <= 11)
                return SensorClass.TypeRTD;
            if (sensorType == 253)
                return SensorClass.TypeNaN;
            return SensorClass.TypeNaN;
        }

        #region 获取支持的传感器类型

        /// <summary>
        /// Looks up this device's table first and passes both arguments to the base class only for
        /// codes it does not know. The sensor number does not change the local lookup.
        /// </summary>
        public override string GetSensorName(int sensorNo, byte value)
        {
            if (supportSensors.ContainsKey(value))
                return supportSensors[value];
            return base.GetSensorName(sensorNo,value);
        }

        /// <summary>
        /// Returns the field itself for both sensor numbers, so a caller that changes the
        /// dictionary changes this device's table.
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
            return base.GetWiresName(value);
        }

        public override Dictionary<byte, string> GetWiresNames()
        {
            return supportWires1;
        }
        #endregion

        /// <summary>
        /// Builds a new single-entry table each call, offering only wire code 2.
        /// </summary>
        public override Dictionary<byte, string> Get2WireName()
        {
            Dictionary<byte, string> wires = new Dictionary<byte, string>();
            wires.Add(0x02, "2Wire");
            return wires;
        }

        /// <summary>
        /// Offers only the unit currently cached for sensor 1, named through supportUnits. The
        /// thermocouple variant below returns the same single entry.
        /// </summary>
        public override Dictionary<byte, string> GetSensorRTDUnitNames()
        {
            Dictionary<byte, string> units = new Dictionary<byte, string>();
            units.Add(_iSensor_Unit_01.Value, supportUnits[_iSensor_Unit_01.Value]);
            return units;
        }

        public override Dictionary<byte, string> GetSensorTCUnitNames()
        {
            Dictionary<byte, string> units = new Dictionary<byte, string>();
            units.Add(_iSensor_Unit_01.Value, supportUnits[_iSensor_Unit_01.Value]);
            return units;
        }
    }

    /// <summary>
    /// Variant with a single serial-number field read and written by command 49 and no "Diff 2
    /// Wire" wiring option.
    /// </summary>
    public class VDD_0026_260D_01 : VDD_0026_260D_02
    {
        public VDD_0026_260D_01(Hart hart, UniqueIdentifier uniqIdentifier)
            : base(hart, uniqIdentifier)
        {
            // Replaces the wire table after the base constructor has run, so GetWiresName and
            // GetWiresNames see only codes 2 to 4.
            supportWires1 = new Dictionary<byte, string>() { { 2, "2Wire" }, { 3, "3Wire" }, { 4, "4Wire" } };
            TemperatureSensorsCommandParsers[49] = Command49_ParseData;
        }

        /// <summary>
        /// The command 49 reply has no selector byte. Bytes 0 to 2 are the big-endian serial,
        /// rebuilt as in the command 54 parser: 0A 0B 0C becomes 0x0A0B0C.
        /// </summary>
        private HartError Command49_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_SN.Value = BitConverter.ToUInt32(new byte[] { rcvFrame.Data[2], rcvFrame.Data[1], rcvFrame.Data[0], 0 }, 0);
                _iSensor_SN.Status = HValueStatus.Good;
            }
            return HartError.NoError;
        }
        /// <summary>
        /// Reads through the base ReadSensorSN instead of command 54 and returns its output value,
        /// not the cached field.
        /// </summary>
        public override uint SensorSN01
        {
            get
            {
                uint snValue = 0;
                HartError err = ReadSensorSN(false, out snValue);
                ManagerPropertyHartError("SensorSN01", err);
                return snValue;
            }
            set
            {
                HartError err = WriteSensorSN(value);
                ManagerPropertyHartError("SensorSN01", err, true);
            }
        }

        /// <summary>
        /// Uses the same three-byte big-endian encoding as the two-sensor writer but sends it with
        /// command 49 and no selector.
        /// </summary>
        private HartError WriteSensorSN(uint snValue)
        {
            HartError err = HartError.NoError;
            byte[] snBytes = BitConverter.GetBytes(snValue);
            Array.Reverse(snBytes);
            byte[] bytesToWrite = new byte[3];
            Array.Copy(snBytes, 1, bytesToWrite, 0, bytesToWrite.Length);
            List<byte> data = new List<byte>();

            _iSensor_SN.Status = HValueStatus.Invalid;
            data.AddRange(new byte[] { bytesToWrite[0], bytesToWrite[1], bytesToWrite[2] });
            err = SendCommand(49, data.ToArray());

            return err;
        }
    }
}
