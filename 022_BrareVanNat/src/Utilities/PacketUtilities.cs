/*
 * Provides the low-level packet helpers used by the handlers and by driver setup. Parsed WinDivert
 * packets are turned into IpPortPair tuples, their TCP or UDP ports are rewritten in place, and
 * their protocol is read. DriverNetwork and DriverForward each open a WinDivert handle and check
 * the last Win32 error against known open failures. They then raise all three queue parameters to
 * their maximums and start the listener thread with the supplied packet transformer.
 */
using System.Net;
using MelranexDivertSharp;
using BrareVan.Nat.Entities;
using BrareVan.Nat.Mapping;

namespace BrareVan.Nat.Utilities;

internal static class PacketUtilities
{
    // DIVERT_PARAM_QUEUE_LENGTH (WINDIVERT_PARAM_QUEUE_LENGTH:0) max: 16K, default: 4K  
    private static readonly uint _windivertParamQueueLengthMax = 16384;
    //   DIVERT_PARAM_QUEUE_TIME (WINDIVERT_PARAM_QUEUE_TIME:1) max: 16s   default:  2s
    private static readonly uint _windivertParamQueueTimeMax = 16000;
    //   DIVERT_PARAM_QUEUE_SIZE (WINDIVERT_PARAM_QUEUE_SIZE:2) max: 32 MiB  default:  4 Mib
    private static readonly uint _windivertParamQueueSizeMax = 32 * 1024 * 1024;
    
    public static string ToAddr(this uint address) => ToAddress(address).ToString();

    public static IPAddress ToAddress(this uint address) => new(address);
    
    // for CON/TCP:
    // in OUT packet tuple, the target is eg record 2 at [dport,sport], so we'll store it like [2,1]
    // in IN packet tuple, the target is record 1 at [sport,dport], giving us [1,2]
    // to be able to retrieve the corresponding [dport,sport] from both we need [2,1]
    public static NatPortKey ToNatPortKey(this IpPortPair natTuple) => new()
    {
        GatewayPort = natTuple.Remote.Port, 
        Out = natTuple.Local
    };
    

    /// <summary>
    /// The IPv4 header is read without a null check, so callers must pass only packets that have
    /// one. Ports are filled from whichever of the TCP or UDP header is present; for other
    /// protocols such as ICMP, both ports keep their default value.
    /// </summary>
    public static unsafe IpPortPair GenerateNatTuple(this MelranexDivert.WinDivertParseResult result)
    {
        IpPortPair ret = new()
        {
            Local = new IpPort
            {
                Ip = new IpV4((uint)result.IPv4Header->SrcAddr.Address)
            },
            Remote = new IpPort
            {
                Ip = new IpV4((uint)result.IPv4Header->DstAddr.Address)
            }
        };

        if (result.TcpHeader != null)
        {
            ret.Local.Port = Port.New(result.TcpHeader->SrcPort);
            ret.Remote.Port = Port.New(result.TcpHeader->DstPort);
            return ret;
        }

        if (result.UdpHeader != null)
        {
            ret.Local.Port = Port.New(result.UdpHeader->SrcPort);
            ret.Remote.Port = Port.New(result.UdpHeader->DstPort);
            return ret;
        }
        
        return ret;
    }

