/*
 * Reaches the internal Sysinfo class by reflection and checks the board values it reads: an init
 * handle, the PID word, the serial number string and a zero length for an unknown parameter, then
 * Deinit.
 */
using System;
using System.Reflection;
using System.Text;
using Xunit;

namespace VALDENOR.Tests
{
    /// <summary>
    /// Sysinfo is internal to the program, so its bindings are reached by reflection.
    /// </summary>
    public class SysinfoTests
    {
        /// <summary>
        /// Found in the assembly that holds NcpHostCommon; if no such type exists this is null and
        /// every call below throws.
        /// </summary>
        private static readonly Type Sysinfo = typeof(BGM111V2.System.NcpHostCommon).Assembly.GetType("TdxAllLibraries.Sysinfo");

        private static object Call(string name, params object[] args)
        {
            return Sysinfo.GetMethod(name).Invoke(null, args);
        }

        [Fact]
        public void BoardInformationIsReadFromTheBoardLibrary()
        {
            IntPtr hSys = (IntPtr)Call("Sys_Init");
            Assert.NotEqual(IntPtr.Zero, hSys);

            // Invoke writes the out value back into args, so args[2] holds the PID word after the
            // call.
            object[] args = { hSys, "PID", 0u };
            Assert.Equal(1u, (uint)Sysinfo.GetMethod("Sys_GetConfigInt").Invoke(null, args));
            Type pidType = Sysinfo.GetNestedType("PID");
            object pid = Activator.CreateInstance(pidType);
            // The word goes into the nested PID type's value field, and prodID and majVer are then
            // read from the same instance.
            pidType.GetField("value").SetValue(pid, args[2]);
            Assert.Equal((ushort)1, (ushort)pidType.GetField("prodID").GetValue(pid));
            Assert.Equal((byte)1, (byte)pidType.GetField("majVer").GetValue(pid));

            StringBuilder serial = new StringBuilder(32);
            // The return value is the 8 characters written into the 32-character buffer.
            Assert.Equal(8u, (uint)Call("Sys_GetConfigString", hSys, "SerialNumber", serial, 32u));
            Assert.Equal("00000000", serial.ToString());
            Assert.Equal(0u, (uint)Call("Sys_GetConfigString", hSys, "NoSuchParameter", new StringBuilder(32), 32u));
            Assert.True((bool)Call("Sys_Deinit", hSys));
        }
    }
}
