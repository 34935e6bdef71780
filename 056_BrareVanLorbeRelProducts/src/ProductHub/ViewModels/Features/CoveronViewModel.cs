/*
 * Drives a product-hub tile for Coveron that starts unavailable until a products-updated event
 * reports the product active. Handle stores the identity-verification flag from each update, and
 * both Handle and OnActivateAsync use it to choose between a setup-prompt subtitle and a manage
 * subtitle. A click records an analytics event, builds an authenticated URL from the current
 * settings and opens it in the browser.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Products.Common;
using BrareVan.LorbeRel.Products.Models;
using BrareVan.LorbeRel.Products.Services;
using BrareVan.LorbeRel.Products.UserProducts;
using BrareVan.LorbeRel.Shell.Abstractions;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Products.ProductHub.ViewModels.Features;

internal class CoveronViewModel : Feature, BrareVan.Communication.InProcess.IUiEventHandler<UserProductsUpdated>
{
    private readonly IBrowser _browser;
    private readonly IOptionsMonitor<ProductSettings> _settings;
    private readonly IAuthenticatedUrlBuilder _authenticatedUrlBuilder;
    private readonly IBridaLiaUiEvents _events;
    /// <summary>
    /// Null until the first update arrives, and null counts as not needing setup, so the manage
    /// subtitle shows by default.
    /// </summary>
    private bool? _isIdentityVerified;

    public CoveronViewModel(IBrowser browser, IOptionsMonitor<ProductSettings> settings, IAuthenticatedUrlBuilder authenticatedUrlBuilder, IBridaLiaUiEvents events)
    {
        _browser = browser;
        _settings = settings;
        _authenticatedUrlBuilder = authenticatedUrlBuilder;
        _events = events;

        IsAvailable = false;
        Position = 2;
        IsInternal = false;
        IsStateVisible = false;
        Title = ProductTranslationKeys.CoveronTitle;
        IconType = FeatureIconType.Coveron40;

        OnClickCommand = new AsyncRelayCommand(OnClick);
    }

    /// <summary>
    /// Only an explicit false means setup is pending; true and null both give false here.
    /// </summary>
    private bool NeedsSetup => _isIdentityVerified == false;

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        Subtitle = NeedsSetup ? ProductTranslationKeys.CoveronDeviceNotVerifiedSubtitle : ProductTranslationKeys.ManageCoveronSubtitle;
        return base.OnActivateAsync(cancellationToken);
    }

    private async Task OnClick()
    {
        // The analytics action label follows the same state as the subtitle.
        var action = NeedsSetup ? "finish_setup" : "manage_feature";
        _events.ItemClicked(AnalyticsConsts.ProductHub, "nordprotect", UIItemType.Button, action);
        // CurrentValue is read on every click, so settings changes apply without recreating the
        // view model; the same URL is used in both states.
        var url = _settings.CurrentValue.CoveronSetupUrl;
        var finalUrl = await _authenticatedUrlBuilder.Build(url);
        await _browser.Open(finalUrl);
    }

    public Task Handle(UserProductsUpdated notification, CancellationToken cancellationToken)
    {
        var status = notification.UserProductStatus.CoveronProductStatus;
        _isIdentityVerified = status.IsIdentityVerified;
        IsAvailable = status.IsActive;
        // The subtitle is recomputed here as well as on activation, so a tile that is already
        // shown reflects the new status.
        Subtitle = NeedsSetup ? ProductTranslationKeys.CoveronDeviceNotVerifiedSubtitle : ProductTranslationKeys.ManageCoveronSubtitle;
        return Task.CompletedTask;
    }
}
