/*
 * Brings the NDivert driver to a usable state and hands out a handle to it. AcquireDriver installs
 * the driver, or replaces it when it is not the current version. It then starts the service,
 * acquires a handle and checks that the running driver is current. A stale running driver, the
 * DriverMismatchErrorCode HResult, a service-controller rejection or a retryable error all lead to
 * AttemptReinstallDriver, which uninstalls and calls AcquireDriver again. The _reinstallRetryCount
 * field is shared across that recursion, so a chain of failures ends in OutdatedDriverException.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement.Abstractions;
using BrareVan.Drivers.NDivert.Exceptions;

namespace BrareVan.Liberation.NDivert.DriverManagement;
internal class DriverManager(
    INDivertInstaller nDivertInstaller,
    INDivertServiceManager nDivertServiceManager,
    IDriverVersionHandler driverVersionHandler,
    IDriverAcquirer driverAcquirer,
    ILogger<DriverManager> logger)
    : IDriverManager
{
    private const int MaxReinstallRetries = 3;
    private const int DriverMismatchErrorCode = 1306;

    private readonly INDivertInstaller _nDivertInstaller = nDivertInstaller;
    private readonly INDivertServiceManager _nDivertServiceManager = nDivertServiceManager;
    private readonly IDriverVersionHandler _driverVersionHandler = driverVersionHandler;
    private readonly IDriverAcquirer _driverAcquirer = driverAcquirer;
    private readonly ILogger<DriverManager> _logger = logger;

    /// <summary>
    /// Counts reinstalls in the current recursion chain; it is reset to 0 only when a nested
    /// AcquireDriver returns a handle.
    /// </summary>
    private int _reinstallRetryCount;

    public DriverSafeHandle AcquireDriver()
    {
        DriverSafeHandle? driverHandle = null;
        try
        {
            VerifyDriverInstalledAndRunning();
            driverHandle = _driverAcquirer.ResilientlyAcquireDriverHandle();
            bool isCurrentDriverRunning = _driverVersionHandler.IsCurrentDriverRunning(driverHandle);
            // The handle is moved out of driverHandle before returning, so the finally block does
            // not dispose the handle given to the caller. If IsCurrentDriverRunning throws, the
            // handle is still disposed there.
            DriverSafeHandle acquiredHandle = driverHandle;
            driverHandle = null;
            // This call sits inside the try, so exceptions from the reinstall path also pass
            // through the catch clauses below.
            return isCurrentDriverRunning ? acquiredHandle : AttemptReinstallDriver(acquiredHandle);
        }
        catch (Exception ex) when (ex.IsSystemShutdownInProgressException())
        {
            throw new SystemIsShuttingDownException("Unable to acquire driver because the system is shutting down.", ex);
        }
        catch (Exception ex) when (ex.IsServiceMarkedForDeletionException())
        {
            _logger.LogError("NDivert is marked for deletion, unable to continue.");
            throw new DriverMarkedForDeletionException(ex);
        }
        catch (NDivertException ex) when (ex.HResult == DriverMismatchErrorCode)
        {
            _logger.LogWarning("Driver mismatch detected, trying to reinstall driver");
            return AttemptReinstallDriver(ex);
        }
        catch (RejectedByServiceControllerException ex)
        {
            _logger.LogWarning("Error while acquiring driver, attempting to reinstall.");
            return AttemptReinstallDriver(ex);
        }
        catch (Exception ex) when (ex.IsRetryableError())
        {
            _logger.LogWarning("Error `{message}` while acquiring driver, attempting to reinstall.", ex.Message);
            return AttemptReinstallDriver(ex);
        }
        catch (Exception ex) when (ex is not NDivertException)
        {
            // NDivertException is excluded here, so one that no earlier clause matched propagates
            // unchanged.
            throw new DriverAcquisitionException("Unhandled driver exception on AcquireDriver action", ex);
        }
        finally
        {
            driverHandle?.Dispose();
        }
    }

    private void VerifyDriverInstalled()
    {
        if (!_nDivertInstaller.IsDriverInstalled())
        {
            _nDivertInstaller.Install();
            return;
        }

        if (!_driverVersionHandler.IsCurrentDriverInstalled())
        {
            _nDivertInstaller.Uninstall();
            _nDivertInstaller.Install();
        }
    }

    private void VerifyDriverInstalledAndRunning()
    {
        VerifyDriverInstalled();
        _nDivertServiceManager.StartService();
    }

    private DriverSafeHandle AttemptReinstallDriver(DriverSafeHandle driverHandle)
    {
        if (!driverHandle.IsInvalid)
        {
            driverHandle.Dispose();
        }

        return AttemptReinstallDriver(associatedException: null);
    }

    private DriverSafeHandle AttemptReinstallDriver(Exception? associatedException)
    {
        _reinstallRetryCount++;
        // Trace: the first reinstall makes the count 1 and the fourth makes it 4. That exceeds 3,
        // so the chain ends with OutdatedDriverException instead of another uninstall.
        if (_reinstallRetryCount > MaxReinstallRetries)
        {
            throw ThrowOutdatedDriverException(associatedException);
        }

        _logger.LogError("Attempting NDivert reinstall. Attempt #{Count} of {Retries}.", _reinstallRetryCount, MaxReinstallRetries);
        // The nested AcquireDriver runs VerifyDriverInstalled again, whose Install branch runs
        // once IsDriverInstalled reports false after this uninstall.
        _nDivertInstaller.Uninstall();
        DriverSafeHandle driverHandle = AcquireDriver();
        _reinstallRetryCount = 0;
        return driverHandle;
    }

    /// <summary>
    /// Always throws; the exception return type only lets callers write throw, so the compiler sees
    /// the path end.
    /// </summary>
    [DoesNotReturn]
    private OutdatedDriverException ThrowOutdatedDriverException(Exception? associatedException)
    {
        Version runningVersion = _driverVersionHandler.AcquireRunningDriverVersion();
        Version bundledVersion = _driverVersionHandler.AcquireBundledDriverVersion();
        string message = $"Driver version outdated, but driver healing backed off. Running version: {runningVersion}, bundled version: {bundledVersion}.";
        if (associatedException == null)
        {
            throw new OutdatedDriverException(message);
        }

        throw new OutdatedDriverException(message, associatedException);
    }
}
