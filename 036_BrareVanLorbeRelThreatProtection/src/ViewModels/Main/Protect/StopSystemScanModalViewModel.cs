/*
 * A confirmation dialog for stopping a system scan. Each command stores its answer in Result and
 * then closes the dialog, passing true for stop and false for cancel.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using System.Threading;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect;

public sealed class StopSystemScanModalViewModel : Screen, IDialog<ConfirmationDialogResult>
{
    /// <summary>
    /// Starts as Cancel, so a dialog closed by other means reports Cancel.
    /// </summary>
    private ConfirmationDialogResult _result = ConfirmationDialogResult.Cancel;

    public ConfirmationDialogResult Result
    {
        get => _result;
        private set
        {
            if (_result != value)
            {
                _result = value;
                NotifyOfPropertyChange();
            }
        }
    }

    public IAsyncRelayCommand StopScanCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }

    public StopSystemScanModalViewModel(ICommandFactory commandFactory)
    {
        StopScanCommand = commandFactory.Create(nameof(StopScanCommand), OnStopScan);
        CancelCommand = commandFactory.Create(nameof(CancelCommand), OnCancel);
    }

    private async Task OnStopScan(CancellationToken ct)
    {
        // Result is set before closing, so it already holds Accept when the caller reads it after
        // the close.
        Result = ConfirmationDialogResult.Accept;
        await TryCloseAsync(true);
    }

    private async Task OnCancel(CancellationToken ct)
    {
        Result = ConfirmationDialogResult.Cancel;
        await TryCloseAsync(false);
    }
}
