/*
 * Declares enable, disable and status for the leak blocker. Enable takes executable, interface and
 * IP whitelists, with incoming connections off by default.
 */
using System.Net;

namespace BrareVan.Liberation.NDivert.Features.Interfaces
{
    public interface INDivertLeakBlocker
    {
        void Enable(
            string[] whitelistedAppsExecutables,
            string[] whitelistedInterfacesInfo,
            IPAddress[] whitelistedIps,
            bool allowIncomingConnections = false);

        void Disable();

        bool IsEnabled();
    }
}
