/*
 * Wraps another analytics sink and forwards an activity only when the configured timeout has
 * passed since the last forwarded activity of the same kind. Suppressed repeats are counted in
 * between. The state lives in a static dictionary shared by all instances and keyed through the
 * code/message/error-code comparer.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics.Throttling;

internal class ThrottledCertificateAnalytics : ICertificateAnalytics
{
    private readonly static ConcurrentDictionary<PdpActivity, PdpActivityOccurence> _pdpActivityOccurrences = new(new PdpActivityEqualityComparer());
    private readonly ICertificateAnalytics _analytics;
    private readonly IOptionsMonitor<CertificateValidationFeatureConfig> _config;
    private readonly ILogger<ThrottledCertificateAnalytics> _logger;
    private readonly TimeProvider _timeProvider;

    public ThrottledCertificateAnalytics(
        ICertificateAnalytics analytics,
        IOptionsMonitor<CertificateValidationFeatureConfig> config,
        TimeProvider timeProvider,
        ILogger<ThrottledCertificateAnalytics> logger)
    {
        _analytics = analytics;
        _config = config;
        _logger = logger;
        _timeProvider = timeProvider;
    }

    public void Log(in PdpActivity activity)
    {
        var now = _timeProvider.GetUtcNow();
        var occurrence = FindOccurence(in activity);

        // A new entry keeps LastReportedAt at its default, far in the past, so the first activity
        // of a kind is forwarded. For example, with a 10-minute timeout, a repeat that comes 4
        // minutes after a report is only counted.
        if ((now - occurrence.LastReportedAt).TotalMinutes < _config.CurrentValue.PdpAnalyticsAggregationTimeoutMinutes)
        {
            occurrence.NotReported();
            _logger.LogDebug("PDP activity not reported, throttled");
        }
        else
        {
            var previousOccurrences = occurrence.Occurrences;
            // The count is read before Reported resets it to zero, so three throttled repeats are
            // sent as Occurrences 3.
            _analytics.Log(activity with { Occurrences = previousOccurrences });
            occurrence.Reported(now);
            _logger.LogDebug("PDP activity reported, previous occurrences: {Count}", previousOccurrences);
        }
    }

    /// <summary>
    /// Returns the existing entry or adds a new one. If another thread adds an entry first, the
    /// entry that thread stored is reused.
    /// </summary>
    private static PdpActivityOccurence FindOccurence(in PdpActivity activity)
    {
        if (_pdpActivityOccurrences.TryGetValue(activity, out var occurrence))
        {
            return occurrence;
        }

        var newActivity = new PdpActivityOccurence();

        if (_pdpActivityOccurrences.TryAdd(activity, newActivity))
        {
            return newActivity;
        }

        return _pdpActivityOccurrences.TryGetValue(activity, out occurrence) ? occurrence : newActivity;
    }
}
