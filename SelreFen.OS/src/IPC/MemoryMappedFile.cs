using System;
using System.Runtime.InteropServices;

namespace SelreFen.OS.IPC
{
    /// <summary>
    /// A named block of shared memory that other processes open by the same name (the screen saver
    /// reads what the main program writes).
    /// </summary>
    public class MemoryMappedFile : IDisposable
    {
        private const uint PAGE_READWRITE = 0x04;
        private const uint FILE_MAP_ALL_ACCESS = 0x000F001F;

        private IntPtr _Handle;
        private IntPtr _View;

        public MemoryMappedFile(string name, int size)
        {
            Name = name;
            Size = size;
            _Handle = Native.CreateFileMapping(Native.INVALID_HANDLE_VALUE, IntPtr.Zero, PAGE_READWRITE, 0, (uint)size, name);
            if (Native.IsInvalidHandle(_Handle))
                throw new InvalidOperationException(string.Format("CreateFileMapping({0}) failed: {1}", name, Native.GetLastError()));
            _View = Native.MapViewOfFile(_Handle, FILE_MAP_ALL_ACCESS, 0, 0, (uint)size);
            if (_View == IntPtr.Zero)
            {
                Native.CloseHandle(_Handle);
                throw new InvalidOperationException(string.Format("MapViewOfFile({0}) failed: {1}", name, Native.GetLastError()));
            }
        }

        public string Name { get; private set; }

        public int Size { get; private set; }

        /// <summary> The start of the mapped view. </summary>
        public IntPtr Address
        {
            get { return _View; }
        }

        internal void CheckRange(int offset, int length)
        {
            if (_View == IntPtr.Zero) throw new ObjectDisposedException(Name);
            if (offset < 0 || length < 0 || offset + length > Size)
                throw new ArgumentOutOfRangeException("offset", string.Format("{0}+{1} is outside {2} bytes", offset, length, Size));
        }

        public void Dispose()
        {
            if (_View != IntPtr.Zero)
            {
                Native.UnmapViewOfFile(_View);
                _View = IntPtr.Zero;
            }
            if (_Handle != IntPtr.Zero)
            {
                Native.CloseHandle(_Handle);
                _Handle = IntPtr.Zero;
            }
        }
    }

    /// <summary> Reads a fixed range of a MemoryMappedFile. </summary>
    public class MemoryMappedReader : IDisposable
    {
        private MemoryMappedFile _File;
        private readonly int _Offset;
        private readonly int _Length;

        public MemoryMappedReader(MemoryMappedFile file, int offset, int length)
        {
            file.CheckRange(offset, length);
            _File = file;
            _Offset = offset;
            _Length = length;
        }

        /// <summary> A copy of the range as it is now. </summary>
        public byte[] Read()
        {
            if (_File == null) throw new ObjectDisposedException("MemoryMappedReader");
            _File.CheckRange(_Offset, _Length);
            byte[] data = new byte[_Length];
            Marshal.Copy(new IntPtr(_File.Address.ToInt64() + _Offset), data, 0, _Length);
            return data;
        }

        public void Dispose()
        {
            _File = null;
        }
    }

    /// <summary> Writes into a fixed range of a MemoryMappedFile. </summary>
    public class MemoryMappedWriter : IDisposable
    {
        private MemoryMappedFile _File;
        private readonly int _Offset;
        private readonly int _Length;

        public MemoryMappedWriter(MemoryMappedFile file, int offset, int length)
        {
            file.CheckRange(offset, length);
            _File = file;
            _Offset = offset;
            _Length = length;
        }

        /// <summary> Writes the data from the start of the range; bytes beyond the range are left out. </summary>
        public void Write(byte[] data)
        {
            if (_File == null) throw new ObjectDisposedException("MemoryMappedWriter");
            _File.CheckRange(_Offset, _Length);
            Marshal.Copy(data, 0, new IntPtr(_File.Address.ToInt64() + _Offset), Math.Min(data.Length, _Length));
        }

        public void Dispose()
        {
            _File = null;
        }
    }
}
