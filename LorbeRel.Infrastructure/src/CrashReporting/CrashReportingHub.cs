using LorbeRel.Core.Interfaces.ErrorHandling;

namespace LorbeRel.Infrastructure.CrashReporting;

/// <summary>
/// The one ICrashReporting of the process: passes each exception to every crash reporting client.
/// </summary>
public class CrashReportingHub : ICrashReporting
{
    private readonly IEnumerable<ICrashReportingClient> _clients;

    public CrashReportingHub(IEnumerable<ICrashReportingClient> clients) => _clients = clients;

    public Task SendException(Exception exception, bool reuseIdentifier = false, bool useCortex = false) =>
        Task.Run(() =>
        {
            foreach (var client in _clients)
            {
                client.SendException(exception, new Dictionary<string, object>
                {
                    [nameof(reuseIdentifier)] = reuseIdentifier,
                    [nameof(useCortex)] = useCortex
                });
            }
        });
}
