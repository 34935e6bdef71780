using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Core.Models.Analytics;

public class DisconnectAnalyticsData
{
    public DisconnectOrigin Origin { get; set; }

    public string AnalyticsItemName { get; set; } = string.Empty;

    public bool TelioAdapterFailure { get; set; }
}
