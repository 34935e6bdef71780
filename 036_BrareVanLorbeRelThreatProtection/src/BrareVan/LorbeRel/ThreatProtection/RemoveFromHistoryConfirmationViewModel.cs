using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection;

/// <summary>
/// Asks before a threat is removed from the protection history; closing without a choice cancels.
/// </summary>
public sealed class RemoveFromHistoryConfirmationViewModel : Screen, IDialog<ConfirmationDialogResult>
{
    public ConfirmationDialogResult Result { get; private set; } = ConfirmationDialogResult.Cancel;

    public IAsyncRelayCommand RemoveCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }

    public RemoveFromHistoryConfirmationViewModel(ICommandFactory commandFactory)
    {
        RemoveCommand = commandFactory.Create(nameof(RemoveCommand), ct => Close(ConfirmationDialogResult.Accept));
        CancelCommand = commandFactory.Create(nameof(CancelCommand), ct => Close(ConfirmationDialogResult.Cancel));
    }

    private Task Close(ConfirmationDialogResult result)
    {
        Result = result;
        return TryCloseAsync(result == ConfirmationDialogResult.Accept);
    }
}
