using CommunityToolkit.Mvvm.Input;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.LeapOnboarding;

/// <summary>
/// Asks to restart Firefox so that its protection takes effect; closing without a choice cancels.
/// </summary>
public sealed class FirefoxDemanderDialogViewModel : ConfirmationDialogViewModel
{
    public IAsyncRelayCommand RestartNowCommand { get; }

    public FirefoxDemanderDialogViewModel(ICommandFactory commandFactory) : base(commandFactory)
    {
        RestartNowCommand = commandFactory.Create(nameof(RestartNowCommand), ct => Accept());
    }
}
