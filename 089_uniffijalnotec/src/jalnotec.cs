using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Text;
namespace uniffi.jalnotec;

internal class FfiConverterString: FfiConverter<string, RustBuffer> {
    public static FfiConverterString INSTANCE = new FfiConverterString();

    /// <summary>
    /// The top-level form has no length prefix: the whole buffer of value.len bytes is the UTF-8
    /// text. Convert.ToInt32 throws OverflowException if len exceeds int range.
    /// </summary>
    public override string Lift(RustBuffer value) {
        try {
            var stream = value.AsStream();
            var bytes = stream.ReadBytes(Convert.ToInt32(value.len));
            return System.Text.Encoding.UTF8.GetString(bytes);
        } finally {
            // The buffer is freed even when reading or decoding throws, because ownership came
            // with the lift.
            RustBuffer.Free(value);
        }
    }

    /// <summary>
    /// The nested form is a 4-byte big-endian length followed by that many UTF-8 bytes.
    /// </summary>
    public override string Read(BigEndianStream stream) {
        var length = stream.ReadInt();
        var bytes = stream.ReadBytes(length);
        return System.Text.Encoding.UTF8.GetString(bytes);
    }

    /// <summary>
    /// The buffer is sized exactly to the UTF-8 bytes, with no prefix, matching Lift. A null string
    /// throws ArgumentNullException from GetBytes.
    /// </summary>
    public override RustBuffer Lower(string value) {
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        var rbuf = RustBuffer.Alloc(bytes.Length);
        rbuf.AsWriteableStream().WriteBytes(bytes);
        return rbuf;
    }

    public override int AllocationSize(string value) {
        var bytesCount = System.Text.Encoding.UTF8.GetByteCount(value);
        // The prefix is counted in bytes, not chars: "héllo" encodes to 6 bytes, giving 10.
        return 4 + bytesCount;
    }

    public override void Write(string value, BigEndianStream stream) {
        var bytes = System.Text.Encoding.UTF8.GetBytes(value);
        stream.WriteInt(bytes.Length);
        stream.WriteBytes(bytes);
    }
}

internal class FfiConverterDuration: FfiConverterRustBuffer<TimeSpan> {
    public static FfiConverterDuration INSTANCE = new FfiConverterDuration();

    // Number of nanoseconds in .NET tick.
    // See https://learn.microsoft.com/en-us/dotnet/api/system.timespan.ticks.
    private const uint NanosecondsPerTick = 100;

    /// <summary>
    /// Wire format is 8-byte seconds then 4-byte nanoseconds. Nanoseconds below 100 are truncated:
    /// 2 s and 150 ns give 20_000_001 ticks. Convert.ToInt64 throws OverflowException when ticks
    /// exceed long.MaxValue.
    /// </summary>
    public override TimeSpan Read(BigEndianStream stream) {
        var seconds = stream.ReadULong();
        var nanoseconds = stream.ReadUInt();
        var ticks = seconds * 10_000_000 + (nanoseconds / NanosecondsPerTick);
        return new TimeSpan(Convert.ToInt64(ticks));
    }

    /// <summary>
    /// The size is fixed regardless of value.
    /// </summary>
    public override int AllocationSize(TimeSpan value) {
        // sizeof(long) + sizeof(uint)
        return 8 + 4;
    }

    /// <summary>
    /// For 25_000_003 ticks this writes 2 seconds and 500_000_300 nanoseconds. A negative TimeSpan
    /// makes Convert.ToUInt64 throw OverflowException.
    /// </summary>
    public override void Write(TimeSpan value, BigEndianStream stream) {
        var seconds = value.Ticks / 10_000_000;
        var nanoseconds = (value.Ticks % 10_000_000) * NanosecondsPerTick;
        stream.WriteULong(Convert.ToUInt64(seconds));
        stream.WriteUInt(Convert.ToUInt32(nanoseconds));
    }
}

/// <summary>
/// Resolver for JalnoTec
/// This is the main resolver class that provides all the DNS resolution functionality
/// </summary>
internal interface IJalnoTecResolve
{
    /// <summary>
    /// Flush the DNS cache
    /// </summary>
    void FlushDnsCache();

    /// <summary>
    /// Resolve ECH configs for a hostname
    /// </summary>
    EchConfig ResolveEchConfigs(string hostname, DnsProviderConfig dnsProvider);

    /// <summary>
    /// Resolve ECH configs using default lists
    /// </summary>
    EchConfig ResolveEchConfigsWithList(string hostname);

    /// <summary>
    /// Resolve IP addresses for a hostname
    /// </summary>
    IpAddressList ResolveIps(string hostname, DnsProviderConfig dnsProvider);

