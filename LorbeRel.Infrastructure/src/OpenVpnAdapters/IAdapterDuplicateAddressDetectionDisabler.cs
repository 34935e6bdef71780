using System.Net.NetworkInformation;

namespace LorbeRel.Infrastructure.OpenVpnAdapters;

public interface IAdapterDuplicateAddressDetectionDisabler
{
    void Disable(NetworkInterface adapter);
}
