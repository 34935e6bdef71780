using BrareVan.Liberation.OS.Devices.Interfaces;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// Auto-activated: when the tunnel adapter is up at startup, turns off its duplicate address
/// detection.
/// </summary>
public class TapInitializer
{
    public TapInitializer(IVpnAdapterInformationProvider adapterInformationProvider,
        IAdapterDuplicateAddressDetectionDisabler duplicateAddressDetectionDisabler)
    {
        if (adapterInformationProvider.TryGetValsaLiaAdapterInterface(out var adapter))
        {
            duplicateAddressDetectionDisabler.Disable(adapter);
        }
    }
}
