using System.ComponentModel;
using System.Windows.Input;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.TitleBar;
using BrareVan.UI.Commands;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;

namespace BrareVan.LorbeRel.Notifications.ViewModels.Notifications.Titlebar;

/// <summary>
/// The title-bar bell: opens the "notifications" tab and shows whether any stored notice is still unseen.
/// </summary>
public class NotificationButtonViewModel : PropertyChangedBase, IIconButtonDataContext,
    IUiEventHandler<NewInAppNotificationAddedMessage>, IUiEventHandler<InAppNotificationsStateChanged>
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private IconButtonState _state = IconButtonState.Normal;

    public NotificationButtonViewModel(ICommandFactory commandFactory, INavigator navigator, IInAppNotificationService inAppNotificationService)
    {
        _inAppNotificationService = inAppNotificationService;
        Command = commandFactory.Create("NotificationButtonClicked", ct => navigator.NavigateToMainTab("notifications", ct));
        UpdateState();
    }

    public ICommand Command { get; }

    public IconButtonState State
    {
        get => _state;
        private set
        {
            if (_state == value)
            {
                return;
            }

            _state = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(State)));
        }
    }

    public Task Handle(NewInAppNotificationAddedMessage message, CancellationToken token)
    {
        UpdateState();
        return Task.CompletedTask;
    }

    public Task Handle(InAppNotificationsStateChanged message, CancellationToken token)
    {
        UpdateState();
        return Task.CompletedTask;
    }

    private void UpdateState() => State = _inAppNotificationService.GetNotifications()
        .Any(n => n.State is not (InAppNotificationState.Shown or InAppNotificationState.Closed))
        ? IconButtonState.NotificationsAvailable
        : IconButtonState.Normal;
}
