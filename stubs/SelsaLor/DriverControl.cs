// Stand-in for SelsaLor.DriverControl, the P/Invoke class of the SelsaLor NAT driver's control DLL (a kernel
// driver, not served here). It keeps the installed/started flags and the client callback in memory and answers
// queries from them; added clients are reported connected; calls return 0 (success) as the driver's status codes do.
namespace SelsaLor;

public static class DriverControl
{
    public struct SelsaLorIpAddress
    {
        public uint Raw;
    }

    public struct SelsaLorInterface
    {
        public uint InterfaceIndex;
        public uint TunnelInterfaceIndex;
        public SelsaLorIpAddress Address;
    }

    public struct SelsaLorClient
    {
        public SelsaLorIpAddress ClientAddress;
        public byte HasLocalNetworkAccess;
    }

    public struct SelsaLorConnectedClientInfo
    {
        public SelsaLorIpAddress ClientAddress;
        public byte Connected;
    }

    private static readonly object Lock = new();

    public static bool IsInstalled { get; private set; }
    public static bool IsDriverStarted { get; private set; }
    private static Action<SelsaLorConnectedClientInfo>? _clientEvent;

    public static bool SelsaLorIsDriverInstalled() => IsInstalled;

    public static bool SelsaLorIsDriverStarted() => IsDriverStarted;

    public static uint SelsaLorInstallDriver(string driverPath)
    {
        lock (Lock) IsInstalled = true;
        return 0;
    }

    public static uint SelsaLorStartDriver()
    {
        lock (Lock) IsDriverStarted = IsInstalled;
        return IsDriverStarted ? 0u : 1u;
    }

    public static uint SelsaLorConfigure(bool logToFile, Action<SelsaLorConnectedClientInfo> clientEvent)
    {
        lock (Lock) _clientEvent = clientEvent;
        return 0;
    }

    public static uint SelsaLorConfigureInterfaces(SelsaLorInterface natInterface) => 0;

    public static uint SelsaLorStart() => IsDriverStarted ? 0u : 1u;

    public static uint SelsaLorStop() => 0;

    public static uint SelsaLorAddClients(List<SelsaLorClient> clients)
    {
        foreach (var client in clients)
            _clientEvent?.Invoke(new SelsaLorConnectedClientInfo { ClientAddress = client.ClientAddress, Connected = 1 });
        return 0;
    }
}
