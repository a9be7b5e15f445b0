using System;
using System.Runtime.InteropServices;

namespace VALDENOR.Core.Platform.TdxAllLibraries
{
    /// <summary>
    /// P/Invoke declarations for the GPIO exports of TdxAllLibrariesDll.dll. A handle from Gpio_Init
    /// is opened with Gpio_Open, closed with Gpio_Close and released with Gpio_Deinit.
    /// </summary>
    class gpio
    {
        public enum tIoType : ushort
        {
            ioTypeGpio = 0,
            ioTypeExtGpio = 1,
        }

        /// <summary>
        /// The IO is numbered as the processor's GPIO.
        /// </summary>
        public const tIoType IO_GPIO = tIoType.ioTypeGpio;

        public enum tIoDirection
        {
            ioOutput = 0,
            ioInput = 1,
            IO_OUTPUT = ioOutput,
            IO_INPUT = ioInput,
        }

        public enum tIoLevel
        {
            ioLow = 0,
            ioHigh = 1,
            IO_LEVEL_LOW = ioLow,
            IO_LEVEL_HIGH = ioHigh,
        }

        /// <summary>
        /// One IO: its numbering scheme and its number there; passed by value as four bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct uIo
        {
            public ushort number;
            public tIoType type;
        }

        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_Init")]
        public static extern IntPtr Gpio_Init(string portName);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_Deinit")]
        public static extern bool Gpio_Deinit(IntPtr hGpio);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_Open")]
        public static extern bool Gpio_Open(IntPtr hGpio);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_Close")]
        public static extern bool Gpio_Close(IntPtr hGpio);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_NormalizeIo")]
        public static extern uIo Gpio_NormalizeIo(IntPtr hGpio, uIo io);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_ConfigureAsGpio")]
        public static extern bool Gpio_ConfigureAsGpio(IntPtr hGpio, uIo io);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_SetDir")]
        public static extern bool Gpio_SetDir(IntPtr hGpio, uIo io, tIoDirection dir);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_SetLevel")]
        public static extern bool Gpio_SetLevel(IntPtr hGpio, uIo io, tIoLevel level);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_GetLevel")]
        public static extern tIoLevel Gpio_GetLevel(IntPtr hGpio, uIo io);
        /// <summary>
        /// paramName is null when paramValue holds whole "name=value" settings, e.g. "pull=up100k".
        /// </summary>
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_SetConfigString")]
        public static extern bool Gpio_SetConfigString(IntPtr hGpio, uIo io, string paramName, string paramValue, TdxCommon.ParamStorageType storageType);
        [DllImport("TdxAllLibrariesDll.dll", EntryPoint = "Gpio_GetConfigInt")]
        public static extern UInt32 Gpio_GetConfigInt(IntPtr hGpio, uIo io, string paramName, ref UInt32 pValue);
    }
}
