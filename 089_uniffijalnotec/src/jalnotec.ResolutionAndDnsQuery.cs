/*
 * Defines the records exchanged across the foreign-function boundary and the converters that write
 * them to a big-endian byte stream and read them back. Each converter's Read, AllocationSize and
 * Write visit the fields in one fixed order, and hand each field to another converter's shared
 * INSTANCE. Nested records therefore flatten into one continuous run of bytes: a ResolvedDnsRecord
 * becomes its record followed by its info, which becomes provider and then source. DnsQuery is
 * encoded as a 4-byte integer tag naming one of three variants, followed by that variant's single
 * string.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace uniffi.jalnotec {
    /// <summary>
    /// Holds the caller's list reference as given, so later changes to that list are visible
    /// through this record.
    /// </summary>
    internal record PtrRecordList {
        public PtrRecordList(System.Collections.Generic.List<PtrRecord> records) {
            this.records = records;
        }

        public System.Collections.Generic.List<PtrRecord> records {get;init;}
    }

    /// <summary>
    /// Adds no bytes of its own around the list, so a PtrRecordList is encoded exactly like a bare
    /// sequence of PtrRecord.
    /// </summary>
    internal class FfiConverterTypePtrRecordList: FfiConverterRustBuffer<PtrRecordList> {
        public override PtrRecordList Read(BigEndianStream stream) {
            return new PtrRecordList(FfiConverterSequenceTypePtrRecord.INSTANCE.Read(stream));
        }

        public override int AllocationSize(PtrRecordList value) {
            return FfiConverterSequenceTypePtrRecord.INSTANCE.AllocationSize(value.records);
        }

        public override void Write(PtrRecordList value, BigEndianStream stream) {
            FfiConverterSequenceTypePtrRecord.INSTANCE.Write(value.records, stream);
        }
        public static FfiConverterTypePtrRecordList INSTANCE = new FfiConverterTypePtrRecordList();
    }
    internal record ResolutionInfo {
        public ResolutionInfo(DnsProviderConfig provider, ResolutionSource source) {
            this.provider = provider;
            this.source = source;
        }

        public DnsProviderConfig provider {get;init;}
        public ResolutionSource source {get;init;}
    }

    /// <summary>
    /// The two fields are written back to back with no tag or length between them, so Read must
    /// take provider first and source second, as Write emits them.
    /// </summary>
    internal class FfiConverterTypeResolutionInfo: FfiConverterRustBuffer<ResolutionInfo> {
        public override ResolutionInfo Read(BigEndianStream stream) {
            return new ResolutionInfo(
                FfiConverterTypeDnsProviderConfig.INSTANCE.Read(stream),
                FfiConverterTypeResolutionSource.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// The size is the plain sum of the field sizes, and it must equal the bytes Write produces
        /// so that a buffer sized from it is exact.
        /// </summary>
        public override int AllocationSize(ResolutionInfo value) {
            return (
                FfiConverterTypeDnsProviderConfig.INSTANCE.AllocationSize(value.provider) +
                FfiConverterTypeResolutionSource.INSTANCE.AllocationSize(value.source)
            );
        }

        public override void Write(ResolutionInfo value, BigEndianStream stream) {
            FfiConverterTypeDnsProviderConfig.INSTANCE.Write(value.provider, stream);
            FfiConverterTypeResolutionSource.INSTANCE.Write(value.source, stream);
        }
        public static FfiConverterTypeResolutionInfo INSTANCE = new FfiConverterTypeResolutionInfo();
    }
    internal record ResolvedDnsRecord {
        public ResolvedDnsRecord(DnsRecord record, ResolutionInfo info) {
            this.record = record;
            this.info = info;
        }

        public DnsRecord record {get;init;}
        public ResolutionInfo info {get;init;}
    }

    /// <summary>
    /// The layout is the record's bytes followed by the ResolutionInfo bytes, which in turn are
    /// provider then source.
    /// </summary>
    internal class FfiConverterTypeResolvedDnsRecord: FfiConverterRustBuffer<ResolvedDnsRecord> {
        public override ResolvedDnsRecord Read(BigEndianStream stream) {
            return new ResolvedDnsRecord(
                FfiConverterTypeDnsRecord.INSTANCE.Read(stream),
                FfiConverterTypeResolutionInfo.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(ResolvedDnsRecord value) {
            return (
                FfiConverterTypeDnsRecord.INSTANCE.AllocationSize(value.record) +
                FfiConverterTypeResolutionInfo.INSTANCE.AllocationSize(value.info)
            );
        }

        public override void Write(ResolvedDnsRecord value, BigEndianStream stream) {
            FfiConverterTypeDnsRecord.INSTANCE.Write(value.record, stream);
            FfiConverterTypeResolutionInfo.INSTANCE.Write(value.info, stream);
        }
        public static FfiConverterTypeResolvedDnsRecord INSTANCE = new FfiConverterTypeResolvedDnsRecord();
    }
    internal record Settings {
        /// <summary>
        /// dnsCache may be null, while the other four values are always present in the encoding.
        /// </summary>
        public Settings(DnsCacheSettings? dnsCache, System.Collections.Generic.List<DnsProviderConfig> dnsProviders, bool enableDnsProviderPromotion, System.TimeSpan dnsSoftTimeout, System.TimeSpan dnsHardTimeout) {
            this.dnsCache = dnsCache;
            this.dnsProviders = dnsProviders;
            this.enableDnsProviderPromotion = enableDnsProviderPromotion;
            this.dnsSoftTimeout = dnsSoftTimeout;
            this.dnsHardTimeout = dnsHardTimeout;
        }

        public DnsCacheSettings? dnsCache {get;init;}
        public System.Collections.Generic.List<DnsProviderConfig> dnsProviders {get;init;}
        public bool enableDnsProviderPromotion {get;init;}
        public System.TimeSpan dnsSoftTimeout {get;init;}
        public System.TimeSpan dnsHardTimeout {get;init;}
    }

    internal class FfiConverterTypeSettings: FfiConverterRustBuffer<Settings> {
        /// <summary>
        /// Arguments are evaluated left to right, which gives the wire order: optional cache
        /// settings, provider list, promotion flag, soft timeout, hard timeout. Both timeouts use
        /// the same converter, so swapping their order would not raise an error; it would silently
        /// exchange the soft and hard values.
        /// </summary>
        public override Settings Read(BigEndianStream stream) {
            return new Settings(
                FfiConverterOptionalTypeDnsCacheSettings.INSTANCE.Read(stream),
                FfiConverterSequenceTypeDnsProviderConfig.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterDuration.INSTANCE.Read(stream),
                FfiConverterDuration.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Each term is the size of one field as its own converter reports it, so the total can
        /// change with whether dnsCache is set and with how many providers the list holds.
        /// </summary>
        public override int AllocationSize(Settings value) {
            return (
                FfiConverterOptionalTypeDnsCacheSettings.INSTANCE.AllocationSize(value.dnsCache) +
                FfiConverterSequenceTypeDnsProviderConfig.INSTANCE.AllocationSize(value.dnsProviders) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.enableDnsProviderPromotion) +
                FfiConverterDuration.INSTANCE.AllocationSize(value.dnsSoftTimeout) +
                FfiConverterDuration.INSTANCE.AllocationSize(value.dnsHardTimeout)
            );
        }

        public override void Write(Settings value, BigEndianStream stream) {
            FfiConverterOptionalTypeDnsCacheSettings.INSTANCE.Write(value.dnsCache, stream);
            FfiConverterSequenceTypeDnsProviderConfig.INSTANCE.Write(value.dnsProviders, stream);
            FfiConverterBoolean.INSTANCE.Write(value.enableDnsProviderPromotion, stream);
            FfiConverterDuration.INSTANCE.Write(value.dnsSoftTimeout, stream);
            FfiConverterDuration.INSTANCE.Write(value.dnsHardTimeout, stream);
        }
        public static FfiConverterTypeSettings INSTANCE = new FfiConverterTypeSettings();
    }
    /// <summary>
    /// Callers tell the three kinds of query apart by matching on the nested record type; each kind
    /// carries exactly one string.
    /// </summary>
    internal record DnsQuery {
        public record Ips(string hostname): DnsQuery {
            public string hostname {get;init;} = hostname;
        }
        public record EchConfigs(string hostname): DnsQuery {
            public string hostname {get;init;} = hostname;
        }
        public record Ptr(string ipAddress): DnsQuery {
            public string ipAddress {get;init;} = ipAddress;
        }
    }

    internal class FfiConverterTypeDnsQuery : FfiConverterRustBuffer<DnsQuery> {
        public static FfiConverterRustBuffer<DnsQuery> INSTANCE = new FfiConverterTypeDnsQuery();

        /// <summary>
        /// The integer tag is read first and selects which variant to build, and only then is the
        /// string payload read.
        /// </summary>
        public override DnsQuery Read(BigEndianStream stream) {
            var value = stream.ReadInt();
            switch (value) {
                case 1: return new DnsQuery.Ips(
                    FfiConverterString.INSTANCE.Read(stream)
                );
                case 2: return new DnsQuery.EchConfigs(
                    FfiConverterString.INSTANCE.Read(stream)
                );
                case 3: return new DnsQuery.Ptr(
                    FfiConverterString.INSTANCE.Read(stream)
                );
                // Any tag other than 1, 2 or 3, for example 0 or 4, ends the read here. By that
                // point only the 4 tag bytes have been consumed.
                default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDnsQuery.Read()", value));
            }
        }

        public override int AllocationSize(DnsQuery value) {
            // Every variant costs 4 bytes for the tag plus the size of its string. For an Ips
            // query, for instance, the result is 4 plus whatever FfiConverterString reports for
            // the hostname.
            switch (value) {
                case DnsQuery.Ips variant_value:
                    return 4
                        + FfiConverterString.INSTANCE.AllocationSize(variant_value.hostname);
                case DnsQuery.EchConfigs variant_value:
                    return 4
                        + FfiConverterString.INSTANCE.AllocationSize(variant_value.hostname);
                case DnsQuery.Ptr variant_value:
                    return 4
                        + FfiConverterString.INSTANCE.AllocationSize(variant_value.ipAddress);
                // A null value matches none of the type patterns and so lands here, as does a
                // plain DnsQuery that is none of the three variants.
                default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDnsQuery.AllocationSize()", value));
            }
        }

        public override void Write(DnsQuery value, BigEndianStream stream) {
            // The tag numbers written here must stay equal to the cases in Read: 1 for Ips, 2 for
            // EchConfigs and 3 for Ptr.
            switch (value) {
                case DnsQuery.Ips variant_value:
                    // The tag is written before the hostname so that Read knows which variant to
                    // build before it reads the string.
                    stream.WriteInt(1);
                    FfiConverterString.INSTANCE.Write(variant_value.hostname, stream);
                    break;
                case DnsQuery.EchConfigs variant_value:
                    stream.WriteInt(2);
                    FfiConverterString.INSTANCE.Write(variant_value.hostname, stream);
                    break;
                case DnsQuery.Ptr variant_value:
                    // The Ptr variant carries an IP address string rather than a hostname, but it
                    // is encoded the same way as the other variants.
                    stream.WriteInt(3);
                    FfiConverterString.INSTANCE.Write(variant_value.ipAddress, stream);
                    break;
                // As in AllocationSize, null or an unrecognised subtype throws here before any
                // bytes are written to the stream.
                default: throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeDnsQuery.Write()", value));
            }
        }
    }
}
