using BGM111V2.Common;
using BGM111V2.System;

namespace BGM111V2.Connection
{
    /// <summary>
    /// Connection commands of the module (class 0x06).
    /// </summary>
    public static class Connection
    {
        private const byte ClassConnection = 0x06;

        public static StatusCode ConnectionClose(byte connection)
        {
            byte[] rsp;
            return NcpHostCommon.SendCommand(ClassConnection, 0x04, new byte[] { connection }, 2, out rsp);
        }
    }
}
