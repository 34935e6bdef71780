/*
 * Moves strings and a builder object across a native call boundary. FfiConverterString turns
 * strings into UTF-8 bytes and back in two ways: as a whole native buffer (Lift/Lower) or as a
 * length-prefixed value inside a big-endian stream (Read/Write). FeaturesDefaultsBuilder wraps a
 * native pointer, and every one of its public methods runs through CallWithPointer.
 * CallWithPointer raises a shared call counter, passes a cloned pointer to the native function and
 * lifts the pointer that comes back into a new wrapper. Destroy, Dispose and the finalizer drop
 * the counter's initial 1, so the native object is freed only after the last call still running
 * has finished. FfiConverterTypeFeaturesDefaultsBuilder carries builders as raw pointers, written
 * to streams as 64-bit integers.
 */
namespace uniffi.telio;

using System;
using System.Text;
using System.Threading;
using System.Buffers.Binary;
using System.Reflection.Metadata.Ecma335;
using BrareVan.LorbeRel.NetworkConfiguration;
using Microsoft.Win32;

/// <summary>
/// Lift and Lower use a bare native buffer whose own length is the byte count, while Read and Write
/// put a 4-byte length before the bytes. For example, "hé" is 3 UTF-8 bytes, so Write emits the
/// length 3 and then those bytes, and AllocationSize reports 7.
/// </summary>
internal class FfiConverterString : FfiConverter<string, RustBuffer> {
    public static FfiConverterString INSTANCE = new FfiConverterString();

    /// <summary>
    /// Reads exactly value.len bytes, and the finally block frees the buffer even if reading or
    /// decoding throws, so a caller must not touch the buffer after Lift. Convert.ToInt32 throws
    /// OverflowException if len does not fit in an int.
    /// </summary>
    public override string Lift(RustBuffer value) {
        try {
            var bytes = value.AsStream().ReadBytes(System.Convert.ToInt32(value.len));
            return Encoding.UTF8.GetString(bytes);
        } finally {
            RustBuffer.Free(value);
        }
    }

    /// <summary>
    /// Expects the length prefix that Write produces. Nothing is freed here because the stream
    /// belongs to the caller.
    /// </summary>
    public override string Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var bytes = stream.ReadBytes(length);
        return Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// Writes the raw bytes with no length prefix, which matches Lift taking the length from the
    /// buffer itself. The returned buffer belongs to whoever receives it.
    /// </summary>
    public override RustBuffer Lower(string value) {
        var bytes = Encoding.UTF8.GetBytes(value);
        var buf = RustBuffer.Alloc(bytes.Length);
        buf.AsWriteableStream().WriteBytes(bytes);
        return buf;
    }

    /// <summary>
    /// Counts encoded bytes, not characters, so the result matches what Write emits. For example,
    /// "€" is one character but 3 bytes, which gives 7.
    /// </summary>
    public override int AllocationSize(string value)
    {
        var byteCount = Encoding.UTF8.GetByteCount(value);
        // 4 bytes for signed integer (byte length of the utf8 string)
        return 4 + byteCount;
    }

    public override void Write(string value, BigEndianStream stream) {
        var bytes = Encoding.UTF8.GetBytes(value);
        stream.WriteInt(bytes.Length);
        stream.WriteBytes(bytes);
    }
}
internal class FeaturesDefaultsBuilder: IFeaturesDefaultsBuilder, IDisposable {
    /// <summary>
    /// Owned by this wrapper. Calls never pass it directly; they receive a clone from
    /// CloneRustArcPtr.
    /// </summary>
    protected IntPtr pointer;
    /// <summary>
    /// A 0/1 flag that Destroy sets atomically, so only the first Destroy drops the initial count
    /// and later ones do nothing.
    /// </summary>
    private int _wasDestroyed = 0;
    /// <summary>
    /// Starts at 1 for the wrapper's own reference, and each call in flight adds one. The native
    /// object is freed when this reaches 0.
    /// </summary>
    private long _callCounter = 1;

    /// <summary>
    /// Takes ownership of the given pointer. FfiConverterTypeFeaturesDefaultsBuilder.Lift uses this
    /// constructor to wrap pointers returned by native methods.
    /// </summary>
    public FeaturesDefaultsBuilder(IntPtr pointer) {
        this.pointer = pointer;
    }

