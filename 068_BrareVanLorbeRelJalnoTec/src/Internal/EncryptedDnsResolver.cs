/*
 * Resolves a host name to IP addresses through the native library under a deadline of the
 * configured DoH timeout plus a 150 ms grace. The blocking native call goes through FfiOffload.
 * Every outcome, except caller cancellation and the not-initialized check, is reported to the
 * reporter with the elapsed time. Native errors, panics, disposal and deadline expiry are each
 * turned into a JalnoTecSocketException with a matching SocketError.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.JalnoTec.Audit;
using BrareVan.LorbeRel.JalnoTec.Configuration;
using BrareVan.LorbeRel.JalnoTec.Extensions;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

internal sealed partial class EncryptedDnsResolver : IEncryptedDnsResolver
{
    // Grace on top of the DoH timeout that keeps a stalled native call from hanging
    // the caller forever.
    private static readonly TimeSpan _nativeTimeoutGrace = TimeSpan.FromMilliseconds(150);

    private readonly IJalnoTecRuntime _runtime;
    private readonly IJalnoTecApi _api;
    private readonly IJalnoTecGate _gate;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly ILogger<EncryptedDnsResolver> _logger;

    public EncryptedDnsResolver(
        IJalnoTecRuntime runtime,
        IJalnoTecApi api,
        IJalnoTecGate gate,
        IEncryptedDnsReporter reporter,
        IOptionsMonitor<EncryptedDnsConfig> config,
        ILogger<EncryptedDnsResolver> logger)
    {
        _runtime = runtime;
        _api = api;
        _gate = gate;
        _reporter = reporter;
        _config = config;
        _logger = logger;
    }

    public async Task<IReadOnlyList<IPAddress>> ResolveAsync(string hostName, CancellationToken ct)
    {
        // This fails before timing starts, so no DoH result is reported when the runtime cannot
        // initialize.
        if (!_runtime.TryEnsureInitialized())
        {
            throw new JalnoTecSocketException(SocketError.SystemNotReady);
        }

        // The snapshot is read once, so a config change during the call does not alter this call's
        // deadline.
        var config = _config.CurrentValue;
        var stopwatch = System.Diagnostics.Stopwatch.StartNew();

        try
        {
            using var deadline = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // The deadline is linked to ct, so either one ends the wait. A DohTimeout of 2 s gives
            // 2.15 s, and a zero or negative timeout is clamped to 1 ms, giving 151 ms.
            deadline.CancelAfter(config.DohTimeout.ToPositive() + _nativeTimeoutGrace);

            var addresses = await FfiOffload
                .RunAsync(() => _api.ResolveIps(hostName), _logger, deadline.Token)
                .ConfigureAwait(false);

            // An empty address list is reported as a failure but is still returned to the caller.
            _reporter.ReportDohResult(hostName, addresses.Count > 0, stopwatch.Elapsed);

            return addresses;
        }
        catch (uniffi.jalnotec.JalnoTecException ex)
        {
            _reporter.ReportDohResult(hostName, false, stopwatch.Elapsed);
            LogNativeFailure(hostName, ex);
            throw ex.ToSocketException();
        }
        catch (uniffi.jalnotec.PanicException ex)
        {
            _reporter.ReportDohResult(hostName, false, stopwatch.Elapsed);
            LogNativeFailure(hostName, ex);
            // A panic is also recorded on the gate, on top of the abort mapping the other native
            // failures get.
            _gate.RecordPanic();
            throw new JalnoTecSocketException(SocketError.ConnectionAborted);
        }
        catch (Exception ex) when (
            ex is uniffi.jalnotec.UniffiException or ObjectDisposedException)
        {
            _reporter.ReportDohResult(hostName, false, stopwatch.Elapsed);
            LogNativeFailure(hostName, ex);
            throw new JalnoTecSocketException(SocketError.ConnectionAborted);
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // The filter separates deadline expiry from caller cancellation. When ct itself was
            // cancelled, the OperationCanceledException passes through unchanged and nothing is
            // reported.
            _reporter.ReportDohResult(hostName, false, stopwatch.Elapsed);
            LogDohTimeoutExpired(hostName, stopwatch.Elapsed);
            throw new JalnoTecSocketException(SocketError.TimedOut);
        }
    }

    [LoggerMessage(
        Level = LogLevel.Warning,
        Message = "Encrypted DNS resolve of {HostName} failed in the native library")]
    private partial void LogNativeFailure(string hostName, Exception exception);

    [LoggerMessage(
        Level = LogLevel.Warning,
        Message = "Encrypted DNS resolve of {HostName} ran out of its DoH timeout after {Elapsed}")]
    private partial void LogDohTimeoutExpired(string hostName, TimeSpan elapsed);
}
