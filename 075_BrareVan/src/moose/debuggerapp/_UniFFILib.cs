/*
 * Declares the native entry points of the moosedebuggerapp library and checks, before any of them
 * runs, that the loaded library matches these bindings. The static constructor runs once, on first
 * use of the class. It first compares the library's contract version, then one checksum per
 * exported function and callback method, and only after both checks pass does it register the two
 * callback interfaces. Calls pass complex values as RustBuffer and report failure through a ref
 * UniffiRustCallStatus that the caller must inspect. The delegates and sequential structs mirror
 * native function-pointer and struct layouts, so their signatures and field order must match the
 * library exactly.
 */
#pragma warning disable 105
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
#pragma warning restore 105

namespace moose.debuggerapp;

#nullable enable

// This is an implementation detail which will be called internally by the public API.
static class _UniFFILib {
    /// <summary>
    /// Gives the native side a pointer to an UniffiVTableCallbackInterfaceErrorListener so it can
    /// call back into managed code. The native side keeps the pointer, so the struct memory and
    /// every function pointer in it must stay valid and in place for as long as the library may
    /// call through them.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_init_callback_vtable_errorlistener(
        IntPtr vtable
    );

    /// <summary>
    /// Same handshake as the error-listener table, for the init-callback table (postInit and
    /// uniffiFree). The pointed-to memory has the same lifetime rule: it must outlive every native
    /// call through it.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_init_callback_vtable_initcallback(
        IntPtr vtable
    );

    /// <summary>
    /// Three RustBuffer inputs go in by value. Under UniFFI's convention the native side takes
    /// ownership of argument buffers, so the caller must not free or reuse them afterwards. The
    /// uint result only counts when the status written through _uniffi_out_err reports success.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_debuggerapp_send_debugger_exceptionhandling_catchexception(RustBuffer arbitraryJsonValue,RustBuffer developerContextPaths,RustBuffer debugJson,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Same shape as the exception entry point. Changing either signature here without a matching
    /// library changes that function's checksum, and the startup check then rejects the library.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_debuggerapp_send_debugger_logging_log(RustBuffer arbitraryJsonValue,RustBuffer developerContextPaths,RustBuffer debugJson,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Takes only the status out-parameter. Any failure is reported there rather than by an
    /// exception, so callers must check it before using the uint result.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_deinit(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Same contract as deinit: no inputs, a uint result, and errors only through the status
    /// struct.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_disable(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Returns a RustBuffer the caller now owns. It must be read and then released exactly once
    /// with ffi_moosedebuggerapp_rustbuffer_free; otherwise the native allocation is never
    /// reclaimed.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_drain_queue(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Returns void, so the status struct is the only way a failure becomes visible to the caller.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_enable(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// The boolean crosses the boundary as one signed byte instead of a C# bool. Default P/Invoke
    /// marshaling of bool uses a 4-byte Win32 BOOL, which would not match a one-byte native value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_boolean(RustBuffer path,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Both the path and the enum name travel as RustBuffers handed over to the native side. The
    /// result is a new caller-owned RustBuffer that must be freed after reading.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_enum(RustBuffer path,RustBuffer enumName,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Returns a 32-bit float. If the status reports an error, this value should be ignored.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern float uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_float(RustBuffer path,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Integer context values come back as a 32-bit int. A 64-bit value needs the long variant
    /// below.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern int uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_integer(RustBuffer path,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// 64-bit counterpart of the integer fetch. Only the return type differs: long instead of int.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern long uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_long(RustBuffer path,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Strings come back inside a caller-owned RustBuffer, which must be freed exactly once after
    /// it has been read.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_fetch_context_string(RustBuffer path,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Takes no inputs besides the status struct. The uint it returns is meaningful only when that
    /// status reports success.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_flush_changes(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Returns a RustBuffer that the caller owns and must free after reading.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_get_developer_context_key(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// eventPath is a RustBuffer handed over to the native side, and prod uses the same one-byte
    /// boolean encoding as the boolean fetch. The two ulong values named init and error are passed
    /// through unchanged; ulong is also the handle type the callback delegates below receive.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_init(RustBuffer eventPath,sbyte prod,ulong init,ulong error,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Takes no arguments besides the status struct and returns a uint, like the other lifecycle
    /// calls.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_resume_persistence(ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// The limit is unsigned, so negative counts cannot be expressed at this boundary.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_batching_count_limit(uint limit,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Unsigned 32-bit milliseconds. The largest value, 4294967295 ms, is about 49.7 days, and
    /// negative intervals cannot be passed.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_batching_interval_millis(uint interval,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// The JSON text travels in a RustBuffer owned by the native side after the call.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_config(RustBuffer json,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Pairs a path with a one-byte boolean, using the same sbyte encoding as the boolean fetch. It
    /// returns void, so errors surface only in the status struct.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_bool(RustBuffer path,sbyte value,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Single-precision float value. A double must be narrowed by the caller before this call.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_float(RustBuffer path,float value,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// 32-bit int value. The matching read is the integer fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_int(RustBuffer path,int value,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// 64-bit long value. The matching read is the long fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_long(RustBuffer path,long value,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// Both the path and the string value are RustBuffers handed over to the native side, so
    /// neither may be freed or reused by the caller afterwards.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_developer_event_context_string(RustBuffer path,RustBuffer value,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// The directory path goes over as a RustBuffer. The call returns void, so any failure is
    /// reported only through the status struct.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_set_temporary_file_directory(RustBuffer path,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// queueSize is unsigned 32-bit, so negative sizes cannot be expressed at this boundary.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_suspend_persistence(uint queueSize,ref UniffiRustCallStatus _uniffi_out_err);

    /// <summary>
    /// The interval is an unsigned 64-bit value passed through unchanged. The result, like the
    /// others, is valid only when the status reports success.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_moosedebuggerapp_fn_func_moose_debuggerapp_test_only_set_self_analytics_interval(ulong interval,ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Asks the native allocator for a buffer of at least size bytes. The result is owned by the
    /// caller until it is passed to a native function or released with
    /// ffi_moosedebuggerapp_rustbuffer_free.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_moosedebuggerapp_rustbuffer_alloc(
        ulong size,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Builds a native RustBuffer from a ForeignBytes description of bytes on the managed side.
    /// This is how managed data can be turned into a buffer the library accepts.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_moosedebuggerapp_rustbuffer_from_bytes(
        ForeignBytes bytes,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Releases a buffer allocated by the native side. Each buffer the library returns must go
    /// through here exactly once, and no buffer may be freed after ownership was already handed
    /// back in a call.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rustbuffer_free(
        RustBuffer buf,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Grows a buffer by at least additional bytes and returns the resulting RustBuffer. The
    /// returned value replaces the argument, so only it may be used or freed afterwards.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_moosedebuggerapp_rustbuffer_reserve(
        RustBuffer buf,
        ulong additional,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Polls a native future that yields a u8. In UniFFI's async protocol the native side invokes
    /// the callback function pointer, passing callbackData back, when the future is ready or should
    /// be polled again.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_u8(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Requests cancellation of the u8 future. The handle still has to be released with the
    /// matching free call.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_u8(
        IntPtr handle
    );

    /// <summary>
    /// Releases the u8 future's handle. After this the handle must not be polled, completed or
    /// cancelled again.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_u8(
        IntPtr handle
    );

    /// <summary>
    /// Called once the future is ready, to read its byte result. Errors arrive in the status struct
    /// rather than in the return value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern byte ffi_moosedebuggerapp_rust_future_complete_u8(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Signed 8-bit counterpart of the u8 poll, following the same poll, complete, free order.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_i8(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels an i8 future. The handle must still be freed afterwards.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_i8(
        IntPtr handle
    );

    /// <summary>
    /// Frees the i8 future's handle exactly once.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_i8(
        IntPtr handle
    );

    /// <summary>
    /// Reads the sbyte result once the i8 future is ready.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte ffi_moosedebuggerapp_rust_future_complete_i8(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield an unsigned 16-bit value, with the same callback contract as the
    /// u8 poll.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_u16(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels a u16 future. Freeing the handle is still required.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_u16(
        IntPtr handle
    );

    /// <summary>
    /// Releases a u16 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_u16(
        IntPtr handle
    );

    /// <summary>
    /// Reads the ushort result after the u16 future signals ready.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort ffi_moosedebuggerapp_rust_future_complete_u16(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield a signed 16-bit value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_i16(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels an i16 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_i16(
        IntPtr handle
    );

    /// <summary>
    /// Releases an i16 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_i16(
        IntPtr handle
    );

    /// <summary>
    /// Reads the short result, with errors reported through the status struct.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern short ffi_moosedebuggerapp_rust_future_complete_i16(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield an unsigned 32-bit value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_u32(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels a u32 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_u32(
        IntPtr handle
    );

    /// <summary>
    /// Releases a u32 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_u32(
        IntPtr handle
    );

    /// <summary>
    /// Reads the uint result of a ready u32 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_moosedebuggerapp_rust_future_complete_u32(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield a signed 32-bit value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_i32(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels an i32 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_i32(
        IntPtr handle
    );

    /// <summary>
    /// Releases an i32 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_i32(
        IntPtr handle
    );

    /// <summary>
    /// Reads the int result of a ready i32 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern int ffi_moosedebuggerapp_rust_future_complete_i32(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield an unsigned 64-bit value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_u64(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels a u64 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_u64(
        IntPtr handle
    );

    /// <summary>
    /// Releases a u64 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_u64(
        IntPtr handle
    );

    /// <summary>
    /// Reads the ulong result of a ready u64 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ulong ffi_moosedebuggerapp_rust_future_complete_u64(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield a signed 64-bit value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_i64(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels an i64 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_i64(
        IntPtr handle
    );

    /// <summary>
    /// Releases an i64 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_i64(
        IntPtr handle
    );

    /// <summary>
    /// Reads the long result of a ready i64 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern long ffi_moosedebuggerapp_rust_future_complete_i64(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield a single-precision float.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_f32(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels an f32 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_f32(
        IntPtr handle
    );

    /// <summary>
    /// Releases an f32 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_f32(
        IntPtr handle
    );

    /// <summary>
    /// Reads the float result. It should be ignored if the status reports an error.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern float ffi_moosedebuggerapp_rust_future_complete_f32(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that yield a double.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_f64(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels an f64 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_f64(
        IntPtr handle
    );

    /// <summary>
    /// Releases an f64 future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_f64(
        IntPtr handle
    );

    /// <summary>
    /// Reads the double result of a ready f64 future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern double ffi_moosedebuggerapp_rust_future_complete_f64(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures whose result is a raw pointer.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_pointer(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels a pointer future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_pointer(
        IntPtr handle
    );

    /// <summary>
    /// Releases a pointer future handle. This does not release whatever the completed pointer
    /// refers to.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_pointer(
        IntPtr handle
    );

    /// <summary>
    /// Reads the pointer result, which is typed as IntPtr here with no managed ownership attached.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr ffi_moosedebuggerapp_rust_future_complete_pointer(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures whose result is a RustBuffer.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_rust_buffer(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels a RustBuffer future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_rust_buffer(
        IntPtr handle
    );

    /// <summary>
    /// Releases a RustBuffer future handle. A buffer already obtained from complete is a separate
    /// allocation and needs its own free.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_rust_buffer(
        IntPtr handle
    );

    /// <summary>
    /// Returns a caller-owned RustBuffer that must later go through
    /// ffi_moosedebuggerapp_rustbuffer_free.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_moosedebuggerapp_rust_future_complete_rust_buffer(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Poll for futures that produce no value.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_poll_void(
        IntPtr handle,
        IntPtr callback,
        IntPtr callbackData
    );

    /// <summary>
    /// Cancels a void future.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_cancel_void(
        IntPtr handle
    );

    /// <summary>
    /// Releases a void future handle.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_free_void(
        IntPtr handle
    );

    /// <summary>
    /// Completes a void future. Success or failure shows only in the status struct.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_moosedebuggerapp_rust_future_complete_void(
        IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Each checksum export takes no arguments and returns a ushort. uniffiCheckApiChecksums
    /// compares it with the value these bindings expect for the matching function, so a signature
    /// change on either side is caught at startup.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_debuggerapp_send_debugger_exceptionhandling_catchexception(

    );

    /// <summary>
    /// Checksum for the logging entry point, checked right after the exception-handling one.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_debuggerapp_send_debugger_logging_log(

    );

    /// <summary>
    /// Checksum for deinit.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_deinit(

    );

    /// <summary>
    /// Checksum for disable.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_disable(

    );

    /// <summary>
    /// Checksum for drain_queue.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_drain_queue(

    );

    /// <summary>
    /// Checksum for enable.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_enable(

    );

    /// <summary>
    /// Checksum for the boolean context fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_boolean(

    );

    /// <summary>
    /// Checksum for the enum context fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_enum(

    );

    /// <summary>
    /// Checksum for the float context fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_float(

    );

    /// <summary>
    /// Checksum for the integer context fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_integer(

    );

    /// <summary>
    /// Checksum for the long context fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_long(

    );

    /// <summary>
    /// Checksum for the string context fetch.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_string(

    );

    /// <summary>
    /// Checksum for flush_changes.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_flush_changes(

    );

    /// <summary>
    /// Checksum for get_developer_context_key.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_get_developer_context_key(

    );

    /// <summary>
    /// Checksum for init.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_init(

    );

    /// <summary>
    /// Checksum for resume_persistence.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_resume_persistence(

    );

    /// <summary>
    /// Checksum for set_batching_count_limit.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_batching_count_limit(

    );

    /// <summary>
    /// Checksum for set_batching_interval_millis.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_batching_interval_millis(

    );

    /// <summary>
    /// Checksum for set_config.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_config(

    );

    /// <summary>
    /// Checksum for the boolean context setter.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_bool(

    );

    /// <summary>
    /// Checksum for the float context setter.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_float(

    );

    /// <summary>
    /// Checksum for the int context setter.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_int(

    );

    /// <summary>
    /// Checksum for the long context setter.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_long(

    );

    /// <summary>
    /// Checksum for the string context setter.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_string(

    );

    /// <summary>
    /// Checksum for set_temporary_file_directory.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_temporary_file_directory(

    );

    /// <summary>
    /// Checksum for suspend_persistence.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_suspend_persistence(

    );

    /// <summary>
    /// Checksum for test_only_set_self_analytics_interval.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_test_only_set_self_analytics_interval(

    );

    /// <summary>
    /// Checksum for the error listener's callback method rather than an exported function. It
    /// guards the signature that UniffiCallbackInterfaceErrorListenerMethod0 has to match.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_method_errorlistener_on_error(

    );

    /// <summary>
    /// Checksum for the init callback's method, guarding the signature that
    /// UniffiCallbackInterfaceInitCallbackMethod0 has to match.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_moosedebuggerapp_checksum_method_initcallback_post_init(

    );
    
    /// <summary>
    /// Returns the contract version the native library was built for. It is the first thing the
    /// static constructor checks.
    /// </summary>
    [DllImport("moosedebuggerapp", CallingConvention = CallingConvention.Cdecl)]
    public static extern 
    uint ffi_moosedebuggerapp_uniffi_contract_version(
        
    );

    /// <summary>
    /// C# runs this once, before the first access to any static member, including the extern
    /// methods. If it throws, the runtime wraps the exception in TypeInitializationException and
    /// the class stays unusable for the rest of the process.
    /// </summary>
    static _UniFFILib() {
        // Checked first so that a library built for another contract is rejected with a clear
        // message before any checksum export is called.
        _UniFFILib.uniffiCheckContractApiVersion();
        // Runs only after the version matches. The first mismatching checksum throws and stops
        // startup.
        _UniFFILib.uniffiCheckApiChecksums();
        // Callback registration comes last, so a callback table is never handed to a library that
        // failed either check.
        UniffiCallbackInterfaceErrorListener.Register();
        // Registered after the error listener. Both happen inside the same one-time static
        // constructor.
        UniffiCallbackInterfaceInitCallback.Register();
    }

    /// <summary>
    /// Compares the library's reported contract version with the one these bindings were written
    /// for.
    /// </summary>
    static void uniffiCheckContractApiVersion() {
        var scaffolding_contract_version = _UniFFILib.ffi_moosedebuggerapp_uniffi_contract_version();
        // For example, if the library reports 25, this throws with "expected version `26`, library
        // returned `25`", and no further entry points are called.
        if (26 != scaffolding_contract_version) {
            throw new UniffiContractVersionException($"moose.debuggerapp: uniffi bindings expected version `26`, library returned `{scaffolding_contract_version}`");
        }
    }

    /// <summary>
    /// Each block has its own scope so that the name checksum can be reused. Checks run in order
    /// and stop at the first mismatch, so later functions are not reported.
    /// </summary>
    static void uniffiCheckApiChecksums() {
        {
            // For example, if this returns 59998, the block throws a
            // UniffiContractChecksumException naming this function with both 59999 and 59998 in
            // the message.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_debuggerapp_send_debugger_exceptionhandling_catchexception();
            if (checksum != 59999) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_debuggerapp_send_debugger_exceptionhandling_catchexception` checksum `59999`, library returned `{checksum}`");
            }
        }
        {
            // The same pattern repeats for every exported function: fetch the checksum, compare it
            // with a constant, and throw with both values on a mismatch.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_debuggerapp_send_debugger_logging_log();
            if (checksum != 30330) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_debuggerapp_send_debugger_logging_log` checksum `30330`, library returned `{checksum}`");
            }
        }
        {
            // Lifecycle functions are verified the same way as the data calls.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_deinit();
            if (checksum != 51437) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_deinit` checksum `51437`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_disable();
            if (checksum != 28348) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_disable` checksum `28348`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_drain_queue();
            if (checksum != 51797) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_drain_queue` checksum `51797`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_enable();
            if (checksum != 6281) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_enable` checksum `6281`, library returned `{checksum}`");
            }
        }
        {
            // The context fetch functions follow. Each return type is verified by its own
            // checksum.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_boolean();
            if (checksum != 35775) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_boolean` checksum `35775`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_enum();
            if (checksum != 11609) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_enum` checksum `11609`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_float();
            if (checksum != 65326) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_float` checksum `65326`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_integer();
            if (checksum != 1380) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_integer` checksum `1380`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_long();
            if (checksum != 29540) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_long` checksum `29540`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_string();
            if (checksum != 32812) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_fetch_context_string` checksum `32812`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_flush_changes();
            if (checksum != 50667) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_flush_changes` checksum `50667`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_get_developer_context_key();
            if (checksum != 62227) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_get_developer_context_key` checksum `62227`, library returned `{checksum}`");
            }
        }
        {
            // Verifies init, whose five-argument signature is the widest among these functions.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_init();
            if (checksum != 37116) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_init` checksum `37116`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_resume_persistence();
            if (checksum != 14788) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_resume_persistence` checksum `14788`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_batching_count_limit();
            if (checksum != 47373) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_batching_count_limit` checksum `47373`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_batching_interval_millis();
            if (checksum != 21448) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_batching_interval_millis` checksum `21448`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_config();
            if (checksum != 57518) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_config` checksum `57518`, library returned `{checksum}`");
            }
        }
        {
            // The context setters follow, one checksum per value type.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_bool();
            if (checksum != 43786) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_bool` checksum `43786`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_float();
            if (checksum != 43168) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_float` checksum `43168`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_int();
            if (checksum != 25759) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_int` checksum `25759`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_long();
            if (checksum != 51778) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_long` checksum `51778`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_string();
            if (checksum != 22121) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_developer_event_context_string` checksum `22121`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_temporary_file_directory();
            if (checksum != 25284) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_set_temporary_file_directory` checksum `25284`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_suspend_persistence();
            if (checksum != 60994) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_suspend_persistence` checksum `60994`, library returned `{checksum}`");
            }
        }
        {
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_test_only_set_self_analytics_interval();
            if (checksum != 1936) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_func_moose_debuggerapp_test_only_set_self_analytics_interval` checksum `1936`, library returned `{checksum}`");
            }
        }
        {
            // Method checksums come last. They verify the callback signatures that the vtable
            // structs point to, not exported functions.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_method_errorlistener_on_error();
            if (checksum != 53241) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_method_errorlistener_on_error` checksum `53241`, library returned `{checksum}`");
            }
        }
        {
            // Last check. If it passes, control returns to the static constructor, which then
            // registers the callbacks.
            var checksum = _UniFFILib.uniffi_moosedebuggerapp_checksum_method_initcallback_post_init();
            if (checksum != 20249) {
                throw new UniffiContractChecksumException($"moose.debuggerapp: uniffi bindings expected function `uniffi_moosedebuggerapp_checksum_method_initcallback_post_init` checksum `20249`, library returned `{checksum}`");
            }
        }
    }

    /// <summary>
    /// Cdecl signature for the error listener's single method. uniffiHandle identifies the managed
    /// listener, and status goes back through _uniffi_out_err. Any delegate instance passed to
    /// native code as a pointer must stay referenced, or the garbage collector can reclaim it while
    /// the library still calls it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceErrorListenerMethod0(
        ulong uniffiHandle, RustBuffer error, uint level, int code, RustBuffer msg, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Cdecl signature the native side calls with a handle it no longer needs, so the managed side
    /// can drop whatever that handle refers to.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceFree(
        ulong handle
    );

    /// <summary>
    /// Cdecl signature for the init callback's single method, with a RustBuffer result, an int code
    /// and a RustBuffer message. The same keep-alive rule applies to any delegate converted to a
    /// pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceInitCallbackMethod0(
        ulong uniffiHandle, RustBuffer initResult, int errCode, RustBuffer errMsg, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Sequential layout so that field order and size match the native struct: a handle followed by
    /// a free function pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFuture
    {
        /// <summary>
        /// Opaque handle, passed back unchanged to the free function.
        /// </summary>
        public ulong handle;
        /// <summary>
        /// Cdecl function pointer taking a ulong handle, the shape of UniffiForeignFutureFree.
        /// </summary>
        public IntPtr free;
    }

    /// <summary>
    /// Completion callback for a float-valued foreign future. It receives callbackData back
    /// together with a struct holding the value and the call status.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF32(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructF32 result
    );

    /// <summary>
    /// Double-valued counterpart of the float completion callback.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF64(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructF64 result
    );

    /// <summary>
    /// Completion callback for short results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI16(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructI16 result
    );

    /// <summary>
    /// Completion callback for int results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI32(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructI32 result
    );

    /// <summary>
    /// Completion callback for long results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI64(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructI64 result
    );

    /// <summary>
    /// Completion callback for sbyte results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI8(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructI8 result
    );

    /// <summary>
    /// Completion callback for pointer results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompletePointer(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructPointer result
    );

    /// <summary>
    /// Completion callback for RustBuffer results. Ownership of the buffer inside the result struct
    /// passes with the call.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteRustBuffer(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructRustBuffer result
    );

    /// <summary>
    /// Completion callback for ushort results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU16(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructU16 result
    );

    /// <summary>
    /// Completion callback for uint results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU32(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructU32 result
    );

    /// <summary>
    /// Completion callback for ulong results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU64(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructU64 result
    );

    /// <summary>
    /// Completion callback for byte results.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU8(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructU8 result
    );

    /// <summary>
    /// Completion callback for futures with no value. Its struct carries only the status.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteVoid(
        ulong callbackData, _UniFFILib.UniffiForeignFutureStructVoid result
    );

    /// <summary>
    /// Cdecl signature with the same shape as UniffiCallbackInterfaceFree: it takes one ulong
    /// handle to release.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureFree(
        ulong handle
    );

    /// <summary>
    /// Sequential layout with returnValue first and callStatus second. Swapping the fields would
    /// misread every result the native side writes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF32
    {
        public float returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same two-field layout, holding a double.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructF64
    {
        public double returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a short.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI16
    {
        public short returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding an int.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI32
    {
        public int returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a long.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI64
    {
        public long returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding an sbyte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI8
    {
        public sbyte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a raw pointer.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructPointer
    {
        public IntPtr returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a RustBuffer by value.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructRustBuffer
    {
        public RustBuffer returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a ushort.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU16
    {
        public ushort returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a uint.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU32
    {
        public uint returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a ulong.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU64
    {
        public ulong returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Same layout, holding a byte.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU8
    {
        public byte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Has no return field, so the status is the struct's only member.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructVoid
    {
        public UniffiRustCallStatus callStatus;
    }

    /// <summary>
    /// Cdecl signature for the continuation passed to the rust_future poll functions. The native
    /// side calls it with the data value it was given and an sbyte telling whether the future is
    /// ready or should be polled again.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiRustFutureContinuationCallback(
        ulong data, sbyte pollResult
    );

    /// <summary>
    /// Sequential layout so the native side finds onError at the first slot and uniffiFree at the
    /// second. The order must not change.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfaceErrorListener
    {
        /// <summary>
        /// Cdecl function pointer with the shape of UniffiCallbackInterfaceErrorListenerMethod0.
        /// </summary>
        public IntPtr onError;
        /// <summary>
        /// Cdecl function pointer with the shape of UniffiCallbackInterfaceFree, used to release
        /// listener handles.
        /// </summary>
        public IntPtr uniffiFree;
    }

    /// <summary>
    /// Same two-slot layout as the error listener table, with postInit in the first slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfaceInitCallback
    {
        /// <summary>
        /// Cdecl function pointer with the shape of UniffiCallbackInterfaceInitCallbackMethod0.
        /// </summary>
        public IntPtr postInit;
        /// <summary>
        /// Cdecl function pointer with the shape of UniffiCallbackInterfaceFree.
        /// </summary>
        public IntPtr uniffiFree;
    }
}
