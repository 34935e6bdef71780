/*
 * Carries what a file details view shows for one scanned file: its path details, status text and
 * type, warning text, display flags, scan results and date, and the source history item.
 */
using System;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;

public class FileDetailsItemModel
{
    public Guid Id { get; set; }
    public required string FileName { get; set; }
    public string FileOrigin { get; set; }
    public required string FilePath { get; set; }
    public required string Status { get; set; }

    public string WarningMessage { get; set; }

    public bool ShowWarningMessage { get; set; }

    public bool ShowOnlyMalwareDetails { get; set; }

    public bool ShowMultipleScanResults { get; set; }

    public FileStatusType StatusType { get; set; }
    /// <summary>
    /// Starts as an empty array, so it can be enumerated without a null check unless a caller
    /// assigns null.
    /// </summary>
    public ScanResult[] ScanResults { get; set; } = [];
    public string ScanDate { get; set; }
    public FileHistoryItemModel Item { get; set; }
}
