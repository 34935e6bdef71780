/*
 * View model behind the dialog shown to users without a Threat Protection subscription. On
 * activation it logs a "show" analytics event and copies the banner flag from the current feature
 * config. On interaction, accepting opens the checkout link and then logs "upgrade_now", while
 * declining logs "close". Every event is sent under the "renew_account" button group.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dialog;

internal class NotSubscribedThreatProtectionViewModel : PropertyChangedBase, IActivateAware, IDialogInteractionAware
{
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IWebLinkLauncher _webLinkLauncher;
    private readonly IOptionsMonitor<ThreatProtectionFeatureConfig> _featureConfig;

    public NotSubscribedThreatProtectionViewModel(IThreatProtectionAnalytics analytics, IWebLinkLauncher webLinkLauncher, IOptionsMonitor<ThreatProtectionFeatureConfig> featureConfig)
    {
        _analytics = analytics;
        _webLinkLauncher = webLinkLauncher;
        _featureConfig = featureConfig;
    }

    /// <summary>
    /// Setter raises a change notification on every assignment, even when the value is unchanged.
    /// </summary>
    public bool IsCrowdStrikeBannerVisible
    {
        get;
        set { field = value; NotifyOfPropertyChange(); }
    }

    public Task OnActivate(CancellationToken ct)
    {
        SendAnalytics("show");
        // The flag is read once per activation, so a config change while the dialog stays open is
        // not reflected until it is activated again.
        IsCrowdStrikeBannerVisible = _featureConfig.CurrentValue.ShowCrowdStrikeBanner;
        return Task.CompletedTask;
    }

    public async Task OnInteraction(DialogArgs args)
    {
        if (args.Accepted)
        {
            // The analytics event comes after the launch, so if opening the link throws,
            // "upgrade_now" is never recorded; CancellationToken.None means the dialog cannot
            // cancel the launch.
            await _webLinkLauncher
                .OpenThreatProtectionProCheckoutUcpUrl(CancellationToken.None)
                .ConfigureAwait(false);
            SendAnalytics("upgrade_now");
        }
        else
        {
            SendAnalytics("close");
        }
    }

    private void SendAnalytics(string itemName)
    {
        _analytics.ButtonClicked("renew_account", itemName);
    }
}
