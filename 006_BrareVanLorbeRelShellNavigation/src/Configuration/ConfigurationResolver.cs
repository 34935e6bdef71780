/*
 * Looks up the navigation target configuration for the segment being processed and stores it on
 * the navigation state as one pipeline step. Configurations are keyed services whose key is the
 * current segment's name, and they are resolved from a fresh scope on each call. No match stores
 * null, and several matches keep the first one with a warning.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Navigation.State;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Navigation.Configuration;

internal partial class ConfigurationResolver : INavigationPipelineProcessor
{
    private readonly IAppServiceProvider _appServiceProvider;
    private readonly ILogger<ConfigurationResolver> _logger;

    public ConfigurationResolver(IAppServiceProvider appServiceProvider, ILogger<ConfigurationResolver> logger)
    {
        _appServiceProvider = appServiceProvider;
        _logger = logger;
    }

    public Task Process(NavigationState state, CancellationToken ct)
    {
        // Runs synchronously, and the result, null included, replaces the configuration on the
        // state on every call.
        var configuration = GetConfigurationForSegment(state);
        state.SetConfiguration(configuration);
        return Task.CompletedTask;
    }

    private NavigationTargetConfiguration? GetConfigurationForSegment(NavigationState state)
    {
        using var iocScope = _appServiceProvider.CreateScope();
        var current = state.Current;
        // The key is the segment name, so segment "Settings" finds every
        // NavigationTargetConfiguration registered under key "Settings", in the order they were
        // registered.
        var configurations = iocScope.GetKeyedServices<NavigationTargetConfiguration>(current.Name).ToArray();
        if (configurations is null || configurations.Length == 0)
        {
            LogCouldNotFindConfigurationForSegmentName(current.Name);
            return null;
        }
        else if (configurations.Length > 1)
        {
            LogFoundMoreThanOneNavigationConfigurationForSegmentNameDefaultToFirst(current.Name);
        }
        return configurations[0];
    }

    [LoggerMessage(LogLevel.Debug, "Could not find configuration for segment '{name}'")]
    private partial void LogCouldNotFindConfigurationForSegmentName(string name);

    [LoggerMessage(LogLevel.Warning, "Found more than one navigation configuration for segment '{name}', defaulting to first")]
    private partial void LogFoundMoreThanOneNavigationConfigurationForSegmentNameDefaultToFirst(string name);
}
