/*
 * Runs an action inside a single WFP transaction and optionally applies the disable step first. If
 * the action throws, Success is never reached, so disposing the transaction aborts instead of
 * committing.
 */
using System;
using BrareVan.Liberation.Network.FirewallV2.Models;
using BrareVan.Liberation.Network.FirewallV2.Transaction;

namespace BrareVan.Liberation.Network.FirewallV2.Extensions;

internal static class TransactionExtensions
{
    public static void RunTransaction(this FilterEngineOptions filterEngineOptions, Action<WfpTransactionValue> action, bool disable)
    {
        using var transaction = WfpTransactionValue.Begin(filterEngineOptions);

        if (disable)
        {
            DisableTransaction.ExecuteDisableTransaction(transaction);
        }

        action(transaction);
        transaction.Success();
    }
}
