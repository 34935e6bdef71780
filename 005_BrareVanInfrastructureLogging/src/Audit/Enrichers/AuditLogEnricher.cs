/*
 * Two Serilog enrichers stamp each log event with how long the process has been running and with
 * the entry assembly's version. Both keep static caches. The process start time is read from the
 * OS once and then reused. The version property is built from the first factory that yields a
 * non-blank version and is then reused. If either lookup throws, the error is swallowed: uptime
 * becomes an empty string and the version property is left off.
 */
using System;
using System.Diagnostics;
using Serilog.Core;
using Serilog.Events;

namespace BrareVan.Infrastructure.Logging.Audit.Enrichers;

internal class AppUptimeEnricher : ILogEventEnricher
{
    /// <summary>
    /// DateTime.MinValue serves as the "not yet read" marker checked in GetCurrentProcessStartTime.
    /// </summary>
    private static DateTime _processStartTime;
    /// <summary>
    /// Custom TimeSpan format: a span of 1 day, 2:03:04 renders as "1 days, 2 hours, 3 minutes, 4
    /// seconds", and %h only runs from 0 to 23 because whole days go into %d.
    /// </summary>
    private const string Format = "%d' days, '%h' hours, '%m' minutes, '%s' seconds'";
    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        logEvent.AddPropertyIfAbsent(
            propertyFactory.CreateProperty("AppUptime", GetAppUptime()));
    }


    private static string GetAppUptime()
    {
        try
        {
            // Both sides are local time, so subtracting them gives the elapsed running time.
            var timeSpan = DateTime.Now - GetCurrentProcessStartTime();
            return timeSpan.ToString(Format);
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    private static DateTime GetCurrentProcessStartTime()
    {
        if (_processStartTime == DateTime.MinValue)
        {
            using (Process? process = Process.GetCurrentProcess())
            {
                _processStartTime = process.StartTime;
            }
        }
        return _processStartTime;
    }
}

internal class AppVersionEnricher : ILogEventEnricher
{
    private static LogEventProperty? _versionProperty = null;

    public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
    {
        // A null result is not cached, so every later event retries the lookup until a version is
        // found.
        if (_versionProperty is null )
        {
            _versionProperty = GetProperty(propertyFactory);
        }
    
        if (_versionProperty is not null)
        {
            logEvent.AddPropertyIfAbsent(_versionProperty);
        }
    }

    private static LogEventProperty? GetProperty(ILogEventPropertyFactory propertyFactory)
    {
        string? version = GetVersion();
        if (version is null)
        {
            return null;
        }

        return propertyFactory.CreateProperty("Version", version);
    }

    private static string? GetVersion()
    {
        try
        {
            var version = BrareVan.Liberation.Configuration.SandboxAssembliesCache.EntryAssemblyVersion();
            return string.IsNullOrWhiteSpace(version) ? null : version;
        }
        catch
        {
            return null;
        }
    }
}
