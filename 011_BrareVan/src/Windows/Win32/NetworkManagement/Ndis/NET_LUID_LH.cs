using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Windows.Win32.Foundation;

namespace Windows.Win32.NetworkManagement.Ndis
{
    // NET_LUID_LH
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
            // bitfield; originally: uint Reserved :24; uint NetLuidIndex :24; ushort IfType :16;
            internal ulong _bitfield;

            internal uint Reserved
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                readonly get
                {
                    return (uint)(_bitfield & 16777215UL);
                }

                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                set
                {
                    _bitfield = (_bitfield & ~16777215UL) | (ulong)((uint)value & 16777215UL);
                }
            }

            internal uint NetLuidIndex
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                readonly get
                {
                    return (uint)((_bitfield >> 24) & 16777215UL);
                }

                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                set
                {
                    _bitfield = (_bitfield & ~(16777215UL << 24)) | ((ulong)((uint)value & 16777215UL) << 24);
                }
            }

            internal ushort IfType
            {
                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                readonly get
                {
                    return (ushort)((_bitfield >> 48) & 65535UL);
                }

                [MethodImpl(MethodImplOptions.AggressiveInlining)]
                set
                {
                    _bitfield = (_bitfield & ~(65535UL << 48)) | ((ulong)((ushort)value & 65535UL) << 48);
                }
            }
        }
    }
}
