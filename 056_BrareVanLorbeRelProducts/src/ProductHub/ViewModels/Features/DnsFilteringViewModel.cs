/*
 * Drives the DNS filtering card. It is offered only to users who have the VPN service but not the
 * ThreatProtectionLite service, and its on-state comes from a GetCyberSecState query. SetValues
 * runs on activation and on each user change, and a click reports an analytics item and navigates
 * to the in-app threat protection page.
 */
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Startup;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models.CyberSec;

internal class DnsFilteringViewModel : Feature, IOnUserChange
{
    private readonly ICurrentUser _user;
    private readonly IQuery _query;
    private readonly INavigationService _navigationService;
    private readonly IBridaLiaUiEvents _events;

    public DnsFilteringViewModel(
        ICurrentUser user,
        IQuery query,
        INavigationService navigationService,
        IEventFacade eventFacade,
        IBridaLiaUiEvents events)
    {
        _events = events;
        _user = user;
        _query = query;
        _navigationService = navigationService;

        Position = 2;
        IsInternal = true;
        IsStateVisible = true;
        Title = ProductTranslationKeys.DnsCardItemTitle;
        // Placeholder until the first SetValues replaces it with either the manage text or the
        // turn-on text.
        Subtitle = ProductTranslationKeys.DnsCardItemBrowseSaferText;
        IconType = FeatureIconType.ThreatProtection24;

        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken) => SetValues();

    public Task OnUserChanged(User user, CancellationToken cancellationToken) => SetValues();

    private async Task SetValues()
    {
        var tpAvailable = _user.ServiceIsAvailable(ServiceType.ThreatProtectionLite);
        var vpnAvailable = _user.ServiceIsAvailable(ServiceType.Vpn);

        // VPN true and ThreatProtectionLite false shows the card; VPN true and
        // ThreatProtectionLite true hides it, as does any user without VPN.
        IsAvailable = vpnAvailable && !tpAvailable;
        // Passes CancellationToken.None, so cancelling activation does not stop the query;
        // IsAvailable is already updated while it runs.
        IsOn = await _query.Query<GetCyberSecState, bool>(new GetCyberSecState(), new QueryOptions(), CancellationToken.None);
        Subtitle = IsOn ? ProductTranslationKeys.ManageFeature : ProductTranslationKeys.DnsCardItemTurnOnText;
    }

    private Task OnClick()
    {
        // Both states navigate to the same page; only the analytics value differs.
        var uiEventItemValue = IsOn ? "manage_feature" : "turn_on";

        _events.ItemClicked(AnalyticsConsts.ProductHub, "dns_filtering", UIItemType.Button, uiEventItemValue);

        return _navigationService.NavigateTo(NavigationUri.FromPartialUri("threatprotection"));
    }
}
