using BrareVan.LorbeRel.PeriodicTasks.Interfaces;
using BrareVan.LorbeRel.Startup.Executors;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Resiliency;
using LorbeRel.Core.Interfaces.Resiliency;

namespace LorbeRel.Application.Services.Service;

/// <summary>
/// From the app's start, asks the VPN service's readiness every 10 seconds; when it changes, the service-status handlers
/// run in their step order, told Started once the service is ready.
/// </summary>
public class ServiceStatusWatcher(
    IServiceHealthChecker healthChecker,
    IStepExecutor<IOnServiceStatusChange, ServiceStatusChangedArguments> handlers,
    IPeriodicTaskFactory periodicTaskFactory) : IAfterInit, IDisposable
{
    private readonly IPeriodicTask _periodicTask = periodicTaskFactory.Create(TimeSpan.FromSeconds(10));
    private ServiceStatus _lastStatus = ServiceStatus.Unknown;

    public Task OnAfterInit()
    {
        _periodicTask.Start(CheckServiceStatus, true);
        return Task.CompletedTask;
    }

    private async Task CheckServiceStatus(CancellationToken ct)
    {
        var status = await healthChecker.GetServiceStatus();
        if (status != _lastStatus)
        {
            _lastStatus = status;
            await handlers.Execute(new ServiceStatusChangedArguments(
                status == ServiceStatus.AllChannelsReady ? ServiceStatus.Started : status), ct);
        }
    }

    public void Dispose() => _periodicTask.Dispose();
}
