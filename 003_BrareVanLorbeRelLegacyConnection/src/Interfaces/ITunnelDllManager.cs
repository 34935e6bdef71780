/*
 * Declares one asynchronous operation that returns a Task with no result.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Common.Interfaces;

public interface ITunnelDllManager
{
    Task InstallTelioAndDependencies();
}
