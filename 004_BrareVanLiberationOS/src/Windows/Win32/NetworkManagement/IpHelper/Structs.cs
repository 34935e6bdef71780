using System.Runtime.InteropServices;
using Windows.Win32.NetworkManagement.Ndis;

namespace Windows.Win32.NetworkManagement.IpHelper
{
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct MIB_IF_ROW2
    {
        internal NET_LUID_LH InterfaceLuid;
        internal uint InterfaceIndex;
        internal System.Guid InterfaceGuid;
        internal __char_257 Alias;
        internal __char_257 Description;
        internal uint PhysicalAddressLength;
        internal __byte_32 PhysicalAddress;
        internal __byte_32 PermanentPhysicalAddress;
        internal uint Mtu;
        internal uint Type;
        internal TUNNEL_TYPE TunnelType;
        internal NDIS_MEDIUM MediaType;
        internal NDIS_PHYSICAL_MEDIUM PhysicalMediumType;
        internal NET_IF_ACCESS_TYPE AccessType;
        internal NET_IF_DIRECTION_TYPE DirectionType;
        internal _InterfaceAndOperStatusFlags_e__Struct InterfaceAndOperStatusFlags;
        internal IF_OPER_STATUS OperStatus;
        internal NET_IF_ADMIN_STATUS AdminStatus;
        internal NET_IF_MEDIA_CONNECT_STATE MediaConnectState;
        internal System.Guid NetworkGuid;
        internal NET_IF_CONNECTION_TYPE ConnectionType;
        internal ulong TransmitLinkSpeed;
        internal ulong ReceiveLinkSpeed;
        internal ulong InOctets;
        internal ulong InUcastPkts;
        internal ulong InNUcastPkts;
        internal ulong InDiscards;
        internal ulong InErrors;
        internal ulong InUnknownProtos;
        internal ulong InUcastOctets;
        internal ulong InMulticastOctets;
        internal ulong InBroadcastOctets;
        internal ulong OutOctets;
        internal ulong OutUcastPkts;
        internal ulong OutNUcastPkts;
        internal ulong OutDiscards;
        internal ulong OutErrors;
        internal ulong OutUcastOctets;
        internal ulong OutMulticastOctets;
        internal ulong OutBroadcastOctets;
        internal ulong OutQLen;

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal struct _InterfaceAndOperStatusFlags_e__Struct
        {
            internal byte _bitfield;

            internal bool HardwareInterface
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 0)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 0) : _bitfield & ~(1 << 0));
            }

            internal bool FilterInterface
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 1)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 1) : _bitfield & ~(1 << 1));
            }

            internal bool ConnectorPresent
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 2)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 2) : _bitfield & ~(1 << 2));
            }

            internal bool NotAuthenticated
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 3)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 3) : _bitfield & ~(1 << 3));
            }

            internal bool NotMediaConnected
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 4)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 4) : _bitfield & ~(1 << 4));
            }

            internal bool Paused
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 5)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 5) : _bitfield & ~(1 << 5));
            }

            internal bool LowPower
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 6)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 6) : _bitfield & ~(1 << 6));
            }

            internal bool EndPointInterface
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (_bitfield & (1 << 7)) != 0;

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (byte)(value ? _bitfield | (1 << 7) : _bitfield & ~(1 << 7));
            }
        }
    }
}

namespace Windows.Win32.NetworkManagement.Ndis
{
    [StructLayout(LayoutKind.Explicit)]
    [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct NET_LUID_LH
    {
        [FieldOffset(0)]
        internal ulong Value;

        [FieldOffset(0)]
        internal _Info_e__Struct Info;

        [System.CodeDom.Compiler.GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        internal struct _Info_e__Struct
        {
            internal ulong _bitfield;

            internal uint Reserved
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (uint)(_bitfield & 0xFFFFFF);

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (_bitfield & 0XFFFFFFFFFF000000) | ((value & 0xFFFFFF) << 0);
            }

            internal uint NetLuidIndex
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (uint)((_bitfield >> 24) & 0xFFFFFF);

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (_bitfield & 0XFFFF000000FFFFFF) | ((ulong)(value & 0xFFFFFF) << 24);
            }

            internal ushort IfType
            {
                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                readonly get => (ushort)((_bitfield >> 48) & 0xFFFF);

                [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
                set => _bitfield = (_bitfield & 0X0000FFFFFFFFFFFF) | ((ulong)(value & 0xFFFF) << 48);
            }
        }
    }
}
