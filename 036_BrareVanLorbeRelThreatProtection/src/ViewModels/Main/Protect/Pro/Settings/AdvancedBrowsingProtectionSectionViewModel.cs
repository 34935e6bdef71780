using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Settings;

/// <summary>
/// Advanced browsing protection section of the settings screen; it leads to the feature's screens.
/// </summary>
public sealed class AdvancedBrowsingProtectionSectionViewModel : Screen
{
    public IAsyncRelayCommand NavigateToMaliciousWebsiteBlockerCommand { get; }
    public IAsyncRelayCommand NavigateToScamAndFraudAlertCommand { get; }

    public AdvancedBrowsingProtectionSectionViewModel(ICommandFactory commandFactory, INavigator navigator)
    {
        NavigateToMaliciousWebsiteBlockerCommand = commandFactory.Create(nameof(NavigateToMaliciousWebsiteBlockerCommand), (CancellationToken _) => navigator.NavigateToMaliciousWebsiteBlocker());
        NavigateToScamAndFraudAlertCommand = commandFactory.Create(nameof(NavigateToScamAndFraudAlertCommand), (CancellationToken _) => navigator.NavigateToScamAndFraudAlert());
    }
}
