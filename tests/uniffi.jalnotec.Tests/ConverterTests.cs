using uniffi.jalnotec;

namespace uniffi.jalnotec.Tests;

public class ConverterTests
{
    private static byte[] Write<T, F>(FfiConverter<T, F> converter, T value)
    {
        var memory = new MemoryStream();
        converter.Write(value, new BigEndianStream(memory));
        Assert.That(memory.Length, Is.LessThanOrEqualTo(converter.AllocationSize(value)));
        return memory.ToArray();
    }

    // Writes, reads back, and writes again: the bytes must match and nothing may be left over.
    private static T RoundTrip<T, F>(FfiConverter<T, F> converter, T value)
    {
        var bytes = Write(converter, value);
        var stream = new BigEndianStream(new MemoryStream(bytes));
        var back = converter.Read(stream);
        Assert.That(stream.HasRemaining(), Is.False);
        Assert.That(Write(converter, back), Is.EqualTo(bytes));
        return back;
    }

    [Test]
    public void ResolverRecordsEnumsAndErrorsRoundTripThroughTheConverters()
    {
        var provider = new DnsProviderConfig("Cloudflare", "https://1.1.1.1/dns-query", null!);
        var settings = RoundTrip(FfiConverterTypeSettings.INSTANCE, new Settings(new DnsCacheSettings(1, 3600, 128), [provider], true, TimeSpan.FromSeconds(2), TimeSpan.FromMilliseconds(4500)));
        var resolved = RoundTrip(FfiConverterTypeResolvedDnsRecord.INSTANCE, new ResolvedDnsRecord(
            new DnsRecord.Ips(new IpAddressList([new IpAddress("10.0.0.1"), new IpAddress("::1")])), new ResolutionInfo(provider, ResolutionSource.Cache)));
        var session = RoundTrip(FfiConverterTypeJalnoTecSessionInfo.INSTANCE, new JalnoTecSessionInfo("h2", "TLSv1.3", SupportedCiphers.TlsChacha20Poly1305Sha256, [[0x30, 0x82]], EchStatus.Accepted));
        var error = RoundTrip(FfiConverterTypeJalnoTecError.INSTANCE, new JalnoTecException.EchRetryRequired(new EchConfig([1, 2])));

        Assert.That(settings.dnsCache, Is.EqualTo(new DnsCacheSettings(1, 3600, 128)));
        Assert.That(settings.dnsHardTimeout, Is.EqualTo(TimeSpan.FromMilliseconds(4500)));
        Assert.That(((DnsRecord.Ips)resolved.record).addresses.addresses[1], Is.EqualTo(new IpAddress("::1")));
        Assert.That(resolved.info.source, Is.EqualTo(ResolutionSource.Cache));
        Assert.That((session.cipherSuite, session.echStatus), Is.EqualTo(((SupportedCiphers?)SupportedCiphers.TlsChacha20Poly1305Sha256, EchStatus.Accepted)));
        Assert.That(((JalnoTecException.EchRetryRequired)error).retryConfigs.data, Is.EqualTo(new byte[] { 1, 2 }));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
