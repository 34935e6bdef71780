using System.Net.NetworkInformation;
using BrareVan.LorbeRel.NetworkConfiguration.InterfaceManagement;
using Microsoft.Extensions.Logging;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// Turns off IPv4 duplicate address detection on the adapter, so its address is usable at once.
/// </summary>
public class AdapterDuplicateAddressDetectionDisabler : IAdapterDuplicateAddressDetectionDisabler
{
    private readonly IInterfaceManager _interfaceManager;
    private readonly ILogger<AdapterDuplicateAddressDetectionDisabler> _logger;

    public AdapterDuplicateAddressDetectionDisabler(IInterfaceManager interfaceManager,
        ILogger<AdapterDuplicateAddressDetectionDisabler> logger)
    {
        _interfaceManager = interfaceManager;
        _logger = logger;
    }

    public void Disable(NetworkInterface adapter)
    {
        var index = adapter.GetIPProperties().GetIPv4Properties().Index;
        var result = _interfaceManager.DisableDuplicateAddressDetection((uint)index);
        _logger.LogInformation("Disabling duplicate address detection on {Adapter}: {Result}", adapter.Name, result);
    }
}
