/*
 * Declares the certificate check contract and exposes internal members to the test assembly.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BrareVan.LorbeRel.JalnoTec.Tests")]
namespace BrareVan.LorbeRel.JalnoTec.Certificates
{
    public interface IPeerCertificateValidator
    {
        public bool IsValid(PeerCertificateValidationData validationData);
    }
}
