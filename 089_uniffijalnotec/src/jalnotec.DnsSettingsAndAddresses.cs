/*
 * Defines small immutable records for DNS cache settings, DNS provider endpoints, ECH
 * configuration bytes, IP addresses, session details and PTR values, and pairs each with a
 * converter to and from a BigEndianStream. Each converter handles its record's fields in
 * declaration order by calling the converter for each field's type, so IpAddressList reuses
 * IpAddress handling through a sequence converter. Read, AllocationSize and Write in one converter
 * must visit the same fields in the same order, or bytes written by one side are misread by the
 * other.
 */
using System.Collections.Generic;

namespace uniffi.jalnotec
{
    /// <summary>
    /// Three unsigned 64-bit values, written in the order minTtlSecs, maxTtlSecs, capacity. Nothing
    /// here checks that the minimum is not above the maximum or that capacity is nonzero.
    /// </summary>
    internal record DnsCacheSettings(ulong minTtlSecs, ulong maxTtlSecs, ulong capacity);

    internal class FfiConverterTypeDnsCacheSettings : FfiConverterRustBuffer<DnsCacheSettings>
    {
        /// <summary>
        /// Shared instance used by callers and by converters that embed this record. The class
        /// declares no fields besides this one, so a single instance can serve every call.
        /// </summary>
        public static FfiConverterTypeDnsCacheSettings INSTANCE = new FfiConverterTypeDnsCacheSettings();

        /// <summary>
        /// C# evaluates arguments left to right, so the three reads consume the stream in
        /// constructor parameter order, which matches the order Write emits.
        /// </summary>
        public override DnsCacheSettings Read(BigEndianStream stream)
        {
            return new DnsCacheSettings(
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream),
                FfiConverterUInt64.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Adds up the byte counts of the three fields so the caller can size the buffer before
        /// Write fills it. The total must equal what Write actually emits.
        /// </summary>
        public override int AllocationSize(DnsCacheSettings value)
        {
            return FfiConverterUInt64.INSTANCE.AllocationSize(value.minTtlSecs)
                + FfiConverterUInt64.INSTANCE.AllocationSize(value.maxTtlSecs)
                + FfiConverterUInt64.INSTANCE.AllocationSize(value.capacity);
        }

        public override void Write(DnsCacheSettings value, BigEndianStream stream)
        {
            FfiConverterUInt64.INSTANCE.Write(value.minTtlSecs, stream);
            FfiConverterUInt64.INSTANCE.Write(value.maxTtlSecs, stream);
            FfiConverterUInt64.INSTANCE.Write(value.capacity, stream);
        }
    }

    /// <summary>
    /// name and dohUrl go through the plain string converter, while doh3Url goes through the
    /// optional-string converter, so the third field is laid out in the optional form.
    /// </summary>
    internal record DnsProviderConfig(string name, string dohUrl, string doh3Url);

    internal class FfiConverterTypeDnsProviderConfig : FfiConverterRustBuffer<DnsProviderConfig>
    {
        public static FfiConverterTypeDnsProviderConfig INSTANCE = new FfiConverterTypeDnsProviderConfig();

        /// <summary>
        /// Reads name, then dohUrl, then doh3Url. The first two fields share one encoding and
        /// nothing on the stream tells them apart, so swapping these calls would silently exchange
        /// their values.
        /// </summary>
        public override DnsProviderConfig Read(BigEndianStream stream)
        {
            return new DnsProviderConfig(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(DnsProviderConfig value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.name)
                + FfiConverterString.INSTANCE.AllocationSize(value.dohUrl)
                + FfiConverterOptionalString.INSTANCE.AllocationSize(value.doh3Url);
        }

        public override void Write(DnsProviderConfig value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.name, stream);
            FfiConverterString.INSTANCE.Write(value.dohUrl, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.doh3Url, stream);
        }
    }

    /// <summary>
    /// Holds the ECH configuration as raw bytes in a List&lt;byte&gt;, carried through the
    /// byte-sequence converter without being interpreted here.
    /// </summary>
    internal record EchConfig(List<byte> data);

    internal class FfiConverterTypeEchConfig : FfiConverterRustBuffer<EchConfig>
    {
        public static FfiConverterTypeEchConfig INSTANCE = new FfiConverterTypeEchConfig();

