using System;

namespace BradaTia.FieldBus.HART.Device.DD
{
    /// <summary>
    /// HART device type VALDENOR_FHT_0060
    /// concrete DD class implementation.
    /// </summary>
    public class VDD_0060 : VALDENOR.FieldBus.HART.Device.HartPresureTransmitterDevice
    {
        /// <summary>
        /// Конструктор класса "VDD_0060: HartPresureTransmitterDevice.
        /// </summary>
        /// <param name="hart">Hart ссылка на драйвер для работы по интерфейсу Hart</param>
        /// <param name="uniqIdentifier">UniqueIdentifier уникальный адрес устройства</param>
        public VDD_0060(VALDENOR.FieldBus.HART.Hart hart,
            VALDENOR.FieldBus.HART.Device.UniqueIdentifier uniqIdentifier) :
            base(hart, uniqIdentifier)
        {
            // Register reply handlers for the trim commands; the setters below send 134 for the
            // low point and 135 for the high point, so the keys must stay matched to those
            // numbers.
            SensorTrimCommandParsers[135] = Command135_Parser;
            SensorTrimCommandParsers[134] = Command134_Parser;
        }
        #region IHartSensorTrimSetter Members

        /// <summary>
        /// Command #135 - верхняя точка калибровки.
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        public VALDENOR.FieldBus.HART.HartError Command135_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            // The reply frame is not inspected; any reply to command 135 counts as success here.
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// Command #134 - нижняя точка калибровки.
        /// </summary>
        /// <param name="rcvFrame"></param>
        /// <returns></returns>
        public VALDENOR.FieldBus.HART.HartError Command134_Parser(VALDENOR.FieldBus.HART.HartFrame rcvFrame)
        {
            // As with command 135, the reply to command 134 is accepted without reading its data.
            return VALDENOR.FieldBus.HART.HartError.NoError;
        }

        /// <summary>
        /// Нижняя точка калибровки.
        /// </summary>
        public override float LowTrimPoint
        {
            set
            {
                // Request data is 5 bytes: byte 0 is the PV unit code and bytes 1 to 4 are the
                // float from Hart.FloatToBytes.
                byte[] snd = new byte[5];
                // The unit code is sent with the value, so the device reads the trim point in the
                // current PV unit.
                snd.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(VALDENOR.FieldBus.HART.Hart.FloatToBytes(value), 0, snd, 1, 4);
                VALDENOR.FieldBus.HART.HartError ex = SendCommand(134, snd);
                // A null or NoError result counts as success; any other result is thrown as a
                // HartException.
                if (!VALDENOR.FieldBus.HART.HartError.IsNullOrNoError(ex)) throw new VALDENOR.FieldBus.HART.HartException(ex);
            }
        }

        /// <summary>
        /// Верхняя точка калибровки.
        /// </summary>
        public override float HighTrimPoint
        {
            set
            {
                byte[] snd = new byte[5];
                snd.SetValue(iPV_Unit_Code.Value, 0);
                Array.Copy(VALDENOR.FieldBus.HART.Hart.FloatToBytes(value), 0, snd, 1, 4);
                VALDENOR.FieldBus.HART.HartError ex = SendCommand(135, snd);
                if (!VALDENOR.FieldBus.HART.HartError.IsNullOrNoError(ex)) throw new VALDENOR.FieldBus.HART.HartException(ex);
            }
        }
        #endregion
    }
}
