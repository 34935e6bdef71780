/*
 * Pipeline step that applies or removes the shell window's size constraints according to the
 * current segment's configuration, using a window controller from a new async scope.
 */
using System.Threading.Tasks;
using System.Threading;
using BrareVan.LorbeRel.Shell.Navigation.State;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions;
using System;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Shell.Navigation.Window;

internal partial class SizeConstraintSetter : INavigationPipelineProcessor
{
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<SizeConstraintSetter> _logger;

    public SizeConstraintSetter(
        IServiceProvider serviceProvider,
        ILogger<SizeConstraintSetter> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public async Task Process(NavigationState state, CancellationToken ct)
    {
        // Disposed asynchronously when Process returns, after the controller calls.
        await using var serviceScope = _serviceProvider.CreateAsyncScope();
        var windowController = serviceScope.ServiceProvider.GetRequiredService<IShellWindowController>();

        // Constrained segments get the default size before constraints apply; any other segment
        // clears constraints, so limits set for an earlier segment do not carry over.
        if (state.Current.Configuration.ConstrainWindow)
        {
            windowController.SetDefaultWindowSize();
            windowController.ConstrainWindow();
            LogWindowConstraintsApplied();
            return;
        }

        windowController.ClearConstraints();
    }

    [LoggerMessage(
        Level = LogLevel.Debug,
        Message = "Window constraints applied")]
    private partial void LogWindowConstraintsApplied();
}
