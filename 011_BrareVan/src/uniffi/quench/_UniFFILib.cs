using System;
using System.Runtime.InteropServices;

namespace uniffi.quench;

// The native `quench` entry points the binding calls. The static constructor hands the library the
// three callback stubs before the first call.
internal static class _UniFFILib {
    static _UniFFILib() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => uniffi_quench_fn_init_callback_logcallback(ForeignCallbackTypeLogCallback.INSTANCE, ref status));
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => uniffi_quench_fn_init_callback_socketprotectcallback(ForeignCallbackTypeSocketProtectCallback.INSTANCE, ref status));
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => uniffi_quench_fn_init_callback_stateobserver(ForeignCallbackTypeStateObserver.INSTANCE, ref status));
    }

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_init_callback_logcallback(ForeignCallback callbackStub, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_init_callback_socketprotectcallback(ForeignCallback callbackStub, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_init_callback_stateobserver(ForeignCallback callbackStub, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_quench_fn_clone_vnic(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_free_vnic(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_quench_fn_constructor_vnic_from_fd(int fd, ulong stateObserver, RustBuffer opts, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_quench_fn_constructor_vnic_from_name(RustBuffer name, ulong stateObserver, RustBuffer opts, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint uniffi_quench_fn_method_vnic_connect(IntPtr ptr, RustBuffer config, RustBuffer credentials, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnic_disconnect(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_quench_fn_method_vnic_info(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_quench_fn_clone_vnicoptions(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_free_vnicoptions(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_quench_fn_constructor_vnicoptions_new(ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnicoptions_allow_system_tls_roots(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnicoptions_enable_firewall(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnicoptions_set_connection_timeout(IntPtr ptr, ulong seconds, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnicoptions_set_fwmark(IntPtr ptr, uint fwmark, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnicoptions_set_protect_callback(IntPtr ptr, ulong callback, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_quench_fn_method_vnicoptions_use_platform_verifier(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_quench_rustbuffer_alloc(ulong size, ref UniffiRustCallStatus _uniffi_out_err);

    [DllImport("quench", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_quench_rustbuffer_free(RustBuffer buf, ref UniffiRustCallStatus _uniffi_out_err);
}
