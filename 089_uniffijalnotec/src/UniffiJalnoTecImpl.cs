/*
 * Connects C# callers to a native library. The static methods in JalnotecMethods lower their
 * arguments through converter singletons and call native entry points with a call-status struct
 * passed by reference. They then lift the native result back into a C# type. The converters share
 * one byte format on a BigEndianStream: an optional value is a one-byte tag followed by the value,
 * and a list is a four-byte count followed by its items, each handled by the item type's own
 * converter. AllocationSize counts the same bytes that Write emits, item by item, so the two must
 * change together.
 */
namespace uniffi.jalnotec;

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Linq;

#pragma warning disable 219, 8625
internal enum EchStatus
{
    NotOffered,
    Grease,
    Offered,
    Accepted,
    Rejected
}

/// <summary>
/// Declared from Error to Trace, so the default underlying values run 0 to 4 in that order;
/// SetLogCallback takes one of these as its maxLevel argument.
/// </summary>
internal enum LogLevel
{
    Error,
    Warning,
    Info,
    Debug,
    Trace
}

internal enum ResolutionSource
{
    Cache,
    Network
}

internal enum SupportedCiphers
{
    TlsAes128GcmSha256,
    TlsAes256GcmSha384,
    TlsChacha20Poly1305Sha256
}

internal interface LogCallback {
    void Log(LogLevel logLevel, string message); }

/// <summary>
/// Lift builds the exception of type E from a serialized error buffer, so the exception is created
/// on the C# side from bytes the native side produced.
/// </summary>
internal interface CallStatusErrorHandler<E> where E: Exception {
    E Lift(RustBuffer error_buf);
}

/// <summary>
/// Sequential layout keeps the fields in declaration order, length then data pointer, so the
/// struct's memory layout follows the order written here.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct ForeignBytes {
    public int length;
    public IntPtr data;
}


// FfiConverterOptionalTypeSupportedCiphers
internal class FfiConverterOptionalTypeSupportedCiphers: FfiConverterRustBuffer<SupportedCiphers?> {
    /// <summary>
    /// The new modifier hides a base-class member of the same name, so callers that use this class
    /// get this converter's instance.
    /// </summary>
    public new static FfiConverterOptionalTypeSupportedCiphers INSTANCE = new FfiConverterOptionalTypeSupportedCiphers();

    /// <summary>
    /// Reads the tag byte first. A tag of 0 means null and nothing more is read; any other tag is
    /// treated as present, and the enum is read right after it.
    /// </summary>
    public override SupportedCiphers? Read(BigEndianStream stream) {
        if (stream.ReadByte() == 0) {
            return null;
        }
        return FfiConverterTypeSupportedCiphers.INSTANCE.Read(stream);
    }

    /// <summary>
    /// Example: null takes 1 byte; a present cipher takes 1 plus whatever the enum converter
    /// reports for that value.
    /// </summary>
    public override int AllocationSize(SupportedCiphers? value) {
        return 1 + (value == null
            ? 0
            : FfiConverterTypeSupportedCiphers.INSTANCE.AllocationSize((SupportedCiphers)value)
        );
    }

    /// <summary>
    /// The tag written here, 0 or 1, is the byte Read checks first, so the two methods must stay in
    /// step.
    /// </summary>
    public override void Write(SupportedCiphers? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteByte(0);
        } else {
            stream.WriteByte(1);
            FfiConverterTypeSupportedCiphers.INSTANCE.Write((SupportedCiphers)value, stream);
        }
    }

}

// FfiConverterSequenceUInt8
internal class FfiConverterSequenceUInt8: FfiConverterRustBuffer<List<byte>> {
    public new static FfiConverterSequenceUInt8 INSTANCE = new FfiConverterSequenceUInt8();

    /// <summary>
    /// The count comes first and also sets the list capacity; a negative count makes the List
    /// constructor throw before any item is read.
    /// </summary>
    public override List<byte> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<byte>(length);
        // The item reader is taken once as a delegate and reused for each of the count items,
        // which are read strictly in order after the count.
        var reader = FfiConverterUInt8.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(reader(stream));
        }
        return result;
    }

    public override int AllocationSize(List<byte> value) {
        // Size is the 4-byte count plus the sum of each item's own size. For example, three items
        // take 4 plus the three item sizes, and an empty list takes just 4.
        const int sizeForLength = 4;
        // A null list counts only the length prefix, which matches Write emitting a count of 0 for
        // it.
        if (value == null) {
            return sizeForLength;
        }

        var allocationSizeFn = FfiConverterUInt8.INSTANCE.AllocationSize;
        var itemSizes = value.Sum(item => allocationSizeFn(item));

        return sizeForLength + itemSizes;
    }

    public override void Write(List<byte> value, BigEndianStream stream) {
        // Null is written as a count of 0, so it reads back as an empty list, not as null.
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        // The count is written before any item so that Read knows how many items follow.
        stream.WriteInt(value.Count);
        var writerFn = FfiConverterUInt8.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }

}

