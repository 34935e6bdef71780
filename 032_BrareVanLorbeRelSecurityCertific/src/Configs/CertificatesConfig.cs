/*
 * Describes two certificate entries, Legacy and Current, each holding an OID, thumbprint and name.
 * Every string starts empty and each entry starts as a new instance, so unset values read as empty
 * strings, not null.
 */
namespace BrareVan.LorbeRel.Security.Certificates.Contracts.Configs;

public class CertificateDefinition
{
    public string Oid { get; init; } = string.Empty;
    public string Thumbprint { get; init; } = string.Empty;
    public string Name { get; init; } = string.Empty;
}

public class CertificatesConfig
{
    /// <summary>
    /// Constant string naming the section these settings belong under.
    /// </summary>
    public const string SectionName = "Certificates";

    public CertificateDefinition Legacy { get; init; } = new();
    public CertificateDefinition Current { get; init; } = new();
}
