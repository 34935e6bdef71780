/*
 * Forwards an activity to the wrapped analytics only once per aggregation window for each key,
 * counting the suppressed calls and sending that count with the next forwarded activity. The
 * window in minutes is read from the options monitor on every call, so a changed setting applies
 * to the next Log.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics.Throttling;

/// <summary>
/// Decorator for <see cref="ICertificateAnalytics"/> which throttles excessive reports
/// </summary>
public class ThrottledCertificateAnalytics : ICertificateAnalytics
{
    /// <summary>
    /// Static, so every instance shares one throttle table; nothing here removes entries.
    /// </summary>
    private static readonly ConcurrentDictionary<PdpActivity, PdpActivityOccurence> _pdpActivityOccurrences
        = new(new PdpActivityEqualityComparer());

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

        var occurrence = FindOccurence(activity);

        // A new occurrence has LastReportedAt at DateTimeOffset's default, so the first Log for a
        // key is forwarded. With a 10-minute window, three calls in the next ten minutes are only
        // counted; a call after that is forwarded with Occurrences 3.
        if ((now - occurrence.LastReportedAt).TotalMinutes < _config.CurrentValue.PdpAnalyticsAggregationTimeoutMinutes)
        {
            occurrence.NotReported();

            _logger.LogDebug("PDP activity not reported, throttled");

            return;
        }

        var previousOccurrences = occurrence.Occurrences;

        // The counter is reset only after the inner Log returns, so if it throws, the count and
        // timestamp stay unchanged.
        _analytics.Log(activity with { Occurrences = previousOccurrences });

        occurrence.Reported(now);

        _logger.LogDebug("PDP activity reported, previous occurrences: {Count}", previousOccurrences);
    }

    /// <summary>
    /// If another thread adds the key between TryGetValue and TryAdd, the stored entry is fetched
    /// again so both callers share one counter.
    /// </summary>
    private static PdpActivityOccurence FindOccurence(in PdpActivity activity)
    {
        if (_pdpActivityOccurrences.TryGetValue(activity, out var occurrence))
        {
            return occurrence;
        }

        var newOccurrence = new PdpActivityOccurence();

        if (_pdpActivityOccurrences.TryAdd(activity, newOccurrence))
        {
            return newOccurrence;
        }

        return _pdpActivityOccurrences.TryGetValue(activity, out occurrence) ? occurrence : newOccurrence;
    }
}
