/*
 * Runs the static MeshnetDiagnostics.EnableAuditPolicy call as one busy-marked action, and
 * disables itself while any AppBusyMessage reports busy.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

public class EnableAuditPolicyViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly IEventAggregator _eventAggregator;
    private readonly ILogger<EnableAuditPolicyViewModel> _logger;
    private bool _canEnableAuditPolicy;

    public EnableAuditPolicyViewModel(IEventAggregator eventAggregator, ILogger<EnableAuditPolicyViewModel> logger)
    {
        _eventAggregator = eventAggregator;
        _logger = logger;
        _canEnableAuditPolicy = true;
    }

    /// <summary>
    /// Under Caliburn.Micro's Can-prefix convention, this property guards the EnableAuditPolicy
    /// action; it starts true.
    /// </summary>
    public bool CanEnableAuditPolicy
    {
        get => _canEnableAuditPolicy;
        set => Set(ref _canEnableAuditPolicy, value);
    }

    public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        CanEnableAuditPolicy = message.IsBusy is false;
        return Task.CompletedTask;
    }

    public async Task EnableAuditPolicy()
    {
        try
        {
            // Busy true goes out before the call, so every busy handler, this one included,
            // disables its action while the call runs.
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
            _logger.LogInformation($"Enabling audit policy...");
            await MeshnetDiagnostics.EnableAuditPolicy();
            _logger.LogInformation($"Audit policy enabled successfully");
        }
        catch (Exception e)
        {
            // Failures are only logged; the finally publish still returns the app to not busy.
            _logger.LogError(e, $"Error enabling Audit policy");
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
        }
    }
}
