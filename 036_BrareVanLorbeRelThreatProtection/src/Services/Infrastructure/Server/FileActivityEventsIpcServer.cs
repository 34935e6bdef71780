/*
 * Receives file-activity events over IPC, converts each DTO to a domain event with
 * ThreatProtectionMapper, and hands it to IFileProtectionEventHandler without waiting for the
 * handling to finish.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.FileProtection;
using LorbeRel.Shared;
using ThreatProtection.Contracts.Ipc;
using ThreatProtection.Contracts.Ipc.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Server;

internal class FileActivityEventsIpcServer : IFileProtectionEventsIpc, IServe<IFileProtectionEventsIpc>
{
    private readonly ILogger _log;
    private readonly IFileProtectionEventHandler _eventHandler;

    public FileActivityEventsIpcServer(
        IFileProtectionEventHandler eventHandler,
        ILoggerFactory loggerFactory)
    {
        _eventHandler = eventHandler;
        _log = loggerFactory.CreateLogger("ThreatProtection");
    }

    public async Task Send(FileActivityEventDto activityEvent)
    {
        try
        {
            var domainEvent = ThreatProtectionMapper.Map(activityEvent);

            // The handler's task is not awaited, so Send completes once handling has started, and
            // failures inside that task do not reach the catch below; they are left to SafeIgnore.
            _eventHandler.HandleAsync(domainEvent)
                .SafeIgnore();
        }
        catch (Exception ex)
        {
            // A mapping error, or one thrown before HandleAsync returns, is logged and then
            // rethrown so the IPC caller sees the fault.
            _log.LogError(ex, "Failed to get file activity event");
            throw;
        }
    }
}
