// Stand-in for the system's view of the ValsaLia adapter that 108's ValsaliaAdapterStateProvider classifies, for hosts
// where the telio stand-in (stubs/Telio) creates no adapter: once the tunnel engine runs meshnet and the device's
// meshnet address is known, the engine's adapter holds that address (the meshnet setup gives it), and it is reported
// Ready, the state the app starts file sharing on; before that no adapter holds it: NotReady.
// Compiled into BrareVan.LorbeRel.Connection.Telio (108) as a linked file; the VPN service picks it when
// !OperatingSystem.IsWindows().
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.Telio.Providers;

public class StandInValsaliaAdapterStateProvider(ITelioBase telioBase) : IValsaliaAdapterStateProvider
{
    public string MeshnetIpAddress { get; set; } = string.Empty;

    public int UserId { get; set; }

    public Task<ValsaliaAdapterState> GetAdapterState() => Task.FromResult(
        telioBase.IsMeshnetRunning && !string.IsNullOrEmpty(MeshnetIpAddress) ? ValsaliaAdapterState.Ready : ValsaliaAdapterState.NotReady);
}
