/*
 * Supplies the extra fields attached to a crash report: the service's own cached memory log lines,
 * the RAM usage reported by IProcessInformationService, and the app's logs and user-journey
 * events. The app values come through one pipe caller. They are requested one after the other
 * before the dictionary is built.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using LorbeRel.Shared;

namespace LorbeRel.Service.Logging;

public class ServiceCrashReporter : IMandatoryAdditionalInfoProvider
{
    private readonly IProcessInformationService _processInformation;
    private readonly IPipeDiscovery _pipeDiscovery;

    public ServiceCrashReporter(IProcessInformationService processInformation, IPipeDiscovery pipeDiscovery)
    {
        _processInformation = processInformation;
        _pipeDiscovery = pipeDiscovery;
    }

    public async Task<Dictionary<string, object>> GetAdditionalInfo()
    {
        var appLogsGetter = _pipeDiscovery.GetCaller<IAppLogGetterGrpc>();
        // InvokeFirstOrDefault is given string.Empty as its fallback, and the ?? also turns a null
        // answer into an empty string. This means TrimStartToMaxLength below never receives null.
        var appLogs = await appLogsGetter.InvokeFirstOrDefault(async c => await c.GetAppLogs(), string.Empty, System.Threading.CancellationToken.None) ?? string.Empty;
        var appJourneyEvents = await appLogsGetter.InvokeFirstOrDefault(async c => await c.GetAppUserJourneyEvents(), string.Empty, System.Threading.CancellationToken.None) ?? string.Empty;

        // The service logs and app logs both go through TrimStartToMaxLength(30000), but the
        // journey events are stored as received, with no length limit.
        return new Dictionary<string, object>
        {
            { "LogsFromService",  MemoryLogCache.GetAll().Join(string.Empty).TrimStartToMaxLength(30000)},
            { "RAM usage",  await _processInformation.GetRamUsageWithCurrentProcess()},
            { "App logs",  appLogs.TrimStartToMaxLength(30000)},
            { "App user journey", appJourneyEvents}
        };
    }
}
