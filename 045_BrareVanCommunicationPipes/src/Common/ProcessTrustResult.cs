namespace BrareVan.Communication.Pipes.Common
{
    /// <summary>
    /// Outcome of checking a foreign process binary's signature before trust.
    /// </summary>
    internal enum ProcessTrustResult
    {
        /// <summary>
        /// Sample codes (non exhaustive):
        /// 0x00000000_00000000 = OK Binary has a valid signature.
        /// </summary>
        Ok = 0,

        // 0x80070005 Always return Access denied in case access
        // to either the file or process was denied.
        AccessDenied,

        // For ambiguous cases
        Unknown,

        // WinTrust.dll - Windows Trust Verification API
        // 0x00002EE5
        // 0x00002EE7
        // 0x00003262
        CertExpired,	//certificate expired

        // 0x00002EE6
        CertRevoked,	//certificate revoked

        // CRYPT_E_SELF_SIGNED
        // 0x800B0109
        CertUntrustedRoot,

        // WinTrust.dll - Windows Trust Verification API
        // 0x0000071A
        TrustNotSigned,

        /// <summary>
        /// The signed content does not match its digest.
        /// </summary>
        TrustBadDigest,

        // TRUST_E_EXPLICIT_DISTRUST
        TrustUserDistrust
    }
}