    /// <summary>
    /// Releases the native object if Dispose was never called. It goes through the same Destroy
    /// guard, so it never frees twice.
    /// </summary>
    ~FeaturesDefaultsBuilder() {
        Destroy();
    }

    /// <summary>
    /// Runs the native constructor and hands its pointer to the pointer-taking constructor.
    /// </summary>
    public FeaturesDefaultsBuilder(): this(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
    return _UniFFILib.uniffi_telio_fn_constructor_featuresdefaultsbuilder_new(
        ref _status
        );
}
)) {}

    /// <summary>
    /// Called from exactly one place in each path: whichever of Destroy or DecrementCallCounter
    /// takes the counter to 0.
    /// </summary>
    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        {
    _UniFFILib.uniffi_telio_fn_free_featuresdefaultsbuilder(this.pointer, ref _status);
        });
    }

    /// <summary>
    /// Each call gets its own clone of the pointer to pass to the native method, so this.pointer
    /// itself stays valid until it is freed.
    /// </summary>
    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        {
    return _UniFFILib.uniffi_telio_fn_clone_featuresdefaultsbuilder(this.pointer, ref _status);
});
    }


    /// <summary>
    /// With no calls running, the counter goes from 1 to 0 and the object is freed at once. With
    /// one call running, it goes from 2 to 1, and that call's DecrementCallCounter later takes it
    /// to 0 and frees it.
    /// </summary>
    public void Destroy()
    {
        if (Interlocked.Exchange(ref _wasDestroyed, 1) == 0) {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
          }
        }
    }

    /// <summary>
    /// The finalizer is suppressed because Destroy has already run, and running it again would do
    /// nothing.
    /// </summary>
    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    private void IncrementCallCounter() {
        // Call counter logic helps ensure that the `Destroy` method is called only after
        // all other methods have completed. Because in uniffi only the methods with 
        // [Self::ByArc] uses the Arc pointer, we need them to have the counter incremented
        // and decremented accordingly.
        //
        // The initial value for the call counter is 1, and the `Destroy` method sets 
        // `wasDestroyed` to true and decrements the call counter. This ensures that the
        // underlying pointer can no longer be used by the instances and when all methods
        // that use the underlying Arc pointer are completed, the call counter becomes 0,
        // which in turn triggers `FreeRustArcPtr`, effectively freeing the pointer when
        // it is safe to do it.
        //
        // We use Interlocked.Read/Interlocked.CompareExchange to ensure thread safety of 
        // both initial read and exchange against the write to the counter in other threads,
        // such as when the `Destroy` method executes.
        //
        // Interlocked.Read guarantees an atomic read of a 64-bit value, while the rest of
        // uniffi_telio uses Interlocked.Increment and Interlocked.Decrement to modify 
        // the value. Interlocked's documentation says: "Any changes that the current thread
        // makes to a tracked value, by using a method of the Interlocked class, can be seen
        // by all threads immediately as they occur."

        long prev;

        // Compare-and-swap loop: if another thread changes the counter between the read and the
        // exchange, CompareExchange returns a different value and the loop retries with the fresh
        // count.
        do {
            prev = Interlocked.Read(ref _callCounter);

            // A count of 0 means the native object is freed or about to be, so raising it would
            // let a call use a freed pointer.
            if (prev == 0) {
                throw new ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }

            // Stops the increment from wrapping to a negative count, which would break the rule
            // that the counter reaching 0 frees the object.
            if (prev == Int64.MaxValue) {
                throw new OverflowException($"'{GetType().Name}' call counter would overflow");
            }
        } while (prev != Interlocked.CompareExchange(ref _callCounter, prev + 1, prev));
    }

    /// <summary>
    /// Pairs with IncrementCallCounter. If Destroy already ran while this call was in flight, this
    /// decrement is the one that frees the object.
    /// </summary>
    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// The counter is raised before cloning, so Destroy cannot free the pointer between the clone
    /// and the native call. The finally block lowers it even if the action throws.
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
    /// Same counting as the Action overload, but returns the function's result.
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
    /// Turns the native result into a Features value through FfiConverterTypeFeatures. The builder
    /// stays usable, and only Destroy or Dispose releases it.
    /// </summary>
    public Features Build() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeatures.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_build(
            thisPtr, ref _status);
    }
));
    });
    }


    /// <summary>
    /// Like the other Enable and Set methods, this returns a new wrapper around whatever pointer
    /// the native call returns, not this instance. Each wrapper in a chain is therefore destroyed
    /// or disposed separately.
    /// </summary>
    public FeaturesDefaultsBuilder EnableBatterySavingDefaults() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_battery_saving_defaults(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableDirect() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_direct(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableDynamicWgNtControl() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_dynamic_wg_nt_control(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableErrorNotificationService() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_error_notification_service(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableFirewallConnectionReset() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_firewall_connection_reset(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableFlushEventsOnStopTimeoutSeconds() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_flush_events_on_stop_timeout_seconds(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableIpv6() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_ipv6(
            thisPtr, ref _status);
    }
));
    });
    }


    /// <summary>
    /// eventPath is lowered into a new UTF-8 buffer and isProd through FfiConverterBoolean before
    /// the native call.
    /// </summary>
    public FeaturesDefaultsBuilder EnableLana(string eventPath, bool isProd) {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_lana(
            thisPtr, FfiConverterString.INSTANCE.Lower(eventPath), FfiConverterBoolean.INSTANCE.Lower(isProd), ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableLinkDetection() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_link_detection(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableMulticast() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_multicast(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableNicknames() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_nicknames(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableNurse() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_nurse(
            thisPtr, ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder EnableValidateKeys() {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_enable_validate_keys(
            thisPtr, ref _status);
    }
));
    });
    }


    /// <summary>
    /// The size is passed as a uint lowered by FfiConverterUInt32. The two Set methods below work
    /// the same way.
    /// </summary>
    public FeaturesDefaultsBuilder SetInterThreadChannelSize(uint interThreadChannelSize) {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_set_inter_thread_channel_size(
            thisPtr, FfiConverterUInt32.INSTANCE.Lower(interThreadChannelSize), ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder SetMaxInterThreadBatchedPkts(uint maxInterThreadBatchedPkts) {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_set_max_inter_thread_batched_pkts(
            thisPtr, FfiConverterUInt32.INSTANCE.Lower(maxInterThreadBatchedPkts), ref _status);
    }
));
    });
    }


    public FeaturesDefaultsBuilder SetSktBufferSize(uint sktBufferSize) {
        return CallWithPointer(thisPtr => {
            return FfiConverterTypeFeaturesDefaultsBuilder.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    {
        return _UniFFILib.uniffi_telio_fn_method_featuresdefaultsbuilder_set_skt_buffer_size(
            thisPtr, FfiConverterUInt32.INSTANCE.Lower(sktBufferSize), ref _status);
    }
));
    });
    }

}

