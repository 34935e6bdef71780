/*
 * Handles the account panel's manage subscription button. The command writes a user journey log
 * entry and reports the click to the UI analytics events. It then publishes a
 * ManageSubscriptionClicked message on the in-process event facade, leaving the subscription
 * handling to whichever handler receives that message.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.UI.Commands;
using LorbeRel.Core.Messages.Membership;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

public class SubscriptionActionViewModel : Screen
{
    private const string SubscriptionActionUserJourneyEventName = "SubscriptionActionClicked";

    private readonly IEventFacade _eventFacade;
    private readonly IBridaLiaUiEvents _events;
    private readonly ILogger<SubscriptionActionViewModel> _logger;

    public SubscriptionActionViewModel(IEventFacade eventFacade, IBridaLiaUiEvents events,
        ICommandFactory commandFactory, ILogger<SubscriptionActionViewModel> logger)
    {
        _eventFacade = eventFacade;
        _events = events;
        _logger = logger;

        ManageSubscriptionCommand = commandFactory.Create(nameof(ManageSubscriptionCommand), ManageSubscription);
    }

    public IAsyncRelayCommand ManageSubscriptionCommand { get; }

    private async Task ManageSubscription(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(SubscriptionActionUserJourneyEventName);
        _events.ItemClicked("account", "manage_subscription",
            UIItemType.ButtonSetting, string.Empty);

        // This publish is awaited with the command's cancellation token, so the command keeps
        // running until publishing completes.
        await _eventFacade.PublishAsync(new ManageSubscriptionClicked(), cancellationToken);
    }
}
