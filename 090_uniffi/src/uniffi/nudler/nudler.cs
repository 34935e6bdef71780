/*
 * Binds C# code to the native library "nudler". _UniFFILib declares its exports through P/Invoke,
 * together with the Cdecl callback delegates and sequential structs that carry typed results
 * across the boundary. FfiConverterString converts strings to and from RustBuffer. The static
 * constructor of _UniFFILib runs before any of its members is first used: it compares the
 * library's contract version and four per-function checksums with fixed expected values, so a
 * mismatched library is rejected before any call goes through the class. Strings use two
 * encodings: Lift and Lower rely on the buffer's own length and hold raw UTF-8 bytes, while Read
 * and Write put a 4-byte length prefix before the bytes inside a larger stream.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace uniffi.nudler;

/// <summary>
/// Because the class has an explicit static constructor, the runtime runs the version and checksum
/// checks once, just before the first call to any member here. If those checks throw, that access
/// and every later one fails with a TypeInitializationException wrapping the original exception.
/// </summary>
internal static class _UniFFILib {
    /// <summary>
    /// Cdecl matches the calling convention of the native exports. A delegate handed to native code
    /// as a function pointer must stay referenced on the managed side for as long as native code
    /// may invoke it, or the garbage collector can reclaim it.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiRustFutureContinuationCallback(UInt64 data, sbyte pollResult);

    /// <summary>
    /// Sequential layout keeps the fields in declared order so the struct matches its native
    /// counterpart field for field: an unsigned 64-bit handle, then a pointer-sized field.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFuture {
        public UInt64 handle;
        /// <summary>
        /// A raw IntPtr, so its width follows the process: 4 bytes in a 32-bit process and 8 in a
        /// 64-bit one.
        /// </summary>
        public IntPtr free;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureFree(UInt64 handle);

    /// <summary>
    /// Each UniffiForeignFutureStruct* pairs one result type with a call status in this order. The
    /// matching UniffiForeignFutureComplete* delegate receives the struct by value, together with
    /// the 64-bit callbackData.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU8 {
        public byte returnValue;
        /// <summary>
        /// The status follows the value in every variant, so reordering these fields would move the
        /// status to a different offset than the native side uses.
        /// </summary>
        public UniffiRustCallStatus callStatus;
    }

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
        public UInt16 returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU16(UInt64 callbackData, UniffiForeignFutureStructU16 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI16 {
        public Int16 returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI16(UInt64 callbackData, UniffiForeignFutureStructI16 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU32 {
        public UInt32 returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU32(UInt64 callbackData, UniffiForeignFutureStructU32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI32 {
        public Int32 returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteI32(UInt64 callbackData, UniffiForeignFutureStructI32 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructU64 {
        public UInt64 returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteU64(UInt64 callbackData, UniffiForeignFutureStructU64 result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructI64 {
        public Int64 returnValue;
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

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructPointer {
        public IntPtr returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompletePointer(UInt64 callbackData, UniffiForeignFutureStructPointer result);

    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructRustBuffer {
        /// <summary>
        /// RustBuffer is embedded by value, so its own layout must match the native buffer struct
        /// for callStatus to sit at the expected offset.
        /// </summary>
        public RustBuffer returnValue;
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteRustBuffer(UInt64 callbackData, UniffiForeignFutureStructRustBuffer result);

    /// <summary>
    /// No return value, so only the status crosses the boundary.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct UniffiForeignFutureStructVoid {
        public UniffiRustCallStatus callStatus;
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiForeignFutureCompleteVoid(UInt64 callbackData, UniffiForeignFutureStructVoid result);

    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void UniffiCallbackInterfaceFree(UInt64 handle);

    /// <summary>
    /// The static constructor calls into the library first. A missing library therefore shows up as
    /// a TypeInitializationException wrapping DllNotFoundException on the first use of this class,
    /// not on this particular call.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_nudler_fn_clone_nudler(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void uniffi_nudler_fn_free_nudler(IntPtr ptr, ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Besides the status, the constructor takes no arguments and returns a raw pointer, which
    /// clone, free, all_domains and next_domain each take as their first argument.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr uniffi_nudler_fn_constructor_nudler_new(
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Both methods return raw native memory in a RustBuffer. FfiConverterString.Lift is one
    /// decoder for such a buffer, and it frees the buffer after reading.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_nudler_fn_method_nudler_all_domains(
        IntPtr ptr,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_nudler_fn_method_nudler_next_domain(
        IntPtr ptr,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// A free function with no object pointer; only the status is passed.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer uniffi_nudler_fn_func_get_version(
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// The library exports four buffer operations: allocation, conversion from ForeignBytes, free
    /// and reserve. All of them except free return a RustBuffer by value.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_nudler_rustbuffer_alloc(
        ulong size, ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_nudler_rustbuffer_from_bytes(
        ForeignBytes bytes,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rustbuffer_free(RustBuffer buf,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_nudler_rustbuffer_reserve(RustBuffer buf, ulong additional,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// Each result type gets four functions that share one future handle. Poll takes a callback
    /// pointer and opaque callbackData, cancel and free take only the handle, and complete returns
    /// the typed value and reports errors through the status. Poll has no status argument, so it
    /// has no error channel of its own.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_u8(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_u8(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_u8(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern byte ffi_nudler_rust_future_complete_u8(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_i8(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_i8(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_i8(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte ffi_nudler_rust_future_complete_i8(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_u16(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_u16(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_u16(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort ffi_nudler_rust_future_complete_u16(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_i16(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_i16(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_i16(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern short ffi_nudler_rust_future_complete_i16(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_u32(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_u32(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_u32(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_nudler_rust_future_complete_u32(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_i32(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_i32(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_i32(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern int ffi_nudler_rust_future_complete_i32(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_u64(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_u64(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_u64(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern ulong ffi_nudler_rust_future_complete_u64(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_i64(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_i64(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_i64(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern long ffi_nudler_rust_future_complete_i64(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_f32(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_f32(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_f32(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern float ffi_nudler_rust_future_complete_f32(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_f64(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_f64(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_f64(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern double ffi_nudler_rust_future_complete_f64(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_pointer(IntPtr handle,
        IntPtr callback, IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_pointer(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_pointer(IntPtr handle
    );

    /// <summary>
    /// The pointer variant returns an IntPtr from complete, matching
    /// UniffiForeignFutureStructPointer.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern IntPtr ffi_nudler_rust_future_complete_pointer(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_rust_buffer(IntPtr handle,
        IntPtr callback, IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_rust_buffer(
        IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_rust_buffer(IntPtr handle
    );

    /// <summary>
    /// The RustBuffer variant returns the buffer by value, so whoever calls complete takes over
    /// decoding and releasing it.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern RustBuffer ffi_nudler_rust_future_complete_rust_buffer(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_poll_void(IntPtr handle, IntPtr callback,
        IntPtr callbackData
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_cancel_void(IntPtr handle
    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_free_void(IntPtr handle
    );

    /// <summary>
    /// complete_void returns nothing, so errors arrive only through the status.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern void ffi_nudler_rust_future_complete_void(IntPtr handle,
        ref UniffiRustCallStatus _uniffi_out_err
    );

    /// <summary>
    /// The checksum getters take no arguments and return 16-bit values, which
    /// uniffiCheckApiChecksums compares with constants.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_nudler_checksum_func_get_version(

    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_nudler_checksum_method_nudler_all_domains(

    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_nudler_checksum_method_nudler_next_domain(

    );

    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern ushort uniffi_nudler_checksum_constructor_nudler_new(

    );

    /// <summary>
    /// Returns a 32-bit value that uniffiCheckContractApiVersion compares with 26.
    /// </summary>
    [DllImport("nudler", CallingConvention = CallingConvention.Cdecl)]
    public static extern uint ffi_nudler_uniffi_contract_version(

    );

    /// <summary>
    /// The version check runs before the checksums, so a wrong contract is reported as a version
    /// mismatch first. Both checks throw on the first mismatch, so later comparisons are skipped.
    /// </summary>
    static _UniFFILib() {
        uniffiCheckContractApiVersion();
        uniffiCheckApiChecksums();
    }

    private static void uniffiCheckContractApiVersion() {
        var scaffolding_contract_version = ffi_nudler_uniffi_contract_version();
        if (26 != scaffolding_contract_version) {
            // If the library reports 25, for example, the message shows both the expected 26 and
            // the returned 25.
            throw new UniffiContractVersionException($"uniffi.nudler: uniffi bindings expected version `26`, library returned `{scaffolding_contract_version}`");
        }
    }

    /// <summary>
    /// Each checksum is fetched and compared in turn, with the constructor last. A single differing
    /// value stops the method; for example, 6532 returned where 6531 is expected for all_domains
    /// throws before next_domain or the constructor is read.
    /// </summary>
    private static void uniffiCheckApiChecksums() {
        var checksum_func_get_version = uniffi_nudler_checksum_func_get_version();
        if (checksum_func_get_version != 46068) {
            throw new UniffiContractChecksumException($"uniffi.nudler: uniffi bindings expected function `uniffi_nudler_checksum_func_get_version` checksum `46068`, library returned `{checksum_func_get_version}`");
        }
        var checksum_method_nudler_all_domains = uniffi_nudler_checksum_method_nudler_all_domains();
        if (checksum_method_nudler_all_domains != 6531) {
            throw new UniffiContractChecksumException($"uniffi.nudler: uniffi bindings expected function `uniffi_nudler_checksum_method_nudler_all_domains` checksum `6531`, library returned `{checksum_method_nudler_all_domains}`");
        }
        var checksum_method_nudler_next_domain = uniffi_nudler_checksum_method_nudler_next_domain();
        if (checksum_method_nudler_next_domain != 3744) {
            throw new UniffiContractChecksumException($"uniffi.nudler: uniffi bindings expected function `uniffi_nudler_checksum_method_nudler_next_domain` checksum `3744`, library returned `{checksum_method_nudler_next_domain}`");
        }
        var checksum_constructor_nudler_new = uniffi_nudler_checksum_constructor_nudler_new();
        if (checksum_constructor_nudler_new != 25672) {
            throw new UniffiContractChecksumException($"uniffi.nudler: uniffi bindings expected function `uniffi_nudler_checksum_constructor_nudler_new` checksum `25672`, library returned `{checksum_constructor_nudler_new}`");
        }
    }
}

/// <summary>
/// Keeps no per-call state, so one shared INSTANCE can serve every conversion.
/// </summary>
class FfiConverterString: FfiConverter<string, RustBuffer> {
    public static FfiConverterString INSTANCE = new FfiConverterString();

    // Note: we don't inherit from FfiConverterRustBuffer, because we use a
    // special encoding when lowering/lifting.  We can use `RustBuffer.len` to
    // store our length and avoid writing it out to the buffer.
    public override string Lift(RustBuffer value) {
        // try/finally frees the buffer even when the length conversion or the decoding throws.
        // After Lift returns or throws, the caller must not touch value again.
        try {
            // Reads exactly value.len bytes from the start of the buffer. Convert.ToInt32 throws
            // OverflowException instead of truncating when the length exceeds int.MaxValue. For
            // "héllo", len is 6, since é takes two UTF-8 bytes.
            byte[] byteArr = value.AsStream().ReadBytes(Convert.ToInt32(value.len));
            // Encoding.UTF8 replaces invalid byte sequences with U+FFFD instead of throwing.
            return Encoding.UTF8.GetString(byteArr);
        } finally {
            RustBuffer.Free(value);
        }
    }

    /// <summary>
    /// Used for strings nested inside a larger buffer, where the string's length cannot be taken
    /// from the buffer itself.
    /// </summary>
    public override string Read(BigEndianStream stream) {
        // Reads the prefix that Write puts first, so the stream must be positioned at that prefix.
        // The value is not range-checked here and is handed straight to ReadBytes.
        var length = stream.ReadInt();
        byte[] byteArr = stream.ReadBytes(length);
        // Unlike Lift, Read frees nothing; releasing the underlying buffer is left to the caller
        // that owns the stream.
        return Encoding.UTF8.GetString(byteArr);
    }

    /// <summary>
    /// Produces a buffer holding only the raw UTF-8 bytes with no length prefix, which is the form
    /// Lift reads back. Encoding.UTF8.GetBytes throws ArgumentNullException on null, and an empty
    /// string leads to a zero-length allocation.
    /// </summary>
    public override RustBuffer Lower(string value) {
        byte[] byteArr = Encoding.UTF8.GetBytes(value);
        // Allocated to the exact byte count, for example 6 for "héllo", so the write below fills
        // it completely.
        var buf = RustBuffer.Alloc(byteArr.Length);
        buf.AsWriteableStream().WriteBytes(byteArr);
        // The buffer is not freed here; responsibility for it passes to the caller.
        return buf;
    }

    /// <summary>
    /// Must stay in step with Write: 4 bytes for the int prefix plus the UTF-8 byte count, so
    /// "héllo" needs 4 + 6 = 10. GetByteCount measures the string without allocating the byte
    /// array.
    /// </summary>
    public override int AllocationSize(string value) {
        int size = Encoding.UTF8.GetByteCount(value);
        return 4 + size;
    }

    /// <summary>
    /// Counterpart of Read: writes the byte count and then the bytes, so Read's ReadInt and
    /// ReadBytes consume exactly what is written here.
    /// </summary>
    public override void Write(string value, BigEndianStream stream) {
        var number = Encoding.UTF8.GetBytes(value);
        // The prefix is the UTF-8 byte count, not the character count in value.Length: 6 for
        // "héllo", not 5.
        stream.WriteInt(number.Length);
        stream.WriteBytes(number);
    }
}
