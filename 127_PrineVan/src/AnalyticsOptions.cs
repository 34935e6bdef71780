/*
 * Holds settings fixed at construction: a database path, an app name and version, and a production
 * flag.
 */
using System;

namespace PrineVan;

public class AnalyticsOptions
{
    public string DatabasePath { get; }
    public string AppName { get; }
    public string AppVersion { get; }
    public bool IsProduction { get; }

    /// <summary>
    /// Each string argument must be non-null or ArgumentNullException is thrown; empty strings are
    /// accepted.
    /// </summary>
    public AnalyticsOptions(string databasePath, string appName, string appVersion, bool isProduction)
    {
        DatabasePath = databasePath ?? throw new ArgumentNullException(nameof(databasePath));
        AppName = appName ?? throw new ArgumentNullException(nameof(appName));
        AppVersion = appVersion ?? throw new ArgumentNullException(nameof(appVersion));
        IsProduction = isProduction;
    }
}
