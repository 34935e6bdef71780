using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// Runs one lifetime hook on every registered module; a failing module is logged and does not stop
/// the others.
/// </summary>
public class StartupModuleNotifier(IEnumerable<IModuleLifetime> modules, ILogger<StartupModuleNotifier> logger)
{
    public Task OnBeforeStartup() => Notify(m => m.OnBeforeStartup(), nameof(OnBeforeStartup));

    public Task OnAfterStartup() => Notify(m => m.OnAfterStartup(), nameof(OnAfterStartup));

    public Task OnShutDown() => Notify(m => m.OnShutDown(), nameof(OnShutDown));

    private Task Notify(System.Func<IModuleLifetime, Task> hook, string name) =>
        Task.WhenAll(modules.Select(async module =>
        {
            try
            {
                await hook(module);
            }
            catch (System.Exception e)
            {
                logger.LogError(e, "{Hook} failed in {Module}", name, module.GetType().Name);
            }
        }));
}
