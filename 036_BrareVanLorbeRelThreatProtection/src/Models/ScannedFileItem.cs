/*
 * Immutable record of one scanned file's name, divider visibility and threat status.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Enums;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public record ScannedFileItem(string FileName, bool IsDividerVisible, ThreatStatus Status);
