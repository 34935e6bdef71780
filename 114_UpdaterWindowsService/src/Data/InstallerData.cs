/*
 * Shared install data: a consent level with fixed integer values, Windows Installer exit codes as
 * named constants, and the three setup package formats the service tells apart.
 */
namespace UpdaterWindowsService.Data
{
    public enum ConsentStatus
    {
        None = 0,
        Essential = 1,
        All = 2,
    }

    internal static class MsiExitCodes
    {
        public const int OK = 0;
        public const int InstallCancelled = 1602;
        public const int FatalError = 1603;
        public const int AnotherInstallInProgress = 1618;
        public const int ProductVersionAlreadyInstalled = 1638;
        public const int InstalledAndRebootInitiated = 1641;
        public const int InstalledAndNeedRestart = 3010;
    }

    internal enum SetupPackageType
    {
        InnoSetup,
        Msi,
        BurnBundle,
    }
}
