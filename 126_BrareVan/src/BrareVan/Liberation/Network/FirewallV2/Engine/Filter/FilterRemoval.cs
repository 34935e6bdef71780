/*
 * Removes WFP filters through a transaction's engine handle. DeleteFirewallPermission deletes one
 * filter by key. ClearNonPersistentFilters lists the registered filters and deletes, through
 * DeleteFirewallPermission, each one that is neither boot-time nor persistent. Both return the
 * same transaction for chaining.
 */
using System;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Engine.Filter;

internal static class FilterRemoval
{
    public static WfpTransactionValue DeleteFirewallPermission(this WfpTransactionValue wfpTransactionValue, Guid key)
    {
        WfpFilters.DeleteByKey(wfpTransactionValue.Transaction.EngineHandle, key);
        return wfpTransactionValue;
    }

    public static WfpTransactionValue ClearNonPersistentFilters(this WfpTransactionValue wfpTransactionValue)
    {
        var registeredFilters = WfpFilters.GetRegisteredFilters(wfpTransactionValue.Transaction.EngineHandle);

        foreach (WfpFilterEntry filter in registeredFilters)
        {
            // Boot-time and persistent filters are kept; every other filter in the returned list
            // is deleted.
            if (!filter.IsBootTime
                && !filter.IsPersistent)
            {
                wfpTransactionValue.DeleteFirewallPermission(filter.FilterKey);
            }
        }

        return wfpTransactionValue;
    }
}
