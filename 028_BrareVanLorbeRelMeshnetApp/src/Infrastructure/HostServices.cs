// The module's own implementations of the host services HostContracts.cs declares.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.Services.AutoConnect
{
    /// <summary>
    /// Connects on its own once the user is logged in and the VPN service is ready, when the current
    /// network is one the user chose to auto-connect on and no connection is active. A suspended
    /// auto-connect (stopped on a disconnect or on closing) waits until a connect lifts it.
    /// </summary>
    internal class AutoConnectPreferencesHandler(IAutoConnectResolver resolver, IVpnConnectionStateService vpn,
        ICurrentUser currentUser, IEventFacade events) : IAutoConnectPreferencesHandler, IEventHandler<AutoConnectSuspendedStateChanged>
    {
        private bool _suspended;

        public Task OnUserChanged(User user, bool isServiceReady, CancellationToken ct) =>
            user.IsLoggedIn() && isServiceReady ? AutoConnect(ct) : Task.CompletedTask;

        public Task OnServiceStatusChanged(ServiceStatusChangedArguments status, CancellationToken ct) =>
            status.Status == ServiceStatus.Started && currentUser.IsLoggedIn() ? AutoConnect(ct) : Task.CompletedTask;

        public Task Handle(AutoConnectSuspendedStateChanged message, CancellationToken token)
        {
            _suspended = message.IsSuspended;
            return Task.CompletedTask;
        }

        private async Task AutoConnect(CancellationToken ct)
        {
            if (_suspended || vpn.IsActive || !await resolver.IsNetworkAutoConnectable().ConfigureAwait(false))
            {
                return;
            }

            await events.Publish(new LegacyConnectionRequested(new UiConnectParameters
            {
                ConnectionType = ConnectionType.AutomaticQuickConnect,
                AnalyticsData = new ConnectAnalyticsData { Origin = ConnectOrigin.AutoConnect }
            }), ct).ConfigureAwait(false);
        }
    }
}

namespace LorbeRel.Infrastructure.Analytics
{
    /// <summary>
    /// The service-quality heartbeat: the whole hours since the previous one (since the app started
    /// for the first) and the average CPU share (%) and memory (MB) of the Threat Protection and VPN
    /// services, 0 for a service that doesn't run.
    /// </summary>
    internal class AnalyticsHeartbeatRunner(IBridaLiaServiceQualityEvents events) : IAnalyticsHeartbeatRunner
    {
        private DateTime _last = Process.GetCurrentProcess().StartTime;

        public Task SendHeartbeat(CancellationToken cancellationToken)
        {
            var (tpCpu, tpMemory) = Usage("ThreatProtectionService");
            var (vpnCpu, vpnMemory) = Usage("LorbeRel.Service");
            var now = DateTime.Now;
            events.HeartBeat((int)(now - _last).TotalHours, new moose.bridalia.MemoryUsageParams(tpCpu, tpMemory, vpnCpu, vpnMemory));
            _last = now;
            return Task.CompletedTask;
        }

        private static (float Cpu, int MemoryMb) Usage(string processName)
        {
            using var process = Process.GetProcessesByName(processName).FirstOrDefault();
            return process is null
                ? (0, 0)
                : ((float)(process.TotalProcessorTime / (DateTime.Now - process.StartTime) * 100 / Environment.ProcessorCount),
                    (int)(process.WorkingSet64 >> 20));
        }
    }
}

namespace LorbeRel.Service.Contracts.Models.Settings.Analytics
{
    /// <summary>
    /// The analytics event store file sharing writes to: the VPN service's (Analytics\LorbeRel.db
    /// below the machine-wide app folder); production events unless "Analytics:IsProd" is false.
    /// </summary>
    internal class AnalyticsSettingsProvider(IConfiguration configuration) : IAnalyticsSettingsProvider
    {
        public AnalyticsSettings Get() =>
            new(Path.Combine(ApplicationPaths.ProgramData, "Analytics", "LorbeRel.db"), configuration.GetValue("Analytics:IsProd", true));
    }
}
