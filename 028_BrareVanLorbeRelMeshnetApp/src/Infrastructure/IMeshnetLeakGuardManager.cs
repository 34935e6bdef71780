/*
 * Contract with one async operation that enables the meshnet leak guard.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure;

internal interface IMeshnetLeakGuardManager
{
    Task EnableMeshnetLeakGuard();
}
