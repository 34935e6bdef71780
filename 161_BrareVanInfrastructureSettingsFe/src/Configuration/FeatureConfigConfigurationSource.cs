using System.Globalization;
using System.Text.Json;
using FeatureConfig;
using FeatureConfig.Abstractions;
using FeatureConfig.Abstractions.Contracts;
using Microsoft.Extensions.Configuration;
using BrareVan.Infrastructure.Settings.IO;
using BrareVan.Infrastructure.Settings.Utils;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Configuration;

internal sealed class FeatureConfigConfigurationSource : IConfigurationSource
{
    private readonly FeatureConfigConfiguration _configuration;

    public FeatureConfigConfigurationSource(FeatureConfigConfiguration configuration) => _configuration = configuration;

    public IConfigurationProvider Build(IConfigurationBuilder builder) => new FeatureConfigConfigurationProvider(_configuration);
}

/// <summary>
/// Serves the values of the cached (already validated) feature configs that match this app, and
/// reloads when a cached file changes. It never downloads.
/// </summary>
internal sealed class FeatureConfigConfigurationProvider : ConfigurationProvider, IDisposable
{
    private readonly FeatureConfigConfiguration _configuration;
    private readonly IFeatureConfigFactory _factory;
    private readonly SafeThrottledFileWatcher _watcher;

    public FeatureConfigConfigurationProvider(FeatureConfigConfiguration configuration)
    {
        ArgumentException.ThrowIfNullOrEmpty(configuration.Path, nameof(configuration.Path));
        _configuration = configuration;
        var metadata = configuration.Version is null ? AppMetadata.Default : new AppMetadata(configuration.Version);
        _factory = new FeatureConfigFactoryBuilder()
            .WithBridaLiaEnvironment(metadata)
            .WithFileBackedCache(configuration.Path)
            .WithFileProvider(new CacheOnlyFileProvider())
            .Build();
        _watcher = new SafeThrottledFileWatcher(Path.Combine(configuration.Path, "*." + Consts.JsonExtension));
        _watcher.Changed += () =>
        {
            Load();
            OnReload();
        };
    }

    public override void Load()
    {
        var data = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
        foreach (var file in Files())
        {
            foreach (var (feature, value) in _factory.Create(file.Name).GetAll())
            {
                Add(data, file.UseNameAsPrefix ? SettingsKeyBuilder.CombineKeys(file.Name, feature) : feature, value);
            }
        }

        Data = data;
    }

    private IEnumerable<FeatureConfigFile> Files() =>
        _configuration.Files.Count > 0 || !Directory.Exists(_configuration.Path)
            ? _configuration.Files
            : Directory.EnumerateFiles(_configuration.Path, "*." + Consts.JsonExtension)
                .Select(file => FeatureConfigFile.NameAsPrefix(Path.GetFileNameWithoutExtension(file)));

    /// <summary>
    /// Complex (JSON) values are flattened into child keys, as a JSON configuration file would be.
    /// </summary>
    private static void Add(Dictionary<string, string?> data, string key, object? value)
    {
        switch (value)
        {
            case JsonElement { ValueKind: JsonValueKind.Object } element:
                foreach (var property in element.EnumerateObject())
                {
                    Add(data, SettingsKeyBuilder.CombineKeys(key, property.Name), property.Value);
                }

                break;
            case JsonElement { ValueKind: JsonValueKind.Array } element:
                var index = 0;
                foreach (var item in element.EnumerateArray())
                {
                    Add(data, SettingsKeyBuilder.CombineKeys(key, (index++).ToString(CultureInfo.InvariantCulture)), item);
                }

                break;
            case JsonElement element:
                data[key] = element.ValueKind == JsonValueKind.Null ? null : element.ToString();
                break;
            default:
                data[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
                break;
        }
    }

    public void Dispose() => _watcher.Dispose();

    /// <summary>
    /// This source reads the cache only; the downloader (<see cref="Download.FeatureConfigDownloader"/>) fills it.
    /// </summary>
    private sealed class CacheOnlyFileProvider : IFileProvider
    {
        public Task<FileDownloadResult> GetAsync(string fileName, CancellationToken ct) => Task.FromResult(new FileDownloadResult(null, null));
    }
}
