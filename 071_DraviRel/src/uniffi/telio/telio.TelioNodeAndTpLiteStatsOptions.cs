/*
 * Defines two records and, for each, a converter that encodes it to and decodes it from a
 * big-endian byte stream. Write emits the fields one after another by handing each to a converter
 * for its type. Read rebuilds the record by consuming the same sequence. AllocationSize adds up
 * each field's encoded size so a buffer can be sized before writing. All three methods must agree
 * on field order and converter choice, because the stream holds no field names and one mismatch
 * shifts every later field.
 */
namespace uniffi.telio;

/// <summary>
/// The IP address lists and the endpoint are held as strings, but the converter uses address-,
/// network- and socket-address-specific converters for them. Every nullable field is paired with an
/// Optional converter.
/// </summary>
internal record TelioNode(
    string identifier,
    string publicKey,
    string? nickname,
    NodeState state,
    LinkState? linkState,
    bool isExit,
    bool isVpn,
    System.Collections.Generic.List<string> ipAddresses,
    System.Collections.Generic.List<string> allowedIps,
    string? endpoint,
    string? hostname,
    bool allowIncomingConnections,
    bool allowPeerTrafficRouting,
    bool allowPeerLocalNetworkAccess,
    bool allowPeerSendFiles,
    PathType path,
    bool allowMulticast,
    bool peerAllowsMulticast,
    VpnConnectionError? vpnConnectionError
);

internal class FfiConverterTypeTelioNode : FfiConverterRustBuffer<TelioNode>
{
    /// <summary>
    /// One shared instance, reachable without constructing the converter.
    /// </summary>
    public static FfiConverterTypeTelioNode INSTANCE = new FfiConverterTypeTelioNode();

    public override TelioNode Read(BigEndianStream stream)
    {
        // C# evaluates arguments left to right, so each Read call consumes the next field in turn.
        // The argument order must match both the record's positional parameters and the order
        // Write uses. Swapping two same-typed Boolean reads would still decode without error but
        // silently exchange their values.
        return new TelioNode(FfiConverterString.INSTANCE.Read(stream), FfiConverterString.INSTANCE.Read(stream), FfiConverterOptionalString.INSTANCE.Read(stream), FfiConverterTypeNodeState.INSTANCE.Read(stream), FfiConverterOptionalTypeLinkState.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterSequenceTypeIpAddr.INSTANCE.Read(stream), FfiConverterSequenceTypeIpNet.INSTANCE.Read(stream), FfiConverterOptionalTypeSocketAddr.INSTANCE.Read(stream), FfiConverterOptionalString.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterTypePathType.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterOptionalTypeVpnConnectionError.INSTANCE.Read(stream));
    }

    public override int AllocationSize(TelioNode value)
    {
        // Sums the encoded sizes of all 19 fields, eight of them Boolean. Each term uses the same
        // converter that Write uses for that field, so the total matches the bytes Write produces.
        return FfiConverterString.INSTANCE.AllocationSize(value.identifier) + FfiConverterString.INSTANCE.AllocationSize(value.publicKey) + FfiConverterOptionalString.INSTANCE.AllocationSize(value.nickname) + FfiConverterTypeNodeState.INSTANCE.AllocationSize(value.state) + FfiConverterOptionalTypeLinkState.INSTANCE.AllocationSize(value.linkState) + FfiConverterBoolean.INSTANCE.AllocationSize(value.isExit) + FfiConverterBoolean.INSTANCE.AllocationSize(value.isVpn) + FfiConverterSequenceTypeIpAddr.INSTANCE.AllocationSize(value.ipAddresses) + FfiConverterSequenceTypeIpNet.INSTANCE.AllocationSize(value.allowedIps) + FfiConverterOptionalTypeSocketAddr.INSTANCE.AllocationSize(value.endpoint) + FfiConverterOptionalString.INSTANCE.AllocationSize(value.hostname) + FfiConverterBoolean.INSTANCE.AllocationSize(value.allowIncomingConnections) + FfiConverterBoolean.INSTANCE.AllocationSize(value.allowPeerTrafficRouting) + FfiConverterBoolean.INSTANCE.AllocationSize(value.allowPeerLocalNetworkAccess) + FfiConverterBoolean.INSTANCE.AllocationSize(value.allowPeerSendFiles) + FfiConverterTypePathType.INSTANCE.AllocationSize(value.path) + FfiConverterBoolean.INSTANCE.AllocationSize(value.allowMulticast) + FfiConverterBoolean.INSTANCE.AllocationSize(value.peerAllowsMulticast) + FfiConverterOptionalTypeVpnConnectionError.INSTANCE.AllocationSize(value.vpnConnectionError);
    }

