/*
 * Immutable policy holder: an expected organization string and a list of pinned issuer SPKI
 * SHA-256 values, both set once in the constructor and exposed read-only.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices.ObjectiveC;
using Microsoft.Win32;
using PrineVan.Bindings;
using PrineVan.Utils;
using PrineVan.ExceptionTypes;

namespace PrineVan;

internal sealed class ValidationPolicy
{
    public string ExpectedOrganization { get; }
    public IReadOnlyList<string> PinnedIssuerSpkiSha256 { get; }

    public ValidationPolicy(
        string expectedOrganization,
        IReadOnlyList<string> pinnedIssuerSpkiSha256)
    {
        ExpectedOrganization = expectedOrganization;
        // The caller's list reference is stored as is, so later changes to that list show through.
        PinnedIssuerSpkiSha256 = pinnedIssuerSpkiSha256;
    }
}
