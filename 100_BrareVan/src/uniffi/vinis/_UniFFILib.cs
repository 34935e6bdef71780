/*
 * Declares the entry points of the native "vinis" library, along with the delegate and struct
 * layouts that cross the boundary, and checks on first use that the loaded library matches these
 * declarations. Touching any static member runs the static constructor first. It compares the
 * contract version, then one checksum per function and callback method, and only then calls
 * Register on the two callback interface types. Serialized arguments and results travel as
 * RustBuffer values, native objects as IntPtr, C#-side callback objects as ulong handles, and each
 * call's outcome comes back through a UniffiRustCallStatus passed by ref. Buffers and pointers
 * returned here belong to the caller until released through the matching free function.
 */
namespace uniffi.vinis;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// Static library containing helpers for calling into the Rust library.
internal static class _UniFFILib
{
    /// <summary>
    /// Returns another pointer to the same native cache object that ptr refers to. Each pointer
    /// obtained this way is a separate reference that needs its own call to
    /// uniffi_vinis_fn_free_pdpcache. Check the status before using the result, because a failed
    /// call leaves the returned pointer meaningless.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_vinis_fn_clone_pdpcache(
        IntPtr ptr, 
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Releases one reference to the native cache object. Call it exactly once per pointer held:
    /// using the pointer afterwards, or freeing it twice, hands the native side memory it no longer
    /// owns. It returns nothing, so a failure shows up only in the status.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_vinis_fn_free_pdpcache(
        IntPtr ptr, 
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Looks up a serialized query in the cache that ptr points to. The query goes in as a
    /// RustBuffer and the answer comes back as a new RustBuffer, which the caller must read and
    /// then release with ffi_vinis_rustbuffer_free. If the status reports an error, the returned
    /// buffer holds no answer.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_method_pdpcache_lookup(
        IntPtr ptr,
        RustBuffer query,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Stores a serialized request together with its serialized response in the cache that ptr
    /// points to. There is no return value, so a failed update is visible only through the status,
    /// and callers that skip the status check lose the error silently.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_vinis_fn_method_pdpcache_update(
        IntPtr ptr,
        RustBuffer request,
        RustBuffer response,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Hands the native side a pointer to a UniffiVTableCallbackInterfacePdpCacheDelegate so it can
    /// call C# code for custom caches. It takes no status argument, so it has no way to report a
    /// bad table. The static constructor calls it indirectly through Register, after the version
    /// and checksum checks have passed.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_vinis_fn_init_callback_vtable_pdpcachedelegate(IntPtr vtable);
    /// <summary>
    /// Does the same as the line above, but for the PdpClient callback table, whose layout is
    /// UniffiVTableCallbackInterfacePdpClient.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_vinis_fn_init_callback_vtable_pdpclient(IntPtr vtable);
    /// <summary>
    /// Takes a query and a set of responses, both serialized, and returns a serialized result. It
    /// needs neither a cache pointer nor a client handle, so it runs only on the data passed in.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_collect_pins(
        RustBuffer query,
        RustBuffer responses,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Builds a serialized request from a query. A .NET bool cannot cross here directly, so the
    /// boolean flag is passed as an sbyte.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_construct_request(
        RustBuffer query,
        sbyte useAuxKey,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Takes a serialized certificate and returns a new buffer holding the extracted value, or an
    /// error in the status.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_extract_sub_pub_key_info(
        RustBuffer certificate,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// The cache is a native pointer from one of the new_*_cache functions. The client is a ulong
    /// handle that the native side uses to reach a C# object through the PdpClient vtable. That
    /// object must stay registered under this handle for the length of the call.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_find_pins(
        IntPtr cache,
        ulong client,
        RustBuffer query,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Has the same arguments and the same ownership rules as uniffi_vinis_fn_func_find_pins. Only
    /// the native behaviour behind the entry point differs.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_find_pins_force_update(
        IntPtr cache,
        ulong client,
        RustBuffer query,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Extends the two functions above with an explicit unixTs and a forceUpdate flag, which is
    /// carried as an sbyte like the other booleans here. The other two therefore take no time
    /// value.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_find_pins_with_time(
        IntPtr cache,
        ulong client,
        RustBuffer query,
        ulong unixTs,
        sbyte forceUpdate,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Clears the cache behind the given pointer. The pointer stays valid afterwards and still has
    /// to be freed separately.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_vinis_fn_func_flush_cache(
        IntPtr cache,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Returns a plain ulong, so unlike most calls here the result owns no buffer that needs
    /// freeing. The status still has to be checked.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ulong uniffi_vinis_fn_func_get_memory_usage(
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Returns the version as a new RustBuffer, which the caller reads and then releases.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_get_version(
        ref UniffiRustCallStatus _uniffi_out_err
    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_vinis_fn_func_new_custom_cache(
        ulong @delegate,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Returns a pointer to a new cache that lives in native memory. It needs no arguments and must
    /// eventually be released with uniffi_vinis_fn_free_pdpcache.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_vinis_fn_func_new_memory_cache(
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// The file path is passed as a serialized RustBuffer rather than as a .NET string. The
    /// returned pointer follows the same free rule as the other caches.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_vinis_fn_func_new_sqlite_cache(
        RustBuffer path,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Turns a serialized response into a serialized result in a new buffer, reporting failure
    /// through the status.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_vinis_fn_func_parse_response(
        RustBuffer response,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Compares a request with a response and returns the verdict as an sbyte boolean. Check the
    /// status first, because on error the returned byte carries no verdict.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte uniffi_vinis_fn_func_validate_response(
        RustBuffer request,
        RustBuffer response,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Asks the native allocator for a buffer of the given size. Memory for these buffers has to
    /// come from the native side, because it also frees them.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_vinis_rustbuffer_alloc(
        ulong size,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Copies bytes that are held by .NET memory into a buffer owned by the native side, so that
    /// the data outlives the managed memory it came from.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_vinis_rustbuffer_from_bytes(
        ForeignBytes bytes,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Releases a buffer that the native side allocated, including buffers returned by the calls
    /// above. Freeing the same buffer twice, or using it after freeing, corrupts native memory.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rustbuffer_free(
        RustBuffer buf,
        ref UniffiRustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Takes the buffer by value and returns a buffer with room for additional more bytes. Only the
    /// returned value may be used afterwards, since the storage may have moved.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_vinis_rustbuffer_reserve(
        RustBuffer buf,
        ulong additional,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// The native side calls this when it drops a callback handle, so the C# side can release
    /// whatever it keeps for that handle. As with every delegate used as a function pointer, the
    /// delegate instance must stay reachable from managed code, or the garbage collector can
    /// reclaim it while native code still holds the pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceFree(
        ulong handle
    );

    /// <summary>
    /// Fills the lookup slot of the cache delegate table. It receives the object handle and the
    /// serialized query, writes its result through uniffiOutReturn, and reports failure by setting
    /// uniffiCallStatus instead of throwing across the boundary.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpCacheDelegateMethod0(
        ulong uniffiHandle,
        RustBuffer query,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Fills the update slot. It receives a serialized request and response for the object behind
    /// uniffiHandle, and any error goes back through uniffiCallStatus.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpCacheDelegateMethod1(
        ulong uniffiHandle,
        RustBuffer request,
        RustBuffer response,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Fills the flush slot. It takes only the handle, so the whole outcome travels through
    /// uniffiOutReturn and uniffiCallStatus.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpCacheDelegateMethod2(
        ulong uniffiHandle,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Fills the executeRequest slot of the client table. It receives a serialized request for the
    /// client behind uniffiHandle and writes the reply through uniffiOutReturn.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpClientMethod0(
        ulong uniffiHandle,
        RustBuffer request,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Fills the usingAuxKey slot. Apart from the handle there is no input, and the answer is
    /// written through uniffiOutReturn.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpClientMethod1(
        ulong uniffiHandle,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Fills the setUrl slot. The URL arrives as a serialized RustBuffer, not as a .NET string.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpClientMethod2(
        ulong uniffiHandle,
        RustBuffer url,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Fills the setTimeout slot. The timeout arrives as a plain uint in milliseconds, so it needs
    /// no deserialization.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfacePdpClientMethod3(
        ulong uniffiHandle,
        uint timeoutMs,
        IntPtr uniffiOutReturn,
        ref UniffiRustCallStatus uniffiCallStatus
    );

    /// <summary>
    /// Sequential layout keeps the fields in the order they are declared, and that is the order the
    /// native side reads the function pointers in. Reordering, adding or removing a field would
    /// send each native call to the wrong C# method.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfacePdpCacheDelegate
    {
            public IntPtr lookup;
            public IntPtr update;
            public IntPtr flush;
            /// <summary>
            /// The free slot comes after the method slots. It is filled with a function of the
            /// UniffiCallbackInterfaceFree shape.
            /// </summary>
            public IntPtr uniffiFree;
    }

    /// <summary>
    /// Uses the same layout rule as the cache delegate table. Its four method slots match the four
    /// PdpClient method delegates above, in the same order, followed by the free slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfacePdpClient
    {
            public IntPtr executeRequest;
            public IntPtr usingAuxKey;
            public IntPtr setUrl;
            public IntPtr setTimeout;
            public IntPtr uniffiFree;
    }

    /// <summary>
    /// The native side invokes this with the data value that was given to a poll call. The
    /// pollResult byte tells the waiting side whether to poll again or to move on to the matching
    /// complete call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiRustFutureContinuationCallback(
        ulong data,
        sbyte pollResult
    );

