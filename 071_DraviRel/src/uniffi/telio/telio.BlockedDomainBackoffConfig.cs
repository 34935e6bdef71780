using System;
using System.Collections.Generic;

namespace uniffi.telio;

/// <summary>
/// A domain the threat-protection-lite resolver blocked, when, and under which category.
/// </summary>
record BlockedDomain (
    string domainName,
    ulong timestamp,
    string category
) {}

class FfiConverterTypeBlockedDomain: FfiConverterRustBuffer<BlockedDomain> {
    public static FfiConverterTypeBlockedDomain INSTANCE = new FfiConverterTypeBlockedDomain();

    public override BlockedDomain Read(BigEndianStream stream) {
        return new BlockedDomain(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(BlockedDomain value) {
        return
            FfiConverterString.INSTANCE.AllocationSize(value.domainName) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.timestamp) +
            FfiConverterString.INSTANCE.AllocationSize(value.category);
    }

    public override void Write(BlockedDomain value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.domainName, stream);
        FfiConverterUInt64.INSTANCE.Write(value.timestamp, stream);
        FfiConverterString.INSTANCE.Write(value.category, stream);
    }
}

/// <summary>
/// The wait between reconnect attempts of the error notification service.
/// </summary>
record Backoff (
    ulong durationMs
) {}

class FfiConverterTypeBackoff: FfiConverterRustBuffer<Backoff> {
    public static FfiConverterTypeBackoff INSTANCE = new FfiConverterTypeBackoff();

    public override Backoff Read(BigEndianStream stream) {
        return new Backoff(FfiConverterUInt64.INSTANCE.Read(stream));
    }

    public override int AllocationSize(Backoff value) {
        return FfiConverterUInt64.INSTANCE.AllocationSize(value.durationMs);
    }

    public override void Write(Backoff value, BigEndianStream stream) {
        FfiConverterUInt64.INSTANCE.Write(value.durationMs, stream);
    }
}

/// <summary>
/// The meshnet map: this device, its peers, the relay servers and the meshnet DNS servers.
/// </summary>
record Config (
    PeerBase @this,
    List<Peer>? peers,
    List<Server>? derpServers,
    List<string>? dnsServers
) {}

class FfiConverterTypeConfig: FfiConverterRustBuffer<Config> {
    public static FfiConverterTypeConfig INSTANCE = new FfiConverterTypeConfig();

    public override Config Read(BigEndianStream stream) {
        return new Config(
            FfiConverterTypePeerBase.INSTANCE.Read(stream),
            FfiConverterOptionalSequenceTypePeer.INSTANCE.Read(stream),
            FfiConverterOptionalSequenceTypeServer.INSTANCE.Read(stream),
            FfiConverterOptionalSequenceTypeIpAddr.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(Config value) {
        return
            FfiConverterTypePeerBase.INSTANCE.AllocationSize(value.@this) +
            FfiConverterOptionalSequenceTypePeer.INSTANCE.AllocationSize(value.peers) +
            FfiConverterOptionalSequenceTypeServer.INSTANCE.AllocationSize(value.derpServers) +
            FfiConverterOptionalSequenceTypeIpAddr.INSTANCE.AllocationSize(value.dnsServers);
    }

    public override void Write(Config value, BigEndianStream stream) {
        FfiConverterTypePeerBase.INSTANCE.Write(value.@this, stream);
        FfiConverterOptionalSequenceTypePeer.INSTANCE.Write(value.peers, stream);
        FfiConverterOptionalSequenceTypeServer.INSTANCE.Write(value.derpServers, stream);
        FfiConverterOptionalSequenceTypeIpAddr.INSTANCE.Write(value.dnsServers, stream);
    }
}
