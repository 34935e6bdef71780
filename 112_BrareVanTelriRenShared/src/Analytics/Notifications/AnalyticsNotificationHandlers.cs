using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using MooseBridaLiaLite;

namespace BrareVan.TelriRen.Shared.Analytics.Notifications;

/// <summary>
/// Sends each UI event of the wizard to analytics: screens and dialogs (TabOrScreen) as shown, the rest as clicks.
/// </summary>
public class UiAnalyticsNotificationHandler<T> : INotificationHandler<T> where T : IUiAnalyticsNotification
{
    private readonly IInstallerAnalytics _installerAnalytics;

    public UiAnalyticsNotificationHandler(IInstallerAnalytics installerAnalytics)
    {
        _installerAnalytics = installerAnalytics;
    }

    public Task Handle(T notification, CancellationToken cancellationToken) =>
        notification.ItemType == BridaLiaLiteUserInterfaceItemType.TabOrScreen
            ? _installerAnalytics.ItemShown(notification.FromReference, notification.ItemName, notification.ItemType, notification.ItemValue)
            : _installerAnalytics.ItemClicked(notification.FromReference, notification.ItemName, notification.ItemType, notification.ItemValue);
}

/// <summary>
/// Sends each setup service-quality event to analytics, with the per-product statuses as JSON.
/// </summary>
public class ServiceQualityAnalyticsNotificationHandler<T> : INotificationHandler<T> where T : IServiceQualityAnalyticsNotification
{
    private readonly IInstallerAnalytics _installerAnalytics;

    public ServiceQualityAnalyticsNotificationHandler(IInstallerAnalytics installerAnalytics)
    {
        _installerAnalytics = installerAnalytics;
    }

    public Task Handle(T notification, CancellationToken cancellationToken) =>
        _installerAnalytics.ServiceQuality(notification.Duration, notification.Trigger, notification.Phase,
            JsonSerializer.Serialize(notification.ProductInstallationStatus));
}
