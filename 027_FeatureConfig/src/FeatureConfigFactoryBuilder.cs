/*
 * Fluent builder that collects the dependencies for a FeatureConfigFactory; each With method
 * stores one choice and returns the same builder. Defaults are an in-memory repository, a no-op
 * logger factory, a default validator and a 15-minute refresh span, while the file provider and
 * environment have no default and Build rejects their absence. Call order matters:
 * WithFileBackedCache and WithLocallyChangeableFileProvider capture the logger factory current at
 * that moment, and WithLocallyChangeableFileProvider needs the file provider already set and wraps
 * the repository chosen so far.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using FeatureConfig.Helpers;
using FeatureConfig.JsonProviders;
using FeatureConfig.Providers;
using FeatureConfig.Repository;
using FeatureConfig.Validators;
using Microsoft.Extensions.Logging;

namespace FeatureConfig;

public class FeatureConfigFactoryBuilder
{
    private IJsonRepository _repository = new InMemoryJsonRepository();
    private IFileProvider? _provider;
    private IJsonProvider? _jsonProvider;
    private ILoggerFactory _loggerFactory = Microsoft.Extensions.Logging.Abstractions.NullLoggerFactory.Instance;
    private ICustomValidator _customValidator = new DefaultCustomValidator();
    private IFeatureConfigLifetimeEventsReporter? _lifetimeEventsReporter;
    private Lazy<AppEnvironment>? _environment;
    /// <summary>
    /// WithConfigSettings replaces this whole object, including the refresh span.
    /// </summary>
    private ConfigSettings _settings = new() { RefreshTimeSpan = TimeSpan.FromMinutes(15) };

    public FeatureConfigFactoryBuilder WithFileProvider(IFileProvider provider)
    {
        _provider = provider;
        return this;
    }

    public FeatureConfigFactoryBuilder WithBridaLiaEnvironment(IBridaLiaMetadata bridaLiaMetadata)
    {
        // The metadata is read only when the environment is first used, not here.
        _environment = new Lazy<AppEnvironment>(() => AppEnvironmentHelper.CreateBridaLiaEnvironment(bridaLiaMetadata));
        return this;
    }

    public FeatureConfigFactoryBuilder WithInMemoryCache()
    {
        _repository = new InMemoryJsonRepository();
        return this;
    }

    public FeatureConfigFactoryBuilder WithFileBackedCache(string folder)
    {
        // The logger is created now, so WithLogger must be called before this to take effect here.
        _repository = new FileSystemJsonRepository(folder, _loggerFactory.CreateLogger<FileSystemJsonRepository>());
        return this;
    }

    public FeatureConfigFactoryBuilder WithCustomCache(IJsonRepository repository)
    {
        _repository = repository;
        return this;
    }

    public FeatureConfigFactoryBuilder WithConfigSettings(ConfigSettings settings)
    {
        _settings = settings;
        return this;
    }

    public FeatureConfigFactoryBuilder WithAdditionalValidator(ICustomValidator customValidator)
    {
        _customValidator = customValidator;
        return this;
    }

    /// <summary>
    /// Local file could be modified and will not be affected by initial configurations
    /// </summary>
    public FeatureConfigFactoryBuilder WithLocallyChangeableFileProvider()
    {
        var provider = _provider ?? throw new InvalidOperationException("Provider must be set before setting locally changeable file provider.");
        var repository = _repository ?? throw new InvalidOperationException("Repository must be set before setting locally changeable file provider.");
        // Build prefers this stored provider, so later WithFileProvider or cache calls do not
        // change what this wrapper uses.
        _jsonProvider = new LocallyChangeableJsonProvider(new JsonProvider(provider, _loggerFactory.CreateLogger<JsonProvider>()), repository);
        return this;
    }

    public FeatureConfigFactoryBuilder WithLogger(ILoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
        return this;
    }

    public FeatureConfigFactoryBuilder WithLifetimeEventsReporter(IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter)
    {
        _lifetimeEventsReporter = lifetimeEventsReporter;
        return this;
    }

    public IFeatureConfigFactory Build()
    {
        // In practice the file provider and environment must be set through their With calls.
        if (_provider is null || _repository is null || _environment is null || _settings is null)
        {
            throw new ArgumentException("Not all requirements are met");
        }

        return new FeatureConfigFactory(
            _jsonProvider ?? new JsonProvider(_provider, _loggerFactory.CreateLogger<JsonProvider>()),
            _repository,
            _customValidator,
            _loggerFactory,
            _environment,
            _settings,
            _lifetimeEventsReporter!);
    }
}
