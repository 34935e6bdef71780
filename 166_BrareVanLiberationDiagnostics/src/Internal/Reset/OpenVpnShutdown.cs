/*
 * Force-terminates every running process named "openvpn" or the caller-supplied name, logging each
 * one and running taskkill through cmd for it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.OS.Processing;

namespace BrareVan.Liberation.Diagnostics.Internal.Reset {
    internal class OpenVpnShutdown {
        private readonly ILogger _logger;

        public OpenVpnShutdown(ILogger<OpenVpnShutdown> logger) {
            _logger = logger;
        }

        public void Shutdown(string processName) {
            foreach (var process in FindOpenVpnProcesses(processName: processName)) {
                _logger.LogInformation(message: "Killing {processName}", args: new object[] { process.ProcessName });
                // /IM matches by image name, so one call ends every process with that name, and /F
                // forces termination.
                new Process().Execute(name: "cmd", true, "/c " + Environment.GetFolderPath(Environment.SpecialFolder.System) + "\\taskkill.exe /IM \"" + process.ProcessName + "\" /F");
            }
        }

        private static IEnumerable<Process> FindOpenVpnProcesses(string processName) {
            // If processName is "openvpn", each match appears twice, so taskkill runs twice per
            // process.
            return Process.GetProcessesByName("openvpn").Concat(Process.GetProcessesByName(processName));
        }
    }
}
