using BrareVan.Communication.Pipes.PubSub;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;
using LorbeRel.Core.Interfaces.ServiceChannelStatus;

namespace LorbeRel.Application.Services.Service;

/// <summary> Asks the VPN service over its pipe whether it is ready; no answer counts as inactive. </summary>
public class ServiceHealthChecker : IServiceHealthChecker
{
    private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);
    private readonly IQuerySource _queries;

    public ServiceHealthChecker(IQuerySource queries)
    {
        _queries = queries;
    }

    public bool IsServiceReady => LastServiceStatus == ServiceStatus.AllChannelsReady;

    public ServiceStatus LastServiceStatus { get; private set; } = ServiceStatus.Unknown;

    public async Task<ServiceStatus> GetServiceStatus()
    {
        using var timeout = new CancellationTokenSource(Timeout);
        bool ready;
        try
        {
            ready = await _queries.Query<ServiceChannelQuery.IsReady, bool>(default,
                error => new InvalidOperationException("Service readiness query failed", error.LastException), timeout.Token);
        }
        catch (Exception e) when (e is InvalidOperationException or OperationCanceledException)
        {
            ready = false;
        }

        return LastServiceStatus = ready ? ServiceStatus.AllChannelsReady : ServiceStatus.Inactive;
    }
}
