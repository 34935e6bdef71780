namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Rejects all analytics while set, whatever the user's own consent.
/// </summary>
public interface IAnalyticsRejection
{
    void RejectAll(bool reject);
}
