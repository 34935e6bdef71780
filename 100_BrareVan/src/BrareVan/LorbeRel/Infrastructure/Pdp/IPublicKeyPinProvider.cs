namespace BrareVan.LorbeRel.Infrastructure.Pdp;

/// <summary>
/// The PDP implementation interface.
/// </summary>
public interface IPublicKeyPinProvider
{
    /// <summary>
    /// Requests a new set of pins for the specified domain.
    /// </summary>
    /// <param name="request">Requested <see cref="DomainPins" />.</param>
    /// <returns>An object containing the requested pins <see cref="DomainPins" />.</returns>
    DomainPins GetDomainPins(DomainPinRequest request);

    /// <summary>
    /// Flushes all PDP caches.
    /// </summary>
    void FlushCache();
}
