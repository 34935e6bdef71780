using BrareVan.Liberation.OS;

namespace BrareVan.Liberation.Network
{
    /// <summary>
    /// Manages IPv6 on the system's network interfaces; call Initialize before toggling or
    /// refreshing state.
    /// </summary>
    public interface INetworkInterfaces
    {
        /// <summary>
        /// Configures system's network interfaces to use IPv6.
        /// </summary>
        void EnableIPv6();

        /// <summary>
        /// Configures system's network interfaces to not use IPv6.
        /// </summary>
        void DisableIPv6();

        /// <summary>
        /// Prepares network interfaces manager.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Refreshes cached IPv6 enabled state of provided network interface.
        /// </summary>
        /// <param name="interfaceDescription">Network interface description.</param>
        void RefreshIPv6State(string interfaceDescription);
    }
}
