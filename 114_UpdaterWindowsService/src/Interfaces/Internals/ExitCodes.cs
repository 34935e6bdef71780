namespace UpdaterWindowsService.Interfaces.Internals
{
    /// <summary>Results the installers hand back besides the setup's own exit code; negative, so no setup code collides.</summary>
    public static class InstallerError
    {
        public const int NoError = 0;
        public const int InstallerNotExecuted = -10;
        public const int InstallationFailed = -11;
        public const int AnotherInstallInProgress = -12;
        public const int SignatureCheckFailed = -13;
    }

    public static class Win32ExitCode
    {
        /// <summary>ERROR_SUCCESS_REBOOT_REQUIRED; Inno setups are told to exit with it when a restart is needed.</summary>
        public const int RebootRequired = 3010;
    }

    public enum InnoInstallerExitCode
    {
        InitializationError = 1,
        CancelledBeforeInstall = 2,
        ErrorPreparingToInstall = 3,
        PrepareToInstallFailed = 7,
        PrepareToInstallFailedRestartNeeded = 8,
    }

    public enum MsiInstallerExitCode
    {
        UserExit = 1602,
        AnotherInstallInProgress = 1618,
        SuccessRebootInitiated = 1641,
        SuccessRebootRequired = 3010,
    }

    /// <summary>What an installed update asks of the product and the system.</summary>
    public enum ExitCode
    {
        Success = 0,
        SuccessAndRebootInitiated = 1641,
        SuccessRebootRequired = 3010,
        SuccessRestartRequired = 3011,
        ProcessingComplete = 3012,
    }
}
