/*
 * Base for service settings, where subclasses must supply name, assembly, entry class and log
 * location.
 */
using BrareVan.AppHost.Common.FileSigning;

namespace BrareVan.AppHost.Core.Configuration;

internal abstract class HostedServiceConfiguration
{
    /// <summary>
    /// Empty by default; subclasses may override it to list certificates.
    /// </summary>
    public virtual CertificateInfo[] TrustedSigningCertificates { get; } = [];

    public abstract string ServiceName { get; }

    public abstract string AssemblyName { get; }

    public abstract string EntryClassName { get; }

    public abstract string LogsPath { get; }

    public abstract string LogFileName { get; }
}
