using System;
using System.Transactions;
using BrareVan.Liberation.Network.FirewallV2.Engine;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Models;

/// <summary>
/// Contains all the information needed for a WFP transaction.
/// </summary>
/// <param name="Transaction">The current WFP transaction.</param>
/// <param name="EngineOptions">Like watch-faults, use-temporary-session.</param>
internal record WfpTransactionValue(EngineTransaction Transaction, FilterEngineOptions EngineOptions) : IDisposable
{
    /// <summary>
    /// Disposing ends the transaction: it commits only if Success was called before, otherwise it
    /// aborts, then closes the engine session.
    /// </summary>
    public void Dispose()
    {
        Transaction.Dispose();
    }

    /// <summary>
    /// Constructs a new WFP transaction.
    /// </summary>
    /// <param name="options">The options how the filtering engine should behave for this transaction.</param>
    /// <returns>The new WFP transaction.</returns>
    public static WfpTransactionValue Begin(FilterEngineOptions options)
    {
        // Opens a new engine session and starts its transaction; if starting fails, the session is
        // closed before the exception propagates.
        return new WfpTransactionValue(CreateTransaction(), options);
    }

    /// <summary>
    /// Signals the transaction was a success on the managed side.
    /// </summary>
    public void Success()
    {
        // Only marks the outcome; nothing is committed until Dispose runs.
        Transaction.Success();
    }

    /// <summary>
    /// Constructs a new WFP transaction.
    /// </summary>
    /// <returns>The new WFP transaction.</returns>
    private static EngineTransaction CreateTransaction()
    {
        // The transaction takes ownership of the session and closes it on dispose.
        return new EngineTransaction(WfpEngineSession.Open());
    }
}
