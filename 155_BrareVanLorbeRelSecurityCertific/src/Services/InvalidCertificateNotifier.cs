/*
 * Stores, per domain, the raw bytes of one certificate from a chain that failed validation, and
 * later publishes an event carrying those bytes when that domain is notified.
 * SaveInvalidCertificate must run first for a domain, since Notify only reads the shared
 * concurrent dictionary and does nothing for a domain that was never stored. A later save for the
 * same domain overwrites the stored bytes.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Certificate;
using BrareVan.LorbeRel.Security.Certificates.Core.Repositories;
using BrareVan.LorbeRel.Security.Certificates.Core.Extensions;
using BrareVan.LorbeRel.Security.Certificates.Core.Models;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Services;

public class InvalidCertificateNotifier
    : IInvalidCertificateNotifier
{
    private readonly ICertificatesRepository _certificatesRepository;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<InvalidCertificateNotifier> _logger;

    internal readonly ConcurrentDictionary<string, byte[]> DomainsWithInvalidCerts;

    public InvalidCertificateNotifier(
        ICertificatesRepository certificatesRepository,
        IEventFacade eventFacade,
        ILogger<InvalidCertificateNotifier> logger)
    {
        _certificatesRepository = certificatesRepository;
        _eventFacade = eventFacade;
        _logger = logger;
        DomainsWithInvalidCerts = new();
    }

    public void SaveInvalidCertificate(string domain, X509Chain chain)
    {
        // Walks the chain in order and skips entries whose thumbprint is null or empty, because a
        // null Length makes the comparison false. The first certificate that the repository knows
        // and has not yet shown is stored.
        foreach (var cert in chain.ToCertInfo()
                     .Where(x => x.Certificate.Thumbprint?.Length > 0)
                     .ToArray())
        {
            if (_certificatesRepository.Certificates.TryGetValue(cert.Certificate.Thumbprint, out var certInfo)
                && certInfo is not null
                && !certInfo.IsShown)
            {
                DomainsWithInvalidCerts[domain] = cert.Certificate.RawData;
                _logger.LogInformation("Saving invalid certificate detected for domain.");
                return;
            }
        }

        // Reached when no chain entry matched, including an empty chain. Nothing is stored, so a
        // later Notify for this domain publishes nothing.
        _logger.LogWarning(
            "Could not populate invalid certificate store. Certificate failed to pass validation, but no valid thumbprints have been found");
        return;
    }

    public void Notify(string domain)
    {
        if (!DomainsWithInvalidCerts.TryGetValue(domain, out var invalidCertRaw) || invalidCertRaw is null)
        {
            return;
        }

        _logger.LogInformation("Triggering invalid certificate popup for user.");
#pragma warning disable CS4014
        _eventFacade.PublishAndForget(new CertificateNotFound(invalidCertRaw));
#pragma warning restore CS4014
    }
}
