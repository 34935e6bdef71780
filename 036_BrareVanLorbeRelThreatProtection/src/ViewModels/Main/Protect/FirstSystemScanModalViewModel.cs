/*
 * Modal dialog that asks whether to run a first system scan. The dialog result starts as Cancel;
 * the Scan Now command sets it to Accept before closing, while the Cancel command sets it back to
 * Cancel. Each action, and opening the modal, sends an analytics event.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

public sealed class FirstSystemScanModalViewModel : Screen, IDialog<ConfirmationDialogResult>
{
    private readonly IThreatProtectionAnalytics _analytics;

    /// <summary>
    /// Cancel is the default, so a dialog closed any other way reports Cancel.
    /// </summary>
    private ConfirmationDialogResult _result = ConfirmationDialogResult.Cancel;
    public ConfirmationDialogResult Result
    {
        get => _result;
        private set
        {
            if (_result == value)
            {
                return;
            }

            _result = value;
            NotifyOfPropertyChange(nameof(Result));
        }
    }

    public IAsyncRelayCommand ScanNowCommand { get; }
    public IAsyncRelayCommand CancelCommand { get; }

    public FirstSystemScanModalViewModel(
        ICommandFactory commandFactory,
        IThreatProtectionAnalytics analytics)
    {
        _analytics = analytics;

        ScanNowCommand = commandFactory.Create(nameof(ScanNowCommand), OnScanNow);
        CancelCommand = commandFactory.Create(nameof(CancelCommand), OnCancel);
    }

    protected override Task OnActivateAsync(CancellationToken ct)
    {
        _analytics.TabOrScreenShowed("protect_screen", "protect_first_scan_modal");
        return base.OnActivateAsync(ct);
    }

    /// <summary>
    /// Only records analytics. It does not change Result or close the dialog itself, so Result
    /// keeps its current value, which is Cancel by default.
    /// </summary>
    public Task CloseButtonClicked()
    {
        _analytics.ButtonClicked("protect_first_scan_modal", "cancel");
        return Task.CompletedTask;
    }

    private async Task OnScanNow(CancellationToken ct)
    {
        _analytics.ButtonClicked("protect_first_scan_modal", "protect_scan_now");
        // Result must be set before TryCloseAsync, so that whoever reads the dialog result after
        // it closes sees Accept.
        Result = ConfirmationDialogResult.Accept;
        await TryCloseAsync(true);
    }

    private async Task OnCancel(CancellationToken ct)
    {
        _analytics.ButtonClicked("protect_first_scan_modal", "cancel");
        Result = ConfirmationDialogResult.Cancel;
        await TryCloseAsync(false);
    }
}
