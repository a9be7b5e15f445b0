/*
 * Mirrors a 24-byte native structure of six flags. Each flag is marshaled as a 4-byte Win32 BOOL
 * at explicit offsets 0, 4, 8, 12, 16 and 20, so the managed layout matches the native one field
 * for field.
 */
using System.Runtime.InteropServices;

namespace SDCModule
{
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    public struct MenuObjectBoolAttribute
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsReadOnly;
        [FieldOffset(4)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsNoLabel;
        [FieldOffset(8)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsNoUnit;
        [FieldOffset(12)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsInLine;
        [FieldOffset(16)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsDisplayValue;
        [FieldOffset(20)]
        [MarshalAs(UnmanagedType.Bool)]
        public bool IsReview;
    };
}
