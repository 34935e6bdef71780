namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// Responsible for driver installation and uninstallation.
    /// </summary>
    public interface IWinDriverInteractor
    {
        /// <summary>
        /// Install a driver
        /// </summary>
        /// <param name="driverPath">Path to .inf file of driver to be installed.</param>
        void Install(string driverPath);

        /// <summary>
        /// Uninstall the driver
        /// </summary>
        /// <param name="driverPath">Path to .inf file of driver to be uninstalled.</param>
        void Uninstall(string driverPath);
    }
}
