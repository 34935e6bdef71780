using System;

namespace BrareVan.LorbeRel.Family.WebProtection;

/// <summary>
/// The newest day reported to the family backend, and the running block totals at that moment.
/// </summary>
/// <param name="LastDaySent">The last local day that has been fully reported.</param>
/// <param name="ScamAlerted">The scam websites already reported to the parent.</param>
/// <param name="AdsAndTrackersReported">The ads and trackers already added to the family backend.</param>
/// <param name="MaliciousReported">The malicious websites already added to the family backend.</param>
/// <param name="AdsAndTrackersBeforeJoin">The ads and trackers that happened before the child joined the family.</param>
/// <param name="MaliciousBeforeJoin">The malicious websites that happened before the child joined the family.</param>
internal sealed record WebProtectionProgress(
    DateOnly LastDaySent,
    int ScamAlerted,
    int AdsAndTrackersReported,
    int MaliciousReported,
    int AdsAndTrackersBeforeJoin = 0,
    int MaliciousBeforeJoin = 0);