    /// <summary>
    /// Resolve IP addresses using default lists
    /// </summary>
    IpAddressList ResolveIpsWithList(string hostname);

    /// <summary>
    /// Resolve PTR record for an IP address
    /// </summary>
    PtrRecordList ResolvePtr(string ipAddress, DnsProviderConfig dnsProvider);

    /// <summary>
    /// Resolve PTR record using default lists
    /// </summary>
    PtrRecordList ResolvePtrWithList(string ipAddress);

    /// <summary>
    /// Resolve a DNS query using default lists with detailed response including upstream information
    /// </summary>
    ResolvedDnsRecord ResolveWithListDetailed(DnsQuery query);
}

internal class JalnoTecResolve: IDisposable, IJalnoTecResolve {
    protected nint pointer;
    private int _wasDestroyed;
    /// <summary>
    /// Starts at 1 for the reference this wrapper owns. Each running call adds 1. The native object
    /// is freed when the count reaches 0.
    /// </summary>
    private long _callCounter = 1;

    #pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
    /// <summary>
    /// Takes ownership of an already counted native reference and does not clone it.
    /// </summary>
    public JalnoTecResolve(nint pointer) {
        this.pointer = pointer;
    }
    #pragma warning restore CS8618

    /// <summary>
    /// Flush the DNS cache
    /// </summary>
    public void FlushDnsCache() {
        // Rust opaque objects aren't sent over the FFI; only raw pointers
        // to them are. Since we need to increment Rust's reference counter when
        // we pass this C# object, we define this delegate and pass its results to the FFI.
        CallWithPointer(thisPtr => {
            _UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_flush_dns_cache(
                thisPtr,
                ref _status
            ));
        });
    }

    /// <summary>
    /// Resolve ECH configs for a hostname
    /// </summary>
    public EchConfig ResolveEchConfigs(string hostname, DnsProviderConfig dnsProvider) =>
         CallWithPointer(thisPtr => FfiConverterOptionalTypeEchConfig.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ech_configs(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(hostname),FfiConverterTypeDnsProviderConfig.INSTANCE.Lower(dnsProvider), ref _status)
        )));

    /// <summary>
    /// Resolve ECH configs using default lists
    /// </summary>
    public EchConfig ResolveEchConfigsWithList(string hostname) =>
         CallWithPointer(thisPtr => FfiConverterOptionalTypeEchConfig.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ech_configs_with_list(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(hostname), ref _status)
        )));

    /// <summary>
    /// Resolve IP addresses for a hostname
    /// </summary>
    public IpAddressList ResolveIps(string hostname, DnsProviderConfig dnsProvider) =>
         CallWithPointer(thisPtr => FfiConverterTypeIpAddressList.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ips(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(hostname),FfiConverterTypeDnsProviderConfig.INSTANCE.Lower(dnsProvider), ref _status)
        )));

    /// <summary>
    /// Resolve IP addresses using default lists
    /// </summary>
    public IpAddressList ResolveIpsWithList(string hostname) =>
         CallWithPointer(thisPtr => FfiConverterTypeIpAddressList.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ips_with_list(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(hostname), ref _status)
        )));

    /// <summary>
    /// Resolve PTR record for an IP address
    /// </summary>
    public PtrRecordList ResolvePtr(string ipAddress, DnsProviderConfig dnsProvider) =>
         CallWithPointer(thisPtr => FfiConverterTypePtrRecordList.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ptr(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(ipAddress),FfiConverterTypeDnsProviderConfig.INSTANCE.Lower(dnsProvider), ref _status)
        )));

    /// <summary>
    /// Resolve PTR record using default lists
    /// </summary>
    public PtrRecordList ResolvePtrWithList(string ipAddress) =>
         CallWithPointer(thisPtr => FfiConverterTypePtrRecordList.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_ptr_with_list(
                thisPtr,
                FfiConverterString.INSTANCE.Lower(ipAddress), ref _status)
        )));

    /// <summary>
    /// Resolve a DNS query using default lists with detailed response including upstream information
    /// </summary>
    public ResolvedDnsRecord ResolveWithListDetailed(DnsQuery query) =>
         CallWithPointer(thisPtr => FfiConverterTypeResolvedDnsRecord.INSTANCE.Lift(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_method_jalnotecresolve_resolve_with_list_detailed(
                thisPtr,
                FfiConverterTypeDnsQuery.INSTANCE.Lower(query), ref _status)
        )));

    /// <summary>
    /// Create a new JalnoTec resolver instance
    /// </summary>
    public JalnoTecResolve(Settings settings) : this(_UniffiHelpers.RustCallWithError(FfiConverterTypeJalnoTecError.INSTANCE, (ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_jalnotec_fn_constructor_jalnotecresolve_new(FfiConverterOptionalTypeSettings.INSTANCE.Lower(settings), ref _status))) {}


    protected void FreeRustArcPtr() {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            _UniFFILib.uniffi_jalnotec_fn_free_jalnotecresolve(this.pointer, ref status);
        });
    }
    protected nint CloneRustArcPtr() {
        return _UniffiHelpers.RustCall((ref UniffiRustCallStatus status) =>
        {
            return _UniFFILib.uniffi_jalnotec_fn_clone_jalnotecresolve(this.pointer, ref status);
        });
    }


    /// <summary>
    /// Runs the same guarded Destroy, so it does nothing if Dispose already ran.
    /// </summary>
    ~JalnoTecResolve() {
        this.Destroy();
    }

    public void Destroy() {
        // The object's own reference (the initial 1 in _callCounter) is released exactly once,
        // guarded by _wasDestroyed. If calls are still in flight, the counter stays above zero and
        // the last DecrementCallCounter frees the native object instead.
        if (System.Threading.Interlocked.CompareExchange(ref _wasDestroyed, 1, 0) == 0) {
        if (System.Threading.Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
        }
    }

    public void Dispose() {
        this.Destroy();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The compare-and-swap loop never moves the count from 0 back to 1, so once the native object
    /// is freed no new call can start. Calls on a destroyed instance throw ObjectDisposedException.
    /// </summary>
    private void IncrementCallCounter() {
        long prev;
        do {
            prev = System.Threading.Interlocked.Read(ref _callCounter);
            if (prev == 0) {
                throw new System.ObjectDisposedException($"'{this.GetType().Name}' object has already been destroyed");
            }
            // Keeps prev + 1 from wrapping to a negative count.
            if (prev == long.MaxValue) {
                throw new System.OverflowException($"'{this.GetType().Name}' call counter would overflow");
            }
        } while (
            System.Threading.Interlocked.CompareExchange(
                ref _callCounter,
                prev + 1,
                prev
            ) != prev
        );
    }

    private void DecrementCallCounter() {
        if (System.Threading.Interlocked.Decrement(ref _callCounter) == 0) {
            FreeRustArcPtr();
        }
    }

    // We need to keep this function to materialise a copy of the Arc<T>, since
    // these functions might also be called by _other_ FFI objects.
    //
    // For example a dictionary with methods will pass a reference to itself to
    // the FFI. If we didn't do this, we would return a copy of the Object
    // that we were already holding a reference to.
    //
    // e.g. foo.do_stuff().do_stuff() where do_stuff returns Self.
    // If `foo` gets collected before the second `do_stuff` the pointer will be to a
    // now freed Object.
    //
    // Fortunately since C# can't return borrowed references, we know that any
    // reference we send back to rust will be promptly dropped.
    // https://kotlinlang.org/docs/reference/java-to-kotlin-interop.html#operator-rules

    internal void CallWithPointer(Action<nint> action) {
        // The count is raised before cloning and held until the call returns, so a concurrent
        // Destroy postpones the free instead of invalidating thisPtr.
        this.IncrementCallCounter();
        try {
            // The native call receives its own clone of the reference, and the wrapper's reference
            // stays intact.
            action(this.CloneRustArcPtr());
        }
        finally {
            this.DecrementCallCounter();
        }
    }

    internal T CallWithPointer<T>(Func<nint, T> func) {
        this.IncrementCallCounter();
        try {
            return func(this.CloneRustArcPtr());
        }
        finally {
            this.DecrementCallCounter();
        }
    }

}

internal class FfiConverterTypeJalnoTecResolve: FfiConverter<JalnoTecResolve, nint> {
    public static FfiConverterTypeJalnoTecResolve INSTANCE = new FfiConverterTypeJalnoTecResolve();

    /// <summary>
    /// Returns a freshly cloned reference whose ownership passes to the native side. The wrapper
    /// keeps its own reference.
    /// </summary>
    public override nint Lower(JalnoTecResolve value) {
        return value.CallWithPointer(thisPtr => thisPtr);
    }

    /// <summary>
    /// The new wrapper takes ownership of the pointer and frees it on Dispose or finalization.
    /// </summary>
    public override JalnoTecResolve Lift(nint value) {
        return new JalnoTecResolve(value);
    }

    public override JalnoTecResolve Read(BigEndianStream stream) {
        // The pointer travels as 8 bytes, matching AllocationSize.
        return Lift(new IntPtr(stream.ReadLong()));
    }

    public override int AllocationSize(JalnoTecResolve value) {
        return 8;
    }

    public override void Write(JalnoTecResolve value, BigEndianStream stream) {
        stream.WriteLong(Lower(value).ToInt64());
    }
}
