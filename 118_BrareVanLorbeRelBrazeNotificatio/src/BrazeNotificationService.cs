/*
 * Turns incoming Braze notification data into UI: slide-up data becomes a view model shown in a
 * shared notification area, modal data becomes a dialog, push data becomes an action-center toast,
 * and content cards become in-app notification records published together as one event. The Show
 * methods start their UI calls without awaiting them and hand each returned task to SafeIgnore
 * with the logger, so they return at once. A push notification is dropped entirely when any of its
 * non-deep-link URLs fails validation. Toast click arguments are dictionaries wrapped with the
 * push group and compressed into strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.BrazeNotifications.Contracts;
using BrareVan.LorbeRel.BrazeNotifications.Contracts.ModalNotification;
using BrareVan.LorbeRel.BrazeNotifications.Extensions;
using BrareVan.LorbeRel.BrazeNotifications.Notifications;
using BrareVan.LorbeRel.BrazeNotifications.ViewModels;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Commands;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.Braze;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using ToastAction = BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.NotificationAction;

namespace BrareVan.LorbeRel.BrazeNotifications;

internal class BrazeNotificationService : IBrazeNotificationService
{
    private const string NotificationAreaName = "CommonNotificationArea";
    /// <summary>
    /// Every slide-up message gets this same Id, and the view model's close callback closes by it,
    /// so the Id set on the message and the one closed must stay equal.
    /// </summary>
    private const string SlideUpNotificationId = "BrazeSlideUpNotification";
    private const string BrazePushGroup = "braze_push_notification";
    /// <summary>
    /// Prepended to each content card's Id to form its MessageId; for example, card "42" becomes
    /// "Braze_42".
    /// </summary>
    private const string ContentCardMessageIdPrefix = "Braze_";

    private readonly INotificationManager _notificationManager;
    private readonly IForceLoginUrlOpener _forceLoginUrlOpener;
    private readonly IEventFacade _eventFacade;
    private readonly ICommandFactory _commandFactory;
    private readonly IActionCenterNotificationManager _actionCenterNotificationManager;
    private readonly IUrlValidator _urlValidator;
    private readonly IDialogService _dialogService;
    private readonly ILogger<BrazeNotificationService> _logger;

    public BrazeNotificationService(
        INotificationManager notificationManager,
        IForceLoginUrlOpener forceLoginUrlOpener,
        IEventFacade eventFacade,
        ICommandFactory commandFactory,
        IActionCenterNotificationManager actionCenterNotificationManager,
        IUrlValidator urlValidator,
        IDialogService dialogService,
        ILogger<BrazeNotificationService> logger)
    {
        _notificationManager = notificationManager;
        _forceLoginUrlOpener = forceLoginUrlOpener;
        _eventFacade = eventFacade;
        _commandFactory = commandFactory;
        _actionCenterNotificationManager = actionCenterNotificationManager;
        _urlValidator = urlValidator;
        _dialogService = dialogService;
        _logger = logger;
    }

    /// <summary>
    /// Closing from inside the view model closes the message by its fixed Id. The message's own
    /// OnClose then asks the manager for ShowNext, and OnShown reports the impression.
    /// </summary>
    public void Show(SlideUpNotificationData data)
    {
        SlideUpNotificationViewModel viewModel = new(
            data.NotificationText,
            data.ImageUrl,
            data.ImageAltText,
            data.ClickUrl,
            _forceLoginUrlOpener,
            _eventFacade,
            _commandFactory,
            _logger,
            data.OnClick,
            () => _notificationManager.CloseNotification(SlideUpNotificationId).SafeIgnore(_logger));

        SlideUpNotificationAreaMessage message = new()
        {
            Id = SlideUpNotificationId,
            Content = viewModel,
            AreaName = NotificationAreaName,
            OnShown = () => data.OnImpression().SafeIgnore(_logger),
            OnClose = () => _notificationManager.ShowNext().SafeIgnore(_logger),
        };

        _notificationManager.Show(message).SafeIgnore(_logger);
    }

    public void Show(ModalNotification data)
    {
        ModalNotificationViewModel viewModel = new(
            data.Items,
            data.HasCloseButton,
            _forceLoginUrlOpener,
            _eventFacade,
            _commandFactory,
            _logger,
            data.OnImpression,
            data.OnLinkClick,
            data.OnClose);

        _dialogService.ShowModal(viewModel).SafeIgnore(_logger);
    }

    public void Show(PushNotificationData data)
    {
        // If any URL is rejected, no toast is built at all; the error was already logged.
        if (!AreActionUrlsValid(data))
        {
            return;
        }

        ToastAction[] actionButtons = BuildActionButtons(data.CampaignId, data.ActionButtons);
        // The toast body opens the ActionUrl only when no button survived BuildActionButtons and
        // ActionUrl exists. Example: two buttons, both with null Url, and ActionUrl set gives zero
        // buttons, so the body opens ActionUrl; otherwise the body carries MessageBodyClicked
        // args.
        string defaultActionArguments = actionButtons.Length == 0 && data.ActionUrl is not null
            ? BuildUrlArgs(data.ActionUrl, data.CampaignId)
            : BuildOpenAppArgs(data.CampaignId);

        Notification notification = new()
        {
            Title = data.Title,
            Content = data.Body,
            DefaultActionArguments = defaultActionArguments,
            Actions = actionButtons,
            MessageId = Guid.NewGuid().ToString(),
            Group = BrazePushGroup,
            UseIconFallback = false,
            HeroImage = data.ImageUrl,
            AppLogoOverrideImage = data.IconUrl,
        };

        // The WPF dispatcher priority Send is passed as its integer value.
        _actionCenterNotificationManager.ShowNotificationAsync(notification, (int)System.Windows.Threading.DispatcherPriority.Send).SafeIgnore(_logger);
    }

    public Task RefreshContentCards(IEnumerable<ContentCardNotificationData> cards)
    {
        // Cards are mapped eagerly into an array before publishing; an empty input publishes an
        // event with an empty array.
        BrazeInAppNotificationData[] notifications = cards.Select(MapToNotificationData).ToArray();

        return _eventFacade.PublishAsync(new BrazeContentCardsRefreshed(notifications));
    }

    /// <summary>
    /// Id is a new Guid on every call, so the same card gets a different Id on each refresh, while
    /// MessageId stays stable because it comes from the card's own Id. Viewed cards become
    /// Inactive, pinned cards get High priority, and all others get Medium.
    /// </summary>
    private BrazeInAppNotificationData MapToNotificationData(ContentCardNotificationData data)
    {
        return new BrazeInAppNotificationData
        {
            Id = Guid.NewGuid(),
            MessageId = $"{ContentCardMessageIdPrefix}{data.Id}",
            Type = InAppNotificationType.BrazeContentCard,
            State = data.Viewed
                ? InAppNotificationState.Inactive
                : InAppNotificationState.Active,
            AppNotification = new AppNotification
            {
                Title = data.Title,
                Body = data.Description,
                Actions = BuildContentCardActions(data.Link, data.LinkText)
            },
            Origin = NotificationOrigin.Braze,
            Priority = data.Pinned
                ? InAppNotificationPriority.High
                : InAppNotificationPriority.Medium,
            SkipPreview = true,
            Created = data.CreatedAt.UtcDateTime,
            ImageUrl = data.Image,
            BrazeCardType = MapCardType(data.CardType),
            Viewed = data.Viewed,
            Trusted = ShouldAttachTrustPass(data.Link),
            OnImpression = data.OnImpression,
            OnClick = data.OnClick,
        };
    }

    /// <summary>
    /// Without a link there is nothing to attach a trust pass to, so the result is false.
    /// </summary>
    private bool ShouldAttachTrustPass(System.Uri? link) =>
        link is not null && _forceLoginUrlOpener.ShouldAttachTrustPass(link);

    /// <summary>
    /// Any card type other than the two listed falls back to ShortNews.
    /// </summary>
    private static BrazeCardType MapCardType(string cardType) => cardType switch
    {
        "banner_image" => BrazeCardType.BannerImage,
        "captioned_image" => BrazeCardType.CaptionedImage,
        _ => BrazeCardType.ShortNews
    };

    /// <summary>
    /// A missing link yields a null list rather than an empty one. Deep links become application
    /// actions, and all other URLs become web URL actions; both use the link text and the URL
    /// string.
    /// </summary>
    private static List<InAppNotificationAction>? BuildContentCardActions(System.Uri? link, string linkText)
    {
        if (link is null)
        {
            return null;
        }

        InAppNotificationAction action = link.IsDeepLink()
            ? InAppNotificationAction.CreateApplicationAction(linkText, link.ToString())
            : InAppNotificationAction.CreateWebUrlApplicationAction(linkText, link.ToString());

        return [action];
    }

    /// <summary>
    /// Gathers every button URL plus ActionUrl and drops nulls through OfType. Deep links skip
    /// validation. One failing URL invalidates the whole notification. Example: only null URLs
    /// leave an empty sequence, Any is false, and the data counts as valid.
    /// </summary>
    private bool AreActionUrlsValid(PushNotificationData data)
    {
        var urls = data.ActionButtons
            .Select(button => button.Url)
            .Append(data.ActionUrl)
            .OfType<System.Uri>();

        bool anyInvalid = urls.Any(url => !url.IsDeepLink() && !_urlValidator.TryValidateUrl(url.ToString(), out _));

        if (anyInvalid)
        {
            _logger.LogError("Braze push notification has an invalid action URL; notification will not be shown.");
        }

        return !anyInvalid;
    }

    /// <summary>
    /// Buttons with a null Url are skipped, so the toast can have fewer buttons than the data. Each
    /// kept button carries the campaign id and its own Action as ActionId.
    /// </summary>
    private static ToastAction[] BuildActionButtons(
        string campaignId,
        PushActionButtonData[] buttons)
    {
        return buttons
            .Where(button => button.Url is not null)
            .Select(button => ToastAction.Create(
                button.Title,
                BuildUrlArgs(button.Url!, campaignId, button.Action),
                true))
            .ToArray();
    }

    /// <summary>
    /// The URL key depends on whether the link is a deep link. ActionId is added only when it is
    /// non-empty. Example: a web URL, campaign "c1" and action "a" give the open-URL key mapped to
    /// the URL, plus CampaignId "c1" and ActionId "a".
    /// </summary>
    private static string BuildUrlArgs(System.Uri url, string campaignId, string? actionId = null)
    {
        Dictionary<string, string> data = new()
        {
            [url.IsDeepLink() ? Consts.DeeplinkOpenDeeplink : Consts.DeeplinkActionOpenUrl] = url.ToString(),
            ["CampaignId"] = campaignId,
        };

        if (!string.IsNullOrEmpty(actionId))
        {
            data["ActionId"] = actionId;
        }

        var args = new NotificationActionArgs(
            group: BrazePushGroup,
            arguments: data);

        return ObjectCompressor.CompressObject(args);
    }

    /// <summary>
    /// Used when the toast body has no URL to open; it marks the body as clicked and keeps the
    /// campaign id.
    /// </summary>
    private static string BuildOpenAppArgs(string campaignId)
    {
        Dictionary<string, string> data = new()
        {
            ["MessageBodyClicked"] = "1",
            ["CampaignId"] = campaignId
        };

        var args = new NotificationActionArgs(
            group: BrazePushGroup,
            arguments: data);

        return ObjectCompressor.CompressObject(args);
    }
}
