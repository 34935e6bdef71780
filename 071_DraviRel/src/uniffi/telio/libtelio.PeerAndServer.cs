/*
 * Defines the Peer, PeerBase and Server records, plus one converter per record that reads and
 * writes it field by field through a BigEndianStream. Each Read builds the record by calling a
 * per-field converter in constructor-parameter order. Each Write emits the same fields in that
 * same order, and each AllocationSize adds up the per-field sizes. Peer holds a PeerBase, so
 * Peer's converter hands its first field to the PeerBase converter's shared INSTANCE before
 * handling its seven booleans. Read, Write and AllocationSize must list the fields in identical
 * order, or one field's bytes will be decoded as another's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace uniffi.telio;

record Peer (
    PeerBase @base,
    Boolean isLocal,
    Boolean allowIncomingConnections,
    Boolean allowPeerTrafficRouting,
    Boolean allowPeerLocalNetworkAccess,
    Boolean allowPeerSendFiles,
    Boolean allowMulticast,
    Boolean peerAllowsMulticast
): IEquatable<Peer> {
}



internal class FfiConverterTypePeer: FfiConverterRustBuffer<Peer> {
    /// <summary>
    /// Single shared converter instance; other code such as this file's converters reaches it
    /// through this static field rather than constructing new ones.
    /// </summary>
    public static FfiConverterTypePeer INSTANCE = new FfiConverterTypePeer();

    public override Peer Read(BigEndianStream stream) {
        // C# evaluates constructor arguments left to right, so each Read below consumes the stream
        // in the order written: PeerBase first, then isLocal through peerAllowsMulticast.
        return new Peer(
            FfiConverterTypePeerBase.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(Peer value) {
        // Total encoded size is the PeerBase's own size plus the size of each of the seven
        // booleans, one term per field, matching exactly what Write emits.
        return 
            FfiConverterTypePeerBase.INSTANCE.AllocationSize(value.@base) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.isLocal) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.allowIncomingConnections) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.allowPeerTrafficRouting) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.allowPeerLocalNetworkAccess) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.allowPeerSendFiles) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.allowMulticast) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.peerAllowsMulticast);
    }

    /// <summary>
    /// The order of these writes has to match the argument order in Read, because the stream
    /// carries no field names or tags to tell fields apart.
    /// </summary>
    public override void Write(Peer value, BigEndianStream stream) {
        FfiConverterTypePeerBase.INSTANCE.Write(value.@base, stream);
        FfiConverterBoolean.INSTANCE.Write(value.isLocal, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowIncomingConnections, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowPeerTrafficRouting, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowPeerLocalNetworkAccess, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowPeerSendFiles, stream);
        FfiConverterBoolean.INSTANCE.Write(value.allowMulticast, stream);
        FfiConverterBoolean.INSTANCE.Write(value.peerAllowsMulticast, stream);
    }
}





/// <summary>
/// Record equality here compares ipAddresses with the list's own Equals, which is reference
/// equality for List, so two PeerBase values holding separate lists with the same addresses are not
/// equal.
/// </summary>
record PeerBase (
    String identifier,
    String publicKey,
    String hostname,
    List<String>? ipAddresses,
    String? nickname
): IEquatable<PeerBase> {
}



internal class FfiConverterTypePeerBase: FfiConverterRustBuffer<PeerBase> {
    public static FfiConverterTypePeerBase INSTANCE = new FfiConverterTypePeerBase();

    public override PeerBase Read(BigEndianStream stream) {
        // The three strings are read with the plain string converter, while the nullable address
        // list and nickname use the Optional converters, so the same converters must be used in
        // Write for the bytes to line up.
        return new PeerBase(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterOptionalSequenceTypeIpAddr.INSTANCE.Read(stream),
            FfiConverterOptionalTypeHiddenString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Sum of the five field sizes; the two optional fields are sized by the same Optional
    /// converters that write them, so null and non-null values are each sized by that converter's
    /// own rule.
    /// </summary>
    public override int AllocationSize(PeerBase value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.identifier) +
            FfiConverterString.INSTANCE.AllocationSize(value.publicKey) +
            FfiConverterString.INSTANCE.AllocationSize(value.hostname) +
            FfiConverterOptionalSequenceTypeIpAddr.INSTANCE.AllocationSize(value.ipAddresses) +
            FfiConverterOptionalTypeHiddenString.INSTANCE.AllocationSize(value.nickname);
    }

    /// <summary>
    /// Writes in the same five-field order that Read consumes.
    /// </summary>
    public override void Write(PeerBase value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.identifier, stream);
        FfiConverterString.INSTANCE.Write(value.publicKey, stream);
        FfiConverterString.INSTANCE.Write(value.hostname, stream);
        FfiConverterOptionalSequenceTypeIpAddr.INSTANCE.Write(value.ipAddresses, stream);
        FfiConverterOptionalTypeHiddenString.INSTANCE.Write(value.nickname, stream);
    }
}


/**
 * VPN server parameters
 */
