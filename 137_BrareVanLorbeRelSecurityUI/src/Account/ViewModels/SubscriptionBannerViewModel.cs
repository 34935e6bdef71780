/*
 * Decides whether the get-subscription banner is shown and publishes the matching activation
 * message when the banner is clicked. On every user or user status change, the user's type is read
 * from a new UserViewModel while someone is logged in, or set to null otherwise. IsAvailable is
 * true only for the New and Expired types. The command logs and reports the click, then chooses
 * the message from UserType.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.UI.Commands;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.Membership;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Security.UI.Account.ViewModels;

public class SubscriptionBannerViewModel : Screen, IAvailabilityState, INotifyPropertyChanged,
    IOnUserChange, IOnUserStatusChange
{
    private const string GetSubscriptionUserJourneyEventName = "GetSubscriptionClicked";

    private readonly IEventFacade _eventFacade;
    private readonly ICurrentUser _currentUser;
    private readonly ILogger<SubscriptionBannerViewModel> _logger;

    private UserTypes? _userType;

    public SubscriptionBannerViewModel(IEventFacade eventFacade, ICurrentUser currentUser, ICommandFactory commandFactory,
        ILogger<SubscriptionBannerViewModel> logger)
    {
        _eventFacade = eventFacade;
        _currentUser = currentUser;
        _logger = logger;

        GetSubscriptionCommand = commandFactory.Create(nameof(GetSubscriptionCommand), GetSubscription);
    }

    public IAsyncRelayCommand GetSubscriptionCommand { get; }

    public UserTypes? UserType
    {
        get => _userType;
        // Private, so only OnUserChanged sets it. Both IsAvailable and UserType notifications are
        // raised because availability is derived from this value.
        private set
        {
            if (_userType == value)
            {
                return;
            }

            _userType = value;

            NotifyOfPropertyChange(nameof(IsAvailable));
            NotifyOfPropertyChange(nameof(UserType));
        }
    }

    public bool IsAvailable => UserType is UserTypes.New or UserTypes.Expired;

    public Task OnUserStatusChanged(User? user, CancellationToken token)
    {
        return OnUserChanged(user, token);
    }

    public Task OnUserChanged(User? user, CancellationToken token)
    {
        // Logging out sets the type to null, which makes IsAvailable false. A new UserViewModel is
        // built on each call only to read the type.
        UserType = _currentUser.IsLoggedIn() ? new UserViewModel(_currentUser).UserType : null;

        return Task.CompletedTask;
    }

    private async Task GetSubscription(CancellationToken cancellationToken)
    {
        _logger.LogUserJourneyEvent(GetSubscriptionUserJourneyEventName);
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.FeatureTab, "settings_tab", "manage_subscription"), cancellationToken);

        // New maps to ActivateFreshSubscriptionClicked and Expired maps to
        // ActivateExpiredSubscriptionClicked, both with the source settings_my_account. For any
        // other type, or null, no message is published, though the log entry and analytics event
        // above are still sent.
        BrareVan.Communication.InProcess.IBaseEvent? activateClickedEvent = UserType switch
        {
            UserTypes.New => new ActivateFreshSubscriptionClicked("settings_my_account"),
            UserTypes.Expired => new ActivateExpiredSubscriptionClicked("settings_my_account"),
            _ => default
        };

        if (activateClickedEvent != null)
        {
            await _eventFacade.PublishAsync(activateClickedEvent, cancellationToken);
        }
    }
}
