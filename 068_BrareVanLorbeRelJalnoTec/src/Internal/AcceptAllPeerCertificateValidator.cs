/*
 * Certificate validator whose IsValid returns true for any validation data, so every peer
 * certificate passes.
 */
using BrareVan.LorbeRel.JalnoTec.Certificates;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

internal sealed class AcceptAllPeerCertificateValidator : IPeerCertificateValidator
{
    public bool IsValid(PeerCertificateValidationData validationData) => true;
}
