/*
 * Preview view model for an interactive notification. It copies title, body, icon, SVG flag and
 * action text into bindable properties once, at construction. The setters raise property changes
 * only when a value actually differs. ExecuteAction hands the click to the wrapped notification
 * and also publishes a message that clears this preview by message id. ChangeStateToShown sends
 * the close event and then marks the notification as Shown.
 */
namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.PreviewNotifications;

using Caliburn.Micro;
using Common.Extensions;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Communication.InProcess;
using BrareVan.UI.Localization.Extensions;
using global::LorbeRel.Core.Models.InAppNotifications;
using global::LorbeRel.Core.Models.Notifications.Other;
using global::LorbeRel.Resources;
using Models;

public class InAppNotificationPreviewViewModel : PropertyChangedBase
{
    private readonly InteractiveInAppNotification _interactiveInAppNotification;
    private readonly IEventFacade _eventFacade;

    private string _image = string.Empty;
    private bool _isImageSvg;
    private string _title = string.Empty;
    private string _message = string.Empty;
    private bool _actionAvailable;
    private string _actionButtonText = string.Empty;
    private bool _actionEnabled;

    public InAppNotificationPreviewViewModel(InteractiveInAppNotification interactiveInAppNotification,
        IEventFacade eventFacade)
    {
        _interactiveInAppNotification = interactiveInAppNotification;
        _eventFacade = eventFacade;

        Title = _interactiveInAppNotification.Title;
        Message = _interactiveInAppNotification.Body;
        // When the payload is missing, the image is empty and not treated as SVG.
        Image = _interactiveInAppNotification.NotificationData.AppNotification?.Icon ?? "";
        IsImageSvg = _interactiveInAppNotification.NotificationData.AppNotification?.IsImageSvg ?? false;
        ActionButtonText = _interactiveInAppNotification.ActionText ?? "";
        // Always enabled here. Whether the button is shown depends on ActionAvailable.
        ActionEnabled = true;
        // With a null payload or action list, the lifted comparison null > 0 is false, so no
        // action is available.
        ActionAvailable = _interactiveInAppNotification.NotificationData.AppNotification?.Actions?.Count > 0;
    }

    public string Image
    {
        get => _image;
        set
        {
            // The ordinal comparison keeps bindings from refreshing when the same text is assigned
            // again.
            if (string.Equals(_image, value, StringComparison.Ordinal))
            {
                return;
            }

            _image = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Image)));
        }
    }

    public bool IsImageSvg
    {
        get => _isImageSvg;
        set
        {
            if (_isImageSvg == value)
            {
                return;
            }
            _isImageSvg = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsImageSvg)));
        }
    }

    public string Title
    {
        get => _title;
        set
        {
            if (string.Equals(_title, value, StringComparison.Ordinal))
            {
                return;
            }

            _title = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Title)));
        }
    }

    public string Message
    {
        get => _message;
        set
        {
            if (string.Equals(_message, value, StringComparison.Ordinal))
            {
                return;
            }

            _message = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Message)));
        }
    }

    public bool ActionAvailable
    {
        get => _actionAvailable;
        set
        {
            if (_actionAvailable == value)
            {
                return;
            }

            _actionAvailable = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ActionAvailable)));
        }
    }

    public string ActionButtonText
    {
        get => _actionButtonText;
        set
        {
            if (string.Equals(_actionButtonText, value, StringComparison.Ordinal))
            {
                return;
            }

            _actionButtonText = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ActionButtonText)));
        }
    }

    public bool ActionEnabled
    {
        get => _actionEnabled;
        set
        {
            if (_actionEnabled == value)
            {
                return;
            }

            _actionEnabled = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(ActionEnabled)));
        }
    }

    public void ExecuteAction(InAppInteractiveNotificationClickedSource type)
    {
        // Without actions a click does nothing: no clicked event and no clear message.
        if (ActionAvailable)
        {
            // The notification's action is not awaited. The clear message is published right
            // after, so it can go out before the click events complete.
            _interactiveInAppNotification.ExecuteNotificationAction(type).SafeIgnore();
            _eventFacade.PublishAndForget(
                new InAppNotificationPreviewClearMessage(_interactiveInAppNotification.NotificationData.MessageId),
                CancellationToken.None);
        }
    }

    public async Task ChangeStateToShown()
    {
        // The close event is fired without waiting. The state change to Shown is then awaited and
        // published.
        _interactiveInAppNotification.ExecuteNotificationCloseAction();
        await _interactiveInAppNotification.ChangeNotificationState(InAppNotificationState.Shown);
    }

    public override string ToString()
    {
        // Unlike the interactive notification's own name, this one has no age part.
        return NotificationAutomation.GetNameCore(Title, Message);
    }

    private static class NotificationAutomation
    {
        public static string GetNameCore(string title, string message)
        {
            var newNotificationPrefix = TranslationKeys.Notification_AutomationName.GetEnumValue();

            return $"{newNotificationPrefix} {title}, {message}.";
        }
    }
}
