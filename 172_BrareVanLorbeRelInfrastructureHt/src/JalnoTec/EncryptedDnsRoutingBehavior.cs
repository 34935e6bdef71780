/*
 * Decides for each request command whether it takes the encrypted DNS path, records that flag in
 * the command's state properties, and runs the rest of the pipeline. If the encrypted attempt
 * fails and the state marks a pending fallback, it sets a fallback-started flag and sends the same
 * command through Next a second time. The decision walks a fixed chain of checks: config, prior
 * fallback, DoH URL, host list, client name, gate and system proxy. Any error while deciding is
 * logged and yields the classic path.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline;
using BrareVan.LorbeRel.JalnoTec;
using BrareVan.LorbeRel.JalnoTec.Audit;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Linq;
using BrareVan.LorbeRel.JalnoTec.Configuration;

namespace BrareVan.LorbeRel.Infrastructure.Http.JalnoTec;

/// <summary>
/// Tries the request over DNS over HTTPS first and, when that path fails, repeats it once
/// with classic DNS on the same command.
/// Note that this behavior exists on the http-client side,
///  meaning it will only be applied to core's communication.
/// </summary>
internal partial class EncryptedDnsRoutingBehavior : BaseHttpHandler
{
    private readonly IOptionsMonitor<EncryptedDnsConfig> _config;
    private readonly IJalnoTecGate _gate;
    private readonly ISystemProxyDetector _proxyDetector;
    private readonly IEncryptedDnsReporter _reporter;
    private readonly ILogger<EncryptedDnsRoutingBehavior> _logger;

    public EncryptedDnsRoutingBehavior(
        IOptionsMonitor<EncryptedDnsConfig> config,
        IJalnoTecGate gate,
        ISystemProxyDetector proxyDetector,
        IEncryptedDnsReporter reporter,
        ILogger<EncryptedDnsRoutingBehavior> logger)
    {
        _config = config;
        _gate = gate;
        _proxyDetector = proxyDetector;
        _reporter = reporter;
        _logger = logger;
    }

    public override async Task Handle(HttpRequestCommand command, CancellationToken ct)
    {
        // The flag is computed before Next runs so downstream handlers can read it from the state.
        // A failed decision yields false rather than aborting the request.
        var useEncryptedDns = TryShouldUseEncryptedDns(command);
        command.State.Properties.UseEncryptedDns = useEncryptedDns;

        await Next(command, in ct).ConfigureAwait(false);

        // The host did not answer over the encrypted DNS path; the same command runs once more
        // with classic DNS.
        if (ct.IsCancellationRequested || ShouldRunClassicFallback(command, useEncryptedDns) == false)
        {
            // Cancellation, a successful first run, a classic first run, or no pending fallback
            // marker all end here after one pass.
            return;
        }

        LogRunningClassicFallback(command.PreparedRequest.BaseUri.HostName);
        // This is set before the second Next call so downstream handlers can tell the retry from
        // the first attempt. This handler does not reset UseEncryptedDns.
        command.State.Properties.EncryptedDnsFallbackStarted = true;
        await Next(command, in ct).ConfigureAwait(false);
    }

    private static bool ShouldRunClassicFallback(
        HttpRequestCommand command,
        bool useEncryptedDns)
    {
        // All three conditions must hold. For example, a failed encrypted attempt without
        // HasPendingEncryptedDnsFallback returns false, and no retry happens.
        return useEncryptedDns
            && command.State.IsSuccess == false
            && command.State.Properties.HasPendingEncryptedDnsFallback;
    }

    /// <summary>
    /// Works out whether the command may use the encrypted DNS path.
    /// Never throws; any failure keeps the classic resolver path.
    /// </summary>
    private bool TryShouldUseEncryptedDns(HttpRequestCommand command)
    {
        try
        {
            return ShouldUseEncryptedDns(command);
        }
        catch (Exception exception)
        {
            // Catching every Exception covers failures from config, the gate, the proxy detector
            // and the reporter alike, since Decide calls the reporter too.
            LogDecisionFailed(exception);
            return false;
        }
    }

    private bool ShouldUseEncryptedDns(HttpRequestCommand command)
    {
        var config = _config.CurrentValue;

        if (config.Enabled == false)
        {
            return false;
        }

        var hostName = command.PreparedRequest.BaseUri.HostName;

        // This check comes before the URL and host checks, so a command that already fell back
        // stays classic even if the config would allow encrypted DNS.
        if (command.State.Properties.EncryptedDnsFellBack)
        {
            // An earlier attempt over this path already fell back.
            return Decide(hostName, useEncryptedDns: false, reason: "fallback");
        }

        if (IsValidDohUrl(config.DohUrl) == false)
        {
            LogInvalidDohUrl();
            return Decide(hostName, useEncryptedDns: false, reason: "invalid_doh_url");
        }

        // An empty host list lets every host qualify. Otherwise matching ignores case, so "Api"
        // and "api" hit the same entry.
        if (config.Hosts.Length > 0 && config.Hosts.Contains(hostName, StringComparer.OrdinalIgnoreCase) == false)
        {
            return Decide(hostName, useEncryptedDns: false, reason: "host_not_included");
        }

        // Only these two named clients qualify; any other client name keeps classic routing.
        if (command.HttpClientName is not ("http_processor" or "http_processor_minimal"))
        {
            return Decide(hostName, useEncryptedDns: false, reason: "custom_http_client");
        }

        if (_gate.IsOpen == false)
        {
            return Decide(hostName, useEncryptedDns: false, reason: "gate_closed");
        }

        if (_proxyDetector.IsProxied(hostName))
        {
            return Decide(hostName, useEncryptedDns: false, reason: "system_proxy");
        }

        return Decide(hostName, useEncryptedDns: true, reason: "enabled");
    }

    /// <summary>
    /// Reports and logs the decision.
    /// </summary>
    private bool Decide(string hostName, bool useEncryptedDns, string reason)
    {
        // Every branch except the disabled-config one returns through here, so each such decision
        // gives one report and one debug log.
        _reporter.ReportPathDecision(hostName, useEncryptedDns, reason);
        LogDecision(hostName, useEncryptedDns, reason);
        return useEncryptedDns;
    }

    // Both https and an IP-literal host are required.
    private static bool IsValidDohUrl(string dohUrl)
    {
        var isValid = Uri.TryCreate(dohUrl, UriKind.Absolute, out var uri)
            && uri.Scheme == Uri.UriSchemeHttps
            && uri.HostNameType is UriHostNameType.IPv4 or UriHostNameType.IPv6;
        return isValid;
    }

    [LoggerMessage(Level = LogLevel.Warning, Message = "Encrypted DNS is enabled but DohUrl is not an https URL with an IP-literal host; routing classic")]
    private partial void LogInvalidDohUrl();

    [LoggerMessage(Level = LogLevel.Error, Message = "Encrypted DNS routing decision failed; routing classic")]
    private partial void LogDecisionFailed(Exception exception);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Encrypted DNS routing for {HostName}: useEncryptedDns={UseEncryptedDns} ({Reason})")]
    private partial void LogDecision(string hostName, bool useEncryptedDns, string reason);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Carrying out the encrypted DNS fallback for {HostName} on the classic path")]
    private partial void LogRunningClassicFallback(string hostName);
}
