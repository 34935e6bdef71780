using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Messages.Membership;

namespace LorbeRel.Application.ViewModels.Dialog;

/// <summary>
/// Told when the dedicated IP has expired; IsPreloaded says the app found it at start rather than on
/// connecting. Manage opens the subscription page.
/// </summary>
public class DedicatedIpExpiredViewModel(IEventFacade eventFacade, ICommandFactory commandFactory, bool isPreloaded) : BaseMessageBoxViewModel
{
    public bool IsPreloaded { get; } = isPreloaded;

    public IAsyncRelayCommand ManageCommand { get; } = commandFactory.Create(
        nameof(DedicatedIpExpiredViewModel), ct => eventFacade.Publish(new ManageSubscriptionClicked(), ct));
}
