/*
 * Record hierarchies model two tagged unions, and converters turn them into big-endian byte
 * buffers and back again. Each converter writes a 4-byte int tag, counting from 1, and then the
 * variant's fields in constructor order. Read switches on that tag and reads the fields in the
 * same order, so Read, Write and AllocationSize must agree on every tag and field. StatusCode is
 * stored as its enum value plus one. Nested fields go through the shared INSTANCE singletons of
 * other converters.
 */
using System;

namespace uniffi.dalrofen {



// `OutgoingFileSource` is a Rust enum with associated data, so we will define it as a series of classes
// that implement a common interface
internal record OutgoingFileSource {
    /// <summary>
    /// Tag 1 on the wire, with a single string payload.
    /// </summary>
    public record BasePath(
        string basePath) : OutgoingFileSource
    {
    }
    /// <summary>
    /// Tag 2 on the wire, with a single string payload.
    /// </summary>
    public record ContentUri(
        string uri) : OutgoingFileSource
    {
    }
}

// The `FfiConverterType` specialization for `OutgoingFileSource`.
class FfiConverterTypeOutgoingFileSource: FfiConverterRustBuffer<OutgoingFileSource> {
    /// <summary>
    /// Reads the tag, then the string for that variant. Any tag other than 1 or 2, including 0,
    /// throws InternalException, so a corrupt or misaligned buffer fails instead of yielding a
    /// default variant.
    /// </summary>
    override public OutgoingFileSource Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new OutgoingFileSource.BasePath(
                FfiConverterString.INSTANCE.Read(stream)
                );
            case 2: return new OutgoingFileSource.ContentUri(
                FfiConverterString.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeOutgoingFileSource.Read()", value));
        }
    }

    /// <summary>
    /// Must equal the exact byte count Write emits. That is 4 bytes for the tag plus whatever the
    /// string converter reports for the payload.
    /// </summary>
    override public int AllocationSize(OutgoingFileSource value) {
        switch (value) {
            case OutgoingFileSource.BasePath(var basePath):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(basePath);
            case OutgoingFileSource.ContentUri(var uri):
                return 4
                    + FfiConverterString.INSTANCE.AllocationSize(uri);
            // Reached for a null value or for any subclass not matched above, since positional
            // patterns do not match null.
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeOutgoingFileSource.AllocationSize()", value));
        }
    }

    /// <summary>
    /// The tag numbers written here must match the cases in Read, or round-tripping returns the
    /// wrong variant.
    /// </summary>
    override public void Write(OutgoingFileSource value, BigEndianStream stream) {
        switch (value) {
            case OutgoingFileSource.BasePath(var basePath):
                stream.WriteInt(1);
                FfiConverterString.INSTANCE.Write(basePath, stream);
                break;
            case OutgoingFileSource.ContentUri(var uri):
                stream.WriteInt(2);
                FfiConverterString.INSTANCE.Write(uri, stream);
                break;
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeOutgoingFileSource.Write()", value));
        }
    }



    /// <summary>
    /// Shared instance that other converters use to encode values of this type nested inside them.
    /// </summary>
    public static FfiConverterRustBuffer<uniffi.dalrofen.OutgoingFileSource> INSTANCE = new FfiConverterTypeOutgoingFileSource();
}


// `OutgoingPathStateKind` is a Rust enum with associated data, so we will define it as a series of classes
// that implement a common interface
internal record OutgoingPathStateKind {
    public record Started(
        ulong bytesSent) : OutgoingPathStateKind
    {
    }
    public record Failed(
        StatusCode status, 
        ulong bytesSent) : OutgoingPathStateKind
    {
    }
    public record Completed() : OutgoingPathStateKind
    {
    }
    public record Rejected(
        bool byPeer, 
        ulong bytesSent) : OutgoingPathStateKind
    {
    }
    public record Paused(
        ulong bytesSent) : OutgoingPathStateKind
    {
    }
}

