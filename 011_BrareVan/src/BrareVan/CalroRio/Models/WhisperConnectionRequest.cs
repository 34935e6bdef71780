using Microsoft.Extensions.Logging;

namespace BrareVan.CalroRio.Models;

/// <summary>
/// What a CalroRio connection needs: the server config and credentials, and how the virtual
/// adapter is named, addressed and given DNS servers.
/// </summary>
public sealed record WhisperConnectionRequest(
    string Config,
    string UserName,
    string Password,
    string InterfaceAddress,
    string AdapterName,
    string[] DnsHosts,
    LogLevel LogLevel,
    bool IsDefaultRouteNextHopOnLink,
    bool IsBlockingIpSettingFlowEnabled,
    bool IsDuplicateAddressDetectionDisabled);
