using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.JalnoTec.Audit;
using BrareVan.LorbeRel.JalnoTec.Certificates;
using BrareVan.LorbeRel.JalnoTec.Configuration;
using BrareVan.LorbeRel.JalnoTec.Extensions;
using uniffi.jalnotec;

using JalnoTecNativeException = uniffi.jalnotec.JalnoTecException;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

/// <summary>
/// Implementation of <see cref="IJalnoTecConnector"/> backed by <c>libjalnotec</c>.
/// </summary>
/// <remarks>
/// <para>
/// One <c>ConnectAsync</c> call is one whole encrypted-DNS attempt: resolve, optional ECH
/// config fetch, connect, verified stream - bounded by a single
/// <see cref="EncryptedDnsConfig.ConnectBudget"/>. ECH handling is a small, bounded
/// ladder (at most three connect attempts): the server may answer with new
/// <c>retry_configs</c>, which are used on the next attempt, and an ECH-attributable failure
/// (a bad ECHConfig or a failed handshake) is retried without ECH.
/// </para>
/// </remarks>
internal sealed partial class JalnoTecConnector : IJalnoTecConnector
{
    /// <summary>Upper bound on connect attempts within one call: initial attempt plus at most two ECH retries.</summary>
    private const int MaxConnectAttempts = 3;

    /// <summary>Set once the accept-all default peer-certificate validator has warned; process-wide, so no repeats.</summary>
    private static int _defaultValidatorWarningLogged;

    private readonly IJalnoTecRuntime _runtime;
    private readonly IJalnoTecApi _api;
    private readonly IJalnoTecGate _gate;
    private readonly IPeerCertificateValidator _peerCertificateValidator;
    private readonly IEncryptedDnsResolver _resolver;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly ILogger<JalnoTecConnector> _logger;

    public JalnoTecConnector(
        IJalnoTecRuntime runtime,
        IJalnoTecApi api,
        IJalnoTecGate gate,
        IPeerCertificateValidator peerCertificateValidator,
        IEncryptedDnsResolver resolver,
        IEncryptedDnsReporter reporter,
        IOptionsMonitor<EncryptedDnsConfig> config,
        ILogger<JalnoTecConnector> logger)
    {
        _runtime = runtime;
        _api = api;
        _gate = gate;
        _peerCertificateValidator = peerCertificateValidator;
        _resolver = resolver;
        _reporter = reporter;
        _config = config;
        _logger = logger;
    }

    public async Task<Stream> ConnectAsync(
        string hostName,
        string domain,
        int port,
        IPAddress? ipAddress,
        CancellationToken ct)
    {
        try
        {
            return await ConnectCore(hostName, domain, (ushort)port, ipAddress, ct)
                .ConfigureAwait(false);
        }
        catch (PanicException exception)
        {
            // A native panic is a defect, not a transport failure: record it with the gate.
            LogNativeFailure(hostName, exception);
            _gate.RecordPanic();
            throw new JalnoTecSocketException(SocketError.ConnectionAborted);
        }
        catch (JalnoTecNativeException exception)
        {
            LogNativeFailure(hostName, exception);
            // Typed native errors map to a specific socket error. The branch below gives a fixed
            // ConnectionAborted for anything else.
            throw exception.ToSocketException();
        }
        catch (Exception exception) when (exception is UniffiException or ObjectDisposedException)
        {
            // Any other generated FFI error, or a disposed native object.
            LogNativeFailure(hostName, exception);
            throw new JalnoTecSocketException(SocketError.ConnectionAborted);
        }
    }

    #region Panic accounting

    /// <summary>
    /// Only panics count toward the gate. Other exceptions are ignored here.
    /// </summary>
    private void RecordPanic(Exception exception)
    {
        if (exception is PanicException)
        {
            _gate.RecordPanic();
        }
    }

    #endregion

    #region Connect attempt

