/*
 * Runs an Inno-style setup executable directly with silent-install switches. It maps a handful of
 * installer-specific exit codes onto the shared InstallerError values and passes every other code
 * unchanged to InstallerBase.
 */
using System.Collections.Generic;
using System.Linq;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals;

internal class InnoInstaller : InstallerBase
{
    public InnoInstaller(ICertificateVerificator certVerificator)
        : base(certVerificator)
    {
    }

    protected override string GetInstallerProcessPath(string setupFile) => setupFile;

    /// <summary>
    /// Switches that don't apply become empty strings instead of being dropped, so the joined
    /// command line can contain extra spaces. /BGUPDATE=true is passed only for background updates,
    /// and /CLOSEBGU=false only when closeBgu is false. The restart exit code is set to
    /// Win32ExitCode.RebootRequired, which InstallerBase counts as a finished install.
    /// </summary>
    protected override string[] BuildInstallerArguments(string setupFile, bool isBgUpdate, bool closeBgu) =>
        new List<string>
        {
            "/VERYSILENT",
            "/SUPPRESSMSGBOXES",
            "/NOCLOSEAPPLICATIONS",
            "/NOCANCEL",
            "/NORESTART",

            // ReSharper disable once FormatStringProblem
            string.Format("/RESTARTEXITCODE={0}", Win32ExitCode.RebootRequired),
            isBgUpdate ? "/BGUPDATE=true" : "",
            closeBgu ? "" : "/CLOSEBGU=false",
        }.ToArray();

    protected override int TranslateExitCode(int exitCode) => HandleInnoExitCode(exitCode);

    protected virtual int HandleInnoExitCode(int exitCode)
    {
        var returnCode = exitCode;
        // Codes not listed in the switch are returned as they came, so success and reboot results
        // reach InstallerBase untouched.
        switch (exitCode)
        {
            // The installer stopped before the installation could start
            case (int)InnoInstallerExitCode.InitializationError:
            // Every failure that happens before installation starts collapses into
            // InstallerNotExecuted. A cancel before install instead becomes InstallationFailed.
            case (int)InnoInstallerExitCode.ErrorPreparingToInstall:
            case (int)InnoInstallerExitCode.PrepareToInstallFailed:
            case (int)InnoInstallerExitCode.PrepareToInstallFailedRestartNeeded:
                returnCode = InstallerError.InstallerNotExecuted;
                break;

            case (int)InnoInstallerExitCode.CancelledBeforeInstall:
                returnCode = InstallerError.InstallationFailed;
                break;
        }

        return returnCode;
    }
}
