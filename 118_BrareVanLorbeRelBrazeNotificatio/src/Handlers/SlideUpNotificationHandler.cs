/*
 * Wraps a Braze slide-up message into notification data, with its text, image, alt text and
 * action, plus callbacks for impression and click events, and shows it.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.BrazeWrapper.Sdk;
using BrareVan.BrazeWrapper.Sdk.Extensions;
using BrareVan.BrazeWrapper.Sdk.Models;
using BrareVan.LorbeRel.BrazeNotifications.Contracts;

namespace BrareVan.LorbeRel.BrazeNotifications.Handlers;

public class SlideUpNotificationHandler : ISlideUpMessageHandler
{
    private readonly ILogger<SlideUpNotificationHandler> _logger;
    private readonly IBrazeNotificationService _notificationService;

    public SlideUpNotificationHandler(ILogger<SlideUpNotificationHandler> logger, IBrazeNotificationService notificationService)
    {
        _logger = logger;
        _notificationService = notificationService;
    }

    public Task HandleSlideUpAsync(SlideUpMessage messageData, CancellationToken ct)
    {
        // The callbacks capture the message and use CancellationToken.None, so events the UI sends
        // later do not depend on this call's token.
        SlideUpNotificationData slideUpData = new SlideUpNotificationData(
            messageData.Message,
            messageData.Image,
            messageData.ImageAltText,
            messageData.Action,
            () => messageData.SendImpressionEvent(_logger, CancellationToken.None),
            () => messageData.SendMessageClickEvent(_logger, CancellationToken.None));

        _notificationService.Show(slideUpData);
        return Task.CompletedTask;
    }
}
