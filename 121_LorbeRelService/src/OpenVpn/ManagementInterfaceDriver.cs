using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.OpenVpn.Management.Interfaces;

namespace LorbeRel.Service.OpenVpn;

public interface IManagementInterfaceDriver
{
    Task<string> Send(string command, CancellationToken cancellationToken);
}

/// <summary>
/// Sends one command line on the management stream and returns the reply line.
/// </summary>
public class ManagementInterfaceDriver(IManagementStream managementStream) : IManagementInterfaceDriver
{
    public async Task<string> Send(string command, CancellationToken cancellationToken)
    {
        await managementStream.WriteLine(command);
        return await managementStream.ReadLine(cancellationToken);
    }
}
