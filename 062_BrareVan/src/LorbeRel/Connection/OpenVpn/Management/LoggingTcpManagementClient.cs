/*
 * Wraps another management stream and forwards each call to it, adding log entries around the
 * calls. Connect and Disconnect log at information level, while writes and reads log at trace
 * level. When trace logging is enabled, each forwarded async call goes through MeasureCallTime,
 * which logs the elapsed time, or the error and elapsed time before rethrowing. Lines that are
 * read are also logged in that case. When trace logging is off, calls pass straight through with
 * no timing.
 */
using Microsoft.Extensions.Logging;

using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;

namespace BrareVan.LorbeRel.Connection.OpenVpn.Management;

public sealed class LoggingTcpManagementClient : IManagementStream
{
    /// <summary>
    /// Inner stream that receives every call. This class adds logging only and holds no connection
    /// state of its own.
    /// </summary>
    private readonly IManagementStream _decorated;
    private readonly ILogger<LoggingTcpManagementClient> _logger;

    public LoggingTcpManagementClient(
        IManagementStream managementStream,
        ILogger<LoggingTcpManagementClient> logger)
    {
        _decorated = managementStream;
        _logger = logger;
    }

    public async Task Connect(string host, int port)
    {
        _logger.LogInformation("Connecting to OpenVPN process management interface {host}:{port}", host, port);
        await Dispatch(
            async () =>
                {
                    await _decorated.Connect(host, port);
                });
    }

    public async Task WriteLine(string message)
    {
        _logger.LogTrace("Writing line from management interface");
        await Dispatch(
            async () =>
                {
                    await _decorated.WriteLine(message);
                });
    }

    public async Task<string?> ReadLine(CancellationToken cancellationToken)
    {
        _logger.LogTrace("Reading line from management interface");

        return await Dispatch(
            async () =>
            {
                return await _decorated.ReadLine(cancellationToken);
            });
    }

    public void Disconnect()
    {
        _logger.LogInformation("Disconnecting from OpenVPN process management interface");
        // Disconnect is synchronous and bypasses Dispatch, so it is never timed.
        _decorated.Disconnect();
    }

    private async Task Dispatch(Func<Task> action)
    {
        // Checking the level first means that, when tracing is off, no timestamps are taken and no
        // timing wrapper is created.
        if (_logger.IsEnabled(LogLevel.Trace))
        {
            await MeasureCallTime(action);
        }
        else
        {
            await action.Invoke();
        }
    }

    private async Task<string?> Dispatch(Func<Task<string?>> action)
    {
        if (_logger.IsEnabled(LogLevel.Trace))
        {
            // MeasureCallTime only accepts a task without a result, so the lambda captures the
            // read value in this local for it to be returned afterwards.
            string? result = null;
            await MeasureCallTime(
                async () =>
                {
                    result = await action.Invoke();
                });
            _logger.LogTrace(result);
            return result;
        }

        return await action.Invoke();
    }

    private async Task MeasureCallTime(Func<Task> action)
    {
        // Elapsed time is the wall-clock difference between two DateTime.Now readings, logged as a
        // TimeSpan.
        DateTime currentTime = DateTime.Now;

        try
        {
            await action.Invoke();
            _logger.LogTrace("Elapsed time: {elapsedTime}", DateTime.Now - currentTime);
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex)
        {
            _logger.LogTrace("Error {ex}. Elapsed time: {elapsedTime}.", ex, DateTime.Now - currentTime);
            throw;
        }
    }
}
