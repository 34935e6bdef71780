/*
 * Checks a file's signature, optionally against a given set of certificates.
 */
using BrareVan.AppHost.Common.FileSigning;

namespace BrareVan.AppHost.Core.Abstract.Signing;
internal interface ISignatureValidator
{
    bool IsValidSignature(string fileName);
    bool IsValidSignature(string fileName, CertificateInfo[] certificateInfos);
}
