/*
 * Immutable rule identity for a WFP rule: a new random filter key is used when none is given, and
 * an empty description replaces null.
 */
using System;

namespace BrareVan.Liberation.Network.Firewall.WFP;

public class WfpRuleIdentifier: IWfpRuleIdentifier
{
    public WfpRuleIdentifier(string name, string? description = null,
        Guid? filterKey = null)
    {
        FilterKey = filterKey ?? Guid.NewGuid();
        Name = name;
        Description = description ?? string.Empty;
    }

    public Guid FilterKey { get; }
    public string Name { get; }
    public string Description { get; }
}
