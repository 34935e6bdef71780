/*
 * Defines the records passed across the native boundary and the converters that turn each one into
 * bytes on a big-endian stream and back. Every converter exposes one shared INSTANCE, and its
 * Read, AllocationSize and Write walk the record's fields in declaration order. Each field is
 * handed to the converter for its own type, so nested values such as pins, headers and the
 * PinSource enum are encoded by those converters in turn. The file ends with VinisFailure, the
 * exception family whose nested subclasses carry error codes and reasons.
 */
using System;
using System.Collections.Generic;

namespace uniffi.vinis {
/// <summary>
/// The field order here matches the order the converter below reads and writes; source is nullable
/// and goes through the optional converter, unlike Pin.source.
/// </summary>
internal record PdpResponse (
    string requestHash, 
    string expiresAt, 
    string signature, 
    string algorithm, 
    List<PdpPin> pins, 
    PinSource? source
);
}
namespace uniffi.vinis {
/// <summary>
/// Read, AllocationSize and Write must visit the same fields in the same order, or a reader will
/// consume bytes that belong to the next field.
/// </summary>
internal class FfiConverterTypePdpResponse: FfiConverterRustBuffer<uniffi.vinis.PdpResponse> {
    public static FfiConverterTypePdpResponse INSTANCE = new FfiConverterTypePdpResponse();

    /// <summary>
    /// C# evaluates arguments in the order they are written even when they are named, so reordering
    /// these lines changes the read order on the stream.
    /// </summary>
    public override uniffi.vinis.PdpResponse Read(BigEndianStream stream) {
        return new uniffi.vinis.PdpResponse(
            requestHash: FfiConverterString.INSTANCE.Read(stream),
            expiresAt: FfiConverterString.INSTANCE.Read(stream),
            signature: FfiConverterString.INSTANCE.Read(stream),
            algorithm: FfiConverterString.INSTANCE.Read(stream),
            pins: FfiConverterSequenceTypePdpPin.INSTANCE.Read(stream),
            source: FfiConverterOptionalTypePinSource.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The total is the sum of each field's own converter size, so it must name exactly the fields
    /// that Write writes.
    /// </summary>
    public override int AllocationSize(uniffi.vinis.PdpResponse value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.requestHash) +
            FfiConverterString.INSTANCE.AllocationSize(value.expiresAt) +
            FfiConverterString.INSTANCE.AllocationSize(value.signature) +
            FfiConverterString.INSTANCE.AllocationSize(value.algorithm) +
            FfiConverterSequenceTypePdpPin.INSTANCE.AllocationSize(value.pins) +
            FfiConverterOptionalTypePinSource.INSTANCE.AllocationSize(value.source) 
        );
    }

    /// <summary>
    /// Emits fields in the same order Read consumes them: four strings, the pin sequence, then the
    /// optional source.
    /// </summary>
    public override void Write(uniffi.vinis.PdpResponse value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.requestHash, stream);
            FfiConverterString.INSTANCE.Write(value.expiresAt, stream);
            FfiConverterString.INSTANCE.Write(value.signature, stream);
            FfiConverterString.INSTANCE.Write(value.algorithm, stream);
            FfiConverterSequenceTypePdpPin.INSTANCE.Write(value.pins, stream);
            FfiConverterOptionalTypePinSource.INSTANCE.Write(value.source, stream);
    }
}
}
namespace uniffi.vinis {
/// <summary>
/// headers is a string-to-string dictionary encoded after the two URL strings.
/// </summary>
internal record PdpRequest (
    string urlPath, 
    string urlQuery, 
    Dictionary<string, string> headers
);
}
namespace uniffi.vinis {
internal class FfiConverterTypePdpRequest: FfiConverterRustBuffer<uniffi.vinis.PdpRequest> {
    public static FfiConverterTypePdpRequest INSTANCE = new FfiConverterTypePdpRequest();

