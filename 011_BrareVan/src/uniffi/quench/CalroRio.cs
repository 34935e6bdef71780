using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Threading;

namespace uniffi.quench;

/// <summary>
/// Lift and Lower pass the value straight through; only values nested in a buffer go through the
/// stream, as 4 big-endian bytes.
/// </summary>
internal class FfiConverterUInt32: FfiConverter<UInt32, uint> {
    public static FfiConverterUInt32 INSTANCE = new FfiConverterUInt32();

    public override UInt32 Lift(uint value) {
        return value;
    }

    public override UInt32 Read(BigEndianStream stream) {
        return stream.ReadUInt();
    }

    public override uint Lower(UInt32 value) {
        return value;
    }

    public override int AllocationSize(UInt32 value) {
        return 4;
    }

    public override void Write(UInt32 value, BigEndianStream stream) {
        stream.WriteUInt(value);
    }
}



  
internal class FfiConverterInt32: FfiConverter<Int32, int> {
    public static FfiConverterInt32 INSTANCE = new FfiConverterInt32();

    public override Int32 Lift(int value) {
        return value;
    }

    public override Int32 Read(BigEndianStream stream) {
        return stream.ReadInt();
    }

    public override int Lower(Int32 value) {
        return value;
    }

    public override int AllocationSize(Int32 value) {
        return 4;
    }

    public override void Write(Int32 value, BigEndianStream stream) {
        stream.WriteInt(value);
    }
}



  
/// <summary>
/// Nested values take 8 big-endian bytes; direct arguments pass through unchanged.
/// </summary>
internal class FfiConverterUInt64: FfiConverter<UInt64, ulong> {
    public static FfiConverterUInt64 INSTANCE = new FfiConverterUInt64();

    public override UInt64 Lift(ulong value) {
        return value;
    }

    public override UInt64 Read(BigEndianStream stream) {
        return stream.ReadULong();
    }

    public override ulong Lower(UInt64 value) {
        return value;
    }

    public override int AllocationSize(UInt64 value) {
        return 8;
    }

    public override void Write(UInt64 value, BigEndianStream stream) {
        stream.WriteULong(value);
    }
}



  
internal class FfiConverterBoolean: FfiConverter<bool, sbyte> {
    public static FfiConverterBoolean INSTANCE = new FfiConverterBoolean();

    public override bool Lift(sbyte value) {
        // Any nonzero byte lifts to true, while Lower only ever produces 0 or 1.
        return value != 0;
    }

    public override bool Read(BigEndianStream stream) {
        return Lift(stream.ReadSByte());
    }

    public override sbyte Lower(bool value) {
        return value ? (sbyte)1 : (sbyte)0;
    }

    public override int AllocationSize(bool value) {
        return 1;
    }

    public override void Write(bool value, BigEndianStream stream) {
        stream.WriteSByte(Lower(value));
    }
}


  
internal class FfiConverterString: FfiConverter<String, RustBuffer> {
    public static FfiConverterString INSTANCE = new FfiConverterString();

    // Note: we don't inherit from FfiConverterRustBuffer, because we use a
    // special encoding when lowering/lifting.  We can use `RustBuffer.len` to
    // store our length and avoid writing it out to the buffer.
    public override String Lift(RustBuffer value) {
        // This takes ownership of the buffer: it is freed even when reading or UTF-8 decoding
        // throws, so the caller must not free or reuse it afterwards.
        try {
            // The length comes from the buffer's len field, not from a 4-byte prefix as in Read;
            // Convert.ToInt32 throws if it doesn't fit an int.
            var bytes = value.AsStream().ReadBytes(Convert.ToInt32(value.len));

            return System.Text.Encoding.UTF8.GetString(bytes);
        } finally {
            RustBuffer.Free(value);
        }
    }

    public override String Read(BigEndianStream stream) {
        // Nested strings are a 4-byte big-endian byte count followed by that many UTF-8 bytes,
        // with no terminator.
        var length = stream.ReadInt();
        var bytes = stream.ReadBytes(length);

        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    public override RustBuffer Lower(String value) {
        // No length prefix goes into this buffer; Lift reads the length from the buffer's len
        // field instead.
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        var rbuf = RustBuffer.Alloc(bytes.Length);
        rbuf.AsWriteableStream().WriteBytes(bytes);
        return rbuf;
    }

    public override int AllocationSize(String value) {
        int size = System.Text.Encoding.UTF8.GetByteCount(value);
        // The 4 covers the length prefix written by Write. For "héllo" the é takes 2 bytes, so the
        // size is 4 + 6 = 10.
        return 4 + size;
    }

    public override void Write(String value, BigEndianStream stream) {
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        stream.WriteInt(bytes.Length);
        stream.WriteBytes(bytes);
    }
}



internal class Vnic: IVnic, IDisposable {
    protected IntPtr pointer;

