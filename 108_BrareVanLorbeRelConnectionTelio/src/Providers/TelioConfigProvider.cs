/*
 * Builds a ConfigProvider from the analytics database path, the production flag and a
 * feature-config JSON string. The JSON is taken from config storage only when the feature config
 * reports enabled. Otherwise an empty string is passed instead.
 */
namespace BrareVan.LorbeRel.Connection.Telio.Providers;

using System.Threading.Tasks;
using global::LorbeRel.Service.Contracts.Models.Settings.Analytics;
using LegacyConnection.Contracts.FeatureConfig;
using LibTelio.Entities.TelioFeatures;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

public class TelioConfigProvider
{
    private readonly IAnalyticsServiceSettingsProvider _analyticsServiceSettingsProvider;
    private readonly ILibTelioFeatureConfig _libTelioFeatureConfig;
    private readonly ILibTelioConfigStorage _libTelioConfigStorage;

    public TelioConfigProvider(IAnalyticsServiceSettingsProvider analyticsServiceSettingsProvider,
        ILibTelioFeatureConfig libTelioFeatureConfig,
        ILibTelioConfigStorage libTelioConfigStorage)
    {
        _analyticsServiceSettingsProvider = analyticsServiceSettingsProvider;
        _libTelioFeatureConfig = libTelioFeatureConfig;
        _libTelioConfigStorage = libTelioConfigStorage;
    }

    public async Task<ConfigProvider> GetTelioConfig()
    {
        string path = this._analyticsServiceSettingsProvider.AnalyticsServiceDatabasePath;
        bool isProduction = this._analyticsServiceSettingsProvider.IsProd;
        // The settings are read synchronously before this await. Only the feature check and
        // storage lookup are asynchronous.
        string configFromFc = await GetConfigFromFc();

        return new ConfigProvider(path, isProduction, configFromFc);
    }

    private async Task<string> GetConfigFromFc()
    {
        bool enabled = await _libTelioFeatureConfig.IsEnabled();
        // A disabled feature and a null stored config both end up as string.Empty, so
        // ConfigProvider never receives null for this argument.
        var config = enabled
            ? _libTelioConfigStorage.Get()?.ToJson()
            : null;

        return config ?? string.Empty;
    }
}
