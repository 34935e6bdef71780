/*
 * Builds the ConfigProvider for the telio library from three inputs: the analytics service
 * database path, its production flag and a JSON feature configuration. GetConfigFromFc supplies
 * that JSON only when the feature config reports telio as enabled; otherwise an empty string is
 * passed.
 */
using BrareVan.LibTelio.Entities.TelioFeatures;
using BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Providers;

public class TelioConfigProvider
{
    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
    private readonly ILibTelioFeatureConfig _libTelioFeatureConfig;
    private readonly ILibTelioConfigStorage _libTelioConfigStorage;

    public TelioConfigProvider(
        IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
        ILibTelioFeatureConfig libTelioFeatureConfig,
        ILibTelioConfigStorage libTelioConfigStorage)
    {
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
        _libTelioFeatureConfig = libTelioFeatureConfig;
        _libTelioConfigStorage = libTelioConfigStorage;
    }

    public async Task<ConfigProvider> GetTelioConfig()
    {
        // The analytics database path serves as the app data root given to ConfigProvider.
        var appDataRootPath = _analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath;
        var isProduction = _analyticsServiceSettingsProvider.IsProd;
        var configFromFc = await GetConfigFromFc().ConfigureAwait(false);

        return new ConfigProvider(appDataRootPath, isProduction, configFromFc);
    }

    private async Task<string> GetConfigFromFc()
    {
        var enabled = await _libTelioFeatureConfig.IsEnabled().ConfigureAwait(false);
        // Two cases give an empty string: the feature is disabled, or storage returns null. ToJson
        // runs only on a non-null stored config.
        return !enabled
            ? string.Empty
            : _libTelioConfigStorage.Get()?.ToJson() ?? string.Empty;
    }
}
