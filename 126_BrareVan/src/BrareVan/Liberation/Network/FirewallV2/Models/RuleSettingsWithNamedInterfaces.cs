/*
 * Value-type record grouping a rule definition with its whitelisted apps, interface entries, IP
 * addresses and incoming-connection switch.
 */
using System.Net;

namespace BrareVan.Liberation.Network.FirewallV2.Models;

public record struct RuleSettingsWithNamedInterfaces(
    WfpRuleDefinition Definition,
    string[] WhitelistedAppsExecutables,
    string[] WhitelistedInterfacesInfo,
    IPAddress[] WhitelistedIps,
    bool AllowIncomingConnections);
