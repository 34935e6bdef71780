/*
 * Accepts a broker certificate when TLS reports no policy errors, or when chain errors are the
 * only error and every chain status is an unknown or offline revocation check.
 */
using BrareVan.LorbeRel.Mqtt.Contracts;
using System.Linq;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Mqtt.Implementation.Connection;

internal class SystemCertificateValidator : IMqttCertificateValidator
{
    private const X509ChainStatusFlags AcceptableRevocationFlags =
        X509ChainStatusFlags.RevocationStatusUnknown |
        X509ChainStatusFlags.OfflineRevocation;

    public bool IsValid(X509Chain chain, SslPolicyErrors sslPolicyErrors, string host)
    {
        // Equality rather than a flag test means chain errors combined with another policy error,
        // such as a name mismatch, are rejected.
        return sslPolicyErrors == SslPolicyErrors.None
            || (sslPolicyErrors == SslPolicyErrors.RemoteCertificateChainErrors
                && HasOnlyUnknownRevocationProblems(chain));
    }

    private static bool HasOnlyUnknownRevocationProblems(X509Chain chain)
    {
        // An empty status list is rejected, and HasFlag passes a status only when all its bits are
        // among the two revocation flags, so a status that also carries another problem fails.
        return chain.ChainStatus.Length > 0
            && chain.ChainStatus.All(status =>
                AcceptableRevocationFlags.HasFlag(status.Status));
    }
}
