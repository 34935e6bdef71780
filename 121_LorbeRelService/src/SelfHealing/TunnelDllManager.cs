/*
 * Runs every registered ITunnelDllInstaller in turn while holding a static async lock. Concurrent
 * calls therefore install one at a time, even across separate TunnelDllManager instances. The
 * installers run in the order the injected sequence yields them.
 */
using LorbeRel.Service.Contracts.Models.Settings;
using BrareVan.LorbeRel.Common.Concurrency;
using BrareVan.LorbeRel.LegacyConnection.Common.Interfaces;
using Microsoft.Extensions.Options;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Service.SelfHealing
{
    public class TunnelDllManager : ITunnelDllManager
    {
        /// <summary>
        /// Static, so the lock is shared by every instance of this class, not just one.
        /// </summary>
        private static readonly AsyncLock _lockHandlesToFree = new();

        private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _serviceFeatureConfig;
        private readonly IEnumerable<ITunnelDllInstaller> _dllInstallers;

        public TunnelDllManager(
            IOptionsMonitor<LorbeRelServiceFeatureConfig> serviceFeatureConfig,
            IEnumerable<ITunnelDllInstaller> dllInstallers)
        {
            _serviceFeatureConfig = serviceFeatureConfig;
            _dllInstallers = dllInstallers;
        }

        public async Task InstallTelioAndDependencies()
        {
            // CancellationToken.None means a caller waits for as long as another installation
            // holds the lock.
            using (await _lockHandlesToFree.LockAsync(CancellationToken.None).ConfigureAwait(false))
            {
                foreach (var tunnelDllInstaller in _dllInstallers)
                {
                    // InstallDlls is synchronous, so the lock stays held until each installer
                    // finishes all its DLLs.
                    tunnelDllInstaller.InstallDlls();
                }
            }
        }
    }
}
