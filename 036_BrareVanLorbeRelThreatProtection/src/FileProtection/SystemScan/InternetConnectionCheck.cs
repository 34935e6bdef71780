/*
 * Decides whether the machine is online by racing two HTTP probes under a shared five-second
 * budget. One probe targets a fixed connectivity-test endpoint and the other the Threat Protection
 * monitoring URL. IsOnline returns true as soon as either probe reports success. Each probe
 * catches its own exceptions and reports false, so network errors never escape the race.
 * Cancellation by the caller's token is reported as an exception rather than false.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

internal sealed class InternetConnectionCheck : IInternetConnectionCheck
{
    internal const string ConnectTestUrl = "http://www.msftconnecttest.com/connecttest.txt";
    internal const string ConnectTestContent = "Microsoft Connect Test";
    /// <summary>
    /// Both probes share one linked token source with this limit, so the whole check ends after
    /// about this long even when both endpoints hang.
    /// </summary>
    internal static readonly TimeSpan ProbeTimeout = TimeSpan.FromSeconds(5);

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IThreatProtectionUrlProvider _urlProvider;
    private readonly ILogger<InternetConnectionCheck> _logger;

    public InternetConnectionCheck(
        IHttpClientFactory httpClientFactory,
        IThreatProtectionUrlProvider urlProvider,
        ILogger<InternetConnectionCheck> logger)
    {
        _httpClientFactory = httpClientFactory;
        _urlProvider = urlProvider;
        _logger = logger;
    }

    public async Task<bool> IsOnline(CancellationToken ct = default)
    {
        using var probesCts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        probesCts.CancelAfter(ProbeTimeout);

        var probes = new List<Task<bool>>(2)
        {
            ProbeConnectTest(probesCts.Token),
            ProbeBackend(probesCts.Token),
        };

        try
        {
            // Finishing the first success bounds a healthy check at the fastest probe
            // instead of the timeout paid when one endpoint is unreachable.
            while (probes.Count > 0)
            {
                var finished = await Task.WhenAny(probes).ConfigureAwait(false);
                // A failed probe is removed and the loop waits for the other. If the connectivity
                // test fails after 0.2 s and the backend answers at 1 s, the result is true at 1
                // s. If both hang, the timeout ends them and the loop exits, leading to false.
                probes.Remove(finished);
                if (await finished.ConfigureAwait(false))
                {
                    return true;
                }
            }
        }
        finally
        {
            // Cancels any probe still running once the result is known. That probe is not awaited,
            // and its own catch turns the cancellation into false.
            await probesCts.CancelAsync().ConfigureAwait(false);
        }

        // A cancelled scan is not a network report and must not be displayed as one.
        ct.ThrowIfCancellationRequested();

        _logger.LogInformation("No internet connection: neither the connectivity test nor the Threat Protection backend answered");
        return false;
    }

    private async Task<bool> ProbeConnectTest(CancellationToken ct)
    {
        try
        {
            using var client = _httpClientFactory.CreateClient();
            using var response = await client.GetAsync(ConnectTestUrl, ct).ConfigureAwait(false);
            var content = await response.Content.ReadAsStringAsync(ct).ConfigureAwait(false);

            // A success status and the exact expected body after trimming are both required, so a
            // portal that answers 200 with its own page counts as offline.
            var online = response.IsSuccessStatusCode
                && content.Trim() == ConnectTestContent;
            if (!online)
            {
                _logger.LogInformation(
                    "Connectivity test answered with {StatusCode} and unexpected content, likely a captive portal",
                    (int)response.StatusCode);
            }

            return online;
        }
        catch (Exception ex)
        {
            _logger.LogInformation("Connectivity test probe failed: {Message}", ex.Message);
            return false;
        }
    }

    private async Task<bool> ProbeBackend(CancellationToken ct)
    {
        try
        {
            var url = await _urlProvider.GetMonitoringUrl().ConfigureAwait(false);
            using var client = _httpClientFactory.CreateClient();
            using var response = await client
                .GetAsync(url, HttpCompletionOption.ResponseHeadersRead, ct)
                .ConfigureAwait(false);
            // Any response, even an error status, means the backend was reached; reading only the
            // headers avoids downloading the body.
            return true;
        }
        catch (Exception ex)
        {
            _logger.LogInformation("Threat Protection backend probe failed: {Message}", ex.Message);
            return false;
        }
    }
}
