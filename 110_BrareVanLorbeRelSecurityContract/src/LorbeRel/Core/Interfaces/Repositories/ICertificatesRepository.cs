/*
 * Contract for a string-keyed, concurrently accessible certificate store where certificates are
 * added with a trust flag or trusted later.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Certificates;
using System.Collections.Concurrent;
using System.Security.Cryptography.X509Certificates;

namespace LorbeRel.Core.Interfaces.Repositories;

public interface ICertificatesRepository
{
    ConcurrentDictionary<string, CertInfoGeneral> Certificates { get; }

    void AddCertificate(X509Certificate2 cert, bool trusted);

    void TrustCertificate(X509Certificate2 cert);
}