    private async Task<Stream> ConnectCore(
        string hostName,
        string domain,
        ushort port,
        IPAddress? ipAddress,
        CancellationToken ct)
    {
        EncryptedDnsConfig config = _config.CurrentValue;

        // If the native runtime cannot be initialized, the call fails fast with SystemNotReady
        // before any budget starts or network work happens.
        if (!_runtime.TryEnsureInitialized())
        {
            throw new JalnoTecSocketException(SocketError.SystemNotReady);
        }

        Stopwatch attemptClock = Stopwatch.StartNew();
        using CancellationTokenSource budget = CancellationTokenSource.CreateLinkedTokenSource(ct);
        // ToPositive guards the CancelAfter call, which rejects negative delays other than the
        // infinite value.
        budget.CancelAfter(NativeConversions.ToPositive(config.ConnectBudget));

        try
        {
            // A caller-supplied address skips resolution entirely. With no address, only the first
            // resolved address is tried.
            IPAddress target = ipAddress ?? await ResolveFirstIp(hostName, budget.Token).ConfigureAwait(false);

            // ECH configs are only fetched when the feature is enabled.
            JalnoTecEchConfig? echConfig = null;
            EncryptedDnsEchOutcome outcome = EncryptedDnsEchOutcome.NotRequested;
            if (config.UseEch)
            {
                echConfig = await TryResolveEchConfigs(hostName, budget.Token).ConfigureAwait(false);
                // A failed ECH fetch is not fatal: the connect continues without ECH and reports
                // FallbackWithoutEch.
                outcome = echConfig == null
                    ? EncryptedDnsEchOutcome.FallbackWithoutEch
                    : EncryptedDnsEchOutcome.Used;
            }

            (IJalnoTecConnection connection, outcome) = await ConnectWithEchLadder(
                target, port, hostName, echConfig, outcome, config, budget.Token).ConfigureAwait(false);

            return await CreateVerifiedStream(connection, hostName, domain, outcome, config, budget.Token)
                .ConfigureAwait(false);
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
            // The attempt's own budget expired, not the caller: surface a timeout so the
            // caller may retry rather than see a cancellation.
            LogAttemptBudgetExpired(hostName, attemptClock.Elapsed);
            throw new JalnoTecSocketException(SocketError.TimedOut);
        }
    }

    /// <summary>
    /// Wraps an established connection in a <see cref="JalnoTecStream"/>, or disposes it and
    /// throws if its certificate chain is empty or fails the peer
    /// validator. Returning the stream transfers ownership to the caller.
    /// </summary>
    private async Task<Stream> CreateVerifiedStream(
        IJalnoTecConnection established,
        string hostName,
        string domain,
        EncryptedDnsEchOutcome echOutcome,
        EncryptedDnsConfig config,
        CancellationToken ct)
    {
        // Ownership flag. It is set true only right before the stream is returned, so every throw
        // or early exit above it ends in Dispose below.
        bool accepted = false;
        try
        {
            // Native calls run off the calling async context.
            JalnoTecSessionDetails sessionInfo = await FfiOffload.RunAsync(
                established.GetSessionInfo, _logger, ct).ConfigureAwait(false);
            // A connect that returned without an established TLS session cannot be used.
            if (sessionInfo.CipherSuite == null)
            {
                _reporter.ReportHandshakeResult(hostName, false, sessionInfo.TlsVersion, null, sessionInfo.AlpnProtocol);
                LogSessionNotEstablished(hostName);
                throw new JalnoTecSocketException(SocketError.ConnectionReset);
            }
            string cipherSuite = sessionInfo.CipherSuite;

            // Timeouts are applied before certificate validation. They matter only if the stream
            // is returned.
            await FfiOffload.RunAsync<bool>(() =>
            {
                established.SetReadTimeout(NativeConversions.ToPositive(config.ReadTimeout));
                established.SetWriteTimeout(NativeConversions.ToPositive(config.WriteTimeout));
                return true;
            }, _logger, ct).ConfigureAwait(false);

            // This check runs before the validator, so the validator never sees an empty chain.
            if (sessionInfo.PeerCertificatesDer.Count == 0)
            {
                // An empty chain cannot be validated.
                _reporter.ReportHandshakeResult(hostName, false, sessionInfo.TlsVersion, cipherSuite, sessionInfo.AlpnProtocol);
                LogEmptyPeerCertificateChain(hostName);
                throw new JalnoTecSocketException(SocketError.ConnectionReset);
            }

            // This is called on every connect, but the Interlocked flag makes the warning fire
            // once per process.
            WarnIfPeerCertificateValidatorNotConfigured();
            if (!IsPeerCertificateValid(hostName, domain, sessionInfo.PeerCertificatesDer))
            {
                // The handshake completed natively with a session that must never be used:
                // close it before discarding the connection.
                await ShutdownQuietly(established, ct).ConfigureAwait(false);
                _reporter.ReportHandshakeResult(hostName, false, sessionInfo.TlsVersion, cipherSuite, sessionInfo.AlpnProtocol);
                LogPeerCertificateRejected(hostName);
                throw new AuthenticationException(
                    "Peer certificate validation rejected the connection to " + hostName);
            }

            // The ECH outcome is reported only on success. Failure paths report just the handshake
            // result.
            _reporter.ReportEchOutcome(hostName, echOutcome);
            _reporter.ReportHandshakeResult(
                hostName, true, sessionInfo.TlsVersion, cipherSuite, sessionInfo.AlpnProtocol);
            LogConnected(hostName, sessionInfo.TlsVersion, cipherSuite, sessionInfo.AlpnProtocol,
                echOutcome, sessionInfo.EchStatus);
            accepted = true;
            // JalnoTecStream takes over the connection and the gate, and disposing it becomes the
            // caller's job.
            return new JalnoTecStream(established, _gate);
        }
        finally
        {
            // Reaching here with the connection not yet transferred means a pre-stream
            // failure: release the native resources instead of leaking them.
            if (!accepted)
            {
                established.Dispose();
            }
        }
    }

