namespace ThreatProtectionService.Core.Models.Certificate;

public class CertificateWithExpiration
{
    public string? Public { get; set; }
    public DateTime? ValidUntil { get; set; }
}
