/*
 * Declares the entry points of the native "dalrofen" library and checks that the loaded library
 * matches them before any can be used. Object methods take a DalroFenSafeHandle receiver, pass
 * structured arguments as RustBuffer values, and report failure through a RustCallStatus passed by
 * ref. The static constructor first checks the contract version, then twenty per-item checksums,
 * and only after both pass registers the four callback converters. A mismatch therefore fails type
 * initialization before any callback is installed. FfiConverterUInt32 shows the converter pattern:
 * a uint crosses the boundary unchanged as an argument and takes a fixed four bytes inside a
 * serialized buffer.
 */
namespace uniffi.dalrofen;

using System;
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Numerics;

// Contains loading, initialization code,
// and the FFI function declarations.
static class _UniFFILib {
    /// <summary>
    /// The runtime resolves "dalrofen" with platform naming rules, such as dalrofen.dll or
    /// libdalrofen.so. The first extern call, made from the static constructor, loads it, so a
    /// missing library fails type initialization rather than some later call. This free takes a raw
    /// nint instead of DalroFenSafeHandle, so it bypasses the handle's reference counting. Once
    /// freed, the pointer must not reach any method below.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_free_dalrofen")]
    public static extern
    void uniffi_dalrofen_fn_free_dalrofen(nint ptr,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// The three ulong arguments carry the event callback, key store and logger in the numeric form
    /// the native side accepts. No callback object is passed directly. The explicit static
    /// constructor has finished before this extern can run, so the four converters' Register calls
    /// have already happened. The returned pointer is wrapped by the marshaler into a
    /// DalroFenSafeHandle, and every method below needs that handle as its first argument.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_constructor_dalrofen_new")]
    public static extern
    DalroFenSafeHandle uniffi_dalrofen_fn_constructor_dalrofen_new(ulong eventCb,
    ulong keyStore,
    ulong logger,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Passing DalroFenSafeHandle instead of a raw pointer makes the marshaler add a reference to
    /// the handle for the length of the call and drop it afterwards. A concurrent Dispose therefore
    /// cannot release the native object while this or any other method taking the handle is
    /// running. The three RustBuffer arguments arrive already serialized, so the native side sees
    /// only their bytes, never the managed values.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_download_file")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_download_file(DalroFenSafeHandle ptr,
    RustBuffer transferId,
    RustBuffer fileId,
    RustBuffer destination,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Only a transfer identifier crosses here and nothing comes back. Whether the call succeeded
    /// is known only from the status written into _uniffi_out_err.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_finalize_transfer")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_finalize_transfer(DalroFenSafeHandle ptr,
    RustBuffer transferId,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Takes nothing beyond the receiver handle. As with every method in this class, an error
    /// surfaces only through the status argument, never as a return value or exception.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_network_refresh")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_network_refresh(DalroFenSafeHandle ptr,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// The returned RustBuffer belongs to the caller and has to be released with
    /// ffi_dalrofen_rustbuffer_free once its contents have been read.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_new_transfer")]
    public static extern
    RustBuffer uniffi_dalrofen_fn_method_dalrofen_new_transfer(DalroFenSafeHandle ptr,
    RustBuffer peer,
    RustBuffer descriptors,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// All identifiers travel together in a single buffer, so a whole set is handled in one native
    /// call. purge_transfers_until selects by a raw long value instead.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_purge_transfers")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_purge_transfers(DalroFenSafeHandle ptr,
    RustBuffer transferIds,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// The cut-off is a plain 64-bit value passed directly, so no buffer is allocated or freed for
    /// this call. The native side defines its unit and meaning.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_purge_transfers_until")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_purge_transfers_until(DalroFenSafeHandle ptr,
    long until,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Has exactly the same argument shape as remove_file below, transfer identifier then file
    /// identifier. Swapping the two calls, or their two buffers, still compiles and is caught only
    /// by the native side, if at all.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_reject_file")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_reject_file(DalroFenSafeHandle ptr,
    RustBuffer transferId,
    RustBuffer fileId,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Differs from reject_file only in the native entry point it binds to. The argument order,
    /// transferId before fileId, must be kept at every call site.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_remove_file")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_remove_file(DalroFenSafeHandle ptr,
    RustBuffer transferId,
    RustBuffer fileId,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// The resolver uses the same ulong form as the constructor's callback arguments. The
    /// fdresolver callback interface is registered during type initialization, so it is in place
    /// before this can be called.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_set_fd_resolver")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_set_fd_resolver(DalroFenSafeHandle ptr,
    ulong resolver,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Both the address and the configuration arrive as serialized buffers. Any change to how the
    /// caller lowers them must match what the native start expects, or the call fails through the
    /// status.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_start")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_start(DalroFenSafeHandle ptr,
    RustBuffer addr,
    RustBuffer config,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// Takes only the receiver. Stopping does not free the native object: the handle stays valid
    /// until it is released through the free entry point above.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_stop")]
    public static extern
    void uniffi_dalrofen_fn_method_dalrofen_stop(DalroFenSafeHandle ptr,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// since is a raw long, mirroring the until argument of purge_transfers_until. The matching
    /// list of transfers comes back serialized in the returned buffer, which the caller decodes and
    /// then releases.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_method_dalrofen_transfers_since")]
    public static extern
    RustBuffer uniffi_dalrofen_fn_method_dalrofen_transfers_since(DalroFenSafeHandle ptr,
    long since,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// One init_callback entry point exists per callback interface: event callback, fd resolver,
    /// key store and logger. Each takes a single ForeignCallback stub, and they match the four
    /// converters registered in the static constructor and the callback checksum groups.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_init_callback_eventcallback")]
    public static extern
    void uniffi_dalrofen_fn_init_callback_eventcallback(ForeignCallback callbackStub,
    ref RustCallStatus _uniffi_out_err

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_init_callback_fdresolver")]
    public static extern
    void uniffi_dalrofen_fn_init_callback_fdresolver(ForeignCallback callbackStub,
    ref RustCallStatus _uniffi_out_err

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_init_callback_keystore")]
    public static extern
    void uniffi_dalrofen_fn_init_callback_keystore(ForeignCallback callbackStub,
    ref RustCallStatus _uniffi_out_err

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_init_callback_logger")]
    public static extern
    void uniffi_dalrofen_fn_init_callback_logger(ForeignCallback callbackStub,
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// A free function with no receiver, so it can be called without constructing any object. Its
    /// result comes back as a serialized buffer.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_fn_func_version")]
    public static extern
    RustBuffer uniffi_dalrofen_fn_func_version(
    ref RustCallStatus _uniffi_out_err

    );

    /// <summary>
    /// size is an int, so from this side a single allocation is limited to int.MaxValue bytes. A
    /// negative size is passed through unchecked.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rustbuffer_alloc")]
    public static extern
    RustBuffer ffi_dalrofen_rustbuffer_alloc(int size,
    ref RustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Builds a RustBuffer from bytes described by ForeignBytes. The memory those bytes live in has
    /// to stay valid until this call returns.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rustbuffer_from_bytes")]
    public static extern
    RustBuffer ffi_dalrofen_rustbuffer_from_bytes(ForeignBytes bytes,
    ref RustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Each buffer obtained from alloc, from_bytes, reserve or a method result is released here
    /// exactly once. It must not be read after being freed.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rustbuffer_free")]
    public static extern
    void ffi_dalrofen_rustbuffer_free(RustBuffer buf,
    ref RustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// buf is taken by value and a buffer is returned, so the caller has to continue with the
    /// returned value rather than the one passed in. additional is an int, like alloc's size.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rustbuffer_reserve")]
    public static extern
    RustBuffer ffi_dalrofen_rustbuffer_reserve(RustBuffer buf,int additional,
    ref RustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Takes a raw function pointer as nint. Whatever it points at must stay callable for as long
    /// as native futures may invoke it.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_continuation_callback_set")]
    public static extern
    void ffi_dalrofen_rust_future_continuation_callback_set(
    nint callback
    );

    /// <summary>
    /// Futures use one poll/cancel/free/complete group per result type, from u8 through void. The
    /// handle is an untyped nint, so the group used must match the future's result type, since
    /// nothing here detects a mismatch. poll hands native code a raw callback pointer to signal
    /// progress, complete fetches the result, and free releases the handle, after which it must not
    /// reach any group.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_u8")]
    public static extern
    void ffi_dalrofen_rust_future_poll_u8(nint handle,
    nint uniffiCallback
    );
    /// <summary>
    /// Requests cancellation through the same untyped handle. Cancelling does not release the
    /// handle; the free entry point of the same group still does that.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_u8")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_u8(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_u8")]
    public static extern
    void ffi_dalrofen_rust_future_free_u8(nint handle
    );
    /// <summary>
    /// The value comes back as the return and any failure only through the status argument, so the
    /// byte is meaningful only when the status reports success.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_u8")]
    public static extern
    byte ffi_dalrofen_rust_future_complete_u8(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_i8")]
    public static extern
    void ffi_dalrofen_rust_future_poll_i8(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_i8")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_i8(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_i8")]
    public static extern
    void ffi_dalrofen_rust_future_free_i8(nint handle
    );
    /// <summary>
    /// The signed counterpart of the u8 group: the protocol is the same, and the result is
    /// marshaled as sbyte instead of byte.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_i8")]
    public static extern
    sbyte ffi_dalrofen_rust_future_complete_i8(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_u16")]
    public static extern
    void ffi_dalrofen_rust_future_poll_u16(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_u16")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_u16(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_u16")]
    public static extern
    void ffi_dalrofen_rust_future_free_u16(nint handle
    );
    /// <summary>
    /// Returns a 16-bit unsigned value. The i16 group below differs only in signedness.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_u16")]
    public static extern
    ushort ffi_dalrofen_rust_future_complete_u16(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_i16")]
    public static extern
    void ffi_dalrofen_rust_future_poll_i16(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_i16")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_i16(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_i16")]
    public static extern
    void ffi_dalrofen_rust_future_free_i16(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_i16")]
    public static extern
    short ffi_dalrofen_rust_future_complete_i16(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_u32")]
    public static extern
    void ffi_dalrofen_rust_future_poll_u32(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_u32")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_u32(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_u32")]
    public static extern
    void ffi_dalrofen_rust_future_free_u32(nint handle
    );
    /// <summary>
    /// Returns the value as uint, the same managed type FfiConverterUInt32 lifts and lowers
    /// unchanged.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_u32")]
    public static extern
    uint ffi_dalrofen_rust_future_complete_u32(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_i32")]
    public static extern
    void ffi_dalrofen_rust_future_poll_i32(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_i32")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_i32(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_i32")]
    public static extern
    void ffi_dalrofen_rust_future_free_i32(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_i32")]
    public static extern
    int ffi_dalrofen_rust_future_complete_i32(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_u64")]
    public static extern
    void ffi_dalrofen_rust_future_poll_u64(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_u64")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_u64(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_u64")]
    public static extern
    void ffi_dalrofen_rust_future_free_u64(nint handle
    );
    /// <summary>
    /// Returns the value as ulong. The i64 group below returns the signed long form.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_u64")]
    public static extern
    ulong ffi_dalrofen_rust_future_complete_u64(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_i64")]
    public static extern
    void ffi_dalrofen_rust_future_poll_i64(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_i64")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_i64(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_i64")]
    public static extern
    void ffi_dalrofen_rust_future_free_i64(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_i64")]
    public static extern
    long ffi_dalrofen_rust_future_complete_i64(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_f32")]
    public static extern
    void ffi_dalrofen_rust_future_poll_f32(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_f32")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_f32(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_f32")]
    public static extern
    void ffi_dalrofen_rust_future_free_f32(nint handle
    );
    /// <summary>
    /// The floating-point groups follow the same protocol, with results returned as float here and
    /// double in the f64 group.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_f32")]
    public static extern
    float ffi_dalrofen_rust_future_complete_f32(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_f64")]
    public static extern
    void ffi_dalrofen_rust_future_poll_f64(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_f64")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_f64(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_f64")]
    public static extern
    void ffi_dalrofen_rust_future_free_f64(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_f64")]
    public static extern
    double ffi_dalrofen_rust_future_complete_f64(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_pointer")]
    public static extern
    void ffi_dalrofen_rust_future_poll_pointer(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_pointer")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_pointer(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_pointer")]
    public static extern
    void ffi_dalrofen_rust_future_free_pointer(nint handle
    );
    /// <summary>
    /// The result comes back as a SafeHandle rather than a raw pointer, so the marshaler wraps it
    /// on return.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_pointer")]
    public static extern
    SafeHandle ffi_dalrofen_rust_future_complete_pointer(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_rust_buffer")]
    public static extern
    void ffi_dalrofen_rust_future_poll_rust_buffer(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_rust_buffer")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_rust_buffer(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_rust_buffer")]
    public static extern
    void ffi_dalrofen_rust_future_free_rust_buffer(nint handle
    );
    /// <summary>
    /// The result is a serialized buffer that the caller decodes and then releases with
    /// ffi_dalrofen_rustbuffer_free.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_rust_buffer")]
    public static extern
    RustBuffer ffi_dalrofen_rust_future_complete_rust_buffer(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_poll_void")]
    public static extern
    void ffi_dalrofen_rust_future_poll_void(nint handle,
    nint uniffiCallback
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_cancel_void")]
    public static extern
    void ffi_dalrofen_rust_future_cancel_void(nint handle
    );
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_free_void")]
    public static extern
    void ffi_dalrofen_rust_future_free_void(nint handle
    );
    /// <summary>
    /// Returns nothing, so for a void future the status argument is the only outcome this call
    /// reports.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_rust_future_complete_void")]
    public static extern
    void ffi_dalrofen_rust_future_complete_void(nint handle,
    ref RustCallStatus _uniffi_out_err
    );
    /// <summary>
    /// Each checksum entry point takes no arguments and returns a 16-bit value for one exported
    /// function, method, constructor or callback method. uniffiCheckApiChecksums compares each
    /// result with a fixed expected value.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_func_version")]
    public static extern
    ushort uniffi_dalrofen_checksum_func_version(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_download_file")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_download_file(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_finalize_transfer")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_finalize_transfer(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_network_refresh")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_network_refresh(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_new_transfer")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_new_transfer(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_purge_transfers")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_purge_transfers(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_purge_transfers_until")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_purge_transfers_until(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_reject_file")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_reject_file(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_remove_file")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_remove_file(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_set_fd_resolver")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_set_fd_resolver(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_start")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_start(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_stop")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_stop(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_dalrofen_transfers_since")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_dalrofen_transfers_since(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_constructor_dalrofen_new")]
    public static extern
    ushort uniffi_dalrofen_checksum_constructor_dalrofen_new(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_eventcallback_on_event")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_eventcallback_on_event(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_fdresolver_on_fd")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_fdresolver_on_fd(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_keystore_on_pubkey")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_keystore_on_pubkey(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_keystore_privkey")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_keystore_privkey(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_logger_on_log")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_logger_on_log(

    );

    [DllImport("dalrofen", EntryPoint = "uniffi_dalrofen_checksum_method_logger_level")]
    public static extern
    ushort uniffi_dalrofen_checksum_method_logger_level(

    );

    /// <summary>
    /// Reports the contract version the library was built against. uniffiCheckContractApiVersion
    /// compares it with the single version these declarations expect.
    /// </summary>
    [DllImport("dalrofen", EntryPoint = "ffi_dalrofen_uniffi_contract_version")]
    public static extern
    uint ffi_dalrofen_uniffi_contract_version(

    );


    /// <summary>
    /// Because this explicit static constructor exists, it runs before the first access to any
    /// member of _UniFFILib, including the extern methods. None of them can run against an
    /// unchecked library.
    /// </summary>
    static _UniFFILib() {
        // The version check comes first because a library built for a different contract version
        // could answer the checksum calls wrongly or not at all.
        uniffiCheckContractApiVersion();
        // Runs only after the version matched. Any exception here aborts type initialization, so
        // the registrations below never happen.
        uniffiCheckApiChecksums();

        // Registration runs only after both checks passed, in the order event callback, fd
        // resolver, key store, logger. Moving these lines above the checks would install callbacks
        // into a library that might then be rejected.
        FfiConverterTypeEventCallback.INSTANCE.Register();
        FfiConverterTypeFdResolver.INSTANCE.Register();
        FfiConverterTypeKeyStore.INSTANCE.Register();
        FfiConverterTypeLogger.INSTANCE.Register();
        
    }

    /// <summary>
    /// Any mismatch throws UniffiContractVersionException, with the library's actual value in the
    /// message.
    /// </summary>
    private static void uniffiCheckContractApiVersion()
    {
        var scaffolding_contract_version = ffi_dalrofen_uniffi_contract_version();
        // The uint result is widened to ulong to compare with 24UL, so every value except 24
        // fails. A library returning 25, for example, throws and reports 25.
        if (24UL != scaffolding_contract_version) {
            throw new UniffiContractVersionException($"uniffi.dalrofen: uniffi bindings expected version `24`, library returned `{scaffolding_contract_version}`");
        }
    }
    /// <summary>
    /// The twenty checks run one after another and stop at the first mismatch. If the library
    /// returned 54121 for func_version, the first block would throw an exception naming
    /// uniffi_dalrofen_checksum_func_version, and the other nineteen checks would not run. Each
    /// expected value is fixed at its comparison and has no meaning to decode here.
    /// </summary>
    private static void uniffiCheckApiChecksums()
    {
        {
            var checksum = uniffi_dalrofen_checksum_func_version();
            if (checksum != 54120) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_func_version` checksum `54120`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_download_file();
            if (checksum != 32954) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_download_file` checksum `32954`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_finalize_transfer();
            if (checksum != 37465) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_finalize_transfer` checksum `37465`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_network_refresh();
            if (checksum != 53685) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_network_refresh` checksum `53685`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_new_transfer();
            if (checksum != 51452) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_new_transfer` checksum `51452`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_purge_transfers();
            if (checksum != 55603) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_purge_transfers` checksum `55603`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_purge_transfers_until();
            if (checksum != 13823) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_purge_transfers_until` checksum `13823`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_reject_file();
            if (checksum != 19601) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_reject_file` checksum `19601`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_remove_file();
            if (checksum != 38631) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_remove_file` checksum `38631`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_set_fd_resolver();
            if (checksum != 35835) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_set_fd_resolver` checksum `35835`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_start();
            if (checksum != 57097) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_start` checksum `57097`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_stop();
            if (checksum != 43969) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_stop` checksum `43969`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_dalrofen_transfers_since();
            if (checksum != 16492) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_dalrofen_transfers_since` checksum `16492`, library returned `{checksum}`");
            }
        }
        {
            // The constructor's checksum is checked after all method checksums. Order does not
            // matter for correctness, because any single mismatch stops initialization.
            var checksum = uniffi_dalrofen_checksum_constructor_dalrofen_new();
            if (checksum != 18531) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_constructor_dalrofen_new` checksum `18531`, library returned `{checksum}`");
            }
        }
        {
            // The six remaining checks cover callback-interface methods. A mismatch here means
            // native code would call back with a shape these registrations do not expect.
            var checksum = uniffi_dalrofen_checksum_method_eventcallback_on_event();
            if (checksum != 57627) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_eventcallback_on_event` checksum `57627`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_fdresolver_on_fd();
            if (checksum != 41805) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_fdresolver_on_fd` checksum `41805`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_keystore_on_pubkey();
            if (checksum != 31192) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_keystore_on_pubkey` checksum `31192`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_keystore_privkey();
            if (checksum != 24684) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_keystore_privkey` checksum `24684`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_logger_on_log();
            if (checksum != 26642) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_logger_on_log` checksum `26642`, library returned `{checksum}`");
            }
        }
        {
            var checksum = uniffi_dalrofen_checksum_method_logger_level();
            if (checksum != 56965) {
                throw new UniffiContractChecksumException($"uniffi.dalrofen: uniffi bindings expected function `uniffi_dalrofen_checksum_method_logger_level` checksum `56965`, library returned `{checksum}`");
            }
        }
    }
}


/// <summary>
/// uint needs no conversion in either direction: it crosses the boundary as itself, and inside
/// serialized buffers it always takes four bytes.
/// </summary>
class FfiConverterUInt32: FfiConverter<uint, uint> {
    /// <summary>
    /// The single instance shared by all callers; the converter holds no state, so sharing it is
    /// enough.
    /// </summary>
    public static FfiConverterUInt32 INSTANCE = new FfiConverterUInt32();

    /// <summary>
    /// Identity: the value received from native code is already the managed value.
    /// </summary>
    public override uint Lift(uint value) {
        return value;
    }

    /// <summary>
    /// Reads four bytes through stream.ReadUInt, advancing the stream past them. The read must stay
    /// symmetric with Write below.
    /// </summary>
    public override uint Read(BigEndianStream stream) {
        return stream.ReadUInt();
    }

    /// <summary>
    /// Identity, the reverse of Lift: the managed uint is passed to native code as it is.
    /// </summary>
    public override uint Lower(uint value) {
        return value;
    }

    /// <summary>
    /// Returns 4 whatever the value, so 0 and uint.MaxValue reserve the same space. It has to stay
    /// equal to what Write emits, or the buffer sized from it will be wrong.
    /// </summary>
    public override int AllocationSize(uint value) {
        return 4;
    }

    /// <summary>
    /// Writes exactly the four bytes counted by AllocationSize through stream.WriteUInt, in the
    /// layout Read expects.
    /// </summary>
    public override void Write(uint value, BigEndianStream stream) {
        stream.WriteUInt(value);
    }
}
