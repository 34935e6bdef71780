/*
 * Connects pin lookup to the native vinis library. Each VinisMethods call lowers its managed
 * arguments through FfiConverter singletons, runs the native function inside a _UniffiHelpers call
 * that carries a UniffiRustCallStatus by reference, and lifts the result back. Only
 * NewMemoryCache, FindPinsWithTime and FlushCache check _native and route to MemoryVinis when
 * loading failed. The interfaces describe cache and client objects handed across the boundary. The
 * collection converters write a 4-byte count followed by each element onto a BigEndianStream, and
 * AllocationSize predicts how many bytes Write will produce.
 */
namespace uniffi.vinis;

using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Linq;
/// <summary>
/// Sequential layout keeps the fields in declared order, length and then the data pointer, so the
/// struct can be marshaled as a plain C struct.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct ForeignBytes
{
    public int length;
    public IntPtr data;
}

/// <summary>
/// Turns the error buffer of a failed native call into an exception of type E. The constraint
/// guarantees that whatever Lift returns can be thrown.
/// </summary>
internal interface CallStatusErrorHandler<E> where E : Exception
{
    E Lift(RustBuffer error_buf);
}

/// <summary>
/// Every method follows the same lower, call, lift pattern. Because TryLoad reports failure instead
/// of throwing and the flag is static readonly, the fallback decision is made once for the whole
/// process.
/// </summary>
internal static class VinisMethods {
    // The native library when it can be loaded, otherwise the in-memory stand-in (stubs/Vinis).
    private static readonly bool _native = NativeLibrary.TryLoad("vinis", typeof(VinisMethods).Assembly, null, out _);

