/*
 * Declares parameterless enable, disable and status for local network blocking.
 */
namespace BrareVan.Liberation.NDivert.Features.Interfaces
{
    public interface INDivertLocalNetworkBlocker
    {
        void Enable();
        void Disable();
        bool IsEnabled();
    }
}
