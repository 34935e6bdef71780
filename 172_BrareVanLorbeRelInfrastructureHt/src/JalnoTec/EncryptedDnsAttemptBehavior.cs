namespace BrareVan.LorbeRel.Infrastructure.Http.JalnoTec;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Models.Commands;
using Models.Result;
using Pipeline;
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using global::BrareVan.LorbeRel.JalnoTec;
using global::BrareVan.LorbeRel.JalnoTec.Audit;
using global::BrareVan.LorbeRel.JalnoTec.Configuration;

/// <summary>
/// Records the downstream buffer's verdict on the current attempt: success or failure trains the circuit breaker,
/// and an encrypted attempt that failed with a transport error downgrades the remaining retries to the classic path.
/// </summary>
internal partial class EncryptedDnsAttemptBehavior : BaseHttpHandler
{
    private readonly IJalnoTecGate _gate;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly ILogger<EncryptedDnsAttemptBehavior> _logger;

    public EncryptedDnsAttemptBehavior(
        IJalnoTecGate gate,
        IEncryptedDnsReporter reporter,
        IOptionsMonitor<EncryptedDnsConfig> config,
        ILogger<EncryptedDnsAttemptBehavior> logger)
    {
        _gate = gate;
        _reporter = reporter;
        _config = config;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand command, CancellationToken ct)
    {
        // Classified before Next runs, because the handlers below change UseEncryptedDns and the
        // fallback flags.
        var attempt = EncryptedDnsAttempt.For(command);
        // The forced classic attempt sets the flag now. Any later plain retry is then classified
        // as neither path and records nothing.
        if (attempt.IsClassicFallback)
        {
            // Remembered across rotation hops, so the forced fallback reports at most once.
            command.State.Properties.EncryptedDnsFallbackAttempted = true;
        }

        await Next(command, in ct).ConfigureAwait(false);

        // Records the result from the error type left on the state after the rest of the pipeline
        // has run.
        RecordAttempt(command, in attempt);
    }

    private void RecordAttempt(HttpRequestCommand command, in EncryptedDnsAttempt attempt)
    {
        switch (command.State.ErrorType)
        {
            // NoError and NonSuccessResponse both count as the service having answered.
            case ErrorType.NoError:
            case ErrorType.NonSuccessResponse:
                // The service answered. A 4xx/5xx still counts as reachable, the same as on the classic path.
                RecordAttemptSuccess(command, in attempt);
                break;

            case ErrorType.Timeout:
                RecordAttemptFailure(command, in attempt, "timeout", true);
                break;

            // A connection error counts as a transport failure only for a SocketException or a
            // stream failure inside an HttpRequestException. Other connection errors record
            // nothing.
            case ErrorType.ConnectionError:
                if (command.State.Exception is SocketException)
                {
                    RecordAttemptFailure(command, in attempt, "connection_error", true);
                }
                else if (command.State.Exception is HttpRequestException
                      && command.State.Exception.InnerException is EncryptedDnsStreamException)
                {
                    RecordAttemptFailure(command, in attempt, "stream_error", true);
                }

                break;

            // Certificate and unknown errors are reported as non-transport failures, so they never
            // trip the breaker or force a fallback.
            case ErrorType.InvalidCertificate:
                RecordAttemptFailure(command, in attempt, "invalid_certificate", false);
                break;

            case ErrorType.UnknownError:
                RecordAttemptFailure(command, in attempt, "unknown_error", false);
                break;
        }
    }

    private void RecordAttemptSuccess(HttpRequestCommand command, in EncryptedDnsAttempt attempt)
    {
        // Only the encrypted attempt trains the breaker. Classic attempts feed the fallback report
        // instead.
        if (attempt.UsedEncryptedDns)
        {
            _gate.RecordSuccess();
        }
        else if (attempt.IsClassicFallback)
        {
            _reporter.ReportFallbackResult(command.PreparedRequest.BaseUri.HostName, true);
        }
    }

    private void RecordAttemptFailure(HttpRequestCommand command, in EncryptedDnsAttempt attempt, string trigger, bool isTransportFailure)
    {
        var hostName = command.PreparedRequest.BaseUri.HostName;

        if (attempt.UsedEncryptedDns)
        {
            // Only a transport failure says the encrypted path is unreachable. The server rejecting the
            // request means it is reachable and judged the request — retrying that on the plain endpoint
            // would be downgrading for nothing.
            if (!isTransportFailure)
            {
                return;
            }

            // The breaker counts the failure even when the fallback is disabled.
            _gate.RecordTransportFailure();

            if (_config.CurrentValue.FallbackToClassic)
            {
                // Clearing UseEncryptedDns and setting EncryptedDnsFellBack makes the next attempt
                // the one classic fallback attempt, as EncryptedDnsAttempt.For classifies it.
                command.State.Properties.UseEncryptedDns = false;
                command.State.Properties.EncryptedDnsFellBack = true;
                _reporter.ReportFallback(hostName, trigger);
                LogEncryptedDnsFallback(hostName, trigger);
            }
        }
        else if (attempt.IsClassicFallback)
        {
            _reporter.ReportFallbackResult(hostName, false);
        }
    }

    [LoggerMessage(Level = LogLevel.Warning, Message = "Encrypted DNS attempt for {HostName} failed ({Trigger}), falling back to the classic path")]
    private partial void LogEncryptedDnsFallback(string hostName, string trigger);
}

/// <summary>
/// An attempt in terms of which path served it, so the breaker and the fallback reports only ever see the
/// encrypted first attempt and the forced classic one — never the in-between plain retries.
/// </summary>
internal readonly record struct EncryptedDnsAttempt(bool UsedEncryptedDns, bool IsClassicFallback)
{
    /// <summary>
    /// IsClassicFallback is true only when the path is plain, a fallback happened, and no fallback
    /// attempt has run yet. So it holds for at most one attempt per request.
    /// </summary>
    public static EncryptedDnsAttempt For(HttpRequestCommand request)
    {
        var properties = request.State.Properties;
        return new EncryptedDnsAttempt(
            properties.UseEncryptedDns,
            !properties.UseEncryptedDns && properties.EncryptedDnsFellBack && !properties.EncryptedDnsFallbackAttempted);
    }
}
