/*
 * Adapts the MSI installer base so the setup file itself is run as the installer process. Every
 * run gets only the quiet and no-restart switches, and the setup file and both flag parameters are
 * ignored when building the arguments.
 */
using System.Collections.Generic;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals
{
    internal class BurnInstaller : MsiInstaller
    {
        public BurnInstaller(ICertificateVerificator certVerificator)
            : base(certVerificator)
        {
        }

        protected override string GetInstallerProcessPath(string setupFile)
        {
            return setupFile;
        }

        protected override string[] BuildInstallerArguments(string setupFile, bool isBgUpdate, bool closeBgu)
        {
            return new List<string>() { "/quiet", "/norestart" }.ToArray();
        }
    }
}
