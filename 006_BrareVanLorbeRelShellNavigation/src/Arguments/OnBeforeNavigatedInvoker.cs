/*
 * Pipeline step that runs the current instance's before-navigation callback. If the instance
 * implements IBeforeNavigation, OnBeforeNavigation receives a NavigationArgs built from the
 * segment and its arguments; otherwise the step does nothing.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.Shell.Navigation.Activation;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Arguments;

internal partial class OnBeforeNavigatedInvoker : INavigationPipelineProcessor
{
    private readonly ILogger<OnBeforeNavigatedInvoker> _logger;

    public OnBeforeNavigatedInvoker(ILogger<OnBeforeNavigatedInvoker> logger)
    {
        _logger = logger;
    }

    public async Task Process(NavigationState state, CancellationToken ct)
    {
        if (state.Current.Instance is not IBeforeNavigation beforeNavigation)
        {
            return;
        }

        LogInvokingOnBeforeNavigated();

        // Built from the same two segment fields that the after-navigation step uses.
        var args = new NavigationArgs(state.Current.Segment, state.Current.Args);

        await beforeNavigation.OnBeforeNavigation(args, ct);
    }

    [LoggerMessage(LogLevel.Debug, "Invoking 'OnBeforeNavigated'")]
    private partial void LogInvokingOnBeforeNavigated();
}
