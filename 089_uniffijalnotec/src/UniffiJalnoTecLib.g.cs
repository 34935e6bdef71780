namespace uniffi.jalnotec;

using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

/// <summary>
/// Low-level bindings to the uniffi native library
/// </summary>
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1300:Element should begin with upper-case letter", Justification = "uniffi compatibility")]
[global::System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:Parameter should begin with upper-case letter", Justification = "uniffi compatibility")]
internal static class _UniFFILib
{
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_clone_jalnotecresolve")]
    public static extern IntPtr uniffi_jalnotec_fn_clone_jalnotecresolve(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_free_jalnotecresolve")]
    public static extern void uniffi_jalnotec_fn_free_jalnotecresolve(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_constructor_jalnotecresolve_new")]
    public static extern IntPtr uniffi_jalnotec_fn_constructor_jalnotecresolve_new(RustBuffer settings, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_flush_dns_cache")]
    public static extern void uniffi_jalnotec_fn_method_jalnotecresolve_flush_dns_cache(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ech_configs")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ech_configs(IntPtr ptr, RustBuffer hostname, RustBuffer dnsProvider, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ech_configs_with_list")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ech_configs_with_list(IntPtr ptr, RustBuffer hostname, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ips")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ips(IntPtr ptr, RustBuffer hostname, RustBuffer dnsProvider, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ips_with_list")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ips_with_list(IntPtr ptr, RustBuffer hostname, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ptr")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ptr(IntPtr ptr, RustBuffer ipAddress, RustBuffer dnsProvider, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ptr_with_list")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ptr_with_list(IntPtr ptr, RustBuffer ipAddress, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecresolve_resolve_with_list_detailed")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecresolve_resolve_with_list_detailed(IntPtr ptr, RustBuffer query, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_clone_jalnotecsocket")]
    public static extern IntPtr uniffi_jalnotec_fn_clone_jalnotecsocket(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_free_jalnotecsocket")]
    public static extern void uniffi_jalnotec_fn_free_jalnotecsocket(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_get_alpn_protocol")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecsocket_get_alpn_protocol(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_get_session_info")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecsocket_get_session_info(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_is_alive")]
    public static extern sbyte uniffi_jalnotec_fn_method_jalnotecsocket_is_alive(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_read")]
    public static extern RustBuffer uniffi_jalnotec_fn_method_jalnotecsocket_read(IntPtr ptr, uint maxLen, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_set_read_timeout_ms")]
    public static extern void uniffi_jalnotec_fn_method_jalnotecsocket_set_read_timeout_ms(IntPtr ptr, RustBuffer ms, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_set_tcp_keepalive")]
    public static extern void uniffi_jalnotec_fn_method_jalnotecsocket_set_tcp_keepalive(IntPtr ptr, ulong intervalSecs, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_set_write_timeout_ms")]
    public static extern void uniffi_jalnotec_fn_method_jalnotecsocket_set_write_timeout_ms(IntPtr ptr, RustBuffer ms, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_shutdown")]
    public static extern void uniffi_jalnotec_fn_method_jalnotecsocket_shutdown(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_method_jalnotecsocket_write")]
    public static extern uint uniffi_jalnotec_fn_method_jalnotecsocket_write(IntPtr ptr, RustBuffer data, ref UniffiRustCallStatus _uniffi_out_err);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceFree(ulong handle);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceLogCallbackMethod0(ulong uniffiHandle, RustBuffer logLevel, RustBuffer message, IntPtr uniffiOutReturn, ref UniffiRustCallStatus _uniffi_out_err);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiVTableCallbackInterfaceLogCallback
    {
        public IntPtr log;
        public IntPtr uniffiFree;
    }

    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_init_callback_vtable_logcallback")]
    public static extern void uniffi_jalnotec_fn_init_callback_vtable_logcallback(IntPtr vtable);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_adopt")]
    public static extern IntPtr uniffi_jalnotec_fn_func_adopt(RustBuffer adoptConfig, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_connect")]
    public static extern IntPtr uniffi_jalnotec_fn_func_connect(RustBuffer connectConfig, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_default_settings_with_cache_and_providers")]
    public static extern RustBuffer uniffi_jalnotec_fn_func_default_settings_with_cache_and_providers(ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_deinit")]
    public static extern void uniffi_jalnotec_fn_func_deinit(ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_get_memory_usage")]
    public static extern ulong uniffi_jalnotec_fn_func_get_memory_usage(ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_get_version")]
    public static extern RustBuffer uniffi_jalnotec_fn_func_get_version(ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_init")]
    public static extern void uniffi_jalnotec_fn_func_init(ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_fn_func_set_log_callback")]
    public static extern void uniffi_jalnotec_fn_func_set_log_callback(RustBuffer maxLevel, ulong callback, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rustbuffer_alloc")]
    public static extern RustBuffer ffi_jalnotec_rustbuffer_alloc(ulong size, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rustbuffer_from_bytes")]
    public static extern RustBuffer ffi_jalnotec_rustbuffer_from_bytes(ForeignBytes bytes, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rustbuffer_free")]
    public static extern void ffi_jalnotec_rustbuffer_free(RustBuffer buf, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rustbuffer_reserve")]
    public static extern RustBuffer ffi_jalnotec_rustbuffer_reserve(RustBuffer buf, ulong additional, ref UniffiRustCallStatus _uniffi_out_err);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiRustFutureContinuationCallback(ulong data, sbyte pollResult);

    public struct UniffiForeignFuture
    {
        public ulong handle;
        public IntPtr free;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureFree(ulong handle);

    public struct UniffiForeignFutureStructU8
    {
        public byte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU8(ulong callbackData, UniffiForeignFutureStructU8 result);

    public struct UniffiForeignFutureStructI8
    {
        public sbyte returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI8(ulong callbackData, UniffiForeignFutureStructI8 result);

    public struct UniffiForeignFutureStructU16
    {
        public ushort returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU16(ulong callbackData, UniffiForeignFutureStructU16 result);

    public struct UniffiForeignFutureStructI16
    {
        public short returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI16(ulong callbackData, UniffiForeignFutureStructI16 result);

    public struct UniffiForeignFutureStructU32
    {
        public uint returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU32(ulong callbackData, UniffiForeignFutureStructU32 result);

    public struct UniffiForeignFutureStructI32
    {
        public int returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI32(ulong callbackData, UniffiForeignFutureStructI32 result);

    public struct UniffiForeignFutureStructU64
    {
        public ulong returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU64(ulong callbackData, UniffiForeignFutureStructU64 result);

    public struct UniffiForeignFutureStructI64
    {
        public long returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI64(ulong callbackData, UniffiForeignFutureStructI64 result);

    public struct UniffiForeignFutureStructF32
    {
        public float returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF32(ulong callbackData, UniffiForeignFutureStructF32 result);

    public struct UniffiForeignFutureStructF64
    {
        public double returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteF64(ulong callbackData, UniffiForeignFutureStructF64 result);

    public struct UniffiForeignFutureStructPointer
    {
        public IntPtr returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompletePointer(ulong callbackData, UniffiForeignFutureStructPointer result);

    public struct UniffiForeignFutureStructRustBuffer
    {
        public RustBuffer returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteRustBuffer(ulong callbackData, UniffiForeignFutureStructRustBuffer result);

    public struct UniffiForeignFutureStructVoid
    {
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteVoid(ulong callbackData, UniffiForeignFutureStructVoid result);

    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_u8")]
    public static extern void ffi_jalnotec_rust_future_poll_u8(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_u8")]
    public static extern void ffi_jalnotec_rust_future_cancel_u8(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_u8")]
    public static extern void ffi_jalnotec_rust_future_free_u8(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_u8")]
    public static extern byte ffi_jalnotec_rust_future_complete_u8(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_i8")]
    public static extern void ffi_jalnotec_rust_future_poll_i8(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_i8")]
    public static extern void ffi_jalnotec_rust_future_cancel_i8(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_i8")]
    public static extern void ffi_jalnotec_rust_future_free_i8(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_i8")]
    public static extern sbyte ffi_jalnotec_rust_future_complete_i8(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_u16")]
    public static extern void ffi_jalnotec_rust_future_poll_u16(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_u16")]
    public static extern void ffi_jalnotec_rust_future_cancel_u16(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_u16")]
    public static extern void ffi_jalnotec_rust_future_free_u16(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_u16")]
    public static extern ushort ffi_jalnotec_rust_future_complete_u16(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_i16")]
    public static extern void ffi_jalnotec_rust_future_poll_i16(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_i16")]
    public static extern void ffi_jalnotec_rust_future_cancel_i16(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_i16")]
    public static extern void ffi_jalnotec_rust_future_free_i16(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_i16")]
    public static extern short ffi_jalnotec_rust_future_complete_i16(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_u32")]
    public static extern void ffi_jalnotec_rust_future_poll_u32(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_u32")]
    public static extern void ffi_jalnotec_rust_future_cancel_u32(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_u32")]
    public static extern void ffi_jalnotec_rust_future_free_u32(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_u32")]
    public static extern uint ffi_jalnotec_rust_future_complete_u32(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_i32")]
    public static extern void ffi_jalnotec_rust_future_poll_i32(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_i32")]
    public static extern void ffi_jalnotec_rust_future_cancel_i32(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_i32")]
    public static extern void ffi_jalnotec_rust_future_free_i32(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_i32")]
    public static extern int ffi_jalnotec_rust_future_complete_i32(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_u64")]
    public static extern void ffi_jalnotec_rust_future_poll_u64(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_u64")]
    public static extern void ffi_jalnotec_rust_future_cancel_u64(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_u64")]
    public static extern void ffi_jalnotec_rust_future_free_u64(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_u64")]
    public static extern ulong ffi_jalnotec_rust_future_complete_u64(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_i64")]
    public static extern void ffi_jalnotec_rust_future_poll_i64(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_i64")]
    public static extern void ffi_jalnotec_rust_future_cancel_i64(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_i64")]
    public static extern void ffi_jalnotec_rust_future_free_i64(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_i64")]
    public static extern long ffi_jalnotec_rust_future_complete_i64(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_f32")]
    public static extern void ffi_jalnotec_rust_future_poll_f32(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_f32")]
    public static extern void ffi_jalnotec_rust_future_cancel_f32(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_f32")]
    public static extern void ffi_jalnotec_rust_future_free_f32(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_f32")]
    public static extern float ffi_jalnotec_rust_future_complete_f32(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_f64")]
    public static extern void ffi_jalnotec_rust_future_poll_f64(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_f64")]
    public static extern void ffi_jalnotec_rust_future_cancel_f64(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_f64")]
    public static extern void ffi_jalnotec_rust_future_free_f64(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_f64")]
    public static extern double ffi_jalnotec_rust_future_complete_f64(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_pointer")]
    public static extern void ffi_jalnotec_rust_future_poll_pointer(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_pointer")]
    public static extern void ffi_jalnotec_rust_future_cancel_pointer(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_pointer")]
    public static extern void ffi_jalnotec_rust_future_free_pointer(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_pointer")]
    public static extern IntPtr ffi_jalnotec_rust_future_complete_pointer(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_rust_buffer")]
    public static extern void ffi_jalnotec_rust_future_poll_rust_buffer(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_rust_buffer")]
    public static extern void ffi_jalnotec_rust_future_cancel_rust_buffer(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_rust_buffer")]
    public static extern void ffi_jalnotec_rust_future_free_rust_buffer(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_rust_buffer")]
    public static extern RustBuffer ffi_jalnotec_rust_future_complete_rust_buffer(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_poll_void")]
    public static extern void ffi_jalnotec_rust_future_poll_void(IntPtr handle, IntPtr callback, IntPtr callbackData);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_cancel_void")]
    public static extern void ffi_jalnotec_rust_future_cancel_void(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_free_void")]
    public static extern void ffi_jalnotec_rust_future_free_void(IntPtr handle);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_rust_future_complete_void")]
    public static extern void ffi_jalnotec_rust_future_complete_void(IntPtr handle, ref UniffiRustCallStatus _uniffi_out_err);
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_adopt")]
    public static extern ushort uniffi_jalnotec_checksum_func_adopt();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_connect")]
    public static extern ushort uniffi_jalnotec_checksum_func_connect();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_default_settings_with_cache_and_providers")]
    public static extern ushort uniffi_jalnotec_checksum_func_default_settings_with_cache_and_providers();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_deinit")]
    public static extern ushort uniffi_jalnotec_checksum_func_deinit();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_get_memory_usage")]
    public static extern ushort uniffi_jalnotec_checksum_func_get_memory_usage();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_get_version")]
    public static extern ushort uniffi_jalnotec_checksum_func_get_version();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_init")]
    public static extern ushort uniffi_jalnotec_checksum_func_init();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_func_set_log_callback")]
    public static extern ushort uniffi_jalnotec_checksum_func_set_log_callback();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_flush_dns_cache")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_flush_dns_cache();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs_with_list")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs_with_list();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips_with_list")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips_with_list();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr_with_list")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr_with_list();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_with_list_detailed")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_with_list_detailed();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_get_alpn_protocol")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_get_alpn_protocol();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_get_session_info")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_get_session_info();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_is_alive")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_is_alive();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_read")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_read();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_set_read_timeout_ms")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_set_read_timeout_ms();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_set_tcp_keepalive")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_set_tcp_keepalive();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_set_write_timeout_ms")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_set_write_timeout_ms();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_shutdown")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_shutdown();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_jalnotecsocket_write")]
    public static extern ushort uniffi_jalnotec_checksum_method_jalnotecsocket_write();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_constructor_jalnotecresolve_new")]
    public static extern ushort uniffi_jalnotec_checksum_constructor_jalnotecresolve_new();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="uniffi_jalnotec_checksum_method_logcallback_log")]
    public static extern ushort uniffi_jalnotec_checksum_method_logcallback_log();
    [DllImport("jalnotec", CallingConvention = CallingConvention.Cdecl, EntryPoint="ffi_jalnotec_uniffi_contract_version")]
    public static extern uint ffi_jalnotec_uniffi_contract_version();

    static _UniFFILib() {
        uniffiCheckContractApiVersion();
        uniffiCheckApiChecksums();
        UniffiCallbackInterfaceLogCallback.Register();
    }

    private static void uniffiCheckContractApiVersion() {
        var contractVersion = ffi_jalnotec_uniffi_contract_version();
        if (26U != contractVersion) {
            throw new UniffiContractVersionException($"uniffi.jalnotec: uniffi bindings expected version `26`, library returned `{contractVersion}`");
        }
    }

    private static void uniffiCheckApiChecksums() {
        var checksum = uniffi_jalnotec_checksum_func_adopt();
        if (checksum != 19827) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_adopt` checksum `19827`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_connect();
        if (checksum != 3031) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_connect` checksum `3031`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_default_settings_with_cache_and_providers();
        if (checksum != 33491) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_default_settings_with_cache_and_providers` checksum `33491`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_deinit();
        if (checksum != 31500) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_deinit` checksum `31500`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_get_memory_usage();
        if (checksum != 9705) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_get_memory_usage` checksum `9705`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_get_version();
        if (checksum != 21142) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_get_version` checksum `21142`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_init();
        if (checksum != 54269) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_init` checksum `54269`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_func_set_log_callback();
        if (checksum != 22013) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_func_set_log_callback` checksum `22013`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_flush_dns_cache();
        if (checksum != 10146) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_flush_dns_cache` checksum `10146`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs();
        if (checksum != 18702) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs` checksum `18702`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs_with_list();
        if (checksum != 62863) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ech_configs_with_list` checksum `62863`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips();
        if (checksum != 12052) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips` checksum `12052`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips_with_list();
        if (checksum != 5378) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ips_with_list` checksum `5378`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr();
        if (checksum != 28667) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr` checksum `28667`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr_with_list();
        if (checksum != 35501) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_ptr_with_list` checksum `35501`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_with_list_detailed();
        if (checksum != 48580) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecresolve_resolve_with_list_detailed` checksum `48580`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_get_alpn_protocol();
        if (checksum != 45911) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_get_alpn_protocol` checksum `45911`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_get_session_info();
        if (checksum != 56948) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_get_session_info` checksum `56948`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_is_alive();
        if (checksum != 13808) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_is_alive` checksum `13808`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_read();
        if (checksum != 29405) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_read` checksum `29405`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_set_read_timeout_ms();
        if (checksum != 29988) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_set_read_timeout_ms` checksum `29988`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_set_tcp_keepalive();
        if (checksum != 40562) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_set_tcp_keepalive` checksum `40562`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_set_write_timeout_ms();
        if (checksum != 61502) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_set_write_timeout_ms` checksum `61502`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_shutdown();
        if (checksum != 39277) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_shutdown` checksum `39277`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_jalnotecsocket_write();
        if (checksum != 60782) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_jalnotecsocket_write` checksum `60782`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_constructor_jalnotecresolve_new();
        if (checksum != 32521) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_constructor_jalnotecresolve_new` checksum `32521`, library returned `{checksum}`");
        }
        checksum = uniffi_jalnotec_checksum_method_logcallback_log();
        if (checksum != 51227) {
            throw new UniffiContractChecksumException($"uniffi.jalnotec: uniffi bindings expected function `uniffi_jalnotec_checksum_method_logcallback_log` checksum `51227`, library returned `{checksum}`");
        }
    }
}
