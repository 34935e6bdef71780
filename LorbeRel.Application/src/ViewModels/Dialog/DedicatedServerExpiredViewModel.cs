using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Application.UIServices.Localization;
using LorbeRel.Application.ViewModels.Servers.ServerList.Search;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

/// <summary>
/// Told when the dedicated server has expired: Renew opens the renewal page signed in (trust pass),
/// Manage the subscription page.
/// </summary>
public class DedicatedServerExpiredViewModel(
    IEventFacade eventFacade,
    ICommandFactory commandFactory,
    IBrowser browser,
    ITrustPassUrlProvider trustPassUrlProvider,
    ILocalizedUrlProvider localizedUrlProvider,
    IOptionsMonitor<DedicatedServerSettings> settings,
    bool isPreloaded) : BaseMessageBoxViewModel
{
    public bool IsPreloaded { get; } = isPreloaded;

    public IAsyncRelayCommand RenewCommand { get; } = commandFactory.Create(nameof(DedicatedServerExpiredViewModel), async _ =>
    {
        var url = await trustPassUrlProvider.GetUrlWithTrustPass(localizedUrlProvider.Localize(settings.CurrentValue.RenewUrl));
        await browser.OpenTrustedUrl(url.ToString());
    });

    public IAsyncRelayCommand ManageCommand { get; } = commandFactory.Create(
        nameof(DedicatedServerExpiredViewModel) + "Manage", ct => eventFacade.Publish(new ManageSubscriptionClicked(), ct));
}
