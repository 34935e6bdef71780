/*
 * Builds an INetworkManagement from an ITelio. The command runner logs through the ITelio's
 * OnLogAction, which is read once when this method is called.
 */
using System.Net.NetworkInformation;
using BrareVan.LorbeRel.NetworkConfiguration.Commands;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace DraviRel.Telio.Common
{
    public static class NetworkManagerBuilder
    {
        public static INetworkManagement TelioNetworkManagement(this ITelio telio)
        {
            return new NetworkManagement(
                    new CommandRunner(new TelioLogging()
                    {
                        LogAction = telio.OnLogAction
                    })
            );
        }
    }
}
