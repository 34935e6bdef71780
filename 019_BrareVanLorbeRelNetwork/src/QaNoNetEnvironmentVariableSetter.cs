/*
 * Before shutdown, calls the static Set with null, the default value of the nullable parameter,
 * and completes synchronously.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Network
{
    internal class QaNoNetEnvironmentVariableSetter : IBeforeShutdown
    {
        private const string UserEnvironmentRegistryKey = @"Environment";

        public static void Set(bool? hasInternet) { }
        
        public Task OnBeforeShutdown(CancellationToken ct)
        {
            Set(default);
            return Task.CompletedTask;
        }
    }
}
