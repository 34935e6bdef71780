/*
 * Lets a Rust library and C# call each other through UniFFI. FFISafeHandle and its subclass own a
 * native pdp cache pointer and free it through a Rust call when released. Two dispatcher classes
 * let Rust call C# callback objects: Rust passes a handle, a method index and a serialized
 * argument buffer to a static ForeignCallback. The dispatcher lifts the C# object from the handle,
 * reads the arguments from a big-endian stream and calls the object. It then writes the result or
 * error into outBuf and returns a response code. Method 0 drops the handle, and unknown indices
 * return UNEXPECTED_ERROR.
 */
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System;
using System.Runtime.CompilerServices;


namespace uniffi.vinis {
    using System;
    using System.Buffers.Binary;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    

    /// <summary>
    /// A zero pointer counts as invalid. Passing true for ownsHandle makes SafeHandle call
    /// ReleaseHandle once, on dispose or finalization, but only for a valid handle.
    /// </summary>
    internal abstract class FFISafeHandle: SafeHandle {
        public FFISafeHandle(): base(new IntPtr(0), true) {
        }
        /// <summary>
        /// Chains to the parameterless constructor so ownership is set up before the pointer is
        /// stored.
        /// </summary>
        public FFISafeHandle(nint pointer): this() {
            SetHandle(pointer);
        }
        override public bool IsInvalid {
            get {
                // Going through ToInt64 makes the zero test work the same for 32-bit and 64-bit
                // pointers.
                return handle.ToInt64() == 0L;
            }
        }
        /// <summary>
        /// Returns the raw pointer without raising the SafeHandle reference count, so the caller
        /// must keep this handle alive while the value is in use.
        /// </summary>
        public IntPtr DangerousGetRawFfiValue() {
            return handle;
        }
    }
    internal class PdpCacheSafeHandle : FFISafeHandle {
        public PdpCacheSafeHandle(): base() {
        }
        public PdpCacheSafeHandle(nint pointer): base(pointer) {
        }
        /// <summary>
        /// Hands the pointer to the Rust free function inside RustCall, which supplies the call
        /// status. Success is reported whenever RustCall returns.
        /// </summary>
        override protected bool ReleaseHandle() {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
                _UniFFILib.uniffi_vinis_fn_free_pdpcache(this.handle, ref status);
            });
            return true;
        }
    }

    // Error codes for FfiConverter.lift_callback_error().
    internal static class UniffiCallbackResponseCode {
        /// <summary>
        /// These values go back to Rust as the callback's return code, so each must keep the number
        /// shown.
        /// </summary>
        public static int SUCCESS = 0;
        public static int ERROR = 1;
        public static int UNEXPECTED_ERROR = 2;
    }

    internal class ForeignCallbackTypePdpCacheDelegate {
        /// <summary>
        /// Rust calls this entry point with a handle that selects the registered C# object, a
        /// method index, and the arguments serialized in argsData. A result or error payload is
        /// written to outBuf.
        /// </summary>
        private static int INSTANCE_FUNC(
            UInt64 handle,
            System.UInt32            method,
            IntPtr argsData,
            int argsLength,
            ref RustBuffer outBuf)
        {
            // The object is looked up before the switch, so this runs for every index, including 0
            // and unknown ones.
            var cb = FfiConverterTypePdpCacheDelegate.INSTANCE.Lift(handle);
            int result;
            switch (method) {
                case 0: {
                    // 0 means Rust is done with the callback, and the callback
                    // can be dropped by the foreign language.
                    FfiConverterTypePdpCacheDelegate.INSTANCE.Drop(handle);
                    // No return value.
                    // See docs of ForeignCallback in `uniffi_core/src/ffi/foreigncallbacks.rs`
                    return UniffiCallbackResponseCode.SUCCESS;
                }

                
                case 1: {
                    try {
                        // The nested try separates the two error paths. A VinisFailure is lowered
                        // as a typed error with ERROR, while any other exception is caught outside
                        // and sent as its message string with UNEXPECTED_ERROR.
                        try {
                            outBuf = InvokeLookup((PdpCacheDelegate)cb, RustBuffer.MemoryStream(argsData,argsLength));
                            
                            result = UniffiCallbackResponseCode.SUCCESS;
                        } catch (VinisFailure e) {
                            outBuf = FfiConverterTypeVinisFailure.INSTANCE.Lower(e);       
                            result = UniffiCallbackResponseCode.ERROR;
                        }
                    } catch (Exception e) {
                        // Unexpected error
                        try {
                            // Try to serialize the error into a string
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, then it's time to give up
                        }
                        result = UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                    
                    break;
                }
                
                
                // Index 2 follows the same error handling as index 1, but routes to Update.
                case 2: {
                    try {
                        try {
                            outBuf = InvokeUpdate((PdpCacheDelegate)cb, RustBuffer.MemoryStream(argsData,argsLength));
                            
                            result = UniffiCallbackResponseCode.SUCCESS;
                        } catch (VinisFailure e) {
                            outBuf = FfiConverterTypeVinisFailure.INSTANCE.Lower(e);       
                            result = UniffiCallbackResponseCode.ERROR;
                        }
                    } catch (Exception e) {
                        // Unexpected error
                        try {
                            // Try to serialize the error into a string
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, then it's time to give up
                        }
                        result = UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                    
                    break;
                }
                
                // An index with no matching method writes nothing to outBuf.
                default: {
                    // An unexpected error happened.
                    // See docs of ForeignCallback in `uniffi_core/src/ffi/foreigncallbacks.rs`
                    return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                }
            }
            return result;
        }
        
        
        /// <summary>
        /// Reads one PinQuery from the argument stream and returns the delegate's CacheEntry
        /// serialized for Rust.
        /// </summary>
        static RustBuffer InvokeLookup(PdpCacheDelegate callback, BigEndianStream stream)
        {
            
            var callResult = callback.Lookup(FfiConverterTypePinQuery.INSTANCE.Read(stream));
            return FfiConverterTypeCacheEntry.INSTANCE.LowerIntoRustBuffer(callResult);
            
        }
        
        static RustBuffer InvokeUpdate(PdpCacheDelegate callback, BigEndianStream stream)
        {
            // Arguments are read in order, request then response, which must match the order Rust
            // serialized them in. Update has no result, so an empty RustBuffer is returned.
            callback.Update(FfiConverterTypePdpRequest.INSTANCE.Read(stream), FfiConverterTypePdpResponse.INSTANCE.Read(stream));
            return new RustBuffer();
            
        }
        

        /// <summary>
        /// Holding the delegate in a static readonly field keeps it from being garbage-collected
        /// while native code keeps its function pointer.
        /// </summary>
        public static readonly ForeignCallback INSTANCE = INSTANCE_FUNC;
    }
    
    
        /// <summary>
        /// Dispatches Rust calls to a PdpClient object: index 1 runs ExecuteRequest and index 2
        /// runs UsingAuxKey.
        /// </summary>
        internal class ForeignCallbackTypePdpClient {
        private static int INSTANCE_FUNC(
            UInt64 handle,
            System.UInt32            method,
            IntPtr argsData,
            int argsLength,
            ref RustBuffer outBuf)
        {
            var cb = FfiConverterTypePdpClient.INSTANCE.Lift(handle);
            int result;
            switch (method) {
                case 0: {
                    // 0 means Rust is done with the callback, and the callback
                    // can be dropped by the foreign language.
                    FfiConverterTypePdpClient.INSTANCE.Drop(handle);
                    // No return value.
                    // See docs of ForeignCallback in `uniffi_core/src/ffi/foreigncallbacks.rs`
                    return UniffiCallbackResponseCode.SUCCESS;
                }

                
                case 1: {
                    try {
                        try {
                            // The byte array returned by ExecuteRequest goes back to Rust; a
                            // VinisFailure becomes an ERROR payload.
                            outBuf = InvokeExecuteRequest((PdpClient)cb, RustBuffer.MemoryStream(argsData,argsLength));
                            
                            result = UniffiCallbackResponseCode.SUCCESS;
                        } catch (VinisFailure e) {
                            outBuf = FfiConverterTypeVinisFailure.INSTANCE.Lower(e);       
                            result = UniffiCallbackResponseCode.ERROR;
                        }
                    } catch (Exception e) {
                        // Unexpected error
                        try {
                            // Try to serialize the error into a string
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, then it's time to give up
                        }
                        result = UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                    
                    break;
                }
                
                
                // This branch has no VinisFailure catch, so any exception from UsingAuxKey is
                // reported as UNEXPECTED_ERROR with its message.
                case 2: {
                    try {
                        outBuf = InvokeUsingAuxKey((PdpClient)cb, RustBuffer.MemoryStream(argsData,argsLength));
                        
                        result = UniffiCallbackResponseCode.SUCCESS;
                    } catch (Exception e) {
                        // Unexpected error
                        try {
                            // Try to serialize the error into a string
                            outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
                        } catch {
                            // If that fails, then it's time to give up
                        }
                        result = UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                    }
                    
                    break;
                }
                
                
                default: {
                    // An unexpected error happened.
                    // See docs of ForeignCallback in `uniffi_core/src/ffi/foreigncallbacks.rs`
                    return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
                }
            }
            return result;
        }
        
        
        /// <summary>
        /// Reads a PdpRequest from the arguments and lowers the returned byte array into a
        /// RustBuffer.
        /// </summary>
        static RustBuffer InvokeExecuteRequest(PdpClient callback, BigEndianStream stream)
        {
            
            var callResult = callback.ExecuteRequest(FfiConverterTypePdpRequest.INSTANCE.Read(stream));
            return FfiConverterByteArray.INSTANCE.LowerIntoRustBuffer(callResult);
            
        }
        
        /// <summary>
        /// UsingAuxKey takes no arguments, so the stream is never read; the bool result is lowered
        /// for Rust.
        /// </summary>
        static RustBuffer InvokeUsingAuxKey(PdpClient callback, BigEndianStream stream)
        {
            
            var callResult = callback.UsingAuxKey();
            return FfiConverterBoolean.INSTANCE.LowerIntoRustBuffer(callResult);
            
        }
        

        /// <summary>
        /// Kept in a static field for the same reason as the other dispatcher, so the function
        /// pointer given to Rust stays valid.
        /// </summary>
        public static readonly ForeignCallback INSTANCE = INSTANCE_FUNC;
    }

    /// <summary>
    /// Cdecl matches the C calling convention that native code uses to invoke this function
    /// pointer.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    internal delegate int ForeignCallback(UInt64 handle, System.UInt32 method, IntPtr argsData, int argsLength, ref RustBuffer outBuf);
}
