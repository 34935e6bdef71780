// Hand-written in place of the Microsoft.Windows.CsWin32 output (generator not served): only the types and calls this folder uses.
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.IpHelper;
using Windows.Win32.Networking.WinSock;

namespace Windows.Win32
{
    [InlineArray(257)] internal struct __char_257 { private char _0; }
    [InlineArray(32)] internal struct __byte_32 { private byte _0; }
    [InlineArray(16)] internal struct __byte_16 { private byte _0; }
    [InlineArray(16)] internal struct __uint_16 { private uint _0; }
    [InlineArray(8)] internal struct __ushort_8 { private ushort _0; }

    internal static partial class PInvoke
    {
        [DllImport("IPHLPAPI.dll", ExactSpelling = true)]
        internal static extern unsafe WIN32_ERROR GetIpForwardTable2(ADDRESS_FAMILY Family, out MIB_IPFORWARD_TABLE2* Table);

        [DllImport("IPHLPAPI.dll", ExactSpelling = true)]
        internal static extern WIN32_ERROR GetIpInterfaceEntry(ref MIB_IPINTERFACE_ROW Row);

        [DllImport("IPHLPAPI.dll", ExactSpelling = true)]
        internal static extern unsafe void FreeMibTable(void* Memory);
    }
}

namespace Windows.Win32.Foundation
{
    internal enum WIN32_ERROR : uint { NO_ERROR = 0 }

    internal readonly struct BOOLEAN(byte value)
    {
        internal readonly byte Value = value;
        public static implicit operator bool(BOOLEAN value) => value.Value != 0;
        public static implicit operator BOOLEAN(bool value) => new((byte)(value ? 1 : 0));
    }

    [InlineArray(8)] internal struct __CHAR_8 { private sbyte _0; }
}

namespace Windows.Win32.NetworkManagement.IpHelper
{
    internal struct MIB_IPFORWARD_TABLE2
    {
        internal uint NumEntries;
        internal _Table Table;

        internal struct _Table
        {
            private MIB_IPFORWARD_ROW2 _0;
            [UnscopedRef] internal ref MIB_IPFORWARD_ROW2 this[int index] => ref Unsafe.Add(ref _0, index);
        }
    }

    internal enum IF_OPER_STATUS : int { IfOperStatusUp = 1, IfOperStatusDown, IfOperStatusTesting, IfOperStatusUnknown, IfOperStatusDormant, IfOperStatusNotPresent, IfOperStatusLowerLayerDown }
}

namespace Windows.Win32.NetworkManagement.Ndis
{
    internal enum TUNNEL_TYPE : int { TUNNEL_TYPE_NONE = 0, TUNNEL_TYPE_OTHER = 1, TUNNEL_TYPE_DIRECT = 2, TUNNEL_TYPE_6TO4 = 11, TUNNEL_TYPE_ISATAP = 13, TUNNEL_TYPE_TEREDO = 14, TUNNEL_TYPE_IPHTTPS = 15 }

    internal enum NDIS_PHYSICAL_MEDIUM : int { NdisPhysicalMediumUnspecified = 0, NdisPhysicalMediumWirelessLan = 1, NdisPhysicalMedium802_3 = 14, NdisPhysicalMediumNative802_11 = 9 }
}

namespace Windows.Win32.Networking.WinSock
{
    internal enum NL_ROUTE_PROTOCOL : int { RouteProtocolOther = 1, RouteProtocolLocal = 2, RouteProtocolNetMgmt = 3 }

    internal struct SOCKADDR_IN6
    {
        internal ADDRESS_FAMILY sin6_family;
        internal ushort sin6_port;
        internal uint sin6_flowinfo;
        internal IN6_ADDR sin6_addr;
        internal uint sin6_scope_id;
    }
}
