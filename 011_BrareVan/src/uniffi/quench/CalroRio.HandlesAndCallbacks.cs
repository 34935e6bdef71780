/*
 * Connects managed code to the native quench library over FFI. A SafeHandle base treats a zero
 * pointer as invalid, and its subclasses free native objects when released. One cdecl
 * ForeignCallback dispatcher per callback interface lifts the handle into a managed object and
 * picks an action by method number. It decodes the arguments from a big-endian buffer in
 * declaration order and writes the result, or an exception message, into outBuf. Method 0 drops
 * the handle, and unknown method numbers return UNEXPECTED_ERROR.
 */
using System;
using System.Runtime.InteropServices;

namespace uniffi.quench {
	// Overrides for C# Handle objects.

	// Passing Structure Helpers.
	internal abstract class FFISafeHandle : SafeHandle {

		/// <summary>
		/// Zero is passed as the invalid handle value and true as ownsHandle, so the runtime calls
		/// ReleaseHandle on dispose or finalization only when the handle is valid.
		/// </summary>
		public FFISafeHandle() : base(new IntPtr(0), true) {}

		public FFISafeHandle(IntPtr pointer) : this() {
			// If pointer is zero, IsInvalid stays true and ReleaseHandle is never run for this
			// object.
			SetHandle(pointer);
		}

		// C# wraps all handles in a SafeHandle, which has a reference counter.
		public override bool IsInvalid {
			// Comparing through ToInt64 gives the same zero test on 32-bit and 64-bit processes.
			get { return handle.ToInt64() == 0; }
		}
		public IntPtr DangerousGetRawFfiValue() {
			// This returns the pointer without touching the SafeHandle reference count, so the
			// caller must keep this object alive while it uses the value.
			return this.handle;
		}
	}

	// Enumerated Constants
	internal static class UniffiCallbackResponseCode {
		public static int SUCCESS = 0;
		public static int ERROR = 1;
		public static int UNEXPECTED_ERROR = 2;
	}

	// Passing Callback Functions via Handle.
	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	internal delegate int ForeignCallback(
		ulong handle,
		uint method,
		IntPtr argsData,
		int argsLength,
		ref RustBuffer outBuf
	);
	internal class ForeignCallbackTypeLogCallback {
		/// <summary>
		/// The static readonly field keeps the delegate reachable, so a function pointer made from
		/// it is not invalidated by garbage collection.
		/// </summary>
		public static readonly ForeignCallback INSTANCE = new ForeignCallback(INSTANCE_FUNC);

		private static int INSTANCE_FUNC(
			ulong handle,
			uint method,
			IntPtr argsData,
			int argsLength,
			ref RustBuffer outBuf
		) {
			// The instance is lifted before the switch, so method 0 and unknown methods also look
			// the handle up.
			var instance = FfiConverterTypeLogCallback.INSTANCE.Lift(handle);
			switch (method)
			{
				case 0:
					// Method 0 releases the handle's registration and returns 0, the same value as
					// SUCCESS.
					FfiConverterTypeLogCallback.INSTANCE.Drop(handle);
					return 0;
				case 1:
					try {
						outBuf = InvokeLog(instance, RustBuffer.MemoryStream(argsData, argsLength));
						return UniffiCallbackResponseCode.SUCCESS;
					} catch (Exception e) {
						try {
							// The message travels back in outBuf. If lowering it fails, the empty
							// catch still lets UNEXPECTED_ERROR be returned.
							outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
						} catch {}
						return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
					}
				default:
					return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
			}
		}

		/// <summary>
		/// The level is read before the message because the stream holds them in that order.
		/// Swapping the reads would misdecode both.
		/// </summary>
		private static RustBuffer InvokeLog(LogCallback callback, BigEndianStream stream) {
			callback.Log(
				FfiConverterTypeLogLevel.INSTANCE.Read(stream),
				FfiConverterString.INSTANCE.Read(stream)
			);
			// A default RustBuffer signals that Log returns no value.
			return new RustBuffer();
		}
	}
	internal class ForeignCallbackTypeSocketProtectCallback {
		public static readonly ForeignCallback INSTANCE = new ForeignCallback(INSTANCE_FUNC);

