/*
 * Creates FeatureConfig instances that share one set of dependencies captured at construction:
 * JSON provider, repository, validator, logger factory, lazy environment, settings and lifetime
 * reporter. Each Create call builds a new instance with its own cache provider for the given
 * config name, while the same lazy environment object is handed to all of them, so a channel
 * change made through one instance affects matching in every instance.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using Microsoft.Extensions.Logging;

namespace FeatureConfig;

internal class FeatureConfigFactory : IFeatureConfigFactory
{
    private readonly IJsonProvider _jsonProvider;
    private readonly IJsonRepository _repository;
    private readonly ICustomValidator _customValidator;
    private readonly ILoggerFactory _loggerFactory;
    private readonly Lazy<AppEnvironment> _environment;
    private readonly ConfigSettings _settings;
    private readonly IFeatureConfigLifetimeEventsReporter _lifetimeEventsReporter;

    public FeatureConfigFactory(IJsonProvider jsonProvider, IJsonRepository repository, ICustomValidator customValidator, ILoggerFactory loggerFactory, Lazy<AppEnvironment> environment, ConfigSettings settings, IFeatureConfigLifetimeEventsReporter lifetimeEventsReporter)
    {
        _jsonProvider = jsonProvider;
        _repository = repository;
        _customValidator = customValidator;
        _loggerFactory = loggerFactory;
        _environment = environment;
        _settings = settings;
        _lifetimeEventsReporter = lifetimeEventsReporter;
    }

    /// <summary>
    /// Nothing is cached here: two calls with the same name give two independent instances backed
    /// by the same repository.
    /// </summary>
    public IFeatureConfig Create(string configName) =>
        new FeatureConfig(_jsonProvider, _repository, _loggerFactory, _customValidator, _environment, _settings, configName, _lifetimeEventsReporter);
}
