/*
 * Reports values relevant to Meshnet and collects firewall-related captures. Output builds a
 * Markdown table with the RemoteAccess service state and several Downloads folder locations read
 * from the registry and known folders. EnableAuditPolicy and DisableAuditPolicy form a pair around
 * a capture period. Disabling also creates the reports folder, starts background exports of the
 * WFP state and the Security event log into it, and opens it in Explorer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Liberation.OS.FileSystem;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.Liberation.OS.Win32Services;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs
{
    public class MeshnetDiagnostics : IDiagnostics
    {
        private const string RegistryShellFoldersPath = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders";
        private const string RegistryFolderDescriptions = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FolderDescriptions\";
        private const string DownloadsGuid = "{374DE290-123F-4565-9164-39C4925E467B}";
        private const string RelativePath = "RelativePath";
        private const string EventFileName = "events.evtx";
        private const string Name = "Name";
        private const string FilteringPlatformConnectionGuid = "{0CCE9226-69AE-11D9-BED3-505054503030}";
        private readonly IRegistryManager _registryManager;

        public MeshnetDiagnostics(IRegistryManager registryManager)
        {
            _registryManager = registryManager;
        }

        /// <summary>
        /// A registry value that is missing or is not a string becomes an empty string, so each row
        /// always has text before sanitizing.
        /// </summary>
        public Task<IEnumerable<string>> Output()
        {
            var currentUserDownloads = _registryManager.GetCurrentUserRegistryValue(RegistryShellFoldersPath, DownloadsGuid) as string ?? string.Empty;
            var loacalMachineDownloadsRelativePath = _registryManager.GetLocalMachineRegistryValue($"{RegistryFolderDescriptions}{DownloadsGuid}", RelativePath) as string ?? string.Empty;
            var localMachineDownloadsName = _registryManager.GetLocalMachineRegistryValue($"{RegistryFolderDescriptions}{DownloadsGuid}", Name) as string ?? string.Empty;

            return Task.FromResult<IEnumerable<string>>(
                [
                    new (string, object?)[]
                    {
                        ("RemoteAccess service", new Win32ServiceManager("RemoteAccess").IsServiceRunning() ? "Enabled" : "Disabled"),
                        ("Current user download path", currentUserDownloads.SanitizeText()),
                        ("Local user download relative path", loacalMachineDownloadsRelativePath.SanitizeText()),
                        ("Local user download name", localMachineDownloadsName.SanitizeText()),
                        ("Known folder of downloads", KnownFolders.DownloadsFolder.SanitizeText()),
                    }.ToMarkdownTable(),
                ]);
        }

        /// <summary>
        /// Turns on both success and failure auditing for the subcategory with this GUID. It throws
        /// if auditpol reports failure.
        /// </summary>
        public static Task EnableAuditPolicy()
        {
            return RunAuditPolicyTool("/set", $"/subcategory:{FilteringPlatformConnectionGuid}", "/success:enable", "/failure:enable");
        }

        /// <summary>
        /// The finally block runs even when auditpol fails, so the reports are still gathered and
        /// the folder opened; the auditpol exception still propagates afterwards.
        /// </summary>
        public static async Task DisableAuditPolicy()
        {
            try
            {
                await RunAuditPolicyTool("/set", $"/subcategory:{FilteringPlatformConnectionGuid}", "/success:disable", "/failure:disable");
            }
            finally
            {
                // The folder must exist before the two tools start, because both use it as their
                // working directory and write their output there.
                Directory.CreateDirectory(Paths.DiagnosticsReportsFolder);
                // Both exports are started without being awaited, so Explorer may open the folder
                // before their files are written.
                GetWfpState();
                GetSecurityEvents();
                ExplorerService.OpenDirectory(Paths.DiagnosticsReportsFolder);
            }
        }

        /// <summary>
        /// Each call gets its own one-minute timeout. A result that is not successful becomes an
        /// InvalidOperationException carrying the exit code and error output.
        /// </summary>
        private static async Task RunAuditPolicyTool(params string[] args)
        {
            using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(1));
            var executionInfo = await ProcessStarter.RunSystemCommand(
                               "auditpol.exe",
                               args,
                               timeout.Token);
            if (!executionInfo.Succeeded)
            {
                throw new InvalidOperationException($"auditpol command failed with exit code {executionInfo.ExitCode}: {executionInfo.ErrorOutput}");
            }
        }

        private static void GetWfpState()
        {
            // netsh runs on a thread-pool task that nothing observes, so its failures do not reach
            // the caller.
            _ = Task.Run(() => new ProcessStarter().Start(new ProcessStartInfo
            {
                FileName = "netsh",
                Arguments = "wfp show state",
                WorkingDirectory = Paths.DiagnosticsReportsFolder,
                UseShellExecute = false,
                CreateNoWindow = true,
            }));
        }

        private static void GetSecurityEvents()
        {
            // Removes any export left from an earlier run before the new one starts. The relative
            // file name used by wevtutil resolves against the working directory, which is the same
            // reports folder.
            File.Delete(Path.Combine(Paths.DiagnosticsReportsFolder, EventFileName));
            _ = Task.Run(() => new ProcessStarter().Start(new ProcessStartInfo
            {
                FileName = "wevtutil",
                Arguments = $"epl Security {EventFileName}",
                WorkingDirectory = Paths.DiagnosticsReportsFolder,
                UseShellExecute = false,
                CreateNoWindow = true,
            }));
        }
    }
}
