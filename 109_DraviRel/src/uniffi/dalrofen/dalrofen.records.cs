// The records, enums, error and callback converters of the dalrofen binding that the other
// files here name, as uniffi generates them (fields in the native library's order).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace uniffi.dalrofen {

internal record Config(ulong dirDepthLimit, ulong transferFileLimit, string mooseEventPath, bool mooseIsProd,
    string storagePath, ulong checksumEventsSizeThreshold, ulong checksumEventsGranularity,
    uint connectionRetries, uint autoRetryIntervalMs);

internal record Event(long timestamp, EventKind kind);

internal record Status(StatusCode status, int? osErrorCode);

internal record ReceivedFile(string id, string path, ulong size);

internal record QueuedFile(string id, string path, ulong size, string? baseDir);

internal record TransferDescriptor {
    public record Path(string path) : TransferDescriptor;
}

internal record TransferKind {
    public record Incoming(List<IncomingPath> paths) : TransferKind;
    public record Outgoing(List<OutgoingPath> paths) : TransferKind;
}

internal record TransferStateKind {
    public record Cancel(bool byPeer) : TransferStateKind;
    public record Failed(StatusCode status) : TransferStateKind;
}

internal record IncomingPath(string fileId, string relativePath, ulong bytes, ulong bytesReceived, List<IncomingPathState> states);

internal record IncomingPathState(long createdAt, IncomingPathStateKind kind);

internal record IncomingPathStateKind {
    public record Pending(string baseDir) : IncomingPathStateKind;
    public record Started(ulong bytesReceived) : IncomingPathStateKind;
    public record Failed(StatusCode status, ulong bytesReceived) : IncomingPathStateKind;
    public record Completed(string finalPath) : IncomingPathStateKind;
    public record Rejected(bool byPeer, ulong bytesReceived) : IncomingPathStateKind;
    public record Paused(ulong bytesReceived) : IncomingPathStateKind;
}

internal record OutgoingPath(string fileId, string relativePath, ulong bytes, ulong bytesSent, OutgoingFileSource source, List<OutgoingPathState> states);

internal record OutgoingPathState(long createdAt, OutgoingPathStateKind kind);

// The error's message is the name of its variant (the wrapper maps it to a result code).
public class LibdropException : UniffiException {
    internal static readonly string[] Variants = { "Unknown", "InvalidString", "BadInput", "TransferCreate",
        "NotStarted", "AddrInUse", "InstanceStart", "InstanceStop", "InvalidPrivkey", "DbException" };
    public LibdropException(string message) : base(message) {}
}

internal class FfiConverterTypeLibdropException : FfiConverterRustBuffer<LibdropException>, CallStatusErrorHandler<LibdropException> {
    public static FfiConverterTypeLibdropException INSTANCE = new FfiConverterTypeLibdropException();
    public override LibdropException Read(BigEndianStream stream) {
        var index = stream.ReadInt();
        if (index < 1 || index > LibdropException.Variants.Length) throw new InternalException($"invalid error value '{index}' in FfiConverterTypeLibdropException.Read()");
        return new LibdropException(LibdropException.Variants[index - 1]);
    }
    public override int AllocationSize(LibdropException value) => 4;
    public override void Write(LibdropException value, BigEndianStream stream) =>
        stream.WriteInt(Array.IndexOf(LibdropException.Variants, value.Message) + 1);
}

