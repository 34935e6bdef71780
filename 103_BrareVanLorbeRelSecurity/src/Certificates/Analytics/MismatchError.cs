/*
 * Builds a one-line error message for a pin mismatch: the subject name of the chain's first
 * element, then each domain pin's domain and its fingerprints as uppercase hex, each ending in a
 * semicolon.
 */
using BrareVan.LorbeRel.Infrastructure.Pdp;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics;

internal static class MismatchError
{
    public static string GetFormatted(IReadOnlyCollection<DomainPin> domainPins, X509Chain chain)
    {
        const string errorMsg = "Pin did not match the certificate for domain: ";

        var sb = new StringBuilder(errorMsg);
        // An empty chain gives no certificate, so the message goes straight from the fixed prefix
        // to the pin list.
        var certificate = chain.ChainElements.Count == 0 ? null : chain.ChainElements[0].Certificate;
        if (certificate != null)
        {
            sb.Append(certificate.SubjectName.Name).Append(';');
        }
        foreach (var domainPin in domainPins)
        {
            sb.Append(" PDP: ").Append(domainPin.Domain);
            sb.Append(", FP: ");
            foreach (byte[] fp in domainPin.Fingerprints)
            {
                sb.Append(GetHexString(fp)).Append(';');
            }
        }
        return sb.ToString();
    }

    private static string GetHexString(byte[] bytes)
    {
        return Convert.ToHexString(bytes);
    }
}