    /// <summary>
    /// Wraps a managed PdpCacheDelegate as a native cache. It has no _native check, so it always
    /// calls into _UniFFILib, even when loading failed.
    /// </summary>
    public static PdpCache NewCustomCache(PdpCacheDelegate @delegate) {
        return FfiConverterTypePdpCache.INSTANCE.Lift(
    _UniffiHelpers.RustCall( /* Corresponds to the `IntPtr` Rust type. */(
    ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_new_custom_cache(

        FfiConverterTypePdpCacheDelegate.INSTANCE.Lower(@delegate), ref status)
    ));
    }

    /// <summary>
    /// When _native is false this returns a cache built by MemoryVinis, so callers get a PdpCache
    /// either way.
    /// </summary>
    public static PdpCache NewMemoryCache() {
        if (!_native) return MemoryVinis.NewMemoryCache();
        return FfiConverterTypePdpCache.INSTANCE.Lift(
    _UniffiHelpers.RustCall( /* Corresponds to the `IntPtr` Rust type. */(
    ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_new_memory_cache(

        ref status)
    ));
    }

    /// <summary>
    /// The path is lowered through FfiConverterString. There is no MemoryVinis route here.
    /// </summary>
    public static PdpCache NewSqliteCache(string path) {
        return FfiConverterTypePdpCache.INSTANCE.Lift(
    _UniffiHelpers.RustCall( /* Corresponds to the `IntPtr` Rust type. */(
    ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_new_sqlite_cache(
        FfiConverterString.INSTANCE.Lower(path), ref status)
    ));
    }

    /// <summary>
    /// The result is lifted through the optional converter, so the return type admits null and
    /// callers must check it before use.
    /// </summary>
    public static PdpResponse? ParseResponse(byte[] response) {
        return FfiConverterOptionalTypePdpResponse.INSTANCE.Lift(
        _UniffiHelpers.RustCall( /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_parse_response(
        FfiConverterByteArray.INSTANCE.Lower(response), ref status)
        ));
    }

    /// <summary>
    /// The query and the whole response list go across in one call. The list is serialized by
    /// FfiConverterSequenceTypePdpResponse, defined below, as a count followed by each response.
    /// </summary>
    public static Pins CollectPins(PinQuery query, List<PdpResponse> responses) {
        return FfiConverterTypePins.INSTANCE.Lift(
        _UniffiHelpers.RustCall( /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_collect_pins(
            FfiConverterTypePinQuery.INSTANCE.Lower(query),
        FfiConverterSequenceTypePdpResponse.INSTANCE.Lower(responses), ref status)
        ));
    }

    /// <summary>
    /// The native result travels as an int8 and FfiConverterBoolean turns it back into a bool.
    /// </summary>
    public static bool ValidateResponse(PdpRequest request, PdpResponse response) {
        return FfiConverterBoolean.INSTANCE.Lift(
        _UniffiHelpers.RustCall( /* Corresponds to the `int8_t` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_validate_response(
            FfiConverterTypePdpRequest.INSTANCE.Lower(request),
            FfiConverterTypePdpResponse.INSTANCE.Lower(response), ref status)
        ));
    }

    /// <summary>
    /// useAuxKey is lowered alongside the query. The nullable result means not every query yields a
    /// request.
    /// </summary>
    public static PdpRequest? ConstructRequest(PinQuery query, bool useAuxKey) {
        return FfiConverterOptionalTypePdpRequest.INSTANCE.Lift(
        _UniffiHelpers.RustCall( /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_construct_request(
            FfiConverterTypePinQuery.INSTANCE.Lower(query),
        FfiConverterBoolean.INSTANCE.Lower(useAuxKey), ref status)
        ));
    }

    /// <summary>
    /// Certificate bytes go in and extracted bytes come out, both through FfiConverterByteArray.
    /// Nothing here checks _native.
    /// </summary>
    public static byte[] ExtractSubPubKeyInfo(byte[] certificate) {
        return FfiConverterByteArray.INSTANCE.Lift(
        _UniffiHelpers.RustCall( /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_extract_sub_pub_key_info(
        FfiConverterByteArray.INSTANCE.Lower(certificate), ref status)
        ));
    }

    /// <summary>
    /// Uses RustCallWithError with FfiConverterTypeVinisFailure, so an error status from the native
    /// function is lifted into that converter's error type. Methods using plain RustCall have no
    /// such typed error handling.
    /// </summary>
    public static Pins FindPins(PdpCache cache, PdpClient client, PinQuery query) {
        return FfiConverterTypePins.INSTANCE.Lift(
        _UniffiHelpers.RustCallWithError(FfiConverterTypeVinisFailure.INSTANCE, /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_find_pins(
            FfiConverterTypePdpCache.INSTANCE.Lower(cache),
            FfiConverterTypePdpClient.INSTANCE.Lower(client),
            FfiConverterTypePinQuery.INSTANCE.Lower(query), ref status)
        ));
    }

    /// <summary>
    /// Same argument order and error handling as FindPins; only the native entry point differs.
    /// </summary>
    public static Pins FindPinsForceUpdate(PdpCache cache, PdpClient client, PinQuery query) {
        return FfiConverterTypePins.INSTANCE.Lift(
        _UniffiHelpers.RustCallWithError(FfiConverterTypeVinisFailure.INSTANCE, /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_find_pins_force_update(
            FfiConverterTypePdpCache.INSTANCE.Lower(cache),
            FfiConverterTypePdpClient.INSTANCE.Lower(client),
            FfiConverterTypePinQuery.INSTANCE.Lower(query), ref status)
        ));
    }

    /// <summary>
    /// The only lookup with a MemoryVinis route. unixTs and forceUpdate are handed unchanged to
    /// whichever path runs.
    /// </summary>
    public static Pins FindPinsWithTime(PdpCache cache, PdpClient client, PinQuery query, ulong unixTs, bool forceUpdate) {
        if (!_native) return MemoryVinis.FindPinsWithTime(cache, client, query, unixTs, forceUpdate);
        return FfiConverterTypePins.INSTANCE.Lift(
        _UniffiHelpers.RustCallWithError(FfiConverterTypeVinisFailure.INSTANCE, /* Corresponds to the `RustBuffer` Rust type. */(
        ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_find_pins_with_time(
            FfiConverterTypePdpCache.INSTANCE.Lower(cache),
            FfiConverterTypePdpClient.INSTANCE.Lower(client),
            FfiConverterTypePinQuery.INSTANCE.Lower(query),
            FfiConverterUInt64.INSTANCE.Lower(unixTs),
            FfiConverterBoolean.INSTANCE.Lower(forceUpdate), ref status)
        ));
    }

    /// <summary>
    /// Nothing is returned, so the lambda only lowers the cache and passes the status. An error
    /// status is still lifted through FfiConverterTypeVinisFailure. When _native is false,
    /// MemoryVinis flushes the cache instead.
    /// </summary>
    public static void FlushCache(PdpCache cache) {
        if (!_native) { MemoryVinis.FlushCache(cache); return; }
        _UniffiHelpers.RustCallWithError(FfiConverterTypeVinisFailure.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_vinis_fn_func_flush_cache(
        FfiConverterTypePdpCache.INSTANCE.Lower(cache), ref _status)
    );
    }

    /// <summary>
    /// The version string is lifted from a returned buffer. No arguments are lowered.
    /// </summary>
    public static string GetVersion() {
        return FfiConverterString.INSTANCE.Lift(
    _UniffiHelpers.RustCall( /* Corresponds to the `RustBuffer` Rust type. */(
    ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_get_version(

        ref status)
    ));
    }

    /// <summary>
    /// The native uint64 is lifted through FfiConverterUInt64 unchanged.
    /// </summary>
    public static ulong GetMemoryUsage() {
        return FfiConverterUInt64.INSTANCE.Lift(
    _UniffiHelpers.RustCall( /* Corresponds to the `uint64_t` Rust type. */(
    ref UniffiRustCallStatus status) => _UniFFILib.uniffi_vinis_fn_func_get_memory_usage(

        ref status)
    ));
    }
}

/// <summary>
/// Same four members in the same order as the public PinSource, so the underlying values 0 to 3
/// line up by position.
/// </summary>
internal enum PinSource {
    MemoryCache,
    SqliteCache,
    PdpServer,
    Other
}

/// <summary>
/// A cache that answers a query with a CacheEntry and records each request together with its
/// response.
/// </summary>
interface IPdpCache {
    public CacheEntry Lookup(PinQuery query);
    public void Update(PdpRequest request, PdpResponse response);
}

/// <summary>
/// Same Lookup and Update shape as IPdpCache, plus Flush. An implementation of this is what
/// NewCustomCache wraps.
/// </summary>
interface PdpCacheDelegate {
    public CacheEntry Lookup(PinQuery query);
    public void Update(PdpRequest request, PdpResponse response);
    public void Flush();
}

/// <summary>
/// ExecuteRequest returns the raw reply as bytes, the same byte[] form that ParseResponse accepts.
/// </summary>
interface PdpClient {
    public byte[] ExecuteRequest(PdpRequest request);
    public bool UsingAuxKey();
    public void SetUrl(string url);
    public void SetTimeout(uint timeoutMs);
}

/// <summary>
/// Serializes List&lt;PdpPin&gt; as a 4-byte count and then each pin, written by
/// FfiConverterTypePdpPin in list order.
/// </summary>
internal class FfiConverterSequenceTypePdpPin: FfiConverterRustBuffer<List<PdpPin>> {
    public static FfiConverterSequenceTypePdpPin INSTANCE = new FfiConverterSequenceTypePdpPin();

    /// <summary>
    /// Reads the count first and uses it as the initial capacity. Each item consumes its own bytes
    /// from the stream, so items are read back in the order they were written.
    /// </summary>
    public override List<PdpPin> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<PdpPin>(length);
        Func<BigEndianStream, PdpPin> readItem = FfiConverterTypePdpPin.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(readItem(stream));
        }
        return result;
    }

    /// <summary>
    /// Adds 4 bytes for the count to the sum of every element's size. For example, pins of 10 and
    /// 14 bytes give 4 + 24 = 28. A null list costs only the 4 count bytes, which matches the lone
    /// zero count Write emits for null.
    /// </summary>
    public override int AllocationSize(List<PdpPin> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        Func<PdpPin, int> allocationSizeFn = FfiConverterTypePdpPin.INSTANCE.AllocationSize;
        int sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
    }

    /// <summary>
    /// The count is written before any element so Read knows how many items to loop over. Null is
    /// written as count 0, which Read turns back into an empty list rather than null.
    /// </summary>
    public override void Write(List<PdpPin> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        Action<PdpPin, BigEndianStream> writerFn = FfiConverterTypePdpPin.INSTANCE.Write;
                value.ForEach((item) => {
                writerFn(item, stream);

        });
    }
}

/// <summary>
/// Same layout as the pin sequence converter, applied to PdpResponse. CollectPins uses this
/// converter for its response list.
/// </summary>
internal class FfiConverterSequenceTypePdpResponse: FfiConverterRustBuffer<List<PdpResponse>> {
    public static FfiConverterSequenceTypePdpResponse INSTANCE = new FfiConverterSequenceTypePdpResponse();

    public override List<PdpResponse> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<PdpResponse>(length);
        Func<BigEndianStream, PdpResponse> readItem = FfiConverterTypePdpResponse.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(readItem(stream));
        }
        return result;
    }

    /// <summary>
    /// An empty list costs 4 bytes. Three responses of 20 bytes each cost 4 + 60 = 64.
    /// </summary>
    public override int AllocationSize(List<PdpResponse> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        Func<PdpResponse, int> allocationSizeFn = FfiConverterTypePdpResponse.INSTANCE.AllocationSize;
        int sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
    }

    /// <summary>
    /// Elements go out in list order, so index positions survive the round trip through Read.
    /// </summary>
    public override void Write(List<PdpResponse> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        Action<PdpResponse, BigEndianStream> writerFn = FfiConverterTypePdpResponse.INSTANCE.Write;
                value.ForEach((item) => {
                writerFn(item, stream);

        });
    }
}

/// <summary>
/// Same count-then-items layout, applied to VinisFailureInfo lists.
/// </summary>
internal class FfiConverterSequenceTypeVinisFailureInfo: FfiConverterRustBuffer<List<VinisFailureInfo>> {
    public static FfiConverterSequenceTypeVinisFailureInfo INSTANCE = new FfiConverterSequenceTypeVinisFailureInfo();