internal static class NorddropMethods {
    public static string Version() => FfiConverterString.INSTANCE.Lift(
        _UniffiHelpers.RustCall((ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_func_version(ref _status)));
}

// The object the wrapper creates: the native engine built around the three callbacks.
internal class MelranexDrop : DalroFen {
    public MelranexDrop(EventCallback eventCb, KeyStore keyStore, Logger logger) : base(
        _UniffiHelpers.RustCall((ref RustCallStatus _status) => _UniFFILib.uniffi_dalrofen_fn_constructor_dalrofen_new(
            FfiConverterTypeEventCallback.INSTANCE.Lower(eventCb), FfiConverterTypeKeyStore.INSTANCE.Lower(keyStore),
            FfiConverterTypeLogger.INSTANCE.Lower(logger), ref _status))) {}
}

internal class FfiConverterOptionalString : FfiConverterRustBuffer<string?> {
    public static FfiConverterOptionalString INSTANCE = new FfiConverterOptionalString();
    public override string? Read(BigEndianStream stream) => stream.ReadByte() == 0 ? null : FfiConverterString.INSTANCE.Read(stream);
    public override int AllocationSize(string? value) => value == null ? 1 : 1 + FfiConverterString.INSTANCE.AllocationSize(value);
    public override void Write(string? value, BigEndianStream stream) {
        stream.WriteByte(value == null ? (byte)0 : (byte)1);
        if (value != null) FfiConverterString.INSTANCE.Write(value, stream);
    }
}

internal class FfiConverterOptionalInt32 : FfiConverterRustBuffer<int?> {
    public static FfiConverterOptionalInt32 INSTANCE = new FfiConverterOptionalInt32();
    public override int? Read(BigEndianStream stream) => stream.ReadByte() == 0 ? null : stream.ReadInt();
    public override int AllocationSize(int? value) => value == null ? 1 : 5;
    public override void Write(int? value, BigEndianStream stream) {
        stream.WriteByte(value == null ? (byte)0 : (byte)1);
        if (value != null) stream.WriteInt(value.Value);
    }
}

// Sequences: an i32 count followed by the items.
internal class FfiConverterSequence<T> : FfiConverterRustBuffer<List<T>> {
    private readonly Func<BigEndianStream, T> _read;
    private readonly Func<T, int> _size;
    private readonly Action<T, BigEndianStream> _write;
    protected FfiConverterSequence(Func<BigEndianStream, T> read, Func<T, int> size, Action<T, BigEndianStream> write) {
        _read = read; _size = size; _write = write;
    }
    public override List<T> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<T>(length);
        for (var i = 0; i < length; i++) result.Add(_read(stream));
        return result;
    }
    public override int AllocationSize(List<T> value) {
        var size = 4;
        foreach (var item in value) size += _size(item);
        return size;
    }
    public override void Write(List<T> value, BigEndianStream stream) {
        stream.WriteInt(value.Count);
        foreach (var item in value) _write(item, stream);
    }
}