    public Vnic(IntPtr pointer) {
        this.pointer = pointer;
    }

    /// <summary>
    /// Runs only when Dispose was never called, so the native object is still freed once the
    /// wrapper is collected.
    /// </summary>
    ~Vnic() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        {
            _UniFFILib.uniffi_quench_fn_free_vnic(pointer, ref _status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        {
            return _UniFFILib.uniffi_quench_fn_clone_vnic(pointer, ref _status);
        });
    }

    private int _wasDestroyed = 0;
    /// <summary>
    /// Starts at 1, which stands for the object's own hold on the pointer; each running call adds
    /// one, and Destroy drops the own hold. Whichever decrement reaches 0 frees the pointer, and 0
    /// is final because IncrementCallCounter refuses to leave it.
    /// </summary>
    private long _callCounter = 1;
    
    // Free the Rust Arc pointer once no calls are running anymore.
    //
    // If calls are still running, the last one to finish frees the pointer.
    public void Destroy()
    {
        // Only allow a single call to this method.
        //
        // In addition to wasting work, it would be a serious error to call FreeRustArcPtr() more
        // than once, since it would allow the FFI function to be called after the pointer was
        // freed by this method.
        var alreadyDestroyed = Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 1;
        if (alreadyDestroyed) {
            return;
        }

        // If no calls are running then call FreeRustArcPtr, then set the counter to an invalid
        // value to prevent future calls from succeeding.
        var stillRunning = Interlocked.Decrement(ref _callCounter) > 0;
        // Calls are still in flight; the last one to finish frees the pointer in
        // DecrementCallCounter.
        if (stillRunning) {
            return;
        }
        FreeRustArcPtr();
    }

    public void Dispose() {
        Destroy();
        // Destroy has already run, so the finalizer is skipped; a repeat Destroy would return
        // early anyway.
        System.GC.SuppressFinalize(this);
    }

    // Increment the call counter, throwing if we've already been destroyed.
    private void IncrementCallCounter()
    {
        // Check if we're destroyed and increment the call counter in a single atomic operation.
        // This avoids a race condition with Destroy()
        long prev_count;
        long new_count;
        do {
            // The swap only succeeds if the count is unchanged since this read, so a call can
            // never revive a counter that Destroy or a finishing call has just taken to 0; if
            // another thread got in between, the loop reads again.
            prev_count = Interlocked.Read(ref _callCounter);
            if (prev_count == 0) {
                throw new System.ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (prev_count == long.MaxValue) {
                throw new System.OverflowException($"'{GetType().Name}' call counter would overflow");
            }
            new_count = prev_count + 1;
       } while (Interlocked.CompareExchange(ref _callCounter, new_count, prev_count) != prev_count);   
    }

    private void DecrementCallCounter()
    {
        // Decrement the call counter, freeing the Arc if we hit 0.
        //
        // If destroy() already set the counter to 0, this is a no-op.
        if (Interlocked.Decrement(ref _callCounter) == 0L) {
            FreeRustArcPtr();
        }
    }

    // Run a method call on the Rust object.
    //
    // This does some boilerplate to make sure the object stays alive for the duration of the call.
    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            // The call is given a fresh clone of the pointer, never the stored one, so the stored
            // pointer is only ever passed to clone and free.
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }


    // Run a method call on the Rust object.
    //
    // This does some boilerplate to make sure the object stays alive for the duration of the call.
    internal T CallWithPointer<T>(Func<IntPtr, T> func)
    {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }



    public uint Connect(String config, Credentials? credentials) {
        // A null credentials value is lowered as an absent option. Native failures are raised
        // through FfiConverterTypeConnectErr as ConnectErr variants.
        return this.CallWithPointer(thisPtr => FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeConnectErr.INSTANCE,
    (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_quench_fn_method_vnic_connect(
        thisPtr,
        FfiConverterString.INSTANCE.Lower(config),FfiConverterOptionalTypeCredentials.INSTANCE.Lower(credentials),
        ref _status)
)));
    }
    
