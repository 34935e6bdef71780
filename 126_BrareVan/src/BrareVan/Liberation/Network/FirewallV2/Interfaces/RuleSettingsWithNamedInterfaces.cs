/*
 * Groups a rule definition with whitelisted executables, interface strings and IPs plus an
 * incoming flag; record equality compares the arrays by reference.
 */
using BrareVan.Liberation.Network.FirewallV2.Models;
using System.Net;

namespace BrareVan.Liberation.Network.FirewallV2.Interfaces;

public record struct RuleSettingsWithNamedInterfaces(WfpRuleDefinition Definition, string[] WhitelistedAppsExecutables, string[] WhitelistedInterfacesInfo, IPAddress[] WhitelistedIps, bool AllowIncomingConnections);
