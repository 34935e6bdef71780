using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Analytics;
using BrareVan.LorbeRel.Family.Api;
using BrareVan.LorbeRel.Family.Alerts;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Devices;
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Family.Features;
using BrareVan.LorbeRel.Family.FileProtection;
using BrareVan.LorbeRel.Family.NotificationCenter;
using BrareVan.LorbeRel.Family.Storage;
using BrareVan.LorbeRel.Family.WebProtection;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Events;
using BrareVan.LorbeRel.Vpn.Contracts.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Interfaces.NotificationCenter;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Notifications;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Logging;
using LorbeRel.Infrastructure.Analytics;

namespace BrareVan.LorbeRel.Family.Configuration;

public static class FamilyModule
{
    /// <summary>
    /// The group API, the SQLite stores, the event reporter, the feature, file and web protection
    /// reporters, the notification-center parts, the membership (IFamilyAvailability) and the device registration.
    /// </summary>
    public static IServiceCollection AddFamily(this IServiceCollection services)
    {
        services.TryAddSingleton(TimeProvider.System);
        services.TryAddSingleton<IWebProtectionStatistics, UnavailableWebProtectionStatistics>();
        services.TryAddSingleton<IAnalyticsRejection, AnalyticsRejection>();
        services.AddOptions<FamilyFeatureConfig>().BindConfiguration(FamilyFeatureConfig.SectionName);
        return services
            .AddSingleton<FamilyAvailability>()
            .AddSingleton<IFamilyAvailability>(x => x.GetRequiredService<FamilyAvailability>())
            .AddSingleton<IOnUserChange>(x => x.GetRequiredService<FamilyAvailability>())
            .AddSingleton<IBeforeLogout>(x => x.GetRequiredService<FamilyAvailability>())
            .AddSingleton<IEventHandler<FamilyGroupChanged>>(x => x.GetRequiredService<FamilyAvailability>())
            .AddSingleton<IFamilyDevice, FamilyDevice>()
            .AddSingleton(provider => new FamilyDatabase(FamilyDatabase.DefaultPath, provider.GetRequiredService<ILogger<FamilyDatabase>>()))
            .AddSingleton<IFamilyApiClient, FamilyApiClient>()
            .AddSingleton<IFamilyEventStore, FamilyEventStore>()
            .AddSingleton<IFamilyEventReporter, FamilyEventReporter>()
            .AddSingleton<IFamilyFileProtectionStore, FamilyFileProtectionStore>()
            .AddSingleton<IFamilyWebProtectionStore, FamilyWebProtectionStore>()
            .AddSingleton<FamilyVpnStateReporter>()
            .AddSingleton<FamilyTpProStateReporter>()
            .AddSingleton<FamilyFileProtectionReporter>()
            .AddSingleton<FamilyWebProtectionReporter>()
            .AddSingleton<FamilyNotificationTagProvider>()
            .AddSingleton<FamilyAnalyticsConsent>()
            .AddSingleton<IFamilyTotalsSource>(x => x.GetRequiredService<FamilyFileProtectionReporter>())
            .AddSingleton<IFamilyTotalsSource>(x => x.GetRequiredService<FamilyWebProtectionReporter>())
            .AddSingleton<IBeforeStartup>(x => x.GetRequiredService<FamilyTpProStateReporter>())
            .AddSingleton<IBeforeStartup>(x => x.GetRequiredService<FamilyWebProtectionReporter>())
            .AddSingleton<IBeforeShutdown>(x => x.GetRequiredService<FamilyTpProStateReporter>())
            .AddSingleton<IBeforeShutdown>(x => x.GetRequiredService<FamilyWebProtectionReporter>())
            .AddSingleton<IBeforeLogout>(x => x.GetRequiredService<FamilyVpnStateReporter>())
            .AddSingleton<IBeforeLogout>(x => x.GetRequiredService<FamilyTpProStateReporter>())
            .AddSingleton<IEventHandler<VpnConnectionStateChanged>>(x => x.GetRequiredService<FamilyVpnStateReporter>())
            .AddSingleton<IEventHandler<MalwareRemoved>>(x => x.GetRequiredService<FamilyFileProtectionReporter>())
            .AddSingleton<IEventHandler<MalwareKept>>(x => x.GetRequiredService<FamilyFileProtectionReporter>())
            .AddSingleton<IEventHandler<SystemScanFinished>>(x => x.GetRequiredService<FamilyFileProtectionReporter>())
            .AddSingleton<IEventHandler<VulnerableAppsDetected>>(x => x.GetRequiredService<FamilyFileProtectionReporter>())
            .AddSingleton<IEventHandler<WebProtectionStatisticsChanged>>(x => x.GetRequiredService<FamilyWebProtectionReporter>())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(x => x.GetRequiredService<FamilyVpnStateReporter>())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(x => x.GetRequiredService<FamilyTpProStateReporter>())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(x => x.GetRequiredService<FamilyFileProtectionReporter>())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(x => x.GetRequiredService<FamilyWebProtectionReporter>())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(x => x.GetRequiredService<FamilyNotificationTagProvider>())
            .AddSingleton<IEventHandler<FamilyAvailabilityChanged>>(x => x.GetRequiredService<FamilyAnalyticsConsent>())
            .AddSingleton<INotificationSubscriptionTopicProvider>(x => x.GetRequiredService<FamilyNotificationTagProvider>())
            .AddSingleton<INotificationProcessor, FamilyGroupUpdateNotificationProcessor>()
            .AddSingleton<INotificationProcessor, FamilyAlertNotificationProcessor>();
    }
}
