/*
 * Contract for listing WiFi interfaces and networks and producing evaluations, either across all
 * interfaces or for one interface chosen by Guid or object. Evaluations can also be made for one
 * SSID, or for a single network synchronously. The Try variant of the current-SSID query returns a
 * success flag together with the SSID instead of a bare string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.WifiSec;

namespace BrareVan.LorbeRel.Network.Contracts.WifiScanner;

public interface IWiFiScanner
{
    IReadOnlyList<WiFiInterface> GetInterfaces();

    Task<IReadOnlyList<WiFiNetwork>> GetNetworksOnInterface(System.Guid interfaceId);

    Task<IReadOnlyList<WiFiNetwork>> GetNetworks();

    WiFiNetworkEvaluation EvaluateNetwork(WiFiNetwork network);

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetwork(string ssid);

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworks();

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworksOnInterface(WiFiInterface wiFiInterface);

    Task<IReadOnlyList<WiFiNetworkEvaluation>> EvaluateNetworkOnInterface(System.Guid interfaceId);

    Task<string> QueryInterfaceSsidCurrentConnection(System.Guid interfaceId);

    Task<(bool success, string ssid)> TryQueryInterfaceSsidCurrentConnection(System.Guid interfaceId);

    bool IsWifiServiceAvailable { get; }
}
