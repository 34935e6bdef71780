// Hand-written in place of the CsWin32 output that is not checked in (the generator is not served):
// only the types and members the callers use, laid out as in the Windows SDK headers.
using System.Runtime.InteropServices;
using Windows.Win32.Foundation;
using Windows.Win32.Networking.WinSock;
using Windows.Win32.NetworkManagement.Ndis;

namespace Windows.Win32.Foundation
{
    internal enum WIN32_ERROR : uint
    {
        NO_ERROR = 0,
        ERROR_INVALID_PARAMETER = 87,
        ERROR_NOT_FOUND = 1168,
    }
}

namespace Windows.Win32.Networking.WinSock
{
    internal enum ADDRESS_FAMILY : ushort
    {
        AF_UNSPEC = 0,
        AF_INET = 2,
        AF_INET6 = 23,
    }

    internal enum NL_DAD_STATE
    {
        NldsInvalid = 0,
        NldsTentative = 1,
        NldsDuplicate = 2,
        NldsDeprecated = 3,
        NldsPreferred = 4,
    }

    /// <summary>SOCKADDR_IN / SOCKADDR_IN6 union: 28 bytes, the family first.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 28)]
    internal struct SOCKADDR_INET
    {
        [FieldOffset(0)]
        internal ADDRESS_FAMILY si_family;
    }
}

namespace Windows.Win32.NetworkManagement.IpHelper
{
    internal struct MIB_UNICASTIPADDRESS_ROW
    {
        internal SOCKADDR_INET Address;
        internal NET_LUID_LH InterfaceLuid;
        internal uint InterfaceIndex;
        internal int PrefixOrigin;
        internal int SuffixOrigin;
        internal uint ValidLifetime;
        internal uint PreferredLifetime;
        internal byte OnLinkPrefixLength;
        internal BOOLEAN SkipAsSource;
        internal NL_DAD_STATE DadState;
        internal SCOPE_ID ScopeId;
        internal long CreationTimeStamp;
    }

    internal struct MIB_IPINTERFACE_ROW
    {
        internal ADDRESS_FAMILY Family;
        internal NET_LUID_LH InterfaceLuid;
        internal uint InterfaceIndex;
        internal uint MaxReassemblySize;
        internal ulong InterfaceIdentifier;
        internal uint MinRouterAdvertisementInterval;
        internal uint MaxRouterAdvertisementInterval;
        internal BOOLEAN AdvertisingEnabled;
        internal BOOLEAN ForwardingEnabled;
        internal BOOLEAN WeakHostSend;
        internal BOOLEAN WeakHostReceive;
        internal BOOLEAN UseAutomaticMetric;
        internal BOOLEAN UseNeighborUnreachabilityDetection;
        internal BOOLEAN ManagedAddressConfigurationSupported;
        internal BOOLEAN OtherStatefulConfigurationSupported;
        internal BOOLEAN AdvertiseDefaultRoute;
        internal int RouterDiscoveryBehavior;
        internal uint DadTransmits;
        internal uint BaseReachableTime;
        internal uint RetransmitTime;
        internal uint PathMtuDiscoveryTimeout;
        internal int LinkLocalAddressBehavior;
        internal uint LinkLocalAddressTimeout;
        internal __uint_16 ZoneIndices;
        internal uint SitePrefixLength;
        internal uint Metric;
        internal uint NlMtu;
        internal BOOLEAN Connected;
        internal BOOLEAN SupportsWakeUpPatterns;
        internal BOOLEAN SupportsNeighborDiscovery;
        internal BOOLEAN SupportsRouterDiscovery;
        internal uint ReachableTime;
        internal NL_INTERFACE_OFFLOAD_ROD TransmitOffload;
        internal NL_INTERFACE_OFFLOAD_ROD ReceiveOffload;
        internal BOOLEAN DisableDefaultRoutes;
    }
}