/// <summary>
/// Carries builders across the boundary as raw pointers: Lower produces a cloned pointer and Lift
/// wraps a pointer without cloning it.
/// </summary>
internal class FfiConverterTypeFeaturesDefaultsBuilder: FfiConverter<FeaturesDefaultsBuilder, IntPtr> {
    public static FfiConverterTypeFeaturesDefaultsBuilder INSTANCE = new FfiConverterTypeFeaturesDefaultsBuilder();

    /// <summary>
    /// Returns the clone made inside CallWithPointer. By the time it returns, the call counter is
    /// back down, and the clone belongs to whoever receives it.
    /// </summary>
    public override IntPtr Lower(FeaturesDefaultsBuilder value) {
        return value.CallWithPointer(thisPtr => {
            return thisPtr;
}
);
    }

    /// <summary>
    /// The new wrapper owns the pointer and frees it when destroyed, so the same pointer must not
    /// be lifted twice.
    /// </summary>
    public override FeaturesDefaultsBuilder Lift(IntPtr value) {
        return new FeaturesDefaultsBuilder(value);
    }

    /// <summary>
    /// The pointer travels as a 64-bit integer, the counterpart of Write.
    /// </summary>
    public override FeaturesDefaultsBuilder Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    /// <summary>
    /// Always 8 because Write stores the pointer as one long, whatever the platform's pointer size.
    /// </summary>
    public override int AllocationSize(FeaturesDefaultsBuilder value) {
        return 8;
    }

    /// <summary>
    /// Goes through Lower, so each Write makes a fresh clone of the native pointer.
    /// </summary>
    public override void Write(FeaturesDefaultsBuilder value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}
