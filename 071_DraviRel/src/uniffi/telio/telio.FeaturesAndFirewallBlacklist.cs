/*
 * Converts two configuration records to and from the binary form that the native library exchanges
 * through a BigEndianStream. Each record has a converter subclass of FfiConverterRustBuffer with
 * three methods. Read rebuilds the record field by field. AllocationSize adds up the byte size of
 * each field. Write emits the fields in the same order. Every field goes to a shared per-type
 * converter INSTANCE, so the wire layout is simply the sequence of those field encodings, and any
 * change must be made identically in all three methods.
 */
using System.Runtime.CompilerServices;


namespace uniffi.telio {
    /// <summary>
    /// Positional record holding the full feature set. It compares by value, so two Features with
    /// equal fields are equal, though nested records or objects compare by their own rules.
    /// </summary>
    internal record Features(
        FeatureWireguard wireguard,
        FeatureNurse nurse,
        FeatureLana lana,
        FeaturePaths paths,
        FeatureDirect direct,
        bool? isTestEnv,
        bool hideUserData,
        bool hideThreadId,
        FeatureDerp derp,
        bool validateKeys,
        bool ipv6,
        bool nicknames,
        FeatureFirewall firewall,
        ulong? flushEventsOnStopTimeoutSeconds,
        FeatureLinkDetection linkDetection,
        FeatureDns dns,
        FeaturePostQuantumVpn postQuantumVpn,
        bool multicast,
        FeatureErrorNotificationService errorNotificationService
    ) {
    }

    /// <summary>
    /// Holds no state of its own, which lets the single static INSTANCE be shared by every caller
    /// that needs to encode or decode Features.
    /// </summary>
    internal class FfiConverterTypeFeatures: FfiConverterRustBuffer<Features> {
        public static FfiConverterTypeFeatures INSTANCE = new FfiConverterTypeFeatures();

        /// <summary>
        /// C# evaluates constructor arguments left to right, so each field is read from the stream
        /// in turn. The sequence must match Write exactly. If hideUserData and hideThreadId were
        /// swapped in only one method, both are booleans, so decoding would still succeed but the
        /// two values would silently trade places.
        /// </summary>
        override public Features Read(BigEndianStream stream) {
            return new Features(
                FfiConverterTypeFeatureWireguard.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureNurse.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureLana.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeaturePaths.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureDirect.INSTANCE.Read(stream),
                FfiConverterOptionalBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureDerp.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureFirewall.INSTANCE.Read(stream),
                FfiConverterOptionalUInt64.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureLinkDetection.INSTANCE.Read(stream),
                FfiConverterTypeFeatureDns.INSTANCE.Read(stream),
                FfiConverterTypeFeaturePostQuantumVPN.INSTANCE.Read(stream),
                FfiConverterBoolean.INSTANCE.Read(stream),
                FfiConverterOptionalTypeFeatureErrorNotificationService.INSTANCE.Read(stream)
                );
        }

