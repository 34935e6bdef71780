/*
 * Installs a Windows Installer package by running msiexec from the system directory with the
 * package path as an argument. It maps msiexec's reboot, cancel and busy codes onto the values the
 * shared installer logic understands.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals;

internal class MsiInstaller : InstallerBase
{
    private const string MsiExecFileName = "msiexec.exe";

    public MsiInstaller(ICertificateVerificator certVerificator)
        : base(certVerificator)
    {
    }

    /// <summary>
    /// The package itself is not the process. It reaches msiexec only through the arguments, and
    /// InstallerBase uses this path's directory as the working directory.
    /// </summary>
    protected override string GetInstallerProcessPath(string setupFile) =>
        Path.Combine(Environment.SystemDirectory, MsiExecFileName);

    /// <summary>
    /// /i installs the quoted package, and the quotes keep a path with spaces as one argument. /qn
    /// runs with no UI, and /norestart defers any reboot. isBgUpdate is ignored as well.
    /// </summary>
    protected override string[] BuildInstallerArguments(string setupFile, bool isBgUpdate, bool closeBgu) =>
        // closeBgu is an Inno-specific switch and doesn't apply here
        new List<string>
        {
            "/i",
            "\"" + setupFile + "\"",
            "/qn",

            "/norestart",
        }.ToArray();

    protected override int TranslateExitCode(int exitCode) => HandleMsiExitCode(exitCode);

    protected virtual int HandleMsiExitCode(int exitCode)
    {
        var returnCode = exitCode;
        // Unlisted codes, including other failures, pass through unchanged, so they leave the
        // downloaded package in place.
        switch (exitCode)
        {
            // Reboot required - reworked to match the value returned by Inno
            // so that the common code treats it as a success.
            // • ERROR_SUCCESS_REBOOT_INITIATED (1641)
            // • ERROR_SUCCESS_REBOOT_REQUIRED (3010)
            case (int)MsiInstallerExitCode.SuccessRebootInitiated:
            case (int)MsiInstallerExitCode.SuccessRebootRequired:
                returnCode = Win32ExitCode.RebootRequired;
                break;

            // The user cancelled the installation.
            case (int)MsiInstallerExitCode.UserExit:
                returnCode = InstallerError.InstallationFailed;
                break;

            // Another installation is in progress.
            case (int)MsiInstallerExitCode.AnotherInstallInProgress:
                returnCode = InstallerError.AnotherInstallInProgress;
                break;
        }

        return returnCode;
    }
}
