using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.LeapOnboarding;

/// <summary>
/// Asks to restart Firefox so that its protection takes effect; closing without a choice cancels.
/// </summary>
public sealed class FirefoxDemanderDialogViewModel : Screen, IDialog<ConfirmationDialogResult>
{
    public ConfirmationDialogResult Result { get; private set; } = ConfirmationDialogResult.Cancel;

    public IAsyncRelayCommand RestartNowCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }

    public FirefoxDemanderDialogViewModel(ICommandFactory commandFactory)
    {
        RestartNowCommand = commandFactory.Create(nameof(RestartNowCommand), ct => Close(ConfirmationDialogResult.Accept));
        CancelCommand = commandFactory.Create(nameof(CancelCommand), ct => Close(ConfirmationDialogResult.Cancel));
    }

    private Task Close(ConfirmationDialogResult result)
    {
        Result = result;
        return TryCloseAsync(result == ConfirmationDialogResult.Accept);
    }
}
