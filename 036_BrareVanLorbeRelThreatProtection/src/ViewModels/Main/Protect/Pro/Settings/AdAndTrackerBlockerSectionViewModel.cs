using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Settings;

/// <summary>
/// Ad and tracker blocker section of the settings screen; it leads to the feature's screens.
/// </summary>
public sealed class AdAndTrackerBlockerSectionViewModel : Screen
{
    public IAsyncRelayCommand NavigateToAdBlockerCommand { get; }
    public IAsyncRelayCommand NavigateToTrackerBlockerCommand { get; }

    public AdAndTrackerBlockerSectionViewModel(ICommandFactory commandFactory, INavigator navigator)
    {
        NavigateToAdBlockerCommand = commandFactory.Create(nameof(NavigateToAdBlockerCommand), (CancellationToken _) => navigator.NavigateToAdBlocker());
        NavigateToTrackerBlockerCommand = commandFactory.Create(nameof(NavigateToTrackerBlockerCommand), (CancellationToken _) => navigator.NavigateToTrackerBlocker());
    }
}
