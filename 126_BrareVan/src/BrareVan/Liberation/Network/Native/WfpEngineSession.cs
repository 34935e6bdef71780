/*
 * Wraps one Windows Filtering Platform engine handle and the transactions run on it. Open creates
 * the engine session, and the instance then owns the handle until Dispose. Callers are expected to
 * call BeginTransaction, make their changes, and then call either CommitTransaction or
 * AbortTransaction. Off Windows, each call goes to another engine implementation that returns the
 * same kind of status, where 0 means success.
 */
using System;
using System.Runtime.InteropServices;
using Windows.Win32;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Native;

/// <summary>
/// Owns a WFP engine handle obtained from FwpmEngineOpen0 and closes it in Dispose.
/// A single instance is not thread-safe; callers serialize access externally.
/// </summary>
internal sealed class WfpEngineSession : IDisposable
{
    // RPC_C_AUTHN_WINNT.
    private const uint RpcCAuthnWinnt = 10u;

    private readonly FwpmEngineClose0SafeHandle _handle;
    /// <summary>
    /// Lets Dispose run more than once: a second call returns early instead of disposing the handle
    /// again.
    /// </summary>
    private bool _disposed;

    private WfpEngineSession(FwpmEngineClose0SafeHandle handle)
    {
        _handle = handle;
    }

    internal FwpmEngineClose0SafeHandle NativeHandle => _handle;

    /// <summary>
    /// Throws WfpNativeException carrying the method name and the nonzero status if the engine
    /// cannot be opened; on success the new instance owns the returned handle.
    /// </summary>
    internal static WfpEngineSession Open()
    {
        if (!OperatingSystem.IsWindows())
        {
            return new WfpEngineSession(new FwpmEngineClose0SafeHandle(StandInWfpEngine.Open()));
        }

        // A fresh random key identifies each session. Flags of 0 leave the session non-dynamic, so
        // objects it adds are not removed automatically when the handle closes.
        var session = new FWPM_SESSION0
        {
            sessionKey = Guid.NewGuid(),
            flags = 0,
        };

        // Passing default as the second argument supplies no explicit authentication identity.
        var status = PInvoke.FwpmEngineOpen0(
            RpcCAuthnWinnt,
            default,
            session,
            out var engineHandle);

        if (status != 0)
        {
            // Releases the out handle before throwing, so a failed open never leaves an unowned
            // handle behind.
            engineHandle.Dispose();
            throw new WfpNativeException(nameof(PInvoke.FwpmEngineOpen0), status);
        }

        return new WfpEngineSession(engineHandle);
    }

    internal void BeginTransaction()
    {
        // Flags of 0 request a read-write transaction. Unlike commit and abort, a failed begin
        // always throws.
        var status = OperatingSystem.IsWindows() ? PInvoke.FwpmTransactionBegin0(_handle, 0) : StandInWfpEngine.Begin(_handle);

        ThrowIfFailed(status, nameof(PInvoke.FwpmTransactionBegin0));
    }

    internal void CommitTransaction(bool throwOnFailure)
    {
        var status = OperatingSystem.IsWindows() ? PInvoke.FwpmTransactionCommit0(_handle) : StandInWfpEngine.Commit(_handle);

        // With throwOnFailure false, a nonzero status is discarded and the method returns
        // normally.
        CompleteTransaction(status, nameof(PInvoke.FwpmTransactionCommit0), throwOnFailure);
    }

    internal void AbortTransaction(bool throwOnFailure)
    {
        var status = OperatingSystem.IsWindows() ? PInvoke.FwpmTransactionAbort0(_handle) : StandInWfpEngine.Abort(_handle);

        CompleteTransaction(status, nameof(PInvoke.FwpmTransactionAbort0), throwOnFailure);
    }

    /// <summary>
    /// Idempotent; NativeHandle is unusable after this.
    /// </summary>
    /// <summary>
    /// Closes an engine handle (for FwpmEngineClose0SafeHandle).
    /// </summary>
    internal static unsafe bool Close(IntPtr handle) => OperatingSystem.IsWindows()
        ? PInvoke.FwpmEngineClose0(new FWPM_ENGINE_HANDLE(handle)) == 0
        : StandInWfpEngine.Close(handle);

    /// <summary>
    /// Sets the flag before disposing the handle, so a repeated call does nothing even if the first
    /// call threw.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _disposed = true;
        _handle.Dispose();
    }

    private static void CompleteTransaction(uint status, string method, bool throwOnFailure)
    {
        if (throwOnFailure && status != 0)
        {
            throw new WfpNativeException(method, status);
        }
    }

    private static void ThrowIfFailed(uint status, string method)
    {
        if (status != 0)
        {
            throw new WfpNativeException(method, status);
        }
    }
}

internal sealed class WfpNativeException : Firewall.WFP.WFPException
{
    internal WfpNativeException(string method, uint status)
        : base(method, status)
    {
    }
}