        public override EchConfig Read(BigEndianStream stream)
        {
            return new EchConfig(
                FfiConverterSequenceUInt8.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(EchConfig value)
        {
            return FfiConverterSequenceUInt8.INSTANCE.AllocationSize(value.data);
        }

        public override void Write(EchConfig value, BigEndianStream stream)
        {
            FfiConverterSequenceUInt8.INSTANCE.Write(value.data, stream);
        }
    }

    /// <summary>
    /// Carries the address as text. This converter does no parsing or format check, so any string
    /// is accepted.
    /// </summary>
    internal record IpAddress(string value);

    internal class FfiConverterTypeIpAddress : FfiConverterRustBuffer<IpAddress>
    {
        public static FfiConverterTypeIpAddress INSTANCE = new FfiConverterTypeIpAddress();

        public override IpAddress Read(BigEndianStream stream)
        {
            return new IpAddress(
                FfiConverterString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(IpAddress value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.value);
        }

        public override void Write(IpAddress value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.value, stream);
        }
    }

    /// <summary>
    /// The whole list is handed to the IpAddress sequence converter. An empty list is simply a
    /// sequence with no elements.
    /// </summary>
    internal record IpAddressList(List<IpAddress> addresses);

    internal class FfiConverterTypeIpAddressList : FfiConverterRustBuffer<IpAddressList>
    {
        public static FfiConverterTypeIpAddressList INSTANCE = new FfiConverterTypeIpAddressList();

        public override IpAddressList Read(BigEndianStream stream)
        {
            return new IpAddressList(
                FfiConverterSequenceTypeIpAddress.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(IpAddressList value)
        {
            return FfiConverterSequenceTypeIpAddress.INSTANCE.AllocationSize(value.addresses);
        }

        public override void Write(IpAddressList value, BigEndianStream stream)
        {
            FfiConverterSequenceTypeIpAddress.INSTANCE.Write(value.addresses, stream);
        }
    }

    /// <summary>
    /// cipherSuite is nullable and goes through the optional converter, so null is a valid value
    /// for it. The peer certificates travel as a list of byte arrays.
    /// </summary>
    internal record JalnoTecSessionInfo(
        string alpnProtocol,
        string tlsVersion,
        SupportedCiphers? cipherSuite,
        List<byte[]> peerCertificatesDer,
        EchStatus echStatus
    );

    internal class FfiConverterTypeJalnoTecSessionInfo : FfiConverterRustBuffer<JalnoTecSessionInfo>
    {
        public static FfiConverterTypeJalnoTecSessionInfo INSTANCE = new FfiConverterTypeJalnoTecSessionInfo();

        /// <summary>
        /// Reads the fields in the same five-field order that Write uses. The two leading strings
        /// share one encoding, so only their position tells alpnProtocol apart from tlsVersion.
        /// </summary>
        public override JalnoTecSessionInfo Read(BigEndianStream stream)
        {
            return new JalnoTecSessionInfo(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalTypeSupportedCiphers.INSTANCE.Read(stream),
                FfiConverterSequenceByteArray.INSTANCE.Read(stream),
                FfiConverterTypeEchStatus.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Sizes each field with the same converter that Write uses for it. If one field's
        /// converter changes, Read, AllocationSize and Write must all change together.
        /// </summary>
        public override int AllocationSize(JalnoTecSessionInfo value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.alpnProtocol)
                + FfiConverterString.INSTANCE.AllocationSize(value.tlsVersion)
                + FfiConverterOptionalTypeSupportedCiphers.INSTANCE.AllocationSize(value.cipherSuite)
                + FfiConverterSequenceByteArray.INSTANCE.AllocationSize(value.peerCertificatesDer)
                + FfiConverterTypeEchStatus.INSTANCE.AllocationSize(value.echStatus);
        }

        public override void Write(JalnoTecSessionInfo value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.alpnProtocol, stream);
            FfiConverterString.INSTANCE.Write(value.tlsVersion, stream);
            FfiConverterOptionalTypeSupportedCiphers.INSTANCE.Write(value.cipherSuite, stream);
            FfiConverterSequenceByteArray.INSTANCE.Write(value.peerCertificatesDer, stream);
            FfiConverterTypeEchStatus.INSTANCE.Write(value.echStatus, stream);
        }
    }

    /// <summary>
    /// Has the same single-string shape and encoding as IpAddress. The two records differ only by
    /// type, so one cannot be passed where the other is expected.
    /// </summary>
    internal record PtrRecord(string value);

    internal class FfiConverterTypePtrRecord : FfiConverterRustBuffer<PtrRecord>
    {
        public static FfiConverterTypePtrRecord INSTANCE = new FfiConverterTypePtrRecord();

        public override PtrRecord Read(BigEndianStream stream)
        {
            return new PtrRecord(
                FfiConverterString.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(PtrRecord value)
        {
            return FfiConverterString.INSTANCE.AllocationSize(value.value);
        }

        /// <summary>
        /// Writes only the string, and Read rebuilds the record from that one string.
        /// </summary>
        public override void Write(PtrRecord value, BigEndianStream stream)
        {
            FfiConverterString.INSTANCE.Write(value.value, stream);
        }
    }
}
