/*
 * Deletes the certificates issued under a fixed issuer name from the LocalMachine personal (My)
 * and trusted root (Root) stores. Each store is handled by its own call, and failures are logged
 * and swallowed, so a failure in My does not stop Root.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Diagnostics.Internal;

namespace BrareVan.LorbeRel.Diagnostics;

public class ThreatProtectionReset
{
    private const string ThreatProtectionCertificateIssuer = "LorbeRel S.A. -ThreatProtection";

    private readonly ILogger _logger;

    public ThreatProtectionReset(ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.CreateLogger<ThreatProtectionReset>();
    }

    public void Execute()
    {
        StoreName.My.DeleteIssuedCertificates(ThreatProtectionCertificateIssuer, _logger);
        StoreName.Root.DeleteIssuedCertificates(ThreatProtectionCertificateIssuer, _logger);
    }
}
