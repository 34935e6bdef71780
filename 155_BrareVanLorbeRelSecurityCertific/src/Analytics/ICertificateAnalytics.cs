namespace BrareVan.LorbeRel.Security.Certificates.Core.Analytics;

/// <summary>
/// Certificate validation analytic gatherer
/// </summary>
public interface ICertificateAnalytics
{
    /// <summary>
    /// Report PDP-related activity to analytics
    /// </summary>
    /// <param name="activity">Activity to report</param>
    void Log(in PdpActivity activity);
}
