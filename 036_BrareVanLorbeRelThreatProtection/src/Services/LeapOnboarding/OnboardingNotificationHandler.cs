/*
 * Handles ThreatProtectionSavingFailed by adding an in-app action notification that leads the user
 * back to the Threat Protection screen, and records in analytics that it was shown. The
 * notification has a translated title, body and button text and an SVG icon that matches the
 * theme; the user cannot dismiss it, and it expires a fixed number of hours after it is created.
 * Every event builds a new notification with new identifiers, so repeated failures add separate
 * notifications.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using RalsaFen.Controls.Theming;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Themes;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Analytics;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.InAppNotifications;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;
using BrareVan.FendaTo.Core.Enums;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.LeapOnboarding;

internal sealed class OnboardingNotificationHandler : IEventHandler<ThreatProtectionSavingFailed>
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IThemeManager _themeManager;
    private readonly IThreatProtectionAnalytics _analytics;
    /// <summary>
    /// Counted in hours and added to the current UTC time, so 72 means the notification expires
    /// three days after it is raised.
    /// </summary>
    private const int ExpiryTime = 72;
    /// <summary>
    /// Relative SVG paths; GetTpThemeAwareImage picks one of them.
    /// </summary>
    private const string TpNotificationImageLight = "/../Views/Assets/tpimage_light.svg";
    private const string TpNotificationImageDark = "/../Views/Assets/tpimage_dark.svg";

    public OnboardingNotificationHandler(
        IInAppNotificationService inAppNotificationService,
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
        _analytics.NotificationShowed(PopupType.InApp, "threat_protection_failed_notification");

        return Task.CompletedTask;
    }

    private string GetTpThemeAwareImage()
    {
        // Only the Light theme gets the light image; every other theme gets the dark one.
        return _themeManager.GetActiveTheme() != Theme.Light ? TpNotificationImageDark : TpNotificationImageLight;
    }

    private InAppNotificationData CreateTpNotification()
    {
        // The button opens the Threat Protection route with an empty "to" query value.
        var buttonAction = InAppNotificationAction.CreateNavigateAction(
            ThreatProtectionTranslationKeys.TpFailedOnboardingNotificationButtonText.GetEnumValue(),
            "/Main/threatprotection?to=");

        var appNotification = new AppNotification
        {
            Title = ThreatProtectionTranslationKeys.TpFailedOnboardingNotificationTitle.GetEnumValue(),
            Body = ThreatProtectionTranslationKeys.TpFailedOnboardingNotificationBody.GetEnumValue(),
            Expiry = DateTime.UtcNow.AddHours(ExpiryTime),
            Dismissible = false,
            IsImageSvg = true,
            Icon = GetTpThemeAwareImage(),
            Actions = [buttonAction],
        };

        return CreateInAppNotificationData(appNotification);
    }

    private static InAppNotificationData CreateInAppNotificationData(AppNotification appNotification)
    {
        // Each call draws two new GUIDs, so every failure gives a distinct notification; each one
        // starts in the New state.
        return new InAppNotificationData
        {
            Created = DateTime.UtcNow,
            Id = Guid.NewGuid(),
            MessageId = Guid.NewGuid().ToString(),
            State = InAppNotificationState.New,
            Type = InAppNotificationType.Action,
            Origin = NotificationOrigin.App,
            AppNotification = appNotification,
        };
    }
}