record Server (
    /**
     * Two character country code
     */
    string regionCode,
    /**
     * Name assigned as relay server identifier
     */
    string name,
    /**
     * FDQN (for PFS verification)
     */
    string hostname,
    /**
     * IPv4 address (for DoH)
     */
    string ipv4,
    /**
     * Relay listen port
     */
    ushort relayPort,
    /**
     * STUN listen port
     */
    ushort stunPort,
    /**
     * STUN listen port for plaintext
     */
    ushort stunPlaintextPort,
    /**
     * Wireguard public key
     */
    string publicKey,
    /**
     * How much weight to give to this relay as opposed to others in the same region
     */
    uint weight,
    /**
     * Whether if PQ protection should be disabled for this node
     */
    bool usePlainText,
    /**
     * Connectivity state towards this server
     */
    RelayState connState
): IEquatable<Server> {
}



/// <summary>
/// Converter for Server, following the same read, size and write pattern over eleven fields.
/// </summary>
internal class FfiConverterTypeServer: FfiConverterRustBuffer<Server> {
    public static FfiConverterTypeServer INSTANCE = new FfiConverterTypeServer();

    public override Server Read(BigEndianStream stream) {
        // Reads four strings, three 16-bit port numbers, the public key string, a 32-bit weight, a
        // boolean and finally a RelayState, in constructor order; the UInt16 and UInt32 converters
        // match the record's ushort and uint field types.
        return new Server(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt16.INSTANCE.Read(stream),
            FfiConverterUInt16.INSTANCE.Read(stream),
            FfiConverterUInt16.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream),
            FfiConverterBoolean.INSTANCE.Read(stream),
            FfiConverterTypeRelayState.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Eleven terms, one per field, in the same order as Read and Write; the size of connState
    /// comes from the RelayState converter.
    /// </summary>
    public override int AllocationSize(Server value) {
        return 
            FfiConverterString.INSTANCE.AllocationSize(value.regionCode) +
            FfiConverterString.INSTANCE.AllocationSize(value.name) +
            FfiConverterString.INSTANCE.AllocationSize(value.hostname) +
            FfiConverterString.INSTANCE.AllocationSize(value.ipv4) +
            FfiConverterUInt16.INSTANCE.AllocationSize(value.relayPort) +
            FfiConverterUInt16.INSTANCE.AllocationSize(value.stunPort) +
            FfiConverterUInt16.INSTANCE.AllocationSize(value.stunPlaintextPort) +
            FfiConverterString.INSTANCE.AllocationSize(value.publicKey) +
            FfiConverterUInt32.INSTANCE.AllocationSize(value.weight) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.usePlainText) +
            FfiConverterTypeRelayState.INSTANCE.AllocationSize(value.connState);
    }

    /// <summary>
    /// Field order must stay identical to Read; for example, moving stunPort ahead of relayPort
    /// here would make Read swap the two ports, because both are UInt16 values of the same width.
    /// </summary>
    public override void Write(Server value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.regionCode, stream);
        FfiConverterString.INSTANCE.Write(value.name, stream);
        FfiConverterString.INSTANCE.Write(value.hostname, stream);
        FfiConverterString.INSTANCE.Write(value.ipv4, stream);
        FfiConverterUInt16.INSTANCE.Write(value.relayPort, stream);
        FfiConverterUInt16.INSTANCE.Write(value.stunPort, stream);
        FfiConverterUInt16.INSTANCE.Write(value.stunPlaintextPort, stream);
        FfiConverterString.INSTANCE.Write(value.publicKey, stream);
        FfiConverterUInt32.INSTANCE.Write(value.weight, stream);
        FfiConverterBoolean.INSTANCE.Write(value.usePlainText, stream);
        FfiConverterTypeRelayState.INSTANCE.Write(value.connState, stream);
    }
}
