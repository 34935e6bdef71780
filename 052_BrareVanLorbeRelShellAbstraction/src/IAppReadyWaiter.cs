/*
 * Contract with two task-returning methods, Wait and Release.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions;

public interface IAppReadyWaiter
{
    Task Wait();

    Task Release();
}
