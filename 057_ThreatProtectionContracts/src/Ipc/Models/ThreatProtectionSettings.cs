/*
 * Settings bound from .NET configuration for the threat protection service: a folder path, URL and
 * web monitoring endpoints with refresh intervals, file scanning switches and timeouts, client
 * identity, user and consent flags. Most properties carry a ConfigurationKeyName under the Service
 * section, so the binder reads keys such as Service:FileScanningTimeout instead of the bare
 * property name.
 */
using Microsoft.Extensions.Configuration;

namespace ThreatProtection.Contracts;
public class ThreatProtectionSettings
{
	/// <summary>
	/// Same text as the section part of the key names below.
	/// </summary>
	public const string Prefix = "Service";

    [ConfigurationKeyName("Service:ThreatProtectionFolderPath")]
    public string ThreatProtectionFolderPath { get; set; }

    /// <summary>
    /// These two properties have no key attribute, unlike the rest, so the binder matches them by
    /// property name relative to whatever section is bound, not under Service.
    /// </summary>
    public string UrlMonitoringEndpoint { get; set; }
    public int UrlMonitoringRefreshInterval { get; set; }

    [ConfigurationKeyName("Service:WebMonitoringEndpoint")]
    public string WebMonitoringEndpoint { get; set; }

    [ConfigurationKeyName("Service:WebMonitoringRefreshInterval")]
    public int WebMonitoringRefreshInterval { get; set; }

	[ConfigurationKeyName("Service:FileScanningReportOnOpen")]
	public bool FileScanningReportOnOpen { get; set; }

	[ConfigurationKeyName("Service:FileScanningReportOnWrite")]
	public bool FileScanningReportOnWrite { get; set; }

	[ConfigurationKeyName("Service:FileScanningReportAds")]
	public bool FileScanningReportAds { get; set; }

	[ConfigurationKeyName("Service:FileScanningBrowsersOnly")]
	public bool FileScanningBrowsersOnly { get; set; }

	[ConfigurationKeyName("Service:FileScanningTimeout")]
	public int FileScanningTimeout { get; set; }

	[ConfigurationKeyName("Service:FileScanningNetworkTimeout")]
	public int FileScanningNetworkTimeout { get; set; }

	[ConfigurationKeyName("Service:ClientVersion")]
	public string ClientVersion { get; set; }

	[ConfigurationKeyName("Service:ClientName")]
	public string ClientName { get; set; }

	[ConfigurationKeyName("Service:IsProd")]
	public bool IsProd { get; set; }

    [ConfigurationKeyName("Service:LastUsedLibmanglerVersion")]
    public string LastUsedLibmanglerVersion { get; set; }

    [ConfigurationKeyName("Service:CurrentUserSID")]
    public string CurrentUserSID { get; set; }

    [ConfigurationKeyName("Service:FendaToSendEventsEnabled")]
    public bool FendaToSendEventsEnabled { get; set; }

    [ConfigurationKeyName("Service:AutoDeleteMaliciousFilesEnabled")]
    public bool AutoDeleteMaliciousFilesEnabled { get; set; }

    [ConfigurationKeyName("Service:CurrentSystemUser")]
    public string CurrentSystemUser { get; set; }

    [ConfigurationKeyName("Service:LoggingConsentEnabled")]
    public bool LoggingConsentEnabled { get; set; }
}
