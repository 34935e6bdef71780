using System.Collections.Generic;
using System.Linq;
using BrareVan.Liberation.Network.Firewall.WFP;
using BrareVan.Liberation.Network.Firewall.WFP.Engine;

namespace BrareVan.Liberation.Network.Firewall.WfpComponents;

/// <summary>
/// Shared by the WfpFirewall configurators: the engine they add filters through, and the
/// bookkeeping of the filters each one added.
/// </summary>
internal abstract class WfpComponentBase
{
    protected WfpComponentBase(FilteringEngine wfpEngine)
    {
        WfpEngine = wfpEngine;
    }

    protected FilteringEngine WfpEngine { get; }

    /// <summary>
    /// Deletes every filter in the list and empties it.
    /// </summary>
    protected static void DeleteFilters(FilteringEngine.Transaction transaction, List<IWfpRuleIdentifier> ruleIds)
    {
        foreach (var ruleId in ruleIds)
        {
            FilteringEngine.DeleteFilter(transaction, ruleId.FilterKey);
        }

        ruleIds.Clear();
    }

    /// <summary>
    /// True when the list is not empty and each of its filters is still in the engine.
    /// </summary>
    protected static bool FiltersPresent(FilteringEngine.Transaction transaction, List<IWfpRuleIdentifier> ruleIds) =>
        ruleIds.Count > 0 && ruleIds.All(ruleId => FilteringEngine.FilterExists(transaction, ruleId.FilterKey));
}
