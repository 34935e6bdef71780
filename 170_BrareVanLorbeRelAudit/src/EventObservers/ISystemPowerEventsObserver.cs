/*
 * Contract with one asynchronous operation that reads the event log.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Audit.EventObservers;

public interface ISystemPowerEventsObserver
{
    Task ReadEventLog();
}
