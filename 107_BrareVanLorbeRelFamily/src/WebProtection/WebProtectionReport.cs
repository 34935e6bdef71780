using System.Collections.Generic;
using BrareVan.LorbeRel.Family.Events;

namespace BrareVan.LorbeRel.Family.WebProtection;

/// <summary>
/// What to send to the family backend after a check, and the progress to save once it is sent.
/// </summary>
internal sealed record WebProtectionReport(WebProtectionProgress Progress, IReadOnlyList<FamilyEvent> Events);
