using RalsaFen.Controls.Collections;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models.Lists;

/// <summary>
/// The shared list of current threats the Threat Protection screens observe.
/// </summary>
public class ThreatInfoList : ObservableRangeCollection<ThreatInfo>
{
}
