// Stands in for 126's NetworkInterfaces (PowerShell Get/Set-NetAdapterBinding on ms_tcpip6), which runs only on Windows:
// the IPv6 binding state of the adapters is kept in memory.
namespace BrareVan.Liberation.Network;

public class StandInNetworkInterfaces : INetworkInterfaces
{
    public bool IsIPv6Enabled { get; private set; } = true;

    public void EnableIPv6() => IsIPv6Enabled = true;

    public void DisableIPv6() => IsIPv6Enabled = false;

    public void Initialize()
    {
    }

    public void RefreshIPv6State(string interfaceDescription)
    {
    }
}
