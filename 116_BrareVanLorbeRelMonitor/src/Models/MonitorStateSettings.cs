/*
 * Holds the three locally stored Monitor flags under the Monitor:State prefix; as plain bools they
 * default to false.
 */
using BrareVan.Infrastructure.Settings;

namespace BrareVan.LorbeRel.Monitor.Models;

[ConfigDto(Key = "local", Prefix = "Monitor:State")]
public class MonitorStateSettings
{
    public bool IsTransactionMonitoringOn { get; set; }

    public bool IsDigitalFootprintWalkthroughShown { get; set; }

    public bool IsDwmMonitoringOn { get; set; }
}