    public override List<VinisFailureInfo> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new List<VinisFailureInfo>(length);
        Func<BigEndianStream, VinisFailureInfo> readItem = FfiConverterTypeVinisFailureInfo.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            result.Add(readItem(stream));
        }
        return result;
    }

    public override int AllocationSize(List<VinisFailureInfo> value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        Func<VinisFailureInfo, int> allocationSizeFn = FfiConverterTypeVinisFailureInfo.INSTANCE.AllocationSize;
        int sizeForItems = value.Sum(item => allocationSizeFn(item));
        return sizeForLength + sizeForItems;
    }

    public override void Write(List<VinisFailureInfo> value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }
        stream.WriteInt(value.Count);
        Action<VinisFailureInfo, BigEndianStream> writerFn = FfiConverterTypeVinisFailureInfo.INSTANCE.Write;
                value.ForEach((item) => {
                writerFn(item, stream);

        });
    }
}


/// <summary>
/// A map is written as a 4-byte entry count, then key before value for each entry, both as strings.
/// </summary>
internal class FfiConverterDictionaryStringString: FfiConverterRustBuffer<Dictionary<string, string>> {
    public static FfiConverterDictionaryStringString INSTANCE = new FfiConverterDictionaryStringString();

    /// <summary>
    /// Entries are stored through the indexer, so a repeated key keeps the last value read and the
    /// result can hold fewer entries than the count says.
    /// </summary>
    public override Dictionary<string, string> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new Dictionary<string, string>(length);
        Func<BigEndianStream, string>? readKey = FfiConverterString.INSTANCE.Read;
                Func<BigEndianStream, string>? readValue = FfiConverterString.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            var key = readKey(stream);
            var val = readValue(stream);
            result[key] = val;
        }
        return result;
    }

    /// <summary>
    /// Each entry contributes its key size plus its value size. A null map costs only the 4 count
    /// bytes.
    /// </summary>
    public override int AllocationSize(Dictionary<string, string>? value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        Func<string, int> allocationKeySizeFn = FfiConverterString.INSTANCE.AllocationSize;
                Func<string, int> allocationKValueSizeFn = FfiConverterString.INSTANCE.AllocationSize;
        int sizeForItems = value.Sum(item =>
            allocationKeySizeFn(item.Key) + allocationKValueSizeFn(item.Value)
        );
        return sizeForLength + sizeForItems;
    }

    /// <summary>
    /// Entries follow the dictionary's enumeration order. Read depends only on each key being
    /// directly followed by its value, not on the order of entries.
    /// </summary>
    public override void Write(Dictionary<string, string>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        Action<string, BigEndianStream> writeKeyFn = FfiConverterString.INSTANCE.Write;
                Action<string, BigEndianStream> writeValueFn = FfiConverterString.INSTANCE.Write;
        stream.WriteInt(value.Count);
        foreach (var item in value) {
            writeKeyFn(item.Key, stream);
            writeValueFn(item.Value, stream);
        }
    }
}

