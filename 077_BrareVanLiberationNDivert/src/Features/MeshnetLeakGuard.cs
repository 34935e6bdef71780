using System.Net;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Features.Interfaces;

namespace BrareVan.Liberation.NDivert.Features;

/// <summary>
/// Blocks traffic that would leave outside the meshnet adapter, through the driver's temporary
/// leak block, which no other feature of this layer uses.
/// </summary>
internal class MeshnetLeakGuard(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder) : IMeshnetLeakGuard
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;

    public void Enable(
        string[] whitelistedAppsExecutables,
        string[] whitelistedInterfacesInfo,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections = false)
    {
        _actionBuilder.CreateTransaction()
            .AddWhen(_nDivertWrapper.IsTemporaryLeakBlockEnabled, _nDivertWrapper.TemporaryLeakBlockDisable)
            .AddWithLogging(h => _nDivertWrapper.TemporaryLeakBlockEnable(
                h,
                _nDivertWrapper.GetLocallyUniqueIds(whitelistedInterfacesInfo),
                whitelistedAppsExecutables,
                whitelistedIps.ToUintArray(),
                allowIncomingConnections))
            .Execute();
    }

    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.TemporaryLeakBlockDisable).Execute();

    public bool IsEnabled() => _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsTemporaryLeakBlockEnabled);
}
