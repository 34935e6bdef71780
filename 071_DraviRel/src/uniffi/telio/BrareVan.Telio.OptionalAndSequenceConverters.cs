/*
 * Encodes and decodes nullable values and lists to and from a BigEndianStream. Each converter
 * class handles one element type and hands every element to that type's own converter through its
 * static INSTANCE. Optional converters put a single tag byte before the value: 0 means null and
 * nothing follows, Write uses 1 for present, and Read treats any nonzero byte as present. Sequence
 * converters write a 4-byte count and then the elements back to back, so an optional list nests
 * both layers as tag, count, items. In every converter, AllocationSize counts the same bytes Write
 * emits, and Read consumes them in the order Write produced them.
 */
namespace uniffi.telio {
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;


/// <summary>
/// Optional wrapper around the FeatureQoS converter. It adds only the presence tag and leaves the
/// value's own layout to FfiConverterTypeFeatureQoS.
/// </summary>
internal class FfiConverterOptionalTypeFeatureQoS: FfiConverterRustBuffer<FeatureQoS?> {
    /// <summary>
    /// The tag byte is read first. A zero returns null and consumes nothing more, while any other
    /// byte hands the following bytes to the FeatureQoS converter.
    /// </summary>
    public override FeatureQoS? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureQoS.INSTANCE.Read(stream);
    }

    /// <summary>
    /// The result is one byte for null, otherwise the tag plus the inner size. For example, if the
    /// inner converter reports 12 bytes, this returns 13.
    /// </summary>
    public override int AllocationSize(FeatureQoS? value) {
        if (value == null) {
            return 1;
        } else {
            // The null check above guarantees this cast to the non-nullable type succeeds, which
            // the inner converter's signature requires.
            return 1 + FfiConverterTypeFeatureQoS.INSTANCE.AllocationSize((FeatureQoS)value);
        }
    }

    /// <summary>
    /// The tag is written before the payload so that Read can decide from the first byte whether a
    /// value follows.
    /// </summary>
    public override void Write(FeatureQoS? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureQoS.INSTANCE.Write((FeatureQoS)value, stream);
        }
    }

    /// <summary>
    /// Shared instance reached by other converters. The class declares no instance fields, so one
    /// object can serve every call.
    /// </summary>
    public static FfiConverterOptionalTypeFeatureQoS INSTANCE = new FfiConverterOptionalTypeFeatureQoS();
}

/// <summary>
/// Same tag-then-value layout as the other optional converters, here delegating to
/// FfiConverterTypeFeatureSkipUnresponsivePeers.
/// </summary>
internal class FfiConverterOptionalTypeFeatureSkipUnresponsivePeers: FfiConverterRustBuffer<FeatureSkipUnresponsivePeers?> {
    /// <summary>
    /// A zero tag ends the read at one byte. Any other tag means the rest belongs to the wrapped
    /// type's reader.
    /// </summary>
    public override FeatureSkipUnresponsivePeers? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureSkipUnresponsivePeers.INSTANCE.Read(stream);
    }

    /// <summary>
    /// This must stay in step with Write below: one byte for the absent case, and one byte plus the
    /// wrapped size otherwise.
    /// </summary>
    public override int AllocationSize(FeatureSkipUnresponsivePeers? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureSkipUnresponsivePeers.INSTANCE.AllocationSize((FeatureSkipUnresponsivePeers)value);
        }
    }

    /// <summary>
    /// Writing 1 rather than another nonzero value keeps the output canonical, though Read would
    /// accept any nonzero tag.
    /// </summary>
    public override void Write(FeatureSkipUnresponsivePeers? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureSkipUnresponsivePeers.INSTANCE.Write((FeatureSkipUnresponsivePeers)value, stream);
        }
    }

    public static FfiConverterOptionalTypeFeatureSkipUnresponsivePeers INSTANCE = new FfiConverterOptionalTypeFeatureSkipUnresponsivePeers();
}

