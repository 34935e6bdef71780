using System.Linq;

namespace ThreatProtectionService.Core.Models.FileMonitor;

/// <summary>
/// Immutable: every setting is fixed by the constructor, so changed settings need a new instance.
/// </summary>
public class MonitorConfig
{
    public bool ReportOnOpen { get; }
    public bool ReportOnClose { get; }
    public bool ReportADS { get; }
    public bool BrowsersOnly { get; }
    /// <summary>
    /// Holds the extension list exactly as passed; it is not split or validated here.
    /// </summary>
    public string Extensions { get; }
    /// <summary>
    /// Timeout applies to local scanning and NetworkTimeout to remote scanning.
    /// </summary>
    public uint Timeout { get; }
    public uint NetworkTimeout { get; }
    public string QuarantineFolder { get; }
    public string SecureTempFolder { get; }
    public bool FullLogging { get; }

    /// <summary>
    /// Defines how file monitor processes the files.
    /// </summary>
    /// <param name="reportOnOpen">Enables report-on-open or behavioral detection feature.</param>
    /// <param name="reportOnClose">Enables report-on-close or on-demand detection feature.</param>
    /// <param name="reportAds">Enables alternate data streams detection.</param>
    /// <param name="browsersOnly">If true, protects only supported browsers from downloading threats.</param>
    /// <param name="monitorExtensions">Extensions to monitor.</param>
    /// <param name="timeout">Timeout for local scanning.</param>
    /// <param name="networkTimeout">Timeout for remote scanning.</param>
    /// <param name="fullLogging">If true turns on full scanner logging with debug info.</param>
    /// <param name="quarantineFolder">Defines folder where should be stored all quarantined files.</param>
    /// <param name="secureTempFolder">Defines folder where should be placed all files that need further processing.</param>
    public MonitorConfig(bool reportOnOpen, bool reportOnClose, bool reportAds, bool browsersOnly,
        string monitorExtensions, uint timeout, uint networkTimeout, bool fullLogging, string quarantineFolder,
        string secureTempFolder)
    {
        ReportOnOpen = reportOnOpen;
        ReportOnClose = reportOnClose;
        ReportADS = reportAds;
        BrowsersOnly = browsersOnly;
        Extensions = monitorExtensions;
        Timeout = timeout;
        NetworkTimeout = networkTimeout;
        // The constructor takes fullLogging before the two folder paths, unlike the property
        // order, so positional callers must follow the parameter list.
        FullLogging = fullLogging;
        QuarantineFolder = quarantineFolder;
        SecureTempFolder = secureTempFolder;
    }
}