// FfiConverterSequenceString
internal class FfiConverterSequenceString: FfiConverterRustBuffer<List<string>> {
    public new static FfiConverterSequenceString INSTANCE = new FfiConverterSequenceString();

    /// <summary>
    /// Same count-then-items layout as the byte sequence; each string is read through the string
    /// converter, which consumes its own bytes.
    /// </summary>
    public override List<string> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<string>(length);
        var reader = FfiConverterString.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(reader(stream));
        }
        return result;
    }

    public override int AllocationSize(List<string> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        // The total depends on each string's own size as the string converter reports it, not just
        // on how many strings there are.
        var allocationSizeFn = FfiConverterString.INSTANCE.AllocationSize;
        var itemSizes = value.Sum(item => allocationSizeFn(item));

        return sizeForLength + itemSizes;
    }

    public override void Write(List<string> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        var writerFn = FfiConverterString.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }

}

// FfiConverterSequenceByteArray
internal class FfiConverterSequenceByteArray: FfiConverterRustBuffer<List<byte[]>> {
    public new static FfiConverterSequenceByteArray INSTANCE = new FfiConverterSequenceByteArray();

    /// <summary>
    /// Each element is itself a byte array read by its own converter, so the stream holds an outer
    /// count followed by each array's own encoding.
    /// </summary>
    public override List<byte[]> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<byte[]>(length);
        var reader = FfiConverterByteArray.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(reader(stream));
        }
        return result;
    }

    public override int AllocationSize(List<byte[]> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        var allocationSizeFn = FfiConverterByteArray.INSTANCE.AllocationSize;
        var itemSizes = value.Sum(item => allocationSizeFn(item));

        return sizeForLength + itemSizes;
    }

    public override void Write(List<byte[]> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        var writerFn = FfiConverterByteArray.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }

}

// FfiConverterSequenceTypeDnsProviderConfig
internal class FfiConverterSequenceTypeDnsProviderConfig: FfiConverterRustBuffer<List<DnsProviderConfig>> {
    public new static FfiConverterSequenceTypeDnsProviderConfig INSTANCE = new FfiConverterSequenceTypeDnsProviderConfig();

    /// <summary>
    /// Config entries are read one after another through the config converter, in the order they
    /// were written.
    /// </summary>
    public override List<DnsProviderConfig> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<DnsProviderConfig>(length);
        var reader = FfiConverterTypeDnsProviderConfig.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(reader(stream));
        }
        return result;
    }

    public override int AllocationSize(List<DnsProviderConfig> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        var allocationSizeFn = FfiConverterTypeDnsProviderConfig.INSTANCE.AllocationSize;
        var itemSizes = value.Sum(item => allocationSizeFn(item));

        return sizeForLength + itemSizes;
    }

    public override void Write(List<DnsProviderConfig> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        var writerFn = FfiConverterTypeDnsProviderConfig.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }

}

// FfiConverterSequenceTypeIpAddress
internal class FfiConverterSequenceTypeIpAddress: FfiConverterRustBuffer<List<IpAddress>> {
    public new static FfiConverterSequenceTypeIpAddress INSTANCE = new FfiConverterSequenceTypeIpAddress();

    /// <summary>
    /// Addresses are read in stored order, and the count read first decides how many are taken.
    /// </summary>
    public override List<IpAddress> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<IpAddress>(length);
        var reader = FfiConverterTypeIpAddress.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(reader(stream));
        }
        return result;
    }

    public override int AllocationSize(List<IpAddress> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        var allocationSizeFn = FfiConverterTypeIpAddress.INSTANCE.AllocationSize;
        var itemSizes = value.Sum(item => allocationSizeFn(item));

        return sizeForLength + itemSizes;
    }

    public override void Write(List<IpAddress> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        var writerFn = FfiConverterTypeIpAddress.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }

}

// FfiConverterSequenceTypePtrRecord
internal class FfiConverterSequenceTypePtrRecord: FfiConverterRustBuffer<List<PtrRecord>> {
    public new static FfiConverterSequenceTypePtrRecord INSTANCE = new FfiConverterSequenceTypePtrRecord();

