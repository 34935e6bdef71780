/*
 * Lets callers await until the named service has stopped.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal interface IServiceStopWaiter
{
    Task WaitForServiceToStop(string serviceName);
}
