namespace LorbeRel.Core.Interfaces.Settings;

public interface IDedicatedIpUpsellBannerSetting
{
    Task<bool> GetBannerClosed();

    Task SetBannerClosed(bool closed);
}