    /// <summary>
    /// Logs once, process-wide, that encrypted-DNS connections currently run with the
    /// accept-all default validator, so no certificate pinning applies.
    /// </summary>
    private void WarnIfPeerCertificateValidatorNotConfigured()
    {
        // The type test matches only the accept-all default. Any other registered validator never
        // triggers the warning.
        if (_peerCertificateValidator is AcceptAllPeerCertificateValidator
            && Interlocked.Exchange(ref _defaultValidatorWarningLogged, 1) == 0)
        {
            LogNoPeerCertificateValidatorConfigured();
        }
    }

    /// <summary>
    /// A throwing validator is a misconfigured contract: fail closed and treat the
    /// connection as rejected.
    /// </summary>
    private bool IsPeerCertificateValid(
        string hostName,
        string domain,
        System.Collections.Generic.IReadOnlyList<byte[]> peerCertificatesDer)
    {
        try
        {
            return _peerCertificateValidator.IsValid(
                new PeerCertificateValidationData(hostName, domain, peerCertificatesDer));
        }
        catch (Exception exception)
        {
            LogPeerCertificateValidatorFailed(hostName, exception);
            // Any exception from the validator counts as a rejection, never as acceptance.
            return false;
        }
    }

    private async Task ShutdownQuietly(IJalnoTecConnection connection, CancellationToken ct)
    {
        try
        {
            await FfiOffload.RunAsync<bool>(() =>
            {
                connection.Shutdown();
                return true;
            }, _logger, ct).ConfigureAwait(false);
        }
        catch (Exception exception)
        {
            // Best effort: the attempt already failed, and the caller reports that, not the
            // failed close.
            RecordPanic(exception);
        }
    }

    #endregion

    #region Resolution and ECH

    private async Task<IPAddress> ResolveFirstIp(string hostName, CancellationToken ct)
    {
        IReadOnlyList<IPAddress> addresses = await _resolver.ResolveAsync(hostName, ct).ConfigureAwait(false);
        // An empty resolver result maps to HostNotFound instead of an index error.
        if (addresses.Count == 0)
        {
            throw new JalnoTecSocketException(SocketError.HostNotFound);
        }

        return addresses[0];
    }

    /// <summary>
    /// Fetches the ECH configurations for <paramref name="hostName"/>, or null when the
    /// native resolution fails.
    /// </summary>
    private async Task<JalnoTecEchConfig?> TryResolveEchConfigs(string hostName, CancellationToken ct)
    {
        try
        {
            return await FfiOffload.RunAsync(() => _api.ResolveEchConfigs(hostName), _logger, ct)
                .ConfigureAwait(false);
        }
        catch (JalnoTecNativeException exception)
        {
            LogEchResolveFailed(hostName, exception);
            return null;
        }
    }

    /// <summary>
    /// Connects with an optional ECH bootstrap: at most <see cref="MaxConnectAttempts"/>
    /// connect calls, absorbing one server retry-hint and one client-side fallback. A plain
    /// pass with no ECH signal takes exactly one attempt.
    /// </summary>
    private async Task<EchLadderResult> ConnectWithEchLadder(
        IPAddress ipAddress,
        ushort port,
        string hostName,
        JalnoTecEchConfig? echConfig,
        EncryptedDnsEchOutcome outcome,
        EncryptedDnsConfig config,
        CancellationToken ct)
    {
        // Worked ladder with ECH on: attempt 1 gets EchRetryRequired and switches to the retry
        // configs. Attempt 2 fails with HandshakeFailed and drops ECH. Attempt 3 runs without ECH
        // and either returns or throws. Three attempts is the most this path can take.
        for (int attempt = 1; attempt <= MaxConnectAttempts; attempt++)
        {
            try
            {
                return new EchLadderResult(
                    await ConnectOnce(ipAddress, port, hostName, echConfig, config, ct).ConfigureAwait(false),
                    outcome);
            }
            catch (JalnoTecNativeException.EchRetryRequired exception) when (echConfig != null && attempt == 1)
            {
                LogEchRetry(hostName);
                // The server's retry configs replace the fetched ones for the next attempt. The
                // outcome records this so the reporter sees RetryConfigsUsed rather than Used.
                echConfig = new JalnoTecEchConfig(exception.retryConfigs.data.ToArray());
                outcome = EncryptedDnsEchOutcome.RetryConfigsUsed;
            }
            catch (JalnoTecNativeException exception) when (
                echConfig != null && IsEchShapedFailure(exception))
            {
                // Only an ECH-attributable failure (see IsEchShapedFailure) retries without
                // ECH - any other failure is propagated as-is.
                LogEchFallback(hostName, exception);
                echConfig = null;
                outcome = EncryptedDnsEchOutcome.FallbackWithoutEch;
            }
        }

        // Unreachable under the loop above (the final attempt either returns or throws),
        // but the compiler cannot know that: fail loudly rather than return nothing.
        throw new JalnoTecSocketException(SocketError.ConnectionAborted);
    }

