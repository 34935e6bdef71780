using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace uniffi.vinis;

/// <summary>
/// What a cache knows for a query: the stored responses, the domains it has none for, and
/// whether the answer is complete.
/// </summary>
internal record CacheEntry (
    List<PdpResponse> responses, 
    List<string> missingDomains, 
    bool complete
);

internal class PdpCache: IPdpCache, IDisposable {
    protected IntPtr pointer;
    private int _wasDestroyed = 0;
    private long _callCounter = 1;

    public PdpCache(IntPtr pointer) {
        this.pointer = pointer;
    }

    ~PdpCache() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            _UniFFILib.uniffi_vinis_fn_free_pdpcache(this.pointer, ref status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
            return _UniFFILib.uniffi_vinis_fn_clone_pdpcache(this.pointer, ref status);
        });
    }

    public void Destroy() {
        // Only allow a single call to this method.
        if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
            // This decrement always matches the initial count of 1 given at creation time.
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        long count;
        do {
            count = Interlocked.Read(ref _callCounter);
            if (count == 0L) throw new System.ObjectDisposedException(String.Format("'{0}' object has already been destroyed", this.GetType().Name));
            if (count == long.MaxValue) throw new System.OverflowException(String.Format("'{0}' call counter would overflow", this.GetType().Name));
        } while (Interlocked.CompareExchange(ref _callCounter, count + 1, count) != count);
    }

    private void DecrementCallCounter() {
        // This decrement always matches the increment we performed above.
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        }
        finally {
            DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<IntPtr, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        }
        finally {
            DecrementCallCounter();
        }
    }

    public CacheEntry Lookup(PinQuery query) {
        return CallWithPointer(thisPtr => FfiConverterTypeCacheEntry.INSTANCE.Lift(
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_vinis_fn_method_pdpcache_lookup(thisPtr, FfiConverterTypePinQuery.INSTANCE.Lower(query), ref _status)
            )));
    }

    public void Update(PdpRequest request, PdpResponse response) {
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_vinis_fn_method_pdpcache_update(thisPtr, FfiConverterTypePdpRequest.INSTANCE.Lower(request), FfiConverterTypePdpResponse.INSTANCE.Lower(response), ref _status)
            ));
    }
}

internal class FfiConverterTypePdpCache: FfiConverter<PdpCache, IntPtr> {
    public static FfiConverterTypePdpCache INSTANCE = new FfiConverterTypePdpCache();

    public override IntPtr Lower(PdpCache value) {
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override PdpCache Lift(IntPtr value) {
        return new PdpCache(value);
    }

    public override PdpCache Read(BigEndianStream stream) {
        return Lift(new IntPtr((long)stream.ReadULong()));
    }

    public override int AllocationSize(PdpCache value) {
        return 8;
    }

    public override void Write(PdpCache value, BigEndianStream stream) {
        stream.WriteULong((ulong)Lower(value).ToInt64());
    }
}

/// <summary>
/// Callback interfaces cross the boundary as handles into a map of the managed objects; the
/// library calls back through the vtable registered below and frees the handle when done.
/// </summary>
internal class FfiConverterTypeCallbackInterface<CallbackInterface>: FfiConverter<CallbackInterface, ulong> where CallbackInterface: notnull {
    ConcurrentHandleMap<CallbackInterface> handleMap = new ConcurrentHandleMap<CallbackInterface>();

    public void Drop(ulong handle) {
        handleMap.Remove(handle);
    }

    public override CallbackInterface Lift(ulong handle) {
        return handleMap.Get(handle);
    }

    public override CallbackInterface Read(BigEndianStream stream) {
        return Lift(stream.ReadULong());
    }

    public override ulong Lower(CallbackInterface value) {
        return handleMap.Insert(value);
    }

    public override int AllocationSize(CallbackInterface value) {
        return 8;
    }

    public override void Write(CallbackInterface value, BigEndianStream stream) {
        stream.WriteULong(Lower(value));
    }
}

internal class FfiConverterTypePdpCacheDelegate: FfiConverterTypeCallbackInterface<PdpCacheDelegate> {
    public static FfiConverterTypePdpCacheDelegate INSTANCE = new FfiConverterTypePdpCacheDelegate();
}

internal class FfiConverterTypePdpClient: FfiConverterTypeCallbackInterface<PdpClient> {
    public static FfiConverterTypePdpClient INSTANCE = new FfiConverterTypePdpClient();
}

internal static class UniffiCallbackHelpers {
    // Runs a callback method and reports its outcome through the call status: a VinisFailure as
    // an error (code 1) carrying the lowered failure, anything else as a panic carrying its message.
    public static void Invoke(ref UniffiRustCallStatus status, Action body, bool typedError) {
        try {
            body();
        } catch (VinisFailure e) when (typedError) {
            status.code = 1;
            status.error_buf = FfiConverterTypeVinisFailure.INSTANCE.Lower(e);
        } catch (Exception e) {
            status.code = 2;
            status.error_buf = FfiConverterString.INSTANCE.Lower(e.ToString());
        }
    }
}

internal static class UniffiCallbackInterfacePdpCacheDelegate {
    static void Lookup(ulong handle, RustBuffer query, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () => {
            var result = FfiConverterTypePdpCacheDelegate.INSTANCE.Lift(handle).Lookup(FfiConverterTypePinQuery.INSTANCE.Lift(query));
            Marshal.StructureToPtr(FfiConverterTypeCacheEntry.INSTANCE.Lower(result), outReturn, false);
        }, true);
    }

