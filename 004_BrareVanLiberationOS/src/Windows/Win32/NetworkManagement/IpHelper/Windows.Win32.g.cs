using System.CodeDom.Compiler;
using System.Runtime.InteropServices;

namespace Windows.Win32.NetworkManagement.IpHelper
{
    /// <summary>Contains information about an IPv4 or IPv6 address prefix.</summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct IP_ADDRESS_PREFIX
    {
        /// <summary>A Winsock SOCKADDR_INET structure.</summary>
        public global::Windows.Win32.Networking.WinSock.SOCKADDR_INET Prefix;

        /// <summary>The length of the IP address prefix, in bits.</summary>
        public byte PrefixLength;
    }
}
namespace Windows.Win32.NetworkManagement.IpHelper
{
    /// <summary>
    /// Contains information about an IP route entry in the IPv4 and IPv6 routing tables.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct MIB_IPFORWARD_ROW2
    {
        /// <summary>A locally unique identifier (LUID) for the local interface.</summary>
        public global::Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH InterfaceLuid;

        /// <summary>The index value that identifies the local interface.</summary>
        public uint InterfaceIndex;

        /// <summary>
        /// <para>
        /// Type: <b>IP_ADDRESS_PREFIX</b> A structure that contains the destination IPv4 or IPv6
        /// address prefix for the route.
        /// </para>
        /// </summary>
        public global::Windows.Win32.NetworkManagement.IpHelper.IP_ADDRESS_PREFIX DestinationPrefix;

        /// <summary>The IPv4 or IPv6 address of the next system or gateway in the route.</summary>
        public global::Windows.Win32.Networking.WinSock.SOCKADDR_INET NextHop;

        /// <summary>
        /// <para>
        /// Type: <b>UINT8</b> The length, in bits, of the IPv6 address prefix of the local site.
        /// </para>
        /// <para>Applications must set this member to 0.</para>
        /// </summary>
        public byte SitePrefixLength;

        /// <summary>Type: <b>ULONG</b> The best-before lifetime, in seconds.</summary>
        public uint ValidLifetime;

        /// <summary>Type: <b>ULONG</b> The preferred lifetime, in seconds.</summary>
        public uint PreferredLifetime;

        public uint Metric;

        /// <summary>
        /// <para>
        /// Type: <b>NL_ROUTE_PROTOCOL</b> The protocol that is responsible for adding the route.
        /// </para>
        /// </summary>
        public global::Windows.Win32.Networking.WinSock.NL_ROUTE_PROTOCOL Protocol;

        /// <summary>
        /// <para>Type: <b>BOOLEAN</b> TRUE if the route is to the loopback interface.</para>
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN Loopback;

        /// <summary>
        /// <para>Type: <b>BOOLEAN</b> TRUE if this route was created by stateless address autoconfiguration (SLAAC).</para>
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN AutoconfigureAddress;

        public global::Windows.Win32.Foundation.BOOLEAN Publish;

        /// <summary>Type: <b>BOOLEAN</b> TRUE if the route is permanent.</summary>
        public global::Windows.Win32.Foundation.BOOLEAN Immortal;

        /// <summary>Type: <b>ULONG</b> Time in seconds since last update.</summary>
        public uint Age;

        /// <summary>
        /// <para>
        /// Type: <b>NL_ROUTE_ORIGIN</b> The origin of the route.
        /// </para>
        /// </summary>
        public global::Windows.Win32.Networking.WinSock.NL_ROUTE_ORIGIN Origin;
    }
}
namespace Windows.Win32.NetworkManagement.IpHelper
{
    /// <summary>Contains information about an IP interface.</summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct MIB_IPINTERFACE_ROW
    {
        /// <summary>
        /// <para>
        /// Type: <b>ADDRESS_FAMILY</b> The address family for this row. AF_INET (IPv4) and AF_INET6 (IPv6) are
        /// supported.
        /// </para>
        /// </summary>
        public global::Windows.Win32.Networking.WinSock.ADDRESS_FAMILY Family;

        /// <summary>A locally unique identifier (LUID) for the interface that the entry describes.</summary>
        public global::Windows.Win32.NetworkManagement.Ndis.NET_LUID_LH InterfaceLuid;

        /// <summary>The local index value for the interface that the entry describes.</summary>
        public uint InterfaceIndex;

        /// <summary>The maximum size, in bytes, for a reassembled IP packet on the interface that the entry describes.</summary>
        public uint MaxReassemblySize;

        /// <summary>The suffix used to identify a network interface.</summary>
        public ulong InterfaceIdentifier;

        /// <summary>
        /// The minimum time (in seconds) between successive Router Advertisement messages sent on the interface that
        /// the entry describes.
        /// </summary>
        public uint MinRouterAdvertisementInterval;

        /// <summary>
        /// The maximum time (in seconds) between successive Router Advertisement messages sent on the interface that
        /// the entry describes.
        /// </summary>
        public uint MaxRouterAdvertisementInterval;

        /// <summary>
        /// When set to TRUE, indicates that the interface determined by <b>InterfaceLuid</b> or <b>InterfaceIndex</b>
        /// has advertising enabled.
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN AdvertisingEnabled;

        /// <summary>For IPv6 interfaces, indicates that forwarding has been enabled.</summary>
        public global::Windows.Win32.Foundation.BOOLEAN ForwardingEnabled;

        /// <summary>When true the host can send out a packet on any interface regardless of the destination address.</summary>
        public global::Windows.Win32.Foundation.BOOLEAN WeakHostSend;

        /// <summary>
        /// When true the host will receive a packet on this interface regardless of the destination address on the
        /// packet.
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN WeakHostReceive;

        public global::Windows.Win32.Foundation.BOOLEAN UseAutomaticMetric;

        /// <summary>
        /// When true, the interface will use IPv6 Neighbor Unreachability Detection Algorithm to detect the
        /// reachability of the next hop router or host on this network.
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN UseNeighborUnreachabilityDetection;

        public global::Windows.Win32.Foundation.BOOLEAN ManagedAddressConfigurationSupported;

        public global::Windows.Win32.Foundation.BOOLEAN OtherStatefulConfigurationSupported;

        public global::Windows.Win32.Foundation.BOOLEAN AdvertiseDefaultRoute;

        /// <summary>
        /// The default router discovery behavior for the specified address family.
        /// </summary>
        public global::Windows.Win32.Networking.WinSock.NL_ROUTER_DISCOVERY_BEHAVIOR RouterDiscoveryBehavior;

        /// <summary>
        /// <para>The number of Neighbor Solicitation messages sent during duplicate address detection.</para>
        /// </summary>
        public uint DadTransmits;

        /// <summary>The base amount of time assumed for a neighbor to be reachable after confirmation of reachability.</summary>
        public uint BaseReachableTime;

        /// <summary>The amount of time in milliseconds between neighbor solicitation attempts.</summary>
        public uint RetransmitTime;

        /// <summary>The amount of time in seconds that constitutes a valid path maximum transfer unit (PMTU) estimate.</summary>
        public uint PathMtuDiscoveryTimeout;

        /// <summary>The behavior for the generation of link local addresses.</summary>
        public global::Windows.Win32.Networking.WinSock.NL_LINK_LOCAL_ADDRESS_BEHAVIOR LinkLocalAddressBehavior;

        /// <summary>The time delay in seconds before the switch to a link local address.</summary>
        public uint LinkLocalAddressTimeout;

        public __uint_16 ZoneIndices;

        /// <summary>The length of a site prefix.</summary>
        public uint SitePrefixLength;

        /// <summary>The value of the metric. If the UseAutomaticMetric member is TRUE this is the computed value.</summary>
        public uint Metric;

        public uint NlMtu;

        /// <summary>When TRUE the interface is connected.</summary>
        public global::Windows.Win32.Foundation.BOOLEAN Connected;

        /// <summary>
        /// When TRUE the interface supports wake up patterns (magic packet) for awakening the machine from a sleep
        /// state.
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN SupportsWakeUpPatterns;

        public global::Windows.Win32.Foundation.BOOLEAN SupportsNeighborDiscovery;

        /// <summary>Indicates whether the interface supports router discovery for the specified address family.</summary>
        public global::Windows.Win32.Foundation.BOOLEAN SupportsRouterDiscovery;

        public uint ReachableTime;

        public global::Windows.Win32.Networking.WinSock.NL_INTERFACE_OFFLOAD_ROD TransmitOffload;

        public global::Windows.Win32.Networking.WinSock.NL_INTERFACE_OFFLOAD_ROD ReceiveOffload;

        /// <summary>
        /// <para>Retrieves whether disabledefaultroutes is set within the TCP/IP parameters.</para>
        /// </summary>
        public global::Windows.Win32.Foundation.BOOLEAN DisableDefaultRoutes;
    }
}
namespace Windows.Win32.NetworkManagement.Ndis
{
    /// <summary>
    /// Indicates the underlying media type of data that is passed across the protocol stack. The medium type specifies the rules that control the transmission of
    /// data between two peers on the NDIS stack.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NDIS_MEDIUM : int
    {
        NdisMedium802_3 = 0,

        NdisMedium802_5 = 1,

        NdisMediumFddi = 2,

        NdisMediumWan = 3,

        NdisMediumLocalTalk = 4,

        NdisMediumDix = 5,

        NdisMediumArcnetRaw = 6,

        NdisMediumArcnet878_2 = 7,

        NdisMediumAtm = 8,

        NdisMediumWirelessWan = 9,

        NdisMediumIrda = 10,

        NdisMediumBpc = 11,

        NdisMediumCoWan = 12,

        NdisMedium1394 = 13,

        NdisMediumInfiniBand = 14,

        NdisMediumTunnel = 15,

        NdisMediumNative802_11 = 16,

        NdisMediumLoopback = 17,

        NdisMediumWiMAX = 18,

        NdisMediumIP = 19,

        NdisMediumMax = 20,
    }