    /// <summary>
    /// Reads urlPath, urlQuery, then headers; this must mirror Write below.
    /// </summary>
    public override uniffi.vinis.PdpRequest Read(BigEndianStream stream) {
        return new uniffi.vinis.PdpRequest(
            urlPath: FfiConverterString.INSTANCE.Read(stream),
            urlQuery: FfiConverterString.INSTANCE.Read(stream),
            headers: FfiConverterDictionaryStringString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(uniffi.vinis.PdpRequest value) {
        return (
            FfiConverterString.INSTANCE.AllocationSize(value.urlPath) +
            FfiConverterString.INSTANCE.AllocationSize(value.urlQuery) +
            FfiConverterDictionaryStringString.INSTANCE.AllocationSize(value.headers) 
        );
    }

    public override void Write(uniffi.vinis.PdpRequest value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.urlPath, stream);
            FfiConverterString.INSTANCE.Write(value.urlQuery, stream);
            FfiConverterDictionaryStringString.INSTANCE.Write(value.headers, stream);
    }
}
}
namespace uniffi.vinis {
/// <summary>
/// Each Pin holds a list of fingerprint byte arrays, a ulong expiry and a source that, unlike in
/// PdpResponse, is always present.
/// </summary>
internal record Pin (
    List<byte[]> pubKeyFingerprints, 
    ulong expiry, 
    PinSource source
);
}
namespace uniffi.vinis {
internal class FfiConverterTypePin: FfiConverterRustBuffer<uniffi.vinis.Pin> {
    public static FfiConverterTypePin INSTANCE = new FfiConverterTypePin();

    /// <summary>
    /// source is read with the non-optional enum converter, which throws InternalException on an
    /// undefined value.
    /// </summary>
    public override uniffi.vinis.Pin Read(BigEndianStream stream) {
        return new uniffi.vinis.Pin(
            pubKeyFingerprints: FfiConverterSequenceByteArray.INSTANCE.Read(stream),
            expiry: FfiConverterUInt64.INSTANCE.Read(stream),
            source: FfiConverterTypePinSource.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(uniffi.vinis.Pin value) {
        return (
            FfiConverterSequenceByteArray.INSTANCE.AllocationSize(value.pubKeyFingerprints) +
            FfiConverterUInt64.INSTANCE.AllocationSize(value.expiry) +
            FfiConverterTypePinSource.INSTANCE.AllocationSize(value.source) 
        );
    }

    public override void Write(uniffi.vinis.Pin value, BigEndianStream stream) {
            FfiConverterSequenceByteArray.INSTANCE.Write(value.pubKeyFingerprints, stream);
            FfiConverterUInt64.INSTANCE.Write(value.expiry, stream);
            FfiConverterTypePinSource.INSTANCE.Write(value.source, stream);
    }
}
}
namespace uniffi.vinis {
/// <summary>
/// The staging default of false only helps C# code building a query; Read always passes the decoded
/// value.
/// </summary>
internal record PinQuery (
    List<string> domains, 
    bool staging = false
);
}
namespace uniffi.vinis {
internal class FfiConverterTypePinQuery: FfiConverterRustBuffer<uniffi.vinis.PinQuery> {
    public static FfiConverterTypePinQuery INSTANCE = new FfiConverterTypePinQuery();

    public override uniffi.vinis.PinQuery Read(BigEndianStream stream) {
        return new uniffi.vinis.PinQuery(
            domains: FfiConverterSequenceString.INSTANCE.Read(stream),
            staging: FfiConverterBoolean.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(uniffi.vinis.PinQuery value) {
        return (
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.domains) +
            FfiConverterBoolean.INSTANCE.AllocationSize(value.staging) 
        );
    }

    public override void Write(uniffi.vinis.PinQuery value, BigEndianStream stream) {
            FfiConverterSequenceString.INSTANCE.Write(value.domains, stream);
            FfiConverterBoolean.INSTANCE.Write(value.staging, stream);
    }
}
}
namespace uniffi.vinis {
/// <summary>
/// domains maps a string key to its Pin, and warnings lists VinisFailureInfo entries carried next
/// to them.
/// </summary>
internal record Pins (
    Dictionary<string, Pin> domains, 
    List<VinisFailureInfo> warnings
);
}
namespace uniffi.vinis {
internal class FfiConverterTypePins: FfiConverterRustBuffer<uniffi.vinis.Pins> {
    public static FfiConverterTypePins INSTANCE = new FfiConverterTypePins();

