using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.ThreatProtection.UI.Extensions;
using BrareVan.UI.Commands;
using ConductorAllActive = Caliburn.Micro.Conductor<Caliburn.Micro.Screen>.Collection.AllActive;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Main.Protect.Pro.Settings;

/// <summary>
/// The advanced settings screen: its three feature sections are activated with it.
/// </summary>
public sealed class SettingsViewModel : ConductorAllActive
{
    private readonly INavigator _navigator;

    public AntiMalwareSectionViewModel AntiMalware { get; }
    public AdvancedBrowsingProtectionSectionViewModel AdvancedBrowsingProtection { get; }
    public AdAndTrackerBlockerSectionViewModel AdAndTrackerBlocker { get; }
    public IAsyncRelayCommand NavigateBackCommand { get; }

    public SettingsViewModel(ICommandFactory commandFactory, INavigator navigator, AntiMalwareSectionViewModel antiMalware,
        AdvancedBrowsingProtectionSectionViewModel advancedBrowsingProtection, AdAndTrackerBlockerSectionViewModel adAndTrackerBlocker)
    {
        _navigator = navigator;
        AntiMalware = antiMalware;
        AdvancedBrowsingProtection = advancedBrowsingProtection;
        AdAndTrackerBlocker = adAndTrackerBlocker;
        NavigateBackCommand = commandFactory.Create(nameof(NavigateBackCommand), NavigateBack);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        Items.AddRange(new Screen[] { AntiMalware, AdvancedBrowsingProtection, AdAndTrackerBlocker });
        return base.OnInitializeAsync(cancellationToken);
    }

    private Task NavigateBack(CancellationToken ct) => _navigator.NavigateToThreatProtectionTab();
}
