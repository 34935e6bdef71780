using Microsoft.Extensions.DependencyInjection;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using BrareVan.LorbeRel.ThreatProtection.UI.Common;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;

public static class ThreatProtectionSettingsRegistrationExtension
{
    public static IServiceCollection AddConfigForThreatProtectionSettings(this IServiceCollection services)
    {
        services.AddOptions<ThreatProtectionSettings>().BindConfiguration("");
        return services.AddSingleton<IThreatProtectionSettingsStore>(provider =>
        {
            var store = provider.GetRequiredService<ISettings>()
                .Create((SettingsKey)Consts.TpSettingsDbKey, new SettingsPrefix(""));
            return ActivatorUtilities.CreateInstance<ThreatProtectionSettingsStore>(provider, store);
        });
    }
}
