/*
 * Serves configuration values from an in-memory cache that is refilled when it expires. A refill
 * tries the downloaded remote config first, then the locally saved copy, then an empty set. Every
 * GetValue overload goes through GetCachedConfig, which holds an async lock so only one caller
 * refills at a time. A successful download is stamped with its retrieval time and written to the
 * local file, so it can serve as the fallback later. The cache entry lives for the number of
 * minutes given under the config's own duration key, or one day by default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Threading.Tasks;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Common.Concurrency;

namespace LorbeRel.Service.RemoteConfig;

public class CdnBasedConfigManager : IConfigManager, IDisposable
{
    private const string RemoteSettingsRetrievalDateKey = "RemoteSettingsRetrievalDate";
    private const string RemoteConfigCacheDurationKey = "remoteConfigCacheDurationMinutes";
    private const string CacheKey = "remoteSettings";
    private const string ErrorsToIgnoreBugsnagKey = "ErrorsToIgnoreBugsnag";
    private const string ErrorsToIgnoreFendaToKey = "ErrorsToIgnoreFendaTo";
    /// <summary>
    /// One day in minutes: 24 × 60 = 1440.
    /// </summary>
    private const int RemoteConfigCacheDurationMinutesDefault = 24 * 60;

    private readonly ILocalConfigManager _localConfigManager;
    private readonly IRemoteConfigProvider _remoteConfigProvider;
    private readonly CachingService _cache;
    private readonly MemoryCache _memoryCache;
    private readonly ILogger _log;
    /// <summary>
    /// Serialises cache checks and refills, so concurrent readers don't each fetch the config.
    /// </summary>
    private readonly AsyncLock _asyncLock;

    public CdnBasedConfigManager(IRemoteConfigProvider remoteConfigProvider, ILocalConfigManager localConfigManager, ILogger<CdnBasedConfigManager> log)
    {
        _remoteConfigProvider = remoteConfigProvider;
        _localConfigManager = localConfigManager;
        _log = log;
        _memoryCache = new MemoryCache(new MemoryCacheOptions());
        _cache = new CachingService(new MemoryCacheProvider(_memoryCache));
        _asyncLock = new AsyncLock();
    }

    public async Task<string> GetValue(string key, string defaultValue)
    {
        // A key that is present but holds null also yields the default.
        return (await GetCachedConfig(key)).Configuration.TryGetValue(key, out var value)
            ? value ?? defaultValue
            : defaultValue;
    }

    public async Task<int> GetValue(string key, int defaultValue)
    {
        // Missing keys and values that don't parse as an int, such as "abc" or "3.5", yield the
        // default.
        return (await GetCachedConfig(key)).Configuration.TryGetValue(key, out var value) && int.TryParse(value, out var result)
            ? result
            : defaultValue;
    }

    /// <summary>
    /// Reads the value as a string and converts it with T's TypeDescriptor converter. Blank values
    /// and any conversion failure return defaultValue.
    /// </summary>
    public async Task<T> GetValue<T>(string key, T defaultValue = default)
    {
        try
        {
            // Passing an empty default makes a missing key fall into the blank check below.
            var configValue = await GetValue(key, string.Empty);
            return string.IsNullOrWhiteSpace(configValue)
                ? defaultValue
                : (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromString(configValue);
        }
        catch
        {
            return defaultValue;
        }
    }

    private async Task<ConfigResponse> GetCachedConfig(string key)
    {
        // The lock covers both the lookup and the refill, so callers that arrive during a refill
        // wait and then get the newly cached entry.
        using (await _asyncLock.LockAsync())
        {
            var configResponse = await _cache.GetAsync<ConfigResponse>(CacheKey);
            LogConfigSource(key, configResponse);
            if (configResponse == null)
            {
                configResponse = await GetConfig();
                var configDuration = GetConfigDuration(configResponse.Configuration);
                // Expiry is absolute from now; a duration of 60 caches for one hour. Fallback
                // results are cached too, so after a failed download no retry happens until the
                // entry expires.
                _cache.Add(CacheKey, configResponse, DateTime.Now.AddMinutes(configDuration));
            }

            return configResponse;
        }
    }

    private void LogConfigSource(string key, ConfigResponse config)
    {
        // Only lookups of the two error-ignore keys are logged; a null cache hit is logged as
        // coming from the CDN.
        if (key == ErrorsToIgnoreBugsnagKey || key == ErrorsToIgnoreFendaToKey)
        {
            _log.LogInformation("Getting remote config from {source}",
                config == null
                    ? "CDN"
                    : "cache");
        }
    }

    private static int GetConfigDuration(IDictionary<string, string> configValues)
    {
        // A missing or non-integer value falls back to 1440; zero or a negative number is used as
        // given.
        return !configValues.ContainsKey(RemoteConfigCacheDurationKey) || !int.TryParse(configValues[RemoteConfigCacheDurationKey], out var cacheDuration)
            ? RemoteConfigCacheDurationMinutesDefault
            : cacheDuration;
    }

    /// <summary>
    /// Each failed source is logged and the next one is tried; the final empty config means this
    /// method returns instead of throwing.
    /// </summary>
    private async Task<ConfigResponse> GetConfig()
    {
        try
        {
            return await UpdateCurrentLocalConfigWithRemoteConfig();
        }
        catch (Exception e)
        {
            _log.LogError(e, "Unable to retrieve remote settings");
        }

        try
        {
            return _localConfigManager.GetLocalConfig();
        }
        catch (Exception e)
        {
            _log.LogError(e, "Unable to retrieve local settings");
        }

        return new ConfigResponse { Configuration = new System.Collections.Generic.Dictionary<string, string>() };
    }

    /// <summary>
    /// Attempts to get remote config and store it locally
    /// </summary>
    /// <returns>Result of the config request</returns>
    /// <exception cref="HttpRequestException">When response body is empty or incorrect</exception>
    private async Task<ConfigResponse> UpdateCurrentLocalConfigWithRemoteConfig()
    {
        var config = await _remoteConfigProvider.GetRemoteConfigAsync();
        // A null response, a null map or an empty map all count as failure, which GetConfig
        // answers by falling back to the local file.
        if (config?.Configuration == null || config.Configuration.Count == 0)
        {
            throw new HttpRequestException("Unable to get settings file or the file is empty");
        }

        // The round-trip "O" timestamp goes into the config itself, so it is also saved to the
        // local file and returned to callers as a normal key.
        config.Configuration[RemoteSettingsRetrievalDateKey] = DateTime.Now.ToString("O");
        _log.LogInformation("Getting remote config finished");
        // A failed local write is only logged; the downloaded config is still returned and cached.
        try
        {
            _localConfigManager.Write(config);
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to write to remote settings file");
        }
        return config;
    }

    public void Dispose()
    {
        _memoryCache?.Dispose();
    }
}
