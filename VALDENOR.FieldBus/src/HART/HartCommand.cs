namespace VALDENOR.FieldBus.HART
{
    /// <summary>
    /// Numbers of the device-specific trim commands the pressure transmitters use.
    /// </summary>
    public static class HartCommand
    {
        public const byte Cmd145_SensorTrimAdjustment = 145;
        public const byte Cmd171_AnalogtrimAdjustment = 171;
        public const byte Cmd173_MeasurementTrim = 173;
        public const byte Cmd175_LssrTrim = 175;
    }
}