    public void Disconnect() {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnic_disconnect(thisPtr, ref _status);
    return;
    }
); } );
    }
    
    public VnicInfo Info() {
        return this.CallWithPointer(thisPtr => FfiConverterTypeVnicInfo.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_quench_fn_method_vnic_info(
        thisPtr,
        
        ref _status)
)));
    }
    
    public static Vnic FromFd(int fd, StateObserver stateObserver, VnicOptions? opts) {
            // The returned wrapper owns the new native object and should be disposed. Native
            // failures are raised as AdapterErr variants decoded by FfiConverterTypeAdapterErr.
            return FfiConverterTypeVnic.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeAdapterErr.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_quench_fn_constructor_vnic_from_fd(FfiConverterInt32.INSTANCE.Lower(fd),FfiConverterTypeStateObserver.INSTANCE.Lower(stateObserver),FfiConverterOptionalTypeVnicOptions.INSTANCE.Lower(opts), ref _status)));
    }
    public static Vnic FromName(String name, StateObserver stateObserver, VnicOptions? opts) {
            // Same ownership and error rules as FromFd; only the way the adapter is found differs.
            return FfiConverterTypeVnic.INSTANCE.Lift(
                _UniffiHelpers.RustCallWithError(FfiConverterTypeAdapterErr.INSTANCE, (ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_quench_fn_constructor_vnic_from_name(FfiConverterString.INSTANCE.Lower(name),FfiConverterTypeStateObserver.INSTANCE.Lower(stateObserver),FfiConverterOptionalTypeVnicOptions.INSTANCE.Lower(opts), ref _status)));
    }
}

internal class VnicOptions: IVnicOptions, IDisposable {
    protected IntPtr pointer;

    public VnicOptions(IntPtr pointer) {
        this.pointer = pointer;
    }

    /// <summary>
    /// Allocates a new native options object that this wrapper then owns.
    /// </summary>
    public VnicOptions() :
        this(
    _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
    _UniFFILib.uniffi_quench_fn_constructor_vnicoptions_new(
        ref _status)
)) {}

    ~VnicOptions() {
        Destroy();
    }

    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        {
            _UniFFILib.uniffi_quench_fn_free_vnicoptions(pointer, ref _status);
        });
    }

    protected IntPtr CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) =>
        {
            return _UniFFILib.uniffi_quench_fn_clone_vnicoptions(pointer, ref _status);
        });
    }

    private int _wasDestroyed = 0;
    /// <summary>
    /// Same counting rule as in Vnic: 1 is the object's own hold, and 0 means the pointer has been
    /// freed.
    /// </summary>
    private long _callCounter = 1;
    
    // Free the Rust Arc pointer once no calls are running anymore.
    //
    // If calls are still running, the last one to finish frees the pointer.
    public void Destroy()
    {
        // Only allow a single call to this method.
        //
        // In addition to wasting work, it would be a serious error to call FreeRustArcPtr() more
        // than once, since it would allow the FFI function to be called after the pointer was
        // freed by this method.
        var alreadyDestroyed = Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 1;
        if (alreadyDestroyed) {
            return;
        }

        // If no calls are running then call FreeRustArcPtr, then set the counter to an invalid
        // value to prevent future calls from succeeding.
        var stillRunning = Interlocked.Decrement(ref _callCounter) > 0;
        if (stillRunning) {
            return;
        }
        FreeRustArcPtr();
    }

    public void Dispose() {
        Destroy();
        System.GC.SuppressFinalize(this);
    }

    // Increment the call counter, throwing if we've already been destroyed.
    private void IncrementCallCounter()
    {
        // Check if we're destroyed and increment the call counter in a single atomic operation.
        // This avoids a race condition with Destroy()
        long prev_count;
        long new_count;
        do {
            prev_count = Interlocked.Read(ref _callCounter);
            if (prev_count == 0) {
                throw new System.ObjectDisposedException($"'{GetType().Name}' object has already been destroyed");
            }
            if (prev_count == long.MaxValue) {
                throw new System.OverflowException($"'{GetType().Name}' call counter would overflow");
            }
            new_count = prev_count + 1;
       } while (Interlocked.CompareExchange(ref _callCounter, new_count, prev_count) != prev_count);   
    }

    private void DecrementCallCounter()
    {
        // Decrement the call counter, freeing the Arc if we hit 0.
        //
        // If destroy() already set the counter to 0, this is a no-op.
        if (Interlocked.Decrement(ref _callCounter) == 0L) {
            FreeRustArcPtr();
        }
    }

    // Run a method call on the Rust object.
    //
    // This does some boilerplate to make sure the object stays alive for the duration of the call.
    internal void CallWithPointer(Action<IntPtr> action) {
        IncrementCallCounter();
        try {
            action(CloneRustArcPtr());
        } finally {
            DecrementCallCounter();
        }
    }


    // Run a method call on the Rust object.
    //
    // This does some boilerplate to make sure the object stays alive for the duration of the call.
    internal T CallWithPointer<T>(Func<IntPtr, T> func)
    {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        } finally {
            this.DecrementCallCounter();
        }
    }



    public void AllowSystemTlsRoots() {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnicoptions_allow_system_tls_roots(thisPtr, ref _status);
    return;
    }
); } );
    }
    
    public void EnableFirewall() {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnicoptions_enable_firewall(thisPtr, ref _status);
    return;
    }
); } );
    }
    
    public void SetConnectionTimeout(ulong seconds) {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnicoptions_set_connection_timeout(thisPtr, FfiConverterUInt64.INSTANCE.Lower(seconds), ref _status);
    return;
    }
); } );
    }
    
    public void SetFwmark(uint fwmark) {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnicoptions_set_fwmark(thisPtr, FfiConverterUInt32.INSTANCE.Lower(fwmark), ref _status);
    return;
    }
); } );
    }
    
    public void SetProtectCallback(SocketProtectCallback callback) {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnicoptions_set_protect_callback(thisPtr, FfiConverterTypeSocketProtectCallback.INSTANCE.Lower(callback), ref _status);
    return;
    }
); } );
    }
    
    public void UsePlatformVerifier() {
        this.CallWithPointer(thisPtr => { _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => { _UniFFILib.uniffi_quench_fn_method_vnicoptions_use_platform_verifier(thisPtr, ref _status);
    return;
    }
); } );
    }
    
}

  
internal class FfiConverterTypeVnic: FfiConverter<Vnic, IntPtr> {
    public static FfiConverterTypeVnic INSTANCE = new FfiConverterTypeVnic();

