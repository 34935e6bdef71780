/*
 * Turns the driver's local network block on and off through action-builder transactions and reads
 * its state with a single action.
 */
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;

namespace BrareVan.Liberation.NDivert.Features;
internal class NDivertLocalNetworkBlocker(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder) : INDivertLocalNetworkBlocker
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;

    /// <summary>
    /// An existing block is kept rather than disabled and re-enabled, so a second Enable skips
    /// LocalNetworkBlockEnable when the wrapper reports the block is on.
    /// </summary>
    public void Enable() =>
        _actionBuilder.CreateTransaction()
            .AddWhen(h => !_nDivertWrapper.IsLocalNetworkBlockEnabled(h), _nDivertWrapper.LocalNetworkBlockEnable)
            .Execute();

    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.LocalNetworkBlockDisable).Execute();

    public bool IsEnabled() => _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsLocalNetworkBlockEnabled);
}
