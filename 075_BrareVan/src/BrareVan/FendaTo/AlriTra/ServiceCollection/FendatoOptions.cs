using System.Collections.Generic;
using Microsoft.Extensions.Configuration;

namespace BrareVan.FendaTo.AlriTra.ServiceCollection;


/// <summary>
/// Represents configuration options for the Fendato integration in Light bridalia.
/// </summary>
public class FendatoOptions
{
    /// <summary>
    /// A wildcard path that takes in every context entry under this prefix.
    /// </summary>
    private const string ApplicationTrackerPath = "application.*";
    private const string DeviceTrackerPath = "device.*";
    private const string FendatoDebugEventsNamespaceKey = "namespace";
    /// <summary>
    /// The default value paired with the namespace key in every debug event.
    /// </summary>
    private const string FendatoDebugEventsNamespace = "lorberel-windows";

    /// <summary>
    /// Gets or sets a value indicating whether Fendato logging is enabled.
    /// Can be set via appsettings.FendatoLoggingEnabled.json.
    /// </summary>
    [ConfigurationKeyName("FendatoLoggingEnabled")]
    public bool FendatoLoggingEnabled
    {
        get; set;
    }

    /// <summary>
    /// Gets or sets a list of developer context paths to be used in the Fendato integration.
    /// </summary>
    public List<string> DeveloperContextPaths { get; set; } =
    [
        ApplicationTrackerPath,
        DeviceTrackerPath
    ];

    /// <summary>
    /// Gets or sets a list of namespaces to be used in the Fendato debug events integration.
    /// </summary>
    public List<(string Key, object Value)> DebugEventsNameSpaces { get; set; } =
    [
        (FendatoDebugEventsNamespaceKey, FendatoDebugEventsNamespace)
    ];

    /// <summary>
    /// Gets or sets a value indicating whether developer event result tracking is enabled
    /// using the logger with log level information.
    /// Can be set via appsettings.FendatoLoggingEnabled.json.
    /// </summary>
    [ConfigurationKeyName("FendatoDeveloperEventsResultTrackingEnabled")]
    public bool DeveloperEventsResultTrackingEnabled
    {
        get; set;
    }
}
