using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels;

/// <summary>
/// A yes/cancel dialog: the subclass names its accept command; closing without a choice cancels.
/// </summary>
public abstract class ConfirmationDialogViewModel : Screen, IDialog<ConfirmationDialogResult>
{
    protected ConfirmationDialogViewModel(ICommandFactory commandFactory)
    {
        CancelCommand = commandFactory.Create(nameof(CancelCommand), ct => Close(ConfirmationDialogResult.Cancel));
    }

    public ConfirmationDialogResult Result { get; private set; } = ConfirmationDialogResult.Cancel;

    public IAsyncRelayCommand CancelCommand { get; }

    protected Task Accept() => Close(ConfirmationDialogResult.Accept);

    private Task Close(ConfirmationDialogResult result)
    {
        Result = result;
        return TryCloseAsync(result == ConfirmationDialogResult.Accept);
    }
}
