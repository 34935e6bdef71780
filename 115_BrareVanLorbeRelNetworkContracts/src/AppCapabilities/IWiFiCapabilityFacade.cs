using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.Contracts.AppCapabilities;

/// <summary>
/// Works with two enums: CheckAccess reports capability status and RequestAccessAsync reports
/// adapter status.
/// </summary>
public interface IWiFiCapabilityFacade
{
    /// <summary>
    /// Check if app has WiFi capability access
    /// </summary>
    Task<WiFiCapabilityAccessStatus> CheckAccess();

    /// <summary>
    /// Request WiFi capability access from the user
    /// </summary>
    Task<WiFiAdapterAccessStatus> RequestAccessAsync();
}
