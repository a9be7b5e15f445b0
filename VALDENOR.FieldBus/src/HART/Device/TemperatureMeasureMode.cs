namespace VALDENOR.FieldBus.HART.Device
{
    /// <summary>
    /// Measure mode byte of a temperature transmitter's sensor configuration (commands 130/131):
    /// the RTD modes and the offset-RTD modes each run 2-, 3-, 4-wire in a row, 0x08/0x09 are TC.
    /// </summary>
    public enum TemperatureMeasureMode : byte
    {
        Type_mv = 0x00,
        Type_RTD_2Wire = 0x01,
        Type_RTD_3Wire = 0x02,
        Type_RTD_4Wire = 0x03,
        Type_PoT_4Wire = 0x04,
        Type_2Wire_Offset_RTD = 0x05,
        Type_3Wire_Offset_RTD = 0x06,
        Type_4Wire_Offset_RTD = 0x07,
        Type_Ohms = 0x0A,
    }

    /// <summary>
    /// Device-specific command numbers of the temperature transmitters.
    /// </summary>
    public enum CommandIndex : byte
    {
        ResetTrimCmd = 133,
        ReadSensorConfig = 136,
        WriteSensorType = 137,
        ReadWire = 138,
    }
}
