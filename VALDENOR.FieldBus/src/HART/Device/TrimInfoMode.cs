using System;

#region HART Constant
namespace VALDENOR.FieldBus.HART.Device
{
    /// <summary>
    /// Resume eventually status the trim status.
    /// </summary>
    public enum TrimInfoMode
    {
        /// <summary>
        /// Zero means the trim mode has not been read yet.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Zero,Span
        /// </summary>
        TwoPointRange = 0x01,

        /// <summary>
        /// LSL,LRV,URV,USL
        /// </summary>
        FourPointRange = 0x02,

        // Other names the device descriptions give their trim modes.
        Zero_Span = TwoPointRange, LowerAndUpperPoint = TwoPointRange, TrimSupportBoth = FourPointRange, AllTrimInfo = FourPointRange,
        SinglePoint = 0x03, Point = 0x04, RangeOnly = 0x05, Sensor = 0x06, SensorType = 0x07, OneOrTwoSensors = 0x08,
        TCSInfo = 0x09, NewTrimValue = 0x0A, Read_From_Device = 0x0B, Device = 0x0C, Factory = 0x0D, Interior = 0x0E,
        Common = 0x0F, Mode1 = 0x10,
    }
}

#endregion
