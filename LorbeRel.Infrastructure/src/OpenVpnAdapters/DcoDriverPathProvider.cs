namespace LorbeRel.Infrastructure.OpenVpnAdapters;

/// <summary>
/// The data-channel-offload driver ships beside the service executable.
/// </summary>
public class DcoDriverPathProvider : IDcoDriverPathProvider
{
    public string DriverInfPath => Path.Combine(AppContext.BaseDirectory, "Drivers", "ovpn-dco", "ovpn-dco.inf");
}
