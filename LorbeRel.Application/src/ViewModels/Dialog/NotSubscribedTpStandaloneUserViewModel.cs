using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

/// <summary>
/// Told to a user whose threat protection subscription has ended; accepting renews it.
/// </summary>
public class NotSubscribedTpStandaloneUserViewModel(IEventFacade eventFacade) : BaseMessageBoxViewModel
{
    public override async Task OnPrimaryButtonClicked()
    {
        await eventFacade.Publish(new ActivateExpiredThreatProtectionProSubscriptionClicked(nameof(NotSubscribedTpStandaloneUserViewModel)), default);
        await base.OnPrimaryButtonClicked();
    }
}
