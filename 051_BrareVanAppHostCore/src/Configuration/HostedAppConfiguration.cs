/*
 * Record holding a hosted app's assembly, entry class, log location and trusted signing
 * certificates.
 */
using BrareVan.AppHost.Common.FileSigning;

namespace BrareVan.AppHost.Core.Configuration;

internal record HostedAppConfiguration(
    string Name,
    string AssemblyName,
    string EntryClassName,
    string LogsPath,
    string LogFileName,
    CertificateInfo[] TrustedSigningCertificates);
