/*
 * Drives a subscription-expired dialog. Activation records a show event. When the user accepts, it
 * publishes an in-process request to reactivate the expired subscription and records an upgrade
 * event. Any other answer records only a close event. Every analytics call goes through one helper
 * under the same button category.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Lifecycle;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using LorbeRel.Core.Messages.Membership;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Dialog
{
    public class NotSubscribedThreatProtectionOldViewModel : IActivateAware, IDialogInteractionAware
    {
        private readonly IEventFacade _eventFacade;
        private readonly IThreatProtectionAnalytics _analytics;

        public NotSubscribedThreatProtectionOldViewModel(IEventFacade eventFacade, IThreatProtectionAnalytics analytics)
        {
            _eventFacade = eventFacade;
            _analytics = analytics;
        }

        public Task OnActivate(CancellationToken ct)
        {
            SendAnalytics("show");
            return Task.CompletedTask;
        }

        public Task OnInteraction(DialogArgs args)
        {
            if (args.Accepted)
            {
                // PublishAsync is not awaited, so OnInteraction returns before subscribers have
                // handled the event.
                _eventFacade.PublishAsync(
                    new ActivateExpiredThreatProtectionProSubscriptionClicked("tp_sub_dialog"),
                    CancellationToken.None);
                SendAnalytics("upgrade_now");
            }
            else
            {
                SendAnalytics("close");
            }

            // Both branches end with a completed Task<bool> of true, returned through the
            // non-generic Task signature.
            return Task.FromResult(true);
        }

        private void SendAnalytics(string itemName)
        {
            _analytics.ButtonClicked("renew_account", itemName);
        }
    }
}
