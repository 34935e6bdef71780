using System.Collections;
using System.Runtime.InteropServices;

// The few Windows Firewall COM interfaces (netfw.h / NetFwTypeLib) the firewall rule uses, in vtable order.
namespace NetFwTypeLib;

public enum NET_FW_RULE_DIRECTION_ { NET_FW_RULE_DIR_IN = 1, NET_FW_RULE_DIR_OUT = 2 }

public enum NET_FW_ACTION_ { NET_FW_ACTION_BLOCK = 0, NET_FW_ACTION_ALLOW = 1 }

[ComImport, Guid("AF230D27-BABA-4E42-ACED-F524F22CFCE2"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
public interface INetFwRule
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
    NET_FW_RULE_DIRECTION_ Direction { get; set; }
    object Interfaces { get; set; }
    string InterfaceTypes { get; set; }
    bool Enabled { get; set; }
    string Grouping { get; set; }
    int Profiles { get; set; }
    bool EdgeTraversal { get; set; }
    NET_FW_ACTION_ Action { get; set; }
}

[ComImport, Guid("9C4C6277-5027-441E-AFAE-CA1F542DA009"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
public interface INetFwRules : IEnumerable
{
    int Count { get; }
    void Add(INetFwRule rule);
    void Remove(string name);
    INetFwRule Item(string name);
    [DispId(-4)]
    new IEnumerator GetEnumerator();
}

[ComImport, Guid("98325047-C671-4174-8D81-DEFCD3F03186"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
public interface INetFwPolicy2
{
    int CurrentProfileTypes { get; }
    bool get_FirewallEnabled(int profileType);
    void set_FirewallEnabled(int profileType, bool enabled);
    object get_ExcludedInterfaces(int profileType);
    void set_ExcludedInterfaces(int profileType, object interfaces);
    bool get_BlockAllInboundTraffic(int profileType);
    void set_BlockAllInboundTraffic(int profileType, bool block);
    bool get_NotificationsDisabled(int profileType);
    void set_NotificationsDisabled(int profileType, bool disabled);
    bool get_UnicastResponsesToMulticastBroadcastDisabled(int profileType);
    void set_UnicastResponsesToMulticastBroadcastDisabled(int profileType, bool disabled);
    INetFwRules Rules { get; }
}
