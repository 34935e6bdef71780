/*
 * Keeps one feature config per configured file in sync with a remote endpoint on a background
 * loop. Start validates Path and Endpoint, builds a factory with a file-backed cache at Path and a
 * remote file provider, then runs RefreshLoop on the thread pool until Dispose cancels the shared
 * token source. Options are read through CurrentValue on each pass, so interval changes apply on
 * the next pass, but the file list, cache path and endpoint are fixed once Initialize has run.
 */
using System.Collections.ObjectModel;
using FeatureConfig;
using FeatureConfig.Abstractions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.Infrastructure.Settings.FeatureConfig.Configuration;
using BrareVan.Infrastructure.Settings.FeatureConfig.FileProviders;
using BrareVan.Infrastructure.Settings.Remote;

namespace BrareVan.Infrastructure.Settings.FeatureConfig.Download;

public sealed class FeatureConfigDownloader : IDisposable
{
    private readonly IFileDownloader _fileDownloader;
    private readonly IOptionsMonitor<FeatureConfigDownloadConfiguration> _config;
    private readonly ILoggerFactory _loggerFactory;
    private readonly ILogger<FeatureConfigDownloader> _logger;
    /// <summary>
    /// Shared by RefreshLoop and Dispose; cancelling it ends the loop along with any pending
    /// Synchronize call or delay.
    /// </summary>
    private readonly CancellationTokenSource _cancellation;
    /// <summary>
    /// Starts empty and is replaced as a whole by Initialize rather than mutated.
    /// </summary>
    private ReadOnlyCollection<IFeatureConfig> _files;

    public FeatureConfigDownloader(
        IFileDownloader fileDownloader,
        IOptionsMonitor<FeatureConfigDownloadConfiguration> config,
        ILoggerFactory loggerFactory)
    {
        _fileDownloader = fileDownloader;
        _config = config;
        _loggerFactory = loggerFactory;
        _logger = loggerFactory.CreateLogger<FeatureConfigDownloader>();
        _cancellation = new CancellationTokenSource();
        _files = new List<IFeatureConfig>().AsReadOnly(); // Initialize with empty collection
    }

    /// <summary>
    /// Callers cannot await this method, which returns at its first yielding await. Every
    /// exception, including the validation failures from Initialize, is logged here instead of
    /// reaching the caller.
    /// </summary>
    public async void Start()
    {
        try
        {
            Initialize();
            await Task.Run(RefreshLoop).ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
            _logger.LogWarning("Feature config refresh cancelled");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error while downloading feature config");
        }
    }

    private void Initialize()
    {
        // Throws before anything is built; Start catches and logs the exception, so the loop never
        // runs.
        ArgumentException.ThrowIfNullOrEmpty(_config.CurrentValue.Path, nameof(FeatureConfigDownloadConfiguration.Path));
        ArgumentException.ThrowIfNullOrEmpty(_config.CurrentValue.Endpoint, nameof(FeatureConfigDownloadConfiguration.Endpoint));

        var builder = new FeatureConfigFactoryBuilder()
            .WithBridaLiaEnvironment(AppMetadata.Default)
            .WithLogger(_loggerFactory)
            .WithFileBackedCache(_config.CurrentValue.Path)
            .WithFileProvider(new RemoteFileProvider(_config.CurrentValue.Endpoint, _fileDownloader));

        // The locally changeable provider is added only when AllowLocalChange is true at the time
        // Start runs.
        if (_config.CurrentValue.AllowLocalChange)
        {
            builder.WithLocallyChangeableFileProvider();
        }

        var factory = builder.Build();

        var files = new List<IFeatureConfig>();
        // Creates one config per entry from its Name. An empty Files list leaves the loop doing
        // nothing but waiting between passes.
        foreach (var file in _config.CurrentValue.Files)
        {
            var featureConfig = factory.Create(file.Name);
            files.Add(featureConfig);
        }
        _files = files.AsReadOnly();
    }

    private async Task RefreshLoop()
    {
        var ct = _cancellation.Token;
        while (!ct.IsCancellationRequested)
        {
            try
            {
                // All files sync in parallel. If any sync fails, the whole pass falls to the error
                // delay: with the defaults, the next attempt comes three minutes later instead of
                // fifteen.
                await Task.WhenAll(_files.Select(provider => provider.Synchronize(ct))).ConfigureAwait(false);
                await Task.Delay(_config.CurrentValue.RefreshInterval, ct).ConfigureAwait(false);
            }
            catch (OperationCanceledException) when (ct.IsCancellationRequested)
            {
                // Ignore cancellation to prevent crashing background task on app exit
            }
            catch
            {
                // Prevent a flood of requests after failure
                await Task.Delay(_config.CurrentValue.DelayAfterError, ct).ConfigureAwait(false);
            }
        }
    }

    public void Dispose()
    {
        // Wakes a pending delay with OperationCanceledException. During a normal pass the loop
        // swallows it and exits; during the error delay it escapes the loop, and Start logs it as
        // a warning.
        _cancellation.Cancel();
        _cancellation.Dispose();
    }
}
