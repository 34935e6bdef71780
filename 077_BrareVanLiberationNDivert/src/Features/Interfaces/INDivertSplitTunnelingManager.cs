/*
 * Declares enable from SplitTunnelingSettings, disable, and a status check.
 */
using BrareVan.Liberation.NDivert.Models;

namespace BrareVan.Liberation.NDivert.Features.Interfaces
{
    public interface INDivertSplitTunnelingManager
    {
        void Enable(SplitTunnelingSettings settings);

        void Disable();

        bool IsEnabled();
    }
}
