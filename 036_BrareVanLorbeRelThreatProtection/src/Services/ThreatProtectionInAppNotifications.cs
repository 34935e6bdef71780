/*
 * Raises and removes Threat Protection in-app notifications for two cases: offering to turn on
 * deep file scanning, and reporting a quarantined malicious file. The constructor registers a
 * ShowDeepScanNotification command handler and a FileScanInfo subscription, and Dispose removes
 * both. A DeepScanRequired event publishes the deep scan offer only when the user was never
 * notified and deep scan is off. The command publishes it without those checks, and both paths
 * then record the user as notified. A DeepScanEnabled event removes the offer while it is still
 * listed and unexpired. Quarantine events go to the notification manager as short-lived popups.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Notifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Notifications;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.UI.Aurora.Controls.Notifications;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Models.InAppNotifications;
using Microsoft.Extensions.Options;
using RalsaFen.Controls.Theming;
using ThreatProtection.Contracts.FileProtection;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

/// <summary>
/// Handler for Threat Protection in-app notifications.
/// </summary>
internal class ThreatProtectionInAppNotifications :
    IEventHandler<ThreatProtectionDeepScanRequired>,
    IEventHandler<ThreatProtectionDeepScanEnabled>,
    IDisposable
{
    private readonly IAntiMalwareSettingsStore _antiMalwareSettings;
    /// <summary>
    /// Lifetime of the deep scan offer: created at time T, its Expiry is T plus three days, and
    /// after that GetActiveNotification treats it as absent.
    /// </summary>
    private readonly TimeSpan _expirationTime = TimeSpan.FromDays(3);
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;
    private readonly ICommandTarget _commandTarget;
    private readonly IEventTarget _eventTarget;
    private readonly INotificationManager _notificationManager;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionAnalytics _analytics;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;

    public ThreatProtectionInAppNotifications(
        IAntiMalwareSettingsStore antiMalwareSettings,
        IInAppNotificationService inAppNotificationService,
        IThemeManager themeManager,
        IEventTarget eventTarget,
        ICommandTarget commandTarget,
        INotificationManager notificationManager,
        IEventFacade eventFacade,
        IThreatProtectionAnalytics analytics,
        IOptionsMonitor<ThreatProtectionSettings> settings)
    {
        _antiMalwareSettings = antiMalwareSettings;
        _settings = settings;
        _inAppNotificationService = inAppNotificationService;
        _themeManager = themeManager;
        _commandTarget = commandTarget;
        _eventTarget = eventTarget;
        _notificationManager = notificationManager;
        _eventFacade = eventFacade;
        _analytics = analytics;

        // These registrations are undone in Dispose, after which the instance no longer receives
        // the command or file scan events.
        _commandTarget.Add<ShowDeepScanNotification>(HandleShowDeepScanNotification);
        _eventTarget.Subscribe<FileScanInfo>(HandleQuarantinedMalware);
    }

    public Task Handle(ThreatProtectionDeepScanEnabled message, CancellationToken token)
    {
        // Only a listed, unexpired deep scan offer is removed; when none is found, nothing
        // happens.
        void RemoveActiveDeepScanNotification()
        {
            var notification = GetActiveNotification();
            if (notification is not null)
            {
                _inAppNotificationService.RemoveNotification(notification);
            }
        }

        RemoveActiveDeepScanNotification();
        return Task.CompletedTask;
    }

    public async Task Handle(ThreatProtectionDeepScanRequired notification, CancellationToken token)
    {
        // Settings are read through the options monitor, while the notified flag is written
        // through the settings store in PublishDeepScanNotification.
        var antiMalwareSettings = _settings.CurrentValue.AntiMalware;
        var deepScanFeatureUserNotified = antiMalwareSettings.DeepScanFeatureUserNotified;
        var isDeepScanEnabled = antiMalwareSettings.FilesDeepScanEnabled;

        // Either flag alone suppresses the offer; for example, notified false with deep scan
        // already enabled still returns without publishing.
        if (deepScanFeatureUserNotified || isDeepScanEnabled)
        {
            return;
        }

        await PublishDeepScanNotification().ConfigureAwait(false);
    }

    public Task HandleQuarantinedMalware(FileScanInfo arg, CancellationToken ct)
    {
        // Every other FileActivityType is ignored and completes at once.
        if (arg.FileActivityType == FileActivityEventType.MaliciousFileQuarantine)
        {
            return PublishMalwareQuarantinedNotification(arg);
        }
        return Task.CompletedTask;
    }

    private Task PublishMalwareQuarantinedNotification(FileScanInfo file)
    {
        // The analytics screen event is sent before the popup is built, with an empty first
        // argument.
        _analytics.TabOrScreenShowed(string.Empty, "tp_malicious_file_detected_notification");

        MalwareQuarantinedInAppNotificationViewModel viewModel = new(_eventFacade, _notificationManager, _analytics, file);
        // The popup expires after 10 seconds with a further 10-second grace period, and closing it
        // calls ShowNext on the manager.
        MalwareQuarantinedInAppNotificationMessage message = new MalwareQuarantinedInAppNotificationMessage()
        {
            Content = viewModel,
            ExpirationTime = TimeSpan.FromSeconds(10),
            GracePeriod = TimeSpan.FromSeconds(10),
            OnClose = () => { _notificationManager.ShowNext(); }
        };
        return _notificationManager.Show(message);
    }

    private Task HandleShowDeepScanNotification(
        ShowDeepScanNotification rule,
        CancellationToken ct)
    {
        // Unlike the DeepScanRequired handler, this command path checks neither the notified flag
        // nor whether deep scan is on, so it adds an offer even after the user was notified.
        return PublishDeepScanNotification();
    }

    /// <summary>
    /// Publishes the deep scan in-app notification and marks the user as notified.
    /// </summary>
    private async Task PublishDeepScanNotification()
    {
        // The in-app pair fills the title and body, the app pair fills the headline and main body,
        // and the two button labels become the action's badge and link text.
        var title = ThreatProtectionTranslationKeys.ThreatProtectionInAppNotificationTurnOnDeepscanTitle.GetEnumValue();
        var body = ThreatProtectionTranslationKeys.ThreatProtectionInAppNotificationTurnOnDeepscanBody.GetEnumValue();
        var headline = ThreatProtectionTranslationKeys.ThreatProtectionAppNotificationTurnOnDeepscanTitle.GetEnumValue();
        var mainBodyText = ThreatProtectionTranslationKeys.ThreatProtectionAppNotificationTurnOnDeepscanBody.GetEnumValue();
        var buttonText = ThreatProtectionTranslationKeys.ThreatProtectionInAppNotificationTurnOnDeepscanButtonLabel.GetEnumValue();
        var turnOnButtonText = ThreatProtectionTranslationKeys.ThreatProtectionAppNotificationTurnOnDeepscanPrimaryButtonLabel.GetEnumValue();

        var notification = CreateDeepScanNotification(
            badgeText: buttonText,
            linkText: turnOnButtonText,
            title: title,
            body: body,
            headline: headline,
            mainBodyText: mainBodyText);

        // The offer is added before the flag is stored. If storing fails, the offer stays listed
        // but the flag stays unset, so a later DeepScanRequired passes the check again.
        _inAppNotificationService.AddNotification(notification);

        await _antiMalwareSettings.SetDeepScanFeatureUserNotified(true).ConfigureAwait(false);
    }

    private static bool IsExpired(InAppNotificationData? notification)
    {
        // Null propagation makes expiry null when there is no notification or no AppNotification,
        // and a null expiry counts as not expired.
        var expiry = notification?.AppNotification?.Expiry.ToUniversalTime();
        var dateTimeUtcNow = DateTime.UtcNow;
        // Example: an Expiry set three days after creation returns false while it is still ahead,
        // and true once UtcNow passes it.
        return expiry.HasValue && expiry < dateTimeUtcNow;
    }

    public void Dispose()
    {
        _eventTarget.Unsubscribe<FileScanInfo>(HandleQuarantinedMalware);
        _commandTarget.Remove<ShowDeepScanNotification>();
    }

    private InAppNotificationData? GetActiveNotification()
    {
        // Only the first notification carrying this label is considered. The label is set in
        // CreateDeepScanNotification, so the two strings must stay equal.
        var result = _inAppNotificationService.GetNotifications()
            .FirstOrDefault(n => n.AppNotification?.Label == "threat_protection_deepscan_notification");

        // An expired match is reported as null, so the DeepScanEnabled handler leaves expired
        // offers in the service.
        if (IsExpired(result))
        {
            return null;
        }

        return result;
    }

    /// <summary>
    /// Id and MessageId each get a fresh GUID, and Created and Expiry read UtcNow separately. The
    /// offer is not dismissible and carries one command action whose command is
    /// ThreatProtectionTurnOnDeepScan.
    /// </summary>
    private InAppNotificationData CreateDeepScanNotification(
        string badgeText,
        string linkText,
        string title,
        string body,
        string headline,
        string mainBodyText)
        => new()
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.New,
            Type = InAppNotificationType.Action,
            AppNotification = new AppNotification
            {
                Title = title,
                Body = body,
                Expiry = DateTime.UtcNow.Add(_expirationTime),
                Headline = headline,
                MainBodyText = mainBodyText,
                Dismissible = false,
                Actions =
                [
                    InAppNotificationAction
                        .CreateCommandAction(
                            badgeText,
                            linkText,
                            new ThreatProtectionTurnOnDeepScan())
                ],
                IsImageSvg = true,
                Icon = GetSvgAsset(),
                Image = GetSvgAsset(),
                Label = "threat_protection_deepscan_notification"
            }
        };

    private string GetSvgAsset()
    {
        var currentTheme = _themeManager.GetActiveTheme();
        // Any theme other than Light gets the dark asset, and the same path fills both Icon and
        // Image.
        return currentTheme != Theme.Light
            ? "pack://application:,,,/BrareVan.LorbeRel.ThreatProtection.UI;component/Views/Assets/CloudBasedThreatScanner_Dark.svg"
            : "pack://application:,,,/BrareVan.LorbeRel.ThreatProtection.UI;component/Views/Assets/CloudBasedThreatScanner_Light.svg";
    }
}
