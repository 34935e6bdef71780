using BrareVan.LorbeRel.Infrastructure.States.Processes.Controller;
using BrareVan.LorbeRel.Infrastructure.States.Processes.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.States.Processes.RegisterIoc;

public static class IocExtensions
{
    /// <summary>
    /// Needs the state registry (AddStateRegistry).
    /// </summary>
    public static IServiceCollection AddPidStateMonitoring(this IServiceCollection services) =>
        services.AddSingleton<IProcessMonitor, ProcessMonitor>()
            .AddSingleton<IPidStateMonitoring, PidStateMonitoring>();
}
