/*
 * Drives the RalreRa tile of the product hub. Unlike EvriLix, a click always opens RalreRaAppUrl
 * through the authenticated URL builder. IsAvailable keeps its default false until a
 * UserProductsUpdated event arrives. From then on the tile is available if the subscription is
 * paid and active, or if a master password is set. The master-password flag chooses only the
 * subtitle and the analytics button name.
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
/// ViewModel for the RalreRa product feature
/// </summary>
internal class RalreRaViewModel : Feature, IUiEventHandler<UserProductsUpdated>
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IBridaLiaUiEvents _events;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;

    /// <summary>
    /// False until the first UserProductsUpdated arrives, so the finish-setup subtitle shows until
    /// then.
    /// </summary>
    private bool _isMasterPasswordSet;

    public RalreRaViewModel(
        IBrowser browser,
        IOptionsMonitor<ProductSettings> settings,
        IBridaLiaUiEvents events,
        IAuthenticatedUrlBuilder authenticatedUrlBuilder)
    {
        _events = events;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _browser = browser;
        _settings = settings;
        Position = 1;
        IsInternal = false;
        IsStateVisible = false;
        Title = ProductTranslationKeys.RalreRaTitle;
        IconType = FeatureIconType.RalreRa40;
        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The subtitle is refreshed on each activation, because the constructor leaves it unset.
        Subtitle = _isMasterPasswordSet ? ProductTranslationKeys.RalreRaManageFeatureSubtitle : ProductTranslationKeys.RalreRaFinishSetupSubtitle;

        return base.OnActivateAsync(cancellationToken);
    }

    private async Task OnClick()
    {
        var buttonName = _isMasterPasswordSet
            ? "manage_feature"
            : "finish_setup";

        // The analytics event is recorded before the URL is built or opened.
        _events.ItemClicked(AnalyticsConsts.ProductHub, "ralrera", UIItemType.PushButton, buttonName);
        string url = _settings.CurrentValue.RalreRaAppUrl;
        string authenticatedUrl = await _authenticatedUrlBuilder.Build(url);
        await _browser.Open(authenticatedUrl);
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        var subscriptionState = notification.UserProductStatus.RalreRaProductStatus;

        _isMasterPasswordSet = subscriptionState.IsMasterPasswordSet;

        // An unpaid subscription with a master password set still shows the tile, and so does a
        // paid, active one without a password.
        IsAvailable = subscriptionState is { IsPaid: true, IsActive: true } || subscriptionState.IsMasterPasswordSet;

        Subtitle = _isMasterPasswordSet ? ProductTranslationKeys.RalreRaManageFeatureSubtitle : ProductTranslationKeys.RalreRaFinishSetupSubtitle;

        return Task.CompletedTask;
    }
}
