using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.InProcess.MemoryLogs;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Errors;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;

namespace LorbeRel.Application.Services.CrashReporting;

/// <summary>
/// The app's half of what ServiceCrashReporter gives on the service side: the app's own logs, the
/// VPN service's logs asked over its pipe (empty when it does not answer in time) and the RAM use,
/// logs trimmed from the start to the newest 30000 characters.
/// </summary>
public class AppCrashReporter(IQuerySource queries, IProcessInformationService processInformation) : IMandatoryAdditionalInfoProvider
{
    private const int MaxLogLength = 30000;
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

    public async Task<Dictionary<string, object>> GetAdditionalInfo() => new()
    {
        { "App logs", Newest(string.Concat(MemoryLogCache.GetAll())) },
        { "LogsFromService", Newest(await GetServiceLogs()) },
        { "RAM usage", await processInformation.GetRamUsageWithCurrentProcess() }
    };

    private async Task<string> GetServiceLogs()
    {
        using var timeout = new CancellationTokenSource(Timeout);
        try
        {
            return await queries.Query<ServiceChannelQuery.GetServiceLogs, string>(default,
                error => new InvalidOperationException("Service logs query failed", error.LastException), timeout.Token) ?? string.Empty;
        }
        catch (Exception e) when (e is InvalidOperationException or OperationCanceledException)
        {
            return string.Empty;
        }
    }

    private static string Newest(string logs) => logs.Length <= MaxLogLength ? logs : logs[^MaxLogLength..];
}
