using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.Lifetime;

/// <summary>
/// On shutdown, disposes the logger factory so that buffered log providers write out what they hold.
/// </summary>
public class ModuleLogFlusher(ILoggerFactory loggerFactory) : IModuleLifetime
{
    public Task OnBeforeStartup() => Task.CompletedTask;

    public Task OnAfterStartup() => Task.CompletedTask;

    public Task OnShutDown()
    {
        loggerFactory.Dispose();
        return Task.CompletedTask;
    }
}
