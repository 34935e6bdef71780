/*
 * Obtains a raw driver handle from the NDivert wrapper, trying up to three times, and wraps it in
 * a DriverSafeHandle whose release callback comes back into this class. Each failed attempt
 * releases any non-zero pointer it got back before the next try. Only the last attempt's result is
 * passed to ThrowIfError before the pointer is wrapped.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Drivers.NDivert.Exceptions;

namespace BrareVan.Liberation.NDivert.DriverManagement;
internal class DriverAcquirer(INDivertWrapper nDivertWrapper, ILogger<DriverAcquirer> logger) : IDriverAcquirer
{
    private const int MaxAcquireAttempts = 3;

    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly ILogger<DriverAcquirer> _logger = logger;

    public DriverSafeHandle ResilientlyAcquireDriverHandle()
    {
        TryAcquireWithRetries(1, out nint driverHandlePtr).ThrowIfError();
        return new DriverSafeHandle(driverHandlePtr, ReleaseDriver);
    }

    /// <summary>
    /// The retries are recursive and attempt starts at 1, so with MaxAcquireAttempts of 3 the
    /// wrapper is called at most three times. The third failure's result is returned to the caller.
    /// </summary>
    private int TryAcquireWithRetries(int attempt, out nint driverHandlePtr)
    {
        int result = _nDivertWrapper.TryGetNDivertDriverHandle(out driverHandlePtr);
        if (result.IsSuccess())
        {
            return result;
        }

        ReleaseDriver(ref driverHandlePtr);
        if (attempt >= MaxAcquireAttempts)
        {
            return result;
        }

        return TryAcquireWithRetries(attempt + 1, out driverHandlePtr);
    }

    private void ReleaseDriver(ref nint driverHandle)
    {
        // A zero pointer means nothing was acquired, so there is nothing to release.
        if (driverHandle == IntPtr.Zero)
        {
            return;
        }

        // Errors that come from a system shutdown are swallowed. Any other error that is not an
        // NDivertException is wrapped in one, so callers only ever see NDivertException.
        try
        {
            _nDivertWrapper.ReleaseDriverHandle(ref driverHandle);
            _logger.LogDebug("NDivert driver released successfully.");
        }
        catch (Exception ex) when (ex.IsSystemShutdownInProgressException())
        {
        }
        catch (Exception ex) when (ex is not NDivertException)
        {
            throw new NDivertException("Unhandled driver exception on ReleaseDriver action", ex);
        }
    }

    private void ReleaseDriver(DriverSafeHandle driverHandle)
    {
        if (driverHandle.IsInvalid)
        {
            return;
        }

        nint handle = driverHandle.DangerousGetHandle();
        ReleaseDriver(ref handle);
    }
}