// The `FfiConverterType` specialization for `OutgoingPathStateKind`.
class FfiConverterTypeOutgoingPathStateKind: FfiConverterRustBuffer<OutgoingPathStateKind> {
    /// <summary>
    /// Tags 1 through 5 map to Started, Failed, Completed, Rejected and Paused. Fields come off the
    /// stream in argument order, so Failed consumes a StatusCode and then a ulong, and Rejected
    /// consumes a bool and then a ulong.
    /// </summary>
    override public OutgoingPathStateKind Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        switch (value) {
            case 1: return new OutgoingPathStateKind.Started(
                FfiConverterUInt64.INSTANCE.Read(stream)
                );
            case 2: return new OutgoingPathStateKind.Failed(
                FfiConverterTypeStatusCode.INSTANCE.Read(stream), 
                FfiConverterUInt64.INSTANCE.Read(stream)
                );
            // Completed has no payload, so only the 4-byte tag is consumed.
            case 3: return new OutgoingPathStateKind.Completed(
                );
            case 4: return new OutgoingPathStateKind.Rejected(
                FfiConverterBoolean.INSTANCE.Read(stream), 
                FfiConverterUInt64.INSTANCE.Read(stream)
                );
            case 5: return new OutgoingPathStateKind.Paused(
                FfiConverterUInt64.INSTANCE.Read(stream)
                );
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeOutgoingPathStateKind.Read()", value));
        }
    }

    /// <summary>
    /// Sizes are summed per field. Failed, for example, is 4 for the tag, plus 4 from the
    /// StatusCode converter, plus the UInt64 converter's size for bytesSent.
    /// </summary>
    override public int AllocationSize(OutgoingPathStateKind value) {
        switch (value) {
            case OutgoingPathStateKind.Started(var bytesSent):
                return 4
                    + FfiConverterUInt64.INSTANCE.AllocationSize(bytesSent);
            case OutgoingPathStateKind.Failed(var status,var bytesSent):
                return 4
                    + FfiConverterTypeStatusCode.INSTANCE.AllocationSize(status)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(bytesSent);
            // Only the tag is written for Completed, so its size is just 4.
            case OutgoingPathStateKind.Completed:
                return 4;
            case OutgoingPathStateKind.Rejected(var byPeer,var bytesSent):
                return 4
                    + FfiConverterBoolean.INSTANCE.AllocationSize(byPeer)
                    + FfiConverterUInt64.INSTANCE.AllocationSize(bytesSent);
            case OutgoingPathStateKind.Paused(var bytesSent):
                return 4
                    + FfiConverterUInt64.INSTANCE.AllocationSize(bytesSent);
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeOutgoingPathStateKind.AllocationSize()", value));
        }
    }

    /// <summary>
    /// Writes the tag and then each field, in the same order Read expects them.
    /// </summary>
    override public void Write(OutgoingPathStateKind value, BigEndianStream stream) {
        switch (value) {
            case OutgoingPathStateKind.Started(var bytesSent):
                stream.WriteInt(1);
                FfiConverterUInt64.INSTANCE.Write(bytesSent, stream);
                break;
            case OutgoingPathStateKind.Failed(var status,var bytesSent):
                stream.WriteInt(2);
                FfiConverterTypeStatusCode.INSTANCE.Write(status, stream);
                FfiConverterUInt64.INSTANCE.Write(bytesSent, stream);
                break;
            case OutgoingPathStateKind.Completed:
                stream.WriteInt(3);
                break;
            case OutgoingPathStateKind.Rejected(var byPeer,var bytesSent):
                stream.WriteInt(4);
                FfiConverterBoolean.INSTANCE.Write(byPeer, stream);
                FfiConverterUInt64.INSTANCE.Write(bytesSent, stream);
                break;
            case OutgoingPathStateKind.Paused(var bytesSent):
                stream.WriteInt(5);
                FfiConverterUInt64.INSTANCE.Write(bytesSent, stream);
                break;
            default:
                throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeOutgoingPathStateKind.Write()", value));
        }
    }



    public static FfiConverterRustBuffer<uniffi.dalrofen.OutgoingPathStateKind> INSTANCE = new FfiConverterTypeOutgoingPathStateKind();
}

class FfiConverterTypeStatusCode: FfiConverterRustBuffer<StatusCode> {
    public override StatusCode Read(BigEndianStream stream) {
        // The wire value is 1-based, so 1 becomes enum value 0. A wire 0 becomes -1, which
        // IsDefined rejects. The exception message reports this shifted value, not the raw wire
        // value.
        var value = stream.ReadInt() - 1;
        if (!Enum.IsDefined(typeof(StatusCode), value)) {
            throw new InternalException(String.Format("invalid enum value '{0}' in FfiConverterTypeStatusCode.Read()", value));
        }
        return (StatusCode)value;
    }

    /// <summary>
    /// Always 4 bytes, whatever the value, because only one int is written.
    /// </summary>
    public override int AllocationSize(StatusCode value) {
        return 4;
    }

    public override void Write(StatusCode value, BigEndianStream stream) {
        // This is the inverse of Read's subtraction. No check is made here, so a cast value with
        // no enum member is still written.
        stream.WriteInt((int)value + 1);
    }

    /// <summary>
    /// Shared instance used by FfiConverterTypeOutgoingPathStateKind for the status field of
    /// Failed.
    /// </summary>
    public static FfiConverterTypeStatusCode INSTANCE = new FfiConverterTypeStatusCode();
}

}
