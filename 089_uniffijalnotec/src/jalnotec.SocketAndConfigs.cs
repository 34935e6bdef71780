/*
 * Wraps a native socket object, reached through a reference-counted pointer, in a managed class,
 * and encodes the two connection-setup records into byte buffers for native calls. Each socket
 * method goes through CallWithPointer, which bumps a local call counter, hands a freshly cloned
 * pointer to the native function, and turns the returned status and value into a managed result or
 * a JalnoTecException. The call counter and the wasDestroyed flag together decide when the
 * underlying native reference is freed, so a call already in progress keeps the object alive past
 * Dispose. The config converters write, size and read fields in one fixed order that must stay in
 * step.
 */
#nullable enable

#pragma warning disable 168
#pragma warning disable 414
#pragma warning disable 1591

using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading;

namespace uniffi.jalnotec;

/// <summary>
/// Implemented only by JalnoTecSocket in this file; it lists the socket operations without the
/// lifetime methods.
/// </summary>
internal interface IJalnoTecSocket {
    string GetAlpnProtocol();
    JalnoTecSessionInfo GetSessionInfo();
    bool IsAlive();
    byte[] Read(uint maxLen);
    void SetReadTimeoutMs(ulong? ms);
    void SetTcpKeepalive(ulong intervalSecs);
    void SetWriteTimeoutMs(ulong? ms);
    void Shutdown();
    uint Write(byte[] data);
    
}

/// <summary>
/// Owns one native reference; Dispose or the finalizer gives it up, and the native free runs only
/// once no call is still using it.
/// </summary>
internal class JalnoTecSocket: IJalnoTecSocket, IDisposable {
    /// <summary>
    /// Stored pointer, never passed to native methods directly; each call receives a clone made by
    /// CloneRustArcPtr.
    /// </summary>
    protected nint pointer;
    /// <summary>
    /// Set from 0 to 1 exactly once, so Dispose followed by the finalizer releases the object's own
    /// reference only one time.
    /// </summary>
    private int wasDestroyed = 0;
    
    /// <summary>
    /// Starts at 1 for the object's own reference; each in-flight call adds one, and reaching 0
    /// triggers the free. Example: 1, a call makes it 2, Dispose during the call makes it 1, and
    /// the call ending makes it 0 and frees.
    /// </summary>
    private long callCounter = 1;

    /// <summary>
    /// Takes over the given pointer without cloning it, so the caller must hand over a reference it
    /// owns.
    /// </summary>
    public JalnoTecSocket(nint pointer) {
        this.pointer = pointer;

    }

