/*
 * Answers ThreatProtectionServiceLogsRequest queries with all in-memory log entries joined into
 * one string. It registers the handler in the constructor and unregisters it on Dispose, so it
 * must be disposed to release the query slot.
 */
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using System;
using System.Threading.Tasks;
using ThreatProtection.Contracts;

namespace ThreatProtectionService.Infrastructure.CrashReporting;

public sealed class ThreatProtectionServiceLogGetter : IDisposable
{
    private readonly IQuery _query;

    public ThreatProtectionServiceLogGetter(IQuery query)
    {
        _query = query;
        _ = _query.TryRegister<ThreatProtectionServiceLogsRequest, string>(HandleGetThreatProtectionServiceLogs);
    }

    private Task<string> HandleGetThreatProtectionServiceLogs(ThreatProtectionServiceLogsRequest args)
    {
        // Entries are joined with no separator, matching CrashReporting's TpServiceLogs field.
        var logs = string.Concat(MemoryLogCache.GetAll());
        return Task.FromResult(logs);
    }

    public void Dispose()
    {
        _query.Unregister<ThreatProtectionServiceLogsRequest, string>();
    }
}
