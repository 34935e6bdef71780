/*
 * Keeps the current billing alert state for the credit card expiration banner, updating it from
 * in-process UI events. A HighImportanceAlertUpdated event stores the notification, derives the
 * two flags from its Reason and pushes matching flags to the account icon. A
 * CreditCardExpirationWarningClosed event clears the flags and the icon. Each property raises
 * change notification only when its value actually changes, and view models watch
 * IsExpirationAlertActive to show or hide the banner.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.SearchBar;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert.Models;
using BrareVan.UI.Localization.Controls;
using LorbeRel.Core.Messages.Expiration;

namespace BrareVan.LorbeRel.Security.UI.Expiration.Services;

/// <summary>
/// Handles credit card expiration alerts and publishes warning messages when necessary.
/// </summary>
public class CreditCardExpirationAlertController(IAccountIconState accountIconState)
    : PropertyChangedBase, ICreditCardExpirationAlertController,
      IUiEventHandler<HighImportanceAlertUpdated>, IUiEventHandler<CreditCardExpirationWarningClosed>
{
    /// <summary>
    /// Starts with no alert and an empty action URL, so readers never see null before the first
    /// event arrives.
    /// </summary>
    private HighImportanceAlertUpdated _latestNotification = new(AlertType.None, string.Empty);
    private bool _isExpirationAlertActive;
    private bool _isPaymentFailed;

    public HighImportanceAlertUpdated LatestNotification
    {
        get => _latestNotification;
        set
        {
            // Compared with ==, so assigning an equal notification raises no PropertyChanged.
            if (_latestNotification == value)
            {
                return;
            }

            _latestNotification = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsExpirationAlertActive
    {
        get => _isExpirationAlertActive;
        private set
        {
            if (_isExpirationAlertActive == value)
            {
                return;
            }

            _isExpirationAlertActive = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsPaymentFailed
    {
        get => _isPaymentFailed;
        private set
        {
            if (_isPaymentFailed == value)
            {
                return;
            }

            _isPaymentFailed = value;
            NotifyOfPropertyChange();
        }
    }

    public Task Handle(HighImportanceAlertUpdated notification, CancellationToken cancellationToken)
    {
        LatestNotification = notification;
        // Only Creditcard and PaymentFailed activate the banner; None or any other reason
        // deactivates it.
        IsExpirationAlertActive = notification.Reason is AlertType.Creditcard or AlertType.PaymentFailed;
        IsPaymentFailed = notification.Reason == AlertType.PaymentFailed;
        // For PaymentFailed the icon gets payment-failed true and expires-soon false; for
        // Creditcard it is the reverse; for any other reason both are false.
        accountIconState.SetPaymentFailed(IsPaymentFailed);
        accountIconState.SetServiceExpiresSoon(notification.Reason == AlertType.Creditcard);
        return Task.CompletedTask;
    }

    public Task Handle(CreditCardExpirationWarningClosed notification, CancellationToken cancellationToken)
    {
        // LatestNotification is left as it was, so its Reason and ActionUrl stay readable after
        // the banner is closed.
        IsExpirationAlertActive = false;
        IsPaymentFailed = false;
        accountIconState.SetPaymentFailed(false);
        accountIconState.SetServiceExpiresSoon(false);
        return Task.CompletedTask;
    }
}