    static void Update(ulong handle, RustBuffer request, RustBuffer response, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () =>
            FfiConverterTypePdpCacheDelegate.INSTANCE.Lift(handle).Update(FfiConverterTypePdpRequest.INSTANCE.Lift(request), FfiConverterTypePdpResponse.INSTANCE.Lift(response)), true);
    }

    static void Flush(ulong handle, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () => FfiConverterTypePdpCacheDelegate.INSTANCE.Lift(handle).Flush(), true);
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypePdpCacheDelegate.INSTANCE.Drop(handle);
    }

    // The delegates and the vtable are kept for the life of the process: the library holds their pointers.
    static _UniFFILib.UniffiCallbackInterfacePdpCacheDelegateMethod0 _m0 = Lookup;
    static _UniFFILib.UniffiCallbackInterfacePdpCacheDelegateMethod1 _m1 = Update;
    static _UniFFILib.UniffiCallbackInterfacePdpCacheDelegateMethod2 _m2 = Flush;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfacePdpCacheDelegate {
            lookup = Marshal.GetFunctionPointerForDelegate(_m0),
            update = Marshal.GetFunctionPointerForDelegate(_m1),
            flush = Marshal.GetFunctionPointerForDelegate(_m2),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_vinis_fn_init_callback_vtable_pdpcachedelegate(ptr);
    }
}

internal static class UniffiCallbackInterfacePdpClient {
    static void ExecuteRequest(ulong handle, RustBuffer request, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () => {
            var result = FfiConverterTypePdpClient.INSTANCE.Lift(handle).ExecuteRequest(FfiConverterTypePdpRequest.INSTANCE.Lift(request));
            Marshal.StructureToPtr(FfiConverterByteArray.INSTANCE.Lower(result), outReturn, false);
        }, true);
    }

    static void UsingAuxKey(ulong handle, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () =>
            Marshal.WriteByte(outReturn, (byte)FfiConverterBoolean.INSTANCE.Lower(FfiConverterTypePdpClient.INSTANCE.Lift(handle).UsingAuxKey())), false);
    }

    static void SetUrl(ulong handle, RustBuffer url, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () => FfiConverterTypePdpClient.INSTANCE.Lift(handle).SetUrl(FfiConverterString.INSTANCE.Lift(url)), false);
    }

    static void SetTimeout(ulong handle, uint timeoutMs, IntPtr outReturn, ref UniffiRustCallStatus status) {
        UniffiCallbackHelpers.Invoke(ref status, () => FfiConverterTypePdpClient.INSTANCE.Lift(handle).SetTimeout(timeoutMs), false);
    }

    static void UniffiFree(ulong handle) {
        FfiConverterTypePdpClient.INSTANCE.Drop(handle);
    }

    static _UniFFILib.UniffiCallbackInterfacePdpClientMethod0 _m0 = ExecuteRequest;
    static _UniFFILib.UniffiCallbackInterfacePdpClientMethod1 _m1 = UsingAuxKey;
    static _UniFFILib.UniffiCallbackInterfacePdpClientMethod2 _m2 = SetUrl;
    static _UniFFILib.UniffiCallbackInterfacePdpClientMethod3 _m3 = SetTimeout;
    static _UniFFILib.UniffiCallbackInterfaceFree _free = UniffiFree;

    public static void Register() {
        var vtable = new _UniFFILib.UniffiVTableCallbackInterfacePdpClient {
            executeRequest = Marshal.GetFunctionPointerForDelegate(_m0),
            usingAuxKey = Marshal.GetFunctionPointerForDelegate(_m1),
            setUrl = Marshal.GetFunctionPointerForDelegate(_m2),
            setTimeout = Marshal.GetFunctionPointerForDelegate(_m3),
            uniffiFree = Marshal.GetFunctionPointerForDelegate(_free),
        };
        var ptr = Marshal.AllocHGlobal(Marshal.SizeOf(vtable));
        Marshal.StructureToPtr(vtable, ptr, false);
        _UniFFILib.uniffi_vinis_fn_init_callback_vtable_pdpclient(ptr);
    }
}
