/*
 * Pairs a legacy error category with its message text; the private setters leave both fixed after
 * construction.
 */
using System;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Deprecated
{
    [Obsolete("7.12 and earlier.")]
    public class VpnErrorProxy
    {
        public VpnErrorProxy(VpnErrorTypeProxy errorType, string errorMessage)
        {
            ErrorType = errorType;
            ErrorMessage = errorMessage;
        }

        public VpnErrorTypeProxy ErrorType { get; private set; }

        public string ErrorMessage { get; private set; }
    }
}
