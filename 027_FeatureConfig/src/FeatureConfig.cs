/*
 * Answers feature-setting lookups for one named config by reading it from a cache provider and
 * choosing, per feature, the highest-weighted setting whose OS, architecture, channel, app-version
 * and custom-validator rules all match the current app environment. GetValue converts the chosen
 * value to the requested type and falls back to the caller's default when nothing matches or
 * anything throws, while GetAll applies the same selection to the locally held configs.
 * Synchronize refreshes the cache and reports failure as false instead of throwing.
 * StartPeriodicRefresh creates a single background refresher that calls Synchronize repeatedly.
 * The lazy environment can be changed through UpdateChannel, which alters what later lookups
 * select.
 */
using System.Collections.ObjectModel;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;
using FeatureConfig.Providers;
using Microsoft.Extensions.Logging;
namespace FeatureConfig;

public class FeatureConfig : IFeatureConfig
{
    /// <summary>
    /// Returned by GetAll when no local configs exist, so callers get an empty dictionary rather
    /// than null.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, object> Empty =
        new ReadOnlyDictionary<string, object>(new Dictionary<string, object>());

    private readonly IFeatureConfigCacheProvider _featureConfigCacheProvider;
    private readonly ILogger _logger;
    private readonly ICustomValidator _customValidator;
    private readonly ILoggerFactory _loggerFactory;
    /// <summary>
    /// Built on first access; UpdateChannel mutates it, so every later match in GetValidSetting
    /// sees the change.
    /// </summary>
    private readonly Lazy<AppEnvironment> _appEnvironment;
    private readonly string _jsonId;
    /// <summary>
    /// Null until the first StartPeriodicRefresh call, then reused by every later call.
    /// </summary>
    private PeriodicRefresher? _periodicRefresher;

    public FeatureConfig(
        IJsonProvider jsonProvider,
        IJsonRepository repo,
        ILoggerFactory loggerFactory,
        ICustomValidator customValidator,
        Lazy<AppEnvironment> appEnvironment,
        ConfigSettings settings,
        string jsonId,
        IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter)
    {
        _loggerFactory = loggerFactory;
        _jsonId = jsonId;
        // The cache provider owns fetching and storing the JSON for this jsonId; this class only
        // reads configs from it.
        _featureConfigCacheProvider = new FeatureConfigCacheProvider(
            jsonProvider,
            repo,
            _loggerFactory.CreateLogger<FeatureConfigCacheProvider>(),
            settings,
            _jsonId,
            lifetimeEventsReporter);
        _logger = _loggerFactory.CreateLogger("FeatureConfig." + _jsonId);
        _customValidator = customValidator;
        _appEnvironment = appEnvironment;
    }

    public async Task<bool> Synchronize(CancellationToken ct)
    {
        try
        {
            _logger.LogInformation("Synchronizing config with cache");
            // Any exception from the cache provider is logged below and reported as false.
            return await _featureConfigCacheProvider.Synchronize(ct).ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to synchronize with cache");
        }

        return false;
    }

