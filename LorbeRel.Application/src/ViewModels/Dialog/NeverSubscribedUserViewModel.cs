using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

/// <summary>
/// Told to a user who never had a subscription; accepting starts buying one.
/// </summary>
public class NeverSubscribedUserViewModel(IEventFacade eventFacade, string fromReference) : BaseMessageBoxViewModel
{
    public override async Task OnPrimaryButtonClicked()
    {
        await eventFacade.Publish(new ActivateFreshSubscriptionClicked(fromReference), default);
        await base.OnPrimaryButtonClicked();
    }
}
