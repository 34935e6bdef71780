/*
 * Retrieves public key pins by building a PdpUrlConnectionClient aimed at the pdp. subdomain of
 * DomainToUse, with agent data from the options. The native library then finds pins for all
 * DomainsToCheck using the configured cache and the current Unix time. Its Pins result becomes a
 * DomainPins record, and any exception along the way becomes an error DomainPins through
 * ErrorMapper instead of propagating. FlushCache clears the same cache when one is configured.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BrareVan.LorbeRel.Infrastructure.Pdp.Configuration;
using BrareVan.LorbeRel.Infrastructure.Pdp.Mapper;
using uniffi.vinis;
using Environment = System.Environment;

namespace BrareVan.LorbeRel.Infrastructure.Pdp;

internal class PublicKeyPinProvider : IPublicKeyPinProvider
{
    /// <summary>
    /// Sent as the platform field of the melranex-agent header.
    /// </summary>
    private const string Platform = "windows";
    private readonly PdpOptions _options;
    private readonly IDnsResolver? _dnsResolver;

    public PublicKeyPinProvider(PdpOptions options, IDnsResolver? dnsResolver)
    {
        _options = options;
        _dnsResolver = dnsResolver;
    }

    /// <summary>
    /// Retrieves public key pins for the specified domain.
    /// </summary>
    /// <param name="request">The domain pin request.</param>
    /// <returns>A <see cref="DomainPins"/> instance containing the result of the operation.</returns>
    public DomainPins GetDomainPins(DomainPinRequest request)
    {
        try
        {
            var pdpClient = new PdpUrlConnectionClient("https://pdp." + request.DomainToUse,
                new MelranexAgent(
                    platform: Platform,
                    additionalInfo: string.Empty,
                    app: _options.AppName ?? string.Empty,
                    appVersion: _options.Version ?? string.Empty,
                    deviceInfo: _options.DeviceInfo ?? string.Empty,
                    osVersion: Environment.OSVersion.ToString(),
                    userAgent: string.Empty),
                checked((uint)_options.Timeout.TotalMilliseconds),
                _dnsResolver);

            // The timestamp is whole seconds of the UTC clock.
            var pins = VinisMethods.FindPinsWithTime(
                cache: _options.Cache,
                client: pdpClient,
                query: new PinQuery(request.DomainsToCheck.ToList(), false),
                unixTs: (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                forceUpdate: false);

            return BuildDomainPins(pins);
        }
        catch (Exception e)
        {
            // Every exception type, including the overflow above, ends here and becomes an error
            // result.
            return ErrorMapper.MapFromException(e);
        }
    }

    /// <summary>
    /// Flushes the secondary pins cache.
    /// </summary>
    public void FlushCache()
    {
        // With no cache configured, the library call is skipped.
        if (_options.Cache is not null)
        {
            VinisMethods.FlushCache(_options.Cache);
        }
    }

    private static DomainPins BuildDomainPins(Pins pins)
    {
        // Each dictionary entry becomes one DomainPin, with expiry read as Unix seconds; Error
        // stays null, so Result is Success when any pins exist and NoPinsFound otherwise.
        return new DomainPins
        {
            Domains = new ReadOnlyCollection<DomainPin>([.. pins.domains.Select(pair => new DomainPin
            {
                Domain = pair.Key,
                Fingerprints = new ReadOnlyCollection<byte[]>(pair.Value.pubKeyFingerprints),
                Expiration = DateTimeOffset.FromUnixTimeSeconds((long)pair.Value.expiry),
                Source = PinSourceMapper.Map(pair.Value.source)
            })]),
            Warnings = WarningMapper.Map(pins.warnings)
        };
    }
}
