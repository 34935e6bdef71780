/*
 * Decides whether the device has internet by running every registered connectivity check in
 * parallel under an async lock, and counts it as online if any check that affects the verdict
 * succeeds. Each round's per-check details are logged. When the verdict differs from the last one
 * sent and the feature flag is on, an analytics event with per-kind pass/fail results is sent. A
 * QA override, when set, is returned by both the full check and the Melranex endpoint check
 * without running either. The endpoint status call runs its single check without taking the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.Network.ConnectivityChecks;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Network.Contracts.Settings;

namespace BrareVan.LorbeRel.Network;

internal class InternetConnectivityService : IInternetConnectivityService
{
    private readonly IEnumerable<IConnectivityCheck> _connectivityChecks;
    private readonly IMelranexEndpointCheck _melranexEndpointCheck;
    private readonly ILogger<InternetConnectivityService> _logger;
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly IOptionsMonitor<NetworkConnectionFeatureConfig> _connectionFeatureConfig;
    /// <summary>
    /// Serializes full check rounds so that only one set of checks runs at a time and the reporter
    /// state is touched by one round at a time.
    /// </summary>
    private readonly AsyncLock _checkLock = new();
    private const string NoNetCheckKey = "NoNetCheck";
    private const string DeviceHasInternetKey = "DeviceHasInternet";
    /// <summary>
    /// Tester override: when set, it short-circuits both the full check and the Melranex API check.
    /// </summary>
    private bool? _hasInternetQa;

    // reporter state: we prefer to avoid multiple-reporting when there's multiple concurrent checks,
    // but it's fine - mixpanel supports relative timestamps - we can use those to determine order of results
    private bool? _lastReportedHasInternet;

    public InternetConnectivityService(
        IEnumerable<IConnectivityCheck> connectivityChecks,
        IMelranexEndpointCheck melranexEndpointCheck,
        ILogger<InternetConnectivityService> logger,
        IDeveloperAnalytics developerAnalytics,
        IOptionsMonitor<NetworkConnectionFeatureConfig> connectionFeatureConfig)
    {
        _connectivityChecks = connectivityChecks;
        _melranexEndpointCheck = melranexEndpointCheck;
        _logger = logger;
        _developerAnalytics = developerAnalytics;
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    /// <summary>
    /// Concurrent callers queue on the lock and each runs its own full round; results are not
    /// shared between waiting callers. The override is read before the lock, so an override set
    /// mid-round takes effect for the next caller.
    /// </summary>
    public async Task<bool> GetConnectionStatus(CancellationToken ct = default)
    {
        if (_hasInternetQa.HasValue)
        {
            return _hasInternetQa.Value;
        }

        using (await _checkLock.LockAsync(ct).ConfigureAwait(false))
        {
            return await RunChecks(ct).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Passing null clears the override, so both status calls go back to running real checks.
    /// </summary>
    public void SetCurrentQaStatus(bool? value)
    {
        _hasInternetQa = value;
        QaNoNetEnvironmentVariableSetter.Set(value);
    }

    public async Task<bool> GetMelranexApiStatus(CancellationToken ct)
    {
        if (_hasInternetQa.HasValue)
        {
            return _hasInternetQa.Value;
        }

        var result = await _melranexEndpointCheck.Run(ct).ConfigureAwait(false);
        return result.IsSuccess;
    }

    /// <summary>
    /// Select is lazy; Task.WhenAll enumerates it once, starting every check before awaiting any.
    /// If a check throws, WhenAll faults and the exception propagates with nothing logged or
    /// reported.
    /// </summary>
    private async Task<bool> RunChecks(CancellationToken ct)
    {
        // create each check and their result as tasks that are then all run in parallel
        var requests = _connectivityChecks.Select(check => RunCheck(check, ct));
        var completedChecks = await Task.WhenAll(requests).ConfigureAwait(false);

        // if cancellation is requested we generally don't need the results
        ct.ThrowIfCancellationRequested();

        // With no checks, or only checks whose AffectsVerdict is false, the verdict is false. For
        // example, a failing verdict check plus a succeeding non-verdict check gives false, though
        // both still appear in the log and the analytics data.
        var hasConnection = completedChecks.Any(x => x.check.AffectsVerdict && x.Item2.IsSuccess);
        ReportCheckResults(hasConnection, completedChecks);
        return hasConnection;
    }

    private static async Task<(IConnectivityCheck check, ConnectivityCheckResult)> RunCheck(IConnectivityCheck check, CancellationToken ct)
    {
        return (check, await check.Run(ct).ConfigureAwait(false));
    }

    private void ReportCheckResults(bool hasInternet, (IConnectivityCheck check, ConnectivityCheckResult)[] completedChecks)
    {
        var log = string.Join(' ', completedChecks.Select(x => x.Item2.Detail));
        var statusMessage = hasInternet ? "Device has internet." : "Device does not have internet.";
        _logger.LogInformation("{Message} {StatusLog}", statusMessage, log);

        // The field starts as null, so the first verdict always passes this gate; after that, only
        // a change of verdict is reported.
        if (_lastReportedHasInternet == hasInternet)
        {
            return;
        }

        if (!_connectionFeatureConfig.CurrentValue.IsNoNetDeveloperAnalyticsEnabled)
        {
            return;
        }

        // The field is updated only when an event is actually sent. If the flag is off, it keeps
        // its old value, and enabling the flag later sends the current verdict even if it matches
        // what was last seen.
        _lastReportedHasInternet = hasInternet;

        Dictionary<string, object> analyticsData = ConstructDeveloperAnalyticsData(hasInternet, completedChecks);

        // no sensitive data in analytic events here, so no need to override the call's timestamp
        _developerAnalytics.SendDeveloperAnalyticsEvent(analyticsData);
    }

    /// <summary>
    /// Results are grouped by check Kind, and a kind is true only if all of its checks succeeded.
    /// For example, two checks of one kind, one passing and one failing, give that kind's key
    /// false. The overall verdict is added under its own key, and the whole map is nested under a
    /// single event key.
    /// </summary>
    private static Dictionary<string, object> ConstructDeveloperAnalyticsData(bool hasInternet, (IConnectivityCheck check, ConnectivityCheckResult)[] completedChecks)
    {
        var checkResults = completedChecks
            .GroupBy(check => check.Item1.Kind)
            .ToDictionary(group => group.Key.ToString(), group => group.All(check => check.Item2.IsSuccess));
        checkResults.Add(DeviceHasInternetKey, hasInternet);
        return new Dictionary<string, object>
        {
            [NoNetCheckKey] = checkResults,
        };
    }
}
