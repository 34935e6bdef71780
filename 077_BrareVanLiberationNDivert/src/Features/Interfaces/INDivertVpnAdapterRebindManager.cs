/*
 * Declares enable from VpnAdapterRebindSettings, disable, and a status check.
 */
using BrareVan.Liberation.NDivert.Models;

namespace BrareVan.Liberation.NDivert.Features.Interfaces
{
    public interface INDivertVpnAdapterRebindManager
    {
        void Enable(VpnAdapterRebindSettings settings);

        void Disable();

        bool IsEnabled();
    }
}