    public override IntPtr Lower(Vnic value) {
        // The clone made inside CallWithPointer is returned after the call counter is released, so
        // the receiver holds that clone apart from this object's own lifetime.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override Vnic Lift(IntPtr value) {
        // The new wrapper takes over the pointer and frees it on Dispose or finalization; wrapping
        // the same pointer twice would free it twice.
        return new Vnic(value);
    }

    public override Vnic Read(BigEndianStream stream) {
        // Pointers cross as a signed 8-byte value whatever the process pointer width, which is why
        // AllocationSize is always 8.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(Vnic value) {
        return 8;
    }

    public override void Write(Vnic value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}




  
internal class FfiConverterTypeVnicOptions: FfiConverter<VnicOptions, IntPtr> {
    public static FfiConverterTypeVnicOptions INSTANCE = new FfiConverterTypeVnicOptions();

    public override IntPtr Lower(VnicOptions value) {
        // Same as for Vnic: the caller receives its own clone, not the stored pointer.
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    public override VnicOptions Lift(IntPtr value) {
        return new VnicOptions(value);
    }

    public override VnicOptions Read(BigEndianStream stream) {
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(VnicOptions value) {
        return 8;
    }

    public override void Write(VnicOptions value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}



  
internal class FfiConverterTypeCredentials: FfiConverterRustBuffer<Credentials> {
    public static FfiConverterTypeCredentials INSTANCE = new FfiConverterTypeCredentials();

    public override Credentials Read(BigEndianStream stream) {
        // Fields are read in order, user then pass, which must match Write below.
        return new Credentials(
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(Credentials value) {
          // Each string adds its 4-byte prefix: user "bob" and pass "secret" give (4 + 3) + (4 +
          // 6) = 17 bytes.
          return 
              FfiConverterString.INSTANCE.AllocationSize(value.user) +
              FfiConverterString.INSTANCE.AllocationSize(value.pass);
    }

    public override void Write(Credentials value, BigEndianStream stream) {
            FfiConverterString.INSTANCE.Write(value.user, stream);
            FfiConverterString.INSTANCE.Write(value.pass, stream);
    }
}



  
internal class FfiConverterTypeVnicInfo: FfiConverterRustBuffer<VnicInfo> {
    public static FfiConverterTypeVnicInfo INSTANCE = new FfiConverterTypeVnicInfo();

    public override VnicInfo Read(BigEndianStream stream) {
        // luid (8 bytes) comes before ifindex (4 bytes), 12 bytes in all; the order must match
        // Write below.
        return new VnicInfo(
            FfiConverterUInt64.INSTANCE.Read(stream),
            FfiConverterUInt32.INSTANCE.Read(stream)
        );
    }

    public override int AllocationSize(VnicInfo value) {
          return 
              FfiConverterUInt64.INSTANCE.AllocationSize(value.luid) +
              FfiConverterUInt32.INSTANCE.AllocationSize(value.ifindex);
    }

    public override void Write(VnicInfo value, BigEndianStream stream) {
            FfiConverterUInt64.INSTANCE.Write(value.luid, stream);
            FfiConverterUInt32.INSTANCE.Write(value.ifindex, stream);
    }
}




internal class AdapterErr : UniffiException {
    /// <summary>
    /// With a private constructor only the nested variants below can be created, so every
    /// AdapterErr is one of them.
    /// </summary>
    AdapterErr(string message): base(message) {
    }
    public class Unimplemented : AdapterErr {
        public Unimplemented(string message) : base(message) {}
        
    }
    public class Io : AdapterErr {
        public Io(string message) : base(message) {}
        
    }
    public class InvalidProtector : AdapterErr {
        public InvalidProtector(string message) : base(message) {}
        
    }
    public class Libfirewall : AdapterErr {
        public Libfirewall(string message) : base(message) {}
        
    }
    
}

  
internal class FfiConverterTypeAdapterErr : FfiConverterRustBuffer<AdapterErr>, CallStatusErrorHandler<AdapterErr> {
    public static FfiConverterTypeAdapterErr INSTANCE = new FfiConverterTypeAdapterErr();

    public override AdapterErr Read(BigEndianStream stream) {
        var value = stream.ReadInt();
        // Variant tags start at 1 and must stay in step with Write below; an unknown tag raises
        // InternalException.
        switch (value) {
            case 1: return new AdapterErr.Unimplemented(FfiConverterString.INSTANCE.Read(stream));
            case 2: return new AdapterErr.Io(FfiConverterString.INSTANCE.Read(stream));
            case 3: return new AdapterErr.InvalidProtector(FfiConverterString.INSTANCE.Read(stream));
            case 4: return new AdapterErr.Libfirewall(FfiConverterString.INSTANCE.Read(stream));
            default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeAdapterErr.Read()");
        }
    }

    public override int AllocationSize(AdapterErr value) {
        return 4 + FfiConverterString.INSTANCE.AllocationSize(value.Message);
    }

    public override void Write(AdapterErr value, BigEndianStream stream) {
        // The tags written here must match the cases in Read above.
        switch (value) {
            case AdapterErr.Unimplemented:
                stream.WriteInt(1);
                break;
            case AdapterErr.Io:
                stream.WriteInt(2);
                break;
            case AdapterErr.InvalidProtector:
                stream.WriteInt(3);
                break;
            case AdapterErr.Libfirewall:
                stream.WriteInt(4);
                break;
            default: throw new InternalException($"invalid error value '{value}' in FfiConverterTypeAdapterErr.Write()");
        }
    }
}

internal class ConnectErr : UniffiException {
    /// <summary>
    /// With a private constructor only the nested variants below can be created, so every
    /// ConnectErr is one of them.
    /// </summary>
    ConnectErr(string message): base(message) {
    }
    public class ConfigParseException : ConnectErr {
        public ConfigParseException(string message) : base(message) {}
        
    }
    public class ConfigDecryptException : ConnectErr {
        public ConfigDecryptException(string message) : base(message) {}
        
    }
    public class InvalidServerUri : ConnectErr {
        public InvalidServerUri(string message) : base(message) {}
        
    }
    public class UnsupportedScheme : ConnectErr {
        public UnsupportedScheme(string message) : base(message) {}
        
    }
    public class InvalidTlsDomainName : ConnectErr {
        public InvalidTlsDomainName(string message) : base(message) {}
        
    }
    
}
