/*
 * Runs as a before-shutdown step that asks the process terminator to end "openvpn-lorberel"; the
 * cancellation token is not passed on.
 */
using BrareVan.Liberation.OS.Processing;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.LegacyConnection.Handlers;

internal class OpenVpnProcessTerminator : IBeforeShutdown
{
    private readonly IProcessTerminator _processTerminator;

    public OpenVpnProcessTerminator(IProcessTerminator processTerminator)
    {
        _processTerminator = processTerminator;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        return _processTerminator.TerminateAsync("openvpn-lorberel");
    }
}
