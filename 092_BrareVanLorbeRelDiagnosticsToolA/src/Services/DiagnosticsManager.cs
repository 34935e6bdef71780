/*
 * Runs a diagnostics pass and delivers the resulting archive. It builds scan settings, has the
 * diagnostics library create the archive, and then either copies it to the desktop or uploads it
 * as a help desk ticket attachment. DiagnosticsArchivePath is the shared state: it starts as the
 * reports folder, becomes the new archive's path, and becomes the desktop copy's path after a
 * successful copy. Views and NavigateToLogsDirectory read it afterwards, so they must run after
 * ExecuteDiagnostics to see the final location.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.HelpDesk;
using BrareVan.Liberation.Diagnostics.Core;
using BrareVan.HelpDesk.Contracts;
using BrareVan.LorbeRel.Diagnostics;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Services;

public class DiagnosticsManager : IDiagnosticsManager
{
    private const string TicketName = "LorbeRel_Windows_Diagnostics";
    private const string TicketSubject = "Windows diagnostics report";
    private const string ZipExtension = ".zip";
    private const long MaxUploadSize = 51179776L;

    private readonly IHelpDeskClient _helpDeskClient;
    private readonly IDiagnosticsArchiveCopyService _diagnosticsArchiveCopyService;
    private readonly LorbeRelDiagnostics _diagnostics;
    private readonly IInstalledAppInfoProvider _installedAppInfoProvider;
    private readonly ILogger<DiagnosticsManager> _logger;

    public string DiagnosticsArchivePath { get; private set; }
    /// <summary>
    /// Stays null until an upload succeeds; a failed upload leaves it unchanged.
    /// </summary>
    public int? ZendeskTicketNumber { get; private set; }

    public DiagnosticsManager(
        IHelpDeskClient helpDeskClient,
        IDiagnosticsArchiveCopyService diagnosticsArchiveCopyService,
        LorbeRelDiagnostics diagnostics,
        IInstalledAppInfoProvider installedAppInfoProvider,
        ILogger<DiagnosticsManager> logger)
    {
        _helpDeskClient = helpDeskClient;
        _diagnosticsArchiveCopyService = diagnosticsArchiveCopyService;
        _diagnostics = diagnostics;
        _installedAppInfoProvider = installedAppInfoProvider;
        _logger = logger;

        DiagnosticsArchivePath = Paths.DiagnosticsReportsFolder;
    }

    public async Task<DiagnosticsResult> ExecuteDiagnostics(bool includeInstalledApps, bool attachSystemDumps)
    {
        var settings = CreateDiagnosticsSettings(includeInstalledApps, attachSystemDumps);
        DiagnosticsArchivePath = await _diagnostics.CreateArchive(settings);

        // CreateArchive signals failure with an empty or null path, and that outcome is always
        // reported as insufficient disk space.
        if (string.IsNullOrEmpty(DiagnosticsArchivePath))
        {
            return DiagnosticsResult.InsufficientDiskSpace;
        }

        _logger.LogInformation("Finished obtaining diagnostics. The archive can be found here: {path}", DiagnosticsArchivePath);

        // The archive is uploaded unless system dumps were requested and it is too large; in that
        // case the desktop copy replaces the upload, and the two never happen together.
        if (ShouldCopyToDesktop(attachSystemDumps))
        {
            return await CopyArchiveToDesktop();
        }

        return await SendToZendesk();
    }

    public Task NavigateToLogsDirectory()
    {
        _logger.LogError("Log must be sent manually");
        // Falls back to the reports folder when the path has no parent directory.
        ExplorerService.OpenDirectory(Path.GetDirectoryName(DiagnosticsArchivePath) ?? Paths.DiagnosticsReportsFolder);

        return Task.CompletedTask;
    }

    private async Task<DiagnosticsResult> SendToZendesk()
    {
        try
        {
            // The stream stays open until the send has finished, because the attachment reads from
            // it; it is disposed when the method returns.
            using var diagnosticsFileStream = File.OpenRead(DiagnosticsArchivePath);
            var ticket = CreateTicketRequest(diagnosticsFileStream);

            // Any exception from sending, including a failure to open the archive, ends as
            // UploadFailed instead of propagating.
            ZendeskTicketNumber = await _helpDeskClient.SendTicket(ticket);

            _logger.LogInformation(
                "Diagnostics has been sent successfully. Ticket ID is {ticketId}.",
                ZendeskTicketNumber);

            return DiagnosticsResult.UploadCompleted;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to upload diagnostics archive.");
            return DiagnosticsResult.UploadFailed;
        }
    }

    /// <summary>
    /// The attachment is named from the installed app's archive name base with ".zip" appended,
    /// independent of the local file name.
    /// </summary>
    private TicketRequest CreateTicketRequest(FileStream diagnosticsArchiveStream) => new(
       TicketSubject, TicketSubject, TicketName, null)
    {
        Attachments = [new Attachment($"{_installedAppInfoProvider.GetDiagnosticsArchiveNameBase()}{ZipExtension}", diagnosticsArchiveStream)]
    };

    private bool ShouldCopyToDesktop(bool attachSystemDumps)
    {
        // A size equal to MaxUploadSize still uploads; only strictly larger archives with dumps
        // requested go to the desktop.
        return attachSystemDumps
               && new FileInfo(DiagnosticsArchivePath).Length > MaxUploadSize;
    }

    private async Task<DiagnosticsResult> CopyArchiveToDesktop()
    {
        var copiedPath = await _diagnosticsArchiveCopyService.TryCopyFileToDesktop(DiagnosticsArchivePath, _installedAppInfoProvider.GetDiagnosticsArchiveNameBase());

        if (string.IsNullOrEmpty(copiedPath))
        {
            return DiagnosticsResult.CopyToDesktopFailed;
        }

        // Updated only on success, so a failed copy leaves the original archive path for
        // NavigateToLogsDirectory.
        DiagnosticsArchivePath = copiedPath;
        return DiagnosticsResult.SavedToDesktop;
    }

    private static DiagnosticsSettings CreateDiagnosticsSettings(bool includeInstalledApps, bool attachSystemDumps)
    {
        FolderToScan[] folders =
        [
            new FolderToScan
            {
                Path = Paths.GetInstalledVersionFolder(),
                FilterTypes = FolderScanningFilters.ExecutablesAndDrivers,
            },
            new FolderToScan
            {
                Path = Paths.ThreatProtectionFolder,
                FilterTypes = FolderScanningFilters.ExecutablesAndDrivers,
            },
            new FolderToScan
            {
                Path = Paths.TalbeZoFolder,
                FilterTypes = FolderScanningFilters.ExecutablesAndDrivers,
            },
            Paths.CommonAppDataFolder,
            Paths.LocalAppDataFolder
        ];

        // Only the folder paths are passed on, and subfolders are enumerated for every one of
        // them.
        return new DiagnosticsSettings
        {
            IncludeInstalledApps = includeInstalledApps,
            FoldersPaths = folders.Select(folder => folder.Path).ToArray(),
            EnumerateSubFolders = true
        };
    }
}
