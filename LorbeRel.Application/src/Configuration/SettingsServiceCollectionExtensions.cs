using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.Infrastructure.Settings.Extensions;
using BrareVan.Infrastructure.Settings.Sqlite.Extensions;
using LorbeRel.Application.Services.Affiliates;
using LorbeRel.Application.Services.Settings;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Interfaces.Connection;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.LeapOnboarding;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.LeapOnboarding;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Application.Configuration;

public static class SettingsServiceCollectionExtensions
{
    /// <summary>
    /// The user's app settings (one SQLite file behind the user settings store) and the services
    /// that keep their state in it.
    /// </summary>
    public static IServiceCollection AddAppSettings(this IServiceCollection services, string databasePath)
    {
        services.AddUserSettings().UseSqlite(databasePath);
        // The user's last connect intent (042's UserConnectionIntentSetting), in the same file.
        services.AddUserSettings((SettingsKey)"ConnectionIntent").UseSqlite(databasePath);
        return services
            .AddSingleton<IAppSettingsManager, AppSettingsManager>()
            .AddSingleton<ConnectionConfigFacade>()
            .AddSingleton<IConnectionConfigFacade>(sp => sp.GetRequiredService<ConnectionConfigFacade>())
            .AddSingleton<IConnectionSettingsManager>(sp => sp.GetRequiredService<ConnectionConfigFacade>())
            .AddSingleton<IProtocolSetter>(sp => sp.GetRequiredService<ConnectionConfigFacade>())
            .AddSingleton<IPreferredLocationPersistedSettings>(sp => sp.GetRequiredService<ConnectionConfigFacade>())
            .AddSingleton<IAutoProtocolChangeConfigStore>(sp => sp.GetRequiredService<ConnectionConfigFacade>())
            .AddSingleton<IWifiSecConfigStore, WifiSecConfigStore>()
            .AddSingleton<IMeshnetUserConfigStore, MeshnetUserConfigStore>()
            .AddSingleton<UserOnboardingStateProvider>()
            .AddSingleton<IUserOnboardingStateProvider>(sp => sp.GetRequiredService<UserOnboardingStateProvider>())
            .AddSingleton<IEventHandler<LeapOnboardingCompleted>>(sp => sp.GetRequiredService<UserOnboardingStateProvider>())
            .AddSingleton<AutoConnectResolver>()
            .AddSingleton<IAutoConnectResolver>(sp => sp.GetRequiredService<AutoConnectResolver>())
            .AddSingleton<IAutoConnectPersistedSettings>(sp => sp.GetRequiredService<AutoConnectResolver>())
            .AddSingleton<IPromotionOnboardingAvailabilityProvider, PromotionOnboardingAvailabilityProvider>();
    }
}
