/*
 * Full product zone for the dashboard: available only while the user's threat protection
 * subscription is active, the exact complement of the compact zone's check for the same user
 * state.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.UI.Commands;

namespace BrareVan.LorbeRel.Products.Dashboard.ViewModels;

internal class ProductsViewModel : ProductsZoneViewModelBase
{
    private readonly ICurrentUser _currentUser;

    public ProductsViewModel(
        ICurrentUser currentUser,
        INavigator navigator,
        IBridaLiaUiEvents events,
        ICommandFactory commandFactory,
        DashboardSecuritySuiteZone zone)
        : base(navigator, events, commandFactory, zone)
    {
        _currentUser = currentUser;
    }

    protected override bool IsZoneAvailable()
    {
        return _currentUser.IsThreatProtectionSubscriptionActive();
    }
}
