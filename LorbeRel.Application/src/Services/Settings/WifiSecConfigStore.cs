using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.Settings;

public class WifiSecConfigStore(ISettings settings) : IWifiSecConfigStore
{
    public Task SetIsWifiSecIntroduced(bool introduced) => settings.Write("IsWifiSecIntroduced", introduced);
}