    /// <summary>
    /// Runs only if Dispose was never called, because Dispose suppresses finalization.
    /// </summary>
    ~JalnoTecSocket() {
        
        Destroy();
        
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_free_jalnotecsocket(
            pointer,
            ref _status)
        );
    }

    protected nint CloneRustArcPtr() {
        return _UniffiHelpers.RustCall<nint>((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_clone_jalnotecsocket(
            pointer,
            ref _status));
    }

    /// <summary>
    /// Releases only the object's own count; a running call still holds its count, and that call's
    /// DecrementCallCounter does the free.
    /// </summary>
    public void Destroy() {
        // Losing the exchange means an earlier Destroy already dropped the reference, so a second
        // decrement would free too early.
        if (Interlocked.CompareExchange(ref wasDestroyed, 1, 0) != 0) return;

        if (Interlocked.Decrement(ref callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    public void Dispose() {
        Destroy();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Uses a compare-and-swap loop rather than a plain increment so that a counter already at zero
    /// is never revived after the free.
    /// </summary>
    private void IncrementCallCounter() {
        do {
            var count = Interlocked.Read(ref callCounter);
            // Zero means the native object was already freed, so no new call may begin.
            if (count == 0) {
                throw new System.ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            // Refusing at long.MaxValue keeps count + 1 from wrapping to a negative value.
            if (count == long.MaxValue) {
                throw new System.OverflowException($"'{GetType().Name}' call counter would overflow");
            }
            // Succeeds only if no other thread changed the counter since the read; otherwise the
            // loop reads it again.
            if (Interlocked.CompareExchange(ref callCounter, count + 1, count) == count) {
                return;
            }
            // Another thread changed the call counter between the read() & exchange(), retry.
        } while (true);
    }

    private void DecrementCallCounter() {
        if (Interlocked.Decrement(ref callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    /// <summary>
    /// The counter goes up before the clone and down in finally, so an exception from the action or
    /// native call still gives back the count.
    /// </summary>
    internal void CallWithPointer(Action<nint> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }

    /// <summary>
    /// Same as the Action overload, but returns the function's result after the count is released.
    /// </summary>
    internal T CallWithPointer<T>(Func<nint, T> func) {
        IncrementCallCounter();
        try {
            return func(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }


    public string GetAlpnProtocol() =>
        CallWithPointer(thisPtr =>
            FfiConverterString.INSTANCE.Lift(
                _UniffiHelpers.RustCall<RustBuffer>((ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_get_alpn_protocol(thisPtr, ref _status)))
    );
    /// <summary>
    /// Unlike GetAlpnProtocol and IsAlive, this call can report a JalnoTecError, which is raised as
    /// JalnoTecException.
    /// </summary>
    public JalnoTecSessionInfo GetSessionInfo() =>
        CallWithPointer(thisPtr =>
            FfiConverterTypeJalnoTecSessionInfo.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError<RustBuffer, JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
                (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_get_session_info(thisPtr, ref _status)))
    );
    public bool IsAlive() =>
        CallWithPointer(thisPtr =>
            FfiConverterBoolean.INSTANCE.Lift(
                _UniffiHelpers.RustCall<sbyte>((ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_is_alive(thisPtr, ref _status)))
    );
    /// <summary>
    /// maxLen is lowered to a native uint32; the returned buffer is lifted into a new managed byte
    /// array.
    /// </summary>
    public byte[] Read(uint maxLen) =>
        CallWithPointer(thisPtr =>
            FfiConverterByteArray.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError<RustBuffer, JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
                (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_read(thisPtr, 
                    FfiConverterUInt32.INSTANCE.Lower(maxLen),
                    ref _status)))
    );
    /// <summary>
    /// A null ms is lowered through the optional converter, so null and a value reach native code
    /// as different encodings.
    /// </summary>
    public void SetReadTimeoutMs(ulong? ms) =>
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCallWithError<JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_set_read_timeout_ms(thisPtr, 
                FfiConverterOptionalUInt64.INSTANCE.Lower(ms),
                ref _status))
    );
    public void SetTcpKeepalive(ulong intervalSecs) =>
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCallWithError<JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_set_tcp_keepalive(thisPtr, 
                FfiConverterUInt64.INSTANCE.Lower(intervalSecs),
                ref _status))
    );
    public void SetWriteTimeoutMs(ulong? ms) =>
        CallWithPointer(thisPtr =>
            _UniffiHelpers.RustCallWithError<JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_set_write_timeout_ms(thisPtr, 
                FfiConverterOptionalUInt64.INSTANCE.Lower(ms),
                ref _status))
    );
    public void Shutdown() =>
        CallWithPointer(thisPtr => {
            
            _UniffiHelpers.RustCallWithError<JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
            (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_shutdown(thisPtr,
            ref _status));
        }
        );
    /// <summary>
    /// data is lowered into a buffer before the call, and the native uint32 result is returned as
    /// is.
    /// </summary>
    public uint Write(byte[] data) =>
        CallWithPointer(thisPtr =>
            FfiConverterUInt32.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError<uint, JalnoTecException>(FfiConverterTypeJalnoTecError.INSTANCE,
                (ref UniffiRustCallStatus _status) =>_UniFFILib.uniffi_jalnotec_fn_method_jalnotecsocket_write(thisPtr, 
                    FfiConverterByteArray.INSTANCE.Lower(data),
                    ref _status)))
    );
}

/// <summary>
/// Moves sockets across the boundary as raw pointers.
/// </summary>
internal class FfiConverterTypeJalnoTecSocket: FfiConverter<JalnoTecSocket, nint> {
    public static FfiConverterTypeJalnoTecSocket INSTANCE = new FfiConverterTypeJalnoTecSocket();

    public override nint Lower(JalnoTecSocket value) {
        // Returns a cloned pointer, so the receiver gets its own reference while this object keeps
        // its own.
        return value.CallWithPointer(thisPtr => thisPtr);

    }

    public override JalnoTecSocket Lift(nint value) {
        // The new wrapper takes ownership of value, starting its counter at 1.
        return new JalnoTecSocket(value);
    }

    public override JalnoTecSocket Read(BigEndianStream stream) {
        // Reads the pointer back as a 64-bit integer, matching the format Write uses.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(JalnoTecSocket value) {
        // Always 8 because Write stores the pointer as one 64-bit long whatever the platform
        // pointer size.
        return 8;
    }

    public override void Write(JalnoTecSocket value, BigEndianStream stream) {
        // Each write makes a fresh clone through Lower, so writing the same socket twice hands out
        // two references.
        stream.WriteLong(Lower(value).ToInt64());
    }
}


/// <summary>
/// Carries fd as a 64-bit signed value; the optional fields may be null and are encoded as absent.
/// </summary>
internal record AdoptConfig (
    long fd, 
    string hostname, 
    List<string> alpnProtocols, 
    EchConfig? echConfigList, 
    ulong? timeout
) {
    
}

internal class FfiConverterTypeAdoptConfig: FfiConverterRustBuffer<AdoptConfig> {
    public static FfiConverterTypeAdoptConfig INSTANCE = new FfiConverterTypeAdoptConfig();

    /// <summary>
    /// Field order here must match Write and AllocationSize exactly, because the stream has no
    /// field tags.
    /// </summary>
    public override AdoptConfig Read(BigEndianStream stream) {
        return new AdoptConfig(
            FfiConverterInt64.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterSequenceString.INSTANCE.Read(stream),
            FfiConverterOptionalTypeEchConfig.INSTANCE.Read(stream),
            FfiConverterOptionalUInt64.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Sum of each field's encoded size, used to size the buffer before Write fills it.
    /// </summary>
    public override int AllocationSize(AdoptConfig value) {
        return 
            FfiConverterInt64.INSTANCE.AllocationSize(value.fd) +
            FfiConverterString.INSTANCE.AllocationSize(value.hostname) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.alpnProtocols) +
            FfiConverterOptionalTypeEchConfig.INSTANCE.AllocationSize(value.echConfigList) +
            FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.timeout);
    }

    public override void Write(AdoptConfig value, BigEndianStream stream) {
            FfiConverterInt64.INSTANCE.Write(value.fd, stream);
            FfiConverterString.INSTANCE.Write(value.hostname, stream);
            FfiConverterSequenceString.INSTANCE.Write(value.alpnProtocols, stream);
            FfiConverterOptionalTypeEchConfig.INSTANCE.Write(value.echConfigList, stream);
            FfiConverterOptionalUInt64.INSTANCE.Write(value.timeout, stream);
    }
}


/// <summary>
/// Like AdoptConfig, but it names an address and port in place of fd.
/// </summary>
internal record ConnectConfig (
    IpAddress address, 
    ushort port, 
    string hostname, 
    List<string> alpnProtocols, 
    EchConfig? echConfigList, 
    ulong? timeout
) {
    
}

internal class FfiConverterTypeConnectConfig: FfiConverterRustBuffer<ConnectConfig> {
    public static FfiConverterTypeConnectConfig INSTANCE = new FfiConverterTypeConnectConfig();

    /// <summary>
    /// Reads address, port, hostname, protocols, ECH config and timeout in the same order Write
    /// emits them; swapping any two would misread every later field.
    /// </summary>
    public override ConnectConfig Read(BigEndianStream stream) {
        return new ConnectConfig(
            FfiConverterTypeIpAddress.INSTANCE.Read(stream),
            FfiConverterUInt16.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterSequenceString.INSTANCE.Read(stream),
            FfiConverterOptionalTypeEchConfig.INSTANCE.Read(stream),
            FfiConverterOptionalUInt64.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(ConnectConfig value) {
        return 
            FfiConverterTypeIpAddress.INSTANCE.AllocationSize(value.address) +
            FfiConverterUInt16.INSTANCE.AllocationSize(value.port) +
            FfiConverterString.INSTANCE.AllocationSize(value.hostname) +
            FfiConverterSequenceString.INSTANCE.AllocationSize(value.alpnProtocols) +
            FfiConverterOptionalTypeEchConfig.INSTANCE.AllocationSize(value.echConfigList) +
            FfiConverterOptionalUInt64.INSTANCE.AllocationSize(value.timeout);
    }

    public override void Write(ConnectConfig value, BigEndianStream stream) {
            FfiConverterTypeIpAddress.INSTANCE.Write(value.address, stream);
            FfiConverterUInt16.INSTANCE.Write(value.port, stream);
            FfiConverterString.INSTANCE.Write(value.hostname, stream);
            FfiConverterSequenceString.INSTANCE.Write(value.alpnProtocols, stream);
            FfiConverterOptionalTypeEchConfig.INSTANCE.Write(value.echConfigList, stream);
            FfiConverterOptionalUInt64.INSTANCE.Write(value.timeout, stream);
    }
}
