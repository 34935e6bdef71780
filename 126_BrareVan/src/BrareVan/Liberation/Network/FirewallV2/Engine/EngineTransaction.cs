using System;
using Windows.Win32;
using BrareVan.Liberation.Network.Native;

namespace BrareVan.Liberation.Network.FirewallV2.Engine;

/// <summary>
/// Managed representation of the transaction lifetime.
/// </summary>
internal sealed class EngineTransaction : IDisposable
{
    /// <summary>
    /// Owned by this transaction and always disposed together with it, including when
    /// BeginTransaction fails.
    /// </summary>
    private readonly WfpEngineSession _engineSession;
    private bool _transactionCreated;
    private bool _transactionSuccessful;

    /// <summary>
    /// The native filter engine handle.
    /// </summary>
    internal FwpmEngineClose0SafeHandle EngineHandle => _engineSession.NativeHandle;

    /// <summary>
    /// Establishes a transaction.
    /// </summary>
    /// <param name="engineSession">The opened filter engine session with its native handle.</param>
    internal EngineTransaction(WfpEngineSession engineSession)
    {
        _engineSession = engineSession;
        try
        {
            _engineSession.BeginTransaction();
            // Set only after the native begin succeeds, so a failed begin never triggers a commit
            // or abort.
            _transactionCreated = true;
        }
        catch
        {
            // The constructor throws, so no caller receives an object to dispose; the session must
            // be closed here to avoid leaking the handle.
            _engineSession.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Garbage collected implicit finalizer.
    /// </summary>
    ~EngineTransaction()
    {
        // Passes false so the session does not touch other managed objects that may already be
        // finalized.
        Dispose(false);
    }

    /// <summary>
    /// Marks the transaction as successful and is ready to have changes applied.
    /// </summary>
    public void Success()
    {
        _transactionSuccessful = true;
    }

    /// <summary>
    /// Disposes this transaction.
    /// </summary>
    public void Dispose()
    {
        // Suppressed first so the finalizer cannot run a second commit or abort after explicit
        // disposal.
        GC.SuppressFinalize(this);
        Dispose(true);
    }

    /// <summary>
    /// Disposes of this WFP transaction (commits or aborts), and closes the native engine handle.
    /// </summary>
    /// <param name="disposing">If called by the finalizer, do not interact with other C# objects.</param>
    private void Dispose(bool disposing)
    {
        try
        {
            FinalizeTransaction(disposing);
        }
        finally
        {
            // In finally so the engine handle is closed even if commit or abort throws.
            _engineSession.Dispose();
        }
    }

    /// <summary>
    /// Commits or aborts the transaction.
    /// </summary>
    /// <param name="disposing">If called by the finalizer, do not interact with other C# objects.</param>
    private void FinalizeTransaction(bool disposing)
    {
        // No native transaction was created in the first place
        if (!_transactionCreated)
        {
            return;
        }

        if (_transactionSuccessful)
        {
            _engineSession.CommitTransaction(disposing);
        }
        else
        {
            _engineSession.AbortTransaction(disposing);
        }

        // Cleared so a repeated Dispose does not commit or abort a second time.
        _transactionCreated = false;
    }
}
