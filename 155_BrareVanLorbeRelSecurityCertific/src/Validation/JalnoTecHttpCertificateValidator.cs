using System.Collections.Generic;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.JalnoTec.Certificates;
using BrareVan.LorbeRel.Security.Certificates.Contracts;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Validation;

/// <summary>
/// Validates certificate chains reported by the JalnoTec TLS stack.
/// </summary>
public class JalnoTecHttpCertificateValidator : IPeerCertificateValidator
{
    private readonly ICertificateValidator _certificateValidator;
    private readonly ILogger<JalnoTecHttpCertificateValidator> _logger;

    public JalnoTecHttpCertificateValidator(
        ICertificateValidator certificateValidator,
        ILogger<JalnoTecHttpCertificateValidator> logger)
    {
        _certificateValidator = certificateValidator;
        _logger = logger;
    }

    public bool IsValid(PeerCertificateValidationData validationData)
    {
        if (validationData.PeerCertificatesDer.Count == 0)
        {
            _logger.LogWarning("Rejecting {HostName}, the peer presented no certificates.", validationData.HostName);
            return false;
        }

        X509Certificate2 peerCertificate;
        X509Chain chain;
        try
        {
            peerCertificate = LoadCertificate(validationData.PeerCertificatesDer[0]);
            chain = CreatePeerChain(validationData.PeerCertificatesDer);
        }
        catch (System.Security.Cryptography.CryptographicException ex)
        {
            _logger.LogError(
                ex,
                "Rejecting {HostName}, the peer certificate chain could not be parsed.",
                validationData.HostName);
            return false;
        }

        try
        {
            if (!peerCertificate.MatchesHostname(
                    validationData.HostName,
                    allowWildcards: true,
                    allowCommonName: true))
            {
                _logger.LogWarning(
                    "Rejecting {HostName}, the peer certificate is for a different host.",
                    validationData.HostName);
                return false;
            }

            bool chainBuilt = chain.Build(peerCertificate);

            ValidationRequest request = new(
                chain,
                sslPolicyErrors: chainBuilt ? SslPolicyErrors.None : SslPolicyErrors.RemoteCertificateChainErrors,
                validationData.HostName,
                validationData.Domain);

            return _certificateValidator.AreSslCertificatesValid(in request);
        }
        finally
        {
            DisposePeerChain(chain, peerCertificate);
        }
    }

    private static void DisposePeerChain(X509Chain chain, X509Certificate2 leafCertificate)
    {
        // The peer chain only carries copies of the intermediate and root certificates as extra
        // stores; those copies are owned by this call and have to be released together with the
        // leaf certificate and the chain itself.
        foreach (X509Certificate2 certificate in chain.ChainPolicy.ExtraStore)
        {
            certificate.Dispose();
        }

        chain.Dispose();
        leafCertificate.Dispose();
    }

    private static X509Chain CreatePeerChain(IReadOnlyList<byte[]> peerCertificatesDer)
    {
        X509Chain chain = new()
        {
            ChainPolicy =
            {
                // Revocation is checked by the certificate validator itself, just like for
                // certificates reported by the platform stack.
                RevocationMode = X509RevocationMode.NoCheck,
                // Trust in the root is decided by the certificate validator, so the system
                // roots must never make the chain build decision.
                VerificationFlags = X509VerificationFlags.AllowUnknownCertificateAuthority,
                DisableCertificateDownloads = true
            }
        };

        for (int index = 1; index < peerCertificatesDer.Count; index++)
        {
            chain.ChainPolicy.ExtraStore.Add(LoadCertificate(peerCertificatesDer[index]));
        }

        return chain;
    }

    private static X509Certificate2 LoadCertificate(byte[] rawData)
    {
        return new X509Certificate2(rawData);
    }
}
