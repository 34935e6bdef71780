/*
 * Keeps a concurrent map from certificate thumbprint to certificate info. At construction it is
 * seeded from .cer resources embedded in this assembly, stored with both flags true and IsEmbedded
 * set. A load failure is logged and leaves the map empty instead of failing construction. Later
 * certificates can be added without overwriting an existing entry, or trusted, which replaces any
 * entry. Trusting also happens when a CertificateTrusted event arrives, whose raw bytes are parsed
 * into a certificate.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using BrareVan.LorbeRel.Security.Contracts.Tokens.Events;
using System.Collections.Concurrent;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Repositories;

internal class EmbeddedCertificatesRepository : ICertificatesRepository
{
    /// <summary>
    /// Used as the concurrency level for every dictionary this class creates.
    /// </summary>
    private static readonly int _internalDefaultConcurrencyLevel = Environment.ProcessorCount;

    private readonly ILogger<EmbeddedCertificatesRepository> _logger;
    private readonly ConcurrentDictionary<string, CertInfoGeneral> _certificates;

    public IReadOnlyDictionary<string, CertInfoGeneral> Certificates => _certificates;

    public EmbeddedCertificatesRepository(
        ILogger<EmbeddedCertificatesRepository> logger,
        IEventTarget events)
    {
        _logger = logger;
        // Loading comes before subscribing, so an arriving event never writes to an unassigned
        // map.
        _certificates = LoadCertificates();
        events.Subscribe<CertificateTrusted>(AddTrustedCertificate);
    }

    public void AddCertificate(X509Certificate2 certificate, bool isTrusted)
    {
        // TryAdd keeps the first entry for a thumbprint, so an existing embedded or trusted entry
        // is left as it is.
        _certificates.TryAdd(certificate.Thumbprint, new CertInfoGeneral(false, isTrusted, certificate));
    }

    public void TrustCertificate(X509Certificate2 certificate)
    {
        // The indexer overwrites, so an entry added earlier as untrusted becomes trusted here.
        _certificates[certificate.Thumbprint] = new CertInfoGeneral(true, true, certificate);
    }

    private Task AddTrustedCertificate(CertificateTrusted cert)
    {
        var certificate = new X509Certificate2(cert.RawCertificateData);
        TrustCertificate(certificate);
        return Task.CompletedTask;
    }

    private ConcurrentDictionary<string, CertInfoGeneral> LoadCertificates()
    {
        try
        {
            var resourceAssembly = GetType().Assembly
                                   ?? throw new IOException("Resource assembly not loaded");

            // Parsing runs inside the try, so one resource that fails to load aborts the whole set
            // and leaves the map empty.
            var certificates = GetCertificatePaths(resourceAssembly)
                .Select(p => new X509Certificate2(StreamResourceToArray(resourceAssembly, p)))
                .ToArray();

            return BuildCertificateDictionary(certificates);
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Reading certificate resources failed");
            // Capacity 0 gives an empty map that still accepts later additions and trusts.
            return new ConcurrentDictionary<string, CertInfoGeneral>(_internalDefaultConcurrencyLevel, 0);
        }
    }

    protected static string[] GetCertificatePaths(Assembly resourceAssembly)
    {
        var resourceNames = resourceAssembly.GetManifestResourceNames();
        var certificates = resourceNames
            .Where(x => x.EndsWith(".cer")
                        && x.Contains("Certificates"))
            .ToArray();

        // Finding no matching resources is treated as an error, so LoadCertificates logs it and
        // falls back to an empty map.
        if (certificates.Length == 0)
        {
            throw new IOException(
                $"Certificate resources are missing in {typeof(EmbeddedCertificatesRepository).Assembly.FullName} assembly");
        }

        return certificates;
    }

    private static ConcurrentDictionary<string, CertInfoGeneral> BuildCertificateDictionary(
        X509Certificate2[] certificates)
    {
        var dictionary = new ConcurrentDictionary<string, CertInfoGeneral>(
            _internalDefaultConcurrencyLevel,
            certificates.Length);
        foreach (var certificate in certificates)
        {
            // Duplicate thumbprints among resources keep the first. Each stored entry holds a new
            // certificate object built from the loaded one.
            dictionary.TryAdd(
                certificate.Thumbprint,
                new CertInfoGeneral(true, true, new X509Certificate2(certificate)) { IsEmbedded = true });
        }

        return dictionary;
    }

    protected static byte[] StreamResourceToArray(Assembly resourceAssembly, string path)
    {
        using var memory = new MemoryStream();
        using var stream = resourceAssembly.GetManifestResourceStream(path);
        // A missing resource stream leaves the buffer empty, so an empty array is returned.
        stream?.CopyTo(memory);

        return memory.ToArray();
    }
}
