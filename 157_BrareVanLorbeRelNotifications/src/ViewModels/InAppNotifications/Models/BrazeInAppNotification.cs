/*
 * Builds an interactive notification from Braze card data: it adds an image URL, a card type and a
 * logging delegate. On click it starts the card's own callback, if there is one, and then runs the
 * base click handling.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

using BrareVan.Communication.InProcess;
using Common.Extensions;
using global::LorbeRel.Core.Models.Braze;
using global::LorbeRel.Core.Models.InAppNotifications;
using System;
using System.IO;
using global::LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using Microsoft.Extensions.Logging;

public class BrazeInAppNotification : InteractiveInAppNotification
{
    private readonly Func<Task>? _onClick;

    private readonly ILogger<InteractiveInAppNotification> _logger;

    public BrazeInAppNotification(IEventFacade eventFacade, BrazeInAppNotificationData notificationData, ILogger<InteractiveInAppNotification> logger)
        : base(eventFacade, notificationData, logger)
    {
        _onClick = notificationData.OnClick;
        _logger = logger;
        ImageUrl = notificationData.ImageUrl;
        BrazeCardType = notificationData.BrazeCardType;
        // Writes each message at Information level as a structured "Message" field, through the
        // logger passed in.
        Log = message => logger.LogInformation("{Message}", message);
    }

    public Uri? ImageUrl { get; }

    public BrazeCardType BrazeCardType { get; }

    /// <summary>
    /// Only the URL path is checked, so the query string is ignored. The check ignores case:
    /// "/img/a.SVG?v=2" counts as SVG.
    /// </summary>
    public bool IsImageSvg => ImageUrl is not null
        && Path.GetExtension(ImageUrl.AbsolutePath).Equals(".svg", StringComparison.OrdinalIgnoreCase);

    public Action<string> Log { get; }

    public override Task ExecuteNotificationAction(InAppInteractiveNotificationClickedSource type)
    {
        // The callback's task is not awaited. It goes to SafeIgnore, so the base events are
        // published without waiting for it. A null callback skips the whole chain.
        _onClick?.Invoke().SafeIgnore(_logger);

        return base.ExecuteNotificationAction(type);
    }
}
