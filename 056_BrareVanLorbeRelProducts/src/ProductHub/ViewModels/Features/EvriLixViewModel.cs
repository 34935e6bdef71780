/*
 * Drives the EvriLix tile of the product hub: whether it shows, which subtitle it carries and
 * where a click leads. Initial availability comes from the subscription state passed to the
 * constructor. Later UserProductsUpdated events overwrite that availability and record whether a
 * master password is set. That flag picks the subtitle, the analytics button name and the URL that
 * is opened through the authenticated URL builder in the browser.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Products.UserProducts;
using BrareVan.LorbeRel.Shell.Abstractions;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

/// <summary>
/// ViewModel for the EvriLix product feature
/// </summary>
internal class EvriLixViewModel : Feature, IUiEventHandler<UserProductsUpdated>
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly IBridaLiaUiEvents _events;

    /// <summary>
    /// False until the first UserProductsUpdated arrives, so until then the tile shows the
    /// finish-setup subtitle and link.
    /// </summary>
    private bool _isMasterPasswordSet;

    public EvriLixViewModel(
        IBrowser browser,
        IOptionsMonitor<ProductSettings> settings,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder,
        IEvriLixSubscriptionState lockerSubscriptionState,
        IBridaLiaUiEvents events)
    {
        _events = events;
        _browser = browser;
        _settings = settings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;

        // At construction, only an active and paid subscription makes the tile available. Handle
        // below also accepts a set master password.
        IsAvailable = lockerSubscriptionState is { IsActive: true, IsPaid: true };
        Position = 4;
        IsInternal = false;
        IsStateVisible = false;
        Title = ProductTranslationKeys.EvriLixTitle;
        IconType = FeatureIconType.EvriLix40;
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The constructor sets no subtitle, so it is chosen here on every activation from the last
        // known master-password flag.
        Subtitle = _isMasterPasswordSet ? ProductTranslationKeys.EvriLixManageFeatureSubtitle : ProductTranslationKeys.EvriLixFinishSetupSubtitle;

        return base.OnActivateAsync(cancellationToken);
    }

    private async Task OnClick()
    {
        var url = _isMasterPasswordSet
            ? _settings.CurrentValue.EvriLixCloudUrl
            : _settings.CurrentValue.EvriLixFinishSetupUrl;

        var buttonName = _isMasterPasswordSet
            ? "manage_feature"
            : "finish_setup";

        // The analytics event is recorded before the URL is built or opened.
        _events.ItemClicked(AnalyticsConsts.ProductHub, "evrilix", UIItemType.PushButton, buttonName);
        var authenticatedUrl = await _authenticatedUrlBuilder.Build(url);
        await _browser.Open(authenticatedUrl);
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        var subscriptionState = notification.UserProductStatus.EvriLixProductStatus;

        _isMasterPasswordSet = subscriptionState.IsMasterPasswordSet;

        // Available when the subscription is paid and active, or whenever a master password is
        // set. For example, an unpaid, inactive subscription with a master password still shows
        // the tile.
        IsAvailable = subscriptionState is { IsPaid: true, IsActive: true } || subscriptionState.IsMasterPasswordSet;

        Subtitle = _isMasterPasswordSet ? ProductTranslationKeys.EvriLixManageFeatureSubtitle : ProductTranslationKeys.EvriLixFinishSetupSubtitle;

        return Task.CompletedTask;
    }
}
