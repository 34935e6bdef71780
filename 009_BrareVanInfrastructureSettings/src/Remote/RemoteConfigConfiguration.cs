using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace BrareVan.Infrastructure.Settings.Remote;

/// <summary>
/// Bound from the "RemoteConfig" section.
/// </summary>
public class RemoteConfigConfiguration
{
    public string Endpoint { get; set; } = string.Empty;

    public string Path { get; set; } = System.IO.Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
        Assembly.GetEntryAssembly()?.GetName().Name ?? "BrareVan",
        "settings_remote.json");

    public TimeSpan RefreshInterval { get; set; } = TimeSpan.FromMinutes(15);

    public IConfigurationSource Build(IConfigurationManager manager, IServiceProvider provider) =>
        new RemoteConfigurationSource(provider, this);
}

/// <summary>
/// Keeps the remote config file at <see cref="RemoteConfigConfiguration.Path"/> up to date once started.
/// </summary>
public sealed class RemoteConfigurationDownloader : IDisposable
{
    private readonly IFileDownloader _fileDownloader;
    private readonly IOptions<RemoteConfigConfiguration> _options;
    private RemoteConfigurationProvider? _provider;

    public RemoteConfigurationDownloader(IFileDownloader fileDownloader, IOptions<RemoteConfigConfiguration> options)
    {
        _fileDownloader = fileDownloader;
        _options = options;
    }

    public void Start()
    {
        ArgumentException.ThrowIfNullOrEmpty(_options.Value.Endpoint, nameof(RemoteConfigConfiguration.Endpoint));
        _provider ??= new RemoteConfigurationProvider(_fileDownloader, _options.Value);
        _provider.Load();
    }

    public void Dispose() => _provider?.Dispose();
}
