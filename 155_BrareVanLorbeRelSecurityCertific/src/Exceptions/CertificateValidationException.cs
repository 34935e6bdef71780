/*
 * Carries a certificate validation failure with its inner exception and records the chain length
 * in Data under the key "Chain length".
 */
using System;

namespace BrareVan.LorbeRel.Security.Certificates.Core.Exceptions;

internal sealed class CertificateValidationException : Exception
{
    public CertificateValidationException(string message, Exception innerException, int chainCount) : base(message, innerException)
    {
        Data.Add("Chain length", chainCount);
    }
}
