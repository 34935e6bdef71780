/*
 * Public settings store with asynchronous get/set pairs for three flags: transaction monitoring,
 * the digital footprint walkthrough shown flag and Dwm monitoring. It also exposes a synchronous
 * Cached snapshot of MonitorStateSettings. Nullable checking is disabled in this file.
 */
#nullable disable
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Monitor.Models;

public interface IMonitorStateSettingsStore
{
    MonitorStateSettings Cached { get; }

    Task<bool> GetIsTransactionMonitoringOn();

    Task SetIsTransactionMonitoringOn(bool value);

    Task<bool> GetIsDigitalFootprintWalkthroughShown();

    Task SetIsDigitalFootprintWalkthroughShown(bool value);

    Task<bool> GetIsDwmMonitoringOn();

    Task SetIsDwmMonitoringOn(bool value);
}
