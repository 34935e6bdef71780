/*
 * Runs a delegate against a driver handle and quietly swallows an NDivertException that reports a
 * system shutdown in progress. The void overload handles any other exception by running the error
 * delegate, logging, and rethrowing if asked. The generic overload lets other exceptions propagate
 * and returns default only on shutdown.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Drivers.NDivert.Exceptions;

namespace BrareVan.Liberation.NDivert.Actions;

internal static class DriverOperationWrapper
{
    public static void ProcessOnDriver(
        DriverSafeHandle driverHandle,
        Action<DriverSafeHandle> actionFlow,
        Action<DriverSafeHandle> errorFlow,
        ILogger? log,
        string logMessage,
        bool rethrow = false)
    {
        try
        {
            actionFlow.Invoke(driverHandle);
        }
        catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
        {
        }
        catch (Exception ex)
        {
            // The error delegate runs before logging, so if it throws, the log entry is skipped.
            // On shutdown neither runs.
            errorFlow.Invoke(driverHandle);
            log?.LogError(ex, logMessage);
            if (rethrow)
            {
                throw;
            }
        }
    }

    public static T? ProcessOnDriver<T>(DriverSafeHandle driverHandle, Func<DriverSafeHandle, T?> actionFlow)
    {
        try
        {
            return actionFlow.Invoke(driverHandle);
        }
        catch (NDivertException e) when (e.IsSystemShutdownInProgressException())
        {
        }

        return default;
    }
}
