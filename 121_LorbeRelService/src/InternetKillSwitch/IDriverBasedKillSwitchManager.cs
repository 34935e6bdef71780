namespace LorbeRel.Service.InternetKillSwitch
{
    /// <summary>
    /// Enable takes all parameters at once; unless forceUpdateKillSwitch is set, unchanged
    /// parameters may skip the update.
    /// </summary>
    public interface IDriverBasedKillSwitchManager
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
        /// <param name="forceUpdateKillSwitch">
        /// Kill switch will be updated without checking if the parameters have changed.
        /// </param>
        /// <param name="disableAllowIncomingConnection">Flag to disable allowed incoming connections.</param>
        void Enable(string[] appsToWhitelist, string[] interfacesToWhitelist, bool forceUpdateKillSwitch, bool disableAllowIncomingConnection);

        /// <summary>
        /// Deactivates internet kill switch.
        /// </summary>
        void Disable();
    }
}
