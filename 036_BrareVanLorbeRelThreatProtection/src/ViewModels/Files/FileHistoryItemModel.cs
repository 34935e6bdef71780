/*
 * One row of file history, holding its id, file name and extension, status, action, display
 * status, and the underlying FileActivityDetails.
 */
using System;
using ThreatProtection.Contracts.FileProtection;
using RalsaFen.Controls;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;

public class FileHistoryItemModel
{
    public Guid Id { get; set; }

    public required string FileName { get; set; }

    public required string FileExtension { get; set; }

    public FileHistoryItemStatusTypes Status { get; set; }

    /// <summary>
    /// If left unset, this holds 0, which is Kept, not UnknownAction.
    /// </summary>
    public FileHistoryItemActionTypes Action { get; set; }

    public FileHistoryItemDisplayStatusTypes DisplayStatus { get; set; }

    public FileActivityDetails Model { get; set; }

    /// <summary>
    /// Joins FileName and the GetEnumValue text of Status with ". ". For example, "a.pdf" gives
    /// "a.pdf. " followed by that text.
    /// </summary>
    public override string ToString()
    {
        return FileName + ". " + Status.GetEnumValue();
    }
}
