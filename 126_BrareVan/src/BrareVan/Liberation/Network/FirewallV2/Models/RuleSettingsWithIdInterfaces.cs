/*
 * A mutable record struct that carries one rule set whose whitelisted interfaces are given as
 * numeric LUIDs rather than names. WfpRulesManager unpacks its properties and passes them to the
 * kill switch's Apply or ApplyPersistent overloads that take LUIDs.
 */
using System.Net;

namespace BrareVan.Liberation.Network.FirewallV2.Models;

public record struct RuleSettingsWithIdInterfaces
{
    /// <summary>
    /// The explicit constructor and Deconstruct mirror a positional record, but the properties keep
    /// public setters. The arrays are stored as references, so later changes to a caller's array
    /// show through this value.
    /// </summary>
    public RuleSettingsWithIdInterfaces(
        WfpRuleDefinition Definition,
        string[] WhitelistedAppsExecutables,
        ulong[] WhitelistedInterfaceLuids,
        IPAddress[] WhitelistedIps,
        bool AllowIncomingConnections)
    {
        this.Definition = Definition;
        this.WhitelistedAppsExecutables = WhitelistedAppsExecutables;
        this.WhitelistedInterfaceLuids = WhitelistedInterfaceLuids;
        this.WhitelistedIps = WhitelistedIps;
        this.AllowIncomingConnections = AllowIncomingConnections;
    }

    public WfpRuleDefinition Definition { get; set; }

    public string[] WhitelistedAppsExecutables { get; set; }

    public ulong[] WhitelistedInterfaceLuids { get; set; }

    public IPAddress[] WhitelistedIps { get; set; }

    public bool AllowIncomingConnections { get; set; }

    /// <summary>
    /// Marked readonly so it can run on readonly instances without a defensive copy; the out order
    /// matches the constructor's parameter order.
    /// </summary>
    public readonly void Deconstruct(
        out WfpRuleDefinition Definition,
        out string[] WhitelistedAppsExecutables,
        out ulong[] WhitelistedInterfaceLuids,
        out IPAddress[] WhitelistedIps,
        out bool AllowIncomingConnections)
    {
        Definition = this.Definition;
        WhitelistedAppsExecutables = this.WhitelistedAppsExecutables;
        WhitelistedInterfaceLuids = this.WhitelistedInterfaceLuids;
        WhitelistedIps = this.WhitelistedIps;
        AllowIncomingConnections = this.AllowIncomingConnections;
    }
}
