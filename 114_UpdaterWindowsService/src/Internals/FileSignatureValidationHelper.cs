/*
 * Verifies an installer file's signature, then accepts the file when its certificate matches any
 * of three fixed certificate descriptions. Each step logs at Info level. A failed signature check
 * returns false before any certificate is tried.
 */
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using BrareVan.Validation.FileSigning.Enums;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using System.Linq;

namespace UpdaterWindowsService.Internals;

internal static class FileSignatureValidationHelper
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    public static bool VerifyFileSignature(string fileName)
    {
        // Check for valid signature and certificate

        _logger.Info("Verifying signature of {fileName}", fileName);
        var verificationResult = new FileSigningValidatorAdapter().VerifyFileSignature(fileName);

        _logger.Info("File signature check result: {verificationResult}", verificationResult);

        if (verificationResult != FileSignatureVerificationResult.Success)
            return false;

        var signatureValid = IsAnySignatureValid(fileName);
        _logger.Info("File's certificate is {signatureValid}.", signatureValid ? "valid" : "invalid");

        return signatureValid;
    }

    private static bool IsAnySignatureValid(string fileName)
    {
        // Any stops at the first match, so later entries are only checked when the earlier ones
        // fail, and each check uses a new adapter. Adding an entry widens the set of accepted
        // signers.
        return new[]
        {
            new CertificateInfo(
                "a4f97db7178d499cae99ae49eb24bdb3bf21977f", "EVVENIA S.A.", "2.5.4.15"),
            new CertificateInfo(
                "47b77b8d91fe90dec43731694f8d2e561dbeed08", "lorberel s.a.", "2.5.4.15"),
            new CertificateInfo(
                "6c8460c71705a019f5f78af957a57e55d564fb3a", "lorberel s.a.", "2.5.4.15"),
        }.Any(cert => new FileSigningValidatorAdapter().IsValid(fileName, cert));
    }
}
