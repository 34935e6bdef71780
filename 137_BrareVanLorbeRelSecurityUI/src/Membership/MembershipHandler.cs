/*
 * Turns subscription button clicks into browser navigation. The expired and fresh activation
 * clicks both publish an analytics event tagged with the click location, then open the checkout
 * URL. The manage click opens the subscriptions URL. Each URL is read from remote settings and
 * passed through the trust-pass provider before its string form is handed to the browser.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Settings;

using Messages = LorbeRel.Core.Messages;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Messages.Membership;
using BrareVan.LorbeRel.Common.Extensions;

namespace BrareVan.LorbeRel.Security.UI.Membership;

public class MembershipHandler : 
    Communication.InProcess.IEventHandler<ActivateExpiredSubscriptionClicked>,
    Communication.InProcess.IEventHandler<ActivateFreshSubscriptionClicked>,
    Communication.InProcess.IEventHandler<ManageSubscriptionClicked>
{
    private readonly Communication.InProcess.IEventFacade _eventFacade;
    private readonly IBrowser _browser;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;

    public MembershipHandler(
        IBrowser browser,
        IRemoteConfigSettingsManager settingsManager,
        ITrustPassUrlProvider trustPassUrlProvider,
        Communication.InProcess.IEventFacade eventFacade)
    {
        _browser = browser;
        _settingsManager = settingsManager;
        _trustPassUrlProvider = trustPassUrlProvider;
        _eventFacade = eventFacade;
    }

    public async Task Handle(ActivateExpiredSubscriptionClicked notification, CancellationToken cancellationToken)
    {
        // The publish task is not awaited, so the browser opens without waiting for analytics;
        // SafeIgnore is applied to the returned task.
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "renew_account", notification.ClickLocation)).SafeIgnore();
        await _browser.Open(await GetCheckoutUcpUrl());
    }

    public async Task Handle(ActivateFreshSubscriptionClicked notification, CancellationToken cancellationToken)
    {
        _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "choose_plan", notification.ClickLocation)).SafeIgnore();
        await _browser.Open(await GetCheckoutUcpUrl());
    }

    public async Task Handle(ManageSubscriptionClicked notification, CancellationToken cancellationToken)
    {
        await _browser.Open(await GetMySubscriptionsUrl());
    }

    /// <summary>
    /// Awaits the settings value first and then the trust-pass wrapping. The resulting Uri is
    /// turned back into a string for Open.
    /// </summary>
    private async Task<string> GetCheckoutUcpUrl() => (await _trustPassUrlProvider.GetUrlWithTrustPass(await _settingsManager.GetCheckoutUcpUrl())).ToString();

    private async Task<string> GetMySubscriptionsUrl() => (await _trustPassUrlProvider.GetUrlWithTrustPass(await _settingsManager.GetMySubscriptionUrl())).ToString();

}
