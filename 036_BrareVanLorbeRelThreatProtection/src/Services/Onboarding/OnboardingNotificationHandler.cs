/*
 * Reacts to a failed onboarding save by adding an in-app notification and logging that it was
 * shown. Handle builds the notification, picking a light or dark SVG icon from the active theme,
 * and wraps it in a fresh InAppNotificationData record. It hands that record to the in-app
 * notification service, then reports a critical-alert analytics event under the same name the old
 * onboarding handler uses.
 */
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Onboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Models.InAppNotifications;
using MediatR;
using RalsaFen.Controls.Theming;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Onboarding;

internal sealed class OnboardingNotificationHandler : IEventHandler<ThreatProtectionSavingFailed>
{
    /// <summary>
    /// Lifetime of the notification in hours, added to the current UTC time.
    /// </summary>
    private const int ExpiryTime = 72;
    private const string TpNotificationImageLight = "/../Views/Assets/tpimage_light.svg";
    private const string TpNotificationImageDark = "/../Views/Assets/tpimage_dark.svg";

    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;
    private readonly IThreatProtectionAnalytics _analytics;

    public OnboardingNotificationHandler(IInAppNotificationService inAppNotificationService,
        IThemeManager themeManager,
        IThreatProtectionAnalytics analytics)
    {
        _inAppNotificationService = inAppNotificationService;
        _themeManager = themeManager;
        _analytics = analytics;
    }
    
    public Task Handle(ThreatProtectionSavingFailed notification, CancellationToken cancellationToken)
    {
        _inAppNotificationService.AddNotification(CreateTpNotification());
        _analytics.NotificationShowed(PopupType.Criticalalert, "threat_protection_failed_notification");
        return Task.CompletedTask;
    }

    private string GetTpThemeAwareImage()
    {
        // Only Theme.Light selects the light image; every other theme gets the dark one.
        return _themeManager.GetActiveTheme() == Theme.Light
            ? TpNotificationImageLight
            : TpNotificationImageDark;
    }

    private InAppNotificationData CreateTpNotification()
    {
        // The button navigates to the in-app Threat Protection route. Its label, like the title
        // and body, is resolved from a translation key.
        var navigationAction = InAppNotificationAction.CreateNavigateAction(ThreatProtectionTranslationKeys.TpFailedOnboardingNotificationButtonText.GetEnumValue(), "threatprotection?to=");

        // The user cannot dismiss this notification, and it carries an expiry 72 hours from now.
        // The icon is an SVG path, which matches IsImageSvg.
        var appNotification = new AppNotification
        {
            Title = ThreatProtectionTranslationKeys.TpFailedOnboardingNotificationTitle.GetEnumValue(),
            Body = ThreatProtectionTranslationKeys.TpFailedOnboardingNotificationBody.GetEnumValue(),
            IsImageSvg = true,
            Icon = GetTpThemeAwareImage(),
            Expiry = DateTime.UtcNow.AddHours(ExpiryTime),
            Dismissible = false,
            Actions = [navigationAction]
        };

        return CreateInAppNotificationData(appNotification);
    }

    private static InAppNotificationData CreateInAppNotificationData(AppNotification appNotification)
    {
        // Every call produces new identifiers, with separate GUIDs for Id and MessageId, so
        // repeated failures produce records with distinct identities.
        return new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.Unacknowledged,
            Type = InAppNotificationType.Promotional,
            Origin = global::LorbeRel.Core.Common.NotificationOrigin.Unknown,
            AppNotification = appNotification
        };
    }
}