    public override void Write(TelioNode value, BigEndianStream stream)
    {
        // Field order here is the wire format. Read expects identifier, publicKey, nickname and
        // the rest in exactly this order.
        FfiConverterString.INSTANCE.Write(value.identifier, stream);
        FfiConverterString.INSTANCE.Write(value.publicKey, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.nickname, stream);
        FfiConverterTypeNodeState.INSTANCE.Write(value.state, stream);
        FfiConverterOptionalTypeLinkState.INSTANCE.Write(value.linkState, stream);
        FfiConverterBoolean.INSTANCE.Write(value.isExit, stream);
        FfiConverterBoolean.INSTANCE.Write(value.isVpn, stream);
        // ipAddresses and allowedIps are both string lists but use different sequence converters.
        // Exchanging these two converters would change how the values are encoded.
        FfiConverterSequenceTypeIpAddr.INSTANCE.Write(value.ipAddresses, stream);
        FfiConverterSequenceTypeIpNet.INSTANCE.Write(value.allowedIps, stream);
        // endpoint is nullable, so it goes through the optional socket-address converter rather
        // than a plain string converter.
        FfiConverterOptionalTypeSocketAddr.INSTANCE.Write(value.endpoint, stream);
        FfiConverterOptionalString.INSTANCE.Write(value.hostname, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowIncomingConnections, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowPeerTrafficRouting, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowPeerLocalNetworkAccess, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowPeerSendFiles, stream);
        FfiConverterTypePathType.INSTANCE.Write(value.path, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowMulticast, stream);
        FfiConverterBoolean.INSTANCE.Write(value.peerAllowsMulticast, stream);
        FfiConverterOptionalTypeVpnConnectionError.INSTANCE.Write(value.vpnConnectionError, stream);
    }
}

/// <summary>
/// Every field except dnsServerIps is nullable. A null value is carried across through the matching
/// Optional converter instead of being replaced by a default.
/// </summary>
internal record TpLiteStatsOptions(
    System.Collections.Generic.List<string> dnsServerIps,
    ulong? blockedDomainsBufferSize,
    ulong? callbackIntervalS,
    ulong? cacheSize,
    ulong? maxOpenRequests,
    bool? forcePlaintextDns
);

internal class FfiConverterTypeTpLiteStatsOptions : FfiConverterRustBuffer<TpLiteStatsOptions>
{
    public static FfiConverterTypeTpLiteStatsOptions INSTANCE = new FfiConverterTypeTpLiteStatsOptions();

    public override TpLiteStatsOptions Read(BigEndianStream stream)
    {
        // Arguments are read left to right, matching Write. Four consecutive Optional UInt64 reads
        // follow the address list, so their relative order alone decides which value lands in
        // which field.
        return new TpLiteStatsOptions(FfiConverterSequenceTypeIpAddr.INSTANCE.Read(stream), FfiConverterOptionalUInt64.INSTANCE.Read(stream), FfiConverterOptionalUInt64.INSTANCE.Read(stream), FfiConverterOptionalUInt64.INSTANCE.Read(stream), FfiConverterOptionalUInt64.INSTANCE.Read(stream), FfiConverterOptionalBoolean.INSTANCE.Read(stream));
    }

    public override int AllocationSize(TpLiteStatsOptions value)
    {
        // Sums six field sizes using the same converters as Write, so the buffer fits exactly what
        // Write emits.
        return FfiConverterSequenceTypeIpAddr.INSTANCE.AllocationSize(value.dnsServerIps) + FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.blockedDomainsBufferSize) + FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.callbackIntervalS) + FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.cacheSize) + FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.maxOpenRequests) + FfiConverterOptionalBoolean.INSTANCE.AllocationSize(value.forcePlaintextDns);
    }

    public override void Write(TpLiteStatsOptions value, BigEndianStream stream)
    {
        // Same order as Read: address list, the four optional 64-bit values, then the optional
        // Boolean.
        FfiConverterSequenceTypeIpAddr.INSTANCE.Write(value.dnsServerIps, stream);
        FfiConverterOptionalUInt64.INSTANCE.Write(value.blockedDomainsBufferSize, stream);
        FfiConverterOptionalUInt64.INSTANCE.Write(value.callbackIntervalS, stream);
        FfiConverterOptionalUInt64.INSTANCE.Write(value.cacheSize, stream);
        FfiConverterOptionalUInt64.INSTANCE.Write(value.maxOpenRequests, stream);
        FfiConverterOptionalBoolean.INSTANCE.Write(value.forcePlaintextDns, stream);
    }
}
