using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

/// <summary>
/// Told to a user whose subscription has ended (Email names the account); accepting renews it.
/// </summary>
public class NotSubscribedUserViewModel(IEventFacade eventFacade, string fromReference, string email) : BaseMessageBoxViewModel
{
    public string Email { get; } = email;

    public override async Task OnPrimaryButtonClicked()
    {
        await eventFacade.Publish(new ActivateExpiredSubscriptionClicked(fromReference), default);
        await base.OnPrimaryButtonClicked();
    }
}
