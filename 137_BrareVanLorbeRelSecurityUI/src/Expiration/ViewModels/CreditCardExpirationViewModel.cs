/*
 * Drives the credit card expiration banner shown in settings, and through a subclass on the
 * dashboard. Whether the banner is available comes from the shared alert controller, and the view
 * model watches it through a weak PropertyChanged handler so it can raise IsAvailable again. The
 * update command builds a payment URL from the latest notification, falling back to remote config,
 * then adds UTM tags and a trust pass before opening it in the browser. The close command
 * publishes a closed event, which the alert controller handles. Both commands report clicks to
 * analytics.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.UI.BillingInformation;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.UI.Commands;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Messages.Expiration;
using LorbeRel.Core.Models.Settings;
using BrareVan.LorbeRel.Security.UI.Expiration.Services;
using ISettingsAvailabilityState = BrareVan.LorbeRel.Shell.Abstractions.Settings.IAvailabilityState;
using IDashboardAvailabilityState = BrareVan.LorbeRel.Shell.Abstractions.Dashboard.IAvailabilityState;

namespace BrareVan.LorbeRel.Security.UI.Expiration.ViewModels;

/// <summary>
/// ViewModel for the CreditCardExpiration view, providing view state and actions for user interaction.
/// </summary>
public class CreditCardExpirationViewModel : Screen, ISettingsAvailabilityState, IDashboardAvailabilityState
{
    private readonly IEventFacade _eventFacade;
    private readonly IBridaLiaAnalytics _analytics;
    private readonly IBrowser _browser;
    private readonly ITrustPassUrlProvider _trustPassUrlProvider;
    private readonly IBillingAlertUtmDecorator _utmDecorator;
    private readonly IOptionsMonitor<RemoteConfigDto> _remoteConfig;
    /// <summary>
    /// Null for the settings instance, which makes analytics use "settings" and the view context
    /// Settings.
    /// </summary>
    private string? _analyticsIdentifier;

    internal string? AnalyticsIdentifier
    {
        get => _analyticsIdentifier;
        set
        {
            if (string.Equals(_analyticsIdentifier, value, StringComparison.Ordinal))
            {
                return;
            }
            _analyticsIdentifier = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand UpdatePaymentDetailsCommand { get; }
    public IAsyncRelayCommand CloseCommand { get; }
    public ICreditCardExpirationAlertController AlertController { get; }

    /// <summary>
    /// Depends entirely on the controller; this class stores no availability state of its own.
    /// </summary>
    public bool IsAvailable => AlertController.IsExpirationAlertActive;

    public CreditCardExpirationViewModel(
        IEventFacade eventFacade,
        IBrowser browser,
        ITrustPassUrlProvider trustPassUrlProvider,
        IBillingAlertUtmDecorator utmDecorator,
        IOptionsMonitor<RemoteConfigDto> remoteConfig,
        IBridaLiaAnalytics analytics,
        ICommandFactory commandFactory,
        ICreditCardExpirationAlertController alertController)
    {
        _eventFacade = eventFacade;
        _browser = browser;
        _trustPassUrlProvider = trustPassUrlProvider;
        _utmDecorator = utmDecorator;
        _remoteConfig = remoteConfig;
        _analytics = analytics;
        AlertController = alertController;

        UpdatePaymentDetailsCommand = commandFactory.Create("UpdatePaymentDetailsCommand", UpdatePaymentDetails);
        CloseCommand = commandFactory.Create("CloseCommand", Close);

        // The cast throws if the injected controller does not implement INotifyPropertyChanged.
        // The handler is filtered to IsExpirationAlertActive, and the weak manager keeps the
        // controller from holding this view model alive.
        PropertyChangedEventManager.AddHandler(
            (INotifyPropertyChanged)AlertController,
            OnAlertControllerChanged,
            nameof(AlertController.IsExpirationAlertActive));
    }

    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The screen-shown event is sent only while the alert is active, so activating a hidden
        // banner logs nothing.
        if (IsAvailable)
        {
            _analytics.TabOrScreenShown(AnalyticsIdentifier ?? "settings", GetAnalyticsItemName());
        }

        return base.OnActivateAsync(cancellationToken);
    }

    protected override Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        // The handler is removed only on a real close; a plain deactivation keeps listening so
        // IsAvailable stays current.
        if (close)
        {
            PropertyChangedEventManager.RemoveHandler(
                (INotifyPropertyChanged)AlertController,
                OnAlertControllerChanged,
                nameof(AlertController.IsExpirationAlertActive));
        }

        return base.OnDeactivateAsync(close, cancellationToken);
    }

    public async Task UpdatePaymentDetails(CancellationToken token)
    {
        var reason = AlertController.LatestNotification.Reason;
        // With no active reason there is nothing to open, so the command does nothing and logs no
        // click.
        if (reason == Security.Contracts.BillingAlert.Models.AlertType.None)
        {
            return;
        }

        // A null or empty ActionUrl from the notification falls back to the remote-configured
        // ExpiredCreditCardActionUrl.
        var actionUrl = string.IsNullOrEmpty(AlertController.LatestNotification.ActionUrl)
            ? _remoteConfig.CurrentValue.ExpiredCreditCardActionUrl
            : AlertController.LatestNotification.ActionUrl;

        // The reason and the view context are both passed so the UTM tags record which alert was
        // clicked and where.
        var decoratedUrl = _utmDecorator.AppendUtmTags(actionUrl, reason, GetViewContext());
        Uri uri = await _trustPassUrlProvider.GetUrlWithTrustPass(decoratedUrl);
        await _browser.Open(uri.ToString());
        // Logged only after the browser opens; if an awaited step throws, no click is recorded.
        _analytics.ButtonClicked(GetAnalyticsFromReference(), GetAnalyticsItemName());
    }

    private BillingAlertViewContext GetViewContext()
    {
        // Only the exact identifier "dashboard_screen" maps to Home; null or any other value maps
        // to Settings.
        return AnalyticsIdentifier == "dashboard_screen"
            ? BillingAlertViewContext.Home
            : BillingAlertViewContext.Settings;
    }

    public Task Close(CancellationToken token)
    {
        // Fire-and-forget: the close command does not wait for the controller to reset its flags.
        _eventFacade.PublishAndForget(new CreditCardExpirationWarningClosed(), token);
        _analytics.ButtonClicked(GetAnalyticsFromReference(), "close");
        return Task.CompletedTask;
    }

    private string GetAnalyticsItemName()
    {
        // Falls back to "expires_soon" whenever the payment-failed flag is off, including when no
        // alert is active.
        return AlertController.IsPaymentFailed ? "payment_failed" : "expires_soon";
    }

    private string GetAnalyticsFromReference()
    {
        return AlertController.IsPaymentFailed ? "payment_failed_banner" : "expiring_soon_banner";
    }

    private void OnAlertControllerChanged(object? sender, PropertyChangedEventArgs e)
    {
        NotifyOfPropertyChange(nameof(IsAvailable));
    }
}
