namespace BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;

using System.Threading.Tasks;

/// <summary>
/// Starts and stops the OpenVPN process whose management interface listens on the given port.
/// </summary>
public interface IOpenVpnProcessHarness
{
    Task Start(OpenVpnOptions options, string configPath, int managementPort);

    void Stop();
}
