/*
 * Runs the static MeshnetDiagnostics.DisableAuditPolicy call as one busy-marked action, and
 * disables itself while any AppBusyMessage reports busy.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class DisableAuditPolicyViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ILogger<DisableAuditPolicyViewModel> _logger;
    private bool _canDisableAuditPolicy;

    public DisableAuditPolicyViewModel(
        IEventAggregator eventAggregator,
        ILogger<DisableAuditPolicyViewModel> logger)
    {
        _eventAggregator = eventAggregator;
        _logger = logger;
        _canDisableAuditPolicy = true;
    }

    /// <summary>
    /// Under Caliburn.Micro's Can-prefix convention, this property guards the DisableAuditPolicy
    /// action.
    /// </summary>
    public bool CanDisableAuditPolicy
    {
        get => _canDisableAuditPolicy;
        set => Set(ref _canDisableAuditPolicy, value);
    }

    /// <summary>
    /// This synchronous handler form applies the same rule as HandleAsync.
    /// </summary>
    public void Handle(AppBusyMessage message) => CanDisableAuditPolicy = message.IsBusy is false;

    public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        CanDisableAuditPolicy = message.IsBusy is false;
        return Task.CompletedTask;
    }

    public async Task DisableAuditPolicy()
    {
        try
        {
            // Busy true is published first, which also disables this action through its own
            // handler.
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
            _logger.LogInformation($"Disabling audit policy...");
            await MeshnetDiagnostics.DisableAuditPolicy();
            _logger.LogInformation($"Audit policy was disabled successfully");
        }
        catch (Exception e)
        {
            // Errors are logged and swallowed; the finally block still clears busy, so the other
            // actions become available again.
            _logger.LogError(e, $"Error disabling Audit policy");
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
        }
    }
}
