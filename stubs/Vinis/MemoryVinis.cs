// Stand-in for the vendor's native `vinis` library (public-key pins from the PDP server) behind the
// uniffi VinisMethods, used when the native library can't be loaded: the calls of 100's pin provider.
// The memory cache keeps each domain's pin until it expires; a lookup asks the PDP client only for the
// domains the cache lacks (all of them on a forced update), with one GET of "/v1/pins?domains=<a,b>"
// whose JSON body is {"expires_at": <unix seconds>, "pins": [{"domains": [...], "fingerprints":
// [<Base64 SHA-256 of the SubjectPublicKeyInfo>]}]}. The server's signature isn't checked (the
// maker's key isn't here); pins only ever accept a chain that has no policy errors.
// Compiled into BrareVan.LorbeRel.Infrastructure.Pdp (100) as a linked file; VinisMethods picks it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace uniffi.vinis;

internal static class MemoryVinis
{
    public static PdpCache NewMemoryCache() => new MemoryPdpCache();

    public static Pins FindPinsWithTime(PdpCache cache, PdpClient client, PinQuery query, ulong unixTs, bool forceUpdate)
    {
        var cached = ((MemoryPdpCache)cache).Pins;
        var found = query.domains
            .Where(domain => !forceUpdate && cached.TryGetValue(domain, out var pin) && pin.expiry > unixTs)
            .ToDictionary(domain => domain, domain => cached[domain] with { source = PinSource.MemoryCache });
        var missing = query.domains.Except(found.Keys).ToList();
        if (missing.Count > 0)
        {
            var body = client.ExecuteRequest(new PdpRequest("/v1/pins", "domains=" + Uri.EscapeDataString(string.Join(',', missing)), new Dictionary<string, string>()));
            foreach (var (domain, pin) in Parse(body).Where(entry => missing.Contains(entry.Domain)))
            {
                cached[domain] = pin;
                found[domain] = pin;
            }
        }

        return new Pins(found, []);
    }

    public static void FlushCache(PdpCache cache) => ((MemoryPdpCache)cache).Pins.Clear();

    private static List<(string Domain, Pin Pin)> Parse(byte[] body)
    {
        try
        {
            using var json = JsonDocument.Parse(body);
            var expiry = json.RootElement.GetProperty("expires_at").GetUInt64();
            return json.RootElement.GetProperty("pins").EnumerateArray().SelectMany(entry =>
            {
                var pin = new Pin(entry.GetProperty("fingerprints").EnumerateArray().Select(print => Convert.FromBase64String(print.GetString()!)).ToList(), expiry, PinSource.PdpServer);
                return entry.GetProperty("domains").EnumerateArray().Select(domain => (domain.GetString()!, pin));
            }).ToList();
        }
        catch (Exception e) when (e is JsonException or KeyNotFoundException or InvalidOperationException or FormatException)
        {
            throw new VinisFailure.ClientFailureBadResponse(e.Message);
        }
    }

    private sealed class MemoryPdpCache : PdpCache
    {
        public readonly ConcurrentDictionary<string, Pin> Pins = new();

        // No native object stands behind it, so there is nothing for the finalizer to free.
        public MemoryPdpCache() : base(IntPtr.Zero) => GC.SuppressFinalize(this);
    }
}