    /// <summary>
    /// Defines constants that specify the network interface's recommended use, as defined in RFC 2863: <a href="https://tools.ietf.org/html/rfc2863">The Interfaces
    /// Group MIB</a>.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NET_IF_ACCESS_TYPE : int
    {
        /// <summary>Used for software loopback and encapsulation interfaces, for example, 127.0.0.1 and ::1.</summary>
        NET_IF_ACCESS_LOOPBACK = 1,

        /// <summary>
        /// Used for interfaces where a single physical interface can be used to communicate with one receiving
        /// address, or many receivers, for example, Ethernet interfaces.
        /// </summary>
        NET_IF_ACCESS_BROADCAST,

        /// <summary>
        /// Used for interfaces that cannot broadcast to many peers with a single operation, for example, Fibre
        /// Channel.
        /// </summary>
        NET_IF_ACCESS_POINT_TO_POINT,

        /// <summary>
        /// Used for interfaces where a single physical interface can be used to communicate with many receiving
        /// addresses, but there is no media concept of broadcast to all peers, for example, ATM.
        /// </summary>
        NET_IF_ACCESS_POINT_TO_MULTI_POINT,

        /// <summary>
        /// The maximum number of values for this enumeration. This member should never be used as an actual
        /// operational value in a call, it represents the end of this enumeration only.
        /// </summary>
        NET_IF_ACCESS_MAXIMUM,
    }

