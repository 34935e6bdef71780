/*
 * Shared base for the dashboard product zones: a conductor that keeps all of its item view models
 * active together and reports whether the zone should appear. Subclasses supply only the
 * availability test. The base rechecks it on initialization and on each activation, and loads the
 * zone's items the first time activation finds the zone available. A heading click becomes an
 * analytics event plus navigation to the product hub tab.
 */
using System.Threading.Tasks;
using System.Threading;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.UI.Commands;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions.Dashboard;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal abstract class ProductsZoneViewModelBase : Conductor<DashboardSecuritySuiteItemViewModel>.Collection.AllActive,
    IAvailabilityState
{
    private readonly INavigator _navigator;
    private readonly IBridaLiaUiEvents _events;
    private readonly DashboardSecuritySuiteZone _zone;

    private bool _isAvailable;

    public bool IsAvailable
    {
        get => _isAvailable;
        private set
        {
            _isAvailable = value;
            NotifyOfPropertyChange(nameof(IsAvailable));
        }
    }

    public IAsyncRelayCommand OnHeadingClick { get; }

    protected abstract bool IsZoneAvailable();

    protected ProductsZoneViewModelBase(
        INavigator navigator,
        IBridaLiaUiEvents events,
        ICommandFactory commandFactory,
        DashboardSecuritySuiteZone zone)
    {
        _navigator = navigator;
        _events = events;
        _zone = zone;

        OnHeadingClick = commandFactory.Create("OnHeadingClick", NavigateToProductSuite);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        CheckAvailability();
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        CheckAvailability();
        // Items are added before base.OnActivateAsync, so the conductor's own activation reaches
        // them.
        InitializeItemsIfAvailable();
        return base.OnActivateAsync(cancellationToken);
    }

    private void CheckAvailability()
    {
        IsAvailable = IsZoneAvailable();
    }

    private void InitializeItemsIfAvailable()
    {
        // The count guard loads the zone once, where later activations would otherwise add the
        // same items again; items already loaded stay even if a later check makes the zone
        // unavailable.
        if (!IsAvailable || Items.Count != 0)
        {
            return;
        }

        _zone.InitializeItems();
        Items.AddRange(_zone.Items);
    }

    private Task NavigateToProductSuite(CancellationToken token)
    {
        _events.ItemClicked(
            "home_screen",
            "products",
            FendaTo.Core.Enums.UIItemType.Button,
            string.Empty);
        return _navigator.NavigateToMainTab((NavigationUri)"productHub", token);
    }
}
