// The IP helper records (iphlpapi) that Native reads: adapter info and interface info, in the device's
// 32-bit layout (the offsets GetMacAddress also uses).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SelreFen.OS
{
    /// <summary>
    /// One address as text, read from a 16-byte ASCII field.
    /// </summary>
    public class IP_ADDRESS_STRING
    {
        public string Address;
    }

    /// <summary>
    /// One 40-byte native address entry; only the first entry of each list is read, since the Next
    /// link at offset 0 is skipped.
    /// </summary>
    public class IP_ADDR_STRING
    {
        public IP_ADDRESS_STRING IpAddress = new IP_ADDRESS_STRING();
        public IP_ADDRESS_STRING IpMask = new IP_ADDRESS_STRING();
        public uint Context;

        /// <summary>
        /// Both address objects exist, but their Address stays null.
        /// </summary>
        internal IP_ADDR_STRING() { }

        internal IP_ADDR_STRING(IntPtr mem, int offset)
        {
            // Next (4), IpAddress char[16], IpMask char[16], Context (4)
            IpAddress.Address = IP_ADAPTER_INFO.ReadAscii(mem, offset + 4, 16);
            IpMask.Address = IP_ADAPTER_INFO.ReadAscii(mem, offset + 20, 16);
            Context = (uint)Marshal.ReadInt32(mem, offset + 36);
        }
    }

    /// <summary>
    /// Parses one adapter record from native memory at the fixed offsets of the 32-bit layout, 640
    /// bytes up to LeaseExpires.
    /// </summary>
    public class IP_ADAPTER_INFO
    {
        /// <summary>
        /// Where the following record starts, or zero for the last one; Next reads it only when
        /// asked.
        /// </summary>
        private readonly IntPtr next;

        public uint ComboIndex;
        public string AdapterName;
        public string Description;
        public byte[] Address;
        public uint Index;
        public IF_TYPE Type;
        public uint DhcpEnabled;
        public IP_ADDR_STRING IpAddressList;
        public IP_ADDR_STRING GatewayList;
        public IP_ADDR_STRING DhcpServer;
        public bool HaveWins;
        public IP_ADDR_STRING PrimaryWinsServer;
        public IP_ADDR_STRING SecondaryWinsServer;
        public int LeaseObtained;
        public int LeaseExpires;

        public IP_ADAPTER_INFO(IntPtr mem, int offset)
        {
            IntPtr p = new IntPtr(mem.ToInt64() + offset);
            next = NextRecord(p, (uint)Marshal.ReadInt32(p, 0));
            ComboIndex = (uint)Marshal.ReadInt32(p, 4);
            AdapterName = ReadAscii(p, 8, 260);
            Description = ReadAscii(p, 268, 132);
            // AddressLength is clamped to the 8-byte Address field: 6 gives 6 bytes, 20 gives 8
            // and a negative value gives 0.
            int len = Marshal.ReadInt32(p, 400);
            Address = new byte[Math.Max(0, Math.Min(len, 8))];
            Marshal.Copy(new IntPtr(p.ToInt64() + 404), Address, 0, Address.Length);
            Index = (uint)Marshal.ReadInt32(p, 412);
            Type = (IF_TYPE)Marshal.ReadInt32(p, 416);
            DhcpEnabled = (uint)Marshal.ReadInt32(p, 420);
            // Each IP_ADDR_STRING takes 40 bytes, hence 428, 468 and 508; the 4 bytes at 424 are
            // not read.
            IpAddressList = new IP_ADDR_STRING(p, 428);
            GatewayList = new IP_ADDR_STRING(p, 468);
            DhcpServer = new IP_ADDR_STRING(p, 508);
            // HaveWins sits between DhcpServer and the WINS entries, so those start at 552.
            HaveWins = Marshal.ReadInt32(p, 548) != 0;
            PrimaryWinsServer = new IP_ADDR_STRING(p, 552);
            SecondaryWinsServer = new IP_ADDR_STRING(p, 592);
            LeaseObtained = Marshal.ReadInt32(p, 632);
            LeaseExpires = Marshal.ReadInt32(p, 636);
        }

        /// <summary> A copy that no longer refers to the native buffer. </summary>
        public IP_ADAPTER_INFO(IP_ADAPTER_INFO other)
        {
            // Zero makes Next of the copy null, so the copy never touches the native buffer.
            next = IntPtr.Zero;
            ComboIndex = other.ComboIndex;
            AdapterName = other.AdapterName;
            Description = other.Description;
            // Only Address is cloned; the IP_ADDR_STRING objects are shared with the original
            // record.
            Address = (byte[])other.Address.Clone();
            Index = other.Index;
            Type = other.Type;
            DhcpEnabled = other.DhcpEnabled;
            IpAddressList = other.IpAddressList;
            GatewayList = other.GatewayList;
            DhcpServer = other.DhcpServer;
            HaveWins = other.HaveWins;
            PrimaryWinsServer = other.PrimaryWinsServer;
            SecondaryWinsServer = other.SecondaryWinsServer;
            LeaseObtained = other.LeaseObtained;
            LeaseExpires = other.LeaseExpires;
        }

        public IP_ADAPTER_INFO Next
        {
            // Each read builds a new record from native memory, so the buffer must still be valid
            // when this is called.
            get { return next == IntPtr.Zero ? null : new IP_ADAPTER_INFO(next, 0); }
        }

        /// <summary>
        /// Next holds a 32-bit address. In a 64-bit process the upper half is that of this record,
        /// as the records share one buffer (the next one lies after this one).
        /// </summary>
        private static IntPtr NextRecord(IntPtr record, uint next32)
        {
            // A zero link ends the list; in a 32-bit process the value already is a full address.
            if (next32 == 0 || IntPtr.Size == 4) return new IntPtr((int)next32);
            long here = record.ToInt64();
            // With here 0x1_2345_0000 and next32 0x2345_0290 the result is 0x1_2345_0290; next32
            // 0x100 gives 0x1_0000_0100, not past here, so 4 GiB is added to reach 0x2_0000_0100.
            long next = (here & ~0xFFFFFFFFL) | next32;
            if (next <= here) next += 0x100000000L;
            return new IntPtr(next);
        }

        /// <summary>
        /// Copies len bytes from p + offset and turns them into a string with
        /// Native.GetStringAscii.
        /// </summary>
        internal static string ReadAscii(IntPtr p, int offset, int len)
        {
            byte[] b = new byte[len];
            Marshal.Copy(new IntPtr(p.ToInt64() + offset), b, 0, len);
            return Native.GetStringAscii(b, 0, len);
        }
    }

    /// <summary>
    /// Sequential Unicode layout with the name inline as 128 UTF-16 characters, 260 bytes per
    /// entry.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct IP_ADAPTER_INDEX_MAP
    {
        public int Index;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Name;
    }

    public class IP_INTERFACE_INFO
    {
        public int NumAdapters;
        public IP_ADAPTER_INDEX_MAP[] Adapter;

        /// <summary> NumAdapters (4 bytes), then that many records of Index (4) and a 128-character name. </summary>
        public static IP_INTERFACE_INFO FromByteArray(byte[] buffer)
        {
            IP_INTERFACE_INFO info = new IP_INTERFACE_INFO();
            info.NumAdapters = BitConverter.ToInt32(buffer, 0);
            info.Adapter = new IP_ADAPTER_INDEX_MAP[info.NumAdapters];
            int offset = 4;
            // Entries lie 260 bytes apart: with two adapters they start at 4 and 264, so the
            // buffer needs 524 bytes.
            for (int i = 0; i < info.NumAdapters; i++, offset += 4 + 256)
            {
                info.Adapter[i].Index = BitConverter.ToInt32(buffer, offset);
                string name = Encoding.Unicode.GetString(buffer, offset + 4, 256);
                // The name is cut at its first null character; a name filling all 128 characters
                // is kept whole.
                int end = name.IndexOf('\0');
                info.Adapter[i].Name = end < 0 ? name : name.Substring(0, end);
            }
            return info;
        }
    }
}
