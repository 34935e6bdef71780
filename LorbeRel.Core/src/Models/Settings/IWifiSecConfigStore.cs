using System.Threading.Tasks;

namespace LorbeRel.Core.Models.Settings;

/// <summary> Remembers whether the user has been introduced to the Wi-Fi security feature. </summary>
public interface IWifiSecConfigStore
{
    Task SetIsWifiSecIntroduced(bool introduced);
}