		private static int INSTANCE_FUNC(
			ulong handle,
			uint method,
			IntPtr argsData,
			int argsLength,
			ref RustBuffer outBuf
		) {
			var instance = FfiConverterTypeSocketProtectCallback.INSTANCE.Lift(handle);
			switch (method) {
				case 0:
					FfiConverterTypeSocketProtectCallback.INSTANCE.Drop(handle);
					return 0;
				case 1:
					try {
						outBuf = InvokeProtect(instance, RustBuffer.MemoryStream(argsData, argsLength));
						return UniffiCallbackResponseCode.SUCCESS;
					} catch (Exception e) {
						try {
							outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
						} catch {}
						return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
					}
				default:
					return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
			}
		}


		private static RustBuffer InvokeProtect(SocketProtectCallback callback, BigEndianStream stream) {
			var value = callback.Protect(
				FfiConverterInt32.INSTANCE.Read(stream)
			);
			// The bool result is serialized into a fresh buffer that becomes outBuf.
			return FfiConverterBoolean.INSTANCE.LowerIntoRustBuffer(value);
		}
	}

	internal class ForeignCallbackTypeStateObserver {
		public static readonly ForeignCallback INSTANCE = new ForeignCallback(INSTANCE_FUNC);

		private static int INSTANCE_FUNC(
			ulong handle,
			uint method,
			IntPtr argsData,
			int argsLength,
			ref RustBuffer outBuf
		) {
			// Method numbers 1, 2 and 3 select connecting, connected and disconnected; each one
			// decodes its own arguments from the stream.
			var instance = FfiConverterTypeStateObserver.INSTANCE.Lift(handle);
			switch (method) {
				case 0:
					FfiConverterTypeStateObserver.INSTANCE.Drop(handle);
					return 0;
				case 1:
					try {
						outBuf = InvokeConnecting(instance, RustBuffer.MemoryStream(argsData, argsLength));
						return UniffiCallbackResponseCode.SUCCESS;
					} catch (Exception e) {
						try {
							outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
						} catch {}
						return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
					}
				case 2:
					try {
						outBuf = InvokeConnected(instance, RustBuffer.MemoryStream(argsData, argsLength));
						return UniffiCallbackResponseCode.SUCCESS;
					} catch (Exception e) {
						try {
							outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
						} catch {}
						return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
					}
				case 3:
					try {
						outBuf = InvokeDisconnected(instance, RustBuffer.MemoryStream(argsData, argsLength));
						return UniffiCallbackResponseCode.SUCCESS;
					} catch (Exception e) {
						try {
							outBuf = FfiConverterString.INSTANCE.Lower(e.Message);
						} catch {}
						return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
					}
				default:
					return UniffiCallbackResponseCode.UNEXPECTED_ERROR;
			}
		}

		private static RustBuffer InvokeConnecting(StateObserver callback, BigEndianStream stream) {
			callback.Connecting(
				FfiConverterUInt32.INSTANCE.Read(stream)
			);
			return new RustBuffer();
		}

		private static RustBuffer InvokeConnected(StateObserver callback, BigEndianStream stream) {
			callback.Connected(
				FfiConverterUInt32.INSTANCE.Read(stream)
			);
			return new RustBuffer();
		}

		/// <summary>
		/// The uint32 is read before the disconnect reason, matching their order in the buffer.
		/// </summary>
		private static RustBuffer InvokeDisconnected(StateObserver callback, BigEndianStream stream) {
			callback.Disconnected(
				FfiConverterUInt32.INSTANCE.Read(stream),
				FfiConverterTypeDisconnectReason.INSTANCE.Read(stream)
			);
			return new RustBuffer();
		}
	}

    internal class VnicSafeHandle : FFISafeHandle {
        public VnicSafeHandle() {}
        public VnicSafeHandle(IntPtr pointer) : base(pointer) {}
        /// <summary>
        /// The native free function is called through RustCall with the stored pointer, and true is
        /// returned once that call comes back.
        /// </summary>
        protected override bool ReleaseHandle() {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
                _UniFFILib.uniffi_quench_fn_free_vnic(this.handle, ref status);
            });
            return true;
        }
    }
    internal class VnicOptionsSafeHandle : FFISafeHandle {
        public VnicOptionsSafeHandle() {}
        public VnicOptionsSafeHandle(IntPtr pointer) : base(pointer) {}
        /// <summary>
        /// This mirrors VnicSafeHandle but calls the vnicoptions free function instead.
        /// </summary>
        protected override bool ReleaseHandle() {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) => {
                _UniFFILib.uniffi_quench_fn_free_vnicoptions(this.handle, ref status);
            });
            return true;
        }
    }


}
