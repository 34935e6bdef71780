namespace BrareVan.LorbeRel.Security.Certificates.Core.Models;

public class CertificateValidationFeatureConfig
{
    public bool FallbackToOldCertificateValidation { get; set; }

    public bool PdpInfoAnalyticsEnabled { get; set; }

    public int PdpAnalyticsAggregationTimeoutMinutes { get; set; }
}
