/*
 * Declares the entry points of the native mooseworker library and the struct and delegate shapes
 * that cross that boundary, and checks on first use that the loaded library matches these
 * declarations. There are five groups of imports: synchronous functions and listener methods that
 * report their outcome through a ref UniffiRustCallStatus, helpers that allocate and free
 * RustBuffer values, a poll/cancel/complete/free family of native-future functions for each result
 * type, vtable initialisers, and checksum queries. Callback vtable structs and delegate signatures
 * describe how native code calls back into managed code. The static constructor checks the
 * contract version, then each checksum, and only then registers the three callback interfaces, so
 * a mismatched library is rejected before any callback table is handed over.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
#pragma warning disable 8625
namespace moose.worker;


/// <summary>
/// The class has no fields. Every member is a native declaration, a marshalling shape, or part of
/// the one-time load check done in the static constructor.
/// </summary>
static class _UniFFILib {
    /// <summary>
    /// Each import binds to the mooseworker library by its exact export name and uses the Cdecl
    /// convention. If a method here is renamed but the export is not, the first call fails with
    /// EntryPointNotFoundException. The trailing ref UniffiRustCallStatus is where the native side
    /// reports how the call went, so callers read it after the call returns.
    /// </summary>
    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_mooseworker_fn_clone_senderrorlistener(IntPtr ptr, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Counterpart to the clone import above; it takes back a listener pointer of the same IntPtr kind
/// that clone returns.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_free_senderrorlistener(IntPtr ptr, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Receives a raw address, expected to point to a UniffiVTableCallbackInterfaceSendErrorListener.
/// The struct must therefore sit in memory the garbage collector will not move, at least for the
/// duration of the call, and each slot must hold a function pointer of the matching delegate shape.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_init_callback_vtable_senderrorlistener(IntPtr vtable);
/// <summary>
/// Parameters mirror UniffiCallbackInterfaceSendErrorListenerMethod0 below, except that the target
/// here is an object pointer and there it is a UInt64 handle. cause and message travel as
/// RustBuffer values and errorCode as a plain Int32.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_method_senderrorlistener_send_failed(IntPtr ptr, RustBuffer cause, Int32 errorCode, RustBuffer message, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Same clone and free pairing as the error listener, applied to sent-event listener pointers.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern IntPtr uniffi_mooseworker_fn_clone_senteventlistener(IntPtr ptr, 
    ref UniffiRustCallStatus _uniffi_out_err);
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_free_senteventlistener(IntPtr ptr, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Expects the address of a UniffiVTableCallbackInterfaceSentEventListener, under the same memory
/// rules as the error-listener vtable initialiser.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_init_callback_vtable_senteventlistener(IntPtr vtable);
/// <summary>
/// Has exactly the same signature as event_sent below. Calling the wrong one compiles and marshals
/// without complaint, so the name is the only thing that distinguishes them.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_method_senteventlistener_event_discarded(IntPtr ptr, RustBuffer body, 
    ref UniffiRustCallStatus _uniffi_out_err);
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_method_senteventlistener_event_sent(IntPtr ptr, RustBuffer body, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Unlike the two listeners, the HTTP client interface has no clone, free or method imports in this
/// class. It appears only as a vtable initialiser, the delegate shapes below and its checksums.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_init_callback_vtable_uniffihttpclient(IntPtr vtable);
/// <summary>
/// The configuration setters pass plain integers, sbyte flags, pointers or RustBuffer values and
/// return a raw UInt32. This declaration does no conversion or interpretation of that result.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_set_cleanup_interval(UInt64 intervalS, 
    ref UniffiRustCallStatus _uniffi_out_err);
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_set_cleanup_max_age(UInt64 maxAgeS, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// domain crosses as a RustBuffer, so the caller must build one, for example through the rustbuffer
/// helpers below, before calling.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_set_endpoint_domain(RustBuffer domain, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Takes an object pointer (IntPtr), the same kind the clone imports return, not a UInt64 handle
/// like the one the callback delegates receive.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_set_error_listener(IntPtr listener, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// The flag crosses as an sbyte rather than a bool, so the caller supplies whatever numeric
/// encoding the native side reads.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_set_send_events(sbyte sendEvents, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Like set_error_listener, this takes a listener as an IntPtr object pointer.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_set_send_log(IntPtr listener, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// This is the only configuration import here that returns void. Its outcome is therefore visible
/// only through the call status.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void uniffi_mooseworker_fn_func_set_temporary_file_directory(RustBuffer path, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Bundles the whole startup configuration into one call: two RustBuffers, two UInt64 intervals,
/// two sbyte flags, a UInt32 limit and ffiClient. ffiClient has the same UInt64 width as the
/// uniffiHandle argument of the callback delegates below. P/Invoke matches arguments by position,
/// so swapping singleIntervalMs and seqIntervalMs would compile and silently exchange the two
/// values.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_start(RustBuffer eventPath, RustBuffer endpointDomain, UInt64 singleIntervalMs, UInt64 seqIntervalMs, sbyte sendEvents, UInt32 batchingLimit, sbyte compression, UInt64 ffiClient, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Takes nothing but the status reference and returns a UInt32, like start.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_stop( 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// optIn is an sbyte flag, marshalled the same way as sendEvents.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_test_only_set_consent_level(sbyte optIn, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Combines a UInt64 interval with a RustBuffer argument in a single call.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 uniffi_mooseworker_fn_func_test_only_set_self_analytics(UInt64 intervalMs, RustBuffer environment, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Asks the native side for a buffer of the given size and returns the RustBuffer that describes
/// it. ffi_mooseworker_rustbuffer_free is the matching release.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern RustBuffer ffi_mooseworker_rustbuffer_alloc(UInt64 size, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Turns a ForeignBytes value, passed by value, into a native RustBuffer. That buffer is then
/// released like one from alloc.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern RustBuffer ffi_mooseworker_rustbuffer_from_bytes(ForeignBytes bytes, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Release counterpart to alloc, from_bytes and reserve. The buffer goes in by value, so the
/// caller's copy still holds the old fields afterwards and must not be used.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rustbuffer_free(RustBuffer buf, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// buf is passed by value, so the caller's RustBuffer is not updated. The returned RustBuffer,
/// grown by additional, is the one to keep using.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern RustBuffer ffi_mooseworker_rustbuffer_reserve(RustBuffer buf, UInt64 additional, 
    ref UniffiRustCallStatus _uniffi_out_err);
/// <summary>
/// Every result type has the same four-call family. poll gives native code a continuation function
/// pointer and callbackData, complete returns the value and fills the call status, cancel takes
/// only the handle, and free releases it. The callback argument is meant for a pointer of the
/// UniffiRustFutureContinuationCallback shape declared below.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_u8(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_u8(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_u8(IntPtr handle);

/// <summary>
/// Returns the result as a byte. Whether it is valid depends on the status written into
/// _uniffi_out_err.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern byte ffi_mooseworker_rust_future_complete_u8(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_i8(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_i8(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_i8(IntPtr handle);

/// <summary>
/// Signed variant: the value comes back as sbyte, and the status rules are the same as for u8.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern sbyte ffi_mooseworker_rust_future_complete_i8(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_u16(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_u16(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_u16(IntPtr handle);

/// <summary>
/// The 16-, 32- and 64-bit families below repeat the u8 pattern and differ only in the return type
/// of complete.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt16 ffi_mooseworker_rust_future_complete_u16(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_i16(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_i16(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_i16(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern short ffi_mooseworker_rust_future_complete_i16(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_u32(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_u32(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_u32(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt32 ffi_mooseworker_rust_future_complete_u32(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_i32(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_i32(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_i32(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern Int32 ffi_mooseworker_rust_future_complete_i32(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_u64(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_u64(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_u64(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern UInt64 ffi_mooseworker_rust_future_complete_u64(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_i64(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_i64(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_i64(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern Int64 ffi_mooseworker_rust_future_complete_i64(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

/// <summary>
/// The floating-point families return float and double from complete and otherwise match the
/// integer ones.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_f32(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_f32(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_f32(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern float ffi_mooseworker_rust_future_complete_f32(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_f64(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_f64(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_f64(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern double ffi_mooseworker_rust_future_complete_f64(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

/// <summary>
/// The pointer family returns an IntPtr from complete, so its value is an address, not a number to
/// interpret.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_pointer(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_pointer(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_pointer(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern IntPtr ffi_mooseworker_rust_future_complete_pointer(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

/// <summary>
/// complete here returns a RustBuffer by value, which the caller then holds and must release
/// through the rustbuffer free import.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_rust_buffer(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_rust_buffer(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_rust_buffer(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern RustBuffer ffi_mooseworker_rust_future_complete_rust_buffer(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);

/// <summary>
/// The void family follows the same pattern with no payload at all.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_poll_void(IntPtr handle, IntPtr callback, IntPtr callbackData);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_cancel_void(IntPtr handle);

[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_free_void(IntPtr handle);

/// <summary>
/// Returns nothing. Success or failure of the future shows up only in _uniffi_out_err.
/// </summary>
[DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
public static extern void ffi_mooseworker_rust_future_complete_void(IntPtr handle,
    ref UniffiRustCallStatus _uniffi_out_err);



    /// <summary>
    /// Delegates carrying this attribute marshal to native function pointers with the Cdecl
    /// convention. Any delegate instance behind such a pointer must stay referenced from managed
    /// code for as long as native code may call it, or the garbage collector can reclaim it.
    /// Compared with the send_failed import, the target becomes uniffiHandle, and uniffiOutReturn
    /// is added as an address for passing a result back.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceSendErrorListenerMethod0(
            UInt64 uniffiHandle, 
            RustBuffer cause, 
            Int32 errorCode, 
            RustBuffer message, 
            IntPtr uniffiOutReturn, 
            ref UniffiRustCallStatus _uniffi_out_err
        );

    /// <summary>
    /// Sequential layout makes field order the memory order. sendFailed must stay before uniffiFree
    /// to match the table the native side reads.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfaceSendErrorListener {
        /// <summary>
        /// Slot for a function pointer of the UniffiCallbackInterfaceSendErrorListenerMethod0
        /// shape.
        /// </summary>
        public IntPtr sendFailed;
        /// <summary>
        /// Slot for a function pointer of the UniffiCallbackInterfaceFree shape, which receives a
        /// UInt64 handle.
        /// </summary>
        public IntPtr uniffiFree;
    }

    /// <summary>
    /// Method0 and Method1 of this interface have identical signatures. Only their slot position in
    /// the vtable decides which one native code reaches.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceSentEventListenerMethod0(
            UInt64 uniffiHandle, 
            RustBuffer body, 
            IntPtr uniffiOutReturn, 
            ref UniffiRustCallStatus _uniffi_out_err
        );
    /// <summary>
    /// Same shape as Method0. If its pointer is placed in the wrong field, events are routed to the
    /// wrong handler with no marshalling error.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceSentEventListenerMethod1(
            UInt64 uniffiHandle, 
            RustBuffer body, 
            IntPtr uniffiOutReturn, 
            ref UniffiRustCallStatus _uniffi_out_err
        );

    /// <summary>
    /// Field order eventDiscarded, eventSent, uniffiFree is the layout the native side reads.
    /// Swapping the first two would exchange the handlers without any runtime error.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfaceSentEventListener {
        /// <summary>
        /// Slot for the discard handler, a pointer of the SentEventListener Method0 or Method1
        /// shape.
        /// </summary>
        public IntPtr eventDiscarded;
        /// <summary>
        /// Slot for the sent handler, of the same shape as eventDiscarded.
        /// </summary>
        public IntPtr eventSent;
        /// <summary>
        /// Release slot, of the UniffiCallbackInterfaceFree shape.
        /// </summary>
        public IntPtr uniffiFree;
    }

    /// <summary>
    /// Three RustBuffer arguments in the order path, header, body, followed by the handle-return
    /// pair common to all callback delegates.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceUniFfiHttpClientMethod0(
            UInt64 uniffiHandle, 
            RustBuffer path, 
            RustBuffer header, 
            RustBuffer body, 
            IntPtr uniffiOutReturn, 
            ref UniffiRustCallStatus _uniffi_out_err
        );
    /// <summary>
    /// Mixes a RustBuffer origin with a UInt64 timeoutS, so its shape cannot be confused with post
    /// or close.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceUniFfiHttpClientMethod1(
            UInt64 uniffiHandle, 
            RustBuffer origin, 
            UInt64 timeoutS, 
            IntPtr uniffiOutReturn, 
            ref UniffiRustCallStatus _uniffi_out_err
        );
    /// <summary>
    /// Has no arguments beyond the handle and the return and status slots.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceUniFfiHttpClientMethod2(
            UInt64 uniffiHandle, 
            IntPtr uniffiOutReturn, 
            ref UniffiRustCallStatus _uniffi_out_err
        );

    /// <summary>
    /// Four slots in the order post, configure, close, uniffiFree. Each holds a pointer of a
    /// different shape, so a misplaced pointer would call a function with the wrong argument
    /// layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfaceUniFfiHttpClient {
        public IntPtr post;
        public IntPtr configure;
        public IntPtr close;
        public IntPtr uniffiFree;
    }

    /// <summary>
    /// Shape shared by the uniffiFree slots of all three vtables. The native side passes back the
    /// UInt64 handle it was using.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceFree(UInt64 handle);

    /// <summary>
    /// Pairs a UInt64 handle with a free function pointer. The free slot takes a pointer of the
    /// UniffiForeignFutureFree shape, which receives that same handle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFuture {
        public UInt64 handle;
        public IntPtr free;
    }

    /// <summary>
    /// Result record for a finished foreign future: the value first, then the call status. The same
    /// pattern repeats for every type below.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU8 {
        public byte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Receives callbackData and the whole result struct by value, so the status arrives inside the
    /// struct rather than through a ref parameter.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU8(UInt64 callbackData, UniffiForeignFutureStructU8 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI8 {
        public sbyte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI8(UInt64 callbackData, UniffiForeignFutureStructI8 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU16 {
        public ushort returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU16(UInt64 callbackData, UniffiForeignFutureStructU16 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI16 {
        public short returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI16(UInt64 callbackData, UniffiForeignFutureStructI16 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU32 {
        public uint returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU32(UInt64 callbackData, UniffiForeignFutureStructU32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI32 {
        public int returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI32(UInt64 callbackData, UniffiForeignFutureStructI32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU64 {
        public ulong returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU64(UInt64 callbackData, UniffiForeignFutureStructU64 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI64 {
        public long returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI64(UInt64 callbackData, UniffiForeignFutureStructI64 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF32 {
        public float returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF32(UInt64 callbackData, UniffiForeignFutureStructF32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF64 {
        public double returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF64(UInt64 callbackData, UniffiForeignFutureStructF64 result);

    /// <summary>
    /// The pointer variant carries an IntPtr value alongside the status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructPointer {
        public IntPtr returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompletePointer(UInt64 callbackData, UniffiForeignFutureStructPointer result);

    /// <summary>
    /// The RustBuffer variant embeds the whole buffer description by value ahead of the status.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructRustBuffer {
        public RustBuffer returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteRustBuffer(UInt64 callbackData, UniffiForeignFutureStructRustBuffer result);

    /// <summary>
    /// The void variant keeps only the status, so a completion callback of this kind reports
    /// success or failure and nothing else.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructVoid {
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteVoid(UInt64 callbackData, UniffiForeignFutureStructVoid result);

    /// <summary>
    /// Same signature as UniffiCallbackInterfaceFree. It is the expected shape of the free field in
    /// UniffiForeignFuture.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureFree(UInt64 handle);

    /// <summary>
    /// Expected shape of the callback argument to the rust_future poll imports. It receives a
    /// UInt64 data value and an sbyte pollResult.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiRustFutureContinuationCallback(UInt64 data, sbyte pollResult);

    /// <summary>
    /// Each checksum import returns a 16-bit value for one func_ or method_ entry.
    /// uniffiCheckApiChecksums compares each value with a fixed constant.
    /// </summary>
    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_cleanup_interval();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_cleanup_max_age();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_endpoint_domain();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_error_listener();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_send_events();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_send_log();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_set_temporary_file_directory();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_start();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_stop();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_test_only_set_consent_level();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_func_test_only_set_self_analytics();

    /// <summary>
    /// From here the checksum imports cover method_ entries, whose names line up with the vtable
    /// slots and delegate shapes above.
    /// </summary>
    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_method_senderrorlistener_send_failed();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_method_senteventlistener_event_discarded();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_method_senteventlistener_event_sent();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_method_uniffihttpclient_post();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_method_uniffihttpclient_configure();

    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_mooseworker_checksum_method_uniffihttpclient_close();

    /// <summary>
    /// Returns the library's contract version as a uint. uniffiCheckContractApiVersion requires it
    /// to be 26.
    /// </summary>
    [DllImport("mooseworker", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_mooseworker_uniffi_contract_version();

    

    /// <summary>
    /// Runs once, before the first access to any static member of the class, which includes the
    /// first call to any import through it. If it throws, the runtime wraps the exception in a
    /// TypeInitializationException, and every later use of the class fails the same way.
    /// </summary>
    static _UniFFILib() {
        // Running this first means a library built against a different contract is reported as a
        // version mismatch, rather than as a checksum failure or a missing export.
        uniffiCheckContractApiVersion();
        // Stops at the first mismatch, so the exception names only one function even when several
        // differ.
        uniffiCheckApiChecksums();
        // These registrations run only if both checks returned, because any exception above ends
        // the constructor before this line.
        UniffiCallbackInterfaceSendErrorListener.Register();
        UniffiCallbackInterfaceSentEventListener.Register();
        UniffiCallbackInterfaceUniFfiHttpClient.Register();
        
    }


    /// <summary>
    /// Throws instead of returning a result, so the constructor stops at the first failing check.
    /// </summary>
    private static void uniffiCheckContractApiVersion() {
        var scaffolding_contract_version = ffi_mooseworker_uniffi_contract_version();
        // Example: a library reporting 25 fails here with the message "uniffi bindings expected
        // version `26`, library returned `25`".
        if (26 != scaffolding_contract_version) {
            throw new UniffiContractVersionException($"moose.worker: uniffi bindings expected version `26`, library returned `{scaffolding_contract_version}`");
        }
    }

    /// <summary>
    /// Covers 11 func_ and 6 method_ entries. The clone, free, vtable-init, rustbuffer and
    /// rust_future imports have no checksum here, so a change in their signatures is not caught by
    /// this method.
    /// </summary>
    private static void uniffiCheckApiChecksums() {
        {
            // Each check sits in its own block so that the local name checksum can be declared
            // again in the next block.
            var checksum = uniffi_mooseworker_checksum_func_set_cleanup_interval();
            // Example: if the library returned 9375 here, the thrown message would read "checksum
            // `9376`, library returned `9375`", naming set_cleanup_interval.
            if (checksum != 9376) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_cleanup_interval` checksum `9376`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_set_cleanup_max_age();
            if (checksum != 63400) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_cleanup_max_age` checksum `63400`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_set_endpoint_domain();
            if (checksum != 61535) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_endpoint_domain` checksum `61535`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_set_error_listener();
            if (checksum != 5849) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_error_listener` checksum `5849`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_set_send_events();
            if (checksum != 26787) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_send_events` checksum `26787`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_set_send_log();
            if (checksum != 36111) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_send_log` checksum `36111`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_set_temporary_file_directory();
            if (checksum != 4770) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_set_temporary_file_directory` checksum `4770`, library returned `{checksum}`");
            }
        }
        {
            // start has the longest parameter list of any import. Its check follows the same
            // compare-and-throw pattern as all the others.
            var checksum = uniffi_mooseworker_checksum_func_start();
            if (checksum != 33854) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_start` checksum `33854`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_stop();
            if (checksum != 12029) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_stop` checksum `12029`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_test_only_set_consent_level();
            if (checksum != 15278) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_test_only_set_consent_level` checksum `15278`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_func_test_only_set_self_analytics();
            if (checksum != 43828) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_func_test_only_set_self_analytics` checksum `43828`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_method_senderrorlistener_send_failed();
            if (checksum != 54572) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_method_senderrorlistener_send_failed` checksum `54572`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_method_senteventlistener_event_discarded();
            if (checksum != 26314) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_method_senteventlistener_event_discarded` checksum `26314`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_method_senteventlistener_event_sent();
            if (checksum != 57601) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_method_senteventlistener_event_sent` checksum `57601`, library returned `{checksum}`");
            }
        }
        {
            // The three uniffihttpclient checks cover methods that exist in this class only as
            // vtable slots and delegate shapes.
            var checksum = uniffi_mooseworker_checksum_method_uniffihttpclient_post();
            if (checksum != 58536) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_method_uniffihttpclient_post` checksum `58536`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_mooseworker_checksum_method_uniffihttpclient_configure();
            if (checksum != 30154) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_method_uniffihttpclient_configure` checksum `30154`, library returned `{checksum}`");
            }
        }
        {
            // If this last comparison passes without throwing, the method returns and the
            // constructor goes on to register the callback interfaces.
            var checksum = uniffi_mooseworker_checksum_method_uniffihttpclient_close();
            if (checksum != 54424) {
                throw new UniffiContractChecksumException($"moose.worker: uniffi bindings expected function `uniffi_mooseworker_checksum_method_uniffihttpclient_close` checksum `54424`, library returned `{checksum}`");
            }
        }
    }
}
