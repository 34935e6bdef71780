namespace BrareVan.LorbeRel.Infrastructure.Http.JalnoTec;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Models.Commands;
using Models.Request.State;
using Models.Result;
using Pipeline;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using global::BrareVan.LorbeRel.JalnoTec;
using global::BrareVan.LorbeRel.JalnoTec.Audit;
using global::BrareVan.LorbeRel.JalnoTec.Configuration;

/// <summary>
/// Resolves the hostname over DoH before an encrypted attempt, so the handler can place the TCP connection on
/// the result instead of letting it resolve through the system resolver.
/// </summary>
internal partial class EncryptedDnsResolveBehavior : BaseHttpHandler
{
    private readonly IEncryptedDnsResolver _resolver;
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly IJalnoTecGate _gate;
    private readonly ILogger<EncryptedDnsResolveBehavior> _logger;

    public EncryptedDnsResolveBehavior(
        IEncryptedDnsResolver resolver,
        IOptionsMonitor<EncryptedDnsConfig> config,
        IEncryptedDnsReporter reporter,
        IJalnoTecGate gate,
        ILogger<EncryptedDnsResolveBehavior> logger)
    {
        _resolver = resolver;
        _config = config;
        _reporter = reporter;
        _gate = gate;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand command, CancellationToken ct)
    {
        // Plain attempts pass straight through, with no resolve, timing or breaker update.
        if (!command.State.Properties.UseEncryptedDns)
        {
            // The flag was decided earlier in the pipeline — this attempt is plain already, so there is
            // nothing to resolve.
            await Next(command, in ct).ConfigureAwait(false);
            return;
        }

        var hostName = command.PreparedRequest.BaseUri.HostName;

        IReadOnlyList<IPAddress> addresses;
        Exception? failure = null;

        var stopwatch = Stopwatch.StartNew();
        try
        {
            addresses = await _resolver.ResolveAsync(hostName, ct).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            addresses = Array.Empty<IPAddress>();
            failure = ex;
        }
        stopwatch.Stop();

        if (addresses.Count > 0)
        {
            // Only the first address is used for the connection, even when the resolver returns
            // several.
            command.State.Properties.EncryptedDnsResolvedIp = addresses[0];
            command.State.Properties.DnsResolveData = new DnsResolveData(stopwatch.Elapsed, true);

            LogResolved(hostName, addresses.Count, stopwatch.Elapsed);
            await Next(command, in ct).ConfigureAwait(false);
            return;
        }

        // An empty result without an exception doesn't train the breaker, but it still fails
        // closed or falls back.
        // When failing closed, the attempt behaviour counts a SocketException itself.
        if (failure != null && (_config.CurrentValue.FallbackToClassic || failure is not SocketException))
        {
            _gate.RecordTransportFailure();
        }

        if (!_config.CurrentValue.FallbackToClassic)
        {
            // Failing closed: no address for the attempt, so stop here with a connection error.
            command.State.Properties.DnsResolveData = new DnsResolveData(stopwatch.Elapsed, false);
            LogFailingClosed(hostName);
            // With no resolver exception, a HostNotFound SocketException stands in. The attempt
            // behaviour then sees a SocketException and counts a transport failure.
            command.SetError(ErrorType.ConnectionError, failure ?? new SocketException((int)SocketError.HostNotFound));
            return;
        }

        // Same flags the attempt behaviour sets after a transport failure. Those handlers run
        // after this one, so the current attempt already goes plain.
        command.State.Properties.UseEncryptedDns = false;
        command.State.Properties.EncryptedDnsFellBack = true;
        // Marks that this plain attempt is the classic fallback attempt.
        command.State.Properties.EncryptedDnsFallbackStarted = true;
        _reporter.ReportFallback(hostName, "doh_resolve_failed");
        LogFallingBack(hostName);

        await Next(command, in ct).ConfigureAwait(false);
    }

    [LoggerMessage(Level = LogLevel.Debug, Message = "Encrypted DNS resolved {HostName} to {Count} address(es) in {Elapsed}")]
    private partial void LogResolved(string hostName, int count, TimeSpan elapsed);

    [LoggerMessage(Level = LogLevel.Warning, Message = "Encrypted DNS could not resolve {HostName} and the classic fallback is disabled")]
    private partial void LogFailingClosed(string hostName);

    [LoggerMessage(Level = LogLevel.Warning, Message = "Encrypted DNS could not resolve {HostName}, falling back to the classic path")]
    private partial void LogFallingBack(string hostName);
}