    /// <summary>
    /// Scans linearly with the default equality comparer; an empty array yields false.
    /// </summary>
    public static bool ContainsArray<T>(this T[] items, T value)
    {
        var comparer = EqualityComparer<T>.Default;
        foreach (T item in items)
        {
            if (comparer.Equals(item, value))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary> Updating protocol dependant packet PORT number according to
    /// a known correspondence with the destination <i>(ipv4)IP:(tcp/udp)PORT</i>. </summary> 
    public static unsafe void UpdatePort(MelranexDivert.WinDivertParseResult result, Port targetPort, bool isLocal)
    {
        // isLocal selects the source port (true) or the destination port (false). Only the header
        // that is present is changed, and a packet with neither header is left as is.
        if (result.TcpHeader != null)
        {
            if (isLocal)
            {
                result.TcpHeader->SrcPort = targetPort.Value;
            }
            else
            {
                result.TcpHeader->DstPort = targetPort.Value;
            }
        }

        if (result.UdpHeader != null)
        {
            if (isLocal)
            {
                result.UdpHeader->SrcPort = targetPort.Value;
            }
            else
            {
                result.UdpHeader->DstPort = targetPort.Value;
            }
        }
    }

    public static unsafe ProtocolKind ToProtocol(this MelranexDivert.WinDivertParseResult parseResult)
    {
        // The checks run in order. An ICMP header wins; otherwise any IPv4 packet is named by
        // casting its raw protocol number to ProtocolKind. The UDP branch is therefore reached
        // only when no IPv4 header was parsed.
        if (parseResult.IcmpV4Header != null)
        {
            return ProtocolKind.Icmp;
        }

        if (parseResult.IPv4Header != null)
        {
            return (ProtocolKind)parseResult.IPv4Header->Protocol;
        }

        if (parseResult.UdpHeader != null)
        {
            return ProtocolKind.Udp;
        }

        return ProtocolKind.None;
    }

    internal static (IntPtr handle, Thread networkListener) DriverNetwork(this NatConfiguration natConfiguration,
        MelranexDivert.WinDivertLayer layer,
        Func<MelranexDivert.WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, PacketState)>
            onPacketTransformer)
    {
        // The filter "inbound" captures only incoming packets, at priority 1000 with no flags.
        // ValidateDriverInitialization must come right after the open call, because it reads the
        // thread's last Win32 error, which later calls could overwrite.
        IntPtr device = MelranexDivert.WinDivert.WinDivertOpen("inbound", layer, 1000, 0);
        ValidateDriverInitialization();
        SetDeviceDefaults(device);

        var networkListener = natConfiguration.RunNetworkListener(device, onPacketTransformer);
        return (device, networkListener);
    }
    
    internal static (IntPtr handle, Thread forwardListener) DriverForward(this NatConfiguration natConfiguration,
        MelranexDivert.WinDivertLayer layer,
        Func<MelranexDivert.WinDivertParseResult, ProtocolKind, PerProtocolMap, (TargetInterface, PacketState)>
            onPacketTransformer)
    {
        // The filter "true" matches every packet in the given layer.
        IntPtr device = MelranexDivert.WinDivert.WinDivertOpen("true", layer, 1000, 0);
        ValidateDriverInitialization();
        SetDeviceDefaults(device);

        var resultThread = natConfiguration.RunForwardNetworkListener(device, onPacketTransformer);
        return (device, resultThread);
    }

    private static void ValidateDriverInitialization()
    {
        // Maps known WinDivertOpen failure codes to readable messages; any other nonzero code
        // falls back to the system message text.
        var statuses = new Dictionary<int, string> {
            { 2, "The driver files WinDivert32.sys or WinDivert64.sys were not found."},
            { 5, "The calling application does not have Administrator privileges."},
            { 87, "This indicates an invalid packet filter string, layer, priority, or flags."},
            { 577, "The WinDivert32.sys or WinDivert64.sys driver does not have a valid digital signature (see the driver signing requirements above)."},
            { 654, "An incompatible version of the WinDivert driver is currently loaded."},
            { 1060, "The handle was opened with the WINDIVERT_FLAG_NO_INSTALL flag and the WinDivert driver is not already installed."},
            { 1275,
                "This error occurs for various reasons, including:\r\n"
                + "- the WinDivert driver is blocked by security software; or\r\n"
                + "- you are using a virtualization environment that does not support drivers.\r\n" },
            { 1753, "This error occurs when the Base Filtering Engine service has been disabled." }
        };
        statuses.ValidateLastCall();
    }

    private static void SetDeviceDefaults(IntPtr device)
    {
        // Sets queue length to 16384 packets, queue size to 32 MiB and queue time to 16000, the
        // maximum values listed in the comments above.
        MelranexDivert.WinDivert.WinDivertSetParam(device,
            MelranexDivert.WinDivertParam.QueueLength,
            _windivertParamQueueLengthMax);
        
        MelranexDivert.WinDivert.WinDivertSetParam(device,
            MelranexDivert.WinDivertParam.QueueSize,
            _windivertParamQueueSizeMax);
         
       MelranexDivert.WinDivert.WinDivertSetParam(device,
           MelranexDivert.WinDivertParam.QueueTime,
           _windivertParamQueueTimeMax);
    }
   
}