    /// <summary>
    /// Defines constants that specify whether the administrative status of the interface is up. This is an interface-specific status that represents the exact
    /// state of what the network ifType is determined to be.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NET_IF_ADMIN_STATUS : int
    {
        /// <summary>
        /// The administrative state is up. This is equivalent to the IF_OPER_STATUS operational status being one of
        /// IfOperStatusUp, IfOperStatusDormant, IfOperStatusTesting, or IfOperStatusUnknown.
        /// </summary>
        NET_IF_ADMIN_STATUS_UP = 1,

        /// <summary>
        /// The administrative state is down. This is equivalent to the IF_OPER_STATUS operational status being one
        /// of IfOperStatusDown, IfOperStatusNotPresent or IfOperStatusLowerLayerDown.
        /// </summary>
        NET_IF_ADMIN_STATUS_DOWN,

        /// <summary>
        /// In testing administrative state. No operational packets can be passed. In this state and operational,
        /// field status is IfOperStatusTesting.
        /// </summary>
        NET_IF_ADMIN_STATUS_TESTING,
    }

    /// <summary>
    /// Defines constants that specify whether the interface is governed by an automated process, such as "dial-on-demand", or some more proactive network
    /// management system. This is from RFC 2863: <a href="https://tools.ietf.org/html/rfc2863">The Interfaces Group MIB</a>.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NET_IF_CONNECTION_TYPE : int
    {
        NET_IF_CONNECTION_DEDICATED = 1,

        NET_IF_CONNECTION_PASSIVE,

        NET_IF_CONNECTION_DEMAND,

        /// <summary>
        /// The maximum number of values for this enumeration. This member should never be used as an actual
        /// operational value in a call, it represents the range of this enumeration only.
        /// </summary>
        NET_IF_CONNECTION_MAXIMUM,
    }

