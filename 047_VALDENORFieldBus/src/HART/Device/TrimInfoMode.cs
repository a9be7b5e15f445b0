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
    }
}

#endregion