/// <summary>
/// Optional wrapper for FeatureUpnp, using one presence byte followed by the FeatureUpnp encoding
/// when present.
/// </summary>
internal class FfiConverterOptionalTypeFeatureUpnp: FfiConverterRustBuffer<FeatureUpnp?> {
    public override FeatureUpnp? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeFeatureUpnp.INSTANCE.Read(stream);
    }

    /// <summary>
    /// For a present value whose inner size is n, the total is n + 1. For null it is exactly 1.
    /// </summary>
    public override int AllocationSize(FeatureUpnp? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeFeatureUpnp.INSTANCE.AllocationSize((FeatureUpnp)value);
        }
    }

    /// <summary>
    /// The null branch writes only the zero tag, so a null value occupies a single byte on the
    /// stream.
    /// </summary>
    public override void Write(FeatureUpnp? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeFeatureUpnp.INSTANCE.Write((FeatureUpnp)value, stream);
        }
    }

    public static FfiConverterOptionalTypeFeatureUpnp INSTANCE = new FfiConverterOptionalTypeFeatureUpnp();
}

/// <summary>
/// Optional wrapper for WgInterface. The presence byte comes first and the WgInterface bytes follow
/// only when the tag is nonzero.
/// </summary>
internal class FfiConverterOptionalTypeWgInterface: FfiConverterRustBuffer<WgInterface?> {
    /// <summary>
    /// Reads exactly one byte when the tag is zero; otherwise it reads as many bytes as
    /// FfiConverterTypeWgInterface consumes.
    /// </summary>
    public override WgInterface? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeWgInterface.INSTANCE.Read(stream);
    }

    public override int AllocationSize(WgInterface? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeWgInterface.INSTANCE.AllocationSize((WgInterface)value);
        }
    }

    /// <summary>
    /// The cast after the null check unwraps the value for the inner converter, which accepts only
    /// the non-nullable type.
    /// </summary>
    public override void Write(WgInterface? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeWgInterface.INSTANCE.Write((WgInterface)value, stream);
        }
    }

    public static FfiConverterOptionalTypeWgInterface INSTANCE = new FfiConverterOptionalTypeWgInterface();
}

/// <summary>
/// Optional wrapper for LinkState, following the same one-byte presence tag scheme.
/// </summary>
internal class FfiConverterOptionalTypeLinkState: FfiConverterRustBuffer<LinkState?> {
    public override LinkState? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeLinkState.INSTANCE.Read(stream);
    }

    /// <summary>
    /// The size is 1 when absent, or 1 plus whatever the LinkState converter reports, so a writer
    /// buffer sized from this fits Write's output.
    /// </summary>
    public override int AllocationSize(LinkState? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeLinkState.INSTANCE.AllocationSize((LinkState)value);
        }
    }

    /// <summary>
    /// The tag and payload are written in the same order Read consumes them.
    /// </summary>
    public override void Write(LinkState? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeLinkState.INSTANCE.Write((LinkState)value, stream);
        }
    }

    public static FfiConverterOptionalTypeLinkState INSTANCE = new FfiConverterOptionalTypeLinkState();
}

/// <summary>
/// Optional wrapper for PathType, delegating the payload to FfiConverterTypePathType.
/// </summary>
internal class FfiConverterOptionalTypePathType: FfiConverterRustBuffer<PathType?> {
    public override PathType? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypePathType.INSTANCE.Read(stream);
    }

    /// <summary>
    /// The inner size is added to the single tag byte. For null, the inner converter is never
    /// consulted.
    /// </summary>
    public override int AllocationSize(PathType? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypePathType.INSTANCE.AllocationSize((PathType)value);
        }
    }

    public override void Write(PathType? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypePathType.INSTANCE.Write((PathType)value, stream);
        }
    }

    public static FfiConverterOptionalTypePathType INSTANCE = new FfiConverterOptionalTypePathType();
}

/// <summary>
/// Optional wrapper for VpnConnectionError, using the presence tag followed by the wrapped
/// encoding.
/// </summary>
internal class FfiConverterOptionalTypeVpnConnectionError: FfiConverterRustBuffer<VpnConnectionError?> {
    /// <summary>
    /// Any nonzero tag byte is taken as present, so only an exact zero yields null.
    /// </summary>
    public override VpnConnectionError? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeVpnConnectionError.INSTANCE.Read(stream);
    }

    public override int AllocationSize(VpnConnectionError? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterTypeVpnConnectionError.INSTANCE.AllocationSize((VpnConnectionError)value);
        }
    }

    /// <summary>
    /// A null error writes one zero byte; a present one writes 1 followed by the error's own bytes.
    /// </summary>
    public override void Write(VpnConnectionError? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeVpnConnectionError.INSTANCE.Write((VpnConnectionError)value, stream);
        }
    }

    public static FfiConverterOptionalTypeVpnConnectionError INSTANCE = new FfiConverterOptionalTypeVpnConnectionError();
}

