/*
 * Checks an installer file in two stages against one certificate held per instance. First the
 * file's signature must verify, then its signing certificate must match the stored thumbprint,
 * name and issuer OID. Create supplies a fixed certificate, and the constructor accepts any other
 * one. A failure at either stage logs a warning and returns false.
 */
using BrareVan.Validation.Certificates;
using BrareVan.Validation.FileSigning;
using BrareVan.Validation.FileSigning.Enums;
using Melranex.Logging;
using Melranex.Logging.Abstractions;
using UpdaterWindowsService.Interfaces.Internals;

namespace UpdaterWindowsService.Internals;

internal class FileCertificateVerificator : ICertificateVerificator
{
    private static readonly ILog _logger = LogProvider.GetCurrentClassLogger();
    private readonly CertificateInfo _cert;
    public FileCertificateVerificator(CertificateInfo cert)
    {
        _cert = cert;
    }

    public static FileCertificateVerificator Create()
    {
        return new FileCertificateVerificator(
            new CertificateInfo("6c8460c71705a019f5f78af957a57e55d564fb3a", "lorberel s.a.", "2.5.4.15"));
    }

    public bool VerifyFileSignature(string fileName)
    {
        _logger.Debug("Checking file's signing and certificate...");

        var verificationResult = new FileSigningValidatorAdapter().VerifyFileSignature(fileName);

        _logger.Debug("File signature check result: {verificationResult}", verificationResult);

        // Any result other than Success stops here, so the certificate match is only attempted on
        // files whose signature already verified.
        if (verificationResult != FileSignatureVerificationResult.Success)
        {
            _logger.Warn("File's signature is invalid!");
            return false;
        }

        // A new CertificateInfo is built from the stored fields rather than passing _cert itself,
        // and a fresh adapter is used for this second call.
        var isCertificateValid = new FileSigningValidatorAdapter().IsValid(fileName, new CertificateInfo(_cert.CertificateThumbprint, _cert.CertificateName, _cert.IssuerOid));

        if (!isCertificateValid)
        {
            _logger.Warn("File's certificate is invalid!");
            return isCertificateValid;
        }

        _logger.Debug("File's certificate is valid");
        return isCertificateValid;
    }
}
