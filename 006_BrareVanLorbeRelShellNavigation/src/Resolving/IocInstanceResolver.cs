/*
 * Creates the view model for the current segment from the application service provider, in a new
 * scope whose lifetime is handed to the navigation state instead of ending here. A missing view
 * model type throws. A type the container cannot supply yields null, which InstanceResolver turns
 * into a NavigationException.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolving;

/// <summary>
/// Resolves an instance of a target via <see cref="IAppServiceProvider"/>.
/// </summary>
/// <param name="appServiceProvider">The application service provider.</param>
/// <param name="logger">The logger instance to use.</param>
internal partial class IocInstanceResolver(IAppServiceProvider appServiceProvider, ILogger<IocInstanceResolver> logger) : IActivationInstanceResolver
{
    private readonly ILogger<IocInstanceResolver> _logger = logger;

    /// <inheritdoc/>
    public object? Resolve(NavigationState state)
    {
        // The scope is not disposed here; it is stored on the state so services resolved from it
        // stay alive with the instance.
        var scope = appServiceProvider.CreateScope();
        var type = state.Current.Configuration.ViewModelType;
        if (type == null)
        {
            throw new NavigationException("View model type cannot be null", state.Uri, state.Current.Name, NavigationStage.ResolveInstance);
        }

        LogAttemptingToResolveAnInstanceOfType(type.Name);
        var instance = scope.GetService(type);
        if (instance == null)
        {
            LogCouldNotResolveInstanceForType(type.Name);
        }
        // The scope is recorded even when no instance was resolved.
        state.SetInstanceScope(scope);
        return instance;
    }
    
    [LoggerMessage(Level = LogLevel.Debug, Message = "Could not resolve instance for '{type}'")]
    partial void LogCouldNotResolveInstanceForType(string type);    
    
    [LoggerMessage(Level = LogLevel.Debug, Message = "Attempting to resolve an instance of '{type}'")]
    partial void LogAttemptingToResolveAnInstanceOfType(string type);
}
