using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection;

/// <summary>
/// Asks before a threat is removed from the protection history; closing without a choice cancels.
/// </summary>
public sealed class RemoveFromHistoryConfirmationViewModel : ConfirmationDialogViewModel
{
    public IAsyncRelayCommand RemoveCommand { get; }

    public RemoveFromHistoryConfirmationViewModel(ICommandFactory commandFactory) : base(commandFactory)
    {
        RemoveCommand = commandFactory.Create(nameof(RemoveCommand), ct => Accept());
    }
}
