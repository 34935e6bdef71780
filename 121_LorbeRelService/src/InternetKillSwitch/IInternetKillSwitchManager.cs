using System.Net.NetworkInformation;

namespace LorbeRel.Service.InternetKillSwitch
{
    /// <summary>
    /// Every call takes a source, so each operation can be told apart by what triggered it.
    /// </summary>
    public interface IInternetKillSwitchManager
    {
        /// <summary>
        /// Disable internet access.
        /// </summary>
        /// <param name="appsToWhitelist">Applications to whitelist in case of Liberty usage.</param>
        /// <param name="interfacesToWhitelist">Interfaces to whitelist in case of Liberty usage.</param>
        /// <param name="forceUpdateKillSwitch"> Kill switch will be updated without checking if the parameters have changed. </param>
        /// <param name="disableAllowIncomingConnection">Flag to disable allowed incoming connections.</param>
        /// <param name="source">Source of the operation.</param>
        void DisableInternet(string[] appsToWhitelist, NetworkInterface[] interfacesToWhitelist, bool forceUpdateKillSwitch, bool disableAllowIncomingConnection, InternetKillSwitchOperationSource source);

        /// <summary>
        /// Enable internet access.
        /// </summary>
        /// <param name="source">Source of the operation.</param>
        void EnableInternet(InternetKillSwitchOperationSource source);
    }
}
