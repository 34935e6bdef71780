/*
 * Wraps another management stream and logs around it. Connect and Disconnect are always logged at
 * Information level. Connect, WriteLine and ReadLine all go through Dispatch. Dispatch passes the
 * call straight through when Trace is off. When Trace is on, it times the call, logs the elapsed
 * time or the failure, and logs each line that was read.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Connection.Providers.OpenVpn.Interfaces;
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Implementation.ManagementStream;

/// <summary>
/// Decorator of a <see cref="IManagementStream"/> implementation to trace method calls.
/// </summary>
/// <remarks>
/// Constructor of an instance of <see cref="LoggingTcpManagementClient"/>.
/// </remarks>
/// <param name="managementStream">A <see cref="IManagementStream"/> instance, which will be used by <see cref="LoggingTcpManagementClient"/>.</param>
/// <param name="logger">A <see cref="ILogger"/> instance for logging and for detecting whether tracing is enabled.</param>
internal sealed class LoggingTcpManagementClient(IManagementStream managementStream, ILogger<LoggingTcpManagementClient> logger) : IManagementStream
{
    private readonly ILogger<LoggingTcpManagementClient> _logger = logger;
    private readonly IManagementStream _managementStream = managementStream;

    public async Task Connect(IPEndPoint managementEndpoint)
    {
        _logger.LogInformation("Connecting to OpenVPN process management interface {endpoint}", managementEndpoint);
        await Dispatch(() => _managementStream.Connect(managementEndpoint)).ConfigureAwait(false);
    }

    public async Task WriteLine(string message)
    {
        _logger.LogTrace("Writing line from management interface");
        await Dispatch(() => _managementStream.WriteLine(message)).ConfigureAwait(false);
    }

    public async Task<string> ReadLine(CancellationToken cancellationToken)
    {
        _logger.LogTrace("Reading line from management interface");
        return await Dispatch(() => _managementStream.ReadLine(cancellationToken)).ConfigureAwait(false);
    }

    public void Disconnect()
    {
        _logger.LogInformation("Disconnecting from OpenVPN process management interface");
        _managementStream.Disconnect();
    }

    /// <summary>
    /// When Trace is disabled, the call goes straight to the inner stream, so no timing or extra
    /// log entries happen.
    /// </summary>
    private async Task Dispatch(Func<Task> action)
    {
        if (!_logger.IsEnabled(LogLevel.Trace))
        {
            await action().ConfigureAwait(false);
            return;
        }

        await MeasureCallTime(action).ConfigureAwait(false);
    }

    /// <summary>
    /// Read variant of the same choice. On the Trace path the returned line is also logged
    /// verbatim, so every management message read appears in the trace log.
    /// </summary>
    private async Task<string> Dispatch(Func<Task<string>> action)
    {
        if (!_logger.IsEnabled(LogLevel.Trace))
        {
            return await action().ConfigureAwait(false);
        }

        var result = string.Empty;
        // The lambda assigns into the captured result, which makes the string read inside the
        // timed call available once MeasureCallTime returns.
        await MeasureCallTime(async () => result = await action().ConfigureAwait(false)).ConfigureAwait(false);
        _logger.LogTrace(result);

        return result;
    }

    /// <summary>
    /// Elapsed time is the wall-clock difference of DateTime.Now readings. It is logged after
    /// success, or together with the exception on failure, and the exception is then rethrown
    /// unchanged to the caller.
    /// </summary>
    private async Task MeasureCallTime(Func<Task> action)
    {
        var currentTime = DateTime.Now;
        try
        {
            await action().ConfigureAwait(false);
            _logger.LogTrace("Elapsed time: {elapsedTime}", DateTime.Now - currentTime);
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown without any log entry, so cancelled reads are not traced as
            // errors.
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogTrace("Error {ex}. Elapsed time: {elapsedTime}.", ex, DateTime.Now - currentTime);
            throw;
        }
    }
}
