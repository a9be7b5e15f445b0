/*
 * Declares byte-backed enums for attribute settings. Every member has an explicit value, so the
 * numbers stay fixed even if members are reordered.
 */
using System;

namespace BGM111V2.Gatt
{
    public enum ClientConfigFlag : byte
    {
        GattDisable = 0,
        GattNotification = 1,
        GattIndication = 2,
    }

    public enum ExecuteWriteFlag : byte
    {
        Cancel = 0,
        Commit = 1,
    }

    public enum ServiceType : byte
    {
        PrimaryService = 0,
        SecondaryService = 1,
    }

    public enum ValueType : byte
    {
        /// <summary>
        /// Numbering starts at 1, so a default ValueType, which is 0, matches no named member.
        /// </summary>
        FixedLengthValue = 1,
        VariableLengthValue = 2,
        UserManagedValue = 3,
    }
}
