using System.Threading.Tasks;
using BrareVan.Infrastructure.Settings;
using BrareVan.Infrastructure.Settings.Configuration;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Products.Settings;

/// <summary>
/// Persisted settings storage for the Dedicated IP upsell banner.
/// </summary>
internal sealed class DedicatedIpUpsellBannerSetting : IDedicatedIpUpsellBannerSetting
{
    /// <summary>
    /// Scoped to the local store under the products prefix, so the key resolves to the same entry
    /// that the deals store and the promotion selector use.
    /// </summary>
    private readonly ISettings _settings;

    /// <summary>
    /// Initializes <see cref="DedicatedIpUpsellBannerSetting"/> instance.
    /// </summary>
    /// <param name="settings">Instance of <see cref="ISettings"/>.</param>
    public DedicatedIpUpsellBannerSetting(ISettings settings)
    {
        // The store is created once here, so every get and set on this instance goes to the same
        // local products scope.
        _settings = settings.Create("local".ToSettingsKey(), ConfigurationSectionConstants.Products.ToSettingsPrefix());
    }

    /// <inheritdoc/>
    public Task<bool> GetBannerClosed() => _settings.Get<bool>(SettingKeys.DedicatedIpUpsellBannerClosed);

    /// <inheritdoc/>
    public Task SetBannerClosed(bool closed) => _settings.Write(SettingKeys.DedicatedIpUpsellBannerClosed, closed);
}