/// <summary>
/// String keys paired with Pin values, using the same layout as the string-to-string map.
/// </summary>
internal class FfiConverterDictionaryStringTypePin: FfiConverterRustBuffer<Dictionary<string, Pin>> {
    public static FfiConverterDictionaryStringTypePin INSTANCE = new FfiConverterDictionaryStringTypePin();

    /// <summary>
    /// A duplicate key overwrites the earlier Pin rather than throwing, because values are assigned
    /// through the indexer.
    /// </summary>
    public override Dictionary<string, Pin> Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var result = new Dictionary<string, Pin>(length);
        Func<BigEndianStream, string>? readKey = FfiConverterString.INSTANCE.Read;
                Func<BigEndianStream, Pin>? readValue = FfiConverterTypePin.INSTANCE.Read;
        for (int i = 0; i < length; i++) {
            var key = readKey(stream);
            var val = readValue(stream);
            result[key] = val;
        }
        return result;
    }

    /// <summary>
    /// Adds 4 bytes for the count to each key's string size plus each Pin's own size from
    /// FfiConverterTypePin.
    /// </summary>
    public override int AllocationSize(Dictionary<string, Pin>? value) {
        const int sizeForLength = 4;
        if (value == null) {
            return sizeForLength;
        }

        Func<string, int> allocationKeySizeFn = FfiConverterString.INSTANCE.AllocationSize;
                Func<Pin, int> allocationKValueSizeFn = FfiConverterTypePin.INSTANCE.AllocationSize;
        int sizeForItems = value.Sum(item =>
            allocationKeySizeFn(item.Key) + allocationKValueSizeFn(item.Value)
        );
        return sizeForLength + sizeForItems;
    }

    /// <summary>
    /// Null is written as an empty map, so Read returns an empty dictionary, not null.
    /// </summary>
    public override void Write(Dictionary<string, Pin>? value, BigEndianStream stream) {
        if (value == null) {
            stream.WriteInt(0);
            return;
        }

        Action<string, BigEndianStream> writeKeyFn = FfiConverterString.INSTANCE.Write;
                Action<Pin, BigEndianStream> writeValueFn = FfiConverterTypePin.INSTANCE.Write;
        stream.WriteInt(value.Count);
        foreach (var item in value) {
            writeKeyFn(item.Key, stream);
            writeValueFn(item.Value, stream);
        }
    }
}