    /// <summary>
    /// Work is synchronous and the task is already completed; errors, including a failed type
    /// conversion, never escape and yield defaultValue.
    /// </summary>
    public Task<T> GetValue<T>(string feature, CancellationToken ct, T defaultValue)
    {
        try
        {
            _logger.LogDebug("Getting [{feature}] value...", feature);

            var featureConfig = _featureConfigCacheProvider.GetConfig(ct);

            var setting = GetSetting(feature, featureConfig);
            if (setting is not null)
            {
                _logger.LogDebug("Returning value from config [{value}]...", setting.Value);
                return Task.FromResult(TypeConverter.ConvertTo<T>(setting.Value));
            }

            _logger.LogDebug("Returning default value [{defaultValue}]", defaultValue);
            // fallback to default val
            return Task.FromResult(defaultValue);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Failed to get [{feature}] value. Returning default value: [{defaultValue}]",
                feature, defaultValue);
            return Task.FromResult(defaultValue);
        }
    }

    public void UpdateChannel(string channel)
    {
        // Forces creation of the lazy environment if needed and replaces its channel for all later
        // setting matches.
        _appEnvironment.Value.Channel = channel.GetEnumValueByDescription<ChannelType>();
    }

    public IReadOnlyDictionary<string, object> GetAll()
    {
        var featureConfigs = _featureConfigCacheProvider.GetLocalConfigs();

        // Null means nothing is held locally.
        if (featureConfigs is null)
        {
            return Empty;
        }

        var configs = new Dictionary<string, object>();

        // Features without a matching setting are left out; if a feature name repeats, the later
        // matching entry overwrites the earlier one.
        foreach (var config in featureConfigs.Configs)
        {
            var setting = GetValidSetting(config.Settings, config.Feature);

            if (setting is not null)
            {
                configs[config.Feature] = setting.Value;
            }
        }

        return new ReadOnlyDictionary<string, object>(configs);
    }

    public void StartPeriodicRefresh(TimeSpan refreshInterval)
    {
        // Zero and negative intervals are rejected before any refresher exists.
        if (refreshInterval <= TimeSpan.Zero)
        {
            throw new ArgumentOutOfRangeException(nameof(refreshInterval), refreshInterval, "Refresh interval must be positive.");
        }

        // Because of ??=, only the first call's interval takes effect; later calls with another
        // interval just make sure the existing refresher is running.
        _periodicRefresher ??= new PeriodicRefresher(
            ct => Synchronize(ct),
            refreshInterval,
            _loggerFactory.CreateLogger("PeriodicRefresher." + _jsonId)
        );
        _periodicRefresher.EnsureStarted();
    }

    internal Setting? GetSetting(string feature, FeatureConfigs? featureConfig)
    {
        // First config whose name equals the feature exactly (ordinal, case-sensitive); a null
        // featureConfig gives null.
        var config = featureConfig?.Configs.FirstOrDefault(x => x.Feature == feature);

        // A config with no settings yields null, so GetValue falls back to its default.
        if (config is not null && config.Settings.Length > 0)
        {
            return GetValidSetting(config.Settings, feature);
        }

        return null;
    }

    internal Setting? GetValidSetting(Setting[] settings, string feature)
    {
        // Highest weight is tried first and the first setting passing every filter wins; equal
        // weights keep their order, as OrderByDescending is stable. Example: weights 10 and 5 both
        // matching gives the 10; if the 10 fails the channel check, the 5 is returned.
        foreach (var setting in settings.OrderByDescending(x => x.Weight))
        {
            // An empty filter array means the setting applies to any value.
            var osMatches = setting.Os.Length == 0 ||
                            setting.Os.Contains(_appEnvironment.Value.PlatformVersion);
            var architectureMatches = setting.Architecture.Length == 0 ||
                                      setting.Architecture.Contains(_appEnvironment.Value.Architecture);
            var channelMatches = setting.Channel.Length == 0 ||
                                 setting.Channel.Contains(_appEnvironment.Value.Channel);
            var appVersionMatches = IsAppVersionValid(setting.AppVersion);
            // The custom validator runs only after all built-in checks pass, because &&
            // short-circuits.
            if (osMatches && architectureMatches && channelMatches &&
                appVersionMatches &&
                _customValidator.Validate(setting.Additional, feature))
            {
                return setting;
            }
        }

        return null;
    }

    /// <summary>
    /// A comparator outside the listed cases rejects the setting. Example: a setting "&gt;=2.0"
    /// with app version 2.1 gives true; with 1.9 it gives false.
    /// </summary>
    internal bool IsAppVersionValid(VersionComparator appVersion)
    {
        // if app version does not require check, return true
        // if application version requires check, check if it is valid. Return
        // true if version matches
        return appVersion.ComparisonOperator switch
        {
            Comparator.Equal => _appEnvironment.Value.AppVersion == appVersion.AppVersion,
            Comparator.GreaterThan => _appEnvironment.Value.AppVersion > appVersion.AppVersion,
            Comparator.LessThan => _appEnvironment.Value.AppVersion < appVersion.AppVersion,
            Comparator.GreaterThanOrEqual => _appEnvironment.Value.AppVersion >= appVersion.AppVersion,
            Comparator.LessThanOrEqual => _appEnvironment.Value.AppVersion <= appVersion.AppVersion,
            Comparator.NotComparable => true,
            _ => false
        };
    }
}
