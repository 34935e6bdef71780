using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Vpn.Notifications.Contracts;
using BrareVan.LorbeRel.Vpn.Notifications.DedicatedServersNotifications;
using BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification;
using BrareVan.LorbeRel.Vpn.Notifications.SessionLimitNotification.ViewModels;
using BrareVan.LorbeRel.Vpn.Notifications.TrustedWifiNotification;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Vpn.Notifications.Configuration;

public static class VpnNotificationsModule
{
    /// <summary>
    /// The VPN toasts (dedicated servers, session limit, trusted Wi-Fi) and the handlers that show and close them.
    /// </summary>
    public static IServiceCollection AddVpnNotifications(this IServiceCollection services) => services
        .AddSingleton<IDedicatedServersNotificationService, DedicatedServersNotificationService>()
        .AddSingleton<IConnectionRetryNotificationService, ConnectionRetryNotification.ConnectionRetryNotificationService>()
        .AddSingleton<ISessionLimitNotificationService, SessionLimitNotificationService>()
        .AddTransient<SessionLimitReachedNotificationViewModel>()
        .AddSingleton<Func<SessionLimitReachedNotificationViewModel>>(sp => sp.GetRequiredService<SessionLimitReachedNotificationViewModel>)
        .AddAsSelfAndImplementedInterfaces<SessionLimitReachedNotificationHandler>(ServiceLifetime.Singleton)
        .AddAsSelfAndImplementedInterfaces<SessionLimitHelpGuideLauncher>(ServiceLifetime.Singleton)
        .AddSingleton<IAutoConnectSettingManager, AutoConnectSettingManager>()
        .AddSingleton<ITrustedWifiNotificationService, TrustedWifiNotificationService>()
        .AddAsSelfAndImplementedInterfaces<TrustedWifiNotificationHandler>(ServiceLifetime.Singleton);
}
