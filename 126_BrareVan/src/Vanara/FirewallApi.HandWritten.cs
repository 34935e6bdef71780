// Hand-written in place of Vanara.PInvoke.FirewallApi (not served): the Windows Firewall COM interfaces
// (netfw.h, HNetCfg.FwPolicy2 / HNetCfg.FWRule) and enums this folder uses, in their vtable order.
using System.Collections;
using System.Runtime.InteropServices;

namespace Vanara.PInvoke;

internal static class FirewallApi
{
    internal enum NET_FW_ACTION
    {
        NET_FW_ACTION_BLOCK = 0,
        NET_FW_ACTION_ALLOW = 1,
    }

    internal enum NET_FW_RULE_DIRECTION
    {
        NET_FW_RULE_DIR_IN = 1,
        NET_FW_RULE_DIR_OUT = 2,
    }

    [ComImport, Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface INetFwRule
    {
        string Name { get; set; }
        string Description { get; set; }
        string ApplicationName { get; set; }
        string serviceName { get; set; }
        int Protocol { get; set; }
        string LocalPorts { get; set; }
        string RemotePorts { get; set; }
        string LocalAddresses { get; set; }
        string RemoteAddresses { get; set; }
        string IcmpTypesAndCodes { get; set; }
        NET_FW_RULE_DIRECTION Direction { get; set; }
        object Interfaces { get; set; }
        string InterfaceTypes { get; set; }
        bool Enabled { get; set; }
        string Grouping { get; set; }
        int Profiles { get; set; }
        bool EdgeTraversal { get; set; }
        NET_FW_ACTION Action { get; set; }
    }

    [ComImport, Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface INetFwRules : IEnumerable
    {
        int Count { get; }
        void Add(INetFwRule rule);
        void Remove(string name);
        INetFwRule Item(string name);
        [DispId(-4)]
        new IEnumerator GetEnumerator();
    }

    [ComImport, Guid("98325047-C671-4174-8D81-DEFCD3F03186"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    internal interface INetFwPolicy2
    {
        // CurrentProfileTypes, then get/put of FirewallEnabled, ExcludedInterfaces, BlockAllInboundTraffic,
        // NotificationsDisabled and UnicastResponsesToMulticastBroadcastDisabled come before Rules.
        void _VtblGap1_11();
        INetFwRules Rules { get; }
    }
}
