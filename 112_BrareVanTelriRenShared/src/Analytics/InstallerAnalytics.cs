/*
 * Forwards installer UI clicks, UI displays and setup-quality timings to the tracker that
 * IMooseTrackerWrapper hands out, each on a thread-pool task so the caller does not wait for the
 * send. The tracker is fetched anew inside every task, so events are only reported after the
 * wrapper's worker has been started.
 */
using System.Threading.Tasks;
using MooseBridaLiaLite;

namespace BrareVan.TelriRen.Shared.Analytics
{
    public class InstallerAnalytics : IInstallerAnalytics
    {
        private readonly IMooseTrackerWrapper _trackerWrapper;


        public InstallerAnalytics(IMooseTrackerWrapper trackerWrapper)
        {
            _trackerWrapper = trackerWrapper;
        }

        /// <summary>
        /// The tracker takes itemName, itemType and itemValue first and fromRefrence last, the
        /// reverse of this method's order; itemValue defaults to an empty string.
        /// </summary>
        public Task ItemClicked(string fromRefrence, string itemName, BridaLiaLiteUserInterfaceItemType itemType, string itemValue = "")
        {
            return Task.Run(() => _trackerWrapper.GetTracker().SendUser_interfaceUi_itemsClick(itemName, itemType, itemValue, fromRefrence));
        }

        public Task ItemShown(string fromRefrence, string itemName, BridaLiaLiteUserInterfaceItemType itemType, string itemValue = "")
        {
            return Task.Run(() => _trackerWrapper.GetTracker().SendUser_interfaceUi_itemsShow(itemName, itemType, itemValue, fromRefrence));
        }

        /// <summary>
        /// duration, trigger, phase and status are passed through unchanged; no unit conversion
        /// happens here.
        /// </summary>
        public  Task ServiceQuality(int duration, BridaLiaLiteEventTrigger trigger, BridaLiaLiteEventPhase phase, string productInstallStatus)
        {
            return Task.Run(() => _trackerWrapper.GetTracker().SendService_qualitySetupInstall(duration, trigger, phase, productInstallStatus));
        }
    }
}