    /// <summary>Defines constants which specify whether network data is sent and received, sent only, or received only through the interface.</summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NET_IF_DIRECTION_TYPE : int
    {
        NET_IF_DIRECTION_SENDRECEIVE = 0,

        NET_IF_DIRECTION_SENDONLY = 1,

        NET_IF_DIRECTION_RECEIVEONLY = 2,

        NET_IF_DIRECTION_MAXIMUM = 3,
    }

    /// <summary>
    /// Defines constants that specify if a physical or virtual media connection is present. This enumeration is used for network media sense notification (for
    /// example, NDIS_STATUS_MEDIA_CONNECT and NDIS_STATUS_MEDIA_DISCONNECT).
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NET_IF_MEDIA_CONNECT_STATE : int
    {
        /// <summary>The connection state is currently unknown.</summary>
        MediaConnectStateUnknown = 0,

        MediaConnectStateConnected,

        MediaConnectStateDisconnected,
    }
}
namespace Windows.Win32.Networking.WinSock
{
    /// <summary>
    /// The <b>ADDRESS_FAMILY</b> enumeration is used to specify the address family, that is, the addressing scheme used.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum ADDRESS_FAMILY : ushort
    {
        /// <summary>The IPv4 address scheme.</summary>
        AF_INET = 2,

        /// <summary>The IPv6 address scheme.</summary>
        AF_INET6 = 23,

        /// <summary>The address family is not specified.</summary>
        AF_UNSPEC = 0,
    }

    /// <summary>
    /// The <b>IN6_ADDR</b> structure represents an Internet Protocol version 6 (IPv6) address. The members of this structure must be in network byte order.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct IN6_ADDR
    {
        /// <summary>A 16-byte array of unsigned characters or words.</summary>
        public global::Windows.Win32.Networking.WinSock.IN6_ADDR._u_e__Union u;

        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        public struct _u_e__Union
        {
            /// <summary>A 16-byte array of unsigned characters.</summary>
            [FieldOffset(0)]
            public __byte_16 Byte;

            /// <summary>An 8-byte array of unsigned 16-bit words. You must specify Byte and Word in network byte order.</summary>
            [FieldOffset(0)]
            public __ushort_8 Word;
        }
    }

