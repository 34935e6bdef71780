/*
 * Pipeline step that runs the current instance's after-navigation callback. If the instance
 * implements IAfterNavigation, OnAfterNavigation receives a NavigationArgs built from the segment
 * and its arguments; otherwise the step does nothing.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.Shell.Navigation.Activation;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Arguments;

internal partial class OnAfterNavigatedInvoker : INavigationPipelineProcessor
{
    private readonly ILogger<OnAfterNavigatedInvoker> _logger;

    public OnAfterNavigatedInvoker(ILogger<OnAfterNavigatedInvoker> logger)
    {
        _logger = logger;
    }

    public async Task Process(NavigationState state, CancellationToken ct)
    {
        if (state.Current.Instance is not IAfterNavigation afterNavigation)
        {
            return;
        }

        LogInvokingOnAfterNavigation();

        // The arguments are rebuilt from the current segment on each call rather than cached.
        var args = new NavigationArgs(state.Current.Segment, state.Current.Args);

        await afterNavigation.OnAfterNavigation(args, ct);
    }

    [LoggerMessage(LogLevel.Debug, "Invoking 'OnAfterNavigation'")]
    private partial void LogInvokingOnAfterNavigation();
}
