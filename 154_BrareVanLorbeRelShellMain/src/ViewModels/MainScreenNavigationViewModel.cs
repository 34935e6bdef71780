using System.Collections.ObjectModel;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Main.Zone;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Shell.Main.ViewModels;

/// <summary>
/// The "Main" screen: conducts the main zone's tabs (placed by "Zones:Main"); navigation finds it by its
/// segment under the shell and the tabs by theirs under it.
/// </summary>
internal sealed class MainScreenNavigationViewModel : Conductor<IMainZoneItem>.Collection.OneActive,
    IMainScreenNavigationViewModel,
    INavigationContainer,
    INavigatableSegment
{
    private readonly IMainZone _mainZone;
    private readonly ILogger<MainScreenNavigationViewModel> _logger;

    public MainScreenNavigationViewModel(IMainZone mainZone, ICommandFactory commandFactory, ILogger<MainScreenNavigationViewModel> logger)
    {
        _mainZone = mainZone;
        _logger = logger;
        MenuItemClickCommand = commandFactory.Create<IMainZoneItem>(nameof(MenuItemClickCommand), OnMenuItemClickedAsync);
    }

    public NavigationSegment Segment { get; } = new("Main".AsSpan());

    public Func<bool> CanShowMainScreenNotifications { get; set; } = () => true;

    public ReadOnlyCollection<IMainZoneItem> MainMenuItems => _mainZone.TopMenuItems;

    public ReadOnlyCollection<IMainZoneItem> FooterMenuItems => _mainZone.FooterMenuItems;

    public ReadOnlyCollection<IMainZoneItem> FloatingMenuItems => _mainZone.FloatingMenuItems;

    public IAsyncRelayCommand MenuItemClickCommand { get; }

    IEnumerable<object> INavigationContainer.GetChildren() => GetAllItems();

    private async Task OnMenuItemClickedAsync(IMainZoneItem? tab, CancellationToken ct)
    {
        if (tab is null || ReferenceEquals(tab, ActiveItem))
        {
            return;
        }

        if (!string.IsNullOrEmpty(tab.UserJourneyEvent))
        {
            _logger.LogUserJourneyEvent(tab.UserJourneyEvent);
        }

        await ActivateItemAsync(tab, ct);
        await tab.OnTabClicked(ct);
    }

    protected override Task OnInitializeAsync(CancellationToken ct)
    {
        _mainZone.Initialize();
        foreach (var item in GetAllItems())
        {
            item.InitializeDataContext();
        }

        // Floating items (e.g. in-app notifications) live beside the active tab.
        foreach (var item in FloatingMenuItems)
        {
            ScreenExtensions.ConductWith((IScreen)item, this);
        }

        NotifyOfPropertyChange(string.Empty);
        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        foreach (var item in GetAllItems())
        {
            await item.OnAvailabilityChange(ct);
        }

        // Navigation activates the requested tab right after this; otherwise the first available one shows.
        if (ActiveItem is null && GetAllItems().FirstOrDefault(item => item.Availability.IsAvailable) is { } first)
        {
            await ActivateItemAsync(first, ct);
        }

        await base.OnActivateAsync(ct);
    }

    private IEnumerable<IMainZoneItem> GetAllItems()
        => MainMenuItems.Concat(FooterMenuItems).Concat(FloatingMenuItems).Concat(_mainZone.InvisibleMenuItems);
}
