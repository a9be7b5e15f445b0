namespace SelreFen.OS.IO
{
    /// <summary> Device types of an I/O control code. </summary>
    public enum IODevice : uint
    {
        FILE_DEVICE_HAL = 0x00000101,
        HAL = FILE_DEVICE_HAL
    }

    /// <summary> How the buffers of an I/O control code are passed. </summary>
    public enum IOMethod : uint
    {
        METHOD_BUFFERED = 0,
        BUFFERED = METHOD_BUFFERED,
        METHOD_IN_DIRECT = 1,
        METHOD_OUT_DIRECT = 2,
        METHOD_NEITHER = 3
    }

    /// <summary> The access an I/O control code asks for. </summary>
    public enum IOFileAccess : uint
    {
        FILE_ANY_ACCESS = 0,
        SPECIAL = FILE_ANY_ACCESS,
        FILE_READ_ACCESS = 1,
        FILE_WRITE_ACCESS = 2
    }

    public static class IOCtrl
    {
        /// <summary> Builds an I/O control code: device type, access, function and method packed in one value. </summary>
        public static uint CTL_CODE(IODevice deviceType, uint function, IOMethod method, IOFileAccess access)
        {
            return ((uint)deviceType << 16) | ((uint)access << 14) | (function << 2) | (uint)method;
        }
    }
}
