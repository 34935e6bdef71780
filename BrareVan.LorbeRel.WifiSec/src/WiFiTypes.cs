using BrareVan.LorbeRel.WifiSec.Enum;
using BrareVan.LorbeRel.WifiSec.WlanAPI;

namespace BrareVan.LorbeRel.WifiSec;

public class WiFiInterface(WlanInterfaceInfo info)
{
    public Guid InterfaceId { get; } = info.InterfaceGuid;

    public string Description { get; } = info.strInterfaceDescription;
}

public class WiFiNetwork(WlanNetworkInfo info)
{
    public string SSID { get; } = WlanPInvoke.SSIDToString(info.dot11Ssid);

    public WiFiAuthentication Authentication { get; } = info.dot11DefaultAuthAlgorithm;

    public WiFiCipher Cipher { get; } = info.dot11DefaultCipherAlgorithm;
}

public record WiFiNetworkEvaluation(string SSID, WiFiEvaluation Evaluation);