    /// <summary>
    /// Pairs a handle with the function pointer that releases it, so that a future started on the
    /// C# side can be dropped from the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFuture
    {
        public ulong handle;
        public IntPtr free;
    }

    /// <summary>
    /// Matches the free slot of UniffiForeignFuture. It receives the same handle that was stored
    /// next to it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureFree(ulong handle);

    /// <summary>
    /// Each struct of this kind pairs a result of one primitive type with a call status. A
    /// completion delegate then hands it back in a single argument, and the caller reads
    /// returnValue only when callStatus reports success.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU8
    {
        public byte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Receives the callbackData token together with the filled result struct. There is one such
    /// delegate for each result type declared below.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU8(ulong callbackData, UniffiForeignFutureStructU8 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI8
    {
        public sbyte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI8(ulong callbackData, UniffiForeignFutureStructI8 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU16
    {
        public ushort returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU16(ulong callbackData, UniffiForeignFutureStructU16 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI16
    {
        public short returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI16(ulong callbackData, UniffiForeignFutureStructI16 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU32
    {
        public uint returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU32(ulong callbackData, UniffiForeignFutureStructU32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI32
    {
        public int returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI32(ulong callbackData, UniffiForeignFutureStructI32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU64
    {
        public ulong returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU64(ulong callbackData, UniffiForeignFutureStructU64 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI64
    {
        public long returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI64(ulong callbackData, UniffiForeignFutureStructI64 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF32
    {
        public float returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF32(ulong callbackData, UniffiForeignFutureStructF32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF64
    {
        public double returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF64(ulong callbackData, UniffiForeignFutureStructF64 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructPointer
    {
        public IntPtr returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompletePointer(ulong callbackData, UniffiForeignFutureStructPointer result);

    /// <summary>
    /// For this variant the returnValue is a buffer that the receiver owns and must release after
    /// reading it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructRustBuffer
    {
        public RustBuffer returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteRustBuffer(ulong callbackData, UniffiForeignFutureStructRustBuffer result);

    /// <summary>
    /// A call with no result still has an outcome, so this variant keeps only the status field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructVoid
    {
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteVoid(ulong callbackData, UniffiForeignFutureStructVoid result);
    /// <summary>
    /// Drives a native future whose result is a u8. The callback pointer must point to a
    /// UniffiRustFutureContinuationCallback. The caller keeps polling until that callback reports
    /// ready, then calls the matching complete function, and finally the free function.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_u8(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    /// <summary>
    /// Requests cancellation of the future. The handle still has to be released with the matching
    /// free function afterwards.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_u8(
            IntPtr handle
        );
    /// <summary>
    /// Releases the future's handle. Call it once, after complete or cancel, and never use the
    /// handle again.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_u8(
            IntPtr handle
        );
    /// <summary>
    /// The same poll, cancel and free set repeats for each result type. Pass a handle only to the
    /// functions of its own type, because each type has its own entry points.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_i8(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_i8(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_i8(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_u16(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_u16(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_u16(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_i16(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_i16(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_i16(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_u32(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_u32(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_u32(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_i32(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_i32(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_i32(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_u64(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_u64(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_u64(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_i64(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_i64(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_i64(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_f32(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_f32(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_f32(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_f64(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_f64(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_f64(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_pointer(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_pointer(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_pointer(
            IntPtr handle
        );
    /// <summary>
    /// Futures that return a buffer use this set. The buffer comes out through
    /// ffi_vinis_rust_future_complete_rust_buffer, and the caller then releases it.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_rust_buffer(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_rust_buffer(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_rust_buffer(
            IntPtr handle
        );
    /// <summary>
    /// Futures with no result still go through poll, then complete, then free, so that their errors
    /// reach the status.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_poll_void(
            IntPtr handle, 
            IntPtr callback, 
            IntPtr callbackData
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_cancel_void(
            IntPtr handle
        );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_free_void(
            IntPtr handle
        );

    /// <summary>
    /// Reads the finished u8 result of a future once polling has reported ready, and fills the
    /// status with the future's outcome. The handle still needs its free call afterwards.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern byte ffi_vinis_rust_future_complete_u8(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte ffi_vinis_rust_future_complete_i8(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort ffi_vinis_rust_future_complete_u16(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern short ffi_vinis_rust_future_complete_i16(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_vinis_rust_future_complete_u32(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern int ffi_vinis_rust_future_complete_i32(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ulong ffi_vinis_rust_future_complete_u64(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern long ffi_vinis_rust_future_complete_i64(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern float ffi_vinis_rust_future_complete_f32(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern double ffi_vinis_rust_future_complete_f64(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    /// <summary>
    /// The pointer returned here is a native object reference that the caller then owns.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr ffi_vinis_rust_future_complete_pointer(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    /// <summary>
    /// The returned buffer belongs to the caller and has to be released after it has been read.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_vinis_rust_future_complete_rust_buffer(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );

    /// <summary>
    /// Returns nothing, so a future with no result reports success or failure only through the
    /// status.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_vinis_rust_future_complete_void(
            IntPtr handle,
            ref UniffiRustCallStatus _uniffi_out_err
        );
    /// <summary>
    /// Each checksum function returns a ushort that the library reports for one entry point.
    /// uniffiCheckApiChecksums compares these values with constants written into this class.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_collect_pins(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_construct_request(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_extract_sub_pub_key_info(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_find_pins(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_find_pins_force_update(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_find_pins_with_time(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_flush_cache(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_get_memory_usage(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_get_version(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_new_custom_cache(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_new_memory_cache(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_new_sqlite_cache(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_parse_response(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_func_validate_response(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpcache_lookup(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpcache_update(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpcachedelegate_lookup(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpcachedelegate_update(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpcachedelegate_flush(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpclient_execute_request(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpclient_using_aux_key(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpclient_set_url(

    );
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_vinis_checksum_method_pdpclient_set_timeout(

    );
    
    /// <summary>
    /// Returns the contract version that the loaded library was built for. The static constructor
    /// reads it first, before touching any other entry point.
    /// </summary>
    [DllImport("vinis", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_vinis_uniffi_contract_version(

    );
    
    /// <summary>
    /// Runs once, before the first access to any static member of this class, and that includes
    /// every extern call. If it throws, .NET wraps the exception in a TypeInitializationException,
    /// and every later use of the class throws again, so the class stays unusable for the life of
    /// the process.
    /// </summary>
    static _UniFFILib() {
        // The version is checked first. A library with a different contract may not export the
        // checksum functions in the expected form, so checking checksums before the version would
        // be unreliable.
        uniffiCheckContractApiVersion();
        uniffiCheckApiChecksums();
        // The callback tables are registered only after both checks pass, so no function pointers
        // are handed to a library that failed verification.
        UniffiCallbackInterfacePdpCacheDelegate.Register();
        UniffiCallbackInterfacePdpClient.Register();
        
    }
    
    /// <summary>
    /// Compares the version expected by these declarations with the one the library reports, and
    /// throws on any difference.
    /// </summary>
    private static void uniffiCheckContractApiVersion() {
        // Get the bindings contract version from our ComponentInterface
        uint bindings_contract_version = 26;
        // Get the scaffolding contract version by calling the into the dylib
        uint scaffolding_contract_version = ffi_vinis_uniffi_contract_version();
        // For example, if the library returns 25, then 25 != 26 and the exception message reads
        // "expected version `26`, library returned `25`". A library reporting 27 fails in the same
        // way, because the test is strict equality rather than a minimum version.
        if (bindings_contract_version != scaffolding_contract_version) {
            throw new UniffiContractVersionException("uniffi.vinis: uniffi bindings expected version `26`, library returned `" + scaffolding_contract_version + "`");
        }
    }

    /// <summary>
    /// Checks each entry point in turn and throws at the first value that differs. A library with
    /// several mismatches therefore reports only the earliest one in this order.
    /// </summary>
    private static void uniffiCheckApiChecksums() {
        
        // A single local variable is reused for every check. Each block overwrites it, compares it
        // with its own constant and throws a UniffiContractChecksumException that names the
        // function and both values.
        var checksum = uniffi_vinis_checksum_func_collect_pins();
        if (checksum != 21398) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_collect_pins` checksum `21398`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_construct_request();
        if (checksum != 6424) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_construct_request` checksum `6424`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_extract_sub_pub_key_info();
        if (checksum != 42995) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_extract_sub_pub_key_info` checksum `42995`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_find_pins();
        if (checksum != 51479) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_find_pins` checksum `51479`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_find_pins_force_update();
        if (checksum != 22279) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_find_pins_force_update` checksum `22279`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_find_pins_with_time();
        if (checksum != 9128) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_find_pins_with_time` checksum `9128`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_flush_cache();
        if (checksum != 2506) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_flush_cache` checksum `2506`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_get_memory_usage();
        if (checksum != 398) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_get_memory_usage` checksum `398`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_get_version();
        if (checksum != 57401) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_get_version` checksum `57401`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_new_custom_cache();
        if (checksum != 11529) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_new_custom_cache` checksum `11529`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_new_memory_cache();
        if (checksum != 61637) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_new_memory_cache` checksum `61637`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_new_sqlite_cache();
        if (checksum != 44441) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_new_sqlite_cache` checksum `44441`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_func_parse_response();
        if (checksum != 62928) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_parse_response` checksum `62928`, library returned `{checksum}`");
        }

        // The checks for free functions end here. The remaining checks cover methods on the cache
        // object and on the callback interfaces.
        checksum = uniffi_vinis_checksum_func_validate_response();
        if (checksum != 36059) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_func_validate_response` checksum `36059`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpcache_lookup();
        if (checksum != 18422) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpcache_lookup` checksum `18422`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpcache_update();
        if (checksum != 57481) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpcache_update` checksum `57481`, library returned `{checksum}`");
        }

        // The callback methods are checked too. The native side calls them through the vtables
        // with fixed signatures, so a mismatch there would break calls into C# code rather than
        // calls out of it.
        checksum = uniffi_vinis_checksum_method_pdpcachedelegate_lookup();
        if (checksum != 26755) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpcachedelegate_lookup` checksum `26755`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpcachedelegate_update();
        if (checksum != 49692) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpcachedelegate_update` checksum `49692`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpcachedelegate_flush();
        if (checksum != 42237) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpcachedelegate_flush` checksum `42237`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpclient_execute_request();
        if (checksum != 34078) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpclient_execute_request` checksum `34078`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpclient_using_aux_key();
        if (checksum != 47582) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpclient_using_aux_key` checksum `47582`, library returned `{checksum}`");
        }

        checksum = uniffi_vinis_checksum_method_pdpclient_set_url();
        if (checksum != 39489) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpclient_set_url` checksum `39489`, library returned `{checksum}`");
        }

        // This is the last check. When it passes, the method returns normally and the static
        // constructor goes on to register both callback tables.
        checksum = uniffi_vinis_checksum_method_pdpclient_set_timeout();
        if (checksum != 47701) {
            throw new UniffiContractChecksumException($"uniffi.vinis: uniffi bindings expected function `uniffi_vinis_checksum_method_pdpclient_set_timeout` checksum `47701`, library returned `{checksum}`");
        }
    }   
}
