/*
 * Defines the data records exchanged across the foreign-function boundary, and the converters that
 * turn them into and out of a big-endian byte stream. Each converter's Read, AllocationSize and
 * Write visit the same fields in the same order, so the bytes Write produces can be parsed back by
 * Read. AllocationSize sums the sizes of every field, so the caller can size the buffer before
 * Write fills it. Nested types are handled by delegating to their own converters, such as the
 * WgPeer sequence inside WgDevice and the optional WgInterface inside WgResponse.
 */
namespace uniffi.telio {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The nullable settings travel as optional values, so a field left null here is kept distinct
    /// from a zero or false value. The peers list is always written as a sequence.
    /// </summary>
    internal record WgDevice(
        string privateKey,
        ushort? listenPort,
        uint? fwmark,
        bool? replacePeers,
        List<WgPeer> peers
    ) {
    }

    /// <summary>
    /// Serializes WgDevice in record order: private key, listen port, fwmark, replace-peers flag,
    /// then peers.
    /// </summary>
    internal class FfiConverterTypeWgDevice : FfiConverterRustBuffer<WgDevice> {
        public static FfiConverterTypeWgDevice INSTANCE = new FfiConverterTypeWgDevice();

        /// <summary>
        /// Constructor arguments are evaluated left to right. That evaluation order is what makes
        /// each converter consume its bytes in sequence, so reordering these arguments would
        /// misparse the stream.
        /// </summary>
        public override WgDevice Read(BigEndianStream stream) {
            return new WgDevice(
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterOptionalUInt16.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream),
                FfiConverterOptionalBoolean.INSTANCE.Read(stream),
                FfiConverterSequenceTypeWgPeer.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// The total must equal exactly what Write emits. If a field is added to Write but not
        /// here, the buffer is undersized.
        /// </summary>
        public override int AllocationSize(WgDevice value) {
            return 
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.privateKey) +
                FfiConverterOptionalUInt16.INSTANCE.AllocationSize(value.listenPort) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.fwmark) +
                FfiConverterOptionalBoolean.INSTANCE.AllocationSize(value.replacePeers) +
                FfiConverterSequenceTypeWgPeer.INSTANCE.AllocationSize(value.peers);
        }

