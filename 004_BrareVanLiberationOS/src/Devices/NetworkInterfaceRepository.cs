/*
 * Keeps a cached list of network interfaces that is refreshed when the system reports an address
 * change. The constructor subscribes to NetworkChange and takes an initial snapshot. Each change
 * passes through a Debouncer with a 2000 ms window before the list is re-read from the provider
 * and NetworkInterfacesChanged is raised with it. Dispose removes the static event subscription;
 * without that call the handler stays attached.
 */
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.Devices.Interfaces;

namespace BrareVan.Liberation.OS.Devices;

public class NetworkInterfaceRepository : INetworkInterfaceRepository, System.IDisposable
{
    private const int DebounceTimeMs = 2000;

    private readonly INetworkInterfaceProvider _interfaceProvider;
    private readonly Debouncer _debouncer = new(System.TimeSpan.FromMilliseconds(DebounceTimeMs));

    public NetworkInterfaceRepository(INetworkInterfaceProvider interfaceProvider)
    {
        _interfaceProvider = interfaceProvider;
        NetworkChange.NetworkAddressChanged += UpdateCurrentNetworkInterfacesHandler;
        NetworkInterfaces = _interfaceProvider.GetNetworkInterfaces();
    }

    public event NetworkInterfacesChangedHandler? NetworkInterfacesChanged;

    public IReadOnlyList<NetworkInterface> NetworkInterfaces { get; private set; }

    public void Dispose()
    {
        NetworkChange.NetworkAddressChanged -= UpdateCurrentNetworkInterfacesHandler;
    }

    public void UpdateCurrentNetworkInterfacesHandler(object? sender, System.EventArgs e)
    {
        // The returned Task is discarded because the event handler returns void.
        UpdateCurrentNetworkInterfaces();
    }

    public Task UpdateCurrentNetworkInterfaces()
    {
        return _debouncer.Debounce(new System.Action(() =>
        {
            NetworkInterfaces = _interfaceProvider.GetNetworkInterfaces().AsReadOnly();
            NetworkInterfacesChanged?.Invoke(NetworkInterfaces);
        }));
    }

    public NetworkInterface[] GetActiveInterfaces()
    {
        // Skips null entries, loopback adapters and any interface that is not Up.
        return NetworkInterfaces.Where(i => i != null && i.NetworkInterfaceType != NetworkInterfaceType.Loopback && i.OperationalStatus == OperationalStatus.Up).ToArray();
    }
}
