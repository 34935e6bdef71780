/*
 * Standard details view. It exposes the notification's image, headline and body text, and splits
 * its action list into a primary action (the first one) and secondary actions (the rest).
 * Activation reports the notification as shown, together with its age since Created. Deactivation
 * reports it as closed with the time since construction, unless a footer action was used. Each
 * footer action publishes a click event for the chosen action and a container close request
 * concurrently.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

public class InAppNotificationDetailsViewModel : Screen, IInAppNotificationDetails
{
    private readonly IEventFacade _eventFacade;
    private readonly DateTime? _activationTime;
    /// <summary>
    /// Set before the close request is published, so the deactivation that follows skips the closed
    /// event.
    /// </summary>
    private bool _ctaClose;
    public InAppNotificationDetailsViewModel(Contracts.InAppNotificationData notificationData, IEventFacade eventFacade)
    {
        NotificationData = notificationData;
        _eventFacade = eventFacade;
        // The clock is read directly here, not through a date-time provider.
        _activationTime = DateTime.UtcNow;
        _ctaClose = false;
    }

    public Contracts.InAppNotificationData NotificationData { get; }

    public string Image => NotificationData.AppNotification.Image;
    public string? Title => NotificationData.AppNotification.Headline;
    public bool IsImageSvg => NotificationData.AppNotification.IsImageSvg;
    /// <summary>
    /// Bullet characters become "* ", for example "•Fast" becomes "* Fast".
    /// </summary>
    public string Body => NotificationData.AppNotification.MainBodyText.Replace("•", "* ");
    /// <summary>
    /// A null AppNotification or a null Actions list counts as zero, which gives false.
    /// </summary>
    public bool PrimaryActionExists => (NotificationData.AppNotification?.Actions?.Count ?? 0) > 0;
    public bool SecondaryActionExists => SecondaryActions.Length != 0;
    public InAppNotificationAction? PrimaryAction => NotificationData?.AppNotification?.Actions?.FirstOrDefault();

    public InAppNotificationAction? SecondaryAction => SecondaryActions?.FirstOrDefault();

    /// <summary>
    /// Example: actions [A, B, C] give primary A, SecondaryActions [B, C] and SecondaryAction B. A
    /// single action gives an empty array, so SecondaryActionExists is false.
    /// </summary>
    public InAppNotificationAction[] SecondaryActions => NotificationData.AppNotification.Actions?.Skip(1).ToArray() ?? Array.Empty<InAppNotificationAction>();

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Not awaited. The age is now minus Created converted to UTC, so it measures time since
        // creation, not display time.
        _eventFacade.PublishAndForget(
            new InAppNotificationShown(NotificationData,
                InAppInteractiveNotificationClickedSource.MainButton,
                DateTime.UtcNow - NotificationData.Created.ToUniversalTime()),
            cancellationToken);
        return Task.CompletedTask;
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        if (!_ctaClose)
        {
            await _eventFacade.PublishAsync(new InAppNotificationDetailsClosed(NotificationData, GetActiveTimeGap()), cancellationToken);
        }
    }

    public async Task RaisePrimaryActionEvent()
    {
        _ctaClose = true;
        // Both publishes start before either one is awaited, so no order between the click event
        // and the close request is enforced.
        await Task.WhenAll(
            _eventFacade.PublishAsync(
                new InAppInteractiveNotificationClicked(
                    NotificationData,
                    clickedSource: InAppInteractiveNotificationClickedSource.MainButton,
                    GetActiveTimeGap(),
                    PrimaryAction!)),
                    _eventFacade.PublishAsync(new InAppnotificationDetailsContainerCloseRequest()
            )
           );
    }

    public async Task RaiseSecondaryActionEvent()
    {
        // Same as the primary path, with SecondaryAction reported as the clicked action.
        _ctaClose = true;
        await Task.WhenAll(
            _eventFacade.PublishAsync(
                new InAppInteractiveNotificationClicked(
                    NotificationData,
                    clickedSource: InAppInteractiveNotificationClickedSource.MainButton,
                    GetActiveTimeGap(),
                    SecondaryAction!)),
                    _eventFacade.PublishAsync(new InAppnotificationDetailsContainerCloseRequest()
            )
           );
    }
    private TimeSpan GetActiveTimeGap()
    {
        // A null activation time yields a zero gap.
        return (DateTime.UtcNow - _activationTime) ?? new TimeSpan();
    }
}
