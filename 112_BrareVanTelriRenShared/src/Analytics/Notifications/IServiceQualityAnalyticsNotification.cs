using System.Collections.Generic;
using MediatR;
using MooseBridaLiaLite;
using BrareVan.TelriRen.Shared.Analytics.InstallAnalytic;

namespace BrareVan.TelriRen.Shared.Analytics.Notifications;

public interface IServiceQualityAnalyticsNotification : INotification
{
    int Duration { get; }

    BridaLiaLiteEventTrigger Trigger { get; }

    BridaLiaLiteEventPhase Phase { get; }

    List<ProductInstallationStatus> ProductInstallationStatus { get; }
}