    /// <summary>
    /// One cancellation-bridged native connect attempt.
    /// </summary>
    private Task<IJalnoTecConnection> ConnectOnce(
        IPAddress ipAddress,
        ushort port,
        string hostName,
        JalnoTecEchConfig? echConfig,
        EncryptedDnsConfig config,
        CancellationToken ct)
    {
        ulong timeout = NativeConversions.ToNativeMilliseconds(config.ConnectTimeout);
        // The budget token is passed to the offload, so cancellation can come from the budget or
        // the caller. The native connect also gets its own ConnectTimeout in milliseconds, which
        // bounds one attempt inside the overall budget.
        return FfiOffload.RunAsync(
            () => _api.Connect(ipAddress, port, hostName, echConfig, timeout), _logger, ct);
    }

    /// <summary>
    /// Whether a failure might plausibly be ECH-attributable and so worth the one
    /// retry-without-ECH fallback: a bad or unusable ECHConfig
    /// (<see cref="JalnoTecNativeException.EchConfigException"/>) or a failed handshake.
    /// Anything else is a genuine path failure and must propagate as-is.
    /// </summary>
    private static bool IsEchShapedFailure(JalnoTecNativeException exception)
    {
        // EchRetryRequired is deliberately not matched here. It is handled only by the
        // first-attempt clause in the ladder.
        return exception is JalnoTecNativeException.EchConfigException || exception is JalnoTecNativeException.HandshakeFailed;
    }

    #endregion

    #region Logging

    [LoggerMessage(LogLevel.Warning, "Encrypted DNS attempt for {HostName} ran out of its budget after {Elapsed}")]
    private partial void LogAttemptBudgetExpired(string hostName, TimeSpan elapsed);

    [LoggerMessage(LogLevel.Warning, "Encrypted DNS connect to {HostName} failed in the native library")]
    private partial void LogNativeFailure(string hostName, Exception exception);

    [LoggerMessage(LogLevel.Warning, "Encrypted DNS connect to {HostName} presented an empty peer certificate chain")]
    private partial void LogEmptyPeerCertificateChain(string hostName);

    [LoggerMessage(LogLevel.Warning, "Encrypted DNS is carrying traffic with the default accept-all peer certificate validator: certificate pinning is NOT applied on this path. Register one via AddPeerCertificateValidator<T>().")]
    private partial void LogNoPeerCertificateValidatorConfigured();

    [LoggerMessage(LogLevel.Error, "Peer certificate validator threw for {HostName}; treating the connection as rejected")]
    private partial void LogPeerCertificateValidatorFailed(string hostName, Exception exception);

    [LoggerMessage(LogLevel.Warning, "Encrypted DNS connect to {HostName} succeeded but no TLS session was established")]
    private partial void LogSessionNotEstablished(string hostName);

    [LoggerMessage(LogLevel.Warning, "Peer certificate validation rejected the connection to {HostName}")]
    private partial void LogPeerCertificateRejected(string hostName);

    [LoggerMessage(LogLevel.Debug, "ECH config resolution for {HostName} failed, connecting without ECH")]
    private partial void LogEchResolveFailed(string hostName, Exception exception);

    [LoggerMessage(LogLevel.Debug, "Server requested an ECH retry for {HostName}, reconnecting with retry configs")]
    private partial void LogEchRetry(string hostName);

    [LoggerMessage(LogLevel.Debug, "ECH connect to {HostName} failed, retrying without ECH")]
    private partial void LogEchFallback(string hostName, Exception exception);

    [LoggerMessage(LogLevel.Information, "Encrypted DNS path connected to {HostName}: tls={TlsVersion} cipher={CipherSuite} alpn={AlpnProtocol} ech={EchOutcome} echStatus={EchStatus}")]
    private partial void LogConnected(
        string hostName,
        string? tlsVersion,
        string cipherSuite,
        string? alpnProtocol,
        EncryptedDnsEchOutcome echOutcome,
        string? echStatus);

    #endregion

    private readonly record struct EchLadderResult(IJalnoTecConnection Connection, EncryptedDnsEchOutcome Outcome);
}
