using System.Threading.Tasks;
using BrareVan.Liberation.OS.Processing;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Connection.Handlers;

/// <summary>
/// Before shutdown, ends the helper process named "openvpn-lorberel" so it does not outlive the
/// app.
/// </summary>
internal class OpenVpnProcessTerminator : IBeforeShutdown
{
    private readonly IProcessTerminator _processTerminator;

    public OpenVpnProcessTerminator(IProcessTerminator processTerminator)
    {
        _processTerminator = processTerminator;
    }

    public Task OnBeforeShutdown()
    {
        return _processTerminator.TerminateAsync("openvpn-lorberel");
    }
}
