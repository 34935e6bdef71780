/*
 * Contract for looking up firewall rules by process path or by rule name. CreateScope returns
 * another disposable IFirewall.
 */
using System;
using BrareVan.LorbeRel.Common.Results;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

internal interface IFirewall : IDisposable
{
    string Name { get; }

    Result<FirewallRule[]> FindByProcessPath(string processPath);

    Result<FirewallRule[]> FindByRuleName(string ruleName);

    IFirewall CreateScope();
}
