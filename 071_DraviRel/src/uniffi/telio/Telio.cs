/*
 * Wraps a handle to a native Rust object in a disposable C# object and exposes that object's
 * operations as methods. Each method converts its arguments with the FfiConverter singletons,
 * calls the matching exported uniffi_telio function, and converts the result or the error status
 * back. The handle's lifetime is governed by one shared call counter: the object holds one count
 * from construction, every method call adds one for its duration, and Destroy removes the object's
 * own count once. Whichever decrement reaches zero frees the native object, so Dispose or the
 * finalizer can run while calls are in flight without freeing the handle under them. After that,
 * any further call throws ObjectDisposedException.
 */
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace uniffi.telio {
using System.Collections.Generic;

    /// <summary>
    /// Instances come from the public constructor, the static New or NewWithProtect factories, or
    /// an already obtained pointer. All share the same counter-based release.
    /// </summary>
    internal class Telio : ITelio, IDisposable {
        /// <summary>
        /// Native handle owned by this object. It is passed directly only to the free and clone
        /// functions; method calls receive a clone instead.
        /// </summary>
        protected IntPtr pointer;
        /// <summary>
        /// Holds 0 until Destroy first runs, then 1. It is set by CompareExchange, so the object's
        /// own count is dropped at most once even if Destroy is called repeatedly or from several
        /// threads.
        /// </summary>
        private int _wasDestroyed;
        /// <summary>
        /// Starts at 1 for the reference the object itself owns, and each CallWithPointer raises it
        /// for the length of the call. Reaching 0 frees the native object and makes every later
        /// increment throw.
        /// </summary>
        private long _callCounter = 1;



        /// <summary>
        /// Adopts the given pointer without cloning it. The new object takes ownership and frees
        /// the pointer when its counter reaches zero.
        /// </summary>
        public Telio(IntPtr pointer) {
            this.pointer = pointer;
        }

        /// <summary>
        /// Lowers the features and event callback, then calls the native constructor. On an error
        /// status it throws a TelioException built by the TelioError converter, so no object is
        /// created. This is the same native call that New makes.
        /// </summary>
        public Telio(Features features, TelioEventCb events) : this(_UniffiHelpers.RustCallWithError<IntPtr, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_constructor_telio_new(FfiConverterTypeFeatures.INSTANCE.Lower(features), FfiConverterTypeTelioEventCb.INSTANCE.Lower(events), ref _status))) {
        }

        /// <summary>
        /// Runs only for objects that were never disposed, because Dispose suppresses finalization.
        /// </summary>
        ~Telio() {
            Destroy();
        }

        /// <summary>
        /// Must run only after the counter has reached 0; freeing earlier would leave in-flight
        /// calls holding a released handle.
        /// </summary>
        protected void FreeRustArcPtr() {
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => {
    _UniFFILib.uniffi_telio_fn_free_telio(this.pointer, ref _status);
});
        }

        /// <summary>
        /// Returns a new pointer from the native clone function. CallWithPointer hands that
        /// pointer, not the stored one, to the native method.
        /// </summary>
        protected IntPtr CloneRustArcPtr() {
            return _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>  _UniFFILib.uniffi_telio_fn_clone_telio(this.pointer, ref _status));
        }

        public void Destroy() {
            // Example: counter 1, first Destroy wins the exchange, decrements to 0 and frees. A
            // second Destroy sees 1 returned and does nothing.
            if (Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
                // With one call in flight the counter is 2. Destroy lowers it to 1 and leaves the
                // freeing to that call's DecrementCallCounter.
                if (Interlocked.Decrement(ref _callCounter) == 0) {
                    FreeRustArcPtr();
                }
            }
        }

        public void Dispose() {
            Destroy();
            // Destroy has already dropped the object's count, so the finalizer is no longer
            // needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Lock-free retry loop. It reads the count, validates it, then swaps in count+1 only if no
        /// other thread changed it in between. Otherwise CompareExchange returns a different value
        /// and the loop reads again.
        /// </summary>
        private void IncrementCallCounter() {
            long currentCount;
            do {
                currentCount = Interlocked.Read(ref _callCounter);
                // Zero means the native object has already been freed, so the clone must not be
                // attempted.
                if (currentCount == 0) {
                    throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
                }
                // Stops currentCount + 1 from wrapping to a negative count.
                if (currentCount == long.MaxValue) {
                    throw new OverflowException($"'{GetType().Name}' call counter would overflow");
                }
            } while (Interlocked.CompareExchange(ref _callCounter, currentCount + 1, currentCount) != currentCount);
        }

        /// <summary>
        /// Whichever decrement reaches zero, this one or the one in Destroy, performs the single
        /// free.
        /// </summary>
        private void DecrementCallCounter() {
            if (Interlocked.Decrement(ref _callCounter) == 0) {
                FreeRustArcPtr();
            }
        }

        /// <summary>
        /// The counter is raised before the clone, so the handle cannot be freed between the clone
        /// and the native call. If the increment throws, the try is never entered and nothing is
        /// decremented. Once inside, finally restores the count even when the clone or the action
        /// throws.
        /// </summary>
        internal void CallWithPointer(Action<IntPtr> action) {
            IncrementCallCounter();
            try {
                action(CloneRustArcPtr());
            } finally {
                DecrementCallCounter();
            }
        }

        /// <summary>
        /// Same protocol as the void overload. The return value is computed before finally runs, so
        /// a free triggered by that decrement happens only after the native call has returned.
        /// </summary>
        internal T CallWithPointer<T>(Func<IntPtr, T> func) {
            IncrementCallCounter();
            try {
                return func(CloneRustArcPtr());
            } finally {
                DecrementCallCounter();
            }
        }
        

        /// <summary>
        /// publicKey is lowered as a plain string, while allowedIps and endpoint go through the
        /// optional converters.
        /// </summary>
        public void ConnectToExitNode(string publicKey, List<string> allowedIps, string endpoint) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_connect_to_exit_node(thisPtr, FfiConverterString.INSTANCE.Lower(publicKey), FfiConverterOptionalSequenceTypeIpNet.INSTANCE.Lower(allowedIps), FfiConverterOptionalTypeSocketAddr.INSTANCE.Lower(endpoint), ref _status)
);
            
});
        }

        /// <summary>
        /// Unlike ConnectToExitNodeWithId, endpoint is lowered with the plain string converter, not
        /// the optional socket-address one. Only identifier and allowedIps use optional converters.
        /// </summary>
        public void ConnectToExitNodePostquantum(string? identifier, string publicKey, List<string> allowedIps, string endpoint) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_connect_to_exit_node_postquantum(thisPtr, FfiConverterOptionalString.INSTANCE.Lower(identifier), FfiConverterString.INSTANCE.Lower(publicKey), FfiConverterOptionalSequenceTypeIpNet.INSTANCE.Lower(allowedIps), FfiConverterString.INSTANCE.Lower(endpoint), ref _status)
);
            
});
        }

        /// <summary>
        /// Same arguments as ConnectToExitNode plus an optional identifier lowered first.
        /// </summary>
        public void ConnectToExitNodeWithId(string? identifier, string publicKey, List<string> allowedIps, string endpoint) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_connect_to_exit_node_with_id(thisPtr, FfiConverterOptionalString.INSTANCE.Lower(identifier), FfiConverterString.INSTANCE.Lower(publicKey), FfiConverterOptionalSequenceTypeIpNet.INSTANCE.Lower(allowedIps), FfiConverterOptionalTypeSocketAddr.INSTANCE.Lower(endpoint), ref _status)
);
            
});
        }

        public void DisableMagicDns() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_disable_magic_dns(thisPtr, ref _status)
);
            
});
        }

        public void DisableTpLiteStatsCollection() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_disable_tp_lite_stats_collection(thisPtr, ref _status)
);
            
});
        }

        public void DisconnectFromExitNode(string publicKey) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_disconnect_from_exit_node(thisPtr, FfiConverterString.INSTANCE.Lower(publicKey), ref _status)
);
            
});
        }

        public void DisconnectFromExitNodes() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_disconnect_from_exit_nodes(thisPtr, ref _status)
);
            
});
        }

        /// <summary>
        /// Each forward server string is lowered through the IpAddr sequence converter, not as a
        /// plain string.
        /// </summary>
        public void EnableMagicDns(List<String> forwardServers) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_enable_magic_dns(thisPtr, FfiConverterSequenceTypeIpAddr.INSTANCE.Lower(forwardServers), ref _status)
);
            
});
        }

        /// <summary>
        /// Lowers both the options record and the callback object before the native call. Errors
        /// surface as TelioException.
        /// </summary>
        public void EnableTpLiteStatsCollection(TpLiteStatsOptions config, TpLiteStatsCallback collectStatsCb) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_enable_tp_lite_stats_collection(thisPtr, FfiConverterTypeTpLiteStatsOptions.INSTANCE.Lower(config), FfiConverterTypeTpLiteStatsCallback.INSTANCE.Lower(collectStatsCb), ref _status)
);
            
});
        }

        public void GenerateStackPanic() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_generate_stack_panic(thisPtr, ref _status)
);
            
});
        }

        public void GenerateThreadPanic() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_generate_thread_panic(thisPtr, ref _status)
);
            
});
        }

        /// <summary>
        /// Uses RustCall without the TelioError converter, unlike the void methods. The native
        /// result is lifted as a ulong.
        /// </summary>
        public ulong GetAdapterLuid() {
            return CallWithPointer(thisPtr => {
                return FfiConverterUInt64.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_get_adapter_luid(thisPtr, ref _status)
));
            });
    }

        /// <summary>
        /// Also uses RustCall without the error converter; the returned buffer is lifted into a
        /// string.
        /// </summary>
        public string GetLastError() {
            return CallWithPointer(thisPtr => {
                return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_get_last_error(thisPtr, ref _status)
));
            });
    }

        /// <summary>
        /// Same pattern as GetLastError: plain RustCall, result lifted as a string.
        /// </summary>
        public string GetSecretKey() {
            return CallWithPointer(thisPtr => {
                return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_get_secret_key(thisPtr, ref _status)
));
            });
    }

        /// <summary>
        /// Lifts the returned buffer into a new List of TelioNode records through the sequence
        /// converter.
        /// </summary>
        public List<TelioNode> GetStatusMap() {
            return CallWithPointer(thisPtr => {
                return FfiConverterSequenceTypeTelioNode.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_get_status_map(thisPtr, ref _status)
));
            });
    }

        /// <summary>
        /// The native function returns an sbyte, which FfiConverterBoolean lifts to bool. Error
        /// statuses go through the TelioError converter.
        /// </summary>
        public bool IsRunning() {
            return CallWithPointer(thisPtr => {
                return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<sbyte, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_is_running(thisPtr, ref _status)
));
            });
    }

        /// <summary>
        /// networkInfo is lowered as a plain string.
        /// </summary>
        public void NotifyNetworkChange(string networkInfo) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_notify_network_change(thisPtr, FfiConverterString.INSTANCE.Lower(networkInfo), ref _status)
);
            
});
        }

        public void NotifySleep() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_notify_sleep(thisPtr, ref _status)
);
            
});
        }

        public void NotifyWakeup() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_notify_wakeup(thisPtr, ref _status)
);
            
});
        }

        /// <summary>
        /// The returned RustBuffer is lifted into a string. Unlike the getters above, errors are
        /// thrown as TelioException.
        /// </summary>
        public string ReceivePing() {
            return CallWithPointer(thisPtr => {
                return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCallWithError<RustBuffer, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_receive_ping(thisPtr, ref _status)
));
            });
    }

        /// <summary>
        /// Lowered as a plain string sequence, whereas EnableMagicDns and SetTunnelSrcIp use the
        /// IpAddr sequence converter.
        /// </summary>
        public void SetExtIfFilter(List<String> extIfFilter) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_ext_if_filter(thisPtr, FfiConverterSequenceString.INSTANCE.Lower(extIfFilter), ref _status)
);
            
});
        }

        /// <summary>
        /// fwmark is passed through the UInt32 converter.
        /// </summary>
        public void SetFwmark(uint fwmark) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_fwmark(thisPtr, FfiConverterUInt32.INSTANCE.Lower(fwmark), ref _status)
);
            
});
        }

        /// <summary>
        /// The whole Config record is lowered in one step by its converter.
        /// </summary>
        public void SetMeshnet(Config cfg) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_meshnet(thisPtr, FfiConverterTypeConfig.INSTANCE.Lower(cfg), ref _status)
);
            
});
        }

        public void SetMeshnetOff() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_meshnet_off(thisPtr, ref _status)
);
            
});
        }

        /// <summary>
        /// secretKey is lowered as a plain string.
        /// </summary>
        public void SetSecretKey(string secretKey) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_secret_key(thisPtr, FfiConverterString.INSTANCE.Lower(secretKey), ref _status)
);
            
});
        }

        /// <summary>
        /// tun is passed through the Int32 converter.
        /// </summary>
        public void SetTun(int tun) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_tun(thisPtr, FfiConverterInt32.INSTANCE.Lower(tun), ref _status)
);
            
});
        }

        /// <summary>
        /// Each source IP string goes through the IpAddr sequence converter.
        /// </summary>
        public void SetTunnelSrcIp(List<String> srcIps) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_set_tunnel_src_ip(thisPtr, FfiConverterSequenceTypeIpAddr.INSTANCE.Lower(srcIps), ref _status)
);
            
});
        }

        public void Shutdown() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_shutdown(thisPtr, ref _status)
);
            
});
        }

        public void ShutdownHard() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_shutdown_hard(thisPtr, ref _status)
);
            
});
        }

        /// <summary>
        /// Lowers the key string and the adapter type, then starts the native instance.
        /// </summary>
        public void Start(string secretKey, TelioAdapterType adapter) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_start(thisPtr, FfiConverterString.INSTANCE.Lower(secretKey), FfiConverterTypeTelioAdapterType.INSTANCE.Lower(adapter), ref _status)
);
            
});
        }

        /// <summary>
        /// Same as Start, except the adapter is a TelioCustomAdapter with its own converter.
        /// </summary>
        public void StartCustom(string secretKey, TelioCustomAdapter adapter) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_start_custom(thisPtr, FfiConverterString.INSTANCE.Lower(secretKey), FfiConverterTypeTelioCustomAdapter.INSTANCE.Lower(adapter), ref _status)
);
            
});
        }

        /// <summary>
        /// Adds a name, lowered as a string after the adapter type.
        /// </summary>
        public void StartNamed(string secretKey, TelioAdapterType adapter, string name) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_start_named(thisPtr, FfiConverterString.INSTANCE.Lower(secretKey), FfiConverterTypeTelioAdapterType.INSTANCE.Lower(adapter), FfiConverterString.INSTANCE.Lower(name), ref _status)
);
            
});
        }

        /// <summary>
        /// Like StartNamed, plus an interface filter lowered as a string sequence, matching
        /// SetExtIfFilter.
        /// </summary>
        public void StartNamedExtIfFilter(string secretKey, TelioAdapterType adapter, string name, List<string> extIfFilter) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_start_named_ext_if_filter(thisPtr, FfiConverterString.INSTANCE.Lower(secretKey), FfiConverterTypeTelioAdapterType.INSTANCE.Lower(adapter), FfiConverterString.INSTANCE.Lower(name), FfiConverterSequenceString.INSTANCE.Lower(extIfFilter), ref _status)
);
            
});
        }

        /// <summary>
        /// Like Start, plus a tun value lowered through the Int32 converter.
        /// </summary>
        public void StartWithTun(string secretKey, TelioAdapterType adapter, int tun) {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_start_with_tun(thisPtr, FfiConverterString.INSTANCE.Lower(secretKey), FfiConverterTypeTelioAdapterType.INSTANCE.Lower(adapter), FfiConverterInt32.INSTANCE.Lower(tun), ref _status)
);
            
});
        }

        public void Stop() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_stop(thisPtr, ref _status)
);
            
});
        }

        public void TriggerAnalyticsEvent() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_trigger_analytics_event(thisPtr, ref _status)
);
            
});
        }

        public void TriggerQosCollection() {
                CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError<TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_method_telio_trigger_qos_collection(thisPtr, ref _status)
);
            
});
        }
        /// <summary>
        /// Lowers features, the event callback and the protect callback, then wraps the returned
        /// pointer with the adopting constructor. Errors throw TelioException before any object
        /// exists.
        /// </summary>
        public static Telio NewWithProtect(Features features, TelioEventCb events, TelioProtectCb protect) {
            
            return new Telio(_UniffiHelpers.RustCallWithError<IntPtr, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_constructor_telio_new_with_protect(FfiConverterTypeFeatures.INSTANCE.Lower(features), FfiConverterTypeTelioEventCb.INSTANCE.Lower(events), FfiConverterTypeTelioProtectCb.INSTANCE.Lower(protect), ref _status)
));
        }
        /// <summary>
        /// Makes the same native constructor call as the public two-argument constructor and wraps
        /// the result the same way.
        /// </summary>
        public static Telio New(Features features, TelioEventCb events) {
            
            return new Telio(_UniffiHelpers.RustCallWithError<IntPtr, TelioException>(FfiConverterTypeTelioError.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_telio_fn_constructor_telio_new(FfiConverterTypeFeatures.INSTANCE.Lower(features), FfiConverterTypeTelioEventCb.INSTANCE.Lower(events), ref _status)
));
        }
    
    }
}
