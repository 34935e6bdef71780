using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Domain.Services;

/// <summary>
/// Drives every registered protection feature in turn; one feature failing is logged and does not keep the
/// others from their step.
/// </summary>
public sealed class FeaturesControl : IFeaturesControl
{
    private readonly IReadOnlyList<IThreatProtectionService> _services;
    private readonly ILogger<FeaturesControl> _logger;

    public FeaturesControl(IEnumerable<IThreatProtectionService> services, ILogger<FeaturesControl> logger)
    {
        _services = services.ToArray();
        _logger = logger;
    }

    public Task Initialize(CancellationToken ct) => ForEach(service => service.Initialize(), "initialize", ct);

    public bool IsRunning() => _services.Any(service => service.IsStarted);

    public Task Stop() => ForEach(service => service.Stop(), "stop", CancellationToken.None);

    public Task Shutdown() => ForEach(service => service.Shutdown(), "shut down", CancellationToken.None);

    private async Task ForEach(Func<IThreatProtectionService, Task> step, string name, CancellationToken ct)
    {
        foreach (var service in _services)
        {
            ct.ThrowIfCancellationRequested();
            try
            {
                await step(service);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to {Step} {Feature}", name, service.GetType().Name);
            }
        }
    }
}