internal class FfiConverterSequenceString : FfiConverterSequence<string> {
    public static FfiConverterSequenceString INSTANCE = new FfiConverterSequenceString();
    private FfiConverterSequenceString() : base(FfiConverterString.INSTANCE.Read, FfiConverterString.INSTANCE.AllocationSize, FfiConverterString.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeQueuedFile : FfiConverterSequence<QueuedFile> {
    public static FfiConverterSequenceTypeQueuedFile INSTANCE = new FfiConverterSequenceTypeQueuedFile();
    private FfiConverterSequenceTypeQueuedFile() : base(FfiConverterTypeQueuedFile.INSTANCE.Read, FfiConverterTypeQueuedFile.INSTANCE.AllocationSize, FfiConverterTypeQueuedFile.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeReceivedFile : FfiConverterSequence<ReceivedFile> {
    public static FfiConverterSequenceTypeReceivedFile INSTANCE = new FfiConverterSequenceTypeReceivedFile();
    private FfiConverterSequenceTypeReceivedFile() : base(FfiConverterTypeReceivedFile.INSTANCE.Read, FfiConverterTypeReceivedFile.INSTANCE.AllocationSize, FfiConverterTypeReceivedFile.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeTransferDescriptor : FfiConverterSequence<TransferDescriptor> {
    public static FfiConverterSequenceTypeTransferDescriptor INSTANCE = new FfiConverterSequenceTypeTransferDescriptor();
    private FfiConverterSequenceTypeTransferDescriptor() : base(FfiConverterTypeTransferDescriptor.INSTANCE.Read, FfiConverterTypeTransferDescriptor.INSTANCE.AllocationSize, FfiConverterTypeTransferDescriptor.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeTransferInfo : FfiConverterSequence<TransferInfo> {
    public static FfiConverterSequenceTypeTransferInfo INSTANCE = new FfiConverterSequenceTypeTransferInfo();
    private FfiConverterSequenceTypeTransferInfo() : base(FfiConverterTypeTransferInfo.INSTANCE.Read, FfiConverterTypeTransferInfo.INSTANCE.AllocationSize, FfiConverterTypeTransferInfo.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeTransferState : FfiConverterSequence<TransferState> {
    public static FfiConverterSequenceTypeTransferState INSTANCE = new FfiConverterSequenceTypeTransferState();
    private FfiConverterSequenceTypeTransferState() : base(FfiConverterTypeTransferState.INSTANCE.Read, FfiConverterTypeTransferState.INSTANCE.AllocationSize, FfiConverterTypeTransferState.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeIncomingPath : FfiConverterSequence<IncomingPath> {
    public static FfiConverterSequenceTypeIncomingPath INSTANCE = new FfiConverterSequenceTypeIncomingPath();
    private FfiConverterSequenceTypeIncomingPath() : base(FfiConverterTypeIncomingPath.INSTANCE.Read, FfiConverterTypeIncomingPath.INSTANCE.AllocationSize, FfiConverterTypeIncomingPath.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeOutgoingPath : FfiConverterSequence<OutgoingPath> {
    public static FfiConverterSequenceTypeOutgoingPath INSTANCE = new FfiConverterSequenceTypeOutgoingPath();
    private FfiConverterSequenceTypeOutgoingPath() : base(FfiConverterTypeOutgoingPath.INSTANCE.Read, FfiConverterTypeOutgoingPath.INSTANCE.AllocationSize, FfiConverterTypeOutgoingPath.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeIncomingPathState : FfiConverterSequence<IncomingPathState> {
    public static FfiConverterSequenceTypeIncomingPathState INSTANCE = new FfiConverterSequenceTypeIncomingPathState();
    private FfiConverterSequenceTypeIncomingPathState() : base(FfiConverterTypeIncomingPathState.INSTANCE.Read, FfiConverterTypeIncomingPathState.INSTANCE.AllocationSize, FfiConverterTypeIncomingPathState.INSTANCE.Write) {}
}

internal class FfiConverterSequenceTypeOutgoingPathState : FfiConverterSequence<OutgoingPathState> {
    public static FfiConverterSequenceTypeOutgoingPathState INSTANCE = new FfiConverterSequenceTypeOutgoingPathState();
    private FfiConverterSequenceTypeOutgoingPathState() : base(FfiConverterTypeOutgoingPathState.INSTANCE.Read, FfiConverterTypeOutgoingPathState.INSTANCE.AllocationSize, FfiConverterTypeOutgoingPathState.INSTANCE.Write) {}
}

internal class FfiConverterTypeConfig : FfiConverterRustBuffer<Config> {
    public static FfiConverterTypeConfig INSTANCE = new FfiConverterTypeConfig();
    public override Config Read(BigEndianStream stream) => new Config(stream.ReadULong(), stream.ReadULong(),
        FfiConverterString.INSTANCE.Read(stream), FfiConverterBoolean.INSTANCE.Read(stream), FfiConverterString.INSTANCE.Read(stream),
        stream.ReadULong(), stream.ReadULong(), stream.ReadUInt(), stream.ReadUInt());
    public override int AllocationSize(Config value) => 8 * 4 + 4 * 2 + 1 +
        FfiConverterString.INSTANCE.AllocationSize(value.mooseEventPath) + FfiConverterString.INSTANCE.AllocationSize(value.storagePath);
    public override void Write(Config value, BigEndianStream stream) {
        stream.WriteULong(value.dirDepthLimit);
        stream.WriteULong(value.transferFileLimit);
        FfiConverterString.INSTANCE.Write(value.mooseEventPath, stream);
        FfiConverterBoolean.INSTANCE.Write(value.mooseIsProd, stream);
        FfiConverterString.INSTANCE.Write(value.storagePath, stream);
        stream.WriteULong(value.checksumEventsSizeThreshold);
        stream.WriteULong(value.checksumEventsGranularity);
        stream.WriteUInt(value.connectionRetries);
        stream.WriteUInt(value.autoRetryIntervalMs);
    }
}

internal class FfiConverterTypeEvent : FfiConverterRustBuffer<Event> {
    public static FfiConverterTypeEvent INSTANCE = new FfiConverterTypeEvent();
    public override Event Read(BigEndianStream stream) => new Event(stream.ReadLong(), FfiConverterTypeEventKind.INSTANCE.Read(stream));
    public override int AllocationSize(Event value) => 8 + FfiConverterTypeEventKind.INSTANCE.AllocationSize(value.kind);
    public override void Write(Event value, BigEndianStream stream) {
        stream.WriteLong(value.timestamp);
        FfiConverterTypeEventKind.INSTANCE.Write(value.kind, stream);
    }
}

internal class FfiConverterTypeStatus : FfiConverterRustBuffer<Status> {
    public static FfiConverterTypeStatus INSTANCE = new FfiConverterTypeStatus();
    public override Status Read(BigEndianStream stream) => new Status(FfiConverterTypeStatusCode.INSTANCE.Read(stream), FfiConverterOptionalInt32.INSTANCE.Read(stream));
    public override int AllocationSize(Status value) => FfiConverterTypeStatusCode.INSTANCE.AllocationSize(value.status) + FfiConverterOptionalInt32.INSTANCE.AllocationSize(value.osErrorCode);
    public override void Write(Status value, BigEndianStream stream) {
        FfiConverterTypeStatusCode.INSTANCE.Write(value.status, stream);
        FfiConverterOptionalInt32.INSTANCE.Write(value.osErrorCode, stream);
    }
}

internal class FfiConverterTypeReceivedFile : FfiConverterRustBuffer<ReceivedFile> {
    public static FfiConverterTypeReceivedFile INSTANCE = new FfiConverterTypeReceivedFile();
    public override ReceivedFile Read(BigEndianStream stream) => new ReceivedFile(FfiConverterString.INSTANCE.Read(stream), FfiConverterString.INSTANCE.Read(stream), stream.ReadULong());
    public override int AllocationSize(ReceivedFile value) => FfiConverterString.INSTANCE.AllocationSize(value.id) + FfiConverterString.INSTANCE.AllocationSize(value.path) + 8;
    public override void Write(ReceivedFile value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.id, stream);
        FfiConverterString.INSTANCE.Write(value.path, stream);
        stream.WriteULong(value.size);
    }
}

internal class FfiConverterTypeQueuedFile : FfiConverterRustBuffer<QueuedFile> {
    public static FfiConverterTypeQueuedFile INSTANCE = new FfiConverterTypeQueuedFile();
    public override QueuedFile Read(BigEndianStream stream) => new QueuedFile(FfiConverterString.INSTANCE.Read(stream), FfiConverterString.INSTANCE.Read(stream), stream.ReadULong(), FfiConverterOptionalString.INSTANCE.Read(stream));
    public override int AllocationSize(QueuedFile value) => FfiConverterString.INSTANCE.AllocationSize(value.id) + FfiConverterString.INSTANCE.AllocationSize(value.path) + 8 + FfiConverterOptionalString.INSTANCE.AllocationSize(value.baseDir);
    public override void Write(QueuedFile value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.id, stream);
        FfiConverterString.INSTANCE.Write(value.path, stream);
        stream.WriteULong(value.size);
        FfiConverterOptionalString.INSTANCE.Write(value.baseDir, stream);
    }
}

internal class FfiConverterTypeTransferDescriptor : FfiConverterRustBuffer<TransferDescriptor> {
    public static FfiConverterTypeTransferDescriptor INSTANCE = new FfiConverterTypeTransferDescriptor();
    public override TransferDescriptor Read(BigEndianStream stream) => stream.ReadInt() switch {
        1 => new TransferDescriptor.Path(FfiConverterString.INSTANCE.Read(stream)),
        var value => throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeTransferDescriptor.Read()")
    };
    public override int AllocationSize(TransferDescriptor value) => 4 + FfiConverterString.INSTANCE.AllocationSize(((TransferDescriptor.Path)value).path);
    public override void Write(TransferDescriptor value, BigEndianStream stream) {
        stream.WriteInt(1);
        FfiConverterString.INSTANCE.Write(((TransferDescriptor.Path)value).path, stream);
    }
}

internal class FfiConverterTypeTransferKind : FfiConverterRustBuffer<TransferKind> {
    public static FfiConverterTypeTransferKind INSTANCE = new FfiConverterTypeTransferKind();
    public override TransferKind Read(BigEndianStream stream) => stream.ReadInt() switch {
        1 => new TransferKind.Incoming(FfiConverterSequenceTypeIncomingPath.INSTANCE.Read(stream)),
        2 => new TransferKind.Outgoing(FfiConverterSequenceTypeOutgoingPath.INSTANCE.Read(stream)),
        var value => throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeTransferKind.Read()")
    };
    public override int AllocationSize(TransferKind value) => 4 + value switch {
        TransferKind.Incoming v => FfiConverterSequenceTypeIncomingPath.INSTANCE.AllocationSize(v.paths),
        TransferKind.Outgoing v => FfiConverterSequenceTypeOutgoingPath.INSTANCE.AllocationSize(v.paths),
        _ => throw new InternalException("invalid enum value in FfiConverterTypeTransferKind.AllocationSize()")
    };
    public override void Write(TransferKind value, BigEndianStream stream) {
        switch (value) {
            case TransferKind.Incoming v: stream.WriteInt(1); FfiConverterSequenceTypeIncomingPath.INSTANCE.Write(v.paths, stream); break;
            case TransferKind.Outgoing v: stream.WriteInt(2); FfiConverterSequenceTypeOutgoingPath.INSTANCE.Write(v.paths, stream); break;
            default: throw new InternalException("invalid enum value in FfiConverterTypeTransferKind.Write()");
        }
    }
}

internal class FfiConverterTypeTransferStateKind : FfiConverterRustBuffer<TransferStateKind> {
    public static FfiConverterTypeTransferStateKind INSTANCE = new FfiConverterTypeTransferStateKind();
    public override TransferStateKind Read(BigEndianStream stream) => stream.ReadInt() switch {
        1 => new TransferStateKind.Cancel(FfiConverterBoolean.INSTANCE.Read(stream)),
        2 => new TransferStateKind.Failed(FfiConverterTypeStatusCode.INSTANCE.Read(stream)),
        var value => throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeTransferStateKind.Read()")
    };
    public override int AllocationSize(TransferStateKind value) => 4 + value switch {
        TransferStateKind.Cancel => 1,
        TransferStateKind.Failed v => FfiConverterTypeStatusCode.INSTANCE.AllocationSize(v.status),
        _ => throw new InternalException("invalid enum value in FfiConverterTypeTransferStateKind.AllocationSize()")
    };
    public override void Write(TransferStateKind value, BigEndianStream stream) {
        switch (value) {
            case TransferStateKind.Cancel v: stream.WriteInt(1); FfiConverterBoolean.INSTANCE.Write(v.byPeer, stream); break;
            case TransferStateKind.Failed v: stream.WriteInt(2); FfiConverterTypeStatusCode.INSTANCE.Write(v.status, stream); break;
            default: throw new InternalException("invalid enum value in FfiConverterTypeTransferStateKind.Write()");
        }
    }
}

internal class FfiConverterTypeIncomingPath : FfiConverterRustBuffer<IncomingPath> {
    public static FfiConverterTypeIncomingPath INSTANCE = new FfiConverterTypeIncomingPath();
    public override IncomingPath Read(BigEndianStream stream) => new IncomingPath(FfiConverterString.INSTANCE.Read(stream), FfiConverterString.INSTANCE.Read(stream),
        stream.ReadULong(), stream.ReadULong(), FfiConverterSequenceTypeIncomingPathState.INSTANCE.Read(stream));
    public override int AllocationSize(IncomingPath value) => FfiConverterString.INSTANCE.AllocationSize(value.fileId) + FfiConverterString.INSTANCE.AllocationSize(value.relativePath) +
        16 + FfiConverterSequenceTypeIncomingPathState.INSTANCE.AllocationSize(value.states);
    public override void Write(IncomingPath value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.fileId, stream);
        FfiConverterString.INSTANCE.Write(value.relativePath, stream);
        stream.WriteULong(value.bytes);
        stream.WriteULong(value.bytesReceived);
        FfiConverterSequenceTypeIncomingPathState.INSTANCE.Write(value.states, stream);
    }
}

internal class FfiConverterTypeOutgoingPath : FfiConverterRustBuffer<OutgoingPath> {
    public static FfiConverterTypeOutgoingPath INSTANCE = new FfiConverterTypeOutgoingPath();
    public override OutgoingPath Read(BigEndianStream stream) => new OutgoingPath(FfiConverterString.INSTANCE.Read(stream), FfiConverterString.INSTANCE.Read(stream),
        stream.ReadULong(), stream.ReadULong(), FfiConverterTypeOutgoingFileSource.INSTANCE.Read(stream), FfiConverterSequenceTypeOutgoingPathState.INSTANCE.Read(stream));
    public override int AllocationSize(OutgoingPath value) => FfiConverterString.INSTANCE.AllocationSize(value.fileId) + FfiConverterString.INSTANCE.AllocationSize(value.relativePath) +
        16 + FfiConverterTypeOutgoingFileSource.INSTANCE.AllocationSize(value.source) + FfiConverterSequenceTypeOutgoingPathState.INSTANCE.AllocationSize(value.states);
    public override void Write(OutgoingPath value, BigEndianStream stream) {
        FfiConverterString.INSTANCE.Write(value.fileId, stream);
        FfiConverterString.INSTANCE.Write(value.relativePath, stream);
        stream.WriteULong(value.bytes);
        stream.WriteULong(value.bytesSent);
        FfiConverterTypeOutgoingFileSource.INSTANCE.Write(value.source, stream);
        FfiConverterSequenceTypeOutgoingPathState.INSTANCE.Write(value.states, stream);
    }
}

internal class FfiConverterTypeIncomingPathState : FfiConverterRustBuffer<IncomingPathState> {
    public static FfiConverterTypeIncomingPathState INSTANCE = new FfiConverterTypeIncomingPathState();
    public override IncomingPathState Read(BigEndianStream stream) => new IncomingPathState(stream.ReadLong(), FfiConverterTypeIncomingPathStateKind.INSTANCE.Read(stream));
    public override int AllocationSize(IncomingPathState value) => 8 + FfiConverterTypeIncomingPathStateKind.INSTANCE.AllocationSize(value.kind);
    public override void Write(IncomingPathState value, BigEndianStream stream) {
        stream.WriteLong(value.createdAt);
        FfiConverterTypeIncomingPathStateKind.INSTANCE.Write(value.kind, stream);
    }
}

internal class FfiConverterTypeOutgoingPathState : FfiConverterRustBuffer<OutgoingPathState> {
    public static FfiConverterTypeOutgoingPathState INSTANCE = new FfiConverterTypeOutgoingPathState();
    public override OutgoingPathState Read(BigEndianStream stream) => new OutgoingPathState(stream.ReadLong(), FfiConverterTypeOutgoingPathStateKind.INSTANCE.Read(stream));
    public override int AllocationSize(OutgoingPathState value) => 8 + FfiConverterTypeOutgoingPathStateKind.INSTANCE.AllocationSize(value.kind);
    public override void Write(OutgoingPathState value, BigEndianStream stream) {
        stream.WriteLong(value.createdAt);
        FfiConverterTypeOutgoingPathStateKind.INSTANCE.Write(value.kind, stream);
    }
}

internal class FfiConverterTypeIncomingPathStateKind : FfiConverterRustBuffer<IncomingPathStateKind> {
    public static FfiConverterTypeIncomingPathStateKind INSTANCE = new FfiConverterTypeIncomingPathStateKind();
    private static readonly FfiConverterString S = FfiConverterString.INSTANCE;
    public override IncomingPathStateKind Read(BigEndianStream stream) => stream.ReadInt() switch {
        1 => new IncomingPathStateKind.Pending(S.Read(stream)),
        2 => new IncomingPathStateKind.Started(stream.ReadULong()),
        3 => new IncomingPathStateKind.Failed(FfiConverterTypeStatusCode.INSTANCE.Read(stream), stream.ReadULong()),
        4 => new IncomingPathStateKind.Completed(S.Read(stream)),
        5 => new IncomingPathStateKind.Rejected(FfiConverterBoolean.INSTANCE.Read(stream), stream.ReadULong()),
        6 => new IncomingPathStateKind.Paused(stream.ReadULong()),
        var value => throw new InternalException($"invalid enum value '{value}' in FfiConverterTypeIncomingPathStateKind.Read()")
    };
    public override int AllocationSize(IncomingPathStateKind value) => 4 + value switch {
        IncomingPathStateKind.Pending v => S.AllocationSize(v.baseDir),
        IncomingPathStateKind.Started => 8,
        IncomingPathStateKind.Failed v => FfiConverterTypeStatusCode.INSTANCE.AllocationSize(v.status) + 8,
        IncomingPathStateKind.Completed v => S.AllocationSize(v.finalPath),
        IncomingPathStateKind.Rejected => 1 + 8,
        IncomingPathStateKind.Paused => 8,
        _ => throw new InternalException("invalid enum value in FfiConverterTypeIncomingPathStateKind.AllocationSize()")
    };
    public override void Write(IncomingPathStateKind value, BigEndianStream stream) {
        switch (value) {
            case IncomingPathStateKind.Pending v: stream.WriteInt(1); S.Write(v.baseDir, stream); break;
            case IncomingPathStateKind.Started v: stream.WriteInt(2); stream.WriteULong(v.bytesReceived); break;
            case IncomingPathStateKind.Failed v: stream.WriteInt(3); FfiConverterTypeStatusCode.INSTANCE.Write(v.status, stream); stream.WriteULong(v.bytesReceived); break;
            case IncomingPathStateKind.Completed v: stream.WriteInt(4); S.Write(v.finalPath, stream); break;
            case IncomingPathStateKind.Rejected v: stream.WriteInt(5); FfiConverterBoolean.INSTANCE.Write(v.byPeer, stream); stream.WriteULong(v.bytesReceived); break;
            case IncomingPathStateKind.Paused v: stream.WriteInt(6); stream.WriteULong(v.bytesReceived); break;
            default: throw new InternalException("invalid enum value in FfiConverterTypeIncomingPathStateKind.Write()");
        }
    }
}

// Callback interfaces: the managed object is kept in a handle map; the native side calls back
// through the registered ForeignCallback with the handle, the method index and the lowered arguments.
internal abstract class FfiConverterCallbackInterface<T> : FfiConverter<T, ulong> where T : notnull {
    public readonly ConcurrentHandleMap<T> handleMap = new ConcurrentHandleMap<T>();
    public override T Lift(ulong handle) => handleMap.Get(handle);
    public override T Read(BigEndianStream stream) => Lift(stream.ReadULong());
    public override ulong Lower(T value) => handleMap.Insert(value);
    public override int AllocationSize(T value) => 8;
    public override void Write(T value, BigEndianStream stream) => stream.WriteULong(Lower(value));
    protected const int IdxCallbackFree = 0, UniffiCallbackSuccess = 0, UniffiCallbackUnexpectedResultError = 2;

    protected static BigEndianStream Args(IntPtr argsData, int argsLength) {
        var bytes = new byte[argsLength];
        if (argsLength > 0) Marshal.Copy(argsData, bytes, 0, argsLength);
        return new BigEndianStream(new System.IO.MemoryStream(bytes));
    }

    protected int Dispatch(ulong handle, uint method, IntPtr argsData, int argsLength, ref RustBuffer outBuf) {
        if (method == IdxCallbackFree) {
            handleMap.Remove(handle);
            return UniffiCallbackSuccess;
        }
        try {
            outBuf = Invoke(handleMap.Get(handle), method, Args(argsData, argsLength));
            return UniffiCallbackSuccess;
        } catch (Exception e) {
            outBuf = FfiConverterString.INSTANCE.Lower(e.ToString());
            return UniffiCallbackUnexpectedResultError;
        }
    }

    protected abstract RustBuffer Invoke(T callback, uint method, BigEndianStream args);
}

internal class FfiConverterTypeEventCallback : FfiConverterCallbackInterface<EventCallback> {
    public static FfiConverterTypeEventCallback INSTANCE = new FfiConverterTypeEventCallback();
    private readonly ForeignCallback _callback;
    private FfiConverterTypeEventCallback() { _callback = Dispatch; }
    public void Register() => _UniffiHelpers.RustCall((ref RustCallStatus status) => _UniFFILib.uniffi_dalrofen_fn_init_callback_eventcallback(_callback, ref status));
    protected override RustBuffer Invoke(EventCallback callback, uint method, BigEndianStream args) {
        callback.OnEvent(FfiConverterTypeEvent.INSTANCE.Read(args));
        return new RustBuffer();
    }
}

internal class FfiConverterTypeFdResolver : FfiConverterCallbackInterface<FdResolver> {
    public static FfiConverterTypeFdResolver INSTANCE = new FfiConverterTypeFdResolver();
    private readonly ForeignCallback _callback;
    private FfiConverterTypeFdResolver() { _callback = Dispatch; }
    public void Register() => _UniffiHelpers.RustCall((ref RustCallStatus status) => _UniFFILib.uniffi_dalrofen_fn_init_callback_fdresolver(_callback, ref status));
    protected override RustBuffer Invoke(FdResolver callback, uint method, BigEndianStream args) =>
        FfiConverterOptionalInt32.INSTANCE.Lower(callback.OnFd(FfiConverterString.INSTANCE.Read(args)));
}

internal class FfiConverterTypeKeyStore : FfiConverterCallbackInterface<KeyStore> {
    public static FfiConverterTypeKeyStore INSTANCE = new FfiConverterTypeKeyStore();
    private readonly ForeignCallback _callback;
    private FfiConverterTypeKeyStore() { _callback = Dispatch; }
    public void Register() => _UniffiHelpers.RustCall((ref RustCallStatus status) => _UniFFILib.uniffi_dalrofen_fn_init_callback_keystore(_callback, ref status));
    protected override RustBuffer Invoke(KeyStore callback, uint method, BigEndianStream args) =>
        FfiConverterByteArray.INSTANCE.Lower(method == 1 ? callback.OnPubkey(FfiConverterString.INSTANCE.Read(args)) : callback.Privkey());
}

internal class FfiConverterTypeLogger : FfiConverterCallbackInterface<Logger> {
    public static FfiConverterTypeLogger INSTANCE = new FfiConverterTypeLogger();
    private readonly ForeignCallback _callback;
    private FfiConverterTypeLogger() { _callback = Dispatch; }
    public void Register() => _UniffiHelpers.RustCall((ref RustCallStatus status) => _UniFFILib.uniffi_dalrofen_fn_init_callback_logger(_callback, ref status));
    protected override RustBuffer Invoke(Logger callback, uint method, BigEndianStream args) {
        if (method == 1) {
            callback.OnLog(FfiConverterTypeLogLevel.INSTANCE.Read(args), FfiConverterString.INSTANCE.Read(args));
            return new RustBuffer();
        }
        return FfiConverterTypeLogLevel.INSTANCE.Lower(callback.Level());
    }
}

// Enums go over the wire as their 1-based i32 index.
internal class FfiConverterTypeLogLevel : FfiConverterRustBuffer<LogLevel> {
    public static FfiConverterTypeLogLevel INSTANCE = new FfiConverterTypeLogLevel();
    public override LogLevel Read(BigEndianStream stream) => (LogLevel)(stream.ReadInt() - 1);
    public override int AllocationSize(LogLevel value) => 4;
    public override void Write(LogLevel value, BigEndianStream stream) => stream.WriteInt((int)value + 1);
}

internal class FfiConverterByteArray : FfiConverterRustBuffer<byte[]> {
    public static FfiConverterByteArray INSTANCE = new FfiConverterByteArray();
    public override byte[] Read(BigEndianStream stream) => stream.ReadBytes(stream.ReadInt());
    public override int AllocationSize(byte[] value) => 4 + value.Length;
    public override void Write(byte[] value, BigEndianStream stream) {
        stream.WriteInt(value.Length);
        stream.WriteBytes(value);
    }
}
}
