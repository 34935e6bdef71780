/*
 * Produces one report line with the installed application version, or "Unknown" when the version
 * search returns null, followed by the architecture of the running process and a trailing newline.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class InstalledAppVersion : IDiagnostics
    {
        private readonly IInstalledAppInfoProvider _installedAppInfoProvider;

        public InstalledAppVersion(IInstalledAppInfoProvider installedAppInfoProvider)
        {
            _installedAppInfoProvider = installedAppInfoProvider;
        }

        public Task<IEnumerable<string>> Output()
        {
            var perceivedVersion = _installedAppInfoProvider.ParseLatestInstalledVersion() ?? "Unknown";

            return Task.FromResult<IEnumerable<string>>(
            [
                $"LorbeRel app version: {perceivedVersion} ({RuntimeInformation.ProcessArchitecture}){Environment.NewLine}",
            ]);
        }
    }
}
