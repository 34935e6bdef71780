/*
 * Declares an asynchronous contract with one start and one stop operation, each returning a Task.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;

public interface IThreatProtectionGrpc
{
    Task StartThreatProtectionService(string version = "");
    Task StopThreatProtectionService();
}
