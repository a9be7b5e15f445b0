/*
 * Device-specific layer for one HART temperature transmitter that keeps sensor type, sensor mode
 * and wire count as one group. Each write sends command 0x83 with the bytes type, mode, wire, so a
 * change to any one field must resend the other two. Cached values are taken from the cache or
 * reloaded through ReadSensorInfo first. Replies to commands 130 and 131 fill those caches in the
 * same byte order. The supported-sensor table built in the constructor decides which codes
 * GetSensorClass can classify.
 */
using VALDENOR.FieldBus.HART;
using VALDENOR.FieldBus.HART.Common;
using VALDENOR.FieldBus.HART.Device;
using System.Collections.Generic;

namespace BradaTia.FieldBus.HART.Device.DD
{
    public class VDD_006B_EF_00 : VDD_006B_EF_02
    {
        public VDD_006B_EF_00(Hart hart, UniqueIdentifier uniqIdentifier) : base(hart, uniqIdentifier)
        {
            // Keys 0 through 21 each appear once, listed out of numeric order, so the voltage and
            // resistance entries are not numbered in sequence; a duplicate key here would make the
            // initializer throw.
            supportSensors = new Dictionary<byte, string>
            {
                {0,"Pt100"},
                {1,"JPt100"},
                {2,"Ni100" },
                {5, "TC type K"},
                {6, "TC type L"},
                {7, "TC type N"},
                {8, "TC type R"},
                {9, "TC type S"},
                {10, "TC type T"},
                {11, "TC type B"},
                {12, "TC type E"},
                {13, "TC type J"},
                {14, "TC type U"},
                {15,"voltage 1" },
                {18,"voltage 2" },
                {19,"voltage 3" },
                {16,"voltage 4" },
                {3,"res 1" },
                {20,"res 2" },
                {21,"res 3" },
                {4,"res 4" },
                {17,"custom" }
            };
        }

       
        protected override HartError WriteSensorType(byte type)
        {
            // Mode and wire are resent unchanged alongside the new type, so they are reloaded when
            // the cache cannot be relied on; a read error is reported under SensorType01.
            if (!_iSensor_Mode.IsGood || !_iWire_01.IsGood)
            {
                HartError hResult = ReadSensorInfo();
                ManagerPropertyHartError(nameof(SensorType01), hResult);
            }

            // The mode is recomputed from the new type and the current unit rather than reused,
            // since a new type can require a different mode.
            _iSensor_Mode.Value = GetSensorMode(SensorInfoEditType.SensorType, type, SensorUnit01);

            // All three are flagged Changed together because command 0x83 writes them as one
            // group.
            _iSensor_Type_01.Status = HValueStatus.Changed;
            _iSensor_Mode.Status = HValueStatus.Changed;
            _iWire_01.Status = HValueStatus.Changed;

            return SendCommand(0x83, new byte[] { type, _iSensor_Mode.Value, _iWire_01.Value });
        }

        public override HartError WriteSensorMode(byte mode)
        {
            byte vType = 0xff;
            byte vWire = 0xff;

            // Type and wire each fall back to their property when the cached value is not Good;
            // otherwise the cached value is sent.
            if (!_iSensor_Type_01.IsGood) { vType = SensorType01; }
            else { vType = _iSensor_Type_01.Value; }
            if (!_iWire_01.IsGood) { vWire = Wires01; }
            else { vWire = _iWire_01.Value; }

            _iSensor_Type_01.Status = HValueStatus.Changed;
            _iSensor_Mode.Status = HValueStatus.Changed;
            _iWire_01.Status = HValueStatus.Changed;

            return SendCommand(0x83, new byte[] { vType, mode, vWire });
        }

        /// <summary>
        /// Same pattern as WriteSensorType, but the cached type and mode are sent unchanged and
        /// only the wire byte comes from the caller.
        /// </summary>
        protected override HartError WriteWires(byte wire)
        {
            if (!_iSensor_Mode.IsGood || !_iSensor_Type_01.IsGood)
            {
                HartError hResult = ReadSensorInfo();
                ManagerPropertyHartError(nameof(SensorType01), hResult);
            }

            _iSensor_Type_01.Status = HValueStatus.Changed;
            _iSensor_Mode.Status = HValueStatus.Changed;
            _iWire_01.Status = HValueStatus.Changed;

            return SendCommand(0x83, new byte[] { _iSensor_Type_01.Value, _iSensor_Mode.Value, wire });
        }


        /// <summary>
        /// Reply layout: byte 0 type, 1 mode, 2 wire, 3 temperature unit, bytes 4 to 7 single-point
        /// trim float, bytes 8 to 11 two-wire offset float; with no data the caches stay as they
        /// were and NoError is still returned.
        /// </summary>
        protected override HartError Command130_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.Good;

                _iSensor_Mode.Value = rcvFrame.Data[1];
                _iSensor_Mode.Status = HValueStatus.Good;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;

                _iTemperature_Unit.Value = rcvFrame.Data[3];
                _iTemperature_Unit.Status = HValueStatus.Good;

                _iSensor_Trim_Single_Point_01.Value = Hart.BytesToFloat(rcvFrame.Data, 4);
                _iSensor_Trim_Single_Point_01.Status = HValueStatus.Good;

                _iSensor_2Wire_Offset_01.Value = Hart.BytesToFloat(rcvFrame.Data, 8);
                _iSensor_2Wire_Offset_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// Reads only the first three bytes, in the same order command 0x83 sends them.
        /// </summary>
        protected override HartError Command131_ParseData(HartFrame rcvFrame)
        {
            if (rcvFrame.DataCount > 0)
            {
                _iSensor_Type_01.Value = rcvFrame.Data[0];
                _iSensor_Type_01.Status = HValueStatus.Good;

                _iSensor_Mode.Value = rcvFrame.Data[1];
                _iSensor_Mode.Status = HValueStatus.Good;

                _iWire_01.Value = rcvFrame.Data[2];
                _iWire_01.Status = HValueStatus.Good;
            }

            return HartError.NoError;
        }

        /// <summary>
        /// For example, 0x14 (20, "res 2") gives RTD_TwoThreeFourWire, while 17 ("custom") is in
        /// the table but matches no branch and gives Unknown, as does any code missing from the
        /// table.
        /// </summary>
        protected virtual SensorClass GetSensorClass(byte sensorType)
        {
            if (supportSensors.ContainsKey(sensorType))
            {
                if (sensorType == 0x3 || sensorType == 0x4 || sensorType == 0x14 || sensorType == 0x15)
                    return SensorClass.RTD_TwoThreeFourWire;
                else if (sensorType == 0xf || sensorType == 0x10 || sensorType == 0x12 || sensorType == 0x13)
                    return SensorClass.Voltage;
                else if (sensorType >= 0x5 && sensorType <= 0xe)
                    return SensorClass.Thermocouple;
                else if (sensorType == 0x0 || sensorType == 0x1 || sensorType == 0x2)
                    return SensorClass.RTD;
            }

            return SensorClass.Unknown;
        }
    }
}