        /// <summary>
        /// Field order must mirror Read above.
        /// </summary>
        public override void Write(WgDevice value, BigEndianStream stream) {
            FfiConverterOptionalString.INSTANCE.Write(value.privateKey, stream);
            FfiConverterOptionalUInt16.INSTANCE.Write(value.listenPort, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.fwmark, stream);
            FfiConverterOptionalBoolean.INSTANCE.Write(value.replacePeers, stream);
            FfiConverterSequenceTypeWgPeer.INSTANCE.Write(value.peers, stream);
        }
    }


    /// <summary>
    /// Unlike WgDevice, fwmark here is a plain uint that is always present, and peers is a
    /// dictionary keyed by string rather than a list.
    /// </summary>
    internal record WgInterface(
        string privateKey,
        ushort? listenPort,
        uint fwmark,
        Dictionary<string, WgPeer> peers
    ) {
    }

    /// <summary>
    /// Same field-order contract as the WgDevice converter, over four fields: the fwmark uses the
    /// non-optional UInt32 converter, and peers uses the dictionary converter.
    /// </summary>
    internal class FfiConverterTypeWgInterface : FfiConverterRustBuffer<WgInterface> {
        public static FfiConverterTypeWgInterface INSTANCE = new FfiConverterTypeWgInterface();

        /// <summary>
        /// Reads private key, listen port, fwmark and peer map, in the same order Write emits them.
        /// </summary>
        public override WgInterface Read(BigEndianStream stream) {
            return new WgInterface(
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterOptionalUInt16.INSTANCE.Read(stream),
                FfiConverterUInt32.INSTANCE.Read(stream),
                FfiConverterDictionaryStringTypeWgPeer.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(WgInterface value) {
            return 
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.privateKey) +
                FfiConverterOptionalUInt16.INSTANCE.AllocationSize(value.listenPort) +
                FfiConverterUInt32.INSTANCE.AllocationSize(value.fwmark) +
                FfiConverterDictionaryStringTypeWgPeer.INSTANCE.AllocationSize(value.peers);
        }

        public override void Write(WgInterface value, BigEndianStream stream) {
            FfiConverterOptionalString.INSTANCE.Write(value.privateKey, stream);
            FfiConverterOptionalUInt16.INSTANCE.Write(value.listenPort, stream);
            FfiConverterUInt32.INSTANCE.Write(value.fwmark, stream);
            FfiConverterDictionaryStringTypeWgPeer.INSTANCE.Write(value.peers, stream);
        }
    }


    /// <summary>
    /// publicKey is the only string field read without the optional converter. ipAddresses and
    /// allowedIps hold strings but are encoded by the IpAddr and IpNet sequence converters.
    /// </summary>
    internal record WgPeer(
        string publicKey,
        string? endpoint,
        List<string> ipAddresses,
        uint? persistentKeepaliveInterval,
        List<string> allowedIps,
        ulong? rxBytes,
        ulong? timeSinceLastRxMs,
        ulong? txBytes,
        ulong? timeSinceLastHandshakeMs,
        string? presharedKey
    ) {
    }

    /// <summary>
    /// Ten fields are written in record order. The four ulong? counters and timings each use the
    /// optional UInt64 converter independently, so any one of them may be absent.
    /// </summary>
    internal class FfiConverterTypeWgPeer : FfiConverterRustBuffer<WgPeer> {
        public static FfiConverterTypeWgPeer INSTANCE = new FfiConverterTypeWgPeer();

        /// <summary>
        /// The four consecutive UInt64 reads map, by position alone, to rxBytes, timeSinceLastRxMs,
        /// txBytes and timeSinceLastHandshakeMs. Swapping two of them still compiles but silently
        /// exchanges their values.
        /// </summary>
        public override WgPeer Read(BigEndianStream stream) {
            return new WgPeer(
                FfiConverterString.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream),
                FfiConverterSequenceTypeIpAddr.INSTANCE.Read(stream),
                FfiConverterOptionalUInt32.INSTANCE.Read(stream),
                FfiConverterSequenceTypeIpNet.INSTANCE.Read(stream),
                FfiConverterOptionalUInt64.INSTANCE.Read(stream),
                FfiConverterOptionalUInt64.INSTANCE.Read(stream),
                FfiConverterOptionalUInt64.INSTANCE.Read(stream),
                FfiConverterOptionalUInt64.INSTANCE.Read(stream),
                FfiConverterOptionalString.INSTANCE.Read(stream)
            );
        }

        /// <summary>
        /// Each optional field contributes its own size, so the total varies with which values are
        /// present.
        /// </summary>
        public override int AllocationSize(WgPeer value) {
            return 
                FfiConverterString.INSTANCE.AllocationSize(value.publicKey) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.endpoint) +
                FfiConverterSequenceTypeIpAddr.INSTANCE.AllocationSize(value.ipAddresses) +
                FfiConverterOptionalUInt32.INSTANCE.AllocationSize(value.persistentKeepaliveInterval) +
                FfiConverterSequenceTypeIpNet.INSTANCE.AllocationSize(value.allowedIps) +
                FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.rxBytes) +
                FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.timeSinceLastRxMs) +
                FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.txBytes) +
                FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.timeSinceLastHandshakeMs) +
                FfiConverterOptionalString.INSTANCE.AllocationSize(value.presharedKey);
        }

        public override void Write(WgPeer value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.publicKey, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.endpoint, stream);
            FfiConverterSequenceTypeIpAddr.INSTANCE.Write(value.ipAddresses, stream);
            FfiConverterOptionalUInt32.INSTANCE.Write(value.persistentKeepaliveInterval, stream);
            FfiConverterSequenceTypeIpNet.INSTANCE.Write(value.allowedIps, stream);
            FfiConverterOptionalUInt64.INSTANCE.Write(value.rxBytes, stream);
            FfiConverterOptionalUInt64.INSTANCE.Write(value.timeSinceLastRxMs, stream);
            FfiConverterOptionalUInt64.INSTANCE.Write(value.txBytes, stream);
            FfiConverterOptionalUInt64.INSTANCE.Write(value.timeSinceLastHandshakeMs, stream);
            FfiConverterOptionalString.INSTANCE.Write(value.presharedKey, stream);
        }
    }


    /// <summary>
    /// Pairs an int errno with an optional WgInterface. The @ prefix lets the C# keyword interface
    /// serve as a parameter name.
    /// </summary>
    internal record WgResponse(
        int errno,
        WgInterface? @interface
    ) {
    }

    /// <summary>
    /// Writes errno first, then the optional interface, which in turn delegates to the WgInterface
    /// converter.
    /// </summary>
    internal class FfiConverterTypeWgResponse : FfiConverterRustBuffer<WgResponse> {
        public static FfiConverterTypeWgResponse INSTANCE = new FfiConverterTypeWgResponse();

        public override WgResponse Read(BigEndianStream stream) {
            return new WgResponse(
                FfiConverterInt32.INSTANCE.Read(stream),
                FfiConverterOptionalTypeWgInterface.INSTANCE.Read(stream)
            );
        }

        public override int AllocationSize(WgResponse value) {
            return 
                FfiConverterInt32.INSTANCE.AllocationSize(value.errno) +
                FfiConverterOptionalTypeWgInterface.INSTANCE.AllocationSize(value.@interface);
        }

        public override void Write(WgResponse value, BigEndianStream stream) {
            FfiConverterInt32.INSTANCE.Write(value.errno, stream);
            FfiConverterOptionalTypeWgInterface.INSTANCE.Write(value.@interface, stream);
        }
    }


    /// <summary>
    /// Encodes EndpointProvider as a 4-byte int offset by one from the enum's numeric value.
    /// </summary>
    internal class FfiConverterTypeEndpointProvider : FfiConverterRustBuffer<EndpointProvider> {
        public static FfiConverterTypeEndpointProvider INSTANCE = new FfiConverterTypeEndpointProvider();

        public override EndpointProvider Read(BigEndianStream stream) {
            // Undoes the +1 applied in Write. For example, a stream value of 1 becomes 0, the
            // first member if the enum starts at zero.
            var value = stream.ReadInt() - 1;
            // A stream value of 0 yields -1, and any other number without a matching member also
            // fails this check. Both raise InternalException rather than producing an undefined
            // enum value.
            if (Enum.IsDefined(typeof(EndpointProvider), value)) {
                return (EndpointProvider)value;
            } else {
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeEndpointProvider.Read()", value));
            }
        }

        /// <summary>
        /// Fixed size, matching the single int that Write emits.
        /// </summary>
        public override int AllocationSize(EndpointProvider value) {
            return 4;
        }

        public override void Write(EndpointProvider value, BigEndianStream stream) {
            // For example, a member with value 2 is written as 3, and Read subtracts one to get
            // back to 2.
            stream.WriteInt((int)value + 1);
        }
    }
}