    /// <summary>
    /// Records are read in stored order through the record converter after the count.
    /// </summary>
    public override List<PtrRecord> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<PtrRecord>(length);
        var reader = FfiConverterTypePtrRecord.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(reader(stream));
        }
        return result;
    }

    public override int AllocationSize(List<PtrRecord> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        var allocationSizeFn = FfiConverterTypePtrRecord.INSTANCE.AllocationSize;
        var itemSizes = value.Sum(item => allocationSizeFn(item));

        return sizeForLength + itemSizes;
    }

    public override void Write(List<PtrRecord> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        var writerFn = FfiConverterTypePtrRecord.INSTANCE.Write;
        value.ForEach(item => writerFn(item, stream));
    }

}


/// <summary>
/// Opens no connection of its own: it lowers the adopt config to native form and wraps the returned
/// handle as a JalnoTecSocket. A native failure is lifted through FfiConverterTypeJalnoTecError and
/// thrown instead of returning a socket.
/// </summary>
internal static class JalnotecMethods {public static JalnoTecSocket Adopt(AdoptConfig adoptConfig)  {
            // The config is lowered inside the lambda, so it runs only when RustCallWithError
            // invokes it; the returned handle is lifted after that call returns.
            return FfiConverterTypeJalnoTecSocket.INSTANCE.Lift(
    _UniffiHelpers.RustCallWithError(
        FfiConverterTypeJalnoTecError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_adopt(
        FfiConverterTypeAdoptConfig.INSTANCE.Lower(adoptConfig), ref _status)
));
}
    
    /// <summary>
    /// Lowers the connect config and lifts the returned handle into a JalnoTecSocket; native errors
    /// are raised as the JalnoTecError type, not returned.
    /// </summary>
    public static JalnoTecSocket Connect(ConnectConfig connectConfig)  {
            // Same lower, call and lift sequence as Adopt, but through the connect entry point
            // with a ConnectConfig.
            return FfiConverterTypeJalnoTecSocket.INSTANCE.Lift(
    _UniffiHelpers.RustCallWithError(
        FfiConverterTypeJalnoTecError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_connect(
        FfiConverterTypeConnectConfig.INSTANCE.Lower(connectConfig), ref _status)
));
}
    
    /// <summary>
    /// Takes no arguments and passes no error converter, unlike Connect; the native result is
    /// lifted into a Settings value.
    /// </summary>
    public static Settings DefaultSettingsWithCacheAndProviders()  {
            return FfiConverterTypeSettings.INSTANCE.Lift(
    _UniffiHelpers.RustCall(
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_default_settings_with_cache_and_providers(ref _status)
));
}
    
    /// <summary>
    /// Errors reported by the native side are thrown through the JalnoTecError converter.
    /// </summary>
    public static void Deinit()  {
        _UniffiHelpers.RustCallWithError(
        FfiConverterTypeJalnoTecError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_deinit(ref _status)
);
}
    
    /// <summary>
    /// The native result is lifted through the UInt64 converter; no scaling or units are applied on
    /// this side.
    /// </summary>
    public static ulong GetMemoryUsage()  {
            return FfiConverterUInt64.INSTANCE.Lift(
    _UniffiHelpers.RustCall(
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_get_memory_usage(ref _status)
));
}
    
    /// <summary>
    /// The native result is lifted into a C# string through the string converter.
    /// </summary>
    public static string GetVersion()  {
            return FfiConverterString.INSTANCE.Lift(
    _UniffiHelpers.RustCall(
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_get_version(ref _status)
));
}
    
    /// <summary>
    /// Errors reported by the native side are thrown through the JalnoTecError converter, the same
    /// way as Deinit.
    /// </summary>
    public static void Init()  {
        _UniffiHelpers.RustCallWithError(
        FfiConverterTypeJalnoTecError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_init(ref _status)
);
}
    
    /// <summary>
    /// Both the level and the callback object are lowered, each through its own converter, before
    /// the native set-log-callback function is called.
    /// </summary>
    public static void SetLogCallback(LogLevel maxLevel, LogCallback callback) {
        _UniffiHelpers.RustCallWithError(
        FfiConverterTypeJalnoTecError.INSTANCE,
        (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_jalnotec_fn_func_set_log_callback(
        FfiConverterTypeLogLevel.INSTANCE.Lower(maxLevel), 
        FfiConverterTypeLogCallback.INSTANCE.Lower(callback), ref _status)
);
}
    
    
}
#pragma warning restore 219, 8625
