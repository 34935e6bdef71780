/*
 * Activation strategy that calls OnActivate on the current segment's instance when it implements
 * IActivateAware, and reports whether it did; the parent is never consulted.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.Shell.Navigation.State;

namespace BrareVan.LorbeRel.Shell.Navigation.Activation.Strategies;

internal partial class ActivateAwareInvoker : IInstanceActivationStrategy
{
    private readonly ILogger<ActivateAwareInvoker> _logger;

    public ActivateAwareInvoker(ILogger<ActivateAwareInvoker> logger)
    {
        _logger = logger;
    }

    public async Task<bool> Activate(NavigationState state, CancellationToken ct)
    {
        var instance = state.Current.Instance;

        // A null instance fails this pattern test too, so it yields false rather than throwing.
        if (instance is not IActivateAware activateAware)
        {
            return false;
        }

        LogInvokingOnactivate(state.Current);

        await activateAware.OnActivate(ct);

        return true;
    }

    [LoggerMessage(LogLevel.Debug, "Invoking 'OnActivate' for '{instance}'")]
    private partial void LogInvokingOnactivate(NavigationRequestSegment instance);
}
