/*
 * Shows a notification whose main body is dynamic content. On initialization it maps that body
 * into a DynamicContent tree and passes in the event facade, so buttons inside the content can
 * publish InAppNotificationsDynamicButtonClicked. While the view is active, Handle is subscribed
 * to those clicks. Each click is republished as a
 * NotificationCenterInteractiveNotificationButtonClicked that carries a deep-link action and the
 * elapsed time, and it can ask the container to close. On deactivation the view unsubscribes and
 * publishes InAppNotificationDetailsClosed, unless a button click already started the close. It
 * exposes no primary or secondary action, so the container shows no footer buttons.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Core.Models.Notifications.Other;
using LorbeRel.Core.Models.Notifications.Popups;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

public class InAppDynamicNotificationDetailsViewModel : Screen, IInAppNotificationDetails
{
    private readonly IEventFacade _eventFacade;
    private readonly IDateTimeProvider _dateTimeProvider;
    /// <summary>
    /// Read from the provider in the constructor, so the reported time gap runs from construction,
    /// not from the first activation.
    /// </summary>
    private readonly DateTime? _activationTime;
    /// <summary>
    /// Set only by Handle when a button closes the window, so that OnDeactivateAsync does not also
    /// report an ordinary close.
    /// </summary>
    private bool _shouldClose;

    [Obsolete("Cannot yet remove, because it is required by an interface, which is used in old implementation as well.")]
    public Contracts.InAppNotificationData NotificationData { get; }

    public InAppDynamicNotificationDetailsViewModel(
        Contracts.InAppNotificationData notificationData,
        IEventFacade eventFacade,
        IDateTimeProvider dateTimeProvider)
    {
        NotificationData = notificationData;
        _eventFacade = eventFacade;
        _dateTimeProvider = dateTimeProvider;
        _activationTime = _dateTimeProvider.UtcNow;
        _shouldClose = false;
    }

    private DynamicContent? _dynamicContent;

    public DynamicContent? DynamicContent
    {
        get => _dynamicContent;
        private set
        {
            // Skips PropertyChanged when the same content is assigned again.
            if (Equals(_dynamicContent, value))
            {
                return;
            }

            _dynamicContent = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(DynamicContent)));
        }
    }

    /// <summary>
    /// These fixed false and null values make the container's FooterLayoutType evaluate to None.
    /// </summary>
    public bool PrimaryActionExists => false;
    public bool SecondaryActionExists => false;
    public InAppNotificationAction? PrimaryAction => null;
    public InAppNotificationAction? SecondaryAction => null;

    /// <summary>
    /// These are no-ops because this view's buttons live inside the dynamic content and arrive
    /// through Handle.
    /// </summary>
    public Task RaisePrimaryActionEvent() => Task.CompletedTask;
    public Task RaiseSecondaryActionEvent() => Task.CompletedTask;
    

    /// <summary>
    /// Content is mapped once per instance and the button subscription made on each activation; a
    /// new message gets a new instance from the resolver.
    /// </summary>
    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The facade passed here is how mapped buttons publish the click events that Handle
        // receives.
        DynamicContent = DynamicTypesMapper.MapDynamicContent(NotificationData.AppNotification?.DynamicMainBodyContent, _eventFacade);
        return base.OnInitializeAsync(cancellationToken);
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Paired with the Unsubscribe in OnDeactivateAsync, so clicks are handled only while this
        // view is the active one.
        _eventFacade.Subscribe<InAppNotificationsDynamicButtonClicked>(Handle);
        return base.OnActivateAsync(cancellationToken);
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        _eventFacade.Unsubscribe<InAppNotificationsDynamicButtonClicked>(Handle);
        if (_shouldClose == false)
        {
            await _eventFacade.PublishAsync(new InAppNotificationDetailsClosed(NotificationData, GetActiveTimeGap()), cancellationToken);
        }
    }

    private TimeSpan GetActiveTimeGap()
    {
        // The nullable subtraction gives a TimeSpan?, and null becomes zero. Example: constructed
        // at 10:00:00 and read at 10:00:42 gives 42 seconds.
        return (_dateTimeProvider.UtcNow - _activationTime) ?? new TimeSpan();
    }

    /// <summary>
    /// ButtonText fills both of the action's first two arguments with an empty third one, and the
    /// source is always MainButton.
    /// </summary>
    public async Task Handle(InAppNotificationsDynamicButtonClicked notification, CancellationToken cancellationToken)
    {
        await _eventFacade.PublishAsync(
            new NotificationCenterInteractiveNotificationButtonClicked(
                notification.AnalyticsKey,
                NotificationData,
                InAppInteractiveNotificationClickedSource.MainButton,
                GetActiveTimeGap(),
                new InAppNotificationAction(
                    notification.ButtonText,
                    notification.ButtonText,
                    string.Empty,
                    notification.DeepLink,
                    InAppNotificationActionType.DeepLink
                )
            ), cancellationToken);
        
        // This is true unless the event was built with closeWindowAfterExecution false.
        if (notification.CloseWindowAfterExecution)
        {
            _shouldClose = true;
            // The flag is set before the request is published and not awaited, so the deactivation
            // caused by the close already sees it.
            _eventFacade.PublishAndForget(new InAppnotificationDetailsContainerCloseRequest(), cancellationToken);
        }
    }
}