    /// <summary>
    /// The dictionary is read before the warnings sequence, matching Write.
    /// </summary>
    public override uniffi.vinis.Pins Read(BigEndianStream stream) {
        return new uniffi.vinis.Pins(
            domains: FfiConverterDictionaryStringTypePin.INSTANCE.Read(stream),
            warnings: FfiConverterSequenceTypeVinisFailureInfo.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(uniffi.vinis.Pins value) {
        return (
            FfiConverterDictionaryStringTypePin.INSTANCE.AllocationSize(value.domains) +
            FfiConverterSequenceTypeVinisFailureInfo.INSTANCE.AllocationSize(value.warnings) 
        );
    }

    public override void Write(uniffi.vinis.Pins value, BigEndianStream stream) {
            FfiConverterDictionaryStringTypePin.INSTANCE.Write(value.domains, stream);
            FfiConverterSequenceTypeVinisFailureInfo.INSTANCE.Write(value.warnings, stream);
    }
}
}
namespace uniffi.vinis {
/// <summary>
/// Encodes PinSource as one int whose wire value is the enum's underlying value plus one.
/// </summary>
internal class FfiConverterTypePinSource: FfiConverterRustBuffer<PinSource> {
    public static FfiConverterTypePinSource INSTANCE = new FfiConverterTypePinSource();

    public override PinSource Read(BigEndianStream stream) {
        // Undoes the +1 applied in Write: a wire value of 3 gives 2, the member whose underlying
        // value is 2.
        var value = stream.ReadInt() - 1;
        // Only values defined in PinSource are accepted; anything else, such as a wire 0 that
        // turns into -1 when no member has value -1, throws InternalException naming the shifted
        // value.
        if (Enum.IsDefined(typeof(PinSource), value)) {
            return (PinSource)value;
        }  else {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypePinSource.Read()", value));
        }
    }

    public override int AllocationSize(PinSource value) {
        // Fixed size covering the single int that Write emits.
        return 4;
    }

    public override void Write(PinSource value, BigEndianStream stream) {
        // Adds one so the wire value is one above the underlying value; Read subtracts it back.
        stream.WriteInt((int)value + 1);
    }
}
}
namespace uniffi.vinis {
/// <summary>
/// Base exception class for all exceptions in the `vinis` error enum.
/// </summary>
internal class VinisFailure: UniffiException {
    /// <summary>
    /// Private constructors mean outside types cannot derive from VinisFailure, while nested
    /// subclasses can still chain to them.
    /// </summary>
    private VinisFailure() : base () {}
    private VinisFailure(string Message) : base(Message) {}

    public class CacheFailureUnavailable: VinisFailure {
        public int code;
        public string reason;
        public CacheFailureUnavailable(int code, string reason) : base($"@code={code}, @reason={reason}") {
            this.code = code;
            this.reason = reason;
        }
    }

    public class CacheFailureUnknown: VinisFailure {
        public string reason;
        public CacheFailureUnknown(string reason) : base($"@reason={reason}") {
            this.reason = reason;
        }
    }

    public class CacheFailureInvalidData: VinisFailure {
        public string reason;
        public CacheFailureInvalidData(string reason) : base($"@reason={reason}") {
            this.reason = reason;
        }
    }

    public class ClientFailureHttp: VinisFailure {
        public uint code;
        public ClientFailureHttp(uint code) : base($"@code={code}") {
            this.code = code;
        }
    }

    public class ClientFailureNetwork: VinisFailure {
        public int code;
        public string reason;
        public ClientFailureNetwork(int code, string reason) : base($"@code={code}, @reason={reason}") {
            this.code = code;
            this.reason = reason;
        }
    }

    public class ClientFailureUnknownHost: VinisFailure {
        public int code;
        public string reason;
        public ClientFailureUnknownHost(int code, string reason) : base($"@code={code}, @reason={reason}") {
            this.code = code;
            this.reason = reason;
        }
    }

    public class ClientFailureSecurity: VinisFailure {
        public int code;
        public string reason;
        public ClientFailureSecurity(int code, string reason) : base($"@code={code}, @reason={reason}") {
            this.code = code;
            this.reason = reason;
        }
    }

    public class ClientFailureBadResponse: VinisFailure {
        public string reason;
        public ClientFailureBadResponse(string reason) : base($"@reason={reason}") {
            this.reason = reason;
        }
    }

    public class ClientFailureUnknown: VinisFailure {
        public string reason;
        public ClientFailureUnknown(string reason) : base($"@reason={reason}") {
            this.reason = reason;
        }
    }

    public class Other: VinisFailure {
        public string reason;
        public Other(string reason) : base($"@reason={reason}") {
            this.reason = reason;
        }
    }
}
}
