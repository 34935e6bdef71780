using System.Threading.Tasks;
using MooseBridaLiaLite;

namespace BrareVan.TelriRen.Shared.Analytics;

public interface IInstallerAnalytics
{
    Task ItemClicked(string fromRefrence, string itemName, BridaLiaLiteUserInterfaceItemType itemType, string itemValue = "");

    Task ItemShown(string fromRefrence, string itemName, BridaLiaLiteUserInterfaceItemType itemType, string itemValue = "");

    Task ServiceQuality(int duration, BridaLiaLiteEventTrigger trigger, BridaLiaLiteEventPhase phase, string productInstallStatus);
}
