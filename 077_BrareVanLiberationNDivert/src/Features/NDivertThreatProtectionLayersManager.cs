/*
 * Turns threat protection layers on and off and reports their state by passing wrapper calls to
 * the action builder. Enable and Disable each run as one driver transaction. IsEnabled goes
 * through CreateAction instead, and its bool comes straight from the wrapper query.
 */
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Wrapper;

namespace BrareVan.Liberation.NDivert.Features;

internal class NDivertThreatProtectionLayersManager : INDivertThreatProtectionLayersManager
{
    private readonly INDivertWrapper _nDivertWrapper;
    private readonly IActionBuilder _actionBuilder;

    public NDivertThreatProtectionLayersManager(
        INDivertWrapper nDivertWrapper,
        IActionBuilder actionBuilder)
    {
        _nDivertWrapper = nDivertWrapper;
        _actionBuilder = actionBuilder;
    }

    public void Enable(string pathToExecutable)
    {
        // When layers are already enabled, they are disabled first in the same transaction, so
        // enabling starts from a disabled state. A failure in either step aborts both.
        _actionBuilder
            .CreateTransaction()
            .AddWhen(_nDivertWrapper.IsThreatProtectionLayersEnabled, _nDivertWrapper.ThreatProtectionLayersDisable)
            .AddWithLogging(h => _nDivertWrapper.ThreatProtectionLayersEnable(h, pathToExecutable))
            .Execute();
    }

    public void Disable()
    {
        _actionBuilder.CreateTransaction()
            .AddWithLogging(_nDivertWrapper.ThreatProtectionLayersDisable)
            .Execute();
    }

    public bool IsEnabled()
    {
        return _actionBuilder
            .CreateAction()
            .Execute<bool>(_nDivertWrapper.IsThreatProtectionLayersEnabled);
    }
}
