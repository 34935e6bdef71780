using System.Runtime.InteropServices;

using System.Runtime.CompilerServices;

using System.CodeDom.Compiler;

namespace Windows.Win32.NetworkManagement.Ndis;

[StructLayout(LayoutKind.Explicit)]
[GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
internal struct NET_LUID_LH
{
    [FieldOffset(0)]
    internal ulong Value;

    [FieldOffset(0)]
    internal _Info_e__Struct Info;

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct _Info_e__Struct
    {
        internal ulong _bitfield;

        internal uint Reserved
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            readonly get
            {
                return (uint)(_bitfield & 0xFFFFFFu);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _bitfield = (_bitfield & 0xFFFFFFFFFF000000uL) | (value & 0xFFFFFFu);
            }
        }

        internal uint NetLuidIndex
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            readonly get
            {
                return (uint)((_bitfield >> 24) & 0xFFFFFFu);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _bitfield = (_bitfield & 0xFFFF000000FFFFFFuL) | ((ulong)(value & 0xFFFFFF) << 24);
            }
        }

        internal ushort IfType
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            readonly get
            {
                return (ushort)((_bitfield >> 48) & 0xFFFFu);
            }
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            set
            {
                _bitfield = (_bitfield & 0x0000FFFFFFFFFFFFuL) | ((ulong)(value & 0xFFFF) << 48);
            }
        }
    }
}
