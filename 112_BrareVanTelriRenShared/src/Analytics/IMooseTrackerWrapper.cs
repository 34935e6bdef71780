using System.Threading.Tasks;
using MooseBridaLiaLite;

namespace BrareVan.TelriRen.Shared.Analytics;

public interface IMooseTrackerWrapper
{
    Task StartWorker();

    Task StopWorker();

    Task SendDevLogEvent(string message, int arbitraryValue = 0);

    MooseTracker GetTracker();

    void SetConsentLevel(bool onlyEssential);
}