        /// <summary>
        /// Gives the byte count that Write produces for this value by adding each field's converter
        /// size. A field added to Read and Write but left out here would make the reported size too
        /// small.
        /// </summary>
        override public int AllocationSize(Features value) {
            return (
                FfiConverterTypeFeatureWireguard.INSTANCE.AllocationSize(value.wireguard) +
                FfiConverterOptionalTypeFeatureNurse.INSTANCE.AllocationSize(value.nurse) +
                FfiConverterOptionalTypeFeatureLana.INSTANCE.AllocationSize(value.lana) +
                FfiConverterOptionalTypeFeaturePaths.INSTANCE.AllocationSize(value.paths) +
                FfiConverterOptionalTypeFeatureDirect.INSTANCE.AllocationSize(value.direct) +
                FfiConverterOptionalBoolean.INSTANCE.AllocationSize(value.isTestEnv) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.hideUserData) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.hideThreadId) +
                FfiConverterOptionalTypeFeatureDerp.INSTANCE.AllocationSize(value.derp) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.validateKeys) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.ipv6) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.nicknames) +
                FfiConverterOptionalTypeFeatureFirewall.INSTANCE.AllocationSize(value.firewall) +
                FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.flushEventsOnStopTimeoutSeconds) +
                FfiConverterOptionalTypeFeatureLinkDetection.INSTANCE.AllocationSize(value.linkDetection) +
                FfiConverterTypeFeatureDns.INSTANCE.AllocationSize(value.dns) +
                FfiConverterTypeFeaturePostQuantumVPN.INSTANCE.AllocationSize(value.postQuantumVpn) +
                FfiConverterBoolean.INSTANCE.AllocationSize(value.multicast) +
                FfiConverterOptionalTypeFeatureErrorNotificationService.INSTANCE.AllocationSize(value.errorNotificationService)
            );
        }

        /// <summary>
        /// Mirrors Read field for field. Nothing separates the fields, so the reader finds each one
        /// only by its position in the stream.
        /// </summary>
        override public void Write(Features value, BigEndianStream stream) {
                FfiConverterTypeFeatureWireguard.INSTANCE.Write(value.wireguard, stream);
                FfiConverterOptionalTypeFeatureNurse.INSTANCE.Write(value.nurse, stream);
                FfiConverterOptionalTypeFeatureLana.INSTANCE.Write(value.lana, stream);
                FfiConverterOptionalTypeFeaturePaths.INSTANCE.Write(value.paths, stream);
                FfiConverterOptionalTypeFeatureDirect.INSTANCE.Write(value.direct, stream);
                // The nullable flag goes through the optional boolean converter rather than the
                // plain one, so null stays distinct from false after a round trip.
                FfiConverterOptionalBoolean.INSTANCE.Write(value.isTestEnv, stream);
                FfiConverterBoolean.INSTANCE.Write(value.hideUserData, stream);
                FfiConverterBoolean.INSTANCE.Write(value.hideThreadId, stream);
                FfiConverterOptionalTypeFeatureDerp.INSTANCE.Write(value.derp, stream);
                FfiConverterBoolean.INSTANCE.Write(value.validateKeys, stream);
                FfiConverterBoolean.INSTANCE.Write(value.ipv6, stream);
                FfiConverterBoolean.INSTANCE.Write(value.nicknames, stream);
                FfiConverterOptionalTypeFeatureFirewall.INSTANCE.Write(value.firewall, stream);
                // Also goes through an optional converter, so a missing timeout is kept apart from
                // an explicit zero.
                FfiConverterOptionalUInt64.INSTANCE.Write(value.flushEventsOnStopTimeoutSeconds, stream);
                FfiConverterOptionalTypeFeatureLinkDetection.INSTANCE.Write(value.linkDetection, stream);
                // dns and postQuantumVpn use non-optional converters, unlike most of the nested
                // feature records around them.
                FfiConverterTypeFeatureDns.INSTANCE.Write(value.dns, stream);
                FfiConverterTypeFeaturePostQuantumVPN.INSTANCE.Write(value.postQuantumVpn, stream);
                FfiConverterBoolean.INSTANCE.Write(value.multicast, stream);
                FfiConverterOptionalTypeFeatureErrorNotificationService.INSTANCE.Write(value.errorNotificationService, stream);
        }
    }

    /// <summary>
    /// Identifies one blacklist entry by protocol, address text and port. The port is a ushort, so
    /// only values 0 to 65535 can be stored.
    /// </summary>
    internal record FirewallBlacklistTuple(
        IpProtocol protocol,
        string ip,
        ushort port
    ) {
    }

    /// <summary>
    /// Follows the same three-method pattern as the Features converter, here with three fields.
    /// </summary>
    internal class FfiConverterTypeFirewallBlacklistTuple: FfiConverterRustBuffer<FirewallBlacklistTuple> {
        public static FfiConverterTypeFirewallBlacklistTuple INSTANCE = new FfiConverterTypeFirewallBlacklistTuple();

        /// <summary>
        /// Reads protocol, then address string, then port, which is the order Write uses.
        /// </summary>
        override public FirewallBlacklistTuple Read(BigEndianStream stream) {
            return new FirewallBlacklistTuple(
                FfiConverterTypeIpProtocol.INSTANCE.Read(stream),
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterUInt16.INSTANCE.Read(stream)
                );
        }

        /// <summary>
        /// Only the string's size depends on its content, so this total changes with the length of
        /// ip.
        /// </summary>
        override public int AllocationSize(FirewallBlacklistTuple value) {
            return (
                FfiConverterTypeIpProtocol.INSTANCE.AllocationSize(value.protocol) +
                FfiConverterString.INSTANCE.AllocationSize(value.ip) +
                FfiConverterUInt16.INSTANCE.AllocationSize(value.port)
            );
        }

        /// <summary>
        /// Writes in Read's order. Reordering here alone would make Read take string bytes as the
        /// protocol.
        /// </summary>
        override public void Write(FirewallBlacklistTuple value, BigEndianStream stream) {
                FfiConverterTypeIpProtocol.INSTANCE.Write(value.protocol, stream);
                FfiConverterString.INSTANCE.Write(value.ip, stream);
                FfiConverterUInt16.INSTANCE.Write(value.port, stream);
        }
    }
}
