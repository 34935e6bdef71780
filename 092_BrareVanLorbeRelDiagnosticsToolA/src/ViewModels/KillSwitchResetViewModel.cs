using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;
using Caliburn.Micro;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;

/// <summary>
/// Disabled while any tool reports busy, so it cannot overlap with another operation.
/// </summary>
public class KillSwitchResetViewModel : Screen, IHandle<AppBusyMessage>
{
    private readonly IKillSwitchReset _killSwitchReset;
    private readonly IEventAggregator _eventAggregator;
    private bool _canKillSwitchReset;

    public KillSwitchResetViewModel(IKillSwitchReset killSwitchReset, IEventAggregator eventAggregator)
    {
        _killSwitchReset = killSwitchReset;
        _eventAggregator = eventAggregator;
        _canKillSwitchReset = true;
    }

    public bool CanKillSwitchReset
    {
        get => _canKillSwitchReset;
        set => Set(ref _canKillSwitchReset, value);
    }

    /// <summary>
    /// The reset runs off the UI thread; an exception from it is caught and the busy state is still
    /// cleared.
    /// </summary>
    public async void KillSwitchReset()
    {
        await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(true));
        try
        {
            await Task.Run(ResetKillSwitch);
        }
        catch (Exception)
        {
            // The reset failed; the busy state is still cleared below.
        }
        finally
        {
            await _eventAggregator.PublishOnUIThreadAsync(new AppBusyMessage(false));
        }
    }

    public async Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
    {
        CanKillSwitchReset = message.IsBusy is false;
        await Task.CompletedTask;
    }
    /// <summary>
    /// Functionality is reset before settings, in that order.
    /// </summary>
    private async Task ResetKillSwitch()
    {
        _killSwitchReset.ResetKillSwitchFunctionality();
        _killSwitchReset.ResetKillSwitchSettings();
        await Task.CompletedTask;
    }
}
