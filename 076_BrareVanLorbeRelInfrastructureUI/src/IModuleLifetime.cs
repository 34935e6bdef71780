/*
 * Asynchronous hooks a module receives around startup and at shutdown.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IModuleLifetime
{
    Task OnBeforeStartup();
    Task OnAfterStartup();
    Task OnShutDown();
}
