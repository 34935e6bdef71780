using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

public static class WebProtectionSettingsRegistrationExtension
{
    public static IServiceCollection AddConfigForWebProtectionSettings(this IServiceCollection services)
    {
        services.AddOptions<WebProtectionSettings>().BindConfiguration("WebProtection");
        return services.AddSingleton<IWebProtectionSettingsStore>(provider =>
        {
            var store = provider.GetRequiredService<ISettings>()
                .Create((SettingsKey)Consts.TpSettingsDbKey, new SettingsPrefix("WebProtection"));
            return ActivatorUtilities.CreateInstance<WebProtectionSettingsStore>(provider, store);
        });
    }
}