    /// <summary>
    /// The <b>IN_ADDR</b> structure represents an Internet Protocol version 4 (IPv4) address. The members of this structure must be in network byte order.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct IN_ADDR
    {
        /// <summary>A union with four 8-bit fields or two 16-bit fields, or a single 32-bit field that represents the IPv4 address.</summary>
        public global::Windows.Win32.Networking.WinSock.IN_ADDR._S_un_e__Union S_un;

        [StructLayout(LayoutKind.Explicit)]
        [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
        public struct _S_un_e__Union
        {
            /// <summary>A structure that represents the IPv4 address as four 8-bit fields.</summary>
            [FieldOffset(0)]
            public global::Windows.Win32.Networking.WinSock.IN_ADDR._S_un_e__Union._S_un_b_e__Struct S_un_b;

            /// <summary>A structure that represents the IPv4 address as two 16-bit fields.</summary>
            [FieldOffset(0)]
            public global::Windows.Win32.Networking.WinSock.IN_ADDR._S_un_e__Union._S_un_w_e__Struct S_un_w;

            /// <summary>The IPv4 address represented as a 32-bit field.</summary>
            [FieldOffset(0)]
            public uint S_addr;

            /// <summary>A structure that represents the IPv4 address as four 8-bit fields.</summary>
            [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
            public struct _S_un_b_e__Struct
            {
                public byte s_b1;

                public byte s_b2;

                public byte s_b3;

                public byte s_b4;
            }

            /// <summary>A structure that represents the IPv4 address as two 16-bit fields.</summary>
            [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
            public struct _S_un_w_e__Struct
            {
                /// <summary>The first two bytes of the IPv4 address in network byte order.</summary>
                public ushort s_w1;

                /// <summary>The last two bytes of the IPv4 address in network byte order.</summary>
                public ushort s_w2;
            }
        }
    }

    /// <summary>Defines constants that specify the behavior for the generation of link local addresses.</summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NL_LINK_LOCAL_ADDRESS_BEHAVIOR : int
    {
        /// <summary>Indicates that auto-link-local addressing is always off.</summary>
        LinkLocalAlwaysOff = 0,

        LinkLocalDelayed = 1,

        /// <summary>Indicates that auto-link-local addressing is always on.</summary>
        LinkLocalAlwaysOn = 2,

        /// <summary>Indicates that the behavior should remain unchanged.</summary>
        LinkLocalUnchanged = -1,
    }

    /// <summary>
    /// The <b>NL_ROUTER_DISCOVERY_BEHAVIOR</b> defines constants that specify the router discovery behavior for the specified address family.
    /// </summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NL_ROUTER_DISCOVERY_BEHAVIOR : int
    {
        /// <summary>Indicates that router discovery is disabled.</summary>
        RouterDiscoveryDisabled = 0,

        /// <summary>Indicates that router discovery is enabled.</summary>
        RouterDiscoveryEnabled = 1,

        /// <summary>
        /// Indicates that the host dynamically determines whether to perform router discovery. As a result, router
        /// discovery is likely to be enabled on an upstream interface and disabled on a downstream interface in a
        /// routed environment.
        /// </summary>
        RouterDiscoveryDhcp = 2,

        /// <summary>
        /// Indicates that the behavior should remain unchanged. This flag is used if an application does not have to change the current behavior.
        /// </summary>
        RouterDiscoveryUnchanged = -1,
    }

    /// <summary>Defines constants that specify the origin of the route.</summary>
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal enum NL_ROUTE_ORIGIN : int
    {
        /// <summary>The route was manually added.</summary>
        NlroManual = 0,

        NlroWellKnown = 1,

        /// <summary>The route is a DHCP route.</summary>
        NlroDHCP = 2,

        /// <summary>
        /// The route is a router advertisement route that came from a neighbor router advertisement message.
        /// </summary>
        NlroRouterAdvertisement = 3,

        /// <summary>The route is a 6to4 route.</summary>
        Nlro6to4 = 4,
    }

    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct SOCKADDR_IN
    {
        public global::Windows.Win32.Networking.WinSock.ADDRESS_FAMILY sin_family;

        public ushort sin_port;

        public global::Windows.Win32.Networking.WinSock.IN_ADDR sin_addr;

        public global::Windows.Win32.Foundation.__CHAR_8 sin_zero;
    }

    /// <summary>The <b>SOCKADDR_INET</b> structure is used to store IPv4 and Ipv6 address informations.</summary>
    [StructLayout(LayoutKind.Explicit)]
    [GeneratedCode("Microsoft.Windows.CsWin32", "0.3.298+e4a7320acd.RR")]
    internal struct SOCKADDR_INET
    {
        /// <summary>An IPv4 address.</summary>
        [FieldOffset(0)]
        public global::Windows.Win32.Networking.WinSock.SOCKADDR_IN Ipv4;

        /// <summary>An IPv6 address.</summary>
        [FieldOffset(0)]
        public global::Windows.Win32.Networking.WinSock.SOCKADDR_IN6 Ipv6;

        /// <summary>The socket address family. This member can be one of the values defined in the ADDRESS_FAMILY.</summary>
        [FieldOffset(0)]
        public global::Windows.Win32.Networking.WinSock.ADDRESS_FAMILY si_family;
    }
}
