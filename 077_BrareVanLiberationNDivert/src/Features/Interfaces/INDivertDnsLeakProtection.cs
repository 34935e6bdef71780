/*
 * Declares enable, disable and status for DNS leak protection. Enable has five overloads that name
 * the tunnels by address configuration, LUID or adapter name, and some of them also take permitted
 * non-DNS servers.
 */
using System;
using System.Net;
using BrareVan.Drivers.NDivert.Models;

namespace BrareVan.Liberation.NDivert.Features.Interfaces
{
    public interface INDivertDnsLeakProtection
    {
        /// <summary>
        /// Marked obsolete, so callers still compile but get a warning.
        /// </summary>
        [Obsolete("Unused, to be removed.")]
        public void Enable(IpAddressConfiguration[] tunnelAddresses, IPAddress[] permittedDnsServers);

        public void Enable(long[] tunnelLuids, IPAddress[] permittedDnsServers);

        public void Enable(long[] tunnelLuids, IPAddress[] permittedDnsServers, IPAddress[] permittedNonDnsServers);

        public void Enable(string[] tunnelAdapterNames, IPAddress[] permittedDnsServers);

        public void Enable(
            string[] tunnelAdapterNames,
            IPAddress[] permittedDnsServers,
            IPAddress[] permittedNonDnsServers);

        public void Disable();
        public bool IsEnabled();
        
    }
}