/// <summary>
/// Optional list of Peer. It layers a presence tag over FfiConverterSequenceTypePeer, which in turn
/// calls FfiConverterTypePeer per element, giving tag, count, then each peer.
/// </summary>
internal class FfiConverterOptionalSequenceTypePeer: FfiConverterRustBuffer<List<Peer>?> {
    public override List<Peer>? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        // The sequence converter reads its own count and elements, so this method only decides
        // between null and a list.
        return FfiConverterSequenceTypePeer.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Null costs 1 byte, while an empty list costs 5: the tag plus the 4-byte zero count. This
    /// keeps null and empty distinguishable on the stream.
    /// </summary>
    public override int AllocationSize(List<Peer>? value) {
        if (value == null) {
            return 1;
        } else {
            // No cast is needed here because List<Peer> is a reference type, so the nullable
            // annotation needs no unwrapping.
            return 1 + FfiConverterSequenceTypePeer.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// Writing tag 1 before an empty list keeps it apart from null, which the bare sequence
    /// converter would encode the same as an empty list.
    /// </summary>
    public override void Write(List<Peer>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterSequenceTypePeer.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalSequenceTypePeer INSTANCE = new FfiConverterOptionalSequenceTypePeer();
}

/// <summary>
/// Optional list of Server, built from the presence tag and FfiConverterSequenceTypeServer's
/// count-prefixed element run.
/// </summary>
internal class FfiConverterOptionalSequenceTypeServer: FfiConverterRustBuffer<List<Server>?> {
    public override List<Server>? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterSequenceTypeServer.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Example: a list of two servers whose converter reports 20 and 30 bytes totals 1 + 4 + 50 =
    /// 55 bytes.
    /// </summary>
    public override int AllocationSize(List<Server>? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterSequenceTypeServer.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// The tag is followed directly by the sequence's count, with no extra length field for the
    /// whole list.
    /// </summary>
    public override void Write(List<Server>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterSequenceTypeServer.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalSequenceTypeServer INSTANCE = new FfiConverterOptionalSequenceTypeServer();
}

/// <summary>
/// Optional List&lt;string&gt; that delegates to FfiConverterSequenceTypeIpAddr. It has the same C#
/// type as the IpNet variant below and differs only in the sequence converter it calls.
/// </summary>
internal class FfiConverterOptionalSequenceTypeIpAddr: FfiConverterRustBuffer<List<string>?> {
    /// <summary>
    /// Zero means null. Otherwise the list layout is entirely decided by
    /// FfiConverterSequenceTypeIpAddr.
    /// </summary>
    public override List<string>? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterSequenceTypeIpAddr.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Null gives 1; otherwise 1 is added to the sequence size, so an empty list still takes 5
    /// bytes.
    /// </summary>
    public override int AllocationSize(List<string>? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterSequenceTypeIpAddr.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(List<string>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterSequenceTypeIpAddr.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalSequenceTypeIpAddr INSTANCE = new FfiConverterOptionalSequenceTypeIpAddr();
}

/// <summary>
/// Optional List&lt;string&gt; whose payload goes through FfiConverterSequenceTypeIpNet instead of
/// the IpAddr sequence converter.
/// </summary>
internal class FfiConverterOptionalSequenceTypeIpNet: FfiConverterRustBuffer<List<string>?> {
    public override List<string>? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterSequenceTypeIpNet.INSTANCE.Read(stream);
    }

    /// <summary>
    /// The one tag byte is added on top of whatever the IpNet sequence converter counts for the
    /// list.
    /// </summary>
    public override int AllocationSize(List<string>? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterSequenceTypeIpNet.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// The tag precedes the sequence's count and items, and Read expects exactly this order.
    /// </summary>
    public override void Write(List<string>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterSequenceTypeIpNet.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalSequenceTypeIpNet INSTANCE = new FfiConverterOptionalSequenceTypeIpNet();
}

/// <summary>
/// Optional list of EndpointProvider. It wraps FfiConverterSequenceTypeEndpointProvider, so a
/// present value is a count followed by each provider's encoding.
/// </summary>
internal class FfiConverterOptionalTypeEndpointProviders: FfiConverterRustBuffer<List<EndpointProvider>?> {
    /// <summary>
    /// A zero tag returns null. Any other tag lets the sequence converter read the count and that
    /// many providers.
    /// </summary>
    public override List<EndpointProvider>? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterSequenceTypeEndpointProvider.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Null is 1 byte and an empty list is 5, so callers can tell "not set" from "set to nothing".
    /// </summary>
    public override int AllocationSize(List<EndpointProvider>? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterSequenceTypeEndpointProvider.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(List<EndpointProvider>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterSequenceTypeEndpointProvider.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalTypeEndpointProviders INSTANCE = new FfiConverterOptionalTypeEndpointProviders();
}

/// <summary>
/// Optional string stored through FfiConverterString. Its bytes are identical to the Ipv4Net and
/// SocketAddr converters below; only the class differs.
/// </summary>
internal class FfiConverterOptionalTypeHiddenString: FfiConverterRustBuffer<string?> {
    public override string? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterString.INSTANCE.Read(stream);
    }

    /// <summary>
    /// For null, 1 is returned without calling the string converter. Otherwise 1 is added to the
    /// string converter's size.
    /// </summary>
    public override int AllocationSize(string? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterString.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// A present string is written as tag 1 followed by FfiConverterString's encoding of it.
    /// </summary>
    public override void Write(string? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterString.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalTypeHiddenString INSTANCE = new FfiConverterOptionalTypeHiddenString();
}

/// <summary>
/// Optional string using the same tag and FfiConverterString payload as the other string-based
/// optional converters.
/// </summary>
internal class FfiConverterOptionalTypeIpv4Net: FfiConverterRustBuffer<string?> {
    public override string? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterString.INSTANCE.Read(stream);
    }

    /// <summary>
    /// A null value takes one byte. A present value takes one byte more than FfiConverterString
    /// reports.
    /// </summary>
    public override int AllocationSize(string? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterString.INSTANCE.AllocationSize(value);
        }
    }

    public override void Write(string? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterString.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalTypeIpv4Net INSTANCE = new FfiConverterOptionalTypeIpv4Net();
}

/// <summary>
/// Optional string with the same presence byte and FfiConverterString payload, so values written by
/// any of the three string-based optional converters read back identically through the others.
/// </summary>
internal class FfiConverterOptionalTypeSocketAddr: FfiConverterRustBuffer<string?> {
    public override string? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterString.INSTANCE.Read(stream);
    }

    public override int AllocationSize(string? value) {
        if (value == null) {
            return 1;
        } else {
            return 1 + FfiConverterString.INSTANCE.AllocationSize(value);
        }
    }

    /// <summary>
    /// Only a null reference takes the zero-tag path; an empty string is still written as present
    /// with tag 1.
    /// </summary>
    public override void Write(string? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterString.INSTANCE.Write(value, stream);
        }
    }

    public static FfiConverterOptionalTypeSocketAddr INSTANCE = new FfiConverterOptionalTypeSocketAddr();
}

/// <summary>
/// List of strings encoded as a 4-byte count followed by each string in FfiConverterString's
/// format, with no separators between items.
/// </summary>
internal class FfiConverterSequenceString: FfiConverterRustBuffer<List<string>> {
        public override List<string> Read(BigEndianStream stream) {
            // The count is read before anything else and used as the list's initial capacity. A
            // negative count makes the List constructor throw ArgumentOutOfRangeException before
            // any item is read.
            var length = stream.ReadInt();
            var result = new List<string>(length);
            // The element reader is bound to a delegate once, before the loop, and reused for
            // every element.
            Func<BigEndianStream, string> readItem = FfiConverterString.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// The 4 bytes for the count are charged even when the list is null, matching Write, which
        /// still emits a zero count.
        /// </summary>
        public override int AllocationSize(List<string> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<string, int> allocationSizeFn = FfiConverterString.INSTANCE.AllocationSize;
            // Enumerable.Sum over int is checked, so a total beyond int.MaxValue throws
            // OverflowException. For example, items of 9 and 7 bytes give 4 + 16 = 20.
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// A null list is written as count 0, so Read returns an empty list rather than null. Only
        /// an optional wrapper preserves null.
        /// </summary>
        public override void Write(List<string> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            // The count must come first, because Read allocates and loops from it before reading
            // any element.
            stream.WriteInt(value.Count);
            Action<string, BigEndianStream> writerFn = FfiConverterString.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceString INSTANCE = new FfiConverterSequenceString();
}

/// <summary>
/// Count-prefixed list of BlockedDomain, with each element encoded by
/// FfiConverterTypeBlockedDomain.
/// </summary>
internal class FfiConverterSequenceTypeBlockedDomain: FfiConverterRustBuffer<List<BlockedDomain>> {
        /// <summary>
        /// Reads exactly length elements in order. The stream must then be positioned past the last
        /// element for whatever field follows.
        /// </summary>
        public override List<BlockedDomain> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<BlockedDomain>(length);
            Func<BigEndianStream, BlockedDomain> readItem = FfiConverterTypeBlockedDomain.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// The size is the fixed 4-byte count plus the sum of each element's reported size, so an
        /// empty list is exactly 4 bytes.
        /// </summary>
        public override int AllocationSize(List<BlockedDomain> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<BlockedDomain, int> allocationSizeFn = FfiConverterTypeBlockedDomain.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// Elements are written in list order, which is the order Read adds them back.
        /// </summary>
        public override void Write(List<BlockedDomain> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<BlockedDomain, BigEndianStream> writerFn = FfiConverterTypeBlockedDomain.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypeBlockedDomain INSTANCE = new FfiConverterSequenceTypeBlockedDomain();
}

/// <summary>
/// Count-prefixed list of FirewallBlacklistTuple, delegating each element to
/// FfiConverterTypeFirewallBlacklistTuple.
/// </summary>
internal class FfiConverterSequenceTypeFirewallBlacklistTuple: FfiConverterRustBuffer<List<FirewallBlacklistTuple>> {
        /// <summary>
        /// The count determines how many element reads occur. A zero count yields an empty list
        /// without touching the element converter.
        /// </summary>
        public override List<FirewallBlacklistTuple> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<FirewallBlacklistTuple>(length);
            Func<BigEndianStream, FirewallBlacklistTuple> readItem = FfiConverterTypeFirewallBlacklistTuple.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// Example: three tuples of 8 bytes each give 4 + 24 = 28.
        /// </summary>
        public override int AllocationSize(List<FirewallBlacklistTuple> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<FirewallBlacklistTuple, int> allocationSizeFn = FfiConverterTypeFirewallBlacklistTuple.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// Null and empty lists produce the same 4 bytes here, a zero count.
        /// </summary>
        public override void Write(List<FirewallBlacklistTuple> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<FirewallBlacklistTuple, BigEndianStream> writerFn = FfiConverterTypeFirewallBlacklistTuple.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypeFirewallBlacklistTuple INSTANCE = new FfiConverterSequenceTypeFirewallBlacklistTuple();
}

/// <summary>
/// Count-prefixed list of Peer. FfiConverterOptionalSequenceTypePeer above wraps this converter for
/// the nullable case.
/// </summary>
internal class FfiConverterSequenceTypePeer: FfiConverterRustBuffer<List<Peer>> {
        /// <summary>
        /// The per-element reader comes from FfiConverterTypePeer, so the element layout is defined
        /// there and not in this loop.
        /// </summary>
        public override List<Peer> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<Peer>(length);
            Func<BigEndianStream, Peer> readItem = FfiConverterTypePeer.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// The total is the 4-byte count plus each peer's size as FfiConverterTypePeer reports it.
        /// </summary>
        public override int AllocationSize(List<Peer> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<Peer, int> allocationSizeFn = FfiConverterTypePeer.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// This writes the count from value.Count and then each peer, matching the order Read
        /// consumes them.
        /// </summary>
        public override void Write(List<Peer> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<Peer, BigEndianStream> writerFn = FfiConverterTypePeer.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypePeer INSTANCE = new FfiConverterSequenceTypePeer();
}

/// <summary>
/// Count-prefixed list of Server, also reached through FfiConverterOptionalSequenceTypeServer when
/// the list may be null.
/// </summary>
internal class FfiConverterSequenceTypeServer: FfiConverterRustBuffer<List<Server>> {
        /// <summary>
        /// The list is pre-sized to the decoded count and filled by one FfiConverterTypeServer read
        /// per slot.
        /// </summary>
        public override List<Server> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<Server>(length);
            Func<BigEndianStream, Server> readItem = FfiConverterTypeServer.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// An empty or null list is 4 bytes. Each server adds its own reported size.
        /// </summary>
        public override int AllocationSize(List<Server> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<Server, int> allocationSizeFn = FfiConverterTypeServer.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// A null list is collapsed to count 0 here; the optional wrapper writes its tag before
        /// ever calling this method.
        /// </summary>
        public override void Write(List<Server> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<Server, BigEndianStream> writerFn = FfiConverterTypeServer.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypeServer INSTANCE = new FfiConverterSequenceTypeServer();
}

/// <summary>
/// Count-prefixed list of TelioNode, delegating every element to FfiConverterTypeTelioNode.
/// </summary>
internal class FfiConverterSequenceTypeTelioNode: FfiConverterRustBuffer<List<TelioNode>> {
        /// <summary>
        /// Element reads happen strictly in sequence, each starting where the previous one stopped.
        /// </summary>
        public override List<TelioNode> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<TelioNode>(length);
            Func<BigEndianStream, TelioNode> readItem = FfiConverterTypeTelioNode.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// Example: nodes of 40 and 44 bytes give 4 + 84 = 88.
        /// </summary>
        public override int AllocationSize(List<TelioNode> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<TelioNode, int> allocationSizeFn = FfiConverterTypeTelioNode.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// The write order is the count and then the nodes in list order, which Read relies on to
        /// rebuild the same list.
        /// </summary>
        public override void Write(List<TelioNode> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<TelioNode, BigEndianStream> writerFn = FfiConverterTypeTelioNode.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypeTelioNode INSTANCE = new FfiConverterSequenceTypeTelioNode();
}

/// <summary>
/// Count-prefixed list of WgPeer, encoding each element through FfiConverterTypeWgPeer.
/// </summary>
internal class FfiConverterSequenceTypeWgPeer: FfiConverterRustBuffer<List<WgPeer>> {
        /// <summary>
        /// The decoded count controls both the capacity and the loop bound, so exactly that many
        /// peers are read.
        /// </summary>
        public override List<WgPeer> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<WgPeer>(length);
            Func<BigEndianStream, WgPeer> readItem = FfiConverterTypeWgPeer.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// The result is the fixed 4 bytes plus the sum of every peer's size, and the sum is
        /// checked for int overflow.
        /// </summary>
        public override int AllocationSize(List<WgPeer> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<WgPeer, int> allocationSizeFn = FfiConverterTypeWgPeer.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// This writes a zero count for null; otherwise it writes the count and then each peer
        /// through the shared element writer.
        /// </summary>
        public override void Write(List<WgPeer> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<WgPeer, BigEndianStream> writerFn = FfiConverterTypeWgPeer.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypeWgPeer INSTANCE = new FfiConverterSequenceTypeWgPeer();
}

/// <summary>
/// Count-prefixed list of EndpointProvider. FfiConverterOptionalTypeEndpointProviders uses this
/// converter for its present case.
/// </summary>
internal class FfiConverterSequenceTypeEndpointProvider: FfiConverterRustBuffer<List<EndpointProvider>> {
        /// <summary>
        /// Each element is read through FfiConverterTypeEndpointProvider after the count has been
        /// read.
        /// </summary>
        public override List<EndpointProvider> Read(BigEndianStream stream) {
            var length = stream.ReadInt();
            var result = new List<EndpointProvider>(length);
            Func<BigEndianStream, EndpointProvider> readItem = FfiConverterTypeEndpointProvider.INSTANCE.Read;
            for (int i = 0; i < length; i++) {
                result.Add(readItem(stream));
            }
            return result;
        }

        /// <summary>
        /// The size is 4 for the count plus the providers' own sizes. The optional wrapper adds one
        /// more byte for its tag.
        /// </summary>
        public override int AllocationSize(List<EndpointProvider> value) {
            const int sizeForLength = 4;
            if (value == null) {
                return sizeForLength;
            }
            Func<EndpointProvider, int> allocationSizeFn = FfiConverterTypeEndpointProvider.INSTANCE.AllocationSize;
            var sizeForItems = value.Sum(item => allocationSizeFn(item));
            return sizeForLength + sizeForItems;
        }

        /// <summary>
        /// The count is written first, then each provider in order through the element converter's
        /// Write.
        /// </summary>
        public override void Write(List<EndpointProvider> value, BigEndianStream stream) {
            if (value == null) {
                stream.WriteInt(0);
                return;
            }
            stream.WriteInt(value.Count);
            Action<EndpointProvider, BigEndianStream> writerFn = FfiConverterTypeEndpointProvider.INSTANCE.Write;
            value.ForEach(item => writerFn(item, stream));
        }

    public static FfiConverterSequenceTypeEndpointProvider INSTANCE = new FfiConverterSequenceTypeEndpointProvider();
}

}
