using System;
using System.IO;
using BrareVan.FendaTo.Core;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;

namespace BrareVan.LorbeRel.FendaTo.Analytics;

internal sealed class AnalyticsServiceSettingsProvider : IAnalyticsServiceSettingsProvider
{
    private readonly string _baseServiceAnalyticsDirectory = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        "LorbeRel");

    /// <summary>
    /// Always true here, so Init always receives the production flag.
    /// </summary>
    public bool IsProd => true;

    /// <summary>
    /// Resolves to the "Analytics" folder under the shared application data folder, in a file named
    /// LorbeRel.db.
    /// </summary>
    public string AnalyticsServiceDatabasePath => Path.Combine(AnalyticsFolderPath, "LorbeRel.db");

    public string AnalyticsFolderPath => Path.Combine(_baseServiceAnalyticsDirectory, "Analytics");

    /// <summary>
    /// Computed again on every read rather than cached.
    /// </summary>
    public string Fingerprint => DevicePropertiesGetter.DeviceFingerPrint();
}
