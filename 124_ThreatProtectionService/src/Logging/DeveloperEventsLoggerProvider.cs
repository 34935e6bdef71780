/*
 * Hands out loggers that forward to developer analytics, caching one logger per category so
 * repeated requests return the same instance sharing the injected sink and configuration.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;

namespace ThreatProtectionService.Logging;

internal sealed class DeveloperEventsLoggerProvider : ILoggerProvider
{
    private readonly ConcurrentDictionary<string, DeveloperEventsLogger> _loggers;
    private readonly IDeveloperAnalytics _developerEvents;
    private readonly DeveloperEventsConfiguration _config;

    public DeveloperEventsLoggerProvider(
        IDeveloperAnalytics developerEvents,
        DeveloperEventsConfiguration config)
    {
        // Keys ignore case, so "App" and "app" map to one cached logger.
        _loggers = new ConcurrentDictionary<string, DeveloperEventsLogger>(StringComparer.OrdinalIgnoreCase);
        _developerEvents = developerEvents;
        _config = config;
    }

    public ILogger CreateLogger(string categoryName) =>
        _loggers.GetOrAdd(categoryName, name => new DeveloperEventsLogger(name, _developerEvents, _config));

    /// <summary>
    /// Clearing only drops the cache; later CreateLogger calls build fresh loggers.
    /// </summary>
    public void Dispose() => _loggers.Clear();
}
