using System.Net.NetworkInformation;

namespace LorbeRel.Service.InternetKillSwitch
{
    /// <summary>
    /// Unlike the driver-based manager, Enable here has no force flag.
    /// </summary>
    public interface IPersistentKillSwitchManager
    {
        /// <summary>
        /// Gets a value if internet kill switch is activated.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// Activates internet kill switch.
        /// </summary>
        /// <param name="appsToWhitelist">
        /// Applications to whitelist in case of Liberty driver usage.
        /// </param>
        /// <param name="interfacesToWhitelist">
        /// Interfaces to whitelist in case of Liberty driver usage.
        /// </param>
        /// <param name="disableAllowIncomingConnection">Flag to disable allowed incoming connections.</param>
        void Enable(string[] appsToWhitelist, NetworkInterface[] interfacesToWhitelist, bool disableAllowIncomingConnection);

        /// <summary>
        /// Deactivates internet kill switch.
        /// </summary>
        void Disable();
    }
}
