/*
 * Disposable named firewall that looks up rules by process path or rule name, and can create a
 * scoped IFirewall.
 */
using System;
using BrareVan.LorbeRel.Common.Results;

namespace LorbeRel.Service.Meshnet.Firewall;

internal interface IFirewall : IDisposable
{
    string Name { get; }
    Result<FirewallRule[]> FindByProcessPath(string processPath);
    Result<FirewallRule[]> FindByRuleName(string ruleName);
    IFirewall CreateScope();
}
