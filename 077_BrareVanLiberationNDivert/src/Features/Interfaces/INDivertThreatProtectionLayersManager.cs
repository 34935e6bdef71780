/*
 * Contract for switching threat protection layers on or off and querying their state.
 */
namespace BrareVan.Liberation.NDivert.Features.Interfaces;

public interface INDivertThreatProtectionLayersManager
{
    void Enable(string pathToExecutable);

    void Disable();

    bool IsEnabled();
}
